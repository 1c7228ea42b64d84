/*
 * Links the video player to the progress slider and the play/pause button. Update syncs both with
 * the player each frame. PlayPause, Stop and Replay call the player, reading its current file name
 * so they can reload it.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerControl : MonoBehaviour {

	public GameObject Screen;
	public Slider PlayerSlider;

	private MediaPlayerCtrl vrPlayerController;
	private string currentFile;

	private Sprite spriteHover;
	private Button PlayButton;

	void Start () {

		vrPlayerController = Screen.GetComponent<MediaPlayerCtrl>();

		PlayButton = GameObject.Find("Button_PlayPause").GetComponent<Button>();

	}
	
	void Update () {

		// Check video progress and set position of slider
		PlayerSlider.value = vrPlayerController.GetSeekPosition() * 100 / vrPlayerController.GetDuration ();

		// sprite on hover of play or pause
		SpriteState spriteState = new SpriteState();

		// Check if vedio is end.
		if(vrPlayerController.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.END){
			// The END and PAUSED branches both show Play and PLAYING shows Pause; any other state
			// leaves the button unchanged.
			spriteHover = Resources.Load<Sprite>("Sprites/Play_Hover");
			spriteState.highlightedSprite = spriteHover;
			PlayButton.GetComponentInChildren<Image>().sprite = Resources.Load<Sprite>("Sprites/Play");
			PlayButton.spriteState = spriteState;
		}
		
		//	Check if vedio is playing.
		else if(vrPlayerController.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING){
			spriteHover = Resources.Load<Sprite>("Sprites/Pause_Hover");
			spriteState.highlightedSprite = spriteHover;
			PlayButton.GetComponentInChildren<Image>().sprite = Resources.Load<Sprite>("Sprites/Pause");
			PlayButton.spriteState = spriteState;
		}
		
		//	Check if vedio is paused.
		else if(vrPlayerController.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED){
			spriteHover = Resources.Load<Sprite>("Sprites/Play_Hover");
			spriteState.highlightedSprite = spriteHover;
			PlayButton.GetComponentInChildren<Image>().sprite = Resources.Load<Sprite>("Sprites/Play");
			PlayButton.spriteState = spriteState;
		}
	}

	// called from buttonPlay OnClick Event.
	public void PlayPause(){

		// The file name is read before branching so the last branch can reload it.
		currentFile = vrPlayerController.m_strFileName;

		// code to control vedio with buttons.
		if(vrPlayerController.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING){
			vrPlayerController.Pause();
		}

		else if(vrPlayerController.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED){
			vrPlayerController.Play();
		}

		else{
			// Any state other than playing or paused, such as after the video ends, reloads the
			// file and so starts it again.
			vrPlayerController.Load(currentFile);
		}
	}

	public void Stop(){

		currentFile = vrPlayerController.m_strFileName;
		vrPlayerController.Stop();
	}

	public void Replay(){

		currentFile = vrPlayerController.m_strFileName;
		// Loading again restarts the current video from the beginning.
		vrPlayerController.Load(currentFile);
	}
}
