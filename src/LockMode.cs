/*
 * Each frame sets this object's UISprite to an open or a closed lock, depending on whether
 * GameManager reports the mode unlocked.
 */
using UnityEngine;

public class LockMode : MonoBehaviour
{
	public GameManager.GameModes mode;

	private void OnEnable ()
	{
	
	}

	private void Update ()
	{
		UISprite sprite = (UISprite)base.gameObject.GetComponent (typeof(UISprite));
		if (SingletonBehaviour<GameManager>.instance.IsModeUnlocked (this.mode)) {
			sprite.spriteName = "Lock-OPEN";
		} else {
			sprite.spriteName = "Lock";
		}
	}
}
