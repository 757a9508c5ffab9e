using System.Collections.Generic;
using UnityEngine;
using Survival.Core;

namespace Survival
{
    /// <summary>
    /// A storage box with one cell per item type, like Inventory, but only as many cells as the
    /// chest screen's 9 slots and without notifications.
    /// </summary>
    public class Chest : MonoBehaviour
    {
        int maxSize = 9;

        public List<InventoryCell> items = new List<InventoryCell>();

        /// <summary>
        /// Returns false only when the type is absent and all cells are taken.
        /// </summary>
        public bool AddItem(ItemType newItemType, int newItemCount)
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].itemType == newItemType)
                {
                    items[i].count = items[i].count + newItemCount;
                    return true;
                }
            }
            if (items.Count < maxSize)
            {
                items.Add(new InventoryCell(newItemType, newItemCount));
                return true;
            }
            return false;
        }

        public int ItemCount(ItemType itemType)
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].itemType == itemType)
                {
                    return items[i].count;
                }
            }
            return 0;
        }

        /// <summary>
        /// Returns true only while units remain; an emptied cell is removed and returns false.
        /// </summary>
        public bool RemoveItem(ItemType itemType, int removeItemCount)
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].itemType == itemType)
                {
                    items[i].count = items[i].count - removeItemCount;
                    if (items[i].count > 0)
                    {
                        return true;
                    }
                    else
                    {
                        items.RemoveAt(i);
                        return false;
                    }
                }
            }
            return false;
        }
    }
}
