// Stand-in for the Cardboard SDK: only the members that src/ and Program.cs call. There is no head to
// turn here, so Recenter changes nothing.
using UnityEngine;

public class Cardboard : MonoBehaviour {
	public bool VRModeEnabled = true;

	public void Recenter () {
	}
}

public class CardboardHead : MonoBehaviour {
	public bool trackPosition = true;
	public bool trackRotation = true;
}

// The gaze input: the start hands the user's gaze to the scene only while it is enabled.
public class GazeInputModule : MonoBehaviour { }
