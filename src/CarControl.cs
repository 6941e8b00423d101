/*
 * Drives a wheeled vehicle body from steer, motor, brake, handbrake and gear inputs that another
 * component sets, and ends or resumes the run on crashes, flips, water and quicksand. Each physics
 * step copies the shared tuning fields into every present wheel. It then splits motor and brake
 * slip between the front and rear axles, turns each into a per-wheel slip limited by that wheel's
 * friction peak, and adds air and friction drag. Each frame computes left and right steer angles,
 * which the next physics step applies to the front colliders. Crash handlers set dead, which stops
 * both loops until ResumeFromContinue clears it and starts a two-second blinking invulnerability.
 */
using System;
using System.Collections;
using UnityEngine;

public class CarControl : BaseVehicle
{
	//Common
	public CarWheel WheelFL = null;
	public CarWheel WheelFR = null;
	public CarWheel WheelRL = null;
	public CarWheel WheelRR = null;
	/// <summary>
	/// Optional second rear pair. Extra pairs are only touched when both wheels of the pair are
	/// assigned; they then get rear grip, rear motor and brake slip, and the handbrake.
	/// </summary>
	public CarWheel WheelRL2 = null;
	public CarWheel WheelRR2 = null;
	//hummer
	public CarWheel WheelRL3 = null;
	public CarWheel WheelRR3 = null;
	//-------
	public float steerMax = 45.0f;
	public float motorMax = 1.0f;
	public float brakeMax = 1.0f;
	public float autoSteerLevel = 1.0f;
	public bool autoMotorMax = true;
	public bool autoBrakeMax = true;
	public float antiRollLevel = 1.0f;
	public CarAntiRollBar AntiRollFront = null;
	public CarAntiRollBar AntiRollRear = null;
	public float motorPerformancePeak = 5.0f;
	public float motorForceFactor = 1.0f;
	public float motorBalance = 0.5f;
	public float brakeForceFactor = 1.5f;
	public float brakeBalance = 0.5f;
	public Transform CenterOfMass = null;
	/// <summary>
	/// These curves are assigned to every wheel on each physics step, so values set on a wheel
	/// directly are overwritten.
	/// </summary>
	public CarWheel.CarFrictionCurve ForwardWheelFriction = null;
	public CarWheel.CarFrictionCurve SidewaysWheelFriction = null;
	public float sidewaysDriftFriction = 0.35f;
	public float staticFrictionMax = 1500.0f;
	public float frontSidewaysGrip = 1.0f;
	public float rearSidewaysGrip = 1.0f;
	public float airDrag = 6.6f;
	public float frictionDrag = 30.0f;
	public float rollingFrictionSlip = 0.075f;
	public float maxSpeed = 40;
	public float minSpeed = -20;
	public int numberOfGears = 3;

	public bool optimized = false;
	//controls
	public float steerInput = 0.0f; //-1 to 1
	public float motorInput = 0.0f; //-1 to 1
	public float brakeInput = 0.0f;
	public float handbrakeInput = 0.0f; //0 to 1 -> lock rear wheels
	/// <summary>
	/// Positive drives forward, negative reverses the motor slip, and zero removes motor slip while
	/// brakes still work; getGear maps these to D, R and N.
	/// </summary>
	public int gearInput = 1;
	public bool serviceMode = false;
	public bool tractionV3 = false;

	private float previousSpeed = 0;
	private float currentAcceleration = 0;

	/// <summary>
	/// Recomputed in Start from the centre of mass offset to the front-left wheel, so the 45
	/// default only holds before Start runs.
	/// </summary>
	private float m_maxRollAngle = 45.0f;
	private float m_motorSlip;
	private float m_brakeSlip;
	private float m_frontMotorSlip;
	private float m_frontBrakeSlip;
	private float m_rearMotorSlip;
	private float m_rearBrakeSlip;
	private float m_steerL = 0.0f;
	private float m_steerR = 0.0f;
	/// <summary>
	/// Steering limit recomputed every physics step and read by CalculateSteerAngles in the
	/// following Update.
	/// </summary>
	private float m_steerAngleMax;
	/// <summary>
	/// True during the blink after a resume; while set, obstacle contacts do not end the run.
	/// </summary>
	private bool godMode = false;

	public GameObject mudParticle;
	/// <summary>
	/// Rigidbody drag captured in Awake; quicksand raises the drag, and leaving the quicksand or
	/// resuming restores this value.
	/// </summary>
	float baseDrag;
	public int wheelAmount = 4;
	bool flipped = false;

	[Range (0, 2)]
	public float engineVolumeMultiplier = 1.5f;

	float checkPointTime = 0;
	bool checkpointing = false;

	Transform currentCheckpoint = null;

	/// <summary>
	/// SmoothDamp velocity state for engine volume and pitch, which must persist between calls.
	/// </summary>
	float engineVolumeChangeVel = 0;
	float enginePitchChangeVel = 0;
	public string getGear()
	{
		if (gearInput > 0)
			return "D";
		if (gearInput < 0)
			return "R";
		return "N";
	}

	public float getMotor()
	{
		return motorInput;
	}
	public float getBrake()
	{
		return brakeInput;
	}

	public float getHandBrake()
	{
		return handbrakeInput;
	}

	public float getSteerL()
	{
		return m_steerL;
	}

	public float getSteerR()
	{
		return m_steerR;
	}

	public float getMaxRollAngle()
	{
		return m_maxRollAngle;
	}

	/// <summary>
	/// Calls WarpAwayFromPlayer on every collider within 8 units on one physics layer; each hit
	/// collider is expected to carry an AnimalBehaviour.
	/// </summary>
	private void ClearAnimals(Vector3 position)
	{
		Collider[] animals = Physics.OverlapSphere (position, 8.0f, 1 << 26);
		if (animals.Length > 0) {
			Debug.Log ("Aniamals in range " + animals.Length);
			foreach (Collider animal in animals) {
				animal.transform.GetComponent<AnimalBehaviour> ().WarpAwayFromPlayer ();
			}
		}
	}

	/// <summary>
	/// Mirrors the car's enabled state onto its wheel components. The four main wheels are
	/// null-checked one by one, and the extra pairs only as pairs.
	/// </summary>
	private void OnEnable()
	{
		ApplyEnabled(this.WheelFL, true);
		ApplyEnabled(this.WheelFR, true);
		ApplyEnabled(this.WheelRL, true);
		ApplyEnabled(this.WheelRR, true);
		if (this.WheelRL2 != null && this.WheelRR2 != null) {
			ApplyEnabled (this.WheelRL2, true);
			ApplyEnabled (this.WheelRR2, true);
		}
		//hummer
		if (this.WheelRL3 != null && this.WheelRR3 != null) {
			ApplyEnabled (this.WheelRL3, true);
			ApplyEnabled (this.WheelRR3, true);
		}
		//-------
	}
		
	private void OnDisable()
	{
		ApplyEnabled(this.WheelFL, false);
		ApplyEnabled(this.WheelFR, false);
		ApplyEnabled(this.WheelRL, false);
		ApplyEnabled(this.WheelRR, false);

		if (this.WheelRL2 != null && this.WheelRR2 != null) {
			ApplyEnabled (this.WheelRL2, false);
			ApplyEnabled (this.WheelRR2, false);
		}
		//hummer
		if (this.WheelRL3 != null && this.WheelRR3 != null) {
			ApplyEnabled (this.WheelRL3, false);
			ApplyEnabled (this.WheelRR3, false);
		}
		//-------
	}

	/// <summary>
	/// Turns collision between layers 18 and 27 back on, since quicksand death turns it off. The
	/// engine starts silent so CalculateSoundVolumes can fade it in.
	/// </summary>
	private void Awake()
	{
		Physics.IgnoreLayerCollision(18, 27,false);
		baseDrag = rigidbody.drag;
		engineSound.volume = 0;
		if (mudParticle)
		{
			mudParticle.SetActive(false);
		}
	}

	private void Start()
	{
		// The engine clip loops for the car's whole life; CalculateSoundVolumes then drives its
		// volume and pitch.
		engineSound.mute = GameManager.instance.settings.muteFX;
		engineSound.loop = true;
		engineSound.Play();
		checkpointing = false;

		// The centre of mass marker is scaled by the car's local scale before it is used as the
		// rigidbody's centre of mass.
		if (CenterOfMass)
			rigidbody.centerOfMass = Vector3.Scale(CenterOfMass.localPosition, transform.localScale);

		WheelCollider FL = WheelFL.GetComponent<WheelCollider>();
		// Offset from the front-left wheel pivot to the centre of mass. Height adds the wheel
		// radius and half the suspension travel, and the roll angle is atan2(width, height); for
		// example, width 0.8 and height 0.8 give 45 degrees.
		Vector3 vecCenter = this.rigidbody.centerOfMass -	transform.InverseTransformPoint(FL.transform.position);
		float height = Mathf.Abs((vecCenter.y + FL.radius + (FL.suspensionDistance/2.0f))*transform.localScale.y);
		float width = Mathf.Abs(vecCenter.x*transform.localScale.x);
		m_maxRollAngle = Mathf.Atan2(width, height)*Mathf.Rad2Deg;
		// wheelAmount resets to 4 and is only raised below when optimized is set.
		wheelAmount = 4;
		rigidbody.maxAngularVelocity = 10.0f;
		rigidbody.useConeFriction = false;
		// When optimized, the wheels get their parameters once here and RecalculateStuff runs
		// after they are set. FixedUpdate still reapplies the parameters every step.
		if (optimized)
		{
			ApplyCommonParameters(WheelFL);
			ApplyCommonParameters(WheelFR);
			ApplyCommonParameters(WheelRL);
			ApplyCommonParameters(WheelRR);
			if (WheelRL2 != null && WheelRR2 != null) {
				
				wheelAmount = 6;
				ApplyCommonParameters(WheelRL2);
				ApplyCommonParameters(WheelRR2);
				//hummer
				WheelRL2.RecalculateStuff();
				WheelRR2.RecalculateStuff();
				//-----
			}

			//hummer
			if (WheelRL3 != null && WheelRR3 != null) {

				wheelAmount = 8;
				ApplyCommonParameters(WheelRL3);
				ApplyCommonParameters(WheelRR3);

				WheelRL3.RecalculateStuff();
				WheelRR3.RecalculateStuff();
			}
			//-----

			WheelFL.RecalculateStuff();
			WheelFR.RecalculateStuff();
			WheelRL.RecalculateStuff();
			WheelRR.RecalculateStuff();
		}
	}

	private void FixedUpdate()
	{
		// A dead car gets no parameter, traction or drag updates, so the wheels keep whatever
		// motor and brake inputs they last received.
		if (dead)
			return;

		// Parameters are pushed every step: common ones first, then axle grip, so front and rear
		// sidewaysForceFactor win.
		ApplyCommonParameters(WheelFL);
		ApplyCommonParameters(WheelFR);
		ApplyCommonParameters(WheelRL);
		ApplyCommonParameters(WheelRR);
		if (WheelRL2 != null && WheelRR2 != null) {
			
			ApplyCommonParameters(WheelRL2);
			ApplyCommonParameters(WheelRR2);
			ApplyRearParameters(WheelRL2);
			ApplyRearParameters(WheelRR2);
		}
		//hummer
		if (WheelRL3 != null && WheelRR3 != null) {

			ApplyCommonParameters(WheelRL3);
			ApplyCommonParameters(WheelRR3);
			ApplyRearParameters(WheelRL3);
			ApplyRearParameters(WheelRR3);
		}

		ApplyFrontParameters(WheelFL);
		ApplyFrontParameters(WheelFR);
		ApplyRearParameters(WheelRL);
		ApplyRearParameters(WheelRR);

		CalculateSoundVolumes();

		//motor & brake
		m_motorSlip = motorInput * motorMax;
		m_brakeSlip = brakeInput * brakeMax;

		// Neutral zeroes the motor slip and reverse negates it; brake slip is unaffected by the
		// gear.
		if (gearInput == 0)
		{
			m_motorSlip = 0;
		}
		else if (gearInput < 0)
		{
			m_motorSlip = -m_motorSlip;
		}

		if (serviceMode)
		{
			m_frontMotorSlip = m_motorSlip;
			m_rearMotorSlip = m_motorSlip;
		}
		else
		{
			// A balance above 0.5 scales the front down and keeps the rear full; below 0.5 it does
			// the reverse. For example, balance 0.75 with slip 1 gives front 0.5 and rear 1, while
			// 0.5 gives both full. serviceMode skips the split.
			if (motorBalance >= 0.5f)
			{
				m_frontMotorSlip = m_motorSlip * (1.0f - motorBalance) * 2.0f;
				m_rearMotorSlip = m_motorSlip;
			}
			else
			{
				m_frontMotorSlip = m_motorSlip;
				m_rearMotorSlip = m_motorSlip * motorBalance * 2.0f;
			}
		}

		//front brake
		if (serviceMode)
		{
			m_frontBrakeSlip = m_brakeSlip;
			m_rearBrakeSlip = m_brakeSlip;
		}
		else
		{
			// Brakes are split the same way by brakeBalance.
			if (brakeBalance >= 0.5f)
			{
				m_frontBrakeSlip = m_brakeSlip * (1.0f - brakeBalance) * 2.0f;
				m_rearBrakeSlip = m_brakeSlip;
			}
			else
			{
				m_frontBrakeSlip = m_brakeSlip;
				m_rearBrakeSlip = m_brakeSlip * brakeBalance * 2.0f;
			}
		}

		// Front wheels never get the handbrake; every rear pair shares the rear slips and
		// handbrakeInput.
		ApplyTraction(WheelFL, m_frontMotorSlip, m_frontBrakeSlip, 0.0f);
		ApplyTraction(WheelFR, m_frontMotorSlip, m_frontBrakeSlip, 0.0f);
		ApplyTraction(WheelRL, m_rearMotorSlip, m_rearBrakeSlip, handbrakeInput);
		ApplyTraction(WheelRR, m_rearMotorSlip, m_rearBrakeSlip, handbrakeInput);
		if (WheelRL2 != null && WheelRR2 != null)
		{
			ApplyTraction(WheelRL2, m_rearMotorSlip, m_rearBrakeSlip, handbrakeInput);
			ApplyTraction(WheelRR2, m_rearMotorSlip, m_rearBrakeSlip, handbrakeInput);
		}
		//hummer
		if (WheelRL3 != null && WheelRR3 != null)
		{
			ApplyTraction(WheelRL3, m_rearMotorSlip, m_rearBrakeSlip, handbrakeInput);
			ApplyTraction(WheelRR3, m_rearMotorSlip, m_rearBrakeSlip, handbrakeInput);
		}
		//-------

		//steer
		if (autoSteerLevel > 0.0f)
		{
			// Above the front-left peak slip, the steering limit becomes 90 - acos(peak/slip),
			// where slip is the forward speed scaled by autoSteerLevel. For example, peak 2 and
			// slip 4 give acos(0.5) = 60, so the limit is 30 degrees.
			float sidewaysPeakSlip = WheelFL.getSidewaysPeakSlip();
			float sidewaysSlip = Mathf.Abs(transform.InverseTransformDirection(rigidbody.velocity).z*autoSteerLevel);
			if (sidewaysSlip > sidewaysPeakSlip)
			{
				m_steerAngleMax = (90.0f - (Mathf.Acos(sidewaysPeakSlip/sidewaysSlip)*Mathf.Rad2Deg));
			}
			else
			{
				m_steerAngleMax = steerMax;
			}
		}
		else
		{
			m_steerAngleMax = steerMax;
		}
		// These angles come from the previous Update's CalculateSteerAngles, so a steering change
		// reaches the colliders on the next physics step.
		WheelFL.getWheelCollider().steerAngle = m_steerL;
		WheelFR.getWheelCollider().steerAngle = m_steerR;
		//air drag
		if (!serviceMode)
		{
			// The coefficient is 0.5 * airDrag * 1.29, which is 4.257 with defaults. It gives a
			// force quadratic in speed plus a linear term frictionDrag times larger (127.71 per
			// unit of speed); both oppose velocity.
			float drag = 0.5f * airDrag * 1.29f;
			float frictionMagnitude = frictionDrag * drag;
			Vector3 airDragVector = -drag * rigidbody.velocity * rigidbody.velocity.magnitude;
			Vector3 frictionDragVector = -frictionMagnitude * rigidbody.velocity;
			rigidbody.AddForce(airDragVector + frictionDragVector);
		}
		//speed
		speed = rigidbody.velocity.magnitude*4;
		// speed is the velocity magnitude times 4, and the gear and pitch code reads this scaled
		// value. Acceleration is computed after CalculateSoundVolumes, so the sound uses the
		// previous step's value.
		currentAcceleration = (speed - previousSpeed) / Time.deltaTime;
		previousSpeed = speed;
		//anti roll
		if (AntiRollFront)
		{
			AntiRollFront.AntiRollFactor = antiRollLevel;
		}
		if (AntiRollRear)
		{
			AntiRollRear.AntiRollFactor = antiRollLevel;
		}
	}

	private void Update()
	{
		if (dead)
			return;
		
		CalculateSteerAngles();
		// A tilt past 70 degrees counts as a flip. flipped latches, so the crash sound and
		// continue prompt fire once until ResumeFromContinue clears it; dead is not set here.
		if (!flipped && Vector3.Angle(transform.up, Vector3.up) > 70)
		{
			flipped = true;
			if (!GameManager.instance.settings.muteFX)
			{
				crashSound.Play ();
			}

			if(GameManager.instance.selectedMode != GameManager.GameModes.baby)
				GameManager.instance.ShowContinue (false);
		}
	}

	private void ApplyEnabled(CarWheel Wheel, bool enable)
	{
		if (Wheel != null)
		{
			Wheel.enabled = enable;
		}
	}
		
	/// <summary>
	/// Copies shared tuning onto a wheel; because this runs every step, the car's fields override
	/// anything set on the wheel itself.
	/// </summary>
	private void ApplyCommonParameters(CarWheel Wheel)
	{
		Wheel.ForwardWheelFriction = ForwardWheelFriction;
		Wheel.SidewaysWheelFriction = SidewaysWheelFriction;
		Wheel.brakeForceFactor = brakeForceFactor;
		Wheel.motorForceFactor = motorForceFactor;
		Wheel.performancePeak = motorPerformancePeak;
		Wheel.sidewaysDriftFriction = sidewaysDriftFriction;
		Wheel.staticFrictionMax = staticFrictionMax;
		Wheel.serviceMode = serviceMode;
		Wheel.optimized = optimized;
	}

	private void ApplyFrontParameters(CarWheel Wheel)
	{
		Wheel.sidewaysForceFactor = frontSidewaysGrip;
	}

	private void ApplyRearParameters(CarWheel Wheel)
	{
		Wheel.sidewaysForceFactor = rearSidewaysGrip;
	}

	/// <summary>
	/// Turns a requested slip into the wheel's motor and brake input. On the ground, forward speed
	/// at the contact point, relative to any moving surface, is checked against motorMax. At low
	/// speed, motor = |slip| - speed, floored at 0 and capped at the peak when autoMotorMax is set.
	/// For example, motorMax 10, peak 2, speed 3 and slip 10 give 7, capped to 2. Otherwise motor =
	/// value * |slip| / motorMax, where value is the peak or, with tractionV3, the peak fading to 0
	/// between motorMax - peak and maxSpeed. Airborne wheels get the raw slip.
	/// </summary>
	private void ApplyTraction(CarWheel Wheel, float motorSlip, float brakeSlip, float handBrakeInput)
	{
		float cachePeak = Wheel.getForwardPeakSlip();
		float cacheMax = Wheel.getForwardMaxSlip();
		float motor;
		float brake;
		float motorSlipAbs = Mathf.Abs(motorSlip);
		WheelHit hit;
		Quaternion wheelRot;
		if (Wheel.getWheelCollider().GetGroundHit(out hit))
		{
			// The forward axis is rotated by the steer angle, so a steered wheel measures speed
			// along its own heading.
			wheelRot = Quaternion.AngleAxis(Wheel.getWheelCollider().steerAngle, Wheel.transform.up);
			Vector3 wheelForwardForceDir = (wheelRot * Wheel.transform.forward);
			Vector3 velocity = rigidbody.GetPointVelocity(hit.point);
			if (hit.collider.attachedRigidbody)
			{
				velocity -= hit.collider.attachedRigidbody.GetPointVelocity(hit.point);
			}
			float forwardSpeed = Mathf.Abs(Vector3.Dot(velocity, wheelForwardForceDir));
			if (forwardSpeed + cachePeak <= motorMax)
			{
				motor = motorSlipAbs - forwardSpeed;
				if (motor < 0)
				{
					motor = 0;
				}
				else if (autoMotorMax && motor > cachePeak)
				{
					motor = cachePeak;
				}
			}
			else
			{
				float value;

				if(tractionV3)
				{
					value = Mathf.Lerp(cachePeak, 0.0f, Mathf.InverseLerp(motorMax - cachePeak, maxSpeed, forwardSpeed));
				}
				else
				{
					value = cachePeak;
				}

				motor = (value * motorSlipAbs) / motorMax; 
			}
			// The sign is restored after the magnitude work so that reverse slip stays negative.
			if (motorSlip < 0)
			{
				motor = -motor;
			}
		}
		else
		{
			motor = motorSlip;
		}

		//brake
		if (autoBrakeMax && brakeSlip > cachePeak)
		{
			brakeSlip = cachePeak;
		}
		// The brake is raised to at least handbrake times max slip, so the handbrake can lock the
		// wheel past the peak. With no motor input, a rolling brake of
		// rollingFrictionSlip/brakeForceFactor is added, 0.05 with defaults.
		brakeSlip = Mathf.Max(brakeSlip, (handBrakeInput * cacheMax));
		if (motorInput == 0)
		{
			brakeSlip += rollingFrictionSlip/brakeForceFactor;
		}
		Wheel.motorInput = motor;
		Wheel.brakeInput = brakeSlip;
	}

	/// <summary>
	/// Gives the inner wheel the commanded angle, clamped to m_steerAngleMax, and the outer wheel
	/// atan(1/(tan(90 - inner) + wheelbase/trackWidth)). wheelbase is measured between the two
	/// front wheels and trackWidth between front-right and rear-right. For example, inner 30 with a
	/// ratio of 1 gives atan(1/2.732), about 20 degrees.
	/// </summary>
	private void CalculateSteerAngles()
	{
		float wheelbase = (WheelFL.transform.position - WheelFR.transform.position).magnitude;
		float trackWidth = (WheelFR.transform.position - WheelRR.transform.position).magnitude;
		if (steerInput > 0)
		{
			m_steerR = steerMax * steerInput;
			if (m_steerR > m_steerAngleMax)
			{
				m_steerR = m_steerAngleMax;
			}
			m_steerL = Mathf.Rad2Deg * Mathf.Atan(1.0f / ((Mathf.Tan((90.0f - m_steerR) * Mathf.Deg2Rad)) + (wheelbase / trackWidth)));
		}
		else if (steerInput < 0)
		{
			m_steerL = steerMax * steerInput;
			if (m_steerL < -(m_steerAngleMax))
			{
				m_steerL = -(m_steerAngleMax);
			}
			m_steerR = -Mathf.Rad2Deg * Mathf.Atan(1.0f / ((Mathf.Tan((90.0f + m_steerL) * Mathf.Deg2Rad)) + (wheelbase / trackWidth)));
		}
		else
		{
			m_steerL = 0;
			m_steerR = 0;
		}
	}

	/// <summary>
	/// On level 0, an obstacle hit resumes at once instead of ending the run. Elsewhere it stops
	/// the car and shows the continue prompt, except in baby mode, where only the sound plays.
	/// Obstacle hits are ignored under godMode; animal-tagged contacts end the run without Stop and
	/// without the godMode check.
	/// </summary>
	void OnCollisionEnter(Collision collision)
	{
		if (collision.gameObject.layer == TagManager.obstacleLayer && !godMode && !dead)
		{
			if (GameManager.instance.currentLevel == 0)
			{
				if (!GameManager.instance.settings.muteFX)
				{
					crashSound.Play();
				}
				ResumeFromContinue();
			}
			else
			{
				if (!GameManager.instance.settings.muteFX)
				{
					crashSound.Play();
				}

				if(GameManager.instance.selectedMode != GameManager.GameModes.baby
					&& !dead)
				{

					dead = true;
					Stop();
					GameManager.instance.ShowContinue (false);
				}
			}
		}
		else if (collision.transform.tag == "Animal" && !dead)
		{
			dead = true;
			GameManager.instance.ShowContinue (false);
		}
	}

	void OnCollisionStay(Collision collision)
	{
		if (collision.gameObject.layer == TagManager.obstacleLayer && !godMode)
		{
			// Only obstacle-layer objects tagged Grass end the run on contact stay; dead is set
			// first so it fires once, and cleared again in baby mode, which shows no continue.
			if(collision.transform.tag == "Grass" && !dead)
			{
				dead = true;
				if (GameManager.instance.currentLevel == 0)
				{

					if (!GameManager.instance.settings.muteFX)
					{
						crashSound.Play();
					}
					ResumeFromContinue();

				}
				else
				{
					// A CollisionRespawn on the obstacle records where the car should respawn
					// after the continue.
					if( collision.gameObject.GetComponent<CollisionRespawn>() != null)
					{
						this.respawnAfterContinue = true;
						this.respawnPlace = collision.gameObject.GetComponent<CollisionRespawn>().respawnType;
					}

					if (!GameManager.instance.settings.muteFX)
					{
						crashSound.Play();
					}

					if(GameManager.instance.selectedMode != GameManager.GameModes.baby)
						GameManager.instance.ShowContinue (false);
					else
						dead = false;
				}
			}
		}
	}

	/// <summary>
	/// A checkpoint is collected only if ParkingArea accepts it. Water ends the run, and quicksand
	/// only shows mud here; its drag is handled in OnTriggerStay.
	/// </summary>
	void OnTriggerEnter(Collider other)
	{
		if (other.tag == TagManager.checkpoint)
		{
			if (ParkingArea.instance.TryToCheckPoint (other.transform))
				StartCoroutine (DelayedCheckpointCollect (other.transform));
		}
		else if (other.tag == "WaterDestroyer" && !dead)
		{
			dead = true;
			Stop ();
			GameManager.instance.ShowContinue (false);
		}

		else if (other.tag == "QuickSand" && mudParticle)
		{
			mudParticle.SetActive (true);
		}
	}

	void OnTriggerStay(Collider other)
	{
		if (other.tag == "QuickSand" && !dead)
		{
			// Drag eases toward 2 each frame. Once the car is MostlyStopped outside baby mode, it
			// is pinned with drag 20 and layers 18 and 27 stop colliding until ResumeFromContinue
			// undoes both.
			rigidbody.drag = Mathf.Lerp (rigidbody.drag, 2, Time.deltaTime * 2);

			if (this.MostlyStopped () && GameManager.instance.selectedMode != GameManager.GameModes.baby)
			{
				Stop ();
				dead = true;

				rigidbody.drag = 20;
				Physics.IgnoreLayerCollision(18, 27,true);

				GameManager.instance.ShowContinue (false);
			}
		}
	}

	/// <summary>
	/// Leaving quicksand restores the drag captured in Awake.
	/// </summary>
	void OnTriggerExit(Collider other)
	{
		if (other.tag == "QuickSand")
		{
			rigidbody.drag = baseDrag;
			if (mudParticle)
				mudParticle.SetActive (false);
		}
	}

	/// <summary>
	/// Hides the checkpoint's Idle child, plays its Death particles and disables the checkpoint one
	/// second later; both children must exist.
	/// </summary>
	IEnumerator DelayedCheckpointCollect(Transform checkpoint)
	{
		checkpoint.Find ("Idle").gameObject.SetActive(false);
		checkpoint.Find ("Death").GetComponent<ParticleSystem> ().Play ();

		yield return new WaitForSeconds (1);
		checkpoint.gameObject.SetActive (false);
	}

	/// <summary>
	/// The car counts as stopped only with zero motor input and raw velocity below minParkingSpeed,
	/// not the scaled speed.
	/// </summary>
	public override bool MostlyStopped()
	{
		if (motorInput == 0)
		{	
			if (rigidbody.velocity.magnitude < minParkingSpeed)
				return true;
		}
		return false;
	}

	private void CalculateSoundVolumes()
	{
		if (this.engineSound != null)
		{
			// accelerating is 1 for any non-zero motor input in either direction. Volume always
			// smooths over 0.1 s toward the target times engineVolumeMultiplier; smoothTime only
			// affects the pitch.
			int accelerating = motorInput > 0 ? 1 : motorInput < 0 ? 1 : 0;
			float smoothTime;
			float targetValue;

			if (accelerating == 1 && currentAcceleration != 0)
			{
				targetValue = 1;
				smoothTime = 0.2f;
			}
			else if (accelerating == 0)
			{
				targetValue = 0.6f;
				smoothTime = 0.2f;
			}
			else if(accelerating == -1 && currentAcceleration != 0)
			{
				targetValue = 0.3f;
				smoothTime = 0.9f;
			}
			else
			{
				smoothTime = 0.3f;
				targetValue = 0.6f;
			}
				
			engineSound.volume = Mathf.SmoothDamp (engineSound.volume, targetValue * engineVolumeMultiplier, ref engineVolumeChangeVel, 0.1f);
			// Pitch = (gearSpeed + 0.2 * gear) / band width * 0.5 + 1. For example, band 20 and
			// speed 30 give gear 2 and gearSpeed 10, so pitch = 10.4/20 * 0.5 + 1 = 1.26.
			engineSound.pitch = Mathf.SmoothDamp (engineSound.pitch, (this.gearSpeed + (0.2f * this.currentGear))/((maxSpeed - minSpeed)/this.numberOfGears)*0.5f + 1, ref enginePitchChangeVel, smoothTime);
		}
	}

	/// <summary>
	/// Splits minSpeed..maxSpeed into numberOfGears equal bands of the scaled speed. Defaults give
	/// bands of 20, so speed 30 gives (30 + 20)/20 = 2.5, truncated to gear 2.
	/// </summary>
	int currentGear
	{
		get
		{
			return (int)((speed - minSpeed)/((maxSpeed - minSpeed)/this.numberOfGears));
		}
	}

	/// <summary>
	/// Position within the current band. At or above the top gear, one band width is added back;
	/// for example, speed 45 gives 65 % 20 + 20 = 25, so the pitch keeps rising.
	/// </summary>
	float gearSpeed
	{
		get
		{
			if(currentGear < this.numberOfGears)
			{
				return (speed - minSpeed) % ((maxSpeed - minSpeed)/this.numberOfGears);
			}
			else
			{
				return (speed - minSpeed) % ((maxSpeed - minSpeed)/this.numberOfGears) + (maxSpeed - minSpeed)/this.numberOfGears;
			}
		}
	}
		

	/// <summary>
	/// Clears every death state (dead, kinematic, flip latch, drag, mud, layer collision, touch
	/// input) and moves back one checkpoint. It then grants godMode for the two-second blink.
	/// </summary>
	public override void ResumeFromContinue()
	{
		dead = false;
		rigidbody.isKinematic = false;
		flipped = false;
		rigidbody.drag = baseDrag;

		// Teleport back.
		SingletonBehaviour<ParkingArea>.instance.BackOneCheckpoint();
		if (mudParticle)
			mudParticle.SetActive(false);
		Physics.IgnoreLayerCollision(18, 27,false);
		// Reset touch input.
		TouchSteering.instance.Reset();

		// If the car has flipped, fix it by using it's forward direction and movement-up position.
		if (Vector3.Angle(transform.up, Vector3.up) > 70)
		{
			// The upright placement uses the checkpoint's right axis as the car's forward
			// direction.
			transform.position = SingletonBehaviour<ParkingArea>.instance.CurrentCheckpoint().position;
			Vector3 forward = SingletonBehaviour<ParkingArea>.instance.CurrentCheckpoint().right;
			transform.up = Vector3.up;
			transform.forward = forward;
		}

		godMode = true;

		StartCoroutine(BlinkingCar(2.0f));
	}

	/// <summary>
	/// Switches every child MeshRenderer off and on in 0.2 s steps. Each loop takes 0.4 s, so 2 s
	/// gives five blinks, and the renderers end enabled before godMode is cleared.
	/// </summary>
	IEnumerator BlinkingCar(float time)
	{
		MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer>();


		while (time > 0)
		{
			for (int j = 0; j < renderers.Length; j++)
			{
				renderers[j].enabled = false;
			}
			yield return new WaitForSeconds(0.2f);
			time -= 0.2f;
			for (int j = 0; j < renderers.Length; j++)
			{
				renderers[j].enabled = true;
			}
			yield return new WaitForSeconds(0.2f);
			time -= 0.2f;
		}

		for (int j = 0; j < renderers.Length; j++)
		{
			renderers[j].enabled = true;
		}

		godMode = false;
	}

}
