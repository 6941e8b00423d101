/*
 * Every frame, shows the open lock sprite only when baby, fun and kids modes are all unlocked, and
 * the closed lock otherwise.
 */
using UnityEngine;

public class UltimateLock : MonoBehaviour {

	void OnEnable () {
		
	}
	
	// Update is called once per frame
	void Update () {
		UISprite sprite = (UISprite)this.gameObject.GetComponent(typeof(UISprite));
		
		if(
			SingletonBehaviour<GameManager>.instance.IsModeUnlocked(GameManager.GameModes.baby) && 
			SingletonBehaviour<GameManager>.instance.IsModeUnlocked(GameManager.GameModes.fun) && 
			SingletonBehaviour<GameManager>.instance.IsModeUnlocked(GameManager.GameModes.kids)
		){
			sprite.spriteName = "Lock-OPEN";
		}else{
			sprite.spriteName = "Lock";
		}
	}
}
