/*
 * Holds one on flag, true by default, and also runs in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CheckPointHelper : MonoBehaviour {

	public bool on = true;
}
