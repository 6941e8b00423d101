/*
 * Shows a map view: between game start and game end it keeps a player pointer and a camera above
 * the current vehicle in LateUpdate. It also holds one marker per checkpoint and a parking-area
 * pointer, which callers show, hide and move.
 */
using System.Collections.Generic;
using UnityEngine;

public class Map : MonoBehaviour
{
	public GameObject checkpointPrefab;

	public Transform parkingAreaPointer;

	public Transform playerPointer;

	public Transform myCamera;

	private Vector3 playerPosition;

	private List<GameObject> checkpoints = new List<GameObject> ();

	private void Awake ()
	{
		// Subscribing here and removing in OnDestroy keeps the handlers alive while disabled;
		// starting disabled means LateUpdate runs only after game start.
		GameManager.OnGameStart += this.OnGameStart;
		GameManager.OnGameEnd += this.OnGameEnd;
		base.enabled = false;
	}

	private void OnDestroy ()
	{
		GameManager.OnGameStart -= this.OnGameStart;
		GameManager.OnGameEnd -= this.OnGameEnd;
	}

	private void OnGameStart ()
	{
		base.enabled = true;
	}

	public void SetCheckpoints (List<Transform> availableCheckpoints)
	{
		// Old markers are destroyed first, so each call replaces the set instead of adding to it.
		foreach (GameObject marker in this.checkpoints) {
			UnityEngine.Object.Destroy (marker);
		}
		this.checkpoints.Clear ();
		foreach (Transform checkpoint in availableCheckpoints) {
			GameObject marker = UnityEngine.Object.Instantiate (this.checkpointPrefab, Vector3.zero, Quaternion.Euler (90f, 0f, 0f)) as GameObject;
			marker.transform.parent = base.gameObject.transform;
			float yModifier = 35f;
			// The checkpoint's world position is used as the local position under the map, raised
			// 35 units; list index matches the order of availableCheckpoints.
			marker.transform.localPosition = checkpoint.position + (new Vector3 (0f, yModifier, 0f));
			this.checkpoints.Add (marker);
			marker.SetActive (false);
		}
		// All markers start hidden and only the first is shown; an empty list makes index 0 out of
		// range.
		this.checkpoints [0].SetActive (true);
	}

	public void HideCheckpoint (int idx)
	{
		this.checkpoints [idx].SetActive (false);
	}

	public void ShowCheckpoint (int idx)
	{
		this.checkpoints [idx].SetActive (true);
	}

	public void UpdateParkingAreaPosition (Vector3 position)
	{
		// Fixed at height 40, the same layer as the player pointer.
		position.y = 40f;
		this.parkingAreaPointer.localPosition = position;
	}

	public void HideParkingArea ()
	{
		this.parkingAreaPointer.gameObject.SetActive (false);
	}

	public void ShowParkingArea ()
	{
		this.parkingAreaPointer.gameObject.SetActive (true);
	}

	private void OnGameEnd (bool win)
	{
		base.enabled = false;
	}

	private void LateUpdate ()
	{
		this.playerPosition = SingletonBehaviour<VehicleManager>.instance.currentVehicle.transform.position;
		// The pointer sits at height 40 and the camera directly above it at 60, sharing the
		// vehicle's x and z.
		this.playerPosition.y = 40f;
		this.playerPointer.localPosition = this.playerPosition;
		this.playerPosition.y = 60f;
		this.myCamera.localPosition = this.playerPosition;
	}
}
