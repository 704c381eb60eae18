/*
 * Serializable text entry: placement, label, style and font scaling.
 */
using UnityEngine;
using System;

namespace StemFramework.UI
{
	[Serializable]
	public class GUIItem
	{
		public PercentRect pRect;
		public string label;
		public string style = "box";
		public FontStablizer fontStablizer;
	}
}
