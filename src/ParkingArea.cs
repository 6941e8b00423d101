/*
 * Tracks the round's route and parking goal. On game start it finds the target group and the
 * tagged checkpoints, which must then be taken one at a time in name order. Once the last
 * checkpoint is taken, parking opens. Update then ends the round as a win when the vehicle is
 * mostly stopped inside the area (collider type), or when its distance and angle accuracy reach
 * winningAcc while stopped. Checkpoint progress goes to the GUI and the minimap as it changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParkingArea : SingletonBehaviour<ParkingArea> {
	public enum ParkingAreaTypes {
		particles,
		ghosts,
		collider,
		passThrough
	}
	
	public ParkingAreaTypes parkingAreaType;

	/// <summary>
	/// Flattened to the ground plane, so height differences between the vehicle and the area centre
	/// don't count.
	/// </summary>
	private Vector3 areaPosition{
		get{
			return new Vector3(parkingAreaCenter.position.x, 0f, parkingAreaCenter.position.z);
		}
	}

	private BaseVehicle vehicle;
	
	public Transform parkingAreaCenter;
	public float minPosition = 0.5f;
	public float maxPosition = 6;
	public int distanceAcc;
	public float minAngle = 3;
	public float maxAngle = 14;
	public int angleAcc;
	public int totalAcc;
	public float winningAcc = 75;

	
	public List<Transform> checkpoints = new List<Transform>();
	public int checkpointIdx = 0;

	//pre planes
	private float a;
	private float b;
	private float aa;
	private float bb;

	private List<GameObject> vehicleGhosts = new List<GameObject>();
	
	public int checkPointsCount {
		get {
			return _checkPointsCount;
		}
		// Every set also refreshes the GUI's checkpoint counter against the total.
		set {
			_checkPointsCount = value;
			SingletonBehaviour<GUIController>.instance.UpdateCheckpointAmount(_checkPointsCount, checkpoints.Count);
		}
	}
	
	private Vector3 carPosition;
	private float distance;
	private float angle;
	
	private bool gameEnd = false;
	public bool canPark = false;
	
	private int _checkPointsCount = 0;
	
	public bool playerInParkingArea;
	
	public Map minimap;
	
	public GroupSetup targetGroup;

	private bool inputActive;


	/// <summary>
	/// Starts disabled so that Update does nothing before a round starts.
	/// </summary>
	void Awake(){
		GameManager.OnGameStart += OnGameStart;
		GameManager.OnGameEnd += OnGameEnd;

		//init
		enabled = false;
	}

	/// <summary>
	/// The events are static and would otherwise keep a reference to this object after it is
	/// destroyed.
	/// </summary>
	void OnDestroy(){
		GameManager.OnGameStart -= OnGameStart;
		GameManager.OnGameEnd -= OnGameEnd;
	}
	
	void OnGameStart(){
		canPark = false;
		gameEnd = false;
		vehicle = SingletonBehaviour<VehicleManager>.instance.currentVehicle;
		minimap.HideParkingArea();
		// Takes the first GroupSetup marked as the parking target; if none exists, targetGroup
		// keeps its previous value.
		foreach(GroupSetup gs in FindObjectsOfType<GroupSetup>()) {
			if(gs.parkingTarget) {
				targetGroup = gs;
				break;
			}
		}
		parkingAreaCenter = targetGroup.transform;
		minimap.UpdateParkingAreaPosition(areaPosition);

		//--- chpnts
		checkpoints.Clear();
		checkpointIdx = 0;
		// FindGameObjectsWithTag returns only active objects, and GameManager.StartGame
		// reactivates the checkpoints just before raising OnGameStart; each one is then hidden
		// again.
		foreach(GameObject go in GameObject.FindGameObjectsWithTag(TagManager.checkpoint)) {
			checkpoints.Add(go.transform);
			go.transform.Find("Idle").gameObject.SetActive(true);
			go.SetActive(false);
		}
		// Name order defines the route order, so the names must sort in the intended sequence.
		checkpoints.Sort(delegate(Transform x, Transform y){
			return string.Compare(x.gameObject.name, y.gameObject.name);
		});
		minimap.SetCheckpoints(checkpoints);
		// Needs at least one checkpoint; only the first is shown at the start.
		checkpoints[0].gameObject.SetActive(true);
		checkpoints[0].Find("Idle").gameObject.SetActive(true);
		checkPointsCount = 0;

		//init
		enabled = true;
	}
	
	void OnGameEnd(bool win) {
		enabled = false;
	}
	
	//returns true if correct checkpoint is taken
	public bool TryToCheckPoint(Transform checkpoint){
		// Only the checkpoint at checkpointIdx counts. With 3 checkpoints, taking the third makes
		// checkpointIdx 3, equal to the count, which opens parking; any other index reveals the
		// next checkpoint.
		if(checkpoints[checkpointIdx] == checkpoint){
			minimap.HideCheckpoint(checkpointIdx);
			checkpointIdx ++;
			checkPointsCount = checkpointIdx;
			if(checkpointIdx == checkpoints.Count){
				canPark = true;
				minimap.ShowParkingArea();
				targetGroup.projector.SetActive(true);
				if(SingletonBehaviour<GameManager>.instance.currentLevel == 0) {
					SingletonBehaviour<GUIController>.instance.panelTutorial.GetComponent<TutorialController>().ShowParkingStart();
				}
			}else{
				minimap.ShowCheckpoint(checkpointIdx);
				checkpoints[checkpointIdx].gameObject.SetActive(true);
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// When parking is open, checkpointIdx equals the count, so one step back lands on the last
	/// checkpoint. Otherwise the current checkpoint is hidden and the index drops by one but not
	/// below 0.
	/// </summary>
	public void BackOneCheckpoint(){
		if(canPark){
			checkpointIdx --;
			checkpoints[checkpointIdx].gameObject.SetActive(true);
		}else{
			checkpoints[checkpointIdx].gameObject.SetActive(false);
			minimap.HideCheckpoint(checkpointIdx);
			checkpointIdx = Mathf.Clamp(checkpointIdx - 1, 0, checkpoints.Count);
			checkpoints[checkpointIdx].gameObject.SetActive(true);
		}
		
		canPark = false;
		targetGroup.projector.SetActive(false);
		checkpoints[checkpointIdx].Find("Idle").gameObject.SetActive(true);
		minimap.ShowCheckpoint(checkpointIdx);
		minimap.HideParkingArea();
		checkPointsCount = checkpointIdx;
	}


	
	public Transform CurrentCheckpoint(){
		return checkpoints[checkpointIdx].transform;
	}
	
	
	void Update(){
		if(vehicle == null) {
			return;
		}
		// Nothing is judged until all checkpoints are taken, and only once per round; pass-through
		// areas never end the round here.
		if(!canPark || gameEnd || parkingAreaType == ParkingAreaTypes.passThrough) {
			return;
		}
		if(parkingAreaType == ParkingAreaTypes.collider) {
			// playerInParkingArea is public and is not set anywhere in this class.
			gameEnd = playerInParkingArea && vehicle.MostlyStopped();
		} else {
			// Full accuracy within minPosition of the centre and minAngle of its forward, none from
			// maxPosition and maxAngle on; the total is their mean.
			carPosition = new Vector3(vehicle.transform.position.x, 0f, vehicle.transform.position.z);
			distance = Vector3.Distance(carPosition, areaPosition);
			angle = Vector3.Angle(vehicle.transform.forward, parkingAreaCenter.forward);
			// With the defaults, a distance of 3.25 gives an InverseLerp of 0.5 and a distanceAcc
			// of 50, and an angle of 3 or less gives an angleAcc of 100. That makes totalAcc 75,
			// which meets winningAcc 75 once the vehicle is mostly stopped.
			distanceAcc = (int)(100 * (1 - Mathf.InverseLerp(minPosition, maxPosition, distance)));
			angleAcc = (int)(100 * (1 - Mathf.InverseLerp(minAngle, maxAngle, angle)));
			totalAcc = (distanceAcc + angleAcc) / 2;
			SingletonBehaviour<GUIController>.instance.UpdateProgressBar(totalAcc, vehicle.speed, !vehicle.MostlyStopped());
			gameEnd = totalAcc >= winningAcc && vehicle.MostlyStopped();
		}
		if(gameEnd) {
			SingletonBehaviour<GameManager>.instance.GameOver(true);
		}
	}


}
