/*
 * Receives the press event for its object; pressing runs no code.
 */
using UnityEngine;

public class WatchVideo : MonoBehaviour {

	void OnPress(bool pressed){
		if(pressed){
		}
	}
}
