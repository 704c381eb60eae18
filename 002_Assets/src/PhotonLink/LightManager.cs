/*
 * Builds and keeps a tree of light paths for a level. Each light source becomes a root step, and
 * each step grows by asking its grid item which directions and colour the light leaves in, then
 * walking tiles in a straight line until the grid edge or an occupied tile. Call SetLevelGrid
 * first, then SetupLevelLightSources, and only then RepathFromCoords or ShowCurrentPaths.
 * _touchedGridItems and _activatedSwitches are rebuilt on every setup or repath: the first tells
 * items whether light already reached them, and the second collects ids of switches that emitted
 * light.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using PhotonLink.GridItems;
using PhotonLink.Data;

namespace PhotonLink
{
    // Class that handles all light mechanics, this includes representing projected light paths, handling light redirection elements, and activating light receptors
    public class LightManager
    {
        internal void SetLevelGrid(LevelGrid lg)
        {
            _levelGrid = lg;
        }

        public void SetupLevelLightSources()
        {
            // find light sources
            List<GameObject> lightSources = _levelGrid.GetLightSources();
            // convert each one into a light path step
            List<PhotonLink.GridItems.LightSource> lightSourceScripts = new List<GridItems.LightSource>();
            foreach (GameObject lightsrc in lightSources)
            {
                lightSourceScripts.Add(lightsrc.GetComponent<GridItems.LightSource>());
            }

            // Replaces any earlier tree. Roots have no traversed tiles, so TraceToTile never
            // matches a root and never reads a root's null prevStep.
            _lightPathRoots = new List<LightPathStep>();
            LightPathStep nextTravLightPathRoot;
            // create initial nodes
            foreach (PhotonLink.GridItems.LightSource ls in lightSourceScripts)
            {
                nextTravLightPathRoot = new LightPathStep();
                nextTravLightPathRoot.gridItem = ls;
                nextTravLightPathRoot.prevStep = null;
                nextTravLightPathRoot.nextSteps = new List<LightPathStep>();
                nextTravLightPathRoot.totalDistanceTravelled = 0;
                nextTravLightPathRoot.traversedTiles = new List<GridTile>();
                nextTravLightPathRoot.inputDirection = LightPathDirection.None;
                nextTravLightPathRoot.color = PhotonType.White;
                nextTravLightPathRoot.rowIndex = ls.RowIndex;
                nextTravLightPathRoot.colIndex = ls.ColIndex;
                _lightPathRoots.Add(nextTravLightPathRoot);
            }
            // convert these into paths
            List<LightPathStep> curPathNodes = new List<LightPathStep>(_lightPathRoots);
            _touchedGridItems.Clear();
            _activatedSwitches.Clear();
            AssembleProjectedLightPaths(curPathNodes);
        }

        //Re-pathfind all light path nodes from a point given by the user, used when a mirror/lens/light-receiver is moved.
        public void RepathFromCoords(int row, int col)
        {
            GameObject tileAtCoords = _levelGrid.GetTile(row, col);
            // Only affected branches are rebuilt: TraceToTile re-marks items and switches on the
            // untouched part of the tree, since both lists were just cleared, and collects the
            // steps to re-expand.
            List<LightPathStep> endNodes = new List<LightPathStep>();
            _touchedGridItems.Clear();
            _activatedSwitches.Clear();

            foreach (LightPathStep pathRoot in _lightPathRoots)
            {
                TraceToTile(endNodes, tileAtCoords.GetComponent<GridTile>(), pathRoot);
            }
            AssembleProjectedLightPaths(endNodes);
        }

        public void ShowCurrentPaths()
        {
            foreach (LightPathStep pathRoot in _lightPathRoots)
            {
                ShowStepDebug(pathRoot);
            }
        }

        // Assemble each node path through iteration.
        void AssembleProjectedLightPaths(List<LightPathStep> currentPathNodes)
        {
            // prioritize direction elements that allow us to assemble the tree in a semi-breadth-first order, so we can establish activated receivers.
            int curBestIndex = 0;
            // Each pass expands the open step with the smallest totalDistanceTravelled, taking the
            // earliest on ties because the comparison is strict; open distances [3, 1, 1] pick
            // index 1. An item reached by a shorter path is therefore expanded, and marked
            // touched, before a longer path reaches it.
            while (currentPathNodes.Count > 0)
            {
                int fCost = currentPathNodes[0].totalDistanceTravelled;
                curBestIndex = 0;
                for (int curNode = 0; curNode < currentPathNodes.Count; curNode++)
                {
                    if (currentPathNodes[curNode].totalDistanceTravelled < fCost)
                    {
                        fCost = currentPathNodes[curNode].totalDistanceTravelled;
                        curBestIndex = curNode;
                    }
                }
                ProgressToNextPathStep(currentPathNodes[curBestIndex]);
                LightPathStep curPathStep = currentPathNodes[curBestIndex];
                currentPathNodes.RemoveAt(curBestIndex);
                // progress curPath and add its next values to the currentPathNodes
                foreach (LightPathStep nextStep in curPathStep.nextSteps)
                {
                    // Steps that stopped on a tile with no grid item stay in the tree as ends but
                    // are not expanded, because ProgressToNextPathStep reads gridItem.
                    if (nextStep.gridItem != null)
                    {
                        currentPathNodes.Add(nextStep);
                    }
                }
            }
        }

        /// <summary>
        /// Replaces curStep.nextSteps with one new step per non-None output direction, and every
        /// output gets the single colour the item returns. The item is told whether light already
        /// touched an item at its grid position.
        /// </summary>
        void ProgressToNextPathStep(LightPathStep curStep)
        {
            LightPathDirection[] outputDirections;
            PhotonType color;
            bool used = GridItemInUse(curStep.gridItem);
            curStep.gridItem.GetOutputInformation(used, curStep.inputDirection, curStep.color, out outputDirections, out color);

            List<LightPathStep> nextSteps = new List<LightPathStep>();
            foreach (LightPathDirection a in outputDirections)
            {
                // don't create a path if no move is made.
                if (a != LightPathDirection.None)
                {
                    LightPathStep step = new LightPathStep();
                    bool end = false;
                    GridTile finalTile = null;
                    int rowIndex = curStep.gridItem.RowIndex;
                    int colIndex = curStep.gridItem.ColIndex;
                    int tilesMoved = 0;
                    List<GridTile> traversedTiles = new List<GridTile>();

                    // progress along the path until we reach a gridItem that is not null.
                    while (!end)
                    {
                        // tilesMoved counts tiles entered, and hitting the edge undoes the last
                        // increment. For example, an item at column 2 emitting East on a 5-column
                        // row of vacant tiles enters columns 3 and 4, then gets null for column 5,
                        // so tilesMoved is 2 and finalTile is at column 4.
                        GridTile nextTile = NextTile(rowIndex, colIndex, a);
                        tilesMoved++;
                        if (nextTile != null)
                        {
                            traversedTiles.Add(nextTile);
                        }

                        if (nextTile == null)
                        {
                            tilesMoved--;
                            break;
                        }
                        rowIndex = nextTile.RowIndex;
                        colIndex = nextTile.ColIndex;
                        finalTile = nextTile;
                        // if tile is not vacant, we end the path.
                        if (!nextTile.Vacant)
                        {
                            break;
                        }
                    }

                    // tilesMoved is zero only when the first tile is off the grid, that is, an
                    // edge item facing outward, and then no step is made. Otherwise finalTile is
                    // set, and gridItem stays null when that tile holds no GridItem object.
                    if (tilesMoved > 0)
                    {
                        step.gridItem = finalTile.GridItem == null ? null : finalTile.GridItem.GetComponent<GridItem>();
                        step.prevStep = curStep;
                        step.nextSteps = new List<LightPathStep>();
                        step.totalDistanceTravelled = curStep.totalDistanceTravelled + tilesMoved;
                        step.traversedTiles = traversedTiles;
                        step.inputDirection = a;
                        step.color = color;
                        step.rowIndex = rowIndex;
                        step.colIndex = colIndex;

                        nextSteps.Add(step);
                        // The item is added once per emitted direction, so an item emitting in
                        // several directions appears more than once. GridItemInUse only checks
                        // whether it is present.
                        _touchedGridItems.Add(curStep.gridItem);

                    }
                }
            }
            curStep.nextSteps = nextSteps;
            if (curStep.nextSteps.Count > 0 && curStep.gridItem is GridItems.LightSwitch)
            {
                _activatedSwitches.Add(((LightSwitch)curStep.gridItem).id);
            }
        }

        /// <summary>
        /// Row grows northward and column grows eastward, and None leaves the coordinates
        /// unchanged. A null result outside the grid ends the straight-line walk in
        /// ProgressToNextPathStep.
        /// </summary>
        GridTile NextTile(int row, int col, LightPathDirection dir)
        {
            switch (dir)
            {
                case (LightPathDirection.North): row++; break;
                case (LightPathDirection.East): col++; break;
                case (LightPathDirection.South): row--; break;
                case (LightPathDirection.West): col--; break;
            }
            if (row < 0 || row >= _levelGrid.RowCount) return null;
            if (col < 0 || col >= _levelGrid.ColCount) return null;
            return _levelGrid.GetTile(row, col).GetComponent<GridTile>();
        }
        // recursive function that travels from the current path node, called on each initial step, collects the steps from which the path must be rebuilt
        void TraceToTile(List<LightPathStep> endSteps, GridTile tile, LightPathStep step)
        {
            // A step whose traversed tiles, end tile included, contain the changed position is
            // re-emitted from its parent. The parent goes to endSteps and its subtree is skipped,
            // because ProgressToNextPathStep will replace the parent's nextSteps and add the
            // parent's touched entry again.
            foreach (GridTile tTile in step.traversedTiles)
            {
                if (tTile.RowIndex == tile.RowIndex && tTile.ColIndex == tile.ColIndex)
                {
                    _touchedGridItems.Remove(step.prevStep.gridItem);
                    endSteps.Add(step.prevStep);
                    return;
                }
            }
            // A leaf holding an item emitted nothing last time, and it is re-expanded because its
            // output depends on the rebuilt touched state. Leaves that ended on an empty tile are
            // dropped.
            if (step.nextSteps.Count == 0)
            {
                if (step.gridItem != null)
                {
                    endSteps.Add(step);
                    return;
                }
            }
            else
            {
                // RepathFromCoords cleared both lists, so on unaffected branches the touched items
                // and activated switches are restored here.
                if (step.gridItem != null)
                {
                    _touchedGridItems.Add(step.gridItem);
                    if (step.nextSteps.Count > 0 && step.gridItem is GridItems.LightSwitch)
                    {
                        _activatedSwitches.Add(((LightSwitch)step.gridItem).id);
                    }
                }
                foreach (LightPathStep nextStep in step.nextSteps)
                {
                    TraceToTile(endSteps, tile, nextStep);
                }
            }
        }

        bool GridItemInUse(GridItem item)
        {
            // Matches by grid position rather than by reference, skips null entries, and returns
            // true at the first match.
            int uses = 0;
            foreach (GridItem o in _touchedGridItems)
            {
                if (o == null || item == null) continue;
                if (item.RowIndex == o.RowIndex && item.ColIndex == o.ColIndex)
                {
                    uses++;
                    if (uses > 0) return true;
                }
            }
            return false;
        }
        void ShowStepDebug(LightPathStep step)
        {
            // Creates one empty marker GameObject for each step at its end tile. Nothing here
            // destroys them, so each ShowCurrentPaths call adds another full set.
            GameObject debugMarker = new GameObject();
            debugMarker.name = "PATH STEP MARKER";
            debugMarker.transform.position = _levelGrid.GetTilePosition(step.rowIndex, step.colIndex);
            foreach (LightPathStep nextStep in step.nextSteps)
            {
                ShowStepDebug(nextStep);
            }
        }

        /// <summary>
        /// One straight segment of light ending at rowIndex and colIndex. gridItem is the item on
        /// that end tile, or null, and for a root it is the light source itself.
        /// totalDistanceTravelled is the tile count from the root.
        /// </summary>
        private class LightPathStep
        {
            public GridItems.GridItem gridItem;
            public LightPathStep prevStep;
            public List<LightPathStep> nextSteps;
            public int totalDistanceTravelled;
            public List<GridTile> traversedTiles;
            public LightPathDirection inputDirection;
            public PhotonType color;
            public int rowIndex;
            public int colIndex;
        }

        LevelGrid _levelGrid = null;
        /// <summary>
        /// Null until SetupLevelLightSources runs, and both RepathFromCoords and ShowCurrentPaths
        /// iterate it.
        /// </summary>
        List<LightPathStep> _lightPathRoots = null;
        List<GridItem> _touchedGridItems = new List<GridItem>();
        List<int> _activatedSwitches = new List<int>();
    }
}
