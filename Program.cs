// The start: plays the engine's part for the scripts in src/. It builds the scene as the engine would
// load it, runs frames, and takes the user's gaze, touches and keys as commands on standard input.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program {

	// How long the camera walk-through runs, in seconds of engine time.
	const float WalkThroughTime = 3f;

	static TermsAndConditions terms;
	static GameObject termsWindow, termsDetails, exitWindow, videoPlane, pointer;
	static Cardboard cardboard;
	static CardboardHead head;
	static GazeInputModule gaze;
	static Animator cameraAnimator, instructions;
	static PhysicsRaycaster raycaster;
	static AnimationController intro;
	static MediaPlayerCtrl player;
	static ScreenEvents screen;
	static AudioSource[] sounds;
	static PlayerControl playerControl;
	static Button playButton, stopButton, replayButton;
	static Slider slider;
	static LightsManager lightsManager;
	static Material adBoard;
	/// <summary>
	/// Walk-through phase: 0 before it begins, a finite positive value for the engine time it ends
	/// at, and PositiveInfinity once InitiliseSetup has run, so that neither branch of Frame fires
	/// again.
	/// </summary>
	static float walkThroughEnd;

	public static void Main () {
		// Runs one command per line until a script asks to quit or standard input ends.
		Launch();
		string line;
		while (!Application.quitRequested && (line = Console.ReadLine()) != null) Run(line);
	}

	// Loads the scene as a new launch, runs its first frame and prints the status.
	public static void Launch () {
		// The thumbnail prefab is made before the scene loads, so it is no part of the scene.
		GameObject prefab = Make("Thumbnail");
		prefab.AddComponent<Button>();
		prefab.AddComponent<Image>();
		prefab.AddComponent<ButtonSystem>();
		Make("Text", prefab).AddComponent<Text>();
		Make("CircularFill", prefab);
		// Load empties the scene list and resets the clock, input and sleep setting, so the prefab
		// made above is left out: WakeAll and EachScript never reach its ButtonSystem, and
		// FindObjectsOfType never lists it. Stored PlayerPrefs survive Load, which is what makes a
		// second Launch a later launch.
		Engine.Load();

		cardboard = Make("CardboardMain").AddComponent<Cardboard>();
		head = Make("Head", cardboard.gameObject).AddComponent<CardboardHead>();
		GameObject mainCamera = Make("Main Camera", head.gameObject);
		Camera camera = mainCamera.AddComponent<Camera>();
		raycaster = mainCamera.AddComponent<PhysicsRaycaster>();
		cameraAnimator = mainCamera.AddComponent<Animator>();
		intro = mainCamera.AddComponent<AnimationController>();
		pointer = Make("GazePointer", mainCamera);
		SpriteRenderer pointerRenderer = pointer.AddComponent<SpriteRenderer>();
		CreateThumbnails thumbnails = Make("ThumbnailCanvas", head.gameObject).AddComponent<CreateThumbnails>();
		thumbnails.ThumbnailLayout = thumbnails.gameObject.AddComponent<Canvas>();
		thumbnails.ThumbnailPrefab = prefab;
		gaze = Make("EventSystem").AddComponent<GazeInputModule>();

		videoPlane = Make("VideoPlane");
		player = videoPlane.AddComponent<MediaPlayerCtrl>();
		screen = videoPlane.AddComponent<ScreenEvents>();
		videoPlane.AddComponent<BoxCollider>();
		videoPlane.AddComponent<AudioSource>().clip = new AudioClip { name = "commentary", length = 4f };
		videoPlane.AddComponent<AudioSource>().clip = new AudioClip { name = "crowd", length = 6f };
		screen.BGAudioController = Make("BGSound");
		screen.BGAudioController.AddComponent<AudioSource>();
		screen.BGAudioClip = new AudioClip { name = "music", length = 30f };
		screen.Instructions = Make("Instructions");
		instructions = screen.Instructions.AddComponent<Animator>();
		screen.GazePointer = pointerRenderer;
		// This order fixes the sounds field of the status line: commentary, crowd, then the
		// background source, whose clip is left unset here.
		sounds = videoPlane.GetComponents<AudioSource>().Concat(screen.BGAudioController.GetComponents<AudioSource>()).ToArray();

		GameObject controllerCanvas = Make("PlayerControllerCanvas");
		playerControl = controllerCanvas.AddComponent<PlayerControl>();
		playerControl.Screen = videoPlane;
		playButton = CardboardButton("Button_PlayPause", controllerCanvas);
		playButton.image.sprite = Resources.Load<Sprite>("Sprites/Play");
		stopButton = CardboardButton("Button_Stop", controllerCanvas);
		replayButton = CardboardButton("Button_Replay", controllerCanvas);
		GameObject sliderCanvas = Make("PlayerSliderCanvas");
		slider = playerControl.PlayerSlider = Make("Slider", sliderCanvas).AddComponent<Slider>();

		// The CamFlash tag is how Status and the tests find the flashes. Renderer and animator
		// start disabled, so none shows until a script turns it on.
		for (int i = 1; i <= 3; i++) {
			GameObject flash = Make("CamFlash" + i);
			flash.tag = "CamFlash";
			flash.AddComponent<SpriteRenderer>().enabled = false;
			flash.AddComponent<Animator>().enabled = false;
		}
		Make("Light1").AddComponent<Light>();
		Make("Light2").AddComponent<Light>();

		GameObject app = Make("App");
		AppSetup appSetup = app.AddComponent<AppSetup>();
		appSetup.AdBoardMaterial = adBoard = new Material();
		appSetup.MainCamera = camera;
		appSetup.GazePointer = pointer;
		lightsManager = app.AddComponent<LightsManager>();
		lightsManager.GazePointer = pointerRenderer;

		terms = Make("TermsAndConditions").AddComponent<TermsAndConditions>();
		termsWindow = Make("TnC_Window", terms.gameObject);
		termsDetails = Make("TnC_Details", terms.gameObject);

		exitWindow = Make("Canvas_ExitWindow");
		HandleExit handleExit = exitWindow.AddComponent<HandleExit>();
		handleExit.MainCamera = camera;
		handleExit.GazePointer = pointer;
		appSetup.ExitWindowToActivate = exitWindow;
		// The window is hidden before any frame has run, so HandleExit's Awake waits until the
		// window is first shown with SetActive(true), which calls WakeAll.
		exitWindow.SetActive(false);

		intro.CardboardHeadCtrl = head.gameObject;
		intro.GazePointer = pointer;
		intro.VideoPlane = videoPlane;
		intro.PlayerControllerCanvas = controllerCanvas;
		intro.PlayerSliderCanvas = sliderCanvas;
		// Reset for a second Launch in the same process; left at PositiveInfinity, the
		// walk-through could never start again.
		walkThroughEnd = 0f;

		Frame();
		Console.WriteLine(Status());
	}

	// Runs one command line: what it answers to, then one frame and the status line.
	public static void Run (string line) {
		// Everything after the first space is one argument: 'gaze Match1' gives gaze and Match1,
		// and a bare 'wait' gives an empty argument, which fails the parse below.
		string[] words = line.Trim().Split(' ', 2);
		string arg = words.Length > 1 ? words[1].Trim() : "";
		// Looked up for every command: the active thumbnail whose button sprite is named as the
		// argument, or null, in which case gaze and click answer nothing.
		ButtonSystem thumbnail = GameObject.FindObjectsOfType<ButtonSystem>()
			.FirstOrDefault(b => b.GetComponent<Button>().image.sprite.name == arg);
		// The screen counts as seen only while gaze input, the video plane, its collider and the
		// camera's raycaster are all on.
		bool screenSeen = gaze.enabled && videoPlane.activeInHierarchy && videoPlane.GetComponent<BoxCollider>().enabled && raycaster.enabled;
		float seconds;
		Action action = null;

		switch (words[0]) {
			// Window commands answer only while their window is active in the hierarchy.
			case "accept": if (termsWindow.activeInHierarchy) action = terms.Close_TnC_Window; break;
			case "terms": if (termsWindow.activeInHierarchy) action = terms.ShowTermsAndCondiotions; break;
			case "back": if (termsDetails.activeInHierarchy) action = terms.Close_TnC_Details; break;
			case "cancel": if (exitWindow.activeInHierarchy) action = exitWindow.GetComponent<HandleExit>().CancleExit; break;
			case "quit": if (exitWindow.activeInHierarchy) action = exitWindow.GetComponent<HandleExit>().ExitApp; break;
			case "gaze": if (thumbnail != null) action = Gazed(thumbnail.GetComponent<Button>(), thumbnail.GazeAt); break;
			case "click": if (thumbnail != null) action = Gazed(thumbnail.GetComponent<Button>(), thumbnail.TestClicl); break;
			case "play": action = Gazed(playButton, playerControl.PlayPause); break;
			case "stop": action = Gazed(stopButton, playerControl.Stop); break;
			case "replay": action = Gazed(replayButton, playerControl.Replay); break;
			case "look":
				if (screenSeen && arg == "screen") action = () => screen.OnScreen(false);
				if (screenSeen && arg == "away") action = () => screen.OffScreen(true);
				break;
			case "lights": if (arg == "on" || arg == "off") action = () => lightsManager.OnOffLights(arg == "on"); break;
			// Press only marks the key for the frame that Run runs next. Scripts see it through
			// GetKeyDown in that frame's Update, and Engine.Frame clears it afterwards.
			case "escape": action = () => Engine.Press(KeyCode.Escape); break;
			case "wait":
				// Runs round(seconds / 0.1) frames in all, counting the one after the action.
				// 'wait 4' gives 40: 39 in this loop and one below, so the clock moves 4 seconds.
				// 'wait 0.1' runs none in the loop, only the one below.
				if (float.TryParse(arg, out seconds) && seconds > 0f)
					action = () => { for (int i = 1; i < Math.Round(seconds / Time.deltaTime); i++) Frame(); };
				break;
		}
		// An unanswered line runs no frame, so the clock and every script stay as they were.
		if (action == null) {
			Console.WriteLine("Nothing answers: " + line);
			return;
		}
		action();
		Frame();
		Console.WriteLine(Status());
	}

	static GameObject Make (string name, GameObject parent = null) {
		GameObject made = new GameObject(name);
		made.transform.SetParent(parent == null ? null : parent.transform, false);
		return made;
	}

	static Button CardboardButton (string name, GameObject canvas) {
		GameObject button = Make(name, canvas);
		// The NoTouchVR tag and the CircularFill child are what the exit-window tests look up on
		// these buttons.
		button.tag = "NoTouchVR";
		button.AddComponent<Image>();
		Make("CircularFill", button);
		return button.AddComponent<Button>();
	}

	// A gazed button answers only while gaze input is on and it is active and interactable.
	static Action Gazed (Button button, Action onClick) {
		return gaze.enabled && button.gameObject.activeInHierarchy && button.interactable ? onClick : null;
	}

	// One engine frame; the walk-through clip's events come first, as the engine's animation would
	// have fired them by then: its first event as it begins, InitiliseSetup at its end.
	static void Frame () {
		// The check sees the clock before Engine.Frame advances it. Example: if the flag is first
		// seen with Time.time at 0.1, the end becomes 3.1, and InitiliseSetup runs in the first
		// Frame that starts at or past 3.1, about 30 frames later.
		if (walkThroughEnd == 0f && cameraAnimator.GetBool("DoCamAnim")) {
			walkThroughEnd = Time.time + WalkThroughTime;
			intro.StartWalkThrough();
		} else if (walkThroughEnd > 0f && Time.time >= walkThroughEnd) {
			walkThroughEnd = float.PositiveInfinity;
			intro.InitiliseSetup();
		}
		Engine.Frame();
	}

	/// <summary>
	/// Lights, flashes and thumbnails are read through Find calls that skip inactive objects, so
	/// any under a hidden object drop out of both the names and the counts.
	/// </summary>
	static string Status () {
		Light[] lights = GameObject.FindObjectsOfType<Light>();
		// The sleep field prints NeverSleep as never; any other value prints as its number, such
		// as -2 from Engine.Load.
		return string.Format("t={0:0.0} terms={1} vr={2} gaze={3} head=position:{4},rotation:{5} flashes=[{6}] thumbnails=[{7}] video={8} {9} slider={10:0} play={11}/{12} instructions={13} sounds=[{14}] lights={15}/{16} pointer={17}/{18} exit={19} ad={20:0.00} sleep={21}",
			Time.time,
			termsWindow.activeInHierarchy ? "window" : termsDetails.activeInHierarchy ? "details" : "-",
			On(cardboard.VRModeEnabled), On(gaze.enabled), On(head.trackPosition), On(head.trackRotation),
			string.Join(" ", GameObject.FindGameObjectsWithTag("CamFlash").Where(f => f.GetComponent<SpriteRenderer>().enabled).Select(f => f.name)),
			string.Join(" ", GameObject.FindObjectsOfType<ButtonSystem>().Select(b => b.GetComponent<Button>().image.sprite.name + ":" + b.GetComponentInChildren<Text>().text)),
			player.m_strFileName ?? "-", player.GetCurrentState(), slider.value,
			Name(playButton.image.sprite), Name(playButton.spriteState.highlightedSprite),
			instructions.GetBool("FadeIn") ? "fade in" : instructions.GetBool("FadeOut") ? "fade out" : "-",
			string.Join(" ", sounds.Where(s => s.isPlaying).Select(s => s.clip.name)),
			lights.Count(l => l.enabled), lights.Length,
			On(pointer.activeInHierarchy), On(pointer.GetComponent<SpriteRenderer>().enabled),
			exitWindow.activeInHierarchy ? "shown" : "hidden",
			adBoard.mainTextureOffset.x,
			Screen.sleepTimeout == SleepTimeout.NeverSleep ? "never" : Screen.sleepTimeout.ToString());
	}

	static string On (bool on) {
		return on ? "on" : "off";
	}

	static string Name (Sprite sprite) {
		return sprite == null ? "-" : sprite.name;
	}
}
