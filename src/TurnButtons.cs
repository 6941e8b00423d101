/*
 * Holds a touch steering flag true while its button is pressed and false on release, for left or
 * right.
 */
using UnityEngine;

public class TurnButtons : MonoBehaviour {

	public enum TurnDirections{left,right};
	public TurnDirections turnDirection;

	void OnPress(bool pressed){
		switch(turnDirection){
		case TurnDirections.left:
			TouchSteering.instance.turnLeft = pressed;
			break;
		case TurnDirections.right:
			TouchSteering.instance.turnRight = pressed;
			break;
		}
	}
}
