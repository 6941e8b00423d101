/*
 * Places this object one unit in front of a camera (the main camera if none is set), refreshes
 * each HudElementController on itself and its active children, then shifts it by PositionOffset
 * along the camera's right, up and forward axes. It turns to face the camera's way and is parented
 * to the camera so it follows it afterwards.
 */
using UnityEngine;
	
[ExecuteInEditMode]
[AddComponentMenu("GUI/GUIPositionController")]
public class GUIPositionController : MonoBehaviour {
	
	public Camera guiCamera;	
	public Vector3 PositionOffset=Vector3.zero;
	
	// Use this for initialization
	void Start () {
		if(guiCamera==null){
			guiCamera=Camera.main;
		}
		
		Vector3 cameraPosition=guiCamera.transform.position;
		cameraPosition+=guiCamera.transform.forward;
		
		transform.position=cameraPosition;
		
		HudElementController[] huds=GetComponentsInChildren<HudElementController>();
		
		foreach(HudElementController hud in huds){
			hud.UpdateElement();
		}
		
		// The huds were placed while this sat at the plain one-unit spot; if they are its
		// children, they move along with it when the offset is applied here.
		SetControllerPosition();
		
	}	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void SetControllerPosition(){
		UpdateController();
		// Parenting after placement keeps the world pose just set, and from then on the controller
		// moves with the camera.
		transform.parent= guiCamera.transform;
	}
	
	public void UpdateController(){
		if(guiCamera!=null){
			Vector3 cameraPosition=guiCamera.transform.position;
			cameraPosition+=guiCamera.transform.forward;
			cameraPosition+=PositionOffset.x * guiCamera.transform.right;
			cameraPosition+=PositionOffset.y * guiCamera.transform.up;
			cameraPosition+=PositionOffset.z * guiCamera.transform.forward;
			transform.position=cameraPosition;
			// Looking at a point straight ahead along the camera's forward, with the camera's up,
			// gives this object the camera's rotation.
			transform.LookAt(transform.position+guiCamera.transform.forward,guiCamera.transform.up);
			
		}
	}	
}
