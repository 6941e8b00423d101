/*
 * Turns touches, tilt and on-screen buttons into the gas, brake, motor, steering and heading
 * values that vehicles read, and lays out the on-screen controls for the saved hand and steering
 * mode. Awake builds the pedal, wheel and button controls under the GUI camera and hooks the
 * component to GameManager's start, resume and end events. Start lays the controls out and
 * switches the component off until an event enables it. Each Update clears the pedals, tests every
 * touch against the GUI camera, then derives steering from one model: a joystick for choppers and
 * planes, else wheel, tilt or buttons.
 */
using UnityEngine;
using System.Collections;

public class TouchSteering : SingletonBehaviour<TouchSteering>
{
	/// <summary>
	/// Degrees the wheel can turn each way; steerValue is angle divided by this, so 270 degrees
	/// gives 0.5.
	/// </summary>
	public float maxAngle = 540;
	/// <summary>
	/// Camera turn rate in degrees per second while a camera button is held.
	/// </summary>
	float rotationSpeed = 90.0f;
	/// <summary>
	/// Rate per second at which button steering moves and the wheel and buttons return to centre;
	/// at 3, going from 0 to full lock takes a third of a second.
	/// </summary>
	float steeringWheelRotationSpeed = 3.0f;
	public Camera guiCamera;
	Transform guiContainer;
	
	public GameObject gasBrakePrefab;
	GameObject gasBrakeGO;
	
	public GameObject steeringWheelPrefab;
	Transform steeringWheelGO;
	
	public GameObject steeringButtonsPrefab;
	GameObject steeringButtonsGO;
	
	[HideInInspector]
	public float steerValue;
	[HideInInspector]
	public float gasValue;
	/// <summary>
	/// Start point of the gas ease-in, reset to 0 in any frame where the pedal is not held.
	/// </summary>
	float lastGasValue;
	[HideInInspector]
	public float motorValue;
	[HideInInspector]
	public float breakValue;
	float lastBrakeValue;
	[HideInInspector]
	public float cameraRotation;	
	float angle;
	/// <summary>
	/// -1, 0 or 1 from AngleDir: the turn sense of the latest wheel move.
	/// </summary>
	int direction;
	
	
	public bool wheelSteering {
		get { return SingletonBehaviour<GameManager>.instance.settings.wheelSteering; }
	}
	
	public bool buttonSteering {
		get { return SingletonBehaviour<GameManager>.instance.settings.buttonSteering; }
	}
	public bool tiltSteering {
		get { return SingletonBehaviour<GameManager>.instance.settings.tiltSteering; }
	}
	
	bool rightHanded {
		get { return SingletonBehaviour<GameManager>.instance.settings.rightHanded; }
	}
	
	//Touch steering
	Rect touchZone;
	/// <summary>
	/// Designed wheel offset read in Awake; the handedness methods flip its x sign, and the wheel
	/// math uses its absolute value.
	/// </summary>
	Vector2 wheelCenter;
	Vector2 gasOffset;
	Vector2 brakeOffset;
	Vector2 turnLeftOffset;
	Vector2 turnRightOffset;
	Vector2 motorOffset;
	Vector2 joystickCenterOffset;
	Vector2 joystickFingerOffset;
	public float joystickRange = 0.15f;
	Vector2 upButtonOffset;
	Vector2 downButtonOffset;
	/// <summary>
	/// -1 when no finger holds the wheel or joystick, otherwise that finger's id.
	/// </summary>
	int activeTouch = -1;
	Vector2 startPosition;	
	Vector2 lastPosition;
	Vector2 touchPosition;
	Vector2 relativePosition;
	Vector2 desiredPosition;
	Vector2 lastRelativePosition;
	
	Vector2 tmpPosition;
	
	[HideInInspector]
	public bool steering;
	
	Ray ray;
	RaycastHit hit;
		
	[HideInInspector]
	public float buttonSteerValue;
		
	Vector2 calculationCenter;
	
	CamSmoothFollow vehicleCamera;
	
	bool turnCameraLeft;	
	bool turnCameraRight;
	
	[HideInInspector]
	public bool turnLeft;
	[HideInInspector]
	public bool turnRight;
	
	HudElementController wheelHudElement;
	HudElementController gasHudElement;
	HudElementController brakeHudElement;
	HudElementController turnLeftHudElement;
	HudElementController turnRightHudElement;
	HudElementController motorHudElement;
	HudElementController UpHudElement;
	HudElementController DownHudElement;
		
	float accX;
	float prevAccelerationX;
	
	void Awake()
	{
		// The designed offsets recorded below are what the handedness and pedal layout methods
		// later mirror.
		vehicleCamera = (CamSmoothFollow)FindObjectOfType(typeof(CamSmoothFollow));
		
		guiContainer = guiCamera.transform.Find("GUI");
		
		gasBrakeGO = Instantiate(gasBrakePrefab) as GameObject;
		gasBrakeGO.transform.parent = guiContainer;
		
		gasHudElement = gasBrakeGO.transform.Find("GasPedal").GetComponent<HudElementController>();
		gasHudElement.guiCamera = guiCamera;
		
		brakeHudElement = gasBrakeGO.transform.Find("BrakePedal").GetComponent<HudElementController>();
		brakeHudElement.guiCamera = guiCamera;
		
		
		steeringWheelGO = (Instantiate(steeringWheelPrefab) as GameObject).transform;
		steeringWheelGO.parent = guiContainer;
		
		
		steeringButtonsGO = Instantiate(steeringButtonsPrefab) as GameObject;
		steeringButtonsGO.transform.parent = guiContainer;
		
		turnLeftHudElement = steeringButtonsGO.transform.Find("TurnLeft").GetComponent<HudElementController>();
		turnLeftHudElement.guiCamera = guiCamera;
		
		turnRightHudElement = steeringButtonsGO.transform.Find("TurnRight").GetComponent<HudElementController>();
		turnRightHudElement.guiCamera = guiCamera;
		
		wheelHudElement = steeringWheelGO.GetComponent<HudElementController>();
		wheelHudElement.guiCamera = guiCamera;
		
		gasOffset = (Vector2)gasHudElement.ScreenPositionOffset;
		brakeOffset = (Vector2)brakeHudElement.ScreenPositionOffset;
		
		wheelCenter = (Vector2)wheelHudElement.ScreenPositionOffset;
		
		turnLeftOffset = (Vector2)turnLeftHudElement.ScreenPositionOffset;
		turnRightOffset = (Vector2)turnRightHudElement.ScreenPositionOffset;
		
		// On game start Enable runs before Reset; on resume from continue Reset runs first. A
		// plain resume keeps the current touch state.
		GameManager.OnGameStart += Enable;
		GameManager.OnGameStart += Reset;
		
		GameManager.OnResume += Enable;
		GameManager.OnResumeFromContinue += Reset;
		GameManager.OnResumeFromContinue += Enable;
		GameManager.OnGameEnd += Disable;
		
		// Lets UpdateGasBrakeButtons run only once the elements above exist.
		everythingSet = true;
	}
	
	void OnDestroy()
	{
		// The events are static, so without removing these handlers they would keep calling into
		// this destroyed component.
		GameManager.OnGameStart -= Enable;
		GameManager.OnGameStart -= Reset;
		GameManager.OnResume -= Enable;
		GameManager.OnResumeFromContinue -= Reset;
		GameManager.OnResumeFromContinue -= Enable;
		GameManager.OnGameEnd -= Disable;
	}
	
	
	void Enable()
	{
		this.enabled = true;
	}
	
	void Disable()
	{
		this.enabled = false;
	}
	
	/// <summary>
	/// Overload taking a bool, which is ignored.
	/// </summary>
	void Disable(bool win)
	{
		Disable();
	}
	
	/// <summary>
	/// Turns the GUI camera off and, 0.1 seconds later, on again; Reset starts it.
	/// </summary>
	IEnumerator GuiCameraFix()
	{
		SingletonBehaviour<TouchSteering>.instance.guiCamera.gameObject.SetActive(false);
		yield return new WaitForSeconds(0.1f);
		SingletonBehaviour<TouchSteering>.instance.guiCamera.gameObject.SetActive(true);
	}
	
	void Start()
	{
		if(rightHanded)
		{
			ChangeToRightHanded();
		}else{
			ChangeToLeftHanded();
		}
		
		// Button steering takes precedence over tilt here, and the wheel is the fallback.
		if(buttonSteering){
			ChangeToButtonSteering();
		}else if(tiltSteering){
			ChangeToTiltSteering();
		}else{
			ChangeToWheelSteering();
		}
		
		// Off until a GameManager event calls Enable.
		this.enabled = false;
	}
	
	/// <summary>
	/// Clears the pedals, the wheel angle and touch ownership, so a finger held across a restart
	/// does not keep steering.
	/// </summary>
	public void Reset(){
		gasValue = 0.0f;
		breakValue = 0.0f;
		angle = 0.0f;
		steering = false;
		activeTouch = -1;
		StartCoroutine(GuiCameraFix());
	}
	
	/// <summary>
	/// Anchors the wheel and turn buttons to the bottom left with positive offsets; wheelCenter's x
	/// is stored as positive too.
	/// </summary>
	public void ChangeToRightHanded(){
		wheelHudElement.AlignPosition = HudElementController.BorderPart.LeftBottom;
		wheelCenter.x = Mathf.Abs(wheelCenter.x);
		wheelHudElement.ScreenPositionOffset.x = wheelCenter.x;
		wheelHudElement.UpdateElement();
		
		
		turnLeftHudElement.AlignPosition = HudElementController.BorderPart.LeftBottom;
		turnLeftHudElement.ScreenPositionOffset.x = Mathf.Abs(turnLeftOffset.x);
		turnLeftHudElement.UpdateElement();
		
		turnRightHudElement.AlignPosition = HudElementController.BorderPart.LeftBottom;
		turnRightHudElement.ScreenPositionOffset.x = Mathf.Abs(turnRightOffset.x);
		turnRightHudElement.UpdateElement();
		
		UpdateGasBrakeButtons();
	}
	
	/// <summary>
	/// Mirrors to the bottom right with negative offsets. Each turn button takes the other's
	/// distance, so with left at 10 and right at 25 from the left edge, they land 25 and 10 from
	/// the right edge, keeping left on the left.
	/// </summary>
	public void ChangeToLeftHanded(){
		wheelHudElement.AlignPosition = HudElementController.BorderPart.RightBottom;
		wheelCenter.x = -Mathf.Abs(wheelCenter.x);
		wheelHudElement.ScreenPositionOffset.x = wheelCenter.x;
		wheelHudElement.UpdateElement();
		
		turnLeftHudElement.AlignPosition = HudElementController.BorderPart.RightBottom;
		turnLeftHudElement.ScreenPositionOffset.x = -Mathf.Abs(turnRightOffset.x);
		turnLeftHudElement.UpdateElement();
		
		turnRightHudElement.AlignPosition = HudElementController.BorderPart.RightBottom;
		turnRightHudElement.ScreenPositionOffset.x = -Mathf.Abs(turnLeftOffset.x);
		turnRightHudElement.UpdateElement();
		
		UpdateGasBrakeButtons();
	}
	
	public void ChangeToButtonSteering(){
		steeringButtonsGO.SetActive(true);
		steeringWheelGO.gameObject.SetActive(false);
		
		UpdateGasBrakeButtons();
	}
	
	public void ChangeToTiltSteering(){
		steeringButtonsGO.SetActive(false);
		steeringWheelGO.gameObject.SetActive(false);
		
		UpdateGasBrakeButtons();
	}
	
	/// <summary>
	/// Gas sits on the side opposite the wheel. With tilt steering no wheel is shown, so the brake
	/// moves to the wheel's side at the gas's mirrored distance; otherwise it sits beside the gas
	/// at its own offset.
	/// </summary>
	void UpdateGasBrakeButtons(){
		if(!this.everythingSet) {
			return;
		}
		
		if(GameManager.instance.settings.rightHanded){
			gasHudElement.AlignPosition = HudElementController.BorderPart.RightBottom;
			gasHudElement.ScreenPositionOffset.x = -Mathf.Abs(gasOffset.x);
			gasHudElement.UpdateElement();

			if(tiltSteering){
				brakeHudElement.AlignPosition = HudElementController.BorderPart.LeftBottom;
				brakeHudElement.ScreenPositionOffset.x = Mathf.Abs(gasOffset.x);
			}else{
				brakeHudElement.AlignPosition = HudElementController.BorderPart.RightBottom;
				brakeHudElement.ScreenPositionOffset.x = -Mathf.Abs(brakeOffset.x);
			}
			brakeHudElement.UpdateElement();
			
		}else{
			gasHudElement.AlignPosition = HudElementController.BorderPart.LeftBottom;
			gasHudElement.ScreenPositionOffset.x = Mathf.Abs(gasOffset.x);
			gasHudElement.UpdateElement();


			if(tiltSteering){
				brakeHudElement.AlignPosition = HudElementController.BorderPart.RightBottom;
				brakeHudElement.ScreenPositionOffset.x = -Mathf.Abs(gasOffset.x);
			}else{
				brakeHudElement.AlignPosition = HudElementController.BorderPart.LeftBottom;
				brakeHudElement.ScreenPositionOffset.x = Mathf.Abs(brakeOffset.x);
			}
			brakeHudElement.UpdateElement();
		}
	}
	
	public void ChangeToWheelSteering(){
		steeringButtonsGO.SetActive(false);
		steeringWheelGO.gameObject.SetActive(true);
		
		UpdateGasBrakeButtons();
	}
	
	/// <summary>
	/// Called with true on press and false on release. On press it starts from the camera's current
	/// wanted angle and stops auto-rotation; Update then adds 90 degrees per second until release.
	/// </summary>
	public void TurnCameraLeft(bool stared){
		vehicleCamera.frontCarCamera = false;
		vehicleCamera.topCarCamera = false;
		
		if(stared){
			cameraRotation = vehicleCamera.wantedRotationAngle;
			vehicleCamera.autoRotate = false;
			turnCameraLeft = true;
		}else{
			turnCameraLeft = false;
		}
	}
	
	public void TurnCameraRight(bool stared){
		vehicleCamera.frontCarCamera = false;
		vehicleCamera.topCarCamera = false;
		
		if(stared){
			cameraRotation = vehicleCamera.wantedRotationAngle;
			vehicleCamera.autoRotate = false;
			turnCameraRight = true;
		}else{
			turnCameraRight = false;
		}
	}
	
	/// <summary>
	/// Each of these three camera modes sets its own flag and clears the other two.
	/// </summary>
	public void TurnCameraAuto(){
		vehicleCamera.topCarCamera = false;
		vehicleCamera.frontCarCamera = false;
		vehicleCamera.autoRotate = true;
	}
	
	public void TopCamera(){
		vehicleCamera.frontCarCamera = false;
		vehicleCamera.autoRotate = false;
		vehicleCamera.topCarCamera = true;
	}
	
	public void CarFrontCamera(){
		vehicleCamera.frontCarCamera = true;
		vehicleCamera.autoRotate = false;
		vehicleCamera.topCarCamera = false;
	}
	
	void Update ()
	{
		// Reset values
		gasValue = 0;
		breakValue = 0;
		
		// Update based on buttons state, reset from last frame
		if(buttonSteering){
			// Cleared each frame in button mode and set again only while a button flag or
			// turn-button touch is held, which lets the release branch below recentre.
			steering = false;
			if(turnLeft){
				steering = true;
				buttonSteerValue -= steeringWheelRotationSpeed * Time.deltaTime;
				buttonSteerValue = Mathf.Clamp(buttonSteerValue,-1.0f,1.0f);
			}else if(turnRight){
				steering = true;
				buttonSteerValue += steeringWheelRotationSpeed * Time.deltaTime;
				buttonSteerValue = Mathf.Clamp(buttonSteerValue,-1.0f,1.0f);
			}
		}
		
		if(turnCameraLeft)
		{
			// Left adds and right subtracts, so holding both cancels out.
			cameraRotation += rotationSpeed * Time.deltaTime;
		}
		if(turnCameraRight){
			cameraRotation -= rotationSpeed * Time.deltaTime;
		}
		
		
		bool flying = SingletonBehaviour<VehicleManager>.instance.vehicleType == VehicleManager.VehicleTypes.choppers || SingletonBehaviour<VehicleManager>.instance.vehicleType == VehicleManager.VehicleTypes.planes;
		
		// Check all touches
		foreach (Touch touch in Input.touches) 
		{
			
			// Only colliders within 3 units of the GUI camera along the touch ray count as
			// controls.
			if(Physics.Raycast(guiCamera.ScreenPointToRay(touch.position), out hit, 3.0f)){
				
				if(hit.transform.tag == "gasPedal"){
					// With sensitivity 5 the integer division gives 2, so the rate is 4: at 0.02 s
					// per frame gas goes 0, 0.08, about 0.154, closing 8% of the gap to 1 each
					// frame.
					gasValue = Mathf.Lerp(lastGasValue,1.0f,Time.deltaTime * (2 + (GameManager.instance.settings.sensitivity / 2)));
					lastGasValue = gasValue;
					motorValue = Mathf.Clamp(motorValue + Time.deltaTime, -1.0f, 1.0f);
					lastBrakeValue = 0.0f;
					// A pedal touch never also grabs the wheel; the steering finger, slid onto
					// the pedal, still goes on below so that its lift is seen.
					if(touch.fingerId != activeTouch)
						continue;
				}else if(hit.transform.tag == "breakPedal"){
					breakValue = Mathf.Lerp(lastBrakeValue,1.0f,Time.deltaTime * (2 + (GameManager.instance.settings.sensitivity / 2)));
					lastBrakeValue = breakValue;
					motorValue = Mathf.Clamp(motorValue - Time.deltaTime, -1.0f, 1.0f);
					lastGasValue = 0.0f;
					if(touch.fingerId != activeTouch)
						continue;
				}else if(buttonSteering){
					// Turn-button touches steer only in button mode, and their step adds to any
					// flag-driven step made above in the same frame.
					if(hit.transform.tag == "turnLeft"){
						steering = true;
						buttonSteerValue -= steeringWheelRotationSpeed * Time.deltaTime;
						buttonSteerValue = Mathf.Clamp(buttonSteerValue,-1.0f,1.0f);
					}else if(hit.transform.tag == "turnRight"){
						steering = true;
						buttonSteerValue += steeringWheelRotationSpeed * Time.deltaTime;
						buttonSteerValue = Mathf.Clamp(buttonSteerValue,-1.0f,1.0f);
					}
				}
			}
			
			if(flying){
				// Joystick: the heading follows the finger's offset from where it came down, full
				// at joystickRange of the screen.
				tmpPosition = new Vector2(touch.position.x / guiCamera.pixelWidth, touch.position.y / guiCamera.pixelHeight);
				// A grab needs a new touch while none is held, in the lower 60% of the screen on
				// the wheel's side: x below 0.6 when right-handed, above 0.4 otherwise.
				if(touch.phase == TouchPhase.Began && activeTouch == -1 && (rightHanded ? tmpPosition.x < 0.6f : tmpPosition.x > 0.4f) && tmpPosition.y < 0.6f){
					activeTouch = touch.fingerId;
					steering = true;
					joystickCenterOffset = tmpPosition;
				}
				if(touch.fingerId == activeTouch){
					joystickFingerOffset = tmpPosition - joystickCenterOffset;
					// A finger 0.075 of the screen width right of its start gives x 0.5; 0.15 or
					// more clamps at 1.
					headingPointOffset.x = Mathf.Clamp(joystickFingerOffset.x / joystickRange, -1.0f, 1.0f);
					headingPointOffset.y = Mathf.Clamp(joystickFingerOffset.y / joystickRange, -1.0f, 1.0f);
					// Lifting or cancelling zeroes the heading, so the aircraft is no longer
					// steered.
					if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled){
						activeTouch = -1;
						steering = false;
						headingPointOffset = Vector3.zero;
					}
				}
			}else if(wheelSteering){
				// Normalised to 0..1 of the GUI camera's pixel size, like every position the wheel
				// zone tests use.
				tmpPosition = touch.position;
				tmpPosition.x = tmpPosition.x / guiCamera.pixelWidth;
				tmpPosition.y = tmpPosition.y / guiCamera.pixelHeight;
				
				// Check if there is a new touch and none are active allready
				if (touch.phase == TouchPhase.Began && activeTouch == -1)
				{
					if((rightHanded ? tmpPosition.x < 0.6f : tmpPosition.x > 0.4f) && tmpPosition.y < 0.6f)
					{
						activeTouch = touch.fingerId;
						
						steering = true;
						
						startPosition = touch.position;
						startPosition.x = startPosition.x / guiCamera.pixelWidth;
						startPosition.y = startPosition.y / guiCamera.pixelHeight;
						// Mirrored and centred as the steering below does for the left-handed
						// layout, so the grab starts where the finger is.
						if(!rightHanded)
						{
							startPosition.x = 1.0f - startPosition.x;
						}
						// The positive x is used because positions are mirrored into the
						// right-handed layout.
						calculationCenter = wheelCenter;
						calculationCenter.x = Mathf.Abs(wheelCenter.x);
						
						relativePosition = startPosition;
						lastRelativePosition = relativePosition;
						
						lastPosition = relativePosition - calculationCenter;
						// Both arguments are the same vector, so their cross product is zero and
						// direction starts at 0.
						direction = (int)AngleDir(lastPosition, relativePosition - calculationCenter, Vector3.forward);
					}
				}
				
				
				// Another active touch found in tracked touches
				if (touch.fingerId == activeTouch)
				{
					// Update touch position
					touchPosition = touch.position;
					
					// Only the owning finger updates relativePosition, which keeps its last value
					// after the lift.
					relativePosition.x = touchPosition.x / guiCamera.pixelWidth;
					relativePosition.y = touchPosition.y / guiCamera.pixelHeight;
				}
				
				// Touch Ended
				if (touch.fingerId == activeTouch)
				{
					if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
					{
						// Releasing ownership also makes InSteeringRange false, so the wheel
						// starts returning to centre next.
						activeTouch = -1;
						steering = false;
						direction = 0;
					}
				}
			}
		}
		
		
		
		
		// A pedal not held this frame eases in from 0 again when it is next pressed.
		if(gasValue == 0) lastGasValue = 0.0f;
		if(breakValue == 0) lastBrakeValue = 0.0f;
		
		if(flying){
			// The joystick above steers choppers and planes; the wheel, tilt and buttons are the cars'.
		} else if(wheelSteering){
			// Runs only while a finger holds the wheel inside the steering zone; otherwise the
			// wheel returns to centre.
			if(InSteeringRange(relativePosition))
			{
				
				if(!rightHanded)
				{
					// Mirrored so that left-handed touches use the right-handed wheel geometry.
					relativePosition.x = 1.0f - relativePosition.x;
				}
				
				calculationCenter = wheelCenter;
				calculationCenter.x = Mathf.Abs(wheelCenter.x);
				
				// Turns the tracked vector a fraction dt*4 of the way toward the finger; at 50 fps
				// each frame closes 8% of the gap.
				desiredPosition = (Vector2)Vector3.Slerp(lastPosition, relativePosition - calculationCenter, Time.deltaTime * 4.0f);
				
				// Calculate the turning angle 
				direction = (int)AngleDir(lastRelativePosition - calculationCenter, relativePosition - calculationCenter, Vector3.forward);
				
				if(!rightHanded)
				{
					// Mirroring reverses the sense of rotation, so direction is flipped back.
					direction *= -1;
				}
				
				// Counter-clockwise finger motion (1) lowers angle and clockwise (-1) raises it,
				// by the angle the smoothed vector moved this frame.
				if(direction == -1)
				{
					angle += Vector3.Angle(desiredPosition, lastPosition);
				}
				else if(direction == 1)
				{
					angle -= Vector3.Angle(desiredPosition, lastPosition);
				}
				angle = Mathf.Clamp(angle, -maxAngle, maxAngle);
				
				// At exactly plus or minus maxAngle, the wheel and steerValue keep their previous
				// values.
				if(Mathf.Abs(angle) < maxAngle)
				{
					steeringWheelGO.localRotation = Quaternion.Euler(0,0,angle);
					// For example, angle 135 with maxAngle 540 gives steerValue 0.25.
					steerValue = angle / maxAngle;
				}
				
				lastPosition = desiredPosition;
				lastRelativePosition = relativePosition;
			}
			else
			{
				// Returns toward centre at 3 per second and snaps to 0 below 0.1; from 0.5 that
				// takes about 0.13 s. angle follows, so the next grab starts from the wheel as
				// shown.
				if(Mathf.Abs(steerValue) > 0.1f)
				{
					steerValue -= steeringWheelRotationSpeed * Time.deltaTime * Mathf.Sign(steerValue);
					steeringWheelGO.localRotation = Quaternion.Euler(0,0,steerValue * maxAngle);
				}else{
					steeringWheelGO.localRotation = Quaternion.Euler(0,0,0);
					steerValue = 0;
				}
				angle = steerValue * maxAngle;
			}
		} else if(tiltSteering){
			// Sideways tilt is multiplied by 4, eased at dt*10 and clamped to plus or minus 1. A
			// steady 0.1 tilt settles at 0.4, and 0.25 or more gives full lock.
			accX = Input.acceleration.x * 4.0f;
			
			accX = Mathf.Clamp(Mathf.Lerp(prevAccelerationX,accX,Time.deltaTime * 10),-1,1);
			if(accX != 0) steering = true;
			else steering = false;
			
			prevAccelerationX = accX;
			if(!steering){
				if(Mathf.Abs(buttonSteerValue) > 0.1f)
				{
					accX -= steeringWheelRotationSpeed * Time.deltaTime * Mathf.Sign(accX);
				}else{
					accX = 0;
				}
			}
			
			steerValue = accX;
		} else if(buttonSteering){
			// Once no button or touch steers, the value returns at 3 per second and snaps to 0
			// below 0.1.
			if(!steering){
				if(Mathf.Abs(buttonSteerValue) > 0.1f)
				{
					buttonSteerValue -= steeringWheelRotationSpeed * Time.deltaTime * Mathf.Sign(buttonSteerValue);
				}else{
					buttonSteerValue = 0;
				}
			}
			
			steerValue = buttonSteerValue;
		}
		
		
	}
	
	/// <summary>
	/// True only while a finger holds the wheel and the position lies in the lower 60% of the
	/// screen on the wheel's side.
	/// </summary>
	bool InSteeringRange(Vector2 position)
	{
		if(rightHanded)
		{
			return position.x < 0.6f && position.y < 0.6f && steering;
		}else{
			return position.x > 0.4f && position.y < 0.6f && steering;
		}
	}
	
	
	/// <summary>
	/// Hides the active steering control and the pedals, except outside play mode or when
	/// GameManager is gone. Tilt steering has no control to hide.
	/// </summary>
	void OnDisable()
	{
		if(Application.isPlaying && SingletonBehaviour<GameManager>.instance != null){
			if(buttonSteering){
				steeringButtonsGO.SetActive(false);
			}else if(wheelSteering){
				steeringWheelGO.gameObject.SetActive(false);
			}
			gasBrakeGO.SetActive(false);
		}
	}
	
	void UpdateClocks(){
		
	}
	
	bool everythingSet;
	
	/// <summary>
	/// Shows the controls only once GameManager reports itself set up; with tilt steering only the
	/// pedals appear.
	/// </summary>
	void OnEnable()
	{
		if(SingletonBehaviour<GameManager>.instance != null && SingletonBehaviour<GameManager>.instance.everythingSet){
		
			if(buttonSteering){
				steeringButtonsGO.SetActive(true);
			}else if(wheelSteering){
				steeringWheelGO.gameObject.SetActive(true);
			}
			
			gasBrakeGO.SetActive(true);
			UpdateGasBrakeButtons();
		}
	}
	
	
	/// <summary>
	/// Brings the touch motor control to the current plane's throttle, the inverse of PlaneControl's
	/// mapping from motorValue to throttle.
	/// </summary>
	public void SetMotorPositionToPlane(){
		PlaneControl plane = SingletonBehaviour<VehicleManager>.instance.currentVehicle.GetComponent<PlaneControl>();
		// With min 0 and max 100, middle is 50, so a throttle of 75 gives 0.5, the minimum gives
		// -1 and the maximum gives 1.
		float middle = (plane.minThrotle + plane.maxThrotle) / 2;
		motorValue = (plane.throtle - middle) / (middle - plane.minThrotle);
	}
	
	/// <summary>
	/// Joystick output for choppers and planes, with x and y each in -1..1; it is zero after the
	/// joystick finger lifts.
	/// </summary>
	public Vector3 headingPointOffset = Vector3.zero;
	
	/// <summary>
	/// The sign of the cross product of fwd and targetDir along up. With up as (0,0,1), going from
	/// (1,0) to (0,1) gives 1, the reverse gives -1, and parallel vectors give 0.
	/// </summary>
	float AngleDir(Vector3 fwd, Vector3 targetDir, Vector3 up)
	{
	    Vector3 perp = Vector3.Cross(fwd, targetDir);
	    float dir = Vector3.Dot(perp, up);

	    if (dir > 0.0) return 1.0f;
	    else if (dir < 0.0) return -1.0f;
	    else return 0.0f;
	}
}
