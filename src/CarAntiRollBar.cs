using UnityEngine;

/// <summary>
/// Pushes the two wheels of an axle toward equal suspension travel, AntiRollFactor scaling the push.
/// </summary>
public class CarAntiRollBar : MonoBehaviour
{
	public WheelCollider WheelL;
	public WheelCollider WheelR;
	public float AntiRollFactor = 1.0f;
	public float stiffness = 5000.0f;

	private void FixedUpdate()
	{
		Rigidbody body = GetComponentInParent<Rigidbody>();
		float force = (Travel(WheelL) - Travel(WheelR)) * stiffness * AntiRollFactor;
		if (WheelL.isGrounded)
			body.AddForceAtPosition(WheelL.transform.up * -force, WheelL.transform.position);
		if (WheelR.isGrounded)
			body.AddForceAtPosition(WheelR.transform.up * force, WheelR.transform.position);
	}

	/// <summary>
	/// 0 with the suspension fully compressed, 1 fully extended or in the air.
	/// </summary>
	private float Travel(WheelCollider wheel)
	{
		WheelHit hit;
		if (!wheel.GetGroundHit(out hit))
			return 1.0f;
		return Mathf.Clamp01((-wheel.transform.InverseTransformPoint(hit.point).y - wheel.radius) / wheel.suspensionDistance);
	}
}
