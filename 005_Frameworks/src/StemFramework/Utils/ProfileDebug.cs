using UnityEngine;

namespace StemFramework.Utils
{
	/// <summary>
	/// Profile debug.
	/// </summary>
	public class ProfileDebug : MonoBehaviour
	{
		/// <summary>
		/// Timer
		/// </summary>
		private float intervalTime;
		
		/// <summary>
		/// Frame count and draw calls
		/// </summary>
		private int _frame;
		private int _drawcall;
		
		/// <summary>
		/// Polygon Poly Value
		/// </summary>
		private int _polynum;
		
		/// <summary>
		/// Vertex Vert Value
		/// </summary>
		private int _vertnum;
		
		private float _frameRate;
		private float _updateInterval;
		private float _accum;
		private float _timeleft;

		private GameObject[] _allObjects;

		private Rect _frameRateRect;
		private Rect _drawCallRect;
		private Rect _polyNumRect;
		private Rect _vertNumRect;

		/// <summary>
		/// The global instance.
		/// </summary>
		private static ProfileDebug _instance = null;
		public static ProfileDebug Instance
		{
			get{
				// Created on first access. AddComponent runs Awake at once, and Awake registers
				// the new component as the instance.
				if(_instance == null)
				{
					_singletonGO = new GameObject();										
					
					_instance = _singletonGO.AddComponent<ProfileDebug>();
					_singletonGO.name = "ProfileDebug";										
				}
				
				return _instance;									
			}
		}		
		
		/// <summary>
		/// The singleton game object to ensure that it gets destroyed
		/// </summary>
		private static GameObject _singletonGO = null;	

		/// <summary>
		/// Ensures only the singleton instance stays alive.
		/// </summary>
		private void Awake()
		{
			//If an instance already exists and it isn't this one...
			if(_instance != null)
			{
				//display an error and destroy the new instance.
				Debug.LogError("Destroying Profile Debug object that was created after singleton, use ProfileDebug.Instance");
				// Only the duplicate's GameObject is removed. Its OnDestroy finds it is not the
				// instance and leaves the singleton fields alone.
				Destroy(gameObject);
			}
			else
			{
				//Assume the current instance is the only instance.
				_instance = this;
				_singletonGO = gameObject;
				// The frame rate shown is refreshed every half second.
				_updateInterval = 0.5f;
				_accum = 0;				
			}			
		}
		
		// Use this for initialization
		private void Start () 
		{
			_frameRateRect = new Rect(0, 0, 200, 30);
			_drawCallRect = new Rect(0, 30, 100, 30);
			_polyNumRect = new Rect(0, 60, 100, 30);
			_vertNumRect = new Rect(0, 90, 100, 30);

			_timeleft = _updateInterval;
		}	

		// Update is called once per frame
		private void Update () 
		{
			_timeleft -= Time.deltaTime;
			// Each frame adds its instantaneous rate scaled by timeScale. For example, at 60 fps
			// and timeScale 1, 30 frames add 1800, and 1800/30 gives 60 fps. A timeScale of 0
			// makes every frame add 0.
			_accum += Time.timeScale/Time.deltaTime;
			++_frame;
			
			if(_timeleft <= 0.0f)
			{
				// _frame is at least 1 here, because it was incremented above.
				_frameRate = _accum/_frame;
				
				// Perform calculation
				_timeleft = _updateInterval;
				_accum = 0.0f;
				_frame = 0;
			}
			
			// Get all objects
			_allObjects = FindObjectsOfType(typeof(GameObject)) as GameObject[];

			// The counts are rebuilt from all objects every frame, so they restart at zero.
			_drawcall = 0;
			_polynum = 0;
			_vertnum = 0;
			
			// Loop through all the main objects
			foreach(GameObject go in _allObjects)
			{
				// Get draw calls of the mesh renderer
				MeshRenderer mr = go.GetComponent<MeshRenderer>();
				if(mr && mr.enabled)
				{
					// Add property block changes
					_drawcall += mr.sharedMaterials.Length;
				}

				// Get draw calls of the skinned mesh renderer
				SkinnedMeshRenderer smr = go.GetComponent<SkinnedMeshRenderer>();
				if(smr && smr.enabled)
				{
					// Add property block changes
					_drawcall += smr.sharedMaterials.Length;
				}

				// Only MeshFilter meshes are counted, so skinned meshes add draw calls but no
				// polygons or vertices. Meshes are counted even when their renderer is disabled.
				MeshFilter mf = go.GetComponent<MeshFilter>();
				if(mf && mf.sharedMesh)
				{
					// The triangle list holds three indices per triangle, so 36 indices give 12
					// triangles.
					_polynum += mf.sharedMesh.triangles.Length/3;
					_vertnum += mf.sharedMesh.vertexCount;
				}
			}
		}
		
		/// <summary>
		/// Raises the destroy event.
		/// Deconstructor for the object.
		/// </summary>
		private void OnDestroy()
		{
			Destroy();
		}	
		
		/// <summary>
		/// Raises the quit event.
		/// </summary>
		private void OnApplicationQuit()
		{
			if(_instance != null)
			{
				// Destroying the component runs OnDestroy, which also destroys its GameObject.
				Destroy(_instance);
			}
		}

		private void OnGUI()
		{
			GUI.Label(_frameRateRect, "Frame Rate: " + _frameRate + " fps");
			GUI.Label(_drawCallRect, "Draw Call: " + _drawcall);
			// Shown in thousands, so 12500 triangles reads as 12.5k.
			GUI.Label(_polyNumRect, "Poly: " + (_polynum/1000.0f) + "k");
			GUI.Label(_vertNumRect, "Vert: " + (_vertnum/1000.0f) + "k");
		}
		
		/// <summary>
		/// Destroy the specified Profile Debug object singleton.
		/// </summary>
		public void Destroy()
		{
			// Only the registered instance clears the static fields, so destroying a duplicate
			// cannot drop the live singleton.
			if(_instance == this)
			{
				_instance = null;
				Destroy(_singletonGO);
				_singletonGO = null;
			}
		}
	}
}
