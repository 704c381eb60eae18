/*
 * Serializable camera setting applied to Camera.main. In orthographic mode viewSize becomes the
 * orthographic size; otherwise it becomes the perspective field of view in degrees.
 */
using System;
using UnityEngine;

namespace PhotonLink.Data
{
	[Serializable]
	public class CameraSettingsData
	{
        public bool     orthographic;
		public float	viewSize;

		public void AdjustCameraToSetting()
		{
            Camera.main.orthographic = orthographic;
            if (orthographic == true)
            {
                Camera.main.orthographicSize = viewSize;
            }
            else
            {
                Camera.main.fieldOfView = viewSize;
            }
		}
	}
}
