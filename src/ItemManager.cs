using System.Collections.Generic;
using UnityEngine;
using Survival.Core;

namespace Survival
{
    [System.Serializable]
    public class ItemInfo
    {
        public string name;
        /// <summary>
        /// Names indexed by Language; callers fall back to name when the entry is missing.
        /// </summary>
        public string[] lname;
        public ItemType itemType;
        public ResourceKind itemCategoty;
        public BuildPiece buildType;
        public Sprite sprite;
        public GameObject prefab;
    }

    /// <summary>
    /// Singleton list of every item's name, category, icon and placed prefab.
    /// </summary>
    public class ItemManager : MonoBehaviour
    {
        private static ItemManager instance;
        public static ItemManager Instance { get { return instance; } }

        public List<ItemInfo> items;

        void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// Linear search that returns null when no entry matches.
        /// </summary>
        public ItemInfo GetItemInfo(ItemType itemType)
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].itemType == itemType)
                {
                    return items[i];
                }
            }
            return null;
        }
    }
}
