/*
 * Draws one achievement row of a scrollable list with immediate-mode GUI. The base OnDraw fills
 * the shared container rect, and each child rect is marked dirty and, in vertical lists, pinned to
 * the container's top before drawing. A locked achievement is drawn disabled and without its icon.
 * The reward text is the configured label followed by the reward amount.
 */
using UnityEngine;

using StemFramework.UI;
using PlanetPlannersEmbeddedGameBridge.EmbeddedGame;

namespace PhotonLink.UI
{
    [System.Serializable]
    public class AchievementItem : GUIScrollableItem
    {
        public GUIItem itemContainer;
        public GUIItem title;
        public GUIItem description;
        public GUIImage icon;
        public GUIImage researchTokenIcon;
        public GUIItem researchTokenReward;

        public AchievementData data { get; private set; }

        public AchievementItem(AchievementData data)
        {
            this.data = data;
        }

        public override void OnDraw(Rect container, ref bool isScrolling)
        {
            base.OnDraw(container, ref isScrolling);

            // Every child rect is flagged each draw, because the base OnDraw rewrites the
            // container rect every call.
            itemContainer.pRect.isDirty = true;
            title.pRect.isDirty = true;
            description.pRect.isDirty = true;
            icon.pRect.isDirty = true;
            researchTokenIcon.pRect.isDirty = true;
            researchTokenReward.pRect.isDirty = true;

            GUI.enabled = isEnabled;
            if (isVertical)
            {
                this.itemContainer.pRect.minY = _containerPRect.minY;
                this.title.pRect.minY = _containerPRect.minY;
                this.description.pRect.minY = _containerPRect.minY;
                this.icon.pRect.minY = _containerPRect.minY;
                this.researchTokenIcon.pRect.minY = _containerPRect.minY;
                this.researchTokenReward.pRect.minY = _containerPRect.minY;
            }

            // GUI.enabled now holds both the unlock state and the item's enabled flag, and the
            // icon check below reuses it.
            GUI.enabled = data.unlocked && isEnabled;
            GUI.Box(itemContainer.pRect.GetRect(_containerPRect), itemContainer.label, itemContainer.style);
            GUI.Label(title.pRect.GetRect(_containerPRect), data.title, title.style);
            GUI.Label(description.pRect.GetRect(_containerPRect), data.description, description.style);

            if (GUI.enabled)
            {
                GUI.Box(icon.pRect.GetRect(_containerPRect), icon.image, icon.style);
            }
            GUI.Box(researchTokenIcon.pRect.GetRect(_containerPRect), researchTokenIcon.image, researchTokenIcon.style);
            GUI.Label(researchTokenReward.pRect.GetRect(_containerPRect), researchTokenReward.label + data.researchTokenReward, researchTokenReward.style);
            // Restores GUI.enabled so that later GUI controls are not drawn disabled.
            GUI.enabled = true;
        }

        public override void Dispose()
        {
            base.Dispose();

            // Drops all references; data can only be cleared here because its setter is private.
            itemContainer = null;
            title = null;
            description = null;
            icon = null;
            researchTokenIcon = null;
            researchTokenReward = null;
            data = null;
        }
    }
}
