/*
 * Base for immediate-mode GUI lists of GUIScrollableItem objects, which subclasses scroll and draw
 * through the abstract Update and Draw. It owns the item list and the shared scroll state
 * (_scrollPosition, _targetScrollPosition and the scrolling flags) that subclasses drive each
 * frame. Initialize registers a touch-end handler with InputManager that marks a manual scroll as
 * finished, and Dispose removes that handler after disposing every item. The item-click callback
 * is handed to each item as it is added, so SetItemClickedCallback must come before AddItem.
 */
using UnityEngine;
using System.Collections.Generic;
using SchellGames.Framework.Utility;
using PhotonLink.IO;

namespace PhotonLink.UI
{
	public abstract class GUIScrollableList
	{
		#region Constants
		/// <summary>
		/// Thresholds apply to the per-frame touch delta. A move above _SCROLL_THRESHOLD counts as
		/// a drag, and a move at or above _FLICK_THRESHOLD also starts a flick whose target lies
		/// delta times _FLICK_MOMENTUM away. _AUTO_SCROLL_TIME is the smoothing time of that
		/// auto-scroll.
		/// </summary>
		protected const float _SCROLL_THRESHOLD = 5.0f;
		protected const float _FLICK_THRESHOLD = 15.0f;
		protected const float _FLICK_MOMENTUM = 10.0f;
		protected const float _AUTO_SCROLL_TIME = 0.65f;
		#endregion

        #region Delegates
        public delegate void OnItemClicked(GUIScrollableItem item);
        #endregion

		#region Instance Variables
        public StemFramework.UI.GUIItem scrollContainer;

		protected List<GUIScrollableItem> _items = null;
		protected Rect _groupRect;

       		
		protected bool _isScrolling = false;
		protected bool _isAutoScrolling = false;
		protected float _targetScrollPosition = 0.0f;

		/// <summary>
		/// Cleared when a drag starts and set again only by OnTouchEndHandler. While it is false, a
		/// subclass keeps _isScrolling true between frames.
		/// </summary>
		protected bool _manualScrollComplete = true;
		protected float _scrollPosition = 0.0f;

		// Callbacks
		private OnItemClicked _itemClickedCallback = null;
		#endregion

		#region Constructor
		public GUIScrollableList()
		{
			_items = new List<GUIScrollableItem>();
		}
		#endregion
		
		#region Public Methods
		public abstract void Update();

		public abstract void Draw(Rect container, string label, string style);

		public void Initialize()
		{
			// Add a touch end to the input manager
			InputManager.Instance.SetTouchEndHandler(new InputManager.TouchHandler(OnTouchEndHandler));
		}

		public void ResetScrollPosition()
		{
			_scrollPosition = 0.0f;
		}

		public void UpdateItemEnabledStatus(bool status)
		{
            for (int i = 0; i < _items.Count; i++)
            {
				_items[i].isEnabled = status;
			}
		}
		#endregion
				
		#region Event Handlers
		protected void OnTouchEndHandler(Vector3 position)
		{
			_manualScrollComplete = true;	
		}
		#endregion
	
		#region Callback Handlers
		public void SetItemClickedCallback(OnItemClicked callback)
		{
			_itemClickedCallback = callback;
		}
		#endregion

		#region List Management
		public virtual void AddItem( GUIScrollableItem item )
		{
			// The callback is copied at add time, so items added before SetItemClickedCallback
			// keep the earlier value.
			item.clickedCallback = _itemClickedCallback;
			_items.Add( item );
		}		

		public void RemoveItem( GUIScrollableItem item )
		{
			item.clickedCallback = null;
			_items.Remove( item );
		}

		public void RemoveItem( int itemIndex )
		{
			_items.RemoveAt( itemIndex );
		}

		public void RemoveAll()
		{
			_items.Clear();
		}

		public void Sort()
		{
			_items.Sort();
		}
		#endregion	
	
		#region Clean Up
		public virtual void Dispose()
		{
			for( int x = 0; x < _items.Count; x++ )
			{
				_items[x].Dispose();
				_items[x] = null;
			}
			
			_items.Clear();
			// The list is null afterwards, so no other member may be called on this instance after
			// Dispose.
			_items = null;
			
			InputManager.Instance.RemoveTouchEndHandler(new InputManager.TouchHandler(OnTouchEndHandler));
		}
		#endregion
	}
}
