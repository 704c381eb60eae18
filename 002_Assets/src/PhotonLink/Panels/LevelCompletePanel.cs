/*
 * End-of-level dialog that draws a title, a dialog box holding the challenge area and a hint, a
 * power box, and a box of three image buttons with text labels. Elements are placed inside their
 * parents' rects: challenge items in dialogBox, challenge icons and ticker in challengeBox, button
 * parts in buttonBox. Each button runs the callback set through its setter, if one is set.
 */
using UnityEngine;
using PhotonLink.Data;
using StemFramework.Analytics;
using StemFramework.UI;

namespace PhotonLink.Panels
{
    public class LevelCompletePanel : GUIPanel
    {
        public GUIItem superTitle;              // GUI item for the level complete title
        public GUIItem dialogBox;               // GUI item for the dialog box

        public GUIItem challengeTitle;            // GUI item for the challenge title
        public GUIItem challengeBox;              // GUI item for the challenge box
        public GUIImage challengeTicker;		  // GUI image for the challenge ticker
        public GUIItem challengeOrange;           // GUI item for the orange challenge icon
        public GUIItem challengeGray;             // GUI item for gray challenge icon
        public GUIItem challengeBlue;		      // GUI item for the blue challenge icon
        public GUIItem challengeCurrentOrange;    // GUI item for the orange current challenge icon
        public GUIItem challengeCurrentBlue;      // GUI item for the blue current challenge icon

        public GUIItem hint;                      // GUI item for the hint label
        public GUIItem powerBox;                  // GUI item for the power box
        public GUIItem buttonBox;                 // GUI item for the button box

        public GUIItem leftButtonText;            // GUI item for the left button text
        public GUIImage leftButton;               // GUI item for the left button
        public GUIItem midButtonText;             // GUI item for the mid button text
        public GUIImage midButton;                // GUI item for the mid button
        public GUIItem rightButtonText;           // GUI item for the right button text
        public GUIImage rightButton;              // GUI item for the right button

        #region Monobehaviour Functions

        /// <summary>
        /// Every positioned element is switched to fixed layout after the base panel; an element
        /// added here also needs a line in EnableFluidGUI.
        /// </summary>
        protected override void DisableFluidGUI()
        {
            base.DisableFluidGUI();

            superTitle.pRect.isFluid = false;
            dialogBox.pRect.isFluid = false;

            challengeTitle.pRect.isFluid = false;
            challengeBox.pRect.isFluid = false;
            challengeTicker.pRect.isFluid = false;
            challengeOrange.pRect.isFluid = false;
            challengeGray.pRect.isFluid = false;
            challengeBlue.pRect.isFluid = false;
            challengeCurrentOrange.pRect.isFluid = false;
            challengeCurrentBlue.pRect.isFluid = false;

            hint.pRect.isFluid = false;
            powerBox.pRect.isFluid = false;
            buttonBox.pRect.isFluid = false;

            leftButtonText.pRect.isFluid = false;
            leftButton.pRect.isFluid = false;
            midButtonText.pRect.isFluid = false;
            midButton.pRect.isFluid = false;
            rightButtonText.pRect.isFluid = false;
            rightButton.pRect.isFluid = false;
        }

        protected override void EnableFluidGUI()
        {
            base.EnableFluidGUI();

            superTitle.pRect.isFluid = true;
            dialogBox.pRect.isFluid = true;

            challengeTitle.pRect.isFluid = true;
            challengeBox.pRect.isFluid = true;
            challengeTicker.pRect.isFluid = true;
            challengeOrange.pRect.isFluid = true;
            challengeGray.pRect.isFluid = true;
            challengeBlue.pRect.isFluid = true;
            challengeCurrentOrange.pRect.isFluid = true;
            challengeCurrentBlue.pRect.isFluid = true;

            hint.pRect.isFluid = true;
            powerBox.pRect.isFluid = true;
            buttonBox.pRect.isFluid = true;

            leftButtonText.pRect.isFluid = true;
            leftButton.pRect.isFluid = true;
            midButtonText.pRect.isFluid = true;
            midButton.pRect.isFluid = true;
            rightButtonText.pRect.isFluid = true;
            rightButton.pRect.isFluid = true;
        }

        #endregion

        #region GUI

        /// <summary>
        /// Children take their parent's pRect instead of panelContainer's, so moving or resizing
        /// dialogBox, challengeBox or buttonBox also moves everything placed inside it.
        /// </summary>
        protected override void OnGUI()
        {
            base.OnGUI();

            GUI.Label(superTitle.pRect.GetRect(panelContainer.pRect), superTitle.label, superTitle.style);
            // The box has empty content; only its style background is drawn.
            GUI.Box(dialogBox.pRect.GetRect(panelContainer.pRect), "", dialogBox.style);

            GUI.Label(challengeTitle.pRect.GetRect(dialogBox.pRect), challengeTitle.label, challengeTitle.style);
            GUI.Box(challengeBox.pRect.GetRect(dialogBox.pRect), "", challengeBox.style);
            // When the array is null, no challenge icons are drawn; each entry uses its own label
            // and style inside challengeBox.
            if (_levelChallengeIcons != null)
            {
                foreach (GUIItem g in _levelChallengeIcons)
                {
                    GUI.Label(g.pRect.GetRect(challengeBox.pRect), g.label, g.style);
                }
            }
            // The ticker is drawn after the icons, so it sits on top of them.
            GUI.DrawTexture(challengeTicker.pRect.GetRect(challengeBox.pRect), challengeTicker.image, challengeTicker.scaleMode);

            GUI.Label(hint.pRect.GetRect(dialogBox.pRect), hint.label, hint.style);
            GUI.Box(powerBox.pRect.GetRect(panelContainer.pRect), "", powerBox.style);
            GUI.Box(buttonBox.pRect.GetRect(panelContainer.pRect), "", buttonBox.style);

            // Each text label is drawn just before its image button, and IMGUI layers the button
            // over any overlap.
            GUI.Label(leftButtonText.pRect.GetRect(buttonBox.pRect), leftButtonText.label, leftButtonText.style);
            if (GUI.Button(leftButton.pRect.GetRect(buttonBox.pRect), leftButton.image, leftButton.style))
            {
                // A press with no callback set is ignored; the same holds for the mid and right
                // buttons.
                if (_leftCallback != null)
                {
                    _leftCallback();
                }
            }

            GUI.Label(midButtonText.pRect.GetRect(buttonBox.pRect), midButtonText.label, midButtonText.style);
            if (GUI.Button(midButton.pRect.GetRect(buttonBox.pRect), midButton.image, midButton.style))
            {
                if (_midCallback != null)
                {
                    _midCallback();
                }
            }

            GUI.Label(rightButtonText.pRect.GetRect(buttonBox.pRect), rightButtonText.label, rightButtonText.style);
            if (GUI.Button(rightButton.pRect.GetRect(buttonBox.pRect), rightButton.image, rightButton.style))
            {
                if (_rightCallback != null)
                {
                    _rightCallback();
                }
            }
        }

        #endregion

        #region Custom Functions

        /// <summary>
        /// Replaces any earlier callback; passing null turns the left button's press into a no-op.
        /// </summary>
        public void SetLeftCallback(OnButtonClickedCallback callback)
        {
            _leftCallback = callback;
        }

        public void SetMidCallback(OnButtonClickedCallback callback)
        {
            _midCallback = callback;
        }

        public void SetRightCallback(OnButtonClickedCallback callback)
        {
            _rightCallback = callback;
        }

        #endregion

        #region Private Variables

        OnButtonClickedCallback _leftCallback = null;
        OnButtonClickedCallback _midCallback = null;
        OnButtonClickedCallback _rightCallback = null;
        /// <summary>
        /// Icons drawn inside challengeBox; while this stays null OnGUI skips them.
        /// </summary>
        GUIItem[] _levelChallengeIcons = null;

        #endregion
    }
}
