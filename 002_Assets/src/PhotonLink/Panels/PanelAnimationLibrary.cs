/*
 * Holds a named set of animation curves, serialisable so they can be edited wherever the library
 * is stored as a field, and maps each PanelAnimationType to its curve.
 */
using UnityEngine;

namespace PhotonLink.Panels
{
	[System.Serializable]
	public class PanelAnimationLibrary
	{
		public AnimationCurve linear;
		public AnimationCurve easeIn;
		public AnimationCurve easeOut;
		public AnimationCurve easeInOut;
		public AnimationCurve custom1;
		public AnimationCurve custom2;
		public AnimationCurve custom3;
		public AnimationCurve custom4;
		public AnimationCurve custom5;
		public AnimationCurve custom6;
		public AnimationCurve custom7;
		public AnimationCurve custom8;
		public AnimationCurve custom9;
		public AnimationCurve custom10;
		public AnimationCurve endPackZ;
		public AnimationCurve endPackY;
		public AnimationCurve endPackX;
		public AnimationCurve beambotHint;

		/// <summary>
		/// Each enum member has one branch returning the field of the same name. Any other value
		/// returns null, so callers get no curve for a type not listed here.
		/// </summary>
		public AnimationCurve GetAnimationCurve(PanelAnimationType type)
		{
			if(type == PanelAnimationType.linear) {
				return linear;
			}
			else if(type == PanelAnimationType.easeIn) {
				return easeIn;
			}
			else if(type == PanelAnimationType.easeOut) {
				return easeOut;
			}
			else if(type == PanelAnimationType.easeInOut) {
				return easeInOut;
			}
			else if(type == PanelAnimationType.custom1) {
				return custom1;
			}
			else if(type == PanelAnimationType.custom2) {
				return custom2;
			}
			else if(type == PanelAnimationType.custom3) {
				return custom3;
			}
			else if(type == PanelAnimationType.custom4) {
				return custom4;
			}
			else if(type == PanelAnimationType.custom5) {
				return custom5;
			}
			else if(type == PanelAnimationType.custom6) {
				return custom6;
			}
			else if(type == PanelAnimationType.custom7) {
				return custom7;
			}
			else if(type == PanelAnimationType.custom8) {
				return custom8;
			}
			else if(type == PanelAnimationType.custom9) {
				return custom9;
			}
			else if(type == PanelAnimationType.custom10) {
				return custom10;
			}
			else if(type == PanelAnimationType.endPackZ) {
				return endPackZ;
			}
			else if(type == PanelAnimationType.endPackY) {
				return endPackY;
			}
			else if(type == PanelAnimationType.endPackX) {
				return endPackX;
			}
			else if(type == PanelAnimationType.beambotHint) {
				return beambotHint;
			}
			return null;
		}
	}
}
