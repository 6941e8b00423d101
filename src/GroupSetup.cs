using UnityEngine;

/// <summary>
/// The group around a parking spot: whether it is the level's target, the projector that marks the
/// spot once parking opens, and the pivot the summary photos look at.
/// </summary>
public class GroupSetup : MonoBehaviour {
	public bool parkingTarget;
	public GameObject projector;
	public Transform groupPivot;
}
