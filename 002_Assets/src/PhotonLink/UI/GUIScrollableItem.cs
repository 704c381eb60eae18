/*
 * Abstract base for items in a scrollable GUI list. OnDraw copies the given rect into a protected
 * percent rect that subclasses draw their parts against. Dispose clears the click callback.
 */
using UnityEngine;

namespace PhotonLink.UI
{
    [System.Serializable]
    public abstract class GUIScrollableItem : System.IComparable<GUIScrollableItem>
    {
        [HideInInspector]
        public bool isVertical = false;
        [HideInInspector]
        public bool isEnabled = true;
        [HideInInspector]
        public GUIScrollableList.OnItemClicked clickedCallback = null;
        protected StemFramework.UI.PercentRect _containerPRect = new StemFramework.UI.PercentRect();


        public virtual void OnDraw(Rect container, ref bool isScrolling)
        {
            _containerPRect.x = container.x;
            _containerPRect.y = container.y;
            _containerPRect.width = container.width;
            _containerPRect.height = container.height;
        
            _containerPRect.horizontalAlignment = StemFramework.UI.PercentRect.HorizontalAlignment.Center;
            _containerPRect.verticalAlignment = StemFramework.UI.PercentRect.VerticalAlignment.Middle;

            // Min and max are collapsed onto the container's origin on both axes.
            _containerPRect.minX = _containerPRect.maxX = container.x;
            _containerPRect.minY = _containerPRect.maxY = container.y;
        }

        public virtual int CompareTo(GUIScrollableItem item)
        {
            // All items compare equal unless a subclass overrides this, so sorting gives them no
            // defined order.
            return 0;
        }

        public virtual void Dispose()
        {
            clickedCallback = null;
        }
    }
}
