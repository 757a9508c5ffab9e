/*
 * Grants item packs for watching a rewarded ad. Each Buy method adds a pack's items to the
 * inventory only when AdsManager.Instance.RewarderAd() returns true; otherwise nothing happens.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Survival
{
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

        public void BuyMerch(int index)
        {
            if (AdsManager.Instance.RewarderAd())
            {
                AddPackToInventoryMerch(index);
            }
        }

        public void BuyStarterPack(int index)
        {
            if (AdsManager.Instance.RewarderAd())
            {
                AddPackToInventoryStarterPack(index);
            }
        }

        void AddPackToInventoryStarterPack(int index)
        {
            // index must be a valid position in starterPacks. Each itemType[i] is added count[i]
            // times, so count needs at least as many entries as itemType.
            for (int i = 0; i < starterPacks[index].itemType.Length; i++)
            {
                Inventory.Instance.AddItem(starterPacks[index].itemType[i], starterPacks[index].count[i]);
            }
        }

        void AddPackToInventoryMerch(int index)
        {
            // Uses the same pairing of itemType and count as the starter packs, applied to
            // merches.
            for (int i = 0; i < merches[index].itemType.Length; i++)
            {
                Inventory.Instance.AddItem(merches[index].itemType[i], merches[index].count[i]);
            }
        }
    }
}
