/*
 * Tests for crafting, quests and movement states, driven through the GUI manager's button handlers
 * and the task manager. The helpers open a recipe (canvas, then group, then cell), run a craft and
 * wait for it to finish, and look up a quest by its display name. The tests check recipe texts and
 * the craft button sprite, the workbench distance rule, how swimming switches the tool and speed,
 * and how quest progress, rewards, experience and levels add up.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;
using Xunit;
using Survival.Core;

namespace Survival.Tests
{
    public class QuestTests
    {
        static Inventory Inv { get { return Inventory.Instance; } }
        static GUIManager Gui { get { return GUIManager.Instance; } }
        static WeaponManager Wm { get { return WeaponManager.Instance; } }
        /// <summary>
        /// The asserts expect craft_normal when the resources suffice, craft_ad when short but with
        /// charges left, and craft_wait when no charge is left or the inventory has no space.
        /// </summary>
        static string CraftSprite { get { return Gui.b_craft_item.image.sprite.name; } }

        /// <summary>
        /// Single throws unless exactly one quest has this name.
        /// </summary>
        static Task Quest(string name) { return TaskManager.Instance.taskList.Single(q => q.name == name); }

        /// <summary>
        /// The workbench test calls B_Craft_Canv between two OpenRecipe calls to close the canvas
        /// before opening it again.
        /// </summary>
        static void OpenRecipe(ItemGroup group, int cell)
        {
            Gui.B_Craft_Canv();
            Gui.B_Refresh_Craft((int)group);
            Gui.Craft_Cell(cell);
        }

        /// <summary>
        /// Crafting takes time; the 1.5 s wait lets the progress bar finish, after which it is
        /// hidden.
        /// </summary>
        static void Craft()
        {
            Gui.CraftItem();
            Game.Wait(1.5f);
        }

        [Fact]
        public void CraftingShowsResourcesThenSpendsThemForTheItemAndTheQuest()
        {
            Game.Start();
            Inv.AddItem(ItemType.RES_WOOD, 3);
            OpenRecipe(ItemGroup.Items, 0);
            // With 3 wood against a cost of 2, the amount is shown in plain text as have/need.
            Assert.Equal("RES_WOOD_BOARD", Gui.craftItemImage.sprite.name);
            Assert.Equal("3/2", Gui.resourceText[0].text);
            Assert.Equal("Craft", Gui.t_craft_item.text);
            Assert.Equal("craft_normal", CraftSprite);
            // The craft spends 2 wood, gives one board, and completes the board quest, whose
            // reward adds 3 wood.
            Craft();
            Assert.Equal(1, Game.Count(ItemType.RES_WOOD_BOARD));
            Assert.True(Quest("Craft a board").IsCompleted());
            Assert.Equal(1 + 3, Game.Count(ItemType.RES_WOOD)); // one left and three as the quest's reward
            Assert.False(Gui.i_crf_bar_bg.gameObject.activeSelf);
            Assert.Equal("1", Gui.crf_inv_count[0].text);
            Gui.Craft_Cell(0);
            Gui.B_Refresh_Craft((int)ItemGroup.Tool);
            Assert.False(Gui.b_craft_item.gameObject.activeSelf); // another tab drops the selection and its button
            Assert.Empty(Game.Errors);
        }

        [Fact]
        public void ShortOfResourcesTwoAdCraftsThenTheChargeRefillsAfter60Seconds()
        {
            Game.Start();
            Inv.AddItem(ItemType.RES_WOOD, 1);
            OpenRecipe(ItemGroup.Items, 0);
            // When short of resources, the owned amount is shown in red rich text and the button
            // shows the remaining charges in brackets.
            Assert.Equal("<Color=#F00000FF>1</color>/2", Gui.resourceText[0].text);
            Assert.Equal("Craft(2)", Gui.t_craft_item.text);
            Assert.Equal("craft_ad", CraftSprite);
            // Each charged craft makes a board without spending the wood and uses one charge: 2,
            // then 1, then none.
            Craft();
            Assert.Equal("Craft(1)", Gui.t_craft_item.text);
            Craft();
            Assert.Equal(2, Game.Count(ItemType.RES_WOOD_BOARD));
            Assert.Equal(1, Game.Count(ItemType.RES_WOOD));
            Assert.Equal("craft_wait", CraftSprite);
            // With no charges left the text shows a seconds countdown, and pressing craft starts
            // nothing.
            Assert.Matches(@"^Craft\(\d+sec\)$", Gui.t_craft_item.text);
            Gui.CraftItem();
            Assert.False(Gui.i_crf_bar_bg.gameObject.activeSelf);
            // One charge returns between 50 and 61.2 s after the last one was used.
            Game.Wait(50);
            Assert.Equal("craft_wait", CraftSprite);
            Game.Wait(11.2f);
            Assert.Equal("craft_ad", CraftSprite);
            Assert.Equal("Craft(1)", Gui.t_craft_item.text);
            Game.Wait(3);
            // the second charge takes another 60 s
            Assert.Equal("Craft(1)", Gui.t_craft_item.text);
            Assert.Empty(Game.Errors);
        }

        /// <summary>
        /// Holds forward (or back for a negative value) for 1.4 s; -1 brings the player near the
        /// workbench and +1 takes the player away from it again.
        /// </summary>
        static void Walk(float axis)
        {
            EngineHost.SetAxis("DY", axis);
            Game.Wait(1.4f);
            EngineHost.SetAxis("DY", 0);
        }

        [Fact]
        public void WorkbenchRecipeNeedsTheWorkbenchNear_AndTheCraftedMetalAxeEquips()
        {
            Game.Start();
            Inv.AddItem(ItemType.RES_WOOD, 1);
            Inv.AddItem(ItemType.RES_METAL_BAR, 2);
            // Away from the workbench the tool recipe shows the bench hint and falls back to
            // craft_ad even though the resources suffice.
            OpenRecipe(ItemGroup.Tool, 0);
            Assert.True(Gui.t_crf_bench.enabled);
            Assert.Equal("craft_ad", CraftSprite);
            Gui.B_Craft_Canv();
            Walk(-1);
            OpenRecipe(ItemGroup.Tool, 0);
            Assert.False(Gui.t_crf_bench.enabled);
            Assert.Equal("craft_normal", CraftSprite);
            // Near the bench the metal axe crafts normally and spends both metal bars.
            Craft();
            Assert.Equal(1, Game.Count(ItemType.TOOL_AXE_METAL));
            Assert.Equal(0, Game.Count(ItemType.RES_METAL_BAR));
            Gui.B_Craft_Canv();
            Walk(1);
            OpenRecipe(ItemGroup.Tool, 0);
            Assert.True(Gui.t_crf_bench.enabled);
            Gui.B_Craft_Canv();
            // Using cell 0 equips the crafted metal axe and makes its weapon mesh visible.
            Gui.B_Inventory();
            Gui.B_cell(0);
            Gui.B_use();
            Assert.Equal(ItemType.TOOL_AXE_METAL, Game.Held);
            Assert.True(((Weapons)Wm.current_weapon).mesh.activeSelf);
            Assert.Empty(Game.Errors);
        }

        [Fact]
        public void InWaterTheHandAndSwimSpeed_BackOnLandWalkingAndTheToolBefore()
        {
            Game.Start();
            Player p = Game.Player;
            FirstPersonController fpc = p.GetComponent<FirstPersonController>();
            Inv.AddItem(ItemType.TOOL_AXE_STONE, 1);
            Wm.SelectWeapon(ItemType.TOOL_AXE_STONE);
            // x = 25 is water: after 0.6 s of walking the player swims at run speed 2, holds the
            // hand instead of the axe, and has the water animation flag and swim sound on.
            p.transform.position = new Vector3(25, 16, 0);
            EngineHost.SetAxis("DY", 1);
            Game.Wait(0.6f);
            Assert.Equal(MoveMode.Swiming, p.playerState);
            Assert.Equal(2f, fpc.m_RunSpeed);
            Assert.Equal(ItemType.TOOL_HAND, Game.Held);
            Assert.True(Wm.anim.GetBool("waterState"));
            Assert.Equal(1f, Wm.anim.GetFloat("swimSpeed"));
            Assert.True(p.aud_swimming.isPlaying);
            EngineHost.SetAxis("DY", 0);
            // Back on land at x = 0, walking resumes at run speed 5 with the axe selected again
            // and the swim flag and sound off.
            p.transform.position = new Vector3(0, 16, 0);
            Game.Wait(0.6f);
            Assert.Equal(MoveMode.Walking, p.playerState);
            Assert.Equal(5f, fpc.m_RunSpeed);
            Assert.Equal(ItemType.TOOL_AXE_STONE, Game.Held);
            Assert.False(Wm.anim.GetBool("waterState"));
            Assert.False(p.aud_swimming.isPlaying);
            Assert.Empty(Game.Errors);
        }

        [Fact]
        public void WalkingAndSwimmingAdvanceTheTravelQuestsByDistance()
        {
            Game.Start();
            // Facing +x, 2 s of walking covers about 10 m of land. 9 s more reach water, so the
            // walk quest ends near 20 m, the swim quest completes, and one fish is in the
            // inventory.
            Game.Player.transform.rotation = Quaternion.Euler(0, 90, 0);
            EngineHost.SetAxis("DY", 1);
            Game.Wait(2);
            Assert.InRange(Quest("Walk 20 m").taskList[0].current_value, 9f, 10.5f);
            Assert.Equal(0f, Quest("Swim 10 m").taskList[0].current_value);
            Game.Wait(9);
            Assert.InRange(Quest("Walk 20 m").taskList[0].current_value, 19f, 21f);
            Assert.True(Quest("Swim 10 m").IsCompleted());
            Assert.Equal(1, Game.Count(ItemType.FOOD_FISH));
            Assert.Empty(Game.Errors);
        }

        [Fact]
        public void AHuntCompletesItsQuestPaysAndTheTaskTabsShowDoneSprites()
        {
            Game.Start();
            Player p = Game.Player;
            Inv.AddItem(ItemType.TOOL_AXE_STONE, 1);
            Wm.SelectWeapon(ItemType.TOOL_AXE_STONE);
            // The wolf 2 ahead dies within 2 s of held axe attack; the hunt quest pays 50 xp,
            // shown as "+50 xp", and one cooked meat.
            Game.Find<Wolf>().transform.position = new Vector3(0, 15, 2);
            p.AttackOn();
            Game.Wait(2);
            p.AttackOff();
            Assert.True(Quest("Hunt: get meat").IsCompleted());
            Assert.Equal(50, p.Exp);
            Assert.Equal("+50 xp", NotificationManager.Instance.xpText.text);
            Assert.Equal(1, Game.Count(ItemType.FOOD_MEAT_COOKED));
            Assert.True(Gui.taskNotification.gameObject.activeSelf);
            // The task canvas opens on the non-daily tab with three quests, the hunt marked
            // complete and its first two reward texts shown.
            Gui.TaskCanvas();
            Assert.Equal(Gui.b_active, Gui.b_ndaily_im.sprite);
            Assert.Equal(new[] { "Hunt: get meat", "Walk 20 m", "Swim 10 m" }, Gui.current_tasks.Select(t => t.description.text));
            Assert.Equal(new[] { "task_complete", "task_notcomplete", "task_notcomplete" }, Gui.current_tasks.Select(t => t.isCompleImage.sprite.name));
            Assert.Equal(new[] { "x50", "x1" }, Gui.current_tasks[0].rewardText.Take(2).Select(t => t.text));
            // TaskDaily(true) shows the daily list. Switching back rebuilds the three rows, and
            // the content size is expected to be 600 by 306 for them.
            Gui.TaskDaily(true);
            Assert.Equal(Gui.b_active, Gui.b_daily_im.sprite);
            Assert.Equal(new[] { "Craft a board", "Build and plant" }, Gui.current_tasks.Select(t => t.description.text));
            Assert.All(Gui.current_tasks, t => Assert.Equal("task_notcomplete", t.isCompleImage.sprite.name));
            Gui.TaskDaily(false);
            Assert.Equal(3, Gui.current_tasks.Count);
            Assert.Equal(new Vector2(600, 306), Gui.task_content.sizeDelta);
            Assert.Empty(Game.Errors);
        }

        [Fact]
        public void QuestKeepsOvershootPaysOnceLevelsUpAndNeedsEverySubGoal()
        {
            Game.Start();
            Player p = Game.Player;
            TaskManager tm = TaskManager.Instance;
            Task walk = Quest("Walk 20 m");
            // Progress adds up and keeps the overshoot: 15 + 10 = 25 of 20. Completion pays once,
            // leaving level 2 with 20 xp, 5 wood and 1 water.
            tm.SendTask(QuestAction.Move_walk, 15);
            Assert.False(walk.IsCompleted());
            tm.SendTask(QuestAction.Move_walk, 10);
            Assert.Equal(25f, walk.taskList[0].current_value);
            Assert.True(walk.IsCompleted());
            Assert.Equal(2, p.Level);
            Assert.Equal(20, p.Exp);
            Assert.Equal(5, Game.Count(ItemType.RES_WOOD));
            Assert.Equal(1, Game.Count(ItemType.FOOD_WATER));
            // A finished quest ignores further progress and pays nothing again.
            tm.SendTask(QuestAction.Move_walk, 30);
            Assert.Equal(25f, walk.taskList[0].current_value);
            Assert.Equal(5, Game.Count(ItemType.RES_WOOD));
            Assert.Equal(20, p.Exp);
            Task both = Quest("Build and plant");
            // A quest with two sub-goals completes only when both are done, and its reward of 2
            // seeds arrives only then.
            tm.SendTask(QuestAction.Build_cube, 1);
            Assert.True(both.taskList[0].isCompleted);
            Assert.False(both.IsCompleted());
            Assert.Equal(0, Game.Count(ItemType.RES_SEEDS_MELON));
            tm.SendTask(QuestAction.Use_seeds, 1);
            Assert.True(both.IsCompleted());
            Assert.Equal(2, Game.Count(ItemType.RES_SEEDS_MELON));
            Task hunt = Quest("Hunt: get meat");
            // A Null-type sub-goal is appended to the hunt quest; progress sent for Null must
            // leave it at 0.
            hunt.taskList.Add(new Tasks { taskType = QuestAction.Null, needed_value = 1 });
            tm.SendTask(QuestAction.Null, 5);
            Assert.Equal(0f, hunt.taskList[1].current_value);
        }
    }
}
