/*
 * Keeps the device awake, scrolls an ad-board texture sideways, and opens an exit window when
 * Escape is pressed. Before the window appears, the gaze input, VR mode, camera raycaster, gaze
 * pointer and NoTouchVR buttons are turned off, so the window can be used with touch.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class AppSetup : MonoBehaviour {

	public Material AdBoardMaterial;
	public float ScrollSpeed = 0.2f;
	public GameObject ExitWindowToActivate;
	public Camera MainCamera;
	public GameObject GazePointer;

	private GameObject[] NoTouchVRObjects;
	
	void Awake () {

		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
	}
	
	void Start () {

	}
	
	void Update () {

		AnimateAdScroll();
		
		//Exit
		if(Input.GetKeyDown(KeyCode.Escape)){
			print("Ext from app");
			ShowExitWindow();
		}
	}
	
	void AnimateAdScroll(){
		// The offset grows with elapsed time: at 0.2 per second it reaches 2.0 after 10 seconds.
		AdBoardMaterial.mainTextureOffset = new Vector2(ScrollSpeed * Time.time, 0f);
	}

	void ShowExitWindow(){

		// Looked up again on each call, so it finds the NoTouchVR objects that are active at that
		// moment.
		NoTouchVRObjects =  GameObject.FindGameObjectsWithTag("NoTouchVR");

		GameObject.Find("EventSystem").GetComponent<GazeInputModule>().enabled = false;

		// Turn off cardboard
		GameObject.Find("CardboardMain").GetComponent<Cardboard>().VRModeEnabled = false;
		
		// Disable Physics Raycaster on main Camera
		MainCamera.GetComponent<PhysicsRaycaster>().enabled = false;
		
		// Diable Gaze Pointer
		GazePointer.SetActive(false);
		
		// Disable Cardboard Buttons
		foreach(GameObject noTouch in NoTouchVRObjects)
		{
			noTouch.GetComponent<Button>().interactable = false;
			// Each NoTouchVR object must have a Button and a CircularFill child, or this loop
			// throws.
			noTouch.transform.FindChild("CircularFill").gameObject.SetActive(false);
		}

		// Activate Exit Window Canvas
		ExitWindowToActivate.SetActive(true);

	}

}
