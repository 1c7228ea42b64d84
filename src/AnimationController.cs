/*
 * Runs an intro sequence in which the view is locked and the video UI is hidden, then hands the
 * scene over to the interactive player. Awake turns off head tracking, thumbnail creation, the
 * screen collider, the gaze pointer and both player canvases. While the walk-through runs, Update
 * shows camera-flash sprites at random, one at a time. InitiliseSetup ends the intro: it turns
 * those features back on, stops the flashes and sets the music flag on the ScreenEvents component.
 */
using UnityEngine;
using System.Collections;

public class AnimationController : MonoBehaviour {

	public GameObject CardboardHeadCtrl;
	public GameObject GazePointer;

	public GameObject VideoPlane;
	public GameObject PlayerControllerCanvas;
	public GameObject PlayerSliderCanvas;

	private GameObject[] Flashes;

	private CreateThumbnails ThumbnailScript;

	public float FlashTime = 0.1f;
	/// <summary>
	/// Flashes play only while this is true and animateWalkThrough is also true; InitiliseSetup
	/// clears it for good.
	/// </summary>
	private bool animateFlash = true;
	private bool animateWalkThrough = false;
	/// <summary>
	/// Set only while a ShowFlash coroutine is waiting, so Update starts at most one flash at a
	/// time.
	/// </summary>
	private bool isFlashing = false;

	private ScreenEvents screenEvents;


	void Awake(){

		// Disable Cardboard Head Tracking
		CardboardHeadCtrl.GetComponent<CardboardHead>().trackPosition = false;
		CardboardHeadCtrl.GetComponent<CardboardHead>().trackRotation = false;
		// Disbale Thumbnails Creation
		CardboardHeadCtrl.GetComponentInChildren<CreateThumbnails>().enabled = false;
		// Recenter cardboard
		CardboardHeadCtrl.GetComponentInParent<Cardboard>().Recenter();

		// Disable VideoScreen Collider
		VideoPlane.GetComponentInChildren<BoxCollider>().enabled =false;

		// Disable Gaze Pointer
		GazePointer.GetComponentInChildren<SpriteRenderer>().enabled = false;
		GazePointer.SetActive(false);

		//  Set UI Components Inactive
		PlayerControllerCanvas.SetActive(false);
		PlayerSliderCanvas.SetActive(false);

		screenEvents = VideoPlane.GetComponent<ScreenEvents>();

		animateFlash = true;
		animateWalkThrough = false;

	}
	
	void Start () {

		// Filled in Start, so Update and InitiliseSetup depend on Start having run first; only
		// active objects tagged CamFlash are found.
		Flashes = GameObject.FindGameObjectsWithTag("CamFlash");
	}
	
	void Update () {

		if (animateFlash && animateWalkThrough && Flashes.Length > 0) {
			if(!isFlashing){
				// The upper bound is exclusive for integers, so with 4 flashes the index is 0 to
				// 3.
				GameObject currentFlash = Flashes[Random.Range(0, Flashes.Length)];
				if(currentFlash != null){
					currentFlash.GetComponent<Animator>().enabled = true;
					StartCoroutine(ShowFlash(FlashTime, currentFlash));
				}
			}
		}

	}

	/// <summary>
	/// Called as the walk-through clip's first event, so the flashes run while it plays.
	/// </summary>
	public void StartWalkThrough(){
		animateWalkThrough = true;
	}

	/// <summary>
	/// Only rotation tracking is turned back on; position tracking stays off as Awake left it.
	/// </summary>
	public void InitiliseSetup(){

		// Enbale Cardboard Head Tracking
		CardboardHeadCtrl.GetComponent<CardboardHead>().trackRotation = true;
		// Create Thumbnails
		CardboardHeadCtrl.GetComponentInChildren<CreateThumbnails>().enabled = true;
		// Recenter cardboard
		CardboardHeadCtrl.GetComponentInParent<Cardboard>().Recenter();

		// Enbale VideoScreen Collider
		VideoPlane.GetComponentInChildren<BoxCollider>().enabled =true;

		// Enbale Gaze Pointer
		GazePointer.SetActive(true);
			
		// Turn On PlayerController
		PlayerControllerCanvas.SetActive(true);
		PlayerSliderCanvas.SetActive(true);

		animateFlash = false;
		screenEvents.canPlayBGMusic = true;

		// Hiding every flash object keeps them hidden even if a ShowFlash coroutine is still
		// waiting.
		foreach(GameObject flash in Flashes){
			flash.SetActive(false);
		}
			
	}

	/// <summary>
	/// Shows the flash sprite for waitTime seconds, then hides it and turns its Animator off until
	/// it is picked again.
	/// </summary>
	IEnumerator ShowFlash(float waitTime, GameObject Flash) {
		if(waitTime > 0){
			isFlashing = true;
			Flash.GetComponent<SpriteRenderer>().enabled = true;
			yield return new WaitForSeconds(waitTime);
			isFlashing = false;
			Flash.GetComponent<SpriteRenderer>().enabled = false;
			Flash.GetComponent<Animator>().enabled = false;
		}
	}
}
