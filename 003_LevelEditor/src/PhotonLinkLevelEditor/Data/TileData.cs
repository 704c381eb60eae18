/*
 * Holds one editor grid cell: its row and column, the world position derived from them, and the
 * single artifact object parented above it. LevelGrid creates and positions these cells, and the
 * running state changes their artifacts through SetArtifact and AlternateAction. Destroy removes
 * the artifact and the cell together.
 */
using UnityEngine;

namespace PhotonLinkLevelEditor.Data
{
    class TileData : MonoBehaviour
    {
        public int row { get; private set; }

        public int col { get; private set; }

        public GameObject tileArtifact { get; private set; }

        public int artifactType { get; private set; }

        public void SetPosition(int r, int c)
        {
            row = r;
            col = c;

            // Column maps to world x and row to world z, one unit per cell, so cell (2,3) sits at
            // (3,0,2).
            transform.position = new Vector3(c, 0, r);
        }

        public void SetArtifact(int type)
        {
            if (tileArtifact != null)
            {
                Destroy(tileArtifact);
                tileArtifact = null;
            }

            tileArtifact = TileArtifact.InstantiateArtifact(type);

            if (tileArtifact != null)
            {
                tileArtifact.transform.parent = transform;
                tileArtifact.transform.localPosition = Vector3.up;
            }

            artifactType = type;
        }

        public void AlternateAction()
        {
            SetArtifact(TileArtifact.GetAlternateId(artifactType));
        }

        public void Destroy()
        {
            if (tileArtifact != null)
            {
                Destroy(tileArtifact);
            }

            tileArtifact = null;

            Destroy(gameObject);
        }
    }
}
