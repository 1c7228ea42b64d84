// Stand-in for the engine's UI and event-system modules: only the members that src/ and Program.cs call.
using UnityEngine;

namespace UnityEngine.UI {

	public class Button : Behaviour {
		public bool interactable = true;
		public SpriteState spriteState;
		public Image image { get { return GetComponent<Image>(); } }
	}

	public class Image : Behaviour {
		public Sprite sprite;
	}

	public class Text : Behaviour {
		public string text;
	}

	public class Slider : Behaviour {
		public float value;
	}

	public struct SpriteState {
		public Sprite highlightedSprite;
	}
}

namespace UnityEngine.EventSystems {

	public class PhysicsRaycaster : Behaviour { }
}
