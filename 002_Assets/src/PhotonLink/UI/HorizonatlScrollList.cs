/*
 * Lays items out side by side in a horizontal immediate-mode list. Draw places each item in a
 * fixed-width slot offset by _scrollPosition and turns touch drags inside the container into
 * scrolling, while Update eases toward a flick target. Scroll state comes from GUIScrollableList,
 * whose registered touch-end handler ends a manual scroll.
 */
using UnityEngine;
using System;
using SchellGames.Framework.Utility;

namespace PhotonLink.UI
{
	[Serializable]
    public class HorizonatlScrollList : GUIScrollableList
    {
		#region Instance Variables
		public float itemContainerWidth;

        public bool showItemDrawRegion;
        #endregion

		#region Public Methods
		public override void AddItem( GUIScrollableItem item )
		{
			item.isVertical = false;
			base.AddItem( item );
		}

		public override void Update()
		{
			if(_isAutoScrolling)
			{
				// Eases toward the flick target each frame and stops auto-scrolling once within
				// 0.1 of it.
				_scrollPosition = SchellGames.Framework.Utility.MathHelper.GetSmoothApproach(_scrollPosition, _targetScrollPosition, _AUTO_SCROLL_TIME, Time.deltaTime);
				
				if(Math.Abs(_scrollPosition - _targetScrollPosition) < 0.1f)
				{
					_isAutoScrolling = false;
				}
			}
			
		}
		
		public override void Draw(Rect container, string label, string style)
        {
            GUI.BeginGroup(container, label, style);
            // Inside BeginGroup, coordinates are relative to the group, so the hit test uses a
            // rect at the origin.
            _groupRect = new Rect(0, 0, container.width, container.height);
            
            if (_groupRect.Contains(Event.current.mousePosition))
            {      
                float totalListWidth = _items.Count*itemContainerWidth;
                // Handle Horizontal Scrolling
                float scrollDelta = PhotonLink.IO.InputManager.Instance.TouchDeltaPosition.x;
                // Scrolls only when the content is wider than the container, the drag moves more
                // than the threshold, and a touch is active.
                if (totalListWidth > container.width && Math.Abs(scrollDelta) > _SCROLL_THRESHOLD && PhotonLink.IO.InputManager.Instance.ActiveTouchCount > 0)
                {
                    _isScrolling = true;
                    _manualScrollComplete = false;
                    _isAutoScrolling = false;
					
                    //Constrained scrolling
                    float maxScrollableAmount = totalListWidth - container.width;
                    _scrollPosition += scrollDelta;
                    // Position stays between -(total - width) and 0. For example, 5 items of width
                    // 100 in a 300-wide container scroll between -200 and 0.
                    _scrollPosition = Mathf.Clamp(_scrollPosition, -maxScrollableAmount, 0);
					
					// Flick Behavior
	                if(Math.Abs(scrollDelta) >= _FLICK_THRESHOLD && !_isAutoScrolling)
	                {
	                    // For example, a delta of 20, which is over the flick threshold, aims 200
	                    // further along, clamped to the same range.
	                    _targetScrollPosition = _scrollPosition + (scrollDelta*_FLICK_MOMENTUM);
	                    _targetScrollPosition = Mathf.Clamp(_targetScrollPosition, -maxScrollableAmount, 0);
	                    _isAutoScrolling = true;
	                }	
                }
                else
                {
                    _isScrolling = false;
                }      
            }
                       
            for (int i = 0; i < _items.Count; i++)
            {
                Rect scrollItemRect = new Rect(_scrollPosition + (i*itemContainerWidth), 0, itemContainerWidth, container.height);
                if(showItemDrawRegion)
                {
				    GUI.Box(scrollItemRect, "", "box");
                }
                // Items receive _isScrolling by reference, so each one can read and change it
                // while drawing.
                _items[i].OnDraw(scrollItemRect, ref _isScrolling);
            }
            
            // Scrolling stays flagged until the touch ends and any flick has finished.
            if(_manualScrollComplete && !_isAutoScrolling)
            {
                _isScrolling = false;
            }
            
            GUI.EndGroup();           
        }
		#endregion
    }
}
