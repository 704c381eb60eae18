/*
 * Keeps a global stack of open GUI panels, created on first Instance access. Modal panels sit on
 * top: adding one disables everything below it, and PopModalPanel removes the top entry, then
 * re-enables panels downward until it reaches the next modal one. Update sets mouseOverGUI when a
 * modal panel is open or when the touch point lies inside any panel's container.
 */
using System.Collections.Generic;
using UnityEngine;

using PhotonLink.IO;
using PhotonLink.Panels;

namespace PhotonLink.Panels
{
	public class PanelManager
	{
		private static PanelManager _instance = null;

		private List<GUIPanel> _panels = null;

		public bool modalPanelActive { get; private set; }

		public bool mouseOverGUI { get; private set; }

		private Vector2 _guiTouchPosition = Vector2.zero;

		private PanelManager()
		{
			_panels = new List<GUIPanel>();
		}

		public static PanelManager Instance
		{
			get{
				if(_instance == null)
				{
					_instance = new PanelManager();
				}
				return _instance;
			}
		}

		public void Update()
		{
			_guiTouchPosition.x = InputManager.Instance.TouchPosition.x;
			// Flips y into GUI coordinates so it matches the panel rects.
			_guiTouchPosition.y = Screen.height - InputManager.Instance.TouchPosition.y;

			mouseOverGUI = false;

			if(_panels.Count > 0)
			{
				for(int i = 0; i < _panels.Count; i++)
				{
					if(modalPanelActive || _panels[i].panelContainer.pRect.GetRect().Contains(_guiTouchPosition))
					{
						mouseOverGUI = true;
						break;
					}
					mouseOverGUI = false;
				}
			}
		}

		public void AddPanel(GUIPanel panel)
		{
			if(panel.isModal)
			{
				modalPanelActive = true;
				for(int i =0; i < _panels.Count; i++)
				{
					_panels[i].guiEnabled = false;
				}
				_panels.Add(panel);
			} else {
				if(modalPanelActive)
				{
					//insert element at the point before modal panels and after the last active non-modal panel
					int modalPanelCount = 0;
					for(int i = 0; i < _panels.Count; i++){
						if(_panels[i].isModal){
							modalPanelCount++;
						}
					}
					// A new non-modal panel goes just below the modal block: [A, M1, M2] plus B
					// counts 2 modals, inserts at index 1 and gives [A, B, M1, M2].
					_panels.Insert(_panels.Count - modalPanelCount, panel);
				} else {
					_panels.Add(panel);
				}
			}
		}

		public void PopModalPanel()
		{
			if(_panels.Count > 1)
			{
				// Example [A, B, M1, M2]: the loop meets M1 first, re-enables it and keeps
				// modalPanelActive true, then M2 is removed. A second pop re-enables B and A,
				// clears the flag and removes M1.
				for(int i = _panels.Count - 2; i >= 0; i--)
				{
					if(_panels[i].isModal)
					{
						modalPanelActive = true;
						_panels[i].guiEnabled = true;
						break;
					} else {
						_panels[i].guiEnabled = true;
						modalPanelActive = false;
					}
				}
				_panels.RemoveAt(_panels.Count - 1);
			}
			else if(_panels.Count == 1)
			{
				_panels.RemoveAt(0);
				modalPanelActive = false;
			}
		}

		public void RemovePanel(GUIPanel panel)
		{
			_panels.Remove(panel);
		}

		public void Dispose()
		{
			_panels.Clear();
			// Dropping the instance lets the next Instance call build a fresh, empty manager.
			_instance = null;
		}
	}
}
