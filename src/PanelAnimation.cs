/*
 * Holds only a panel animation direction, defaulting to left, for other code to read.
 */
using UnityEngine;

public class PanelAnimation : MonoBehaviour
{
	public enum AnimationDirections
	{
		top,
		down,
		left,
		right
	}

	public PanelAnimation.AnimationDirections animationDirection = PanelAnimation.AnimationDirections.left;
}
