using System;
using UnityEngine;

namespace PhotonLinkLevelEditor.Data
{

    /// <summary>
    /// Shared editor prefabs, textures and names, read through Instance.
    /// </summary>
    internal class EditorAssetData : ScriptableObject
    {

        public static EditorAssetData Instance
        {
            get
            {
                // Unity's null check also treats an unloaded or destroyed asset as null, so it is
                // loaded again. A failed load is retried on every access.
                if (_instance == null)
                {
                    // Path is relative to a Resources folder and has no extension, so moving or
                    // renaming the asset breaks loading. If nothing loads or the asset is another
                    // type, the cast gives null and Instance returns null.
                    _instance = Resources.Load("Data/Editor/EditorAssetData") as EditorAssetData;
                }
                return _instance;
            }
        }

        private static EditorAssetData _instance = null;

        /// <summary>
        /// Visual prefab for editor grid tile.
        /// </summary>
        public GameObject editorGridTile;

        /// <summary>
        /// Visual prefab for editor light source.
        /// </summary>
        public GameObject editorLightSource;

        /// <summary>
        /// Visual prefab for editor light exit.
        /// </summary>
        public GameObject editorLightExit;

        /// <summary>
        /// Visual prefab for editor light core.
        /// </summary>
        public GameObject editorLightCore;

        /// <summary>
        /// Visual prefab for editor reflector.
        /// </summary>
        public GameObject editorReflector;

        /// <summary>
        /// Visual prefab for editor splitter.
        /// </summary>
        public GameObject editorSplitter;

        /// <summary>
        /// Visual prefab for editor filter.
        /// </summary>
        public GameObject editorFilter;

        /// <summary>
        /// Visual prefab for editor shifter.
        /// </summary>
        public GameObject editorShifter;

        /// <summary>
        /// Visual prefab for editor switch.
        /// </summary>
        public GameObject editorSwitch;

        /// <summary>
        /// Visual prefab for editor wall.
        /// </summary>
        public GameObject editorWall;

        /// <summary>
        /// Textures for filters. Index = filter option index.
        /// </summary>
        public Texture[] filterTextures;

        /// <summary>
        /// Textures for shifters. Index = shifter option index.
        /// </summary>
        public Texture[] shifterTextures;

        /// <summary>
        /// Textures for switches. Index = switch option index.
        /// </summary>
        public Texture[] switchTextures;

        /// <summary>
        /// Names for switches. Index = option index, but add option count to index when switch is a touch switch.
        /// </summary>
        public string[] switchNames;

    }

}
