// Stand-in for Unity's uGUI Button (UnityEngine.UI), as the title screen's exit dialog uses it: a screen rect,
// a label, and an onClick that calls a method by name on a target component. Clicks and the screen dump go
// through the IMGUI stand-in.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
	public class Button : MonoBehaviour
	{
		[Serializable]
		public class PersistentCall
		{
			public Component target;
			public string method;
		}

		[Serializable]
		public class ButtonClickedEvent
		{
			public List<PersistentCall> calls = new List<PersistentCall>();

			public void Invoke()
			{
				foreach (PersistentCall call in calls)
				{
					Messages.Send(call.target, call.method, null);
				}
			}
		}

		// in screen pixels from the top left, as IMGUI has it
		public Rect rect;
		public string label = "";
		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		void OnGUI()
		{
			GUI.depth = -1000;
			if (GUI.Button(rect, label))
			{
				onClick.Invoke();
			}
		}
	}
}
