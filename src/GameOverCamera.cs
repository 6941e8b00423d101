/*
 * Captures three stills of the play area into textures shown on the summary panel. Awake sizes a
 * screen render target, registers with the game manager and hides the object. TakeAnimalPhotos
 * reactivates it and runs a coroutine that moves the camera to three poses, half a second apart.
 * Each pose is rendered into its own slot, and a sound plays unless effects are muted. Starting a
 * game hides the camera and the photo frames again.
 */
using System.Collections;
using UnityEngine;

public class GameOverCamera : SingletonBehaviour<GameOverCamera> {

	private Texture2D[] photos;
	private RenderTexture rt;

	Vector3 playerPosition {
		get  {
			return SingletonBehaviour<VehicleManager>.instance.currentVehicle.transform.position;
		}
	}

	Vector3 groupPosition {
		get {
			return SingletonBehaviour<ParkingArea>.instance.targetGroup.groupPivot.transform.position;
		}
	}

	void Awake ()
	{
		rt = new RenderTexture(Screen.width, Screen.height, 24);
		photos = new Texture2D[3];
		camera.fieldOfView = Camera.main.fieldOfView;
		camera.targetTexture = rt;
		GameManager.instance.gameOverCamera = this;
		GameManager.OnGameStart += OnGameStart;
		gameObject.SetActive(false);
	}

	void OnDestroy ()
	{
		GameManager.OnGameStart -= OnGameStart;
	}

	void OnGameStart ()
	{
		gameObject.SetActive(false);
		for (int i = 0; i < 3; i++) {
			GUIController.instance.summaryPhotos[i].transform.parent.gameObject.SetActive(false);
		}
	}
	public void TakeAnimalPhotos()
	{
		gameObject.SetActive(true);
		GUIController.instance.panelSummaryPhotos.SetActive(true);
		// Stopping any running capture keeps two runs from writing the same slots at once.
		StopAllCoroutines();
		StartCoroutine(TakePhotos());
	}

	IEnumerator TakePhotos()
	{
		for (int i = 0; i < 3; i++) {
			yield return new WaitForSeconds(.5f);
			// The photo of the last game over in this slot is freed before the new one.
			Destroy(photos[i]);
			photos[i] = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
			if(i == 0)
			{
				// The first shot sits 5 up and 3.5 along the player-to-group direction, facing the
				// group. The next is 30 above the group looking down, and the last is 40 along,
				// turned back toward the player.
				transform.position = playerPosition + Vector3.up * 5 + (groupPosition - playerPosition).normalized * 3.5f;
				transform.rotation = Quaternion.LookRotation((groupPosition - playerPosition).normalized);
			}
			else if(i == 1)
			{
				transform.position = groupPosition + Vector3.up * 30;
				transform.rotation = Quaternion.LookRotation(Vector3.down);
			}
			else
			{
				transform.position = playerPosition + Vector3.up * 5 + (groupPosition - playerPosition).normalized * 40;
				transform.rotation = Quaternion.LookRotation(-(groupPosition - playerPosition).normalized);
			}
			TakePhoto(i);
			GUIController.instance.summaryPhotos[i].material.mainTexture = photos[i];
			GUIController.instance.summaryPhotos[i].transform.parent.gameObject.SetActive(true);
			if(!GameManager.instance.settings.muteFX)
				audio.Play();
		}
	}

	void TakePhoto(int photoIdx)
	{
		Destroy(rt);
		rt = new RenderTexture(Screen.width, Screen.height, 24);
		camera.targetTexture = rt;	
	    // ReadPixels copies from the active render texture, so it must point at rt before the
	    // read.
	    RenderTexture.active = rt;
		camera.Render();

		photos[photoIdx].ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		photos[photoIdx].Apply();

		RenderTexture.active = null;
	}
}
