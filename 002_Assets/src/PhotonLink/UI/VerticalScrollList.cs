using System;
using UnityEngine;
using PhotonLink.IO;
using SchellGames.Framework.Utility;

namespace PhotonLink.UI
{

	/// <summary>
	/// Scrollable GUI list that stacks items top to bottom and scrolls by touch drag, with flick
	/// momentum carried on after release.
	/// </summary>
	[Serializable]
	public class VerticalScrollList : GUIScrollableList
	{
		
		public float itemContainerHeight;
		public bool showItemDrawRegion = false;
		public float xDragThreshold = 5.0f;
		
		public override void AddItem( GUIScrollableItem item )
		{
			// Set before the base add so the item is already vertical when the base list stores
			// it.
			item.isVertical = true;
			base.AddItem( item ); 
		}
		
		public override void Update()
		{
			//Handle the autoscrolling
			if ( _isAutoScrolling ) 
			{
				//Simulate decay by starting roll to target position and stopping after a number of frames.
				if ( _isScrolling ) {
					// Eases toward the flick target each frame and stops once within 0.1. If
					// scrolling has already ended, the auto scroll is dropped.
					_scrollPosition = MathHelper.GetSmoothApproach(
						_scrollPosition,
						_targetScrollPosition,
						_AUTO_SCROLL_TIME,
						Time.deltaTime				
					);
					
					if ( Math.Abs( _scrollPosition - _targetScrollPosition ) < 0.1f ) {
						_isAutoScrolling = false;	
					}
				}
				else {
					_isAutoScrolling = false;	
				}
			}
		}
		
		public override void Draw( Rect container, string label, string style )
		{
			GUI.BeginGroup( container, label, style );
			
			//Calculate the container rect without offsets. 
			_groupRect = new Rect( 0, 0, container.width, container.height ); 
			
			//Handle input
			if ( _groupRect.Contains( Event.current.mousePosition ) ) {
				// Total content height, e.g. 10 items of 50 gives 500. Scrolling only starts when
				// this exceeds the view height.
				var containerHeight = _items.Count * itemContainerHeight;
				// Touch movement is halved before use.
				var yPixelMove = InputManager.Instance.TouchDeltaPosition.y * 0.5f;
				var xPixelMove = InputManager.Instance.TouchDeltaPosition.x * 0.5f;
				
				//If the vertical touch distance exceeds the threshold, try to scroll vertically (if vertical scrolling is allowed).
				//This will have priority over the horizontal touch distance. If the horizontal distance is greater than the
				//horizontal threshold, the vertical scrolling will not occur.
				if ( containerHeight > container.height && Math.Abs( yPixelMove ) > _SCROLL_THRESHOLD && Math.Abs( xPixelMove ) < xDragThreshold && InputManager.Instance.ActiveTouchCount > 0 ) {
					_isScrolling           = true;
					_manualScrollComplete = false; 
					_isAutoScrolling      = false;
				
					// Scroll position stays between minus the overflow and 0. For example, 500 of
					// content in a 300 view gives the range -200 to 0.
					var maxScrollToBotOffset = containerHeight - container.height;
					
					_scrollPosition += -yPixelMove;
					_scrollPosition = Mathf.Clamp( 
						_scrollPosition,
						-maxScrollToBotOffset,
						0
					);
					
					//Add flicking velocity to target scroll location.
					//Will not trigger until after the current scroll
					//operation ends (with the finger not moving).
					if ( Math.Abs( yPixelMove ) >= _FLICK_THRESHOLD && !_isAutoScrolling ) {
						// The flick target is the position plus the move times the momentum
						// factor, clamped to the same range.
						_targetScrollPosition = _scrollPosition + ( -yPixelMove * _FLICK_MOMENTUM );
						_targetScrollPosition = Mathf.Clamp( 
							_targetScrollPosition,
							-maxScrollToBotOffset,
							0
						);
						
						_isAutoScrolling = true;
					}					
				}
			}
			
			//Draw each item, adjusting the position based on the scroll amount.
			for ( int i = 0; i < _items.Count; i++ ) {
				// Item i is drawn at the scroll offset plus i item heights, so a negative offset
				// moves items up.
				Rect itemContainer = new Rect( 
					0, 
					_scrollPosition + i * itemContainerHeight, 
					container.width, 
					itemContainerHeight
				);
				if (showItemDrawRegion) {
					GUI.Box(itemContainer, "", "box");
				}
				// Items receive the scrolling flag by reference and may change it.
				_items[ i ].OnDraw( itemContainer, ref _isScrolling );	
			}
			
			//If this scroll was initiated by the user, make sure to turn off
			//the scrolling boolean once it is finished.
			if ( _manualScrollComplete && !_isAutoScrolling ) {
				// Auto scrolling keeps the flag on until Update finishes easing.
				_isScrolling = false;	
			}

			GUI.EndGroup();
		}

	}
}
