/*
 * Marks one grid cell with the light modifier a hint expects and recolours itself as the player
 * places pieces there. SetHintData positions the marker over the hinted tile, sets its label and
 * analytics strings, then checks whatever piece is already on the tile. UpdateHintLook compares a
 * placed modifier with the hint by type plus orientation, colour or shift direction, swaps among
 * three materials, and reports the first time the hint becomes satisfied. Each check also feeds
 * analytics: the first logs a hint-accepted event, and later ones log only when the placed piece
 * or its setting changes.
 */
using UnityEngine;
using System;
using PhotonLink.GridItems;
using PhotonLink.Data;
using StemFramework.Analytics;

namespace PhotonLink.UI
{
    [Serializable]
    public class Hint : MonoBehaviour
    {
        private HintData _hintData = null;

        /// <summary>
        /// Set on the first match after SetHintData and reset only there, so later matches do not
        /// report again.
        /// </summary>
        private bool _satisfied = false;

        public Material unoccupiedMat;
        public Material incorrectMat;
        public Material correctMat;

        public TextMesh textMesh;

        //analytics variables
        private string _hintModifierType;
        /// <summary>
        /// The hint fields describe the hint itself. The placed fields describe the last piece
        /// checked and are compared with their previous values to decide whether to log.
        /// </summary>
        private string _hintModifierSetting;
        private string _placedModifierType;
        private string _placedModifierSetting;

        public void SetHintData(HintData data)
        {
            _hintData = data;
            // Reset so that a hint given new data can report its first match again.
            _satisfied = false;



            //position and orient hint correctly
            Vector3 position = GameManager.Instance.levelGrid.GetComponent<LevelGrid>().GetTilePosition(_hintData.rowIndex, _hintData.colIndex);
            // Keeps the tile's x and z but raises the hint by half its rendered height.
            position = new Vector3(position.x, gameObject.GetComponent<Renderer>().bounds.extents.y, position.z);

            gameObject.transform.position = position;
         

            // Only these four modifier types have analytics names; any other type leaves
            // _hintModifierType unchanged.
            switch(_hintData.type)
            {
                case LightModifierType.Reflector:
                    _hintModifierType = "mirror";
                    break;
                case LightModifierType.BeamSplitter:
                    _hintModifierType = "splitter";
                    break;
                case LightModifierType.LightFilter:
                    _hintModifierType = "filter";
                    break;
                case LightModifierType.LightShifter:
                    _hintModifierType = "shifter";
                    break;
            }

            if (_hintData.type == LightModifierType.Reflector || _hintData.type == LightModifierType.BeamSplitter)
            {
                // Orientation counts steps of 90 degrees; for example, value 3 gives a yaw of 270
                // and the setting string "270".
                transform.eulerAngles = new Vector3(0, (int)_hintData.orientation * 90.0f, 0);
                _hintModifierSetting = ((int)_hintData.orientation * 90).ToString();
            }

            // Shifters and filters show a text label instead of being rotated; for reflectors and
            // splitters the TextMesh text is left as it is.
            if (_hintData.type == LightModifierType.LightShifter)
            {
                if (_hintData.shiftDirection == LightShiftDirection.Up)
                {
                    textMesh.text = "^";
                    _hintModifierSetting = "up";
                }
                else
                {
                    textMesh.text = "v";
                    _hintModifierSetting = "down";
                }
            }

            if (_hintData.type == LightModifierType.LightFilter)
            {
                switch(_hintData.color)
                {
                    case PhotonType.Red: 
                        textMesh.text = "R";
                        _hintModifierSetting = "red";
                        break;
                    case PhotonType.Orange: 
                        textMesh.text = "O"; 
                        _hintModifierSetting = "orange";
                        break;
                    case PhotonType.Yellow: 
                        textMesh.text = "Y"; 
                        _hintModifierSetting = "yellow";
                        break;
                    case PhotonType.Green: 
                        textMesh.text = "G";
                        _hintModifierSetting = "green";
                        break;
                    case PhotonType.Blue: 
                        textMesh.text = "B";
                        _hintModifierSetting = "blue";
                        break;
                    case PhotonType.Violet: 
                        textMesh.text = "V"; 
                        _hintModifierSetting = "violet";
                        break;
                }
            }

            // Runs after the setting strings are written so the first analytics event carries
            // them.
            CalulateInitialState();
        }

        private void CalulateInitialState()
        {
            if (_hintData == null)
                return;

            // Reads whatever piece already sits on the hinted tile. An empty tile gives a null
            // modifier and the unoccupied look.
            GameObject gridItem = GameManager.Instance.levelGrid.GetComponent<LevelGrid>().GetTile(_hintData.rowIndex, _hintData.colIndex).GetComponent<GridTile>().GridItem;
            LightModifier currentGridItemModifier = null;

            if (gridItem != null)
            {
                currentGridItemModifier = gridItem.GetComponent<LightModifier>();
            }

            UpdateHintLook(currentGridItemModifier, true);
        }

        /// <summary>
        /// Both coordinate checks compare against _hintData, so they need SetHintData to have run
        /// first.
        /// </summary>
        internal bool CompareModifierCoordinates(LightModifier modifier)
        {
            return modifier.RowIndex == _hintData.rowIndex && modifier.ColIndex == _hintData.colIndex;
        }

        internal bool CompareTileCoordinates(GridTile tile)
        {
            return tile.RowIndex == _hintData.rowIndex && tile.ColIndex == _hintData.colIndex;
        }

        internal bool UpdateHintLook(LightModifier placedModifier, bool firstCheck = false)
        {
            // Keeps the previous placed values, with null turned into an empty string, for
            // comparison after the new values are written.
            string oldPlacedModifierType = (_placedModifierType != null) ? _placedModifierType : "";
            string oldPlacedModifierSetting = (_placedModifierSetting != null) ? _placedModifierSetting : "";

            if (placedModifier == null)
            {
                gameObject.GetComponent<Renderer>().material = unoccupiedMat;
                if (textMesh != null)
                {
                    textMesh.gameObject.SetActive(true);
                }

                _placedModifierType = "none";
                _placedModifierSetting = "none";


                CheckForAnalyticsLog("clear", oldPlacedModifierType, oldPlacedModifierSetting, firstCheck);

                return false;
            }
            else
            {   
                bool match = true;
                // The switch is on the placed piece's own type, so each cast matches its class.
                // Each Compare method also writes _placedModifierSetting for analytics.
                switch(placedModifier.Data.type)
                {
                    case LightModifierType.Reflector:
                        _placedModifierType = "mirror";
                        match = CompareReflectorPlacement(placedModifier as ReflectivePrism);
                        break;
                    case LightModifierType.BeamSplitter:
                        _placedModifierType = "splitter";
                        match = CompareSplitterPlacement(placedModifier as BeamSplitterPrism);
                        break;
                    case LightModifierType.LightFilter:
                        _placedModifierType = "filter";
                        match = CompareFilterPlacement(placedModifier as LightFilter);
                        break;
                    case LightModifierType.LightShifter:
                        _placedModifierType = "shifter";
                        match = CompareShifterPlacement(placedModifier as LightShifter);
                        break;
                }
                // A setting match alone is not enough; the piece type must also equal the hint
                // type. For example, a mirror at the hinted angle on a splitter hint counts as
                // incorrect.
                match = match && placedModifier.Data.type == _hintData.type;

                if (match)
                {
                    gameObject.GetComponent<Renderer>().material = correctMat;
                    if (textMesh != null)
                    {
                        textMesh.gameObject.SetActive(false);
                    }

                    CheckForAnalyticsLog("correct", oldPlacedModifierType, oldPlacedModifierSetting, firstCheck);

                    // Returns true only on the first match. A later incorrect piece does not clear
                    // _satisfied.
                    if (!_satisfied)
                    {
                        _satisfied = true;
                        return true;
                    }

                }
                else
                {
                    gameObject.GetComponent<Renderer>().material = incorrectMat;
                    if (textMesh != null)
                    {
                        textMesh.gameObject.SetActive(true);
                    }

                    CheckForAnalyticsLog("incorrect", oldPlacedModifierType, oldPlacedModifierSetting, firstCheck);
                }

                return false;
            }
        }

        /// <summary>
        /// On the first check it logs a hint-accepted event with BeamBot's hint index, whatever
        /// changed. Otherwise it logs an interaction event only when the placed type or setting
        /// differs from before, so re-placing the same piece at the same setting logs nothing.
        /// </summary>
        private void CheckForAnalyticsLog(string verdict, string oldPlacedModifierType, string oldPlacedModifierSetting, bool firstCheck = false)
        {
            if (firstCheck)
            {
                AnalyticsManager.Instance.LogEvent( Data.AnalyticsEventList.Instance.HintAccepted(BeamBot.Instance.HintIndex, verdict, _hintModifierType, _hintModifierSetting, _placedModifierType, _placedModifierSetting) );
            }
            else if (!_placedModifierType.Equals(oldPlacedModifierType) || !_placedModifierSetting.Equals(oldPlacedModifierSetting))
            {
                AnalyticsManager.Instance.LogEvent(Data.AnalyticsEventList.Instance.HintInteraction(verdict, _hintModifierType, _hintModifierSetting, _placedModifierType, _placedModifierSetting));
            }
        }

        internal bool CompareReflectorPlacement(ReflectivePrism reflector)
        {
            // The setting is recorded before the comparison so analytics see it even on a
            // mismatch.
            _placedModifierSetting = ((int)reflector.Orientation * 90).ToString();

            if (!reflector.Orientation.Equals(_hintData.orientation))
            {
                return false;
            }

            return true;
        }

        internal bool CompareSplitterPlacement(BeamSplitterPrism splitter)
        {
            _placedModifierSetting = ((int)splitter.Orientation * 90).ToString();

            if (!splitter.Orientation.Equals(_hintData.orientation))
            {
                return false;
            }

            return true;
        }

        internal bool CompareFilterPlacement(LightFilter filter)
        {
            // A colour other than the six listed leaves the previous setting string in place.
            switch(filter.ColorType)
            {
                case PhotonType.Red: _placedModifierSetting = "red";
                    break;
                case PhotonType.Orange: _placedModifierSetting = "orange";
                    break;
                case PhotonType.Yellow: _placedModifierSetting = "yellow";
                    break;
                case PhotonType.Green: _placedModifierSetting = "green";
                    break;
                case PhotonType.Blue: _placedModifierSetting = "blue";
                    break;
                case PhotonType.Violet: _placedModifierSetting = "violet";
                    break;
            }

            if (!filter.ColorType.Equals(_hintData.color))
            {
                return false;
            }

            return true;
        }

        internal bool CompareShifterPlacement(LightShifter shifter)
        {
            switch(shifter.ShiftDirection)
            {
                case LightShiftDirection.Up : _placedModifierSetting = "up";
                    break;
                case LightShiftDirection.Down : _placedModifierSetting = "down";
                    break;
            }

            if (!shifter.ShiftDirection.Equals(_hintData.shiftDirection))
            {
                return false;
            }

            return true;
        }
    }
}
