/*
 * Undoes what the exit window set up: gaze input, VR mode, the camera raycaster and the NoTouchVR
 * buttons come back. ExitApp closes the application.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HandleExit : MonoBehaviour {

	public Camera MainCamera;
	public GameObject GazePointer;

	private GameObject[] NoTouchVRObjects;

	void Awake () {
		// Captured once in Awake, so only objects that are active then are turned back on later.
		NoTouchVRObjects =  GameObject.FindGameObjectsWithTag("NoTouchVR");
	
	}

	public void CancleExit(){

		print ("Cancel Exit");

		// GameObject.Find only finds active objects, so this needs the exit window to be open.
		GameObject.Find("Canvas_ExitWindow").SetActive(false);
		GameObject.Find("CardboardMain").GetComponent<Cardboard>().VRModeEnabled = true;
		GazePointer.SetActive(true);

		GameObject.Find("EventSystem").GetComponent<GazeInputModule>().enabled = true;
		
		foreach(GameObject noTouch in NoTouchVRObjects)
		{
			noTouch.GetComponent<Button>().interactable = true;
			// The fill indicator is kept hidden while the buttons become interactable again.
			noTouch.transform.FindChild("CircularFill").gameObject.SetActive(false);
		}

		GameObject.Find("CardboardMain").GetComponent<Cardboard>().VRModeEnabled = true;
		MainCamera.GetComponent<PhysicsRaycaster>().enabled = true;

		GazePointer.GetComponent<SpriteRenderer>().enabled = true;
	}


	public void ExitApp(){

		print ("Exit");
		Application.Quit();

	}
}
