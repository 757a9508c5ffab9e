using System.Collections.Generic;
using UnityEngine;
using Survival.Core;

namespace Survival
{
    [System.Serializable]
    public class Recipe
    {
        public ItemType itemType;
        public ItemGroup recipeType;
        public CraftStation recipeDemand;
        /// <summary>
        /// Read in parallel with count: count[i] units of resources[i] make one item.
        /// </summary>
        public List<ItemType> resources;
        public List<int> count;
    }

    /// <summary>
    /// Singleton holding the recipes; it crafts items and, in build mode, places the chosen build
    /// item where the camera aims.
    /// </summary>
    public class CraftManager : MonoBehaviour
    {
        private static CraftManager instance;
        public static CraftManager Instance { get { return instance; } }

        public List<Recipe> recipes;

        public ItemType current_build;
        bool buildMode;

        void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// Takes the resources without checking them; the craft screen only allows it when they
        /// are there.
        /// </summary>
        public void CraftItem(Recipe r, int n)
        {
            for (int i = 0; i < r.resources.Count; i++)
            {
                Inventory.Instance.RemoveItem(r.resources[i], r.count[i] * n);
            }
            Inventory.Instance.AddItem(r.itemType, n);
            TaskManager.Instance.SendTask(CraftAction(r.itemType), n);
        }

        /// <summary>
        /// The placed prefab comes from current_build's ItemInfo, so the piece is not kept.
        /// </summary>
        public void BuildMod(BuildPiece piece, ItemType item)
        {
            buildMode = true;
            current_build = item;
        }

        public void StopBuildMod()
        {
            buildMode = false;
        }

        /// <summary>
        /// Places one current_build where the camera aims: layer 10 within 5 m, on a surface
        /// facing up. A miss places and spends nothing.
        /// </summary>
        public void Build()
        {
            if (buildMode && Inventory.Instance.ItemCount(current_build) > 0)
            {
                LayerMask mask = 1 << 10;
                RaycastHit hit;
                Camera cam = Camera.main;
                if (Physics.Raycast(cam.transform.position, cam.transform.forward, out hit, 5f, mask))
                {
                    if (hit.normal.y > 0)
                    {
                        Instantiate(ItemManager.Instance.GetItemInfo(current_build).prefab, hit.point, Quaternion.Euler(Vector3.zero));
                        Inventory.Instance.RemoveItem(current_build, 1);
                        GUIManager.Instance.t_block_count.text = Inventory.Instance.ItemCount(current_build).ToString();
                        TaskManager.Instance.SendTask(BuildAction(current_build), 1);
                        // With none left, SetGameMode leaves build mode and gives the previous tool back.
                        if (Inventory.Instance.ItemCount(current_build) < 1)
                        {
                            GUIManager.Instance.SetGameMode();
                        }
                    }
                }
            }
        }

        QuestAction CraftAction(ItemType item)
        {
            switch (item)
            {
                case ItemType.RES_WOOD_BOARD: return QuestAction.Craft_board;
                case ItemType.TOOL_PICK_METAL: return QuestAction.Craft_pick_metal;
                case ItemType.TOOL_AXE_METAL: return QuestAction.Craft_axe_metal;
                case ItemType.TOOL_SPEAR_METAL: return QuestAction.Craft_spear_metal;
                case ItemType.TOOL_ROD: return QuestAction.Craft_rod;
                case ItemType.TOOL_BOW: return QuestAction.Craft_bow;
                case ItemType.RES_ARROW: return QuestAction.Craft_arrow;
                case ItemType.TOOL_TORCH: return QuestAction.Craft_torch;
                case ItemType.FOOD_SOUP_FISH:
                case ItemType.FOOD_SOUP_MEAT:
                case ItemType.FOOD_SOUP_VEGAN: return QuestAction.Craft_soup;
                default: return QuestAction.Null;
            }
        }

        QuestAction BuildAction(ItemType item)
        {
            switch (item)
            {
                case ItemType.BUILD_CUBE_WOOD:
                case ItemType.BUILD_CUBE_STONE:
                case ItemType.BUILD_CUBE_METAL: return QuestAction.Build_cube;
                case ItemType.BUILD_WALL_WOOD:
                case ItemType.BUILD_WALL_STONE:
                case ItemType.BUILD_WALL_METAL:
                case ItemType.BUILD_WALL_W_WOOD:
                case ItemType.BUILD_WALL_W_STONE:
                case ItemType.BUILD_WALL_W_METAL:
                case ItemType.BUILD_WALL_D_WOOD:
                case ItemType.BUILD_WALL_D_STONE:
                case ItemType.BUILD_WALL_D_METAL: return QuestAction.Build_wall;
                case ItemType.BUILD_PLATFORM_WOOD:
                case ItemType.BUILD_PLATFORM_STONE:
                case ItemType.BUILD_PLATFORM_METAL: return QuestAction.Build_platform;
                case ItemType.BUILD_ROOF_WOOD:
                case ItemType.BUILD_ROOF_STONE:
                case ItemType.BUILD_ROOF_METAL: return QuestAction.Build_roof;
                case ItemType.BUILD_GARDEN: return QuestAction.Build_garden_bed;
                default: return QuestAction.Null;
            }
        }
    }
}
