// Stand-in for the UI toolkit the scripts use (labels, sprites, the UI root and camera, button
// messages, real time). A press reaches an object as selectedObject, then OnPress(true),
// OnPress(false) and OnClick by SendMessage.
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = "";
}

public class UISprite : MonoBehaviour
{
	public string spriteName = "";
	public float fillAmount = 1;
}

public class UIRoot : MonoBehaviour
{
	public float pixelSizeAdjustment = 1;
}

public static class UICamera
{
	public static GameObject selectedObject;

	/// <summary>What a finger on a UI object sends it.</summary>
	public static void Press(GameObject target, bool pressed) {
		selectedObject = target;
		target.SendMessage("OnPress", pressed);
	}
	public static void Click(GameObject target) {
		selectedObject = target;
		target.SendMessage("OnClick");
	}
}

public class UIPlaySound : MonoBehaviour
{
	public AudioClip audioClip;
	public void Play() { }
}

/// <summary>Calls functionName on target when the object is clicked.</summary>
public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;
	void OnClick() {
		if (target != null) target.SendMessage(functionName);
	}
}

public static class RealTime
{
	public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}
