/*
 * Flies the player's plane: Update burns a timed fuel supply, eases the throttle toward the
 * TouchSteering motor value, drives propellers, engine audio and particles, and builds a virtual
 * heading point from the steering offset. FixedUpdate turns that state into physics: forward
 * thrust, lift against gravity that scales with throttle, a nose-down push at low throttle, and
 * rotation toward the heading point. A hit on the obstacle layer, or a tilt past 27 degrees,
 * disables the script and swaps the plane for a wreck, and then GameManager offers a continue.
 * ResumeFromContinue undoes that state and respawns the plane behind the previous checkpoint.
 * Trigger callbacks keep ParkingArea's in-area flag and its checkpoints up to date.
 */
using UnityEngine;
using System.Collections;

public class PlaneControl : BaseVehicle
{
	public float acceleration = 1;
	/// <summary>
	/// Remaining fuel from 0 to 1. Update recomputes it from currentFuelTime every frame, so a
	/// value set elsewhere lasts only until the next frame.
	/// </summary>
	[Range(0, 1)]public float fuel = 1;
	/// <summary>
	/// Seconds a full tank lasts. It is also the divisor when fuel is computed, so it must be above
	/// zero.
	/// </summary>
	public float fuelTime = 60;
	public float rotationSpeed = 7;
	public float maxThrotle = 30;
	public float maxRotation = 90;
	public float horizontalRotForce = 3;
	public float verticalRotForce = 3;
	public float zRotMultiplier = 7;
	public SteeringTypes steeringType;
	public float respawnOffset = 50;
	float currentFuelTime;
	public float startThrotle;
	public float minThrotle;
	public enum PropellerAxis
	{
		xAxis,
		yAxis,
		zAxis
	}
	public enum SteeringTypes
	{
		keyboard,
		mouse,
		touch
	}
	public GameObject explosionPrefab;
	public ParticleSystem[] engineParticles;

	/// <summary>
	/// Strength of the downward push FixedUpdate applies at low throttle, and how far ahead of the
	/// body, along its forward axis, that push is applied. The forward offset makes the push pitch
	/// the nose down as well as sink the plane.
	/// </summary>
	public float falseGravityPower = 10;
	public float falseGravityPosOffset = 10;
	/// <summary>
	/// Steering offset in the plane's yaw-only frame. Its x eases toward TouchSteering's x times
	/// horizontalRotForce, and its y follows TouchSteering's y times verticalRotForce directly.
	/// </summary>
	Vector3 headingPointOffset;
	/// <summary>
	/// World point that MouseMovement turns the plane toward; Update rebuilds it each frame while
	/// the plane is not landed.
	/// </summary>
	Vector3 virtualHeadingPoint;

	public float throtle;
	Quaternion rotation;

	public bool trails;

	bool landed = false;
	Vector3 airDrag = Vector3.zero;
	bool dead = false;

	float rpmPitch = 0;
	public PropellerAxis propellerAxis = PropellerAxis.zAxis;
	public GameObject destroyedPrefab;

    bool fuelRunOut = false;

	public Transform[] propellers;

	public Transform centerOfMass;

	void Awake()
	{
		engineSound.mute = SingletonBehaviour<GameManager>.instance.settings.muteFX;
		engineSound.volume = 0;
		// Wheel steering, the grounded check and the low-throttle floor all need both colliders;
		// with only one assigned, the plane is treated as having no wheels.
		if(wheelF != null && wheelR != null)
		{
			haveWheels = true;
		}
		maxRangeBlocker = SingletonBehaviour<GameManager>.instance.GetComponent<MaxRangeBlocker>();

		// localPosition is relative to the marker's parent, so it matches the body's local space
		// when the marker is a direct child.
		if(centerOfMass != null)
			rigidbody.centerOfMass = centerOfMass.localPosition;
	}

    void Start () 
	{
		// Touch steering is forced here, overriding the inspector value, so MouseMovement drives
		// rotation and KeyboardInput does not run unless steeringType is changed later.
		steeringType = SteeringTypes.touch;
		startThrotle = Mathf.Clamp(startThrotle, minThrotle, maxThrotle);
		throtle = startThrotle;
		engineSound.mute = SingletonBehaviour<GameManager>.instance.settings.muteFX;
		engineSound.loop = true;
		engineSound.Play();
		// SetStartThrotle clamps the value again and has TouchSteering set its motor control from
		// the plane.
		SetStartThrotle(throtle);
		currentFuelTime = fuelTime;
		lastThrotle = throtle;
	}

	public void SetStartThrotle(float startThrotle)
	{
		startThrotle = Mathf.Clamp(startThrotle, minThrotle, maxThrotle);
		this.startThrotle = startThrotle;
		throtle = startThrotle;
		SingletonBehaviour<TouchSteering>.instance.SetMotorPositionToPlane();
	}

	public bool grounded;

	public WheelCollider wheelF;
	public WheelCollider wheelR;
	bool haveWheels = false;
	public float fallingSpeed = 0;

	float lastThrotle;
	float desiredThrotle;
	float forwardAngle;
	float landingStartSpeed;

	void Update () 
	{
		// Captured before any change, so the later Lerp can tell whether the throttle is rising
		// and apply acceleration only in that case.
		lastThrotle = throtle;
		if(dead)
			return;

		if(SingletonBehaviour<GameManager>.instance.gameEnded)
		{
			SingletonBehaviour<GUIController>.instance.progressBar.SetActive(false);
		}
		else
		{
			// Fuel is the fraction of the timer left, read before this frame's decrement: with
			// fuelTime 60 and 30 seconds left it is 0.5. The clamp keeps the timer at zero, so
			// fuel ends at exactly 0 and the run-out branch can fire.
			fuel = Mathf.Lerp(0, 1, currentFuelTime / fuelTime);
			currentFuelTime -= Time.deltaTime;
			currentFuelTime = Mathf.Clamp(currentFuelTime, 0, float.PositiveInfinity);
	        // fuelRunOut latches, so this branch requests the continue prompt only once; inside a
	        // collider-type parking area the request is skipped.
	        if (fuel <= 0 && fuelRunOut == false)
	        {
	            fuelRunOut = true;
	            if (SingletonBehaviour<ParkingArea>.instance.parkingAreaType != ParkingArea.ParkingAreaTypes.collider || SingletonBehaviour<ParkingArea>.instance.playerInParkingArea == false)
	                SingletonBehaviour<GameManager>.instance.ShowContinue(true);
	        }
	        // Beyond maxRange from the map center, fuel drops by an extra 0.07 per second; with
	        // fuelTime 60 that costs 4.2 timer seconds per second.
	        if (maxRangeBlocker != null && Vector3.Distance(transform.position, maxRangeBlocker.mapCenterOffset) > maxRangeBlocker.maxRange)
			{
				fuel = Mathf.Clamp01(fuel - Time.deltaTime * .07f);
				// The timer drains with it, or the next frame's fuel would undo the penalty.
				currentFuelTime -= Time.deltaTime * .07f * fuelTime;
			}
			// The bar shows below 20 percent fuel, which is the last 12 seconds when fuelTime is
			// 60.
			if(fuel < 0.2f)
			{
				SingletonBehaviour<GUIController>.instance.progressBar.SetActive(true);
			}
			else
			{
				SingletonBehaviour<GUIController>.instance.progressBar.SetActive(false);
			}
		}

		// Angle from world up to the nose, minus 90. It is 0 in level flight and positive when the
		// nose points below the horizon, for example 30 in a 30 degree dive.
		forwardAngle = Vector3.Angle(Vector3.up, transform.forward) - 90;
		if(forwardAngle > 0)
		{
			// Diving adds speed. The target is half the dive angle, capped at a fifth of
			// maxThrotle, so a 30 degree dive with maxThrotle 30 aims for 6 rather than 15. It
			// builds at rate deltaTime and decays at twice that rate.
			fallingSpeed = Mathf.Lerp(fallingSpeed, Mathf.Clamp(forwardAngle / 2, 0, maxThrotle * 0.2f), Time.deltaTime);
		}
		else
		{
			fallingSpeed = Mathf.Lerp(fallingSpeed, 0, Time.deltaTime * 2);
		}

		// Maps the motor value around the midpoint of the throttle range. With min 10 and max 30,
		// the midpoint is 20 and the half-range is 10, so motor values -1, 0 and 1 give 10, 20 and
		// 30.
		desiredThrotle = ((minThrotle + maxThrotle) / 2 - minThrotle) * SingletonBehaviour<TouchSteering>.instance.motorValue + ((minThrotle + maxThrotle) / 2);
		// The bracketed sum equals maxThrotle. An airborne plane with wheels that is below 35
		// percent of maxThrotle has its target raised to at least 40 percent; with maxThrotle 30,
		// a throttle below 10.5 gets a floor of 12.
		if(haveWheels == true && grounded == false && throtle < (((minThrotle + maxThrotle) / 2 - minThrotle) + ((minThrotle + maxThrotle) / 2)) * 0.35f)
		{
			desiredThrotle = Mathf.Clamp(desiredThrotle, (((minThrotle + maxThrotle) / 2 - minThrotle) + ((minThrotle + maxThrotle) / 2)) * 0.4f, float.PositiveInfinity);
		}
		// Eases toward the target by half of deltaTime per frame, multiplied by acceleration only
		// while the throttle is rising.
		throtle = Mathf.Lerp(throtle, desiredThrotle, Time.deltaTime * 0.5f * (lastThrotle < desiredThrotle ? acceleration : 1));

        // Runs after the Lerp, so an empty tank holds the throttle at zero every frame.
        if(fuelRunOut == true)
        {
            throtle = 0f;
        }

        if (fuelRunOut == true && SingletonBehaviour<ParkingArea>.instance.playerInParkingArea == false && SingletonBehaviour<GameManager>.instance.gameEnded == false)
            SingletonBehaviour<GameManager>.instance.ShowContinue(true);

		if(propellers.Length > 0)
		{
			for(int i = 0; i < propellers.Length; i++)
			{
				switch(propellerAxis)
				{
				case PropellerAxis.xAxis:
					// Each propeller turns 30 degrees per frame plus a throttle term; throttle 30
					// at 60 frames a second adds one degree.
					propellers[i].localRotation *= Quaternion.Euler(30 + throtle * Time.deltaTime * 2, 0, 0);
				break;
				case PropellerAxis.yAxis:
					propellers[i].localRotation *= Quaternion.Euler(0, 30 + throtle * Time.deltaTime * 2, 0);
				break;
				case PropellerAxis.zAxis:
					propellers[i].localRotation *= Quaternion.Euler(0, 0, 30 + throtle * Time.deltaTime * 2);
				break;
				}
			}
		}

        if (landed)
        {
            engineSound.volume = Mathf.Lerp(engineSound.volume, 0.3f, Time.deltaTime);
            engineSound.pitch = Mathf.Lerp(engineSound.pitch, 0.3f, Time.deltaTime);
        }
        else
        {
            // Volume and pitch follow the throttle normalized to 0 at minThrotle and 1 at
            // maxThrotle. Pitch lags behind through rpmPitch and spans 0.3 to 1.0.
            engineSound.volume = 0.1f + (throtle - minThrotle) / (maxThrotle - minThrotle);
            rpmPitch = Mathf.Lerp(rpmPitch, (throtle - minThrotle) / (maxThrotle - minThrotle), Time.deltaTime * 0.4f);
            engineSound.pitch = 0.3f + 0.7f * rpmPitch;
        }

        foreach(ParticleSystem particle in engineParticles)
		{
			// Emission tracks the throttle: throttle 30 emits 24 particles a second.
			particle.emissionRate = throtle * 0.8f;
		}

		if(steeringType == SteeringTypes.keyboard)
			KeyboardInput();

		if(landed == false)
		{
			Vector3 forward = transform.forward;
			// Zeroing y gives a yaw-only frame, so the offset is applied relative to the heading
			// and does not pitch with the nose.
			forward.y = 0;
			headingPointOffset.x = Mathf.Lerp(headingPointOffset.x, SingletonBehaviour<TouchSteering>.instance.headingPointOffset.x * horizontalRotForce, Time.deltaTime * 2);
			headingPointOffset.y = SingletonBehaviour<TouchSteering>.instance.headingPointOffset.y * verticalRotForce;

			if(haveWheels == true)
			{
				// Both wheels share one steer angle of ten degrees per unit of touch offset.
				wheelF.steerAngle = wheelR.steerAngle = SingletonBehaviour<TouchSteering>.instance.headingPointOffset.x * 10;
				// On the ground, the offset is cleared when both wheels are down and eased out
				// when one is, so steering input does not tilt a plane that is still rolling.
				if(wheelR.isGrounded == true && wheelF.isGrounded == true)  
				{
					headingPointOffset = Vector3.zero;
				}
				else if(wheelR.isGrounded == true || wheelF.isGrounded == true)
				{
					headingPointOffset = Vector3.Slerp(headingPointOffset, Vector3.zero, Time.deltaTime * 2);
				}
			}

			virtualHeadingPoint = transform.position + Quaternion.LookRotation(forward.normalized, Vector3.up) * headingPointOffset;
			// The heading point sits 30 units ahead. It lies along the full nose direction when
			// steering or grounded; otherwise it eases toward the horizontal heading, which levels
			// the nose once input stops.
			if(grounded == true && SingletonBehaviour<TouchSteering>.instance.steering == false)
			{
				forwardOffset = transform.forward * 30;
			}
			else
			{
				if(SingletonBehaviour<TouchSteering>.instance.steering == true)
				{
					forwardOffset = transform.forward * 30;
				}
				else
				{
					forwardOffset = Vector3.Slerp(forwardOffset, new Vector3(transform.forward.x, 0, transform.forward.z) * 30, Time.deltaTime * 1.4f);
				}
			}
			virtualHeadingPoint += forwardOffset;
		}
	}

	Vector3 forwardOffset;

	void FixedUpdate()
	{
		if(dead)
			return;
		// Parking-area drag is 1 against 0.6 elsewhere, which slows the plane while it is inside.
		if(SingletonBehaviour<ParkingArea>.instance.playerInParkingArea == true)
		{
			rigidbody.drag = 1f;
		}
		else
		{
			rigidbody.drag = 0.6f;
		}

		if(haveWheels == true)
		{
			if(wheelF.isGrounded == true || wheelR.isGrounded == true)
				grounded = true;
			else
				grounded = false;
		}

		// speed is read before this step's forces are added; MostlyStopped compares against it.
		speed = rigidbody.velocity.magnitude;
		// Thrust along the local z axis is the throttle plus the dive bonus from Update.
		rigidbody.AddRelativeForce(0, 0, throtle + fallingSpeed);
        
		switch(steeringType)
		{
		case SteeringTypes.keyboard:
			KeyboardMovement();
		break;
		// Mouse and touch both rotate the plane toward virtualHeadingPoint.
		case SteeringTypes.mouse:
			MouseMovement();
		break;
		case SteeringTypes.touch:
			MouseMovement();
		break;
		}


		// Lift against gravity scales with throttle and saturates at two thirds of maxThrotle;
		// throttle 10 of 30 gives half. It is applied as a plain force, so it fully cancels
		// gravity only for a body of mass 1.
		rigidbody.AddForce(-Physics.gravity * Mathf.Clamp01(throtle * 1.5f / maxThrotle));

		// In the air below maxThrotle/1.7, a downward push placed falseGravityPosOffset ahead
		// sinks the plane and pitches it down. Throttle 10 of 30 gives 1 minus 0.567, about 0.43
		// of falseGravityPower, and only a fifth of that while steering.
		if(grounded == false && Mathf.Clamp01(throtle * 1.7f / maxThrotle) < 1)
			rigidbody.AddForceAtPosition(-Vector3.up * (1 - Mathf.Clamp01(throtle * 1.7f / maxThrotle)) * (SingletonBehaviour<TouchSteering>.instance.steering == true ? falseGravityPower * 0.2f : falseGravityPower), rigidbody.position + transform.forward * falseGravityPosOffset);
        
	}

	float horizontal;
	float vertical;

	void KeyboardInput()
	{
		// Update reads the input each frame and stores it for FixedUpdate; horizontal is negated
		// before it becomes roll torque.
		horizontal = -Input.GetAxis("Horizontal") * horizontalRotForce;
		vertical = Input.GetAxis("Vertical") * verticalRotForce;
	}

	void KeyboardMovement()
	{
		// Without roll input, only the z component of a quaternion stepped at up to 33 degrees per
		// second toward a target built with GnatMisc.ProjectOntoPlane is copied into the current
		// rotation. The pitch branch below does the same with x.
		if(horizontal != 0)
		{
			rigidbody.AddRelativeTorque(0, 0, horizontal * Time.fixedDeltaTime * rotationSpeed);
		}
		else
		{
            rotation = rigidbody.rotation;
            rotation.z = Quaternion.RotateTowards(rigidbody.rotation, Quaternion.Euler(GnatMisc.ProjectOntoPlane(transform.up, Vector3.up)), Time.fixedDeltaTime * 33).z;
			rigidbody.MoveRotation(rotation);
		}
		
		if(vertical != 0)
		{
			rigidbody.AddRelativeTorque(vertical * Time.fixedDeltaTime * rotationSpeed, 0, 0);
		}
		else
		{
			rotation = rigidbody.rotation;
			rotation.x = Quaternion.RotateTowards(rigidbody.rotation, Quaternion.Euler(GnatMisc.ProjectOntoPlane(transform.forward, Vector3.forward)), Time.fixedDeltaTime * 33).x;
			rigidbody.MoveRotation(rotation);
		}
	}

	void MouseMovement()
	{
		// The Slerp fraction is deltaTime times rotationSpeed. Called from FixedUpdate, deltaTime
		// is the fixed step, so a step of 0.02 with rotationSpeed 7 moves 14 percent of the way.
		// The extra roll is -headingPointOffset.x times zRotMultiplier degrees, so offset 2 with
		// multiplier 7 gives -14.
		rigidbody.MoveRotation(Quaternion.Slerp(rigidbody.rotation, Quaternion.LookRotation(virtualHeadingPoint - rigidbody.position, Vector3.up) * Quaternion.Euler(0, 0, -headingPointOffset.x * zRotMultiplier), Time.deltaTime * rotationSpeed));
	}

	void OnCollisionEnter(Collision collision)
	{
		// A hit on the obstacle layer, or any contact while tilted more than 27 degrees from
		// upright, counts as a crash.
		if(collision.gameObject.layer == TagManager.obstacleLayer || Vector3.Angle(Vector3.up, transform.up) > 27)
		{
			enabled = false;
			// transform.position minus Vector3.down is one unit above the plane, so the blast
			// pushes it down and outward.
			rigidbody.AddExplosionForce(100, transform.position - Vector3.down, 15);
			if(explosionPrefab != null)
			{
				GameObject prefab = Instantiate(explosionPrefab, transform.position, Quaternion.identity) as GameObject;
				prefab.AddComponent<ParticleDestroyer>();
				if(prefab.GetComponent<AudioSource>() != null)
				{
					prefab.GetComponent<AudioSource>().mute = SingletonBehaviour<GameManager>.instance.settings.muteFX;
					prefab.GetComponent<AudioSource>().Play();
				}
			}
			Explode();
			SingletonBehaviour<GameManager>.instance.ShowContinue(false);
		}
	}

	void OnTriggerStay(Collider other)
	{
		// Only collider-type parking areas set the flag here, but OnTriggerExit clears it for any
		// type.
		if(other.tag == TagManager.parkingArea && SingletonBehaviour<ParkingArea>.instance.parkingAreaType == ParkingArea.ParkingAreaTypes.collider)
		{
			SingletonBehaviour<ParkingArea>.instance.playerInParkingArea = true;
		}
	}

	void OnTriggerExit(Collider other)
	{
		if(other.tag == TagManager.parkingArea)
		{
			SingletonBehaviour<ParkingArea>.instance.playerInParkingArea = false;
		}
	}
    
	void OnTriggerEnter(Collider other)
	{
		// A checkpoint is hidden only if ParkingArea accepts it.
		if(other.tag == TagManager.checkpoint)
		{
			if(SingletonBehaviour<ParkingArea>.instance.TryToCheckPoint(other.transform) == true)
				other.gameObject.SetActive(false);
		}
		else if(other.tag == TagManager.parkingArea && SingletonBehaviour<ParkingArea>.instance.parkingAreaType == ParkingArea.ParkingAreaTypes.passThrough && SingletonBehaviour<ParkingArea>.instance.canPark == true)
		{
			SingletonBehaviour<GameManager>.instance.GameOver(true);
			SingletonBehaviour<VehicleManager>.instance.playerCamera.SwitchToGameOverCamera(CamSmoothFollow.GameOverCameraTypes.passThrough);
		}
	}

	void DelayedWin()
	{
		SingletonBehaviour<GameManager>.instance.GameOver(true);
	}

	/// <summary>
	/// Setting time to -1 for one frame drops the existing trail; the times are set back after the
	/// frame ends.
	/// </summary>
	IEnumerator ResetTrails()
	{
		float defaultTime = 0;
		foreach(TrailRenderer trail in GetComponentsInChildren<TrailRenderer>())
		{
			defaultTime = trail.time;
			trail.time = -1;
		}
		yield return new WaitForEndOfFrame();
		foreach(TrailRenderer trail in GetComponentsInChildren<TrailRenderer>())
		{
			trail.time = defaultTime;
		}
	}

    Vector3 refDamp;
	bool win = false;

	MaxRangeBlocker maxRangeBlocker;

	public override void ResumeFromContinue()
	{
		// The object is reactivated before StartCoroutine below, because a coroutine cannot start
		// on an inactive object.
		gameObject.SetActive(true);
		enabled = true;
        fuelRunOut = false;
		fuel = 1;
		currentFuelTime = fuelTime;
		if(trails)
			StartCoroutine(ResetTrails());

		SingletonBehaviour<TouchSteering>.instance.headingPointOffset = Vector3.zero;
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
		// Stepping back one checkpoint and spawning respawnOffset units behind it, facing along
		// it, puts the plane back on approach to that checkpoint.
		SingletonBehaviour<ParkingArea>.instance.BackOneCheckpoint();

		Vector3 respawnPosition = SingletonBehaviour<ParkingArea>.instance.CurrentCheckpoint().position - SingletonBehaviour<ParkingArea>.instance.CurrentCheckpoint().forward * respawnOffset;
		rigidbody.MovePosition(respawnPosition);
        
		// MovePosition applies on the next physics step, so the transform is set now for the
		// heading point and camera reset below.
		transform.position = respawnPosition;
		transform.forward = SingletonBehaviour<ParkingArea>.instance.CurrentCheckpoint().forward;

		virtualHeadingPoint = transform.position + Quaternion.LookRotation(transform.forward, Vector3.up) * headingPointOffset + transform.forward * 30;
		SingletonBehaviour<VehicleManager>.instance.playerCamera.ResetCameraPosition();
		// The plane restarts at full throttle, and TouchSteering updates its motor control from
		// the plane.
		throtle = maxThrotle;
		SingletonBehaviour<TouchSteering>.instance.SetMotorPositionToPlane();
        engineSound.mute = SingletonBehaviour<GameManager>.instance.settings.muteFX;

		// The wreck that Explode spawned is removed once the plane is back.
		if(destroyed != null)
			Destroy(destroyed);
	}

	GameObject destroyed;
	/// <summary>
	/// Hides the plane, mutes its engine and shakes the camera, then spawns the wreck and scatters
	/// its parts.
	/// </summary>
	void Explode()
	{
		enabled = false;
		gameObject.SetActive(false);
		engineSound.mute = true;
		SingletonBehaviour<VehicleManager>.instance.playerCamera.Shake();
		if(destroyedPrefab != null)
		{
			destroyed = Instantiate(destroyedPrefab, transform.position, transform.rotation) as GameObject;
			foreach(Rigidbody part in destroyed.GetComponentsInChildren<Rigidbody>())
			{
				Vector3 explodeDir = Random.onUnitSphere;
				// y is forced to zero or below in each part's local frame, because the force is
				// relative. Random.Range with integer arguments excludes the maximum, giving 500
				// to 799 and 180 to 359.
				explodeDir.y = -Mathf.Abs(explodeDir.y);
				part.AddRelativeForce(explodeDir * Random.Range(500, 800));
				part.AddRelativeTorque(0, 0, Random.Range(180, 360));
			}
		}
		Invoke ("DelayedContinue", 1.5f);
	}

	void DelayedContinue()
	{
		SingletonBehaviour<GameManager>.instance.ShowContinue(false);
	}

	public override bool MostlyStopped()
	{
		// Uses the speed stored in the last FixedUpdate.
		return speed <= minParkingSpeed;
	}
}
