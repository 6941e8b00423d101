/*
 * Builds one mesh of skid-mark quads from points passed to AddSkidMark and kept in a ring buffer
 * of maxMarks sections. Each call returns a running index that the caller hands back as lastIndex,
 * linking points into a strip, and -1 starts a new strip. LateUpdate rebuilds the whole mesh only
 * in frames with new marks, joining each linked section to its predecessor and fading older ones
 * through vertex alpha.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class Skidmarks : MonoBehaviour
{
    public int maxMarks = 1024;
    public float groundOffset = 0.02f;
    public float minDistance = 0.1f;

    int indexShift;
    /// <summary>
    /// Total marks ever added, never wrapped: a mark's slot is its index modulo maxMarks.
    /// </summary>
    int numMarks;
    markSection[] skidmarks;
    /// <summary>
    /// Lets LateUpdate rebuild at most once per frame, and not at all while no marks arrive.
    /// </summary>
    bool updated = false;

    private class markSection
    {
        public Vector3 pos = Vector3.zero;
        public Vector3 normal = Vector3.zero;
        public Vector4 tangent = Vector4.zero;
        public Vector3 posl = Vector3.zero;
        public Vector3 posr = Vector3.zero;
        public float intensity = 0;
        public int lastIndex;
    }

    void Awake()
    {
        skidmarks = new markSection[maxMarks];

        for (int i = 0; i < maxMarks; i++)
        {
            skidmarks[i] = new markSection();
        }

        MeshFilter filter = GetComponent<MeshFilter>();
        if (filter.mesh == null)
        {
            filter.mesh = new Mesh();
        }
    }

    public int AddSkidMark(Vector3 pos, Vector3 normal, float intensity, float width, int lastIndex)
    {
        if (intensity > 1.0f)
        {
            intensity = 1.0f;
        }

        // A negative intensity stores nothing and returns -1, so the caller's next mark starts a
        // new strip.
        if (intensity < 0)
        {
            return -1;
        }

        markSection curr = skidmarks[numMarks % maxMarks];

        // Lifting along the normal keeps the quad just above the ground surface.
        curr.pos = pos + normal * groundOffset;
        curr.normal = normal;
        curr.intensity = intensity;
        curr.lastIndex = lastIndex;

        if (lastIndex != -1)
        {
            markSection last = skidmarks[lastIndex % maxMarks];

            Vector3 dir = (curr.pos - last.pos);
            // The edges sit perpendicular to both travel direction and normal, half the width each
            // side: width 0.4 puts them 0.2 out. A repeated point gives a zero tangent and a
            // zero-width quad.
            Vector3 tangent = Vector3.Cross(dir, normal).normalized;

            curr.posl = curr.pos + tangent * width * 0.5f;
            curr.posr = curr.pos - tangent * width * 0.5f;
            curr.tangent = new Vector4(tangent.x, tangent.y, tangent.z, 1.0f);

            // A strip's first point had no direction when added, so it takes this segment's
            // tangent and edge positions.
            if (last.lastIndex == -1)
            {
                last.tangent = curr.tangent;
                last.posl = curr.pos + tangent * width * 0.5f;
                last.posr = curr.pos - tangent * width * 0.5f;
            }
        }

        numMarks++;
        updated = true;

        // Returns the index before counting, so the first mark ever gets 0.
        return numMarks - 1;
    }

    void LateUpdate()
    {
        if (!updated)
            return;

        updated = false;
        MeshFilter filter = GetComponent<MeshFilter>();
        Mesh mesh = filter.mesh;
        mesh.Clear();

        int valid = 0;

        for (int i = 0; i < numMarks && i < maxMarks; i++)
        {
            // A predecessor older than numMarks - maxMarks may already be overwritten. With
            // maxMarks 1024 and numMarks 1500, it must be above 476.
            if (skidmarks[i].lastIndex != -1 && skidmarks[i].lastIndex > numMarks - maxMarks)
            {
                valid++;
            }
        }

        Vector3[] verts = new Vector3[valid * 4];
        Vector3[] normals = new Vector3[valid * 4];
        Vector4[] tangents = new Vector4[valid * 4];
        Color[] colors = new Color[valid * 4];
        Vector2[] uvs = new Vector2[valid * 4];
        int[] tris = new int[valid * 6];

        valid = 0;
        for (int i = 0; i < numMarks && i < maxMarks; i++)
        {
            if (skidmarks[i].lastIndex != -1 && skidmarks[i].lastIndex > numMarks - maxMarks)
            {
                markSection curr = skidmarks[i];
                markSection last = skidmarks[curr.lastIndex % maxMarks];

                verts[valid * 4 + 0] = last.posl;
                verts[valid * 4 + 1] = last.posr;
                verts[valid * 4 + 2] = curr.posl;
                verts[valid * 4 + 3] = curr.posr;

                normals[valid * 4 + 0] = last.normal;
                normals[valid * 4 + 1] = last.normal;
                normals[valid * 4 + 2] = curr.normal;
                normals[valid * 4 + 3] = curr.normal;

                tangents[valid * 4 + 0] = last.tangent;
                tangents[valid * 4 + 1] = last.tangent;
                tangents[valid * 4 + 2] = curr.tangent;
                tangents[valid * 4 + 3] = curr.tangent;

                // With those numbers, a predecessor at 476 gives alpha 0, 732 gives 0.5, and 988
                // or newer gives full intensity.
                float fade = Mathf.InverseLerp(numMarks - maxMarks, numMarks - maxMarks / 2, curr.lastIndex);
                colors[valid * 4 + 0] = new Color(0, 0, 0, last.intensity * fade);
                colors[valid * 4 + 1] = new Color(0, 0, 0, last.intensity * fade);
                colors[valid * 4 + 2] = new Color(0, 0, 0, curr.intensity * fade);
                colors[valid * 4 + 3] = new Color(0, 0, 0, curr.intensity * fade);

                uvs[valid * 4 + 0] = new Vector2(0, 0);
                uvs[valid * 4 + 1] = new Vector2(1, 0);
                uvs[valid * 4 + 2] = new Vector2(0, 1);
                uvs[valid * 4 + 3] = new Vector2(1, 1);

                // Indices are written out of order so the quad's triangles run 0-2-1 and 2-3-1,
                // which sets their winding.
                tris[valid * 6 + 0] = valid * 4 + 0;
                tris[valid * 6 + 2] = valid * 4 + 1;
                tris[valid * 6 + 1] = valid * 4 + 2;
                tris[valid * 6 + 3] = valid * 4 + 2;
                tris[valid * 6 + 5] = valid * 4 + 1;
                tris[valid * 6 + 4] = valid * 4 + 3;

                valid++;
            }
        }

        mesh.vertices = verts;
        mesh.normals = normals;
        mesh.tangents = tangents;
        mesh.triangles = tris;
        mesh.colors = colors;
        mesh.uv = uvs;
    }
}
