/*
 * Holds a depth and a 0–1 parallax scale for a pack background.
 */
using UnityEngine;

using PhotonLink.Data;

namespace PhotonLink.UI
{
    [System.Serializable]
    class GamePackBackground : MonoBehaviour
    {
        public float depth;

        [Range(0f, 1f)]
        public float parallaxScale;
    }
}
