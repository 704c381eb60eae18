/*
 * Stores the light modifiers placed on a grid as an array of cell entries, rebuilt through a
 * temporary list on each change. SaveGridItem removes any entry for the modifier's cell before
 * adding a new one. Each cell therefore holds at most one saved item.
 */
using System;
using PhotonLink.GridItems;
using System.Collections.Generic;

namespace PhotonLink.Data 
{
    [Serializable]
    public class SavedGridItemData
    {
        /// <summary>
        /// The array starts empty rather than null, so code that copies it into a list works on a
        /// new instance.
        /// </summary>
        public SavedGridItem[] savedGridItems = new SavedGridItem[0];

        internal void SaveGridItem(LightModifier modifier)
        {
            // Removing first makes re-saving a cell replace its entry instead of adding a second
            // one.
            RemoveGridItem(modifier);

            List<SavedGridItem> tempList = new List<SavedGridItem>(savedGridItems);
            SavedGridItem newSaveData = new SavedGridItem();
            newSaveData.itemKey = ItemLookup.GetLightModifierKey(modifier);
            newSaveData.orientation = modifier.Orientation;
            newSaveData.RowIndex = modifier.RowIndex;
            newSaveData.ColIndex = modifier.ColIndex;
            tempList.Add(newSaveData);

            savedGridItems = tempList.ToArray();
        }

        internal void RemoveGridItem(LightModifier modifier)
        {
            List<SavedGridItem> tempList = new List<SavedGridItem>(savedGridItems);
            
            // Only the first entry whose row and column match is removed. With no match, the array
            // is left as it was.
            for (int i = 0; i < tempList.Count; i++) {
                if (tempList[i].RowIndex == modifier.RowIndex
                    && tempList[i].ColIndex == modifier.ColIndex)
                {
                    tempList.RemoveAt(i);
                    savedGridItems = tempList.ToArray();

                    return;
                }       
            }
        }

        internal void ResetGridItems()
        {
            savedGridItems = new SavedGridItem[0];
        }
    }

    [Serializable]
    public class SavedGridItem
    {
        public int itemKey;
        public GridItemOrientation orientation;
        public int RowIndex;
        public int ColIndex;
    }
}
