using UnityEngine;

/// <summary>
/// The main camera: follows target from distance behind and height above, looking at height *
/// targetHeightRatio above it. The yaw is the target's own with autoRotate, else TouchSteering's
/// cameraRotation; the top and front cameras and the game over camera replace the follow view.
/// </summary>
public class CamSmoothFollow : MonoBehaviour {
	public enum GameOverCameraTypes {
		crash,
		passThrough
	}

	public Transform target;
	public Transform vehicleFront;
	public float distance = 9;
	public float height = 4;
	public float targetHeightRatio = 0.5f;
	public float topCameraOffset = 25;
	public float rotationDamping = 3;
	public float heightDamping = 2;
	public bool autoRotate = true;
	public bool topCarCamera = false;
	public bool frontCarCamera = false;
	[HideInInspector]
	public float wantedRotationAngle;

	private float defaultDistance, defaultHeight, defaultTargetHeightRatio, defaultTopCameraOffset;
	private float currentRotationAngle;
	private float currentHeight;
	private bool gameOverCamera = false;
	private Vector3 lastTargetPosition;
	private float shakeTime = 0;

	void Awake() {
		defaultDistance = distance;
		defaultHeight = height;
		defaultTargetHeightRatio = targetHeightRatio;
		defaultTopCameraOffset = topCameraOffset;
		GameManager.OnGameStart += OnGameStart;
	}

	void OnDestroy() {
		GameManager.OnGameStart -= OnGameStart;
	}

	void OnGameStart() {
		ResetCameraPosition();
	}

	public void ResetToDefaults() {
		distance = defaultDistance;
		height = defaultHeight;
		targetHeightRatio = defaultTargetHeightRatio;
		topCameraOffset = defaultTopCameraOffset;
	}

	/// <summary>
	/// Places the camera behind the target at once, without smoothing, and follows it again.
	/// </summary>
	public void ResetCameraPosition() {
		if(target == null) {
			return;
		}
		gameOverCamera = false;
		currentRotationAngle = target.eulerAngles.y;
		currentHeight = target.position.y + height;
		Follow(1);
	}

	public void SwitchToGameOverCamera(GameOverCameraTypes type) {
		gameOverCamera = true;
	}

	public void ToggleCameraMode() {
		frontCarCamera = !frontCarCamera;
		topCarCamera = false;
	}

	public void Shake() {
		shakeTime = 0.5f;
	}

	void LateUpdate() {
		if(target != null) {
			lastTargetPosition = target.position;
		}
		if(gameOverCamera || target == null) {
			// Stops following and keeps looking at where the vehicle is.
			transform.LookAt(lastTargetPosition);
		} else {
			Follow(Time.deltaTime);
		}
		if(shakeTime > 0) {
			shakeTime -= Time.deltaTime;
			transform.position += Random.onUnitSphere * 0.3f;
		}
	}

	void Follow(float deltaTime) {
		if(topCarCamera) {
			transform.position = target.position + Vector3.up * topCameraOffset;
			transform.LookAt(target.position, target.forward);
			return;
		}
		if(frontCarCamera && vehicleFront != null) {
			transform.position = vehicleFront.position;
			transform.rotation = Quaternion.LookRotation(vehicleFront.forward, Vector3.up);
			return;
		}
		wantedRotationAngle = autoRotate ? target.eulerAngles.y : SingletonBehaviour<TouchSteering>.instance.cameraRotation;
		currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, rotationDamping * deltaTime);
		currentHeight = Mathf.Lerp(currentHeight, target.position.y + height, heightDamping * deltaTime);
		Vector3 position = target.position - Quaternion.Euler(0, currentRotationAngle, 0) * Vector3.forward * distance;
		position.y = currentHeight;
		transform.position = position;
		transform.LookAt(target.position + Vector3.up * height * targetHeightRatio);
	}
}
