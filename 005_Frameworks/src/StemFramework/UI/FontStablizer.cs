/*
 * Finds a named custom style in a GUISkin, caches it, and when enabled sets its font size in
 * proportion to screen width. It returns the name it was given unchanged, so the call can sit
 * inline where a GUI call expects a style name.
 */
using UnityEngine;
using System;

namespace StemFramework.UI
{
	[Serializable]
	public class FontStablizer 
	{
		public bool activateFontStabilizer;
		public int fontSize;
		
		private GUIStyle SelectedStyle;
		
        public string getCustomStyle(GUISkin skin, string styleName)
        {		
            if (!String.IsNullOrEmpty(styleName))
			{
				GUIStyle[] myCustomStyles = skin.customStyles;
				// A lookup happens only when the cached style's name differs; a null or empty name
				// keeps the previous style, which is still rescaled.
				if (SelectedStyle == null)
				{
					SelectedStyle = getStyle(skin, styleName);
				}
				else if (SelectedStyle != null)
				{
					if (string.Compare(styleName, SelectedStyle.name) != 0)
						SelectedStyle = getStyle(skin, styleName);
				}
			}
		
			if(SelectedStyle != null && activateFontStabilizer)
	      	{
	      		// Integer truncation of fontSize scaled by screen width over 1920, e.g. 24 at
	      		// width 960 gives 12.
	      		int dynamicFontSize = (int)(((float)fontSize * (float)Screen.width)/1920);
				SelectedStyle.fontSize = dynamicFontSize;
	      	}
			
			return styleName;
        }
		
		private GUIStyle getStyle(GUISkin skin, string styleName)
		{
			for(int i = 0; i < skin.customStyles.Length; ++i)
			{
				// Matches either the exact name or the style name followed by "|GUIStyle"; null
				// when nothing matches.
				if ((string.Compare(skin.customStyles[i].name, styleName) == 0) ||
					string.Compare((skin.customStyles[i].name+"|GUIStyle"), styleName) == 0)
				{
	              Debug.Log ("YOYOYOYOYOYOYOYYO= "+styleName+"|"+skin.customStyles[i]);
				  return skin.customStyles[i];
				}
			}
			return null;
		}
	}
}
