using System;
using UnityEngine;

/// <summary>
/// One wheel of a car; it owns the WheelCollider on its object. Each fixed step it turns the slips
/// it gets from CarControl (motorInput, brakeInput) into the collider's torques through its friction
/// curves, and lays skid marks while it slips past its peak.
/// </summary>
public class CarWheel : MonoBehaviour
{
	/// <summary>
	/// Force from slip: rising to peakValue at peakSlip, then moving to maxValue at maxSlip and
	/// staying there.
	/// </summary>
	[Serializable]
	public class CarFrictionCurve
	{
		public float peakSlip = 0.5f;
		public float peakValue = 250.0f;
		public float maxSlip = 1.5f;
		public float maxValue = 180.0f;

		public float Evaluate(float slip)
		{
			if (slip <= peakSlip)
				return peakValue * slip / peakSlip;
			return Mathf.Lerp(peakValue, maxValue, Mathf.InverseLerp(peakSlip, maxSlip, slip));
		}
	}

	public CarFrictionCurve ForwardWheelFriction = new CarFrictionCurve();
	public CarFrictionCurve SidewaysWheelFriction = new CarFrictionCurve();
	public float motorInput = 0.0f;
	public float brakeInput = 0.0f;
	public float motorForceFactor = 1.0f;
	public float brakeForceFactor = 1.0f;
	public float performancePeak = 5.0f;
	public float sidewaysForceFactor = 1.0f;
	public float sidewaysDriftFriction = 0.35f;
	public float staticFrictionMax = 1500.0f;
	public bool serviceMode = false;
	public bool optimized = false;
	public float skidWidth = 0.3f;

	private WheelCollider m_wheel;
	private Skidmarks m_skidmarks;
	private int m_lastSkid = -1;
	private float m_forwardPeakSlip;
	private float m_forwardMaxSlip;
	private float m_sidewaysPeakSlip;
	private float m_motorForce;
	private float m_brakeForce;

	private void Awake()
	{
		m_wheel = GetComponent<WheelCollider>();
		RecalculateStuff();
	}

	private void Start()
	{
		m_skidmarks = FindObjectOfType(typeof(Skidmarks)) as Skidmarks;
	}

	public WheelCollider getWheelCollider()
	{
		return m_wheel;
	}

	public float getForwardPeakSlip()
	{
		return m_forwardPeakSlip;
	}

	public float getForwardMaxSlip()
	{
		return m_forwardMaxSlip;
	}

	public float getSidewaysPeakSlip()
	{
		return m_sidewaysPeakSlip;
	}

	/// <summary>
	/// Caches the peaks of the curves and the force per unit of curve value.
	/// </summary>
	public void RecalculateStuff()
	{
		m_forwardPeakSlip = ForwardWheelFriction.peakSlip;
		m_forwardMaxSlip = ForwardWheelFriction.maxSlip;
		m_sidewaysPeakSlip = SidewaysWheelFriction.peakSlip;
		m_motorForce = motorForceFactor * performancePeak;
		m_brakeForce = brakeForceFactor * performancePeak;
	}

	private void FixedUpdate()
	{
		if (!optimized)
			RecalculateStuff();

		m_wheel.motorTorque = Mathf.Sign(motorInput) * ForwardWheelFriction.Evaluate(Mathf.Abs(motorInput)) * m_motorForce * m_wheel.radius;
		m_wheel.brakeTorque = ForwardWheelFriction.Evaluate(brakeInput) * m_brakeForce * m_wheel.radius;

		WheelHit hit;
		if (m_skidmarks != null && m_wheel.GetGroundHit(out hit))
		{
			float slip = Mathf.Max(Mathf.Max(Mathf.Abs(motorInput), brakeInput) / m_forwardPeakSlip, Mathf.Abs(hit.sidewaysSlip) / m_sidewaysPeakSlip);
			if (slip >= 1.0f)
			{
				m_lastSkid = m_skidmarks.AddSkidMark(hit.point, hit.normal, slip - 0.5f, skidWidth, m_lastSkid);
				return;
			}
		}
		m_lastSkid = -1;
	}
}
