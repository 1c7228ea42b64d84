/*
 * Shows a terms-and-conditions window on first launch with gaze input and VR mode off. Once
 * accepted, which is recorded by the PlayerPrefs key "TnC", RunApp turns both back on, starts the
 * camera animation, stops the background music and plays the narrator and crowd audio. Later
 * launches skip straight to RunApp.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TermsAndConditions : MonoBehaviour {

	private GameObject TermsConditionsWindow, TermsAndConditionsDetails;
	private Animator MainAnimator;
	private AudioSource[] audioSources;
	private AudioSource BGMusic,narrator,crowd;

	// Use this for initialization
	void Awake () {
		TermsConditionsWindow = GameObject.Find ("TnC_Window");
		TermsAndConditionsDetails = GameObject.Find ("TnC_Details");
		MainAnimator = GameObject.Find ("Main Camera").GetComponent<Animator> ();
		audioSources = GameObject.Find ("VideoPlane").GetComponents<AudioSource> ();
		// Needs at least two AudioSources on VideoPlane: the first becomes the narrator, the
		// second the crowd.
		narrator = audioSources [0];
		crowd = audioSources [1];
		BGMusic = GameObject.Find ("BGSound").GetComponent<AudioSource>();
		GameObject.Find ("EventSystem").GetComponent<GazeInputModule> ().enabled = false;
		// to check if user already accepted T&C
		if (PlayerPrefs.HasKey ("TnC"))
		{
			print ("Already displayed Conditions, Hiding window");
			TermsConditionsWindow.SetActive (false);
			RunApp ();
		} else 
			GameObject.Find ("CardboardMain").GetComponent<Cardboard> ().VRModeEnabled = false;

	}
	
	// Use this for initialization
	void Start () {
		// Start runs after Awake, so the details panel begins hidden whether or not the window is
		// shown.
		TermsAndConditionsDetails.SetActive (false);
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void Close_TnC_Window ()
	{
		TermsConditionsWindow.SetActive (false);
		// Any stored value counts as acceptance, because Awake only checks that the key exists.
		PlayerPrefs.SetInt ("TnC", 1);
		RunApp ();
	}

	public void ShowTermsAndCondiotions()
	{
		TermsConditionsWindow.SetActive (false);
		TermsAndConditionsDetails.SetActive (true);
	}

	/// <summary>
	/// Goes back from the details to the accept window without recording acceptance.
	/// </summary>
	public void Close_TnC_Details ()
	{
		TermsAndConditionsDetails.SetActive (false);
		TermsConditionsWindow.SetActive (true);
	}

	void RunApp ()
	{
		GameObject.Find ("EventSystem").GetComponent<GazeInputModule> ().enabled = true;
		GameObject.Find ("CardboardMain").GetComponent<Cardboard> ().VRModeEnabled = true;
		MainAnimator.SetBool ("DoCamAnim", true);
		narrator.enabled = true;
		crowd.enabled = true;
		BGMusic.Stop ();
		narrator.Play ();
		crowd.Play ();
	}
}
