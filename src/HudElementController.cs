/*
 * Positions an element in one of two ways: at a screen border picked by AlignPosition, through
 * viewport coordinates at a depth just past the camera's near clip plane, or next to ParentObject,
 * shifted by that object's renderer bounds and by a local offset. Nothing moves per frame;
 * UpdateElement must be called, as GUIPositionController does on start.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Utilities/HudElementController")]
public class HudElementController : MonoBehaviour {
	
	public Camera guiCamera;
	public Transform ParentObject;
	public Vector3 ObjectRelativeOffset=Vector3.zero;
	public Vector3 ScreenPositionOffset=Vector3.zero;
	public bool IsHeightRelative;
	public bool IsWidthRelative;
	public bool IsScreenAligned;
	public BorderPart AlignPosition;
	/// <summary>
	/// Each value maps to a viewport corner or edge midpoint, where (0,0) is bottom-left and (1,1)
	/// is top-right.
	/// </summary>
	public  enum BorderPart{
		LeftBottom,
		LeftMiddle,
		LeftTop,
		TopMiddle,
		RightTop,
		RightMiddle,
		RightBottom,
		BottomMiddle
		
	};
	public float WidthScale=1;
	public float HeightScale=1;
	public float ZdistanceOffset;
	/// <summary>
	/// UpdateElement overwrites this with the near plane distance plus ZdistanceOffset, so the 0.8
	/// default holds only until then.
	/// </summary>
	public float Zdistance=0.8f;
	public bool Updated;
	
	// Use this for initialization
	void Start () {
		if(guiCamera==null){
			guiCamera=Camera.main;
		}
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void LateUpdate () {
	}

	public void UpdateElement ()
	{
		if (guiCamera == null) {
			guiCamera = Camera.main;
		}
		// For example, a near plane of 0.3 and an offset of 0.1 put the element 0.4 units in front
		// of the camera; with a zero offset it sits on the near plane.
		Zdistance = (guiCamera.nearClipPlane + ZdistanceOffset);
		if (IsScreenAligned) {
			transform.position = AlignToScreen ();
		} else {
			// When the element is neither screen aligned nor given a parent, its position is left
			// unchanged.
			if (ParentObject != null) {
				transform.position = PinToObject ();
			}
		}
	}
	
	Vector3 AlignToScreen(){
		Vector3 positionToView=Vector3.zero;
		switch (AlignPosition){
		case BorderPart.LeftBottom:
			positionToView= new Vector3(0,0,Zdistance);
			break;
		case BorderPart.LeftMiddle:
			positionToView= new Vector3(0,0.5f,Zdistance);
			break;
		case BorderPart.LeftTop:
			positionToView= new Vector3(0,1,Zdistance);
			break;
		case BorderPart.TopMiddle:
			positionToView= new Vector3(0.5f,1,Zdistance);
			break;
		case BorderPart.RightTop:
			positionToView= new Vector3(1,1,Zdistance);
			break;
		case BorderPart.RightMiddle:
			positionToView= new Vector3(1,0.5f,Zdistance);
			break;
		case BorderPart.RightBottom:
			positionToView= new Vector3(1,0,Zdistance);
			break;
		case BorderPart.BottomMiddle:
			positionToView= new Vector3(0.5f,0,Zdistance);
			break;
		}		
		
		// x and y of ScreenPositionOffset are in viewport fractions and z in world depth; RightTop
		// (1,1) with offset (-0.1,-0.05,0) lands 10% in from the right edge and 5% down from the
		// top.
		return guiCamera.ViewportToWorldPoint(positionToView+ScreenPositionOffset);
	}
	
	Vector3 PinToObject(){
		Vector3 objectPosition=Vector3.zero;

		// Without a renderer objectPosition stays at zero, so the result is only the rotated
		// offset measured from the world origin.
		if(ParentObject.renderer!=null){
			
			Bounds objectBounds=ParentObject.renderer.bounds;
			float w=objectBounds.size.x;
			float h=objectBounds.size.y;
			
			objectPosition=ParentObject.position;
			// Bounds sizes are world-axis extents; a width of 2 with WidthScale 0.5 moves the
			// point 1 unit along the parent's right.
			if (IsWidthRelative) {
					objectPosition +=  ParentObject.transform.right * w * WidthScale;
			}
			if (IsHeightRelative) {
					objectPosition +=  ParentObject.transform.up * h * HeightScale;
			}
			
		}
		
	
		
		
		// MultiplyVector applies this element's rotation and scale but not its translation, so the
		// offset turns with the element.
		return objectPosition+this.transform.localToWorldMatrix.MultiplyVector(ObjectRelativeOffset);
	}		
}
