// Stand-in for Unity's UI (UnityEngine.UI): the fields that src/ and the start use.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text;
	}

	public class InputField : Component
	{
		public string text;
	}

	public class Button : Component
	{
		public bool interactable = true;
		public UnityEvent onClick = new UnityEvent();
	}
}
