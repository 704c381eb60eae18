/*
 * Describes a rectangle as percentages of a container and resolves it into a pixel Rect. GetRect
 * sizes it as a percentage of the container clamped to min/max size, then places it by alignment,
 * with Free alignment using xPercent/yPercent kept inside the container. Fluid rects then clamp
 * their position to the min/max bounds. Resolved values are written back into x, y, width and
 * height and into one Rect that is returned. Constructors build it from pixel values, an existing
 * Rect, a Rect inside a parent, or another PercentRect.
 */
using UnityEngine;
using System;

namespace StemFramework.UI
{
	[Serializable]
	public class PercentRect
	{		
		/// <summary>
		/// Shown as a 0 to 100 slider in the inspector.
		/// </summary>
		[Range(0, 100)]
		public float xPercent;
		[Range(0, 100)]
		public float yPercent;
		[Range(0, 100)]
		public float wPercent;
		[Range(0, 100)]
		public float hPercent;
		
		public HorizontalAlignment horizontalAlignment;
		public VerticalAlignment verticalAlignment;
		public AspectRatio aspectRatio;
		
		Rect _rect;
		
		public float minX = 0; public float maxX = 999999;
		public float minY = 0; public float maxY = 999999;
		public float minW = 0; public float maxW = 999999;
		public float minH = 0; public float maxH = 999999;
		
		public float x{get; set;}
		public float y{get; set;}
		public float width{get; set;}
		public float height{get; set;}
		/// <summary>
		/// When not dirty and fluid, GetRect returns the Rect from its previous call; when fluid,
		/// positions are also clamped to minX..maxX and minY..maxY.
		/// </summary>
		public bool isDirty {set; get;}
		public bool isFluid {set; get;}
		
		//initialize
		public PercentRect()
		{
			isFluid = true;
			isDirty = true;
		}
		
		public enum HorizontalAlignment {Left, Center, Right, Free}
		public enum VerticalAlignment {Top, Middle, Bottom, Free}
		public enum AspectRatio {Free, SquareWidth, SquareHeight}
		
		public PercentRect(float x, float y, float width, float height, float xPercent = 100, float yPercent = 100, float wPercent = 100, float hPercent = 100) 				
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
			this.xPercent = xPercent;
			this.yPercent = yPercent;
			this.wPercent = wPercent;
			this.hPercent = hPercent;
			_rect = new Rect();
			isFluid = true;
			isDirty = true;
		}
		
		public PercentRect(Rect rect)
		{
			x = rect.x;
			y = rect.y;
			width = rect.width;
			height = rect.height;
			xPercent = 100;
			yPercent = 100;
			wPercent = 100;
			hPercent = 100;
			_rect = new Rect();
			isFluid = true;
			isDirty = true;
		}
		
		public PercentRect(Rect rect, Rect parentRect) 				
		{
			x = rect.x;
			y = rect.y;
			width = rect.width;
			height = rect.height;
			// Percentages are relative to the parent's origin and size, e.g. x 110 in a parent at
			// x 10 with width 400 gives 25; a zero-sized parent gives infinite or NaN percentages.
			xPercent = ((rect.x - parentRect.x)/parentRect.width)*100;
			yPercent = ((rect.y - parentRect.y)/parentRect.height)*100;
			wPercent = (rect.width/parentRect.width)*100;
			hPercent = (rect.height/parentRect.height)*100;
			_rect = new Rect();
			isFluid = true;
			isDirty = true;
		}
		
		public PercentRect(PercentRect pRect)
		{
			x = pRect.x;
			y = pRect.y;
			width = pRect.width;
			height = pRect.height;
			xPercent = pRect.xPercent;
			yPercent = pRect.yPercent;
			wPercent = pRect.wPercent;
			hPercent = pRect.hPercent;
			isFluid = pRect.isFluid;
			horizontalAlignment = pRect.horizontalAlignment;
			verticalAlignment = pRect.verticalAlignment;
			aspectRatio = pRect.aspectRatio;
			minX = pRect.minX; maxX = pRect.maxX;
			minY = pRect.minY; maxY = pRect.maxY;
			minW = pRect.minW; maxW = pRect.maxW;
			minH = pRect.minH; maxH = pRect.maxH;
			_rect = new Rect();
			isDirty = true;
		}
		
		public Rect GetRect()
		{
			// Returns the stored pixel values as they are, with no container or percentages
			// involved.
			_rect.x = this.x;
			_rect.y = this.y;
			_rect.width = this.width;
			_rect.height = this.height;
			return _rect;
		}
		
		public Rect GetRect(PercentRect container)
		{
			// Skips recomputing and returns the Rect from the previous call.
			if(!isDirty && isFluid)
				return _rect;
			
			// Size comes first because the alignment steps use it, e.g. wPercent 25 of a 1920 wide
			// container gives 480, then the clamp to minW..maxW.
			width = wPercent/100f * container.width;
			height = hPercent/100f * container.height;
			width = Mathf.Clamp(width, minW, maxW);
			height = Mathf.Clamp(height, minH, maxH);
			
			switch(verticalAlignment)
			{
				case VerticalAlignment.Top:
					y = container.y;
					break;
				case VerticalAlignment.Middle:
					// Centres the rect, e.g. container height 1080 and height 108 give y = 540 −
					// 54 = 486.
					y = container.y + (container.height*0.5f) - (height*0.5f);
					break;
				case VerticalAlignment.Bottom:
					y = container.y + (container.height - height);
					break;
				case VerticalAlignment.Free:
					// The lower bound keeps the top edge inside the container and the upper bound
					// keeps the bottom edge in, e.g. xPercent 90 of 1920 is 1728, pulled back to
					// 1920 − 480 = 1440.
					y = Mathf.Clamp(container.y + (yPercent/100f)*container.height, container.y, container.y + container.height - height);
					break;
			}
			
			switch(horizontalAlignment)
			{
				case HorizontalAlignment.Left:
					x = container.x;
					break;
				case HorizontalAlignment.Center:
					x = container.x + (container.width*0.5f) - (width*0.5f);
					break;
				case HorizontalAlignment.Right:
					x = container.x + container.width - width;
					break;
				case HorizontalAlignment.Free:
					x = Mathf.Clamp(container.x + (xPercent/100f)*container.width, container.x, container.x + container.width - width);
					break;
			}
			
			if(isFluid)
			{
				x = Mathf.Clamp(x, minX, maxX);
				y = Mathf.Clamp(y, minY, maxY);
			}
			
			_rect.x = x;
			_rect.y = y;
			
			switch(aspectRatio)
			{
				// The returned Rect is squared from one side while the width and height properties
				// keep both computed values.
				case AspectRatio.SquareWidth:
					_rect.width = width;
					_rect.height = width;
					break;
				case AspectRatio.SquareHeight:
					_rect.width = height;
					_rect.height = height;
					break;
				case AspectRatio.Free:
					_rect.width = width;
					_rect.height = height;
					break;
			}
			
			isDirty = true;
			
			return _rect;
		}
		
		public Rect GetRect(Rect container)
		{
			if(!isDirty && isFluid)
				return _rect;
			
			// Same steps as the PercentRect overload, except this one has no aspectRatio step and
			// returns width and height as computed.
			width = wPercent/100f * container.width;
			height = hPercent/100f * container.height;
			width = Mathf.Clamp(width, minW, maxW);
			height = Mathf.Clamp(height, minH, maxH);
			
			switch(verticalAlignment)
			{
				case VerticalAlignment.Top:
					y = container.y;
					break;
				case VerticalAlignment.Middle:
					y = container.y + (container.height*0.5f) - (height*0.5f);
					break;
				case VerticalAlignment.Bottom:
					y = container.y + (container.height - height);
					break;
				case VerticalAlignment.Free:
					y = Mathf.Clamp(container.y + (yPercent/100f)*container.height, container.y, container.y + container.height - height);
					break;
			}
			
			switch(horizontalAlignment)
			{
				case HorizontalAlignment.Left:
					x = container.x;
					break;
				case HorizontalAlignment.Center:
					x = container.x + (container.width*0.5f) - (width*0.5f);
					break;
				case HorizontalAlignment.Right:
					x = container.x + container.width - width;
					break;
				case HorizontalAlignment.Free:
					x = Mathf.Clamp(container.x + (xPercent/100f)*container.width, container.x, container.x + container.width - width);
					break;
			}
			
			if(isFluid)
			{
				x = Mathf.Clamp(x, minX, maxX);
				y = Mathf.Clamp(y, minY, maxY);
			}
			
			_rect.x = x;
			_rect.y = y;
			_rect.width = width;
			_rect.height = height;
			
			isDirty = true;
			
			return _rect;
		}
		
		//cloning
		public PercentRect Clone()
		{
			// The copy constructor copies every setting; isDirty is then copied from this rect
			// instead of being left true.
			PercentRect clone = new PercentRect(this);
			clone.horizontalAlignment = horizontalAlignment;
			clone.verticalAlignment = verticalAlignment;
			clone.isFluid = isFluid;
			clone.isDirty = isDirty;
			return clone;
		}
	}
}
