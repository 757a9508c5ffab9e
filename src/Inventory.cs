/*
 * Keeps the player's items as cells, one per item type, with maxSize limiting the number of cells
 * rather than units. AddItem stacks onto a matching cell or opens a new one. RemoveItem lowers a
 * count and deletes the cell at zero. DamageToItem wears down a tool and removes one unit when it
 * breaks. Other objects reach it through the static Instance set in Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using Survival.Core;

namespace Survival
{
    public class Inventory : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so Instance returns the Inventory that woke last, and null before any has
        /// woken.
        /// </summary>
        private static Inventory instance;

        public int maxSize = 28;

        public List<InventoryCell> items = new List<InventoryCell>();

        public static Inventory Instance
        {
            get
            {
                return instance;
            }
        }

        void Awake()
        {
            instance = this;
        }   

        /// <summary>
        /// Stacking onto a matching cell ignores maxSize, so a full inventory still accepts more of
        /// a type it already holds. Only a new type needs a free cell, and false means nothing was
        /// added.
        /// </summary>
        public bool AddItem(ItemType newItemType, int newItemCount)
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].itemType == newItemType)
                {
                    items[i].count = items[i].count + newItemCount;
                    NotificationManager.Instance.ItemNotification(newItemType, newItemCount);
                    return true;
                }
            }
            if (items.Count < maxSize)
            {
                items.Add(new InventoryCell(newItemType, newItemCount));
                NotificationManager.Instance.ItemNotification(newItemType, newItemCount);
                return true;
            }
            return false;
        }

        public bool DamageToItem(ItemType itemType)
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].itemType == itemType)
                {
                    // Durability starts at 1 and drops by 0.04 per hit, so it falls below zero
                    // after about 26 hits, depending on float rounding.
                    items[i].uses -= 0.04f;
                    GUIManager.Instance.ToolHpChangeHpValue(items[i].uses);
                    if (items[i].uses < 0)
                    {
                        // If more units remain in the stack, the next one starts fresh at 1 before
                        // one unit is removed. With the last unit, the hand is selected first,
                        // because RemoveItem then deletes the cell.
                        if (items[i].count > 1)
                        {
                            items[i].uses = 1;
                        }
                        else
                        {
                            WeaponManager.Instance.SelectWeapon(ItemType.TOOL_HAND);
                        }
                        RemoveItem(itemType, 1);
                        
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the durability of the first matching cell, or 0 when the type is absent.
        /// </summary>
        public float GetItemHp(ItemType itemType)
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].itemType == itemType)
                {
                    return items[i].uses;
                }
            }
            return 0;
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
        /// Returns true only while some units remain. False means either the type was absent or the
        /// count reached zero or below and the cell was deleted. For example, removing 5 from a
        /// count of 3 gives -2 and deletes the cell.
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

        /// <summary>
        /// Counts free cells, not units, so a stack of any size takes one cell.
        /// </summary>
        public int GetFreeSpace()
        {
            return maxSize - items.Count;
        }

    }

    [System.Serializable]
    public class InventoryCell
    {
        public ItemType itemType;
        public BuildPiece buildType;
        public int count;
        /// <summary>
        /// Durability of the unit in use, from 1 down; DamageToItem lowers it and resets it when a
        /// stack moves to its next unit.
        /// </summary>
        public float uses = 1;

        public InventoryCell(ItemType newItemType, int newItemCount)
        {
            this.itemType = newItemType;
            this.count = newItemCount;
            this.uses = 1;
        }

      

    }
}
