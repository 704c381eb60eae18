/*
 * Holds one cell of the level grid: its row and column, its measured footprint, whether an item
 * occupies it, and which material shows it as plain, lit or static.
 */
using PhotonLink.Data;
using PhotonLink.GridItems;
using StemFramework.Sound;
using UnityEngine;

namespace PhotonLink
{
    internal class GridTile : MonoBehaviour
    {
        public Material normalMaterial;
        public Material highlightMaterial;
        public Material staticMaterial;
        private int _rowIndex;
        public int RowIndex
        {
            get { return _rowIndex; }
            set { _rowIndex = value; }
        }

        private int _colIndex;
        public int ColIndex
        {
            get { return _colIndex; }
            set { _colIndex = value; }
        }

        private float _tileWidth;
        public float TileWidth
        {
            get { return _tileWidth; }
            set { _tileWidth = value; }
        }

        private float _tileHeight;
        public float TileHeight
        {
            get { return _tileHeight; }
            set { _tileHeight = value; }
        }

        private bool _vacant = false;
        public bool Vacant
        {
            get { return _vacant; }
            set { _vacant = value; }
        }

        private GameObject _gridItem = null;
        public GameObject GridItem
        {
            get { return _gridItem; }
            set 
            {
                _gridItem = value;
            }
        }

        private void Awake()
        {
            // The footprint comes from renderer bounds on x and z, since tiles are laid out across
            // x and z at a fixed y; setting Lit to false below also applies normalMaterial.
            TileWidth = this.transform.GetComponent<Renderer>().bounds.size.x;
            TileHeight = this.transform.GetComponent<Renderer>().bounds.size.z;
            GridItem = null;
            Vacant = true;
            Lit = false;
        }

        /// <summary>
        /// Places the modifier on this tile, raised by half its renderer height so it rests on top,
        /// and marks the tile occupied; code that removes items resets Vacant and GridItem itself.
        /// </summary>
        public void AddModifier(GameObject modifier)
        {
            if (modifier != null)
            {
                SoundManager.Instance.PlaySFXSingle(GameAudio.Instance.toolUseSFX);
                modifier.transform.parent = transform;
                modifier.transform.localPosition = new Vector3(0, modifier.GetComponent<Renderer>().bounds.extents.y, 0);
                modifier.GetComponent<Collider>().enabled = true;
                _vacant = false;
                GridItem = modifier;
            }
            else
            {
                Debug.LogWarning("Trying to add a null modifier!");
            }
        }

        private bool _lit = false;
        public bool Lit
        {
            get
            {
                return _lit;
            }
            // Swaps between highlightMaterial and normalMaterial, which overwrites any static
            // material set by SetStaticTexture.
            set
            {
                _lit = value;
                if (_lit)
                {
                    this.GetComponent<Renderer>().material = highlightMaterial;
                }
                else
                {
                    this.GetComponent<Renderer>().material = normalMaterial;
                }
            }
        }

        /// <summary>
        /// Applied to wall tiles and static modifiers; a later Lit assignment replaces it.
        /// </summary>
        public void SetStaticTexture()
        {
            GetComponent<Renderer>().material = staticMaterial;
        }
    }
}
