// Stand-in for the video player plug-in's MediaPlayerCtrl: no decoding, no picture. It reads a video's
// length with TagLibSharp and plays it on the engine's clock.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class MediaPlayerCtrl : MonoBehaviour {

	public enum MEDIAPLAYER_STATE { NOT_READY, PLAYING, PAUSED, STOPPED, END, ERROR }

	public string m_strFileName;
	public Button CurrentButton;

	private MEDIAPLAYER_STATE state = MEDIAPLAYER_STATE.NOT_READY;
	private float position, duration;

	void Update () {
		if (state == MEDIAPLAYER_STATE.PLAYING) {
			position = Math.Min(position + Time.deltaTime * 1000f, duration);
			if (position >= duration) state = MEDIAPLAYER_STATE.END;
		}
	}

	// The file is StreamingAssets/<file> in the build output.
	public void Load (string file) {
		m_strFileName = file;
		string path = Path.Combine(AppContext.BaseDirectory, "StreamingAssets") + "/" + file;
		if (!File.Exists(path)) {
			state = MEDIAPLAYER_STATE.ERROR;
			Debug.Log("No video at " + path);
			return;
		}
		using (TagLib.File video = TagLib.File.Create(path)) {
			duration = (float)video.Properties.Duration.TotalMilliseconds;
		}
		position = 0f;
		state = MEDIAPLAYER_STATE.PLAYING;
	}

	public void Play () {
		if (state == MEDIAPLAYER_STATE.PAUSED) state = MEDIAPLAYER_STATE.PLAYING;
	}

	public void Pause () {
		if (state == MEDIAPLAYER_STATE.PLAYING) state = MEDIAPLAYER_STATE.PAUSED;
	}

	public void Stop () {
		state = MEDIAPLAYER_STATE.STOPPED;
		position = 0f;
	}

	public MEDIAPLAYER_STATE GetCurrentState () {
		return state;
	}

	// Milliseconds.
	public float GetSeekPosition () {
		return position;
	}

	public float GetDuration () {
		return duration;
	}
}
