/*
 * Serializable image entry: placement, texture, scale mode and style name.
 */
using UnityEngine;
using System;

namespace StemFramework.UI
{
	[Serializable]
	public class GUIImage
	{
		public PercentRect pRect;
		public Texture image;
		public ScaleMode scaleMode = ScaleMode.ScaleToFit;
		public string style = "box";
	}
}
