/*
 * Keeps a stack of inactive LightRay instances parented under this object and hands them out on
 * request, creating one when the stack is empty. Awake publishes this component as the static
 * Instance and seeds the pool, so GameAssetData.Instance must already exist then. Checking out and
 * returning a ray moves it between inactive-under-pool and active-unparented, and sets or clears
 * inUse.
 */
using UnityEngine;
using PhotonLink.Data;
using System.Collections.Generic;

namespace PhotonLink
{
    // Class that allows light sources to reuse light particle prefabs instead of generating them through non-performant methods.
    public class LightPool : MonoBehaviour
    {
        public int startingPoolSize;
        List<LightRay> _lightRayPool = new List<LightRay>();

        static LightPool _instance = null;
        public static LightPool Instance { get { return _instance; } private set { _instance = value; } }

        void Awake()
        {
            Instance = this;
            SeedPool(startingPoolSize);
        }
        /// <summary>
        /// Grows or shrinks the pool to exactly poolSize: missing rays are instantiated inactive,
        /// and surplus rays are destroyed from the end.
        /// </summary>
        public void SeedPool(int poolSize)
        {
            if (_lightRayPool.Count < poolSize)
            {
                while (_lightRayPool.Count < poolSize)
                {
                    GameObject obj = Instantiate(GameAssetData.Instance.lightRay);
                    obj.SetActive(false);
                    obj.transform.parent = gameObject.transform;
                    _lightRayPool.Add(obj.GetComponent<LightRay>());
                }
            }
            else
            {
                while (_lightRayPool.Count > poolSize)
                {
                    int index = _lightRayPool.Count - 1;
                    Destroy(_lightRayPool[index].gameObject);
                    _lightRayPool.RemoveAt(index);
                }
            }
        }
        public LightRay CheckoutLightRay()
        {
            if (_lightRayPool.Count == 0)
            {
                SeedPool(1);
            }
            // Taking from the end means removal shifts nothing, and the most recently returned ray
            // is reused first.
            int ind = _lightRayPool.Count - 1;
            LightRay value = _lightRayPool[ind];
            _lightRayPool.RemoveAt(ind);
            value.gameObject.SetActive(true);
            value.transform.parent = null;
            value.inUse = true;
            return value;
        }
        public void ReturnLightRay(LightRay lightRay)
        {
            lightRay.Reset();
            lightRay.transform.parent = gameObject.transform;
            lightRay.gameObject.SetActive(false);
            // This check keeps the same ray from being listed twice when it is returned twice.
            if (!_lightRayPool.Contains(lightRay))
            {
                _lightRayPool.Add(lightRay);
            }
            lightRay.inUse = false;
        }
    }
}
