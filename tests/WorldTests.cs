/*
 * Runs end-to-end checks on the world clock, weather, sleep, ads, shop, map and airplane cargo.
 * Each test starts a fresh game with Game.Start, drives it through GUIManager calls and Game.Wait,
 * then asserts on the singletons' state, the rendered UI text and the game log. The waits are
 * tuned to the durations each feature needs, so changing a timing in the game will shift these
 * numbers. Most tests end by checking that Game.Errors stayed empty.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Survival.Core;

namespace Survival.Tests
{
    public class WorldTests
    {
        static GUIManager Gui { get { return GUIManager.Instance; } }
        static WorldManager World { get { return WorldManager.Instance; } }

        /// <summary>
        /// Rotates Vector3.forward by the given pitch and requires the sun's forward vector to
        /// match it to three decimals. For example, 180 expects a forward of (0, 0, -1).
        /// </summary>
        static void SunAt(float angle)
        {
            Assert.Equal(0, Vector3.Distance(Quaternion.Euler(angle, 0, 0) * Vector3.forward, World.sun.forward), 3);
        }

        /// <summary>
        /// Compares every part of a weather spec with the live values. The fog colour is converted
        /// to Color32 so the check compares bytes rather than floats.
        /// </summary>
        static void WeatherIs(Weather.WeatherSpec spec)
        {
            Assert.Equal(spec.lightingScale, World.weather.lightingScale, 4);
            Assert.Equal(spec.shadowScale, World.weather.shadowScale, 4);
            Assert.Equal(spec.fogDistance, RenderSettings.fogEndDistance, 2);
            Assert.Equal(spec.fogColor, (Color32)RenderSettings.fogColor);
        }

        [Fact]
        public void DayAndNightFollowTheClockAndSwitchTheMusic()
        {
            Game.Start();
            AudioSource music = AudioManager.Instance.music;
            Assert.Equal("day music", music.clip.name);
            // 0.45 s of play moves the clock forward by at least one game minute, so 08:01 is
            // shown here and 18:00 after the later jump from 17:59.
            Game.Wait(0.45f);
            Assert.Equal("08:01", Gui.t_time.text);
            SunAt(30.25f);
            Assert.Equal(8 / 12f, World.sunLight.intensity, 4);
            Assert.Equal(0.381f, World.skyBox.GetFloat("_Exposure"), 4);
            Assert.Equal(0.05f, World.skyBox.GetFloat("_Rotation"), 4);

            // Jumping the clock to 17:54 checks the skybox exposure just before the evening
            // switch: 0.19 here, against 0.185 at 18:00.
            World.time.hour = 17;
            World.time.minute = 54;
            Game.Wait(0.45f);
            Assert.Equal(0.19f, World.skyBox.GetFloat("_Exposure"), 4);
            World.time.minute = 59;
            Game.Wait(0.45f);
            Assert.Equal("18:00", Gui.t_time.text);
            SunAt(180);
            Assert.Equal(0.5f, World.sunLight.intensity, 4);
            Assert.Equal(0.185f, World.skyBox.GetFloat("_Exposure"), 4);
            Assert.Equal(0.15f, World.skyBox.GetFloat("_Rotation"), 4);
            // At 18:00 the phase turns to Night, and the music clip swaps and keeps playing.
            Assert.Equal(DayPhase.Night, World.timeOfDay);
            Assert.Equal("night music", music.clip.name);
            Assert.True(music.isPlaying);
            Assert.Empty(Game.Errors);
        }

        [Fact]
        public void WeatherMovesToEachSpecAndDustShowsParticles()
        {
            Game.Start();
            Weather w = World.weather;
            GameObject dust = w.dustSpec.particle.gameObject;
            Gui.SetFog();
            // 10.5 s is long enough for the change to fog to finish. The sun intensity then equals
            // hour / 12 scaled by 0.8.
            Game.Wait(10.5f);
            WeatherIs(w.fogSpec);
            Assert.Equal(World.time.hour / 12f * 0.8f, World.sunLight.intensity, 4);
            Assert.False(dust.activeSelf);

            Gui.SetDust();
            // Going from fog to dust is still unfinished after 10.5 s, and the particles stay off
            // until the dust spec is reached at about 20.5 s.
            Game.Wait(10.5f);
            Assert.False(dust.activeSelf);
            Game.Wait(10);
            WeatherIs(w.dustSpec);
            Assert.True(dust.activeSelf);

            Gui.SetSunny();
            Game.Wait(10.5f);
            WeatherIs(w.sunnySpec);
            Assert.False(dust.activeSelf);
            Assert.Equal(WeatherType.Sunny, w.weatherType);
            Assert.Empty(Game.Errors);
        }

        [Fact]
        public void WeatherRequestDuringATransitionIsDropped()
        {
            Game.Start();
            Gui.SetDust();
            Game.Wait(5);
            // A fog request made 5 s into the dust change is ignored. The type stays Dust and the
            // dust spec is reached by 11.5 s with its particles on.
            Gui.SetFog();
            Assert.Equal(WeatherType.Dust, World.weather.weatherType);
            Game.Wait(6.5f);
            WeatherIs(World.weather.dustSpec);
            Assert.True(World.weather.dustSpec.particle.gameObject.activeSelf);
        }

        [Fact]
        public void SleepFadesInRunsEightHoursAndResumesPlay()
        {
            Game.Start();
            Gui.Sleep();
            // After 1 s the sleep screen is fading in: time is paused, the game canvas is hidden
            // and the background alpha is part-way. Sleep therefore keeps running while timeScale
            // is 0.
            Game.Wait(1);
            Assert.True(Gui.sleep_canvas.enabled);
            Assert.False(Gui.game_canvas.enabled);
            Assert.Equal(0f, Time.timeScale);
            Assert.InRange(Gui.i_sl_bg.color.a, 0.3f, 0.9f);
            // By 7.5 s the timer shows 16:00 with the bar full, the canvases are swapped back and
            // timeScale is 1 again.
            Game.Wait(6.5f);
            Assert.Equal("16:00", Gui.t_sl_timer.text);
            Assert.Equal(1f, Gui.i_sl_bar.fillAmount);
            Assert.False(Gui.sleep_canvas.enabled);
            Assert.True(Gui.game_canvas.enabled);
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(16, World.time.hour);
            // One more second moves the clock past 16:00, which shows the normal clock runs again
            // after waking.
            Game.Wait(1);
            Assert.StartsWith("16:0", Gui.t_time.text);
            Assert.NotEqual("16:00", Gui.t_time.text);
        }

        [Fact]
        public void InterstitialAdShowsPast120SecondsAndTheAdsPanelShowsBothTimers()
        {
            Game.Start();
            AdsManager ads = AdsManager.Instance;
            // Stands for 119.5 s of play, as the clock may be set forward.
            ads.lastAds = ads.lastRewardAds = 119.5f;
            // At about 119.8 s no interstitial has shown. At about 120.3 s one has, and lastAds
            // has been reset.
            Game.Wait(0.3f);
            Assert.DoesNotContain(Game.Log, l => l.Contains("shown video"));
            Game.Wait(0.5f);
            Assert.Contains(Game.Log, l => l.EndsWith("shown video"));
            Assert.InRange(ads.lastAds, 0, 0.5f);

            // The first call opens the panel and pauses time, the second closes it. The reward
            // timer has reached about 120.3 s and is shown in whole seconds as 120sec.
            Gui.AdsCanvas("ads");
            Assert.True(Gui.adsCanvas.enabled);
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal("ads", Gui.adsText.text);
            Assert.Equal("last ad: 0sec", Gui.adTimeText.text);
            Assert.Equal("last reward: 120sec", Gui.rewardTimeText.text);
            Gui.AdsCanvas("ads");
            Assert.False(Gui.adsCanvas.enabled);
            Assert.Equal(1f, Time.timeScale);
        }

        [Theory]
        [InlineData(0)]
        [InlineData(1)]
        public void RewardStatsFillsHpOrFoodAfterAWatchedAd(int stat)
        {
            Game.Start();
            // Sets HP to 0.3 through the slider. During the 4.1 s wait satiety drops to 0.98, so
            // each case can check that the other stat was left alone.
            Gui.sliderhp.value = 0.3f;
            Gui.SliderHp();
            Game.Wait(4.1f);
            Gui.RewardStats(stat);
            Assert.Equal(stat == 0 ? 1f : 0.3f, Game.Player.Hp, 4);
            Assert.Equal(stat == 1 ? 1f : 0.98f, Game.Player.Satiety, 4);
            // hp_rewards[0] is active only after a food reward.
            Assert.Equal(stat == 1, Gui.hp_rewards[0].activeSelf);
            Assert.Equal(0f, AdsManager.Instance.lastRewardAds);
            Assert.Contains(Game.Log, l => l.EndsWith("shown rewardedVideo"));
        }

        [Fact]
        public void ShopListsOffersByLanguageAndGrantsAPackWithACooldown()
        {
            Game.Start();
            // ShopCanvas toggles the shop, so the second call closes it before the language
            // changes and the third call reopens it with the translated offers.
            Gui.ShopCanvas();
            Assert.Equal("10 Wood\n5 Rock", Gui.shop_count[0].text);
            Gui.ShopCanvas();
            Gui.SetLanguage(1);
            Gui.ShopCanvas();
            Assert.Equal("3 Meat (рус)\n2 Water (рус)", Gui.shop_count[1].text);

            // A purchase plays a rewarded video, grants the pack and closes the shop. It also
            // starts a 120 s cooldown, shown in whole seconds on the buy buttons.
            Gui.BuyInShop(2);
            Assert.Equal(3, Game.Count(ItemType.RES_METAL_BAR));
            Assert.Equal(8, Game.Count(ItemType.RES_WOOD_BOARD));
            Assert.Contains(Game.Log, l => l.EndsWith("shown rewardedVideo"));
            Assert.False(Gui.shop_canvas.enabled);
            Assert.Equal("120 sec", Gui.shop_buy_text[0].text);
            Game.Wait(1.1f);
            Assert.Equal("119 sec", Gui.shop_buy_text[3].text);
            Gui.ShopCanvas();
            // While the cooldown runs, a purchase grants nothing and the shop stays open.
            Gui.BuyInShop(3);
            Assert.Equal(0, Game.Count(ItemType.FOOD_MEDKIT));
            Assert.True(Gui.shop_canvas.enabled);
            Gui.ShopCanvas();

            Gui.StarterPacksCanvas();
            Assert.Equal("Rod (рус)\n5 Cube wood (рус)\n2 Seeds melon (рус)\nMap (рус)", Gui.t_starter[1].text);
            Gui.BuyStarterPack(0);
            Assert.False(Gui.starterPack_canvas.enabled);
            Assert.Equal(10, Game.Count(ItemType.RES_ARROW));
            Assert.Equal(1, Game.Count(ItemType.TOOL_BOW));
            Assert.Empty(Game.Errors);
        }

        [Fact]
        public void MapShowsPlayerAndTrackerMarkersUntilClosed()
        {
            Game.Start();
            Assert.False(Gui.map_button.gameObject.activeSelf);
            Gui.StarterPacksCanvas();
            // Starter pack 1 contains the Map, and buying it reveals the map button.
            Gui.BuyStarterPack(1);
            Assert.True(Gui.map_button.gameObject.activeSelf);
            // Holding the DY axis for 1 s moves the player so the map position is not trivially
            // zero.
            EngineHost.SetAxis("DY", 1);
            Game.Wait(1);
            EngineHost.SetAxis("DY", 0);
            Vector3 p = Game.Player.transform.position;

            Gui.B_Map_Canv();
            Assert.True(Gui.map_canvas.enabled);
            // The player icon is placed at half the world x and z.
            Assert.Equal(new Vector3(p.x / 2, p.z / 2, 0), Gui.i_player.rectTransform.localPosition);
            Transform map = Gui.i_map.transform;
            // The tracker marker is appended as the last of three map children, at (10, -10) with
            // the tracker's sprite.
            Image marker = map.GetChild(map.childCount - 1).GetComponent<Image>();
            Assert.Equal(3, map.childCount);
            Assert.Equal(new Vector3(10, -10, 0), marker.rectTransform.localPosition);
            Assert.Equal(Game.Find<Tracker>().sprite, marker.sprite);
            Gui.B_Map_Canv();
            // Unity's Destroy takes effect at the end of the frame, so the child count is checked
            // only after a short wait.
            Game.Wait(0.1f);
            Assert.Equal(2, map.childCount);
            Assert.False(Gui.map_canvas.enabled);
            Assert.True(Gui.game_canvas.enabled);
        }

        [Fact]
        public void AirplaneLoadsAreShownThenTaken()
        {
            Game.Start();
            AirplaneManager air = AirplaneManager.Instance;
            // current_loads holds indices into loadType, and the first three loads fill the three
            // icon and count slots.
            var loads = air.current_loads.Select(i => air.loadType[i]).ToArray();
            Gui.LoadCanvas();
            Assert.True(Gui.load_canvas.enabled);
            for (int i = 0; i < 3; i++)
            {
                Assert.Equal(ItemManager.Instance.GetItemInfo(loads[i].itemType).sprite, Gui.i_load_icon[i].sprite);
                Assert.Equal(loads[i].count.ToString(), Gui.t_load_count[i].text);
            }
            Gui.TakeLoads();
            Assert.False(Gui.load_canvas.enabled);
            // Loads can share an item type, so each type's inventory count must equal the sum of
            // its loads.
            foreach (var type in loads.Select(l => l.itemType).Distinct())
                Assert.Equal(loads.Where(l => l.itemType == type).Sum(l => l.count), Game.Count(type));
        }
    }
}
