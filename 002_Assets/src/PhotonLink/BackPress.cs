/*
 * Runs mOnBackPress once for each frame where Escape goes down; if no handler is set, the key does
 * nothing. Awake stores the most recently woken component in the static instance, so other code
 * can set the handler. The two click methods quit the application or hide the exit panel.
 */
using UnityEngine;

namespace PhotonLink {
    public class BackPress : MonoBehaviour {
        public static BackPress instance;

        public GameObject exitPanel;

        public delegate void OnBackPress();
        public OnBackPress mOnBackPress;

        /// <summary>
        /// A later Awake replaces the stored instance.
        /// </summary>
        void Awake() { instance = this; }
        // Use this for initialization
        void Start() {

        }

        // Update is called once per frame
        void Update() {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (mOnBackPress != null)
                {
                    Debug.Log("OnBackPressCalled");
                    mOnBackPress();
                }
            }
        }

        public void OnOkClick()
        {
            Debug.Log("Exit App");
            Application.Quit();
        }

        public void OnCancelClick()
        {
            exitPanel.SetActive(false);
        }
    }
}
