/*
 * Shared enumerations for the game: control, move and day modes, weather, game flow steps, quest
 * actions, languages, interactions, animals and mobs, build pieces, craft stations, resource kinds
 * and the item catalogue. Every enum here uses consecutive integer values from 0, explicit only on
 * BuildPiece and ItemType, so a member's number is its position and inserting or reordering one
 * shifts every later value. The default value of each enum, and so of any unassigned field of that
 * type, is its first member.
 */
namespace Survival.Core
{
    public enum ControlMode
    {
        // ReSharper disable once InconsistentNaming
        GAME,
        BUILD
    }

    #region TipType

    public enum TipType
    {
        Mobs,
        Hunger
    }

    #endregion

    #region WeatherType

    public enum WeatherType
    {
        Sunny,
        Fog,
        Dust
    }

    #endregion

    #region QuestAction

    /// <summary>
    /// Null is 0, so a QuestAction field that was never set reads as Null rather than as a real
    /// action.
    /// </summary>
    public enum QuestAction
    {
        Null,
        Mine_wood,
        Mine_stone,
        Get_meat,
        Get_fish,
        Build_cube,
        Build_wall,
        Build_platform,
        Build_roof,
        Build_garden_bed,
        Craft_board,
        Craft_pick_metal,
        Craft_axe_metal,
        Craft_spear_metal,
        Craft_rod,
        Craft_bow,
        Craft_arrow,
        Craft_torch,
        Craft_soup,
        Use_seeds,
        Move_walk,
        Move_swim
    }

    #endregion

    #region Language

    public enum Language
    {
        English,
        Russian,
        Japan,
        Portugal,
        Thailand,
    }

    #endregion

    #region MoveMode

    public enum MoveMode
    {
        Walking,
        Swiming,
    }

    #endregion

    #region DayPhase

    public enum DayPhase
    {
        Day,
        Night
    }

    public enum GameFlow
    {
        Start_MainMenu,
        MainMenu_FromGame,
        Start_Game,
        Pause,
        Lose,
        Resume,
        Exit_Game
    }

    #endregion

    #region InteractionType

    public enum InteractionType
    {
        Take,
        Sleep,
        Exit
    }

    #endregion

    #region AnimalKind

    /// <summary>
    /// These are the same four animals as MobSpecies, plus one more, but in a different order: Wolf
    /// is 1 here and 0 in MobSpecies. Casting between the two enums by integer value therefore
    /// lands on a different animal.
    /// </summary>
    public enum AnimalKind
    {
        Kangaroo,
        Wolf,
        Bird,
        Snake,
        Сrocodile
    }

    #endregion

    #region MobSpecies

    public enum MobSpecies
    {
        Wolf,
        Kangaroo,
        Bird,
        Snake
    }

    #endregion

    #region MobState

    public enum MobState
    {
        Idle,
        Fight
    }

    #endregion

    #region BuildPiece

    /// <summary>
    /// Values run from 0 for CubeWood to 18 for Chest.
    /// </summary>
    public enum BuildPiece
    {
        CubeWood = 0,
        Platform,
        Wall,
        Bed,
        Fence,
        Stair,
        Chair,
        Table,
        Wardrobe,
        Gardenbed,
        Workbench,
        Bonfire,
        Stove,
        WallDoor,
        WallWindow,
        CubeStone,
        CubeMetal,
        Boat,
        Chest
    }

    #endregion

    #region CraftStation

    /// <summary>
    /// None comes first, so it is the default of an unset CraftStation.
    /// </summary>
    public enum CraftStation
    {
        None,
        Workbench,
        Stove,
        Bonfire
    }

    #endregion

    #region ItemGroup

    public enum ItemGroup
    {
        Tool,
        Build,
        Items,
        Food
    }

    #endregion

    #region ResourceKind

    /// <summary>
    /// TOOL is 0 and therefore the default ResourceKind.
    /// </summary>
    public enum ResourceKind
    {
        TOOL,
        FOOD,
        HP,
        BUILD,
        RESOURCE,
        OTHER,
        SEEDS
    }

    #endregion

    #region ItemType

    /// <summary>
    /// TOOL_HAND is 0, so an unset ItemType reads as TOOL_HAND and not as None, which is the last
    /// member at 80.
    /// </summary>
    public enum ItemType
    {
        TOOL_HAND = 0,
        TOOL_HUMMER,
        TOOL_AXE_STONE,
        TOOL_AXE_METAL,
        TOOL_PICK_WOOD,
        TOOL_PICK_METAL,
        TOOL_SPEAR_WOOD,
        TOOL_SPEAR_METAL,
        TOOL_BOW,
        TOOL_ROD,
        TOOL_TORCH,
        RES_WOOD,
        RES_ROCK,
        RES_LEAF,
        RES_ORE_COAL,
        RES_ORE_METAL,
        RES_ORE_GOLD,
        RES_WOOD_BOARD,
        RES_METAL_BAR,
        RES_GOLD_BAR,
        RES_POWDER,
        RES_PAPER,
        RES_ARROW,
        RES_POT,
        RES_SEEDS_MELON,
        RES_SEEDS_BANANA,
        RES_SEEDS_POTATO,
        FOOD_FISH,
        FOOD_FISH_COOKED,
        FOOD_MEAT,
        FOOD_MEAT_COOKED,
        FOOD_POTATO,
        FOOD_POTATO_COOKED,
        FOOD_CONSERV,
        FOOD_DESERT,
        FOOD_BANANA,
        FOOD_MELON,
        FOOD_SOUP_FISH,
        FOOD_SOUP_MEAT,
        FOOD_SOUP_VEGAN,
        FOOD_WATER,
        FOOD_MEDKIT,
        BUILD_CUBE_WOOD,
        BUILD_CUBE_STONE,
        BUILD_CUBE_METAL,
        BUILD_WALL_WOOD,
        BUILD_WALL_STONE,
        BUILD_WALL_METAL,
        BUILD_WALL_W_WOOD,
        BUILD_WALL_W_STONE,
        BUILD_WALL_W_METAL,
        BUILD_WALL_D_WOOD,
        BUILD_WALL_D_STONE,
        BUILD_WALL_D_METAL,
        BUILD_PLATFORM_WOOD,
        BUILD_PLATFORM_STONE,
        BUILD_PLATFORM_METAL,
        BUILD_ROOF_WOOD,
        BUILD_ROOF_STONE,
        BUILD_ROOF_METAL,
        BUILD_FENCE_WOOD,
        BUILD_FENCE_STONE,
        BUILD_FENCE_METAL,
        BUILD_STAIR_WOOD,
        BUILD_STAIR_STONE,
        BUILD_STAIR_METAL,
        BUILD_STOVE,
        BUILD_WORKBENCH,
        BUILD_GARDEN,
        BUILD_BONFIRE,
        BUILD_BED,
        BUILD_TABLE,
        BUILD_CHAIR,
        BUILD_WARDROBE,
        OTHER_MAP,
        PLANT_BANANA,
        PLANT_MELON,
        PLANT_POTATO,
        /// <summary>
        /// OTHER_BOAT and BUILD_CHEST come after the PLANT_ members, so items sharing a name prefix
        /// do not form one contiguous value range, and a range check would miss them.
        /// </summary>
        OTHER_BOAT,
        BUILD_CHEST,
        None
    }

    #endregion
}
