/*
 * Reacts to the video player's state: while a video plays, the instructions fade out and
 * background music stops. In any other state they fade back in and the music may start. OnScreen
 * and OffScreen switch the scene lights and gaze pointer together.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScreenEvents : MonoBehaviour {

	private Light[] SceneLights;

	private MediaPlayerCtrl vrPlayerController;

	/// <summary>
	/// Holds only PLAYING, so every other player state counts as not playing in Update.
	/// </summary>
	private List<MediaPlayerCtrl.MEDIAPLAYER_STATE> PlayerStatus = new List<MediaPlayerCtrl.MEDIAPLAYER_STATE>();
	
	private Animator InstructionsAnimator;

	private AudioSource[] audioSources;
	private AudioSource BGMusic;
	private AudioSource narrator;
	private AudioSource crowd;

	public GameObject BGAudioController;
	public AudioClip BGAudioClip;
	[HideInInspector]
	public bool canPlayBGMusic;

	public GameObject Instructions;
	public SpriteRenderer GazePointer;


	void Start () {

		SceneLights = FindObjectsOfType<Light>();

		vrPlayerController = gameObject.GetComponent<MediaPlayerCtrl>();
		InstructionsAnimator =  Instructions.GetComponent<Animator>();

		audioSources = gameObject.GetComponents<AudioSource>();
		// Needs at least two AudioSources on this object: index 0 is the narrator and index 1 is
		// the crowd.
		narrator = audioSources[0];
		crowd = audioSources[1];
		BGMusic = BGAudioController.GetComponent<AudioSource>();
		// Background music is quiet and loops until StopBGSound is called.
		BGMusic.volume = 0.05f;
		BGMusic.loop = true;
		BGMusic.clip = BGAudioClip;
		
		PlayerStatus.Add(MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING);
	}
	
	void Update () {
	
		if(PlayerStatus.Contains(vrPlayerController.GetCurrentState()) == false)
		{
			InstructionsAnimator.SetBool("FadeOut",false);
			InstructionsAnimator.SetBool("FadeIn",true);
			// Called every frame while not playing, so the music starts once the other sounds have
			// stopped.
			PlayBGSound();
		}else{
			InstructionsAnimator.SetBool("FadeOut",true);
			InstructionsAnimator.SetBool("FadeIn",false);
			StopBGSound();
		}
	}

	public void OnScreen(bool state){
		// Lights are found once in Start, so lights added later are not switched.
		OnOffLights(state);

		GazePointer.GetComponent<SpriteRenderer>().enabled = state;

	}
	public void OffScreen(bool state){
		OnOffLights(state);
		
		GazePointer.GetComponent<SpriteRenderer>().enabled = state;
		
		
	}
	void OnOffLights(bool state){
		
		foreach(Light light in SceneLights)
		{
			if(light != null){
				light.enabled = state;
			}
		}
		
		
	}

	void PlayBGSound(){
		// Starts the music only if none of the three sources is playing, so it never plays over
		// the narrator or crowd.
		if(BGMusic.isPlaying == false && narrator.isPlaying == false &&  crowd.isPlaying == false){
			BGMusic.Play();
		}
	}
	void StopBGSound(){
			BGMusic.Stop();
	}

}
