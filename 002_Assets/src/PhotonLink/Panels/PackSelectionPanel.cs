using UnityEngine;
using System.Collections;

using StemFramework;
using StemFramework.UI;

using PhotonLink.Data;

namespace PhotonLink.Panels
{
	class PackSelectionPanel : GUIPanel
	{
		//PUBLIC VARIABLES
		public GUIImage backButton;

		//PRIVATE VARIABLES
		private OnButtonClickedCallback _backCallback = null;

		//FUNCTIONS
		protected override void DisableFluidGUI()
		{
			base.DisableFluidGUI();
			// The back button follows the panel's fluid setting.
			backButton.pRect.isFluid = false;
		}

		protected override void EnableFluidGUI()
		{
			base.EnableFluidGUI();
			backButton.pRect.isFluid = true;
		}
		
		protected override void OnEnable()
		{
			StartCoroutine(WaitSomeTime());
		}

		//This is a hack to prevent the Back Callback from being called shortly after this dialog is shown due to a long press on the in-game menu button or back button
		private IEnumerator WaitSomeTime()
		{
			// If the panel is disabled within the half second, Unity stops this coroutine and the
			// handler stays null.
			BackPress.instance.mOnBackPress = null;
			yield return new WaitForSeconds(0.5f);
			BackPress.instance.mOnBackPress = OnBackPress;
		}

		protected override void OnGUI()
		{
			base.OnGUI();

			if(GUI.Button(backButton.pRect.GetRect(panelContainer.pRect), backButton.image, backButton.style))
				OnBackCalled();
		}

		private void OnBackCalled()
		{
			if(_backCallback != null)
				_backCallback();
		}

		private void OnBackPress()
		{
			OnBackCalled();
		}

		public void SetBackCallback(OnButtonClickedCallback callback)
		{
			_backCallback = callback;
		}

		/// <summary>
		/// position must be in GUI coordinates (top-left origin), matching the rect used to draw
		/// the back button.
		/// </summary>
		public bool IsTouchOnInteractableGUI(Vector3 position)
		{
			if(enableOutsidePanelClickedCallback) return true;
			if(backButton.pRect.GetRect(panelContainer.pRect).Contains(position)) return true;
			return false;
		}
	}
}
