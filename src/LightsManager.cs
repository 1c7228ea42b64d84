using UnityEngine;

/// <summary>
/// Switches every light found at Start, along with the gaze pointer sprite, to the same state.
/// </summary>
public class LightsManager : MonoBehaviour {

	private Light[] SceneLights;

	public SpriteRenderer GazePointer;

	void Start () {
	
		SceneLights = FindObjectsOfType<Light>();

	}

	void Update () {
	
	}
	
	public void OnOffLights(bool state){

		foreach(Light light in SceneLights)
		{
			// Skips lights destroyed since Start.
			if(light != null){
				light.enabled = state;
			}
		}

		GazePointer.GetComponent<SpriteRenderer>().enabled = state;
		
		
	}

}
