// Stand-in for the game engine's camera, rendering, audio and effect components (UnityEngine): a
// perspective camera for the projections, and data holders that draw and play nothing.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60, nearClipPlane = 0.3f;
		public RenderTexture targetTexture;
		public static Camera main {
			get {
				GameObject g = GameObject.FindGameObjectWithTag("MainCamera");
				return g == null ? null : g.GetComponent<Camera>();
			}
		}
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }
		float halfHeight { get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }
		float halfWidth { get { return halfHeight * pixelWidth / pixelHeight; } }

		public Vector3 ViewportToWorldPoint(Vector3 v) {
			Vector3 local = new Vector3((v.x * 2 - 1) * halfWidth * v.z, (v.y * 2 - 1) * halfHeight * v.z, v.z);
			return transform.position + transform.rotation * local;
		}
		public Ray ScreenPointToRay(Vector3 p) {
			Vector3 dir = transform.rotation * new Vector3((p.x / pixelWidth * 2 - 1) * halfWidth, (p.y / pixelHeight * 2 - 1) * halfHeight, 1);
			return new Ray(transform.position + dir * nearClipPlane, dir);
		}
		public Vector3 WorldToScreenPoint(Vector3 p) {
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			// A point at or behind the camera gives (-1, -1, depth) here; Unity still projects it,
			// with a negative z.
			if (l.z <= 1e-5f) return new Vector3(-1, -1, l.z);
			return new Vector3((l.x / (l.z * halfWidth) + 1) * 0.5f * pixelWidth, (l.y / (l.z * halfHeight) + 1) * 0.5f * pixelHeight, l.z);
		}
		public void Render() { }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Vector3 size = Vector3.one;
		public Material material = new Material();
		/// <summary>
		/// Bounds are a box of fixed size around the transform's position; in Unity they enclose
		/// the rendered mesh.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, size); } }
	}
	public class MeshRenderer : Renderer { }
	public class TrailRenderer : Renderer { public float time = 1; }
	public class Material { public Texture2D mainTexture; }
	public class Mesh
	{
		public Vector3[] vertices = new Vector3[0], normals;
		public Vector4[] tangents;
		public int[] triangles = new int[0];
		public Color[] colors;
		public Vector2[] uv;
		public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; normals = null; tangents = null; colors = null; uv = null; }
	}
	public class MeshFilter : Component { public Mesh mesh; }
	public enum TextureFormat { RGB24 }
	public class Texture2D : Object
	{
		public int width, height;
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.width = width; this.height = height; }
		/// <summary>
		/// ReadPixels copies nothing here; Unity reads from the active render target.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }
	}
	public class RenderTexture : Object
	{
		public static RenderTexture active;
		public RenderTexture(int width, int height, int depth) { }
	}
	public class GUITexture : Behaviour { public Rect pixelInset; }
	public static class Gizmos
	{
		public static Color color;
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}

	public class AudioClip : Object { }
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool mute, loop, playOnAwake = true, isPlaying;
		public float volume = 1, pitch = 1;
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}
	public class ParticleSystem : Component
	{
		public float emissionRate;
		public bool isPlaying;
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}
}
