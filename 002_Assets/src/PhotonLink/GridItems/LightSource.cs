/*
 * Handles a grid item that starts a ray. Awake checks one ray out of LightPool and parents it
 * here. StartLight sets the ray's colour and orientation and emits it, and RefreshLight hands the
 * ray back to the pool and repeats both steps with a fresh one.
 */
using UnityEngine;

using PhotonLink;
using PhotonLink.Data;


namespace PhotonLink.GridItems
{
	/// <summary>
	/// Light source which emits a light ray.
	/// </summary>
	internal class LightSource : GridItem
	{
		private LightRay _lightRay = null;		/*!< Ray which emits the light*/



		// No Start() since not needed.
		// No Update() since not needed.



		protected override void Awake()
		{
			CreateLight();
		}



		/// <summary>
		/// Reports an output only for a query with no input direction, so a source ignores incoming
		/// light; the colour is always White. Rot0 to Rot270 map to North, East, South and West.
		/// </summary>
		public override void GetOutputInformation(bool inUse, LightPathDirection inputDirection, PhotonType inputColor, out LightPathDirection[] outputDirs, out PhotonType outputColor)
		{
			outputDirs = new LightPathDirection[1];
			outputDirs[0] = LightPathDirection.None;

			outputColor = PhotonType.White;

			if (inputDirection != LightPathDirection.None)
				return;


			switch (Orientation)
			{
				case GridItemOrientation.Rot0:
					outputDirs[0] = LightPathDirection.North;
					break;
				case GridItemOrientation.Rot90:
					outputDirs[0] = LightPathDirection.East;
					break;
				case GridItemOrientation.Rot180:
					outputDirs[0] = LightPathDirection.South;
					break;
				case GridItemOrientation.Rot270:
					outputDirs[0] = LightPathDirection.West;
					break;
				default:
					outputDirs[0] = LightPathDirection.None;
					break;
			}
		}



		private void CreateLight()
		{
			GameObject rayObject = LightPool.Instance.CheckoutLightRay().gameObject;
			rayObject.transform.parent = transform;
			rayObject.transform.localPosition = Vector3.zero;
			_lightRay = rayObject.GetComponent<LightRay>();
		}



		public void StartLight(PhotonType photonColor = PhotonType.White)
		{
			_lightRay.transform.parent = transform;
			_lightRay.transform.localPosition = Vector3.zero;
			_lightRay.data.photonType = photonColor;
			_lightRay.Initialize();
			// Runs after Initialize, so the fresh ray's reset does not undo the orientation before
			// Emit.
			_lightRay.SetOrientation(Orientation);
			_lightRay.Emit();
		}



		public void RefreshLight()
		{
			_lightRay.Reset();
			DeactivateLightPath(_lightRay);
			LightPool.Instance.ReturnLightRay(_lightRay);
			_lightRay = null;
			CreateLight();
			// StartLight is called with its default, so a source started in another colour
			// restarts White.
			StartLight();
		}
	}
}
