/*
 * Spawns the player's vehicle for each round and sets up the follow camera and level options for
 * the vehicle type. GameManager.StartGame calls StartGame, which replaces any earlier vehicle and
 * instantiates the selected prefab at the tagged spawn area. It then copies camera values from the
 * vehicle's camera component, or falls back to defaults when that component is missing. On
 * OnGameEnd the vehicle is destroyed and currentVehicle is cleared, so any code that uses the
 * vehicle must run before that event.
 */
using UnityEngine;

public class VehicleManager : SingletonBehaviour<VehicleManager> {
	public enum VehicleTypes {
		cars,
		boats,
		choppers,
		planes
	}
	
	public VehicleTypes vehicleType;
	
	public GameObject[] vehiclePrefabs;
	public new BaseVehicle currentVehicle;
	
	public Transform spawnPoint;

	public CamSmoothFollow playerCamera;

	/// <summary>
	/// True when the prefab's BaseVehicle sits on a child, so cleanup must remove the parent
	/// instead.
	/// </summary>
	bool bigTruck = false;

	void Awake(){
		playerCamera = Camera.main.GetComponent<CamSmoothFollow>();
		GameManager.OnGameEnd += OnGameEnd;
		// Only car scenes add CarMain to this object.
		if(vehicleType == VehicleTypes.cars) {
			gameObject.AddComponent<CarMain>();
		}
	}

	void OnDestroy(){
		GameManager.OnGameEnd -= OnGameEnd;
	}

	public void StartGame() {
		spawnPoint = GameObject.FindGameObjectWithTag(TagManager.spawnArea).transform;
		// DestroyImmediate removes the old vehicle before the new one is created, rather than at
		// the end of the frame.
		if(currentVehicle != null){
			if(bigTruck){
				DestroyImmediate(currentVehicle.transform.parent.gameObject);
			}else{
				DestroyImmediate(currentVehicle.gameObject);
			}
		}
		
		// selectedCar must be a valid index into vehiclePrefabs.
		GameObject go = Instantiate(vehiclePrefabs[SingletonBehaviour<GameManager>.instance.selectedCar], spawnPoint.position, spawnPoint.rotation) as GameObject;
		
		currentVehicle = go.GetComponent<BaseVehicle>();
		if(currentVehicle == null){
			currentVehicle = go.GetComponentInChildren<BaseVehicle>();
			bigTruck = true;
		}else{
			bigTruck = false;
		}
		playerCamera.target = currentVehicle.transform;
		// Expects a child named Front on the vehicle's object; otherwise vehicleFront is set to
		// null.
		playerCamera.vehicleFront = currentVehicle.transform.Find("Front");
		
		//set camera and level specific
		if(vehicleType == VehicleTypes.planes){
			// Plane settings come from the current level's object rather than the vehicle, and the
			// vehicle must carry PlaneControl.
			PlaneLevelSetup pl = SingletonBehaviour<GameManager>.instance.gameLevels[SingletonBehaviour<GameManager>.instance.currentLevel].GetComponent<PlaneLevelSetup>();
			
			if(pl != null){
				PlaneControl p = currentVehicle.GetComponent<PlaneControl>();
				
				p.fuelTime = pl.fuelTime;
				p.SetStartThrotle(pl.planeStarThrotle);
				
				SingletonBehaviour<ParkingArea>.instance.parkingAreaType = pl.parkingAreaType;
			}else{
				Debug.LogWarning("Vehicle Manager: expected level setup :(");
			}
			
			PlaneCamera c = currentVehicle.GetComponent<PlaneCamera>();
			if(c != null){
				playerCamera.distance = c.distance;
				playerCamera.height = c.height;
				playerCamera.targetHeightRatio = c.heightRatio;
			}else{
				playerCamera.ResetToDefaults();
			}
		}
		if(vehicleType == VehicleTypes.boats){
			// Boat and chopper camera settings are read from the spawned root, while cars and
			// planes use the BaseVehicle's object.
			BoatCamera b = go.GetComponent<BoatCamera>();
			if(b != null){
				playerCamera.distance = b.distance;
				playerCamera.height = b.height;
				playerCamera.targetHeightRatio = b.heightRatio;
				playerCamera.topCameraOffset = b.topCameraOffset;
			}else{
				Debug.LogWarning("Missing boat camera script, leaving default setup");
				playerCamera.ResetToDefaults();
			}
		}
		if(vehicleType == VehicleTypes.cars){
			CarCameras cc = currentVehicle.GetComponent<CarCameras>();
			if(cc != null){
				playerCamera.distance = cc.viewDistance;
				playerCamera.height = cc.viewHeight;
				playerCamera.targetHeightRatio = cc.targetHeightRatio;
				playerCamera.topCameraOffset = cc.topCameraOffset;
			}else{
				Debug.LogWarning("Missing car camera script, leaving default setup");
				playerCamera.ResetToDefaults();
			}
		}
		if(vehicleType == VehicleTypes.choppers){
			ChopperCamera cp = go.GetComponent<ChopperCamera>();
			ChopperLevelSetup clSetup = SingletonBehaviour<GameManager>.instance.gameLevels[SingletonBehaviour<GameManager>.instance.currentLevel].GetComponent<ChopperLevelSetup>();
			// Without a ChopperLevelSetup, the parking type keeps its previous value.
			if(clSetup != null) {
				SingletonBehaviour<ParkingArea>.instance.parkingAreaType = clSetup.parkingAreaType;
			}
			if(cp != null){
				playerCamera.distance = cp.distance;
				playerCamera.height = cp.height;
				playerCamera.targetHeightRatio = cp.heightRatio;
				playerCamera.topCameraOffset = cp.topCameraOffset;
			}else{
				Debug.LogWarning("Missing chopper camera script, leaving default setup");
				playerCamera.ResetToDefaults();
			}
		}
	}

	/// <summary>
	/// Destroy takes effect at the end of the frame, but currentVehicle is cleared at once.
	/// </summary>
	void OnGameEnd(bool win) {
		if(bigTruck){
			Destroy(currentVehicle.transform.parent.gameObject);
		}else{
			Destroy(currentVehicle.gameObject);
		}
		currentVehicle = null;
	}
	
}
