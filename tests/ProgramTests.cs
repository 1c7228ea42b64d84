using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The engine stand-in's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test launches the program as a user would, with no stored prefs, and types its commands.
public class ProgramTests {

	static void Launch (params string[] commands) {
		// File.Delete does nothing when the file is missing, so a first run needs no setup.
		File.Delete("PlayerPrefs.txt");
		Program.Launch();
		foreach (string command in commands) Program.Run(command);
	}

	static T Find<T> (string name) {
		return GameObject.Find(name).GetComponent<T>();
	}

	static MediaPlayerCtrl Player { get { return Find<MediaPlayerCtrl>("VideoPlane"); } }
	static AudioSource Music { get { return Find<AudioSource>("BGSound"); } }
	static bool GazeOn { get { return Find<GazeInputModule>("EventSystem").enabled; } }
	static bool VROn { get { return Find<Cardboard>("CardboardMain").VRModeEnabled; } }
	static Button PlayButton { get { return Find<Button>("Button_PlayPause"); } }

	static ButtonSystem Thumbnail (string sprite) {
		// Single throws when no active thumbnail, or more than one, has that sprite, so each call
		// also checks that the wall holds exactly one.
		return GameObject.FindObjectsOfType<ButtonSystem>().Single(b => b.GetComponent<Button>().image.sprite.name == sprite);
	}

	static void AssertPlayButton (string sprite) {
		Assert.Equal(sprite, PlayButton.image.sprite.name);
		// The hover sprite is expected to be named after the shown sprite plus _Hover, as in Pause
		// and Pause_Hover.
		Assert.Equal(sprite + "_Hover", PlayButton.spriteState.highlightedSprite.name);
	}

	[Fact]
	public void TermsShowUntilAcceptedThenTheAppRuns () {
		Launch("terms");
		// After terms the window is hidden while the details show; back then brings the window
		// back.
		Assert.Null(GameObject.Find("TnC_Window"));
		Program.Run("back");
		Assert.NotNull(GameObject.Find("TnC_Window"));
		// Before accepting, VR, gaze and the stored TnC key are all off, while the background
		// music already plays.
		Assert.False(VROn || GazeOn || PlayerPrefs.HasKey("TnC"));
		Assert.True(Music.isPlaying);
		Program.Run("accept");
		Assert.Null(GameObject.Find("TnC_Window"));
		Assert.True(VROn && GazeOn && PlayerPrefs.HasKey("TnC"));
		Assert.True(Find<Animator>("Main Camera").GetBool("DoCamAnim"));
		Assert.All(GameObject.Find("VideoPlane").GetComponents<AudioSource>(), s => Assert.True(s.isPlaying));
		Assert.False(Music.isPlaying);
	}

	[Fact]
	public void LaterLaunchSkipsThePromptAndAcceptThenChangesNothing () {
		Launch("accept");
		// Launching again without deleting PlayerPrefs.txt keeps the TnC key stored by accept, and
		// the window stays away.
		Program.Launch();
		Assert.Null(GameObject.Find("TnC_Window"));
		Assert.True(VROn && GazeOn);
		float time = Time.time;
		Program.Run("accept");
		// With the window gone, accept answers nothing, so Run runs no frame and the clock stands
		// still.
		Assert.Equal(time, Time.time);
	}

	[Fact]
	public void IntroFlashesOneAtATimeThenSetsUpTheViewer () {
		Launch();
		Assert.False(Find<CardboardHead>("Head").trackRotation || Find<BoxCollider>("VideoPlane").enabled);
		string[] setUp = { "PlayerControllerCanvas", "PlayerSliderCanvas", "GazePointer" };
		Assert.All(setUp, name => Assert.Null(GameObject.Find(name)));
		Program.Run("accept");
		int flashes = 0;
		// Forty steps of wait 0.1 run one frame each, four seconds in all, which outlasts the
		// walk-through; no more than one flash may show in any frame.
		for (int frame = 0; frame < 40; frame++) {
			Program.Run("wait 0.1");
			int showing = GameObject.FindGameObjectsWithTag("CamFlash").Count(f => f.GetComponent<SpriteRenderer>().enabled);
			Assert.InRange(showing, 0, 1);
			flashes += showing;
		}
		Assert.InRange(flashes, 10, 30);
		// FindGameObjectsWithTag lists only active objects, so this passes once every flash object
		// is inactive.
		Assert.Empty(GameObject.FindGameObjectsWithTag("CamFlash"));
		CardboardHead head = Find<CardboardHead>("Head");
		Assert.True(head.trackRotation && !head.trackPosition && Find<BoxCollider>("VideoPlane").enabled);
		Assert.All(setUp, name => Assert.NotNull(GameObject.Find(name)));
	}

	[Fact]
	public void ThumbnailWallHasAButtonPerSprite () {
		Launch("accept", "wait 4");
		// FindObjectsOfType lists objects in the order they were made, so the expected order is
		// the order in which the thumbnails were created.
		ButtonSystem[] thumbnails = GameObject.FindObjectsOfType<ButtonSystem>();
		Assert.Equal(new[] { "Match1", "Match2" }, thumbnails.Select(b => b.GetComponent<Button>().image.sprite.name));
		Assert.All(thumbnails, b => Assert.Equal("ThumbnailCanvas", b.transform.parent.gameObject.name));
	}

	[Fact]
	public void GazeOnAThumbnailPlaysItsVideoAndAClickPrints () {
		Launch("accept", "wait 4", "gaze Match1");
		Assert.Equal("Match1.mp4", Player.m_strFileName);
		Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING, Player.GetCurrentState());
		Assert.Equal("PLAYING", Thumbnail("Match1").GetComponentInChildren<Text>().text);
		// Console.Out is swapped for a StringWriter around the click, so that the printed text can
		// be checked, then put back.
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		Program.Run("click Match2");
		Console.SetOut(console);
		Assert.Contains("Clicked...", output.ToString());
	}

	[Fact]
	public void GazeOnAnotherClearsTheFirstAndGazeAgainDoesNotReload () {
		Launch("accept", "wait 4", "gaze Match1", "gaze Match2", "wait 1");
		Assert.Equal("", Thumbnail("Match1").GetComponentInChildren<Text>().text);
		Assert.False(Thumbnail("Match1").isPlaying);
		// Gazing again at the playing thumbnail must not reload it: the position has to grow past
		// the one read here rather than restart from zero.
		float position = Player.GetSeekPosition();
		Program.Run("gaze Match2");
		Assert.Equal("Match2.mp4", Player.m_strFileName);
		Assert.True(Player.GetSeekPosition() > position);
	}

	[Fact]
	public void PlayerPausesResumesAndStops () {
		Launch("accept", "wait 4", "gaze Match1", "wait 1");
		AssertPlayButton("Pause");
		Assert.InRange(Find<Slider>("Slider").value, 15f, 30f);
		Program.Run("play");
		Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED, Player.GetCurrentState());
		AssertPlayButton("Play");
		Program.Run("play");
		Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING, Player.GetCurrentState());
		Program.Run("stop");
		Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.STOPPED, Player.GetCurrentState());
	}

	[Fact]
	public void PlayReloadsAfterStopOrEndAndReplayRestarts () {
		Launch("accept", "wait 4", "gaze Match1", "wait 1", "replay");
		// Replay restarts the video, and the one frame that Run runs afterwards adds at most 100
		// ms to the position.
		Assert.InRange(Player.GetSeekPosition(), 0f, 100f);
		Program.Run("stop");
		Program.Run("play");
		Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING, Player.GetCurrentState());
		// Six seconds of frames carries the video to END, which holds only while Match1.mp4 is
		// shorter than six seconds.
		Program.Run("wait 6");
		Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.END, Player.GetCurrentState());
		AssertPlayButton("Play");
		Program.Run("play");
		Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING, Player.GetCurrentState());
	}

	[Fact]
	public void ScreenFollowsTheVideoAndDimsTheLightsWhenLookedAt () {
		// Music is expected to be off five seconds in, and back on with the instructions fading in
		// by seven.
		Launch("accept", "wait 5");
		Assert.False(Music.isPlaying);
		Program.Run("wait 2");
		Assert.True(Music.isPlaying && Find<Animator>("Instructions").GetBool("FadeIn"));
		Program.Run("gaze Match1");
		Assert.False(Music.isPlaying || Find<Animator>("Instructions").GetBool("FadeIn"));
		Assert.True(Find<Animator>("Instructions").GetBool("FadeOut"));
		Program.Run("look screen");
		Assert.False(GameObject.FindObjectsOfType<Light>().Any(l => l.enabled) || Find<SpriteRenderer>("GazePointer").enabled);
		Program.Run("look away");
		Assert.True(GameObject.FindObjectsOfType<Light>().All(l => l.enabled) && Find<SpriteRenderer>("GazePointer").enabled);
	}

	[Fact]
	public void LightsSwitchEveryLightAndThePointer () {
		Launch("accept", "wait 4", "lights on");
		Assert.True(GameObject.FindObjectsOfType<Light>().All(l => l.enabled) && Find<SpriteRenderer>("GazePointer").enabled);
		Program.Run("lights off");
		Assert.False(GameObject.FindObjectsOfType<Light>().Any(l => l.enabled) || Find<SpriteRenderer>("GazePointer").enabled);
	}

	[Fact]
	public void AdBoardScrollsWithTimeAndTheScreenNeverSleeps () {
		Launch("accept", "wait 2");
		// The offset is expected to be 0.2 per second of engine time, compared to four decimal
		// places.
		Assert.Equal(0.2f * Time.time, Find<AppSetup>("App").AdBoardMaterial.mainTextureOffset.x, 4);
		Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
	}

	[Fact]
	public void EscapeShowsTheExitWindowAndGazeDoesNothing () {
		// gaze is typed while the exit window is up. Gazed returns null with gaze input off, so
		// the player stays NOT_READY.
		Launch("accept", "wait 4", "escape", "gaze Match1");
		Assert.NotNull(GameObject.Find("Canvas_ExitWindow"));
		Assert.False(GazeOn || VROn || Find<PhysicsRaycaster>("Main Camera").enabled);
		Assert.Null(GameObject.Find("GazePointer"));
		Assert.All(GameObject.FindGameObjectsWithTag("NoTouchVR"), b => Assert.False(b.GetComponent<Button>().interactable || b.transform.FindChild("CircularFill").gameObject.activeSelf));
		Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.NOT_READY, Player.GetCurrentState());
	}

	[Fact]
	public void ExitWindowCancelGivesGazeBackAndExitQuits () {
		Launch("accept", "wait 4", "escape", "cancel");
		Assert.Null(GameObject.Find("Canvas_ExitWindow"));
		Assert.True(GazeOn && VROn && Find<PhysicsRaycaster>("Main Camera").enabled && Find<SpriteRenderer>("GazePointer").enabled);
		Assert.All(GameObject.FindGameObjectsWithTag("NoTouchVR"), b => Assert.True(b.GetComponent<Button>().interactable));
		Program.Run("gaze Match1");
		Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING, Player.GetCurrentState());
		// Escape shows the exit window again, so that quit answers; quit only sets
		// Application.quitRequested.
		Program.Run("escape");
		Program.Run("quit");
		Assert.True(Application.quitRequested);
	}
}
