/*
 * Stores a left and a right local position and moves this object to either; the editor
 * context-menu items save the current local position into one slot or apply one slot.
 */
using UnityEngine;

public class MotorElementSetup : MonoBehaviour
{
	public Vector3 rightSetup;

	public Vector3 leftSetup;

	[ContextMenu("Change To Left")]
	public void ChangeToLeft ()
	{
		base.transform.localPosition = this.leftSetup;
	}

	[ContextMenu("Change To Right")]
	public void ChangeToRight ()
	{
		base.transform.localPosition = this.rightSetup;
	}

	[ContextMenu("Save Left Position")]
	private void SaveLeftPosition ()
	{
		this.leftSetup = base.transform.localPosition;
	}

	[ContextMenu("Save Right Position")]
	private void SaveRightPosition ()
	{
		this.rightSetup = base.transform.localPosition;
	}
}
