using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Survival
{
    /// <summary>
    /// Grants item packs only after a rewarded ad; nothing is charged.
    /// </summary>
    public class ShopManager : MonoBehaviour
    {
        private static ShopManager instance;
        public static ShopManager Instance { get { return instance; } }

        public List<Merchandise> starterPacks;
        public List<Merchandise> merches;

        private void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// The index is not range-checked, so it has to match a slot in merches.
        /// </summary>
        public void BuyMerch(int a)
        {
            // Items are granted only when RewarderAd returns true.
            if (AdsManager.Instance.RewarderAd())
            {
                AddPackToInventoryMerch(a);
            }
        }

        public void BuyStarterPack(int a)
        {
            if (AdsManager.Instance.RewarderAd())
            {
                AddPackToInventoryStarterPack(a);
            }
        }

        void AddPackToInventoryStarterPack(int a)
        {
            // Loops over itemType, so a shorter count array throws partway through and leaves part
            // of the pack already added.
            for (int i = 0; i < starterPacks[a].itemType.Length; i++)
            {
                Inventory.Instance.AddItem(starterPacks[a].itemType[i], starterPacks[a].count[i]);
            }
        }

        void AddPackToInventoryMerch(int a)
        {
            for (int i = 0; i < merches[a].itemType.Length; i++)
            {
                Inventory.Instance.AddItem(merches[a].itemType[i], merches[a].count[i]);
            }
        }
    }
}
