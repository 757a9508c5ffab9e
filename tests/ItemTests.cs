/*
 * Scenario tests that start the game, drive the inventory, tools and GUI through the singleton
 * managers, advance game time with Game.Wait, and then assert on item counts, the held tool, mob
 * health and GUI widget state. The static helpers cover the common moves: adding and selecting a
 * tool, a short attack press followed by a wait, tilting the camera down, moving the scene's wolf
 * in front of the player, and counting spawned clones. Each test calls Game.Start before it
 * touches any singleton, and most end by asserting that no errors were logged.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Survival.Core;

namespace Survival.Tests
{
    public class ItemTests
    {
        /// <summary>
        /// Expression-bodied getters are read on every access, so each one returns whatever
        /// instance exists after Game.Start.
        /// </summary>
        static Inventory Inv { get { return Inventory.Instance; } }
        static GUIManager Gui { get { return GUIManager.Instance; } }
        static WeaponManager Wm { get { return WeaponManager.Instance; } }

        /// <summary>
        /// The item is added before it is selected, so SelectWeapon finds the tool already in the
        /// inventory.
        /// </summary>
        static void Equip(ItemType tool, int count = 1)
        {
            Inv.AddItem(tool, count);
            Wm.SelectWeapon(tool);
        }

        /// <summary>
        /// Holds attack for 0.1 s of game time, releases it, and then waits `then` seconds so that
        /// hits, projectiles or cooldowns can play out before the caller asserts. The default of 1
        /// s covers one melee swing.
        /// </summary>
        static void Attack(float then = 1)
        {
            Game.Player.AttackOn();
            Game.Wait(0.1f);
            Game.Player.AttackOff();
            Game.Wait(then);
        }

        /// <summary>
        /// Pitches the main camera 60 degrees down so that the aim points at the ground just ahead.
        /// Torch placing, the wear-out loop and cube building all use this.
        /// </summary>
        static void LookDown() { Camera.main.transform.localRotation = Quaternion.Euler(60, 0, 0); }

        /// <summary>
        /// Puts the scene's wolf on the z axis at height 15, which the tests treat as ground level
        /// (a placed cube lands at y = 15). At z = 2 the axe reaches it; at z = 6 the bow is
        /// needed.
        /// </summary>
        static Wolf WolfAhead(float z)
        {
            Wolf wolf = Game.Find<Wolf>();
            wolf.transform.position = new Vector3(0, 15, z);
            return wolf;
        }

        /// <summary>
        /// Unity names instantiated copies after their prefab with a "(Clone)" suffix, so this
        /// counts how many copies of that prefab exist in the scene.
        /// </summary>
        static int Placed(string prefab) { return UnityEngine.Object.FindObjectsOfType<Transform>().Count(t => t.name == prefab + "(Clone)"); }

        [Fact]
        public void InventoryScreenShowsCellsAndUsesFoodMedkitToolAndDelete()
        {
            Game.Start();
            Player p = Game.Player;
            Inv.AddItem(ItemType.FOOD_MEAT, 2);
            Inv.AddItem(ItemType.FOOD_MEDKIT, 1);
            Inv.AddItem(ItemType.TOOL_AXE_STONE, 1);
            // Lowers the vitals so that food and the medkit have room to raise them. The later
            // asserts expect meat to bring Satiety to 0.9 and Hp to 0.45.
            p.ChangeHp(0.2f);
            p.Eat(-0.6f); // hunger would take 120 s to bring food this low
            Gui.B_Inventory();
            // Cell 0 holds the first stack added, and its count text and icon sprite name mirror
            // that stack. Cell 3 is inactive because only three stacks exist.
            Assert.Equal("2", Gui.inv_count[0].text);
            Assert.Equal("FOOD_MEAT", Gui.inv_icons[0].sprite.name);
            Assert.False(Gui.inv_icons[3].gameObject.activeSelf);
            // Using a food cell consumes one unit of the selected stack, so the meat count drops
            // from 2 to 1.
            Gui.B_cell(0);
            Gui.B_use();
            Assert.Equal(0.9f, p.Satiety, 3);
            Assert.Equal(0.45f, p.Hp, 3);
            Assert.Equal("1", Gui.inv_count[0].text);
            // The medkit is in cell 1. Using it raises Hp by 0.5 (0.45 to 0.95) and removes the
            // only unit, so the axe moves up into cell 1.
            Gui.B_cell(1);
            Gui.B_use();
            Assert.Equal(0.95f, p.Hp, 3);
            Assert.Equal(0, Game.Count(ItemType.FOOD_MEDKIT));
            // Using a tool equips it and closes the inventory screen instead of consuming it.
            Gui.B_cell(1);
            Gui.B_use();
            Assert.Equal(ItemType.TOOL_AXE_STONE, Game.Held);
            Assert.False(Gui.inv_canvas.enabled);
            // Deleting the stack of the held tool removes it from the inventory and falls back to
            // the bare hand.
            Gui.B_Inventory();
            Gui.B_cell(1);
            Gui.B_delete();
            Assert.Equal(ItemType.TOOL_HAND, Game.Held);
            Assert.Equal(0, Game.Count(ItemType.TOOL_AXE_STONE));
            Assert.Empty(Game.Errors);
        }

        [Fact]
        public void MeleeHurtsTheMobInFrontShowsItAndWearsTheAxe_MissPlaysMiss()
        {
            Game.Start();
            Equip(ItemType.TOOL_AXE_STONE);
            Wolf wolf = WolfAhead(2);
            // With the wolf 2 ahead, one swing takes 0.25 of its health (1 to 0.75), plays the hit
            // sound once, and shows the target panel with the same fill.
            Attack();
            Assert.Equal(0.75f, wolf.GetHp(), 3);
            Assert.Equal(1, Wm.aud_hit.playCount);
            Assert.True(NotificationManager.Instance.targetPanel.activeSelf);
            Assert.Equal(0.75f, NotificationManager.Instance.targetHpBar.fillAmount, 3);
            // Each hit wears the axe by 0.04, leaving 0.96 after one; the tool bar fill follows
            // the item's health.
            Assert.Equal(0.96f, Inv.GetItemHp(ItemType.TOOL_AXE_STONE), 3);
            Assert.Equal(0.96f, Gui.tool_hp_feel.fillAmount, 3);
            Assert.Equal(0, Wm.aud_miss.playCount);
            // Turning 180 degrees puts the wolf behind the swing, so the miss sound plays and
            // neither the hit count nor the wolf's health changes.
            Game.Player.transform.rotation = Quaternion.Euler(0, 180, 0);
            Attack();
            Assert.Equal(1, Wm.aud_miss.playCount);
            Assert.Equal(1, Wm.aud_hit.playCount);
            Assert.Equal(0.75f, wolf.GetHp(), 3);
            Assert.Empty(Game.Errors);
        }

        [Fact]
        public void KeptHittingTheLastToolWearsOutAndTheHandIsSelected()
        {
            Game.Start();
            Equip(ItemType.TOOL_AXE_STONE);
            LookDown();
            // Holding attack keeps swinging. After 1 s one hit has landed (0.96), and the further
            // 14 s are enough for the remaining hits to use up the only axe, after which the hand
            // is held and the tool health bar is hidden.
            Game.Player.AttackOn();
            Game.Wait(1);
            Assert.Equal(0.96f, Gui.tool_hp_feel.fillAmount, 3);
            Assert.Equal(ItemType.TOOL_AXE_STONE, Game.Held);
            Game.Wait(14);
            Game.Player.AttackOff();
            Assert.Equal(ItemType.TOOL_HAND, Game.Held);
            Assert.Equal(0, Game.Count(ItemType.TOOL_AXE_STONE));
            Assert.False(Gui.tool_hp_bg.gameObject.activeSelf);
            Assert.Empty(Game.Errors);
        }

        [Fact]
        public void WearBreaksAUnitOnThe25thHitResetsForTheNextAndTheLastSelectsTheHand()
        {
            Game.Start();
            Equip(ItemType.TOOL_AXE_STONE, 2);
            // Wear is counted per unit: 24 hits leave both axes, the 25th breaks one, and the next
            // unit starts again at full health 1.
            for (int i = 0; i < 24; i++) Inv.DamageToItem(ItemType.TOOL_AXE_STONE);
            Assert.Equal(2, Game.Count(ItemType.TOOL_AXE_STONE));
            Inv.DamageToItem(ItemType.TOOL_AXE_STONE);
            Assert.Equal(1, Game.Count(ItemType.TOOL_AXE_STONE));
            Assert.Equal(1f, Inv.GetItemHp(ItemType.TOOL_AXE_STONE));
            Assert.Equal(ItemType.TOOL_AXE_STONE, Game.Held);
            // Another 25 hits break the last unit, so the hand is selected, and DamageToItem
            // returns false once no such item remains.
            for (int i = 0; i < 25; i++) Inv.DamageToItem(ItemType.TOOL_AXE_STONE);
            Assert.Equal(0, Game.Count(ItemType.TOOL_AXE_STONE));
            Assert.Equal(ItemType.TOOL_HAND, Game.Held);
            Assert.False(Inv.DamageToItem(ItemType.TOOL_AXE_STONE));
        }

        [Fact]
        public void FullInventoryRefusesANewTypeMergesAnExistingOneAndBlocksCrafting()
        {
            Game.Start();
            // Fills every slot with a distinct type by stepping through consecutive enum values
            // from RES_WOOD, which requires at least maxSize item types to follow it.
            for (int i = 0; i < Inv.maxSize; i++) Assert.True(Inv.AddItem((ItemType)((int)ItemType.RES_WOOD + i), 1));
            // When all slots are taken a new type is refused and none of it is stored.
            Assert.False(Inv.AddItem(ItemType.FOOD_MEDKIT, 1));
            Assert.Equal(0, Game.Count(ItemType.FOOD_MEDKIT));
            // An existing type still merges into its stack: 1 + 2 = 3 wood.
            Assert.True(Inv.AddItem(ItemType.RES_WOOD, 2));
            Assert.Equal(3, Game.Count(ItemType.RES_WOOD));
            Gui.B_Craft_Canv();
            Gui.B_Refresh_Craft((int)ItemGroup.Items);
            // Opening the first item recipe with a full inventory shows the no-space text and
            // disables the craft button with the wait sprite.
            Gui.Craft_Cell(0);
            Assert.True(Gui.t_crf_space_inv.enabled);
            Assert.False(Gui.b_craft_item.enabled);
            Assert.Equal("craft_wait", Gui.b_craft_item.image.sprite.name);
            Assert.True(Inv.RemoveItem(ItemType.RES_WOOD, 2));
            Assert.False(Inv.RemoveItem(ItemType.RES_WOOD, 1));
            Assert.False(Inv.RemoveItem(ItemType.RES_ROCK, 5));
            Assert.Equal(Inv.maxSize - 2, Inv.items.Count);
            Assert.False(Inv.RemoveItem(ItemType.RES_WOOD, 1));
        }

        [Fact]
        public void BowShootsAnArrowThatHurtsTheMob_WithoutArrowsTheHandIsSelected()
        {
            Game.Start();
            // The arrow is added before the bow, so the ammo text shows 1 and the aim crosshair is
            // on as soon as the bow is selected.
            Inv.AddItem(ItemType.RES_ARROW, 1);
            Equip(ItemType.TOOL_BOW);
            Assert.Equal("1", Gui.t_block_count.text);
            Assert.True(Gui.aim.gameObject.activeSelf);
            Wolf wolf = WolfAhead(6);
            // Firing spawns an Arrow and spends the ammo. After 0.45 + 0.6 s of flight to the wolf
            // 6 ahead, the wolf is at 0.8, so one arrow deals 0.2.
            Attack(0.45f);
            Assert.NotNull(Game.Find<Arrow>());
            Assert.Equal(0, Game.Count(ItemType.RES_ARROW));
            Assert.Equal("0", Gui.t_block_count.text);
            Game.Wait(0.6f);
            Assert.Equal(0.8f, wolf.GetHp(), 3);
            // With no arrows left, attacking switches to the hand and hides the aim.
            Attack(0.1f);
            Assert.Equal(ItemType.TOOL_HAND, Game.Held);
            Assert.False(Gui.aim.gameObject.activeSelf);
            Assert.Empty(Game.Errors);
        }

        [Fact]
        public void TorchBurnsAndIsPlacedOnTheGroundUntilNoneAreLeft()
        {
            Game.Start();
            Equip(ItemType.TOOL_TORCH, 2);
            // A held torch burns down over time: after 1.1 s its health is 0.96.
            Game.Wait(1.1f);
            Assert.Equal(0.96f, Inv.GetItemHp(ItemType.TOOL_TORCH), 3);
            // The place button appears only once the camera looks down at the ground.
            Assert.False(Gui.b_toPlace.gameObject.activeSelf);
            LookDown();
            Game.Wait(0.1f);
            Assert.True(Gui.b_toPlace.gameObject.activeSelf);
            Torch torch = Game.Find<Torch>();
            // Each ToPlace spends one torch and leaves a copy in the world. With one torch left it
            // stays held, with none the hand is selected, and two clones exist.
            torch.ToPlace();
            Assert.Equal(1, Game.Count(ItemType.TOOL_TORCH));
            Assert.Equal(ItemType.TOOL_TORCH, Game.Held);
            torch.ToPlace();
            Assert.Equal(0, Game.Count(ItemType.TOOL_TORCH));
            Assert.Equal(ItemType.TOOL_HAND, Game.Held);
            Assert.Equal(2, Placed("TOOL_TORCH"));
            Assert.Empty(Game.Errors);
        }

        [Fact]
        public void FishingFacingWaterFillsTheBarAndWearsTheRod_FacingLandClearsTheCooldown()
        {
            Game.Start();
            Equip(ItemType.TOOL_ROD);
            Player p = Game.Player;
            // At x = 17 facing +x the player faces water; turning to -x later makes the player
            // face land.
            p.transform.position = new Vector3(17, 16, 0);
            p.transform.rotation = Quaternion.Euler(0, 90, 0);
            // 2.5 s after the cast the fishing bar is shown part-filled. 4 s later the catch is
            // over, the rod has worn by 0.04, and a fish may or may not have been caught.
            Attack(2.5f);
            Assert.True(Gui.fishing_bg.gameObject.activeSelf);
            Assert.InRange(Gui.fishing_fill.fillAmount, 0.1f, 0.9f);
            Game.Wait(4);
            Assert.False(Gui.fishing_bg.gameObject.activeSelf);
            Assert.Equal(0.96f, Inv.GetItemHp(ItemType.TOOL_ROD), 3);
            Assert.InRange(Game.Count(ItemType.FOOD_FISH), 0, 1); // a fish half the time
            p.transform.rotation = Quaternion.Euler(0, -90, 0);
            // A cast toward land shows no bar and leaves the CharacterController enabled, so the
            // player is not held in place.
            Attack(2.1f);
            Assert.False(Gui.fishing_bg.gameObject.activeSelf);
            Assert.True(p.GetComponent<CharacterController>().enabled);
            Attack(0);
            // the rod's 6 s cooldown was cleared, so this cast starts and holds the player
            Assert.False(p.GetComponent<CharacterController>().enabled);
            Assert.Empty(Game.Errors);
        }

        [Fact]
        public void BuildItemEntersBuildModeTheHammerPlacesAPieceAndLeavingRestoresTheTool()
        {
            Game.Start();
            Equip(ItemType.TOOL_AXE_STONE);
            Inv.AddItem(ItemType.BUILD_CUBE_WOOD, 2);
            // Using a build item from the inventory closes the screen, swaps the held tool for the
            // hammer, switches to build mode and shows the block count.
            Gui.B_Inventory();
            Gui.B_cell(1);
            Gui.B_use();
            Assert.False(Gui.inv_canvas.enabled);
            Assert.Equal(ItemType.TOOL_HUMMER, Game.Held);
            Assert.Equal(ControlMode.BUILD, Gui.gameMod);
            Assert.True(Gui.t_block_count.enabled);
            Assert.Equal("2", Gui.t_block_count.text);
            LookDown();
            // Looking down and attacking places one cube on the ground at y = 15 about a metre
            // ahead, spends one block, and sets the first sub-goal of the build quest to 1.
            Attack(0.6f);
            Transform cube = UnityEngine.Object.FindObjectsOfType<Transform>().Single(t => t.name == "BUILD_CUBE_WOOD(Clone)");
            Assert.Equal(15f, cube.position.y, 3);
            Assert.InRange(cube.position.z, 0.8f, 1.1f);
            Assert.Equal(1, Game.Count(ItemType.BUILD_CUBE_WOOD));
            Assert.Equal("1", Gui.t_block_count.text);
            Assert.Equal(1f, TaskManager.Instance.taskList.Single(q => q.name == "Build and plant").taskList[0].current_value);
            // Leaving build mode restores the tool held before it and hides the exit button.
            Gui.SetGameMode();
            Assert.Equal(ItemType.TOOL_AXE_STONE, Game.Held);
            Assert.False(Gui.b_build_exit.gameObject.activeSelf);
            Assert.Empty(Game.Errors);
        }

        [Fact]
        public void ChestMovesOneUnitEachPressBothWays()
        {
            Game.Start();
            Chest chest = Game.Find<Chest>();
            Inv.AddItem(ItemType.RES_WOOD, 2);
            // With an inventory cell selected, each ChestMove transfers one unit into the chest,
            // so two presses move both units and empty that inventory cell.
            Gui.ChestCanvasOn(chest);
            Gui.ChestInvCell(0);
            Gui.ChestMove();
            Assert.Equal(1, chest.ItemCount(ItemType.RES_WOOD));
            Assert.Equal(1, Game.Count(ItemType.RES_WOOD));
            Assert.Equal("1", Gui.chest_count[0].text);
            Assert.Equal("1", Gui.chest_inv_count[0].text);
            Gui.ChestMove();
            Assert.Equal(2, chest.ItemCount(ItemType.RES_WOOD));
            Assert.False(Gui.chest_inv_icons[0].gameObject.activeSelf);
            // Selecting a chest cell switches the button to the left-pointing sprite and reverses
            // the direction of the next move.
            Gui.ChestCell(0);
            Assert.Equal("chest_b_left", Gui.chest_button.image.sprite.name);
            Gui.ChestMove();
            Assert.Equal(1, chest.ItemCount(ItemType.RES_WOOD));
            Assert.Equal(1, Game.Count(ItemType.RES_WOOD));
            Assert.Empty(Game.Errors);
        }

        [Fact]
        public void FullChestOrFullInventoryRefusesTheMoveAndLosesNothing()
        {
            Game.Start();
            Chest chest = Game.Find<Chest>();
            // The chest is filled with nine distinct types and the inventory with maxSize types
            // from RES_POWDER on. A move into the full chest keeps the powder in the inventory,
            // and a move out into the full inventory keeps the wood in the chest.
            for (int i = 0; i < 9; i++) chest.AddItem((ItemType)((int)ItemType.RES_WOOD + i), 1);
            for (int i = 0; i < Inv.maxSize; i++) Inv.AddItem((ItemType)((int)ItemType.RES_POWDER + i), 1);
            Gui.ChestCanvasOn(chest);
            Gui.ChestInvCell(0);
            Gui.ChestMove();
            Assert.Equal(1, Game.Count(ItemType.RES_POWDER));
            Assert.Equal(0, chest.ItemCount(ItemType.RES_POWDER));
            Assert.Equal(9, chest.items.Count);
            Gui.ChestCell(0);
            Gui.ChestMove();
            Assert.Equal(1, chest.ItemCount(ItemType.RES_WOOD));
            Assert.Equal(0, Game.Count(ItemType.RES_WOOD));
        }

        [Fact]
        public void SeedsPlantTheNearEmptyBed_WithNoEmptyBedNearNothingIsSpent()
        {
            Game.Start();
            // Using seeds plants the empty bed near the player, spends one seed, completes the
            // planting sub-goal and closes the inventory.
            GardenBed bed = Game.Find<GardenBed>();
            Inv.AddItem(ItemType.RES_SEEDS_MELON, 2);
            Gui.B_Inventory();
            Gui.B_cell(0);
            Gui.B_use();
            Assert.Equal("PLANT_MELON(Clone)", bed.plant.name);
            Assert.Equal(1, Game.Count(ItemType.RES_SEEDS_MELON));
            Assert.True(TaskManager.Instance.taskList.Single(q => q.name == "Build and plant").taskList[1].isCompleted);
            Assert.False(Gui.inv_canvas.enabled);
            // The bed is now taken, so a second use spends nothing and the inventory stays open.
            Gui.B_Inventory();
            Gui.B_cell(0);
            Gui.B_use();
            Assert.Equal(1, Game.Count(ItemType.RES_SEEDS_MELON));
            Assert.True(Gui.inv_canvas.enabled);
            Assert.Empty(Game.Errors);
        }
    }
}
