/*
 * Feeds touch steering, gas and brake into the current CarControl every frame while a game runs,
 * choosing the gear from the car's motion. Awake subscribes to the game start and end events and
 * leaves the component disabled until start, when the car is looked up; OnDestroy unsubscribes.
 * One scheme changes direction only when the car is nearly stopped with both pedals released. The
 * other allows reverse 0.7 s after forward speed drops.
 */
using UnityEngine;

public class CarMain : SingletonBehaviour<CarMain> 
{
	public bool reverseRequiresStop = false;
	private int m_currentCar = 0;
	/// <summary>
	/// Compared both with squared speeds and with raw speeds and pedal values; against a squared
	/// speed, 0.2 means about 0.45 units per second.
	/// </summary>
	private float GEARSPEEDMIN = 0.2f;
	private CarControl m_Car = null;

	private bool m_bBrakeRelease = false;

	public bool canReverse = false;
	public bool invokeReverse = false;

	/// <summary>
	/// Stays disabled until OnGameStart sets m_Car, since Update uses it.
	/// </summary>
	void Awake()
	{
		GameManager.OnGameStart += OnGameStart;
		GameManager.OnGameEnd += OnGameEnd;
		enabled = false;
	}

	void OnDestroy()
	{
		GameManager.OnGameStart -= OnGameStart;
		GameManager.OnGameEnd -= OnGameEnd;
	}

	void OnGameStart()
	{
		m_Car = SingletonBehaviour<VehicleManager>.instance.currentVehicle.GetComponent<CarControl> ();
		enabled = true;
	}

	private void OnGameEnd(bool win)
	{
		enabled = false;
	}

	void Update () 
	{
		SendInput(m_Car);
	}

	private void SendInput(CarControl Car)
	{
		float steer = 0;
		float motor = 0;
		float brake = 0;
		float handBrake = 0;
		//steering
		steer = Mathf.Clamp(TouchSteering.instance.steerValue, -1.0f, 1.0f); 
		motor = Mathf.Clamp(TouchSteering.instance.gasValue, 0, 1.0f);
		brake = Mathf.Clamp (TouchSteering.instance.breakValue, 0, 1.0f);

		//reverse gear
		float forwardSpeed = Vector3.Dot(Car.rigidbody.velocity, Car.transform.forward);
		float sidewaysSpeed = Vector3.Dot(Car.rigidbody.velocity, Car.transform.right);
		float carAngularSpeed = Car.rigidbody.angularVelocity.magnitude;

		float forwardSpeedSq = forwardSpeed * forwardSpeed;
		// sidewaysSpeed is squared in place, so from here it holds a squared value like
		// forwardSpeedSq.
		sidewaysSpeed *= sidewaysSpeed;

		float gasPedal = 0;
		float breakPedal = 0;

		if (reverseRequiresStop)
		{
			//condition switch to reverse only when stopping
			if ( forwardSpeedSq < GEARSPEEDMIN && motor == 0.0f && brake == 0.0f )
			{
				//release break
				m_bBrakeRelease = true;
				Car.gearInput = 0;
			}

			//condition to start 
			if (m_bBrakeRelease == true)
			{
				if( forwardSpeedSq < GEARSPEEDMIN )
				{
					if( brake > 0.0f)
					{
						Car.gearInput = -1;
					}
					if( motor > 0.0f)
					{
						Car.gearInput = 1;
					}
				}

				else if (sidewaysSpeed < GEARSPEEDMIN && carAngularSpeed < GEARSPEEDMIN)
				{
					if (forwardSpeed > 0 && Car.gearInput <= 0)
					{
						if( motor > 0.0f || brake > 0.0f)
							Car.gearInput = 1;
					}
					if (forwardSpeed < 0 && Car.gearInput >= 0)
					{
						if(motor > 0.0f || brake > 0.0f)
							Car.gearInput = -1;
					}
				}
			}

			// Pedals are mapped by gear. In reverse, the brake button becomes breakPedal, which is
			// sent as motor input, and the negative gear drives backward; in forward, the gas
			// button drives.
			if (Car.gearInput < 0)
			{
				breakPedal = brake;
				gasPedal = motor;
			}
			else
			{
				breakPedal = motor;
				gasPedal = brake;
			}

			if (gasPedal > 0)
			{
				m_bBrakeRelease = false;
			}
		}
		else
		{
			//new scheme of moving up and back

			if (forwardSpeed > GEARSPEEDMIN)
            {
                invokeReverse = false;
                canReverse = false;
            }
            else if (!invokeReverse)
            {
                // CanReverse fires 0.7 s after forward speed first falls to the threshold; moving
                // forward again clears the permission.
                invokeReverse = true;
                Invoke("CanReverse", 0.7f);
            }

			if (forwardSpeed > GEARSPEEDMIN) //going forward
			{
				Car.gearInput = 1; //forward gear
				breakPedal = motor;
				gasPedal = brake;
			}
			else if (forwardSpeed <= GEARSPEEDMIN && brake > GEARSPEEDMIN && canReverse) //going backward - reverse
			{
				Car.gearInput = -1;
				breakPedal = brake;
				gasPedal = 0.0f;
			}
			else if(motor > GEARSPEEDMIN && brake <= 0)
			{
				// This case drives forward on gas while the brake is untouched. The next two cases
				// only set the gear and leave both pedals at 0.
				Car.gearInput = 1; //forward gear
				breakPedal = motor;
				gasPedal = 0.0f;
			}

			else if(motor > GEARSPEEDMIN)
			{
				//also forward gear
				Car.gearInput = 1;
			}

			else if(brake > GEARSPEEDMIN)
			{
				//also reverse gear
				Car.gearInput = -1;
			}
			else
			{
				Car.gearInput = 0;
			}
		}
		//---
		Car.steerInput = steer;
		// motorInput receives breakPedal and brakeInput receives gasPedal, matching the pedal
		// mapping above; the handbrake is always 0.
		Car.motorInput = breakPedal;
		Car.brakeInput = gasPedal;
		Car.handbrakeInput = handBrake;
	}

	private void CanReverse()
	{
		this.canReverse = true;
	}
}
