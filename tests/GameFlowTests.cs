/*
 * Plays whole sessions of the survival game headlessly: each test begins with Game.Start, calls
 * GUIManager's handlers such as Pause, Save and Restart directly, moves simulated time on with
 * Game.Wait, and asserts on UI fields, player and world state, PlayerPrefs and the analytics
 * stub's event list. Saving is checked by reloading, through Restart or Game.Start(keepSave:
 * true), and comparing values captured before the save. The analytics list is static and outlives
 * each game, so tests that assert exact events clear it after starting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Survival.Core;

namespace Survival.Tests
{
    public class GameFlowTests
    {
        /// <summary>
        /// Read afresh on each use, so after Restart or a reload it reaches the GUIManager of the
        /// new scene rather than one captured earlier.
        /// </summary>
        static GUIManager Gui { get { return GUIManager.Instance; } }
        /// <summary>
        /// The analytics stub's static list keeps every event from all earlier games and tests, so
        /// a test that asserts an exact sequence clears it after Game.Start.
        /// </summary>
        static List<string> Events { get { return UnityEngine.Analytics.Analytics.sentEvents; } }

        [Fact]
        public void NewGame_ShowsFullBarsLevelOne_AndTheClockRunsFromEight()
        {
            Game.Start();

            Assert.Equal(1f, Gui.game_hp_bar.fillAmount);
            Assert.Equal(1f, Gui.game_food_bar.fillAmount);
            Assert.Equal(0f, Gui.game_exp_bar.fillAmount);
            // The experience row is three texts; a new game must read 1, 0 and /100 xp over an
            // empty bar.
            Assert.Equal("1", Gui.game_exp_t_0.text);
            Assert.Equal("0", Gui.game_exp_t_1.text);
            Assert.Equal("/100 xp", Gui.game_exp_t_2.text);
            // After 4.2 seconds the clock must read 08:10, so ten game minutes, not eleven, fit in
            // that span.
            Game.Wait(4.2f);
            Assert.Equal("08:10", Gui.t_time.text);
            Assert.Empty(Game.Errors);
        }

        [Fact]
        public void Save_FromPause_FillsTheBarThenSaysSaved()
        {
            Game.Start();

            Gui.Pause();
            Gui.Save();
            Assert.True(Gui.t_saving.enabled);
            Assert.True(Gui.pause_disabling.gameObject.activeSelf);
            // The save is already in PlayerPrefs before the progress bar has moved, so the timed
            // checks below only follow the display.
            Assert.NotEqual("", PlayerPrefs.GetString("save"));
            Assert.Equal(1, PlayerPrefs.GetInt("wassave"));
            // Waits add up: at 0.5 s the bar is partway, at 1.1 s full, at 1.4 s Saved replaces
            // Saving, and at 2.0 s the notice and the blocking overlay are both gone.
            Game.Wait(0.5f);
            Assert.InRange(int.Parse(Gui.t_save_percent.text.TrimEnd('%')), 10, 90);
            Game.Wait(0.6f);
            Assert.Equal("100%", Gui.t_save_percent.text);
            Game.Wait(0.3f);
            Assert.True(Gui.t_saved.enabled);
            Assert.False(Gui.t_saving.enabled);
            Game.Wait(0.6f);
            Assert.False(Gui.t_saved.enabled);
            Assert.False(Gui.pause_disabling.gameObject.activeSelf);
        }

        [Fact]
        public void Continue_AfterASave_RestartBringsTheSavedGameBack()
        {
            Game.Start();
            Player p = Game.Player;
            Gui.PetShopCanvas();
            Gui.BuyPet(0);
            Inventory.Instance.AddItem(ItemType.RES_WOOD, 7);
            p.SetExp(150);
            p.ReceiveDamage(20, TipType.Mobs);
            Game.Find<Wolf>().ReceiveDamage(30);
            EngineHost.SetAxis("DX", 1);
            Game.Wait(3);
            EngineHost.SetAxis("DX", 0);
            // Snapshot taken just before saving; its items are read back as Item1 to Item9 in this
            // order.
            var saved = (p.Hp, p.Satiety, p.Exp, p.Level, p.transform.position, WorldManager.Instance.time.StringTime(),
                TaskManager.Instance.taskList[1].taskList[0].current_value, Game.Find<Wolf>().transform.position, p.pets[0].transform.position);
            // Guards that the three-second walk really advanced the goal, so the equality after
            // loading cannot pass by comparing zero with zero.
            Assert.InRange(saved.Item7, 5f, 19f);
            Gui.Pause();
            Gui.Save();
            // The second Pause resumes play, and the rocks added after it must be absent once the
            // saved game is restored.
            Gui.Pause();
            Inventory.Instance.AddItem(ItemType.RES_ROCK, 3);
            Game.Wait(1);

            Gui.Restart();
            // A tenth of a second lets the reload finish, and p is fetched again so that the
            // restored player is the one checked.
            Game.Wait(0.1f);

            p = Game.Player;
            Assert.Equal("Game", EngineHost.ActiveScene);
            Assert.Equal((saved.Item1, saved.Item2, saved.Item3, saved.Item4), (p.Hp, p.Satiety, p.Exp, p.Level));
            Assert.Equal(saved.Item5, p.transform.position);
            Assert.Equal(7, Game.Count(ItemType.RES_WOOD));
            Assert.Equal(0, Game.Count(ItemType.RES_ROCK));
            Assert.Equal(saved.Item6, WorldManager.Instance.time.StringTime());
            Assert.Equal(saved.Item7, TaskManager.Instance.taskList[1].taskList[0].current_value);
            // Single also proves that loading did not leave the scene's own wolf beside the
            // restored one.
            Wolf wolf = Assert.Single(UnityEngine.Object.FindObjectsOfType<Wolf>());
            Assert.Equal(saved.Item8, wolf.transform.position);
            Assert.Equal(0.7f, wolf.GetHp(), 4);
            Pet pet = Assert.Single(p.pets);
            // Only the pet may differ, by under half a unit; player and wolf positions must match
            // exactly.
            Assert.True(Vector3.Distance(saved.Item9, pet.transform.position) < 0.5f);
        }

        [Fact]
        public void Pause_Twice_StopsAndResumesTime_WithAnalytics()
        {
            Game.Start();
            Events.Clear();

            Gui.Pause();
            float t = Time.time;
            Game.Wait(1);
            // An unchanged Time.time across a one-second wait shows the pause froze scaled time.
            Assert.Equal(t, Time.time);
            Assert.True(Gui.pause_canvas.enabled);
            Assert.False(Gui.game_canvas.enabled);
            Gui.Pause();
            Game.Wait(1);
            Assert.True(Time.time > t);
            Assert.False(Gui.pause_canvas.enabled);
            Assert.True(Gui.game_canvas.enabled);
            Assert.Equal(new[] { "Pause", "Resume" }, Events);
        }

        [Fact]
        public void Lose_ShowsDaysSurvived_AndContinueForAnAdResumes()
        {
            Game.Start();
            WorldManager.Instance.time.day = 2;

            Game.Player.ReceiveDamage(100, TipType.Mobs);
            float t = Time.time;
            Game.Wait(1);
            Assert.Equal(t, Time.time);
            Assert.True(Gui.lose_canvas.enabled);
            Assert.False(Gui.game_canvas.enabled);
            Assert.Equal("2", Gui.daysSurvive_text.text);
            // Continuing must refill health and food to full, close the lose screen and set the
            // clock running again.
            Gui.RewardContinue();
            Assert.Equal(1f, Game.Player.Hp);
            Assert.Equal(1f, Game.Player.Satiety);
            Assert.False(Gui.lose_canvas.enabled);
            Assert.True(Gui.game_canvas.enabled);
            Game.Wait(1);
            Assert.True(Time.time > t);
        }

        [Fact]
        public void RestartWithoutSave_StartsANewGame_AndMainMenuLoadsTheMenu()
        {
            Game.Start();
            Game.Player.SetExp(150);
            Inventory.Instance.AddItem(ItemType.RES_WOOD, 5);

            Gui.Restart();
            Game.Wait(0.1f);
            Assert.Equal(1, Game.Player.Level);
            Assert.Equal(0, Game.Count(ItemType.RES_WOOD));
            // Captured before MainMenu, since once the menu scene loads no GUIManager remains, as
            // asserted below, and Gui could no longer reach this canvas.
            Canvas loading = Gui.loading_canvas;
            Events.Clear();
            Gui.MainMenu();
            Assert.True(loading.enabled);
            Assert.Equal(new[] { "MainMenu_FromGame" }, Events);
            Assert.Equal("Menu", EngineHost.ActiveScene);
            Assert.Null(Game.Find<GUIManager>());
            Assert.Empty(Game.Errors);
        }

        [Fact]
        public void Tutorial_ShowsPagesInTurn_WithTimeFrozenUntilItEnds()
        {
            Game.Start();
            var pages = Gui.tutorials;

            Gui.StartTutorial();
            float t = Time.time;
            Game.Wait(1);
            Assert.Equal(t, Time.time);
            Assert.True(Gui.tutorial_canvas.enabled);
            Assert.True(pages[0].activeSelf);
            // Each NextTutorial shows only the next page; after the third page it closes the
            // tutorial and timeScale must be back at 1.
            Gui.NextTutorial();
            Assert.Equal(new[] { false, true, false }, pages.Select(g => g.activeSelf));
            Gui.NextTutorial();
            Assert.True(pages[2].activeSelf);
            Gui.NextTutorial();
            Assert.False(Gui.tutorial_canvas.enabled);
            Assert.Equal(1f, Time.timeScale);
            Gui.StartTutorial();
            Assert.Equal(new[] { true, false, false }, pages.Select(g => g.activeSelf));
            Gui.SkipTutorial();
            Assert.False(Gui.tutorial_canvas.enabled);
            Assert.DoesNotContain(pages, g => g.activeSelf);
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void Hunger_FoodFalls_ThenHp_AndRewardsShowBelowHalf()
        {
            Game.Start();
            Player p = Game.Player;

            // Waits add up to 10.5, 110 and 210 seconds: food must read 0.95, then sit below half
            // with its reward shown and the health reward still hidden, then be empty with health
            // already falling.
            Game.Wait(10.5f);
            Assert.Equal(0.95f, p.Satiety, 3);
            Assert.Equal(p.Satiety, Gui.game_food_bar.fillAmount);
            Assert.False(Gui.sat_rewards[0].activeSelf);
            Game.Wait(99.5f);
            Assert.InRange(p.Satiety, 0.4f, 0.49f);
            Assert.True(Gui.sat_rewards[0].activeSelf);
            Assert.False(Gui.hp_rewards[0].activeSelf);
            Game.Wait(100);
            Assert.Equal(0f, p.Satiety);
            Assert.InRange(p.Hp, 0.9f, 0.99f);
            Assert.Equal(p.Hp, Gui.game_hp_bar.fillAmount);
        }

        [Fact]
        public void Language_Russian_TranslatesTexts_Names_AndIsKept()
        {
            Game.Start();

            Gui.SetLanguage(1);
            Assert.Equal("Сохранено", Gui.t_saved.text);
            Assert.Equal("Создать", Gui.t_craft_item.text);
            Assert.Equal("Волк", Game.Find<Wolf>().GetName());
            Gui.ShopCanvas();
            Assert.Equal("10 Wood (рус)\n5 Rock (рус)", Gui.shop_count[0].text);
            Gui.ShopCanvas();
            Gui.TaskCanvas();
            Assert.Equal("Охота: добыть мясо", Gui.current_tasks[0].description.text);
            Game.Start(keepSave: true);
            Assert.Equal(Language.Russian, LocalizationManager.Instance.language);
            Assert.Equal("Сохранено", Gui.t_saved.text);
        }

        [Fact]
        public void TestingPanel_SliderSetsHp_AndSetHandEquipsTheHand()
        {
            Game.Start();
            Inventory.Instance.AddItem(ItemType.TOOL_AXE_STONE, 1);
            Gui.B_Inventory();
            Gui.B_cell(0);
            Gui.B_use();

            // The stub Slider raises no event when value changes, so the test sets it and then
            // calls SliderHp itself.
            Gui.sliderhp.value = 0.3f;
            Gui.SliderHp();
            Assert.Equal(0.3f, Game.Player.Hp);
            Assert.Equal(0.3f, Gui.game_hp_bar.fillAmount);
            Assert.Equal(ItemType.TOOL_AXE_STONE, WeaponManager.Instance.current_weapon.GetItemType());
            Gui.B_Inventory();
            // With the inventory open, SetHand must swap back to the bare hand, close the
            // inventory and leave time running.
            Gui.SetHand();
            Assert.Equal(ItemType.TOOL_HAND, WeaponManager.Instance.current_weapon.GetItemType());
            Assert.False(Gui.inv_canvas.enabled);
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void UiAndCamera_PanelsScaleInWhilePaused_PropsMove_AndMobsCullAt50()
        {
            Game.Start();
            Transform flag = Game.Find<Shake>().transform, fan = Game.Find<Rotor>().transform;
            Vector3 flagScale = flag.localScale;
            Quaternion fanTurn = fan.rotation;

            Gui.Pause();
            Transform pausePanel = Gui.tweens_pause[0].transform;
            // Panels start at zero scale and must reach full size while paused, when scaled time
            // is frozen, which the iTween stub allows only for a tween with ignoretimescale.
            Assert.Equal(0f, pausePanel.localScale.x);
            Game.Wait(1);
            Assert.Equal(1f, pausePanel.localScale.x, 3);
            Gui.Pause();
            Gui.TaskCanvas();
            Transform taskPanel = Gui.current_tasks[2].transform;
            Assert.Equal(0f, taskPanel.localScale.y);
            Game.Wait(1.5f);
            Assert.Equal(1f, taskPanel.localScale.y, 3);
            Gui.TaskCanvas();
            Gui.StartTutorial();
            Transform window = Gui.tutorials[0].GetComponent<CanvasTween>().tween_list[0].transform;
            Assert.Equal(0f, window.localScale.z);
            Game.Wait(1);
            Assert.Equal(1f, window.localScale.z, 3);
            Gui.SkipTutorial();
            // Flag and fan were captured before any pause; a tenth of a second of running time
            // after the tutorial must have changed both.
            Game.Wait(0.1f);
            Assert.NotEqual(flagScale, flag.localScale);
            Assert.NotEqual(fanTurn, fan.rotation);
            Assert.Equal(50f, Camera.main.layerCullDistances[13]);
        }

        [Fact]
        public void SetExp_RaisesAtMostOneLevelPerCall()
        {
            Game.Start();
            Player p = Game.Player;

            // SetExp adds to the current exp: 40 gives 40/100 = 0.4; then 40 + 310 = 350 crosses
            // 100 once, leaving 250 at level 2, or 250/200 = 1.25, since one call takes one level;
            // SetExp(0) takes the pending one, 250 - 200 = 50 at level 3, where 0.1 means 500 is
            // needed.
            p.SetExp(40);
            Assert.Equal((1, 40, 0.4f), (p.Level, p.Exp, p.ExpPercent));
            p.SetExp(310);
            Assert.Equal((2, 250, 1.25f), (p.Level, p.Exp, p.ExpPercent));
            Assert.Equal("/200 xp", Gui.game_exp_t_2.text);
            p.SetExp(0);
            Assert.Equal((3, 50, 0.1f), (p.Level, p.Exp, p.ExpPercent));
            foreach (int e in new[] { 450, 1000, 2000, 5000, 7500, 10000, 20000 }) p.SetExp(e);
            Assert.Equal((9, 20000, 1f), (p.Level, p.Exp, p.ExpPercent)); // the last level is not left
            Assert.Equal("/20000 xp", Gui.game_exp_t_2.text);
        }

        [Fact]
        public void WorldClock_RollsOverMidnightIntoTheNextDay()
        {
            Game.Start();

            WorldManager.Instance.SetTime(new WorldTime { hour = 23, minute = 59, day = 4 });
            Game.Wait(0.45f);
            Assert.Equal("00:00", Gui.t_time.text);
            Assert.Equal("5", Gui.t_day.text);
            var t = new WorldTime { hour = 23, minute = 30, day = 1 };
            // 75 minutes from 23:30 gives 24:45, which wraps to 00:45 and moves day 1 to day 2.
            t.ChangeMinute(75);
            Assert.Equal(("00:45", 2), (t.StringTime(), t.day));
        }

        [Fact]
        public void SaveAndLoad_RestoresExactValues_AndADoneQuestDoesNotPayAgain()
        {
            Game.Start();
            Player p = Game.Player;
            // Get_meat completes quest 0, Build_cube only the first of quest 4's two goals, and
            // Move_walk sets quest 1's first goal to 7.5, all checked after reloading.
            TaskManager.Instance.SendTask(QuestAction.Get_meat, 1);
            TaskManager.Instance.SendTask(QuestAction.Build_cube, 1);
            TaskManager.Instance.SendTask(QuestAction.Move_walk, 7.5f);
            p.ReceiveDamage(37, TipType.Mobs);
            var saved = (p.Hp, p.Exp, Game.Count(ItemType.FOOD_MEAT_COOKED));

            GameManager.Instance.Save();
            PlayerPrefs.SetInt("m", 1);
            Game.Start(keepSave: true);

            p = Game.Player;
            var quests = TaskManager.Instance.taskList;
            Assert.Equal(saved, (p.Hp, p.Exp, Game.Count(ItemType.FOOD_MEAT_COOKED)));
            Assert.Equal(7.5f, quests[1].taskList[0].current_value);
            Assert.Equal((true, false, false), (quests[4].taskList[0].isCompleted, quests[4].taskList[1].isCompleted, quests[4].IsCompleted()));
            Assert.True(quests[0].IsCompleted());
            // Sending the finished quest's action again must leave health, exp and cooked meat
            // unchanged, so a loaded completed quest pays nothing twice.
            TaskManager.Instance.SendTask(QuestAction.Get_meat, 1);
            Assert.Equal(saved, (p.Hp, p.Exp, Game.Count(ItemType.FOOD_MEAT_COOKED)));
        }

        [Fact]
        public void ReceiveDamage_DropsHitsWithinCooldown_AndOnlyMobHitsFlashAndSound()
        {
            Game.Start();
            Player p = Game.Player;
            Func<int> sounds = () => p.aud_receiveDamage0.playCount + p.aud_receiveDamage1.playCount;

            p.ReceiveDamage(10, TipType.Mobs);
            // The second hit in the same moment is dropped: 10 damage takes health from 1 to 0.9
            // only once, with one flash and one sound.
            p.ReceiveDamage(10, TipType.Mobs);
            Assert.Equal(0.9f, p.Hp, 4);
            Assert.True(Gui.dmgImage.gameObject.activeSelf);
            Assert.Equal(1, sounds());
            Game.Wait(0.7f);
            p.ReceiveDamage(10, TipType.Mobs);
            Assert.Equal(0.9f, p.Hp, 4);
            Assert.False(Gui.dmgImage.gameObject.activeSelf);
            Game.Wait(0.1f);
            // At 0.8 seconds a hunger hit lands, taking health to 0.8, yet brings neither flash
            // nor sound.
            p.ReceiveDamage(10, TipType.Hunger);
            Assert.Equal(0.8f, p.Hp, 4);
            Assert.False(Gui.dmgImage.gameObject.activeSelf);
            Assert.Equal(1, sounds());
        }

        [Fact]
        public void Language_WithoutAnEntry_FallsBackToTheFirst()
        {
            Game.Start();
            Gui.SetLanguage(1);

            // Index 2 has no texts of its own, so the first language's texts, here English, must
            // show through.
            Gui.SetLanguage(2);
            Assert.Equal("Saved", Gui.t_saved.text);
            Assert.Equal("Wolf", Game.Find<Wolf>().GetName());
        }
    }
}
