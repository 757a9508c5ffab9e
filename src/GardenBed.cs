/*
 * Turns a seed item into its grown plant type and spawns that plant's prefab on the bed, as the
 * bed's child at the bed's own position and rotation.
 */
using UnityEngine;
using Survival.Core;

namespace Survival
{
    /// <summary>
    /// A bed that takes one plant; plant stays null while it is empty.
    /// </summary>
    public class GardenBed : MonoBehaviour
    {
        public GameObject plant;

        public void PlantSeeds(ItemType seeds)
        {
            // Parenting to the bed makes the plant move with it and be destroyed along with it.
            plant = Instantiate(ItemManager.Instance.GetItemInfo(PlantType(seeds)).prefab, transform.position, transform.rotation, transform);
        }

        ItemType PlantType(ItemType seeds)
        {
            switch (seeds)
            {
                case ItemType.RES_SEEDS_BANANA: return ItemType.PLANT_BANANA;
                case ItemType.RES_SEEDS_MELON: return ItemType.PLANT_MELON;
                case ItemType.RES_SEEDS_POTATO: return ItemType.PLANT_POTATO;
                // Any item other than the three seed types maps to None.
                default: return ItemType.None;
            }
        }
    }
}
