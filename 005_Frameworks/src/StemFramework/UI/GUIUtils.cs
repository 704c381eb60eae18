/*
 * Gives GUI code a screen-sized container and click-sound buttons. ScreenRect returns one shared
 * PercentRect refreshed to the current screen size, for use as the container in
 * PercentRect.GetRect. Each SFXButton overload forwards to the matching GUI.Button and, in the
 * frame it reports a click, plays SoundManager's default click before returning true.
 */
using UnityEngine;
using StemFramework.Sound;

namespace StemFramework.UI
{
	public static class GUIUtils
	{
		private static PercentRect _screenRect = new PercentRect();
		public static PercentRect ScreenRect
		{
			get
			{
				// The same instance is returned on every call with only its size refreshed; x and
				// y keep their construction value of 0.
				_screenRect.height = Screen.height;
				_screenRect.width = Screen.width;
				return _screenRect;
			}
		}
		
		#region SFX overrides
		public static bool SFXButton(Rect rect, GUIContent content)
		{
			// Needs SoundManager.Instance to exist; the sound plays only when GUI.Button reports a
			// click.
			if (GUI.Button(rect, content))
			{
				SoundManager.Instance.PlayDefaultClickSFX();
				return true;
			}
			else
				return false;
		}
		
		public static bool SFXButton(Rect rect, string text)
		{
			if(GUI.Button(rect, text))
			{
				SoundManager.Instance.PlayDefaultClickSFX();
				return true;
			}
			else
				return false;
		}
		
		public static bool SFXButton(Rect rect, Texture image)
		{
			if(GUI.Button(rect, image))
			{
				SoundManager.Instance.PlayDefaultClickSFX();
				return true;
			}
			else
				return false;
		}
		
		public static bool SFXButton(Rect rect, GUIContent content, GUIStyle style)
		{
			if (GUI.Button(rect, content, style))
			{
				SoundManager.Instance.PlayDefaultClickSFX();
				return true;
			}
			else
				return false;
		}
		
		public static bool SFXButton(Rect rect, string text, GUIStyle style)
		{
			if(GUI.Button(rect, text, style))
			{
				SoundManager.Instance.PlayDefaultClickSFX();
				return true;
			}
			else
				return false;
		}
		
		public static bool SFXButton(Rect rect, Texture image, GUIStyle style)
		{
			if(GUI.Button(rect, image, style))
			{
				SoundManager.Instance.PlayDefaultClickSFX();
				return true;
			}
			else
				return false;
		}
		#endregion
	}
}
