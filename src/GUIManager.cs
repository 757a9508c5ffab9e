/*
 * Runs the in-game screens from one scene singleton: the HUD bars, pause, tutorial, sleep,
 * inventory, chest, crafting, map, shop, starter pack, cargo, task, pet shop and testing panels.
 * Most panels are Canvases toggled by a public button handler that opens on the first call and
 * closes on the next. Many of these handlers also set Time.timeScale to 0 while open and back to 1
 * on close, and hide or restore the HUD through GameCanvas. Animations that must keep running
 * during that pause use unscaled time or realtime waits. Items, recipes, tasks and world time live
 * in other singletons; this class holds only selections, cooldowns, timers and the widgets it
 * creates. Init must run once a player exists on GameManager, because the bar, mode and use
 * handlers read the cached player.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Survival.Core;

namespace Survival
{
	public class GUIManager : MonoBehaviour {
		
		/// <summary>
		/// Assigned in Awake, so other scripts can reach the manager through Instance only after
		/// this object has awoken.
		/// </summary>
		private static GUIManager instance;
		public static GUIManager Instance { get { return instance; } }

		[Header("Common")]
		public AudioSource auSource;
		public AudioClip auClip_button;
		public AudioClip auClip_craft;

		
		[Header("Game UI")]
		[Space(12)]
		public Canvas game_canvas;
			public Canvas lose_canvas;
			public Canvas loading_canvas;
				public Text daysSurvive_text;
			public Image game_hp_bar;
			public Image game_food_bar;
			public Image game_exp_bar;
			public Text game_exp_t_0;
			public Text game_exp_t_1;
			public Text game_exp_t_2;
			public Image attack_image;
			public Button b_build_exit;
			public GameObject b_rotate;
			public Text t_block_count;
		public ControlMode gameMod;
		/// <summary>
		/// Tool held before build mode was entered; SetBuildMode records it and SetGameMode equips
		/// it again on leaving.
		/// </summary>
		ItemType prev_tool;
		Player player;
			public Text t_time;
			public Text t_day;
		public Image fishing_bg;
		public Image fishing_fill;
		public List<GameObject> hp_rewards;
		public List<GameObject> sat_rewards;
		public Image tool_hp_bg;
		public Image tool_hp_feel;
		public Button map_button;
		public Image aim;
		public Image dmgImage;
		public Button b_toPlace;
		public Image taskNotification;
		
		/// <summary>
		/// Level and exp seen at the previous BarsRefresh, compared with the current values to
		/// decide whether the HUD numbers get the accent animation.
		/// </summary>
		int prev_upd_lvl;
		int prev_upd_xp;

		[Header("Menu")]
		[Space(12)]
		public Canvas pause_canvas;
			public Image pause_disabling;
			public Text t_saving;
			public Text t_saved;
			public Text t_save_percent;
		/// <summary>
		/// Tracks which branch of the Pause toggle runs next, since the pause canvas state alone is
		/// not checked.
		/// </summary>
		bool pause;

		[Header("Tutorial")]
		[Space(12)]
		public Canvas tutorial_canvas;
			public List<GameObject> tutorials;
		int current_tutorial;
		
		
		[Space(12)]
		[Header("Inventory UI")]
			public Canvas inv_canvas;
				public Image inv_hp_bar;
				public Image inv_food_bar;
				public Image inv_exp_bar;
				public Text inv_exp_t_0;
				public Text inv_exp_t_1;
				public Text inv_exp_t_2;
				public Button use_button;
				public Sprite use_active;
				public Sprite use_desactive;
				public Image[] inv_icons = new Image[24];
				public Image[] inv_accent = new Image[24];
				public Text[] inv_count = new Text[24];
				public RectTransform inv_scroll_content;
			/// <summary>
			/// Index of the selected inventory cell, or -1 when nothing is selected; the delete and
			/// use buttons act on this cell.
			/// </summary>
			int inv_index;


		// --- Chest UI --- //
		[Space(12)]
		[Header("Chest UI")]
			public Canvas chest_canvas;
				public Image[] chest_icons;
				public Image[] chest_accent;
				public Text[] chest_count;
				public Image[] chest_inv_icons;
				public Image[] chest_inv_accent;
				public Text[] chest_inv_count;
				public Button chest_button;
				public Sprite chest_b_right;
				public Sprite chest_b_left;
				public RectTransform chest_content;
		/// <summary>
		/// Chest whose contents the chest panel shows and edits, set each time the panel is opened.
		/// </summary>
		Chest current_chest;
		/// <summary>
		/// At most one of chest_inv_index and chest_index is not -1 at a time, and that one decides
		/// which way ChestMove transfers an item.
		/// </summary>
		int chest_inv_index;
		int chest_index;


		// --- Craft UI --- //
		[Space(12)]
		[Header("Craft UI")]
			public Canvas crf_canvas;
				public Image[] crf_categories;
				public Sprite[] crf_cat_sprite;
				public GameObject[] crf_cells = new GameObject[32];
				public Image[] crf_icons = new Image[32];
				public Image[] crf_accent = new Image[32];
				public Text[] crf_inv_count = new Text[32];
				/// <summary>
				/// Maps each visible craft cell to an index in CraftManager.recipes, because
				/// Refresh_Craft packs only the recipes of one group into the first cells.
				/// </summary>
				int[] recipe_id = new int[32];
				int rec_count;
				int crf_index;
				bool canCraft;
				/// <summary>
				/// Number of crafts still available through a rewarded ad; Awake starts it at 2 and
				/// IRewTimer gives one back after each 60 second countdown.
				/// </summary>
				int crf_rew_count;
				float crf_rew_timer;
				/// <summary>
				/// True while an IRewTimer coroutine is running, so a second reward craft does not
				/// start a parallel countdown.
				/// </summary>
				bool isIRewTimer;
				public ScrollRect scroll_view;
				public RectTransform crf_scroll_content;
				public Image craftItemImage;
       			public Text craftItemText;
				public Image[] resourceImage = new Image[3];
				public RectTransform[] resourceCell = new RectTransform[3];
				public Text[] resourceText = new Text[3];
				public Vector3 respos1;
				public Vector3[] respos2;
				public Vector3[] respos3;
			public Button b_craft_item;
			public Text t_craft_item;
			public Sprite[] s_craft_item;
			public Image i_crf_bar_bg;
			public Image i_crf_bar;
			public Image i_crf_ray_target;
			public Text t_crf_bar_percent;
			public Text t_crf_bench;
			public Text t_crf_fire;
			public Text t_crf_stove;
			public Text t_crf_space_inv;


		[Space(12)]
		[Header("Map UI")]
			public Canvas map_canvas;
			public Image i_map, i_player, i_tracker;
				/// <summary>
				/// Marker images spawned on the map for each Tracker; they are destroyed and the
				/// list cleared whenever the map closes.
				/// </summary>
				private List<Image> markers = new List<Image>();
				List<Tracker> trackers = new List<Tracker>();


		[Space(12)]
		[Header("Sleep UI")]
			public Canvas sleep_canvas;
			public Image i_sl_bg;
			public Image i_sl_bar_bg, i_sl_bar;
			public Text t_sl_timer, t_sl_text;
		/// <summary>
		/// Copy of the world time that the sleep screen advances step by step before writing it
		/// back to WorldManager.
		/// </summary>
		WorldTime sleepTime;


		[Space(12)]
		[Header("Shop UI")]
			public Canvas shop_canvas;
			public Text[] shop_count;
			/// <summary>
			/// Seconds left on the shop purchase cooldown; BuyInShop only goes through while this
			/// is exactly 0.
			/// </summary>
			float shopFreeCD;
			public Image[] shop_buy;
			public Text[] shop_buy_text;
			public Sprite[] shop_buy_sprites;


		[Space(12)]
		[Header("Starter Packs UI")]
			public Canvas starterPack_canvas;
			public Text[] t_starter;

		
		[Space(12)]
		[Header("Load")]
			public Canvas load_canvas;
			public Text[] t_load_count;
			public Image[] i_load_icon;


		[Space(12)]
		[Header("Tween")]
		public TweenUI[] tweens_pause;
		public TweenUI[] tweens_craft;
		public TweenUI[] tweens_inventory;
		public TweenUI[] tweens_shop;
		public TweenUI[] tweens_starter;
		public TweenUI[] tweens_map;
		public TweenUI[] tweens_lose;
		public TweenUI[] tweens_load;
		public TweenUI[] tweens_tasks;


		[Space(12)]
		[Header("Task UI")]
		public Canvas task_canvas;
		public RectTransform task_content;
		public RectTransform task_content_anchor;
		public TaskPanel taskPanel_prefab;
		public List<TaskPanel> current_tasks;
		public Sprite task_complete_sprite;
		public Sprite task_notcomplete_sprite;
		public Image b_daily_im, b_ndaily_im;
		public Sprite b_active, b_disactive;
		
		[Space(12)]
		[Header("PetShop UI")]
		public Canvas petShop_canvas;
		public Image[] pet_image;
		public Button[] pet_buy_button;
		public Text[] pet_name,
					 pet_buy_text,
					 pet_lock_text;
		public Sprite[] pet_buy_sprites;


		[Space(12)]
		[Header("Testing")]
		public Slider sliderhp;
		public Canvas adsCanvas;
		public Text adsText;
		public Text adTimeText, rewardTimeText;


		void Awake () {
			// The singleton is overwritten by whichever GUIManager awakes last; there is no
			// duplicate check.
			instance = this;

			// Two ad-reward crafts are available at the start of a session, with no countdown
			// running.
			crf_rew_count = 2;
			crf_rew_timer = 0;
		}

		public void ButtonSound () {
			auSource.PlayOneShot (auClip_button);
		}

		public void Init () {
			lose_canvas.enabled = false;
			pause_canvas.enabled = false;

			// Shows the HUD and decides on map button visibility before the player reference is
			// cached.
			GameCanvas (true);

			map_canvas.enabled = false;

			gameMod = ControlMode.GAME;

			// Caches the player so later handlers avoid going through GameManager on every
			// refresh.
			player = GameManager.Instance.player;

			BarsRefresh ();
			attack_image.sprite = ItemManager.Instance.GetItemInfo(ItemType.TOOL_HAND).sprite;

			// The baselines are reset after the refresh, so the second BarsRefresh sees no change
			// and plays no accent.
			prev_upd_lvl = player.Level;
			prev_upd_xp = player.Exp;
			BarsRefresh();
		}

		void GameCanvas (bool show) {
			// The map button appears only while the inventory holds at least one OTHER_MAP item,
			// and this is re-checked each time the HUD is shown.
			if (show) {
				game_canvas.enabled = true;
				if (Inventory.Instance.ItemCount(ItemType.OTHER_MAP) > 0) { map_button.gameObject.SetActive(true); }
				else { map_button.gameObject.SetActive(false); }
			}
			else { game_canvas.enabled = false; }
		}

		/// <summary>
		/// Writes to the HUD bars when the game canvas is on, otherwise to the inventory copies.
		/// With Level 3, Exp 40 and levelExp[3] of 100 the HUD shows 3, 40 and /100 xp, and the
		/// inventory shows level 3, 40/ and 100 xp. Hp, Satiety and ExpPercent go straight into
		/// fillAmount, which Unity clamps to the 0 to 1 range.
		/// </summary>
		public void BarsRefresh () {
			if(game_canvas.enabled)
			{
				game_hp_bar.fillAmount = player.Hp;
				game_food_bar.fillAmount = player.Satiety;
				game_exp_bar.fillAmount = player.ExpPercent;
				game_exp_t_0.text = player.Level.ToString();
				// The accent animation plays only when the value differs from the one stored at
				// the previous call.
				if(prev_upd_lvl != player.Level) StartCoroutine(IExpAccent(game_exp_t_0));
				game_exp_t_1.text = player.Exp.ToString();
				if(prev_upd_xp != player.Exp) StartCoroutine(IExpAccent(game_exp_t_1));
				game_exp_t_2.text = "/"+player.levelExp[player.Level]+" xp";
			}
			else
			{
				inv_hp_bar.fillAmount = player.Hp;
				inv_food_bar.fillAmount = player.Satiety;
				inv_exp_bar.fillAmount = player.ExpPercent;
				inv_exp_t_0.text = "level "+player.Level;
				inv_exp_t_1.text = player.Exp+"/";
				inv_exp_t_2.text = player.levelExp[player.Level]+" xp";
			}
			prev_upd_lvl = player.Level;
			prev_upd_xp = player.Exp;
		}

		/// <summary>
		/// Pops the text to 1.32 scale and shrinks it by 0.01 over 32 fixed steps back to 1.00.
		/// Meanwhile it doubles the blue channel of the yellow color until it hits 255, fading it
		/// toward white.
		/// </summary>
		IEnumerator IExpAccent (Text text) {
			const byte firstValue = 255;
			// Color.yellow converts to a Color32 with a small non-zero blue of 4, so doubling
			// gives 8, 16, 32, 64, 128, then 256 capped to 255 within seven steps; a zero blue
			// would never change.
			Color32 startColor = Color.yellow;
			text.color = startColor;
			float decSize = 1.32f;
			
			text.rectTransform.localScale = new Vector3(decSize, decSize, 1);
			
			for(int i = 0; i < 32; i++)
			{
				// Waits on fixed updates, so the timing follows the physics step rather than the
				// frame rate.
				yield return new WaitForFixedUpdate();
				decSize -= 0.01f;
				text.rectTransform.localScale = new Vector3(decSize, decSize, 1);
				int newValue = startColor.b * 2;
				if(newValue > firstValue) newValue = firstValue;
				startColor.b = (byte)newValue;
				text.color = startColor;
			}
			// Forces plain white at the end, which also removes the leftover green tint of the
			// yellow start.
			text.color = Color.white;
		}

		public void DamageImage()
		{
			StartCoroutine(IdmgImage());
		}

		/// <summary>
		/// Flashes the damage overlay red at 0.2 alpha and fades it out over 0.3 seconds of scaled
		/// time. The fade rate is 0.2 / 0.3, about 0.67 alpha per second, so alpha reaches 0 as the
		/// timer runs out.
		/// </summary>
		IEnumerator IdmgImage()
		{
			float timerIn = 0.3f;
			float startAlpha = 0.2f;
			dmgImage.gameObject.SetActive(true);
			Color finColor = new Color(1, 0, 0, startAlpha);
			dmgImage.color = finColor;

			float coef = startAlpha / timerIn;
			do
			{
				float dtime = Time.deltaTime;
				timerIn -= dtime;
				startAlpha -= dtime * coef;
				// Clamped because the last frame's deltaTime can overshoot the remaining time and
				// push alpha below zero.
				if(startAlpha < 0)
					startAlpha = 0;
				finColor.a = startAlpha;
				dmgImage.color = finColor;
				yield return null;
			}
			while(timerIn > 0);

			dmgImage.gameObject.SetActive(false);
		}
		
		public void ToPlaceEnable(bool enable)
		{
			b_toPlace.gameObject.SetActive(enable);
		}
		
		public void TaskNotification()
		{
			// Skips a new slide while one is already visible, since two overlapping runs would
			// each move the panel and leave it off its resting position.
			if(!taskNotification.gameObject.activeSelf)
				StartCoroutine(ITaskNot());
		}

		/// <summary>
		/// Slides the notification 4 units per frame for 70 frames, 280 units in all, holds for 2
		/// seconds of scaled time and slides back the same distance. Because the movement is
		/// counted per frame, the slide takes longer at lower frame rates.
		/// </summary>
		IEnumerator ITaskNot()
		{
			taskNotification.gameObject.SetActive(true);
			yield return new WaitForSeconds(.5f);
			for(int i = 0; i < 70; i++)
			{
				var v = taskNotification.rectTransform.localPosition;
				v.x += 4;
				taskNotification.rectTransform.localPosition = v;
				yield return null;
			}
			yield return new WaitForSeconds(2);
			for(int i = 0; i < 70; i++)
			{
				var v = taskNotification.rectTransform.localPosition;
				v.x -= 4;
				taskNotification.rectTransform.localPosition = v;
				yield return null;
			}
			taskNotification.gameObject.SetActive(false);
		}

		public void StartTutorial () {
			tutorial_canvas.enabled = true;
			tutorials[0].SetActive(true);
			current_tutorial = 0;
			// Freezes the game while the tutorial pages are shown; SkipTutorial restores normal
			// speed.
			Time.timeScale = 0;
		}

		public void NextTutorial () {
			// Advances while a later page exists; on the last page the next press closes the
			// tutorial through SkipTutorial.
			if(current_tutorial < tutorials.Count - 1){
				tutorials[current_tutorial].SetActive(false);
				current_tutorial++;
				tutorials[current_tutorial].SetActive(true);
			}
			else SkipTutorial();
		}

		public void SkipTutorial () {
			tutorial_canvas.enabled = false;
			tutorials[current_tutorial].SetActive(false);
			Time.timeScale = 1;
		}

		public void SetGameMode () {
			gameMod = ControlMode.GAME;
			b_build_exit.gameObject.SetActive(false);
			b_rotate.gameObject.SetActive(false);
			CraftManager.Instance.StopBuildMod();
			// A swimming player keeps whatever is currently equipped instead of getting the stored
			// tool back.
			if(player.playerState != MoveMode.Swiming)
				WeaponManager.Instance.SelectWeapon(prev_tool);
		}
		
		public void SetBuildMode (BuildPiece buildType, ItemType item) {
			// Build mode cannot be entered while swimming; the call then does nothing.
			if(player.playerState != MoveMode.Swiming) {
				gameMod = ControlMode.BUILD;
				b_build_exit.gameObject.SetActive(true);
				attack_image.sprite = ItemManager.Instance.GetItemInfo (item).sprite;
				// Stores the current tool before the hammer replaces it, so SetGameMode can
				// restore it later.
				prev_tool = WeaponManager.Instance.current_weapon.GetItemType();
				CraftManager.Instance.BuildMod (buildType, item);
				// Shows how many of the placeable item the inventory holds when build mode starts.
				t_block_count.text = Inventory.Instance.ItemCount(item).ToString();
				WeaponManager.Instance.SelectWeapon(ItemType.TOOL_HUMMER);
			}
		}
		
		public void TimeRefresh (WorldTime t) {
			t_time.text = t.StringTime();
			t_day.text = t.day.ToString();
		}

		public void RewardStats (int stat) {
			// The reward is applied only if the rewarded ad call reports success: stat 0 fully
			// heals, stat 1 fully feeds.
			if(AdsManager.Instance.RewarderAd()){
				if(stat == 0) player.Heal(1);
				if(stat == 1) player.Eat(1);
				RefreshRewards();
			}
		}

		/// <summary>
		/// The reward buttons for health and for food show only while the matching stat is below
		/// 0.5.
		/// </summary>
		public void RefreshRewards () {
			bool showHp;
			if(player.Hp < .5f) showHp = true; else showHp = false;
			bool showSat;
			if(player.Satiety < .5f) showSat = true; else showSat = false;
			for(int i = 0; i < hp_rewards.Count; i++) hp_rewards[i].SetActive(showHp);
			for(int i = 0; i < sat_rewards.Count; i++) sat_rewards[i].SetActive(showSat);
		}

		public void ToolHpActive () {
			tool_hp_bg.gameObject.SetActive(true);
			// Shows the durability of the currently equipped tool, taken from the inventory's
			// stored value for that item type.
			tool_hp_feel.fillAmount = Inventory.Instance.GetItemHp(WeaponManager.Instance.current_weapon.GetItemType());
		}

		public void ToolHpDisactive () {
			tool_hp_bg.gameObject.SetActive(false);
		}

		public void ToolHpChangeHpValue (float value) {
			tool_hp_feel.fillAmount = value;
		}

		/// <summary>
		/// Closes the other panels and the HUD before showing the lose screen with the number of
		/// the current world day.
		/// </summary>
		public void LoseCanv () {
			pause_canvas.enabled = false;
			GameCanvas (false);
			inv_canvas.enabled = false;
			crf_canvas.enabled = false;
			lose_canvas.enabled = true;
			daysSurvive_text.text = WorldManager.Instance.time.day.ToString();
			
			for(int i = 0; i < tweens_lose.Length; i++) tweens_lose[i].Tween();
		}

		/// <summary>
		/// Revives by restoring both health and food to full, then resumes time; nothing changes
		/// when the ad call fails.
		/// </summary>
		public void RewardContinue () {
			if(AdsManager.Instance.RewarderAd()){
				player.Heal(1);
				player.Eat(1);
				lose_canvas.enabled = false;
				GameCanvas (true);
				Time.timeScale = 1;
			}
		}

		/// <summary>
		/// Toggles on the pause flag: the first press freezes time and shows the pause menu, the
		/// next press resumes and restores the HUD. Each change is reported to Analytics.
		/// </summary>
		public void Pause () {
			if (!pause) {
				pause = true;
				Time.timeScale = 0;
				GameCanvas (false);
				pause_canvas.enabled = true;
				
				for(int i = 0; i < tweens_pause.Length; i++) tweens_pause[i].Tween();
				
				Analytics.Instance.SendAnalyticsMessage(GameFlow.Pause);
			}
			else {
				pause = false;
				Time.timeScale = 1;
				GameCanvas (true);
				pause_canvas.enabled = false;
				Analytics.Instance.SendAnalyticsMessage(GameFlow.Resume);
			}
		}
		
		public void MainMenu () {
			loading_canvas.enabled = true;
			Analytics.Instance.SendAnalyticsMessage(GameFlow.MainMenu_FromGame);
			SceneManager.LoadScene("Menu");
		}

		public void Restart () {
			// Writes m as 1 when the wassave preference is 1 and as 0 otherwise, then reloads the
			// Game scene.
			if(PlayerPrefs.GetInt("wassave") == 1){
				PlayerPrefs.SetInt("m", 1);
			}
			else{
				PlayerPrefs.SetInt("m", 0);
			}
			SceneManager.LoadScene("Game");
		}

		public void Settings () {
		}

		/// <summary>
		/// Starts the progress animation and then calls GameManager.Save in the same frame; the
		/// animation runs its own fixed one second and does not track the save.
		/// </summary>
		public void Save ()
		{
			StartCoroutine(ISaveCor());
			GameManager.Instance.Save();
		}

		/// <summary>
		/// Fills a percent label over one real second while pause_disabling is active. It then
		/// shows the saved label for half a second and hides everything again.
		/// </summary>
		IEnumerator ISaveCor()
		{
			pause_disabling.gameObject.SetActive(true);
			t_saving.enabled = true;
			t_save_percent.enabled = true;
			t_save_percent.text = "0%";
			float saveTimer = 0;
			do
			{
				// Unscaled delta time is needed because saving happens from the pause menu, where
				// Time.timeScale is 0.
				saveTimer += Time.unscaledDeltaTime;
				if(saveTimer > 1) saveTimer = 1;
				// Rounded up, so the first frame already shows a non-zero value; a 0.016 second
				// frame gives ceil(1.6), which is 2%.
				t_save_percent.text = Mathf.Ceil(saveTimer * 100).ToString()+"%";
				yield return null;
			}
			while(saveTimer < 1);
			yield return new WaitForSecondsRealtime(0.25f);
			t_saving.enabled = false;
			t_save_percent.enabled = false;
			t_saved.enabled = true;
			yield return new WaitForSecondsRealtime(0.5f);
			t_saved.enabled = false;
			pause_disabling.gameObject.SetActive(false);
		}

		// --- Sleep UI Function --- //
		public void Sleep () {
			if (!sleep_canvas.enabled) {
				Time.timeScale = 0;
				GameCanvas (false);
				sleep_canvas.enabled = true;
				StartCoroutine (SlFade (true));
				i_sl_bar.fillAmount = 0;
				// Takes a copy of the world time to advance on screen; the world clock is only set
				// when ISleep finishes.
				sleepTime = WorldManager.Instance.GetTime();
				t_sl_timer.text = sleepTime.StringTime();
			}
			else {
				Time.timeScale = 1;
				GameCanvas (true);
				sleep_canvas.enabled = false;
			}
		}
		/// <summary>
		/// Changes the alpha of all five sleep widgets together in steps of 0.02 per frame, about
		/// 50 frames per direction. It yields per frame rather than with timed waits, so it still
		/// runs while timeScale is 0.
		/// </summary>
		IEnumerator SlFade (bool fadeIn) {
			var clrBG = i_sl_bg.color;
			var clrBar = i_sl_bar.color;
			var clrBarBG = i_sl_bar_bg.color;
			var clrText = t_sl_text.color;
			var clrTimer = t_sl_timer.color;
			if (fadeIn) {
				for(float i = 0; i < 1; i += 0.02f) {
					clrBG.a = i;
					clrBar.a = i;
					clrBarBG.a = i;
					clrText.a = i;
					clrTimer.a = i;

					i_sl_bg.color = clrBG;
					i_sl_bar.color = clrBar;
					i_sl_bar_bg.color = clrBarBG;
					t_sl_text.color = clrText;
					t_sl_timer.color = clrTimer;
					yield return null;
				}
				StartCoroutine (ISleep());
			}
			else {
				for(float i = 1; i > 0; i -= 0.02f) {	
					clrBG.a = i;
					clrBar.a = i;
					clrBarBG.a = i;
					clrText.a = i;
					clrTimer.a = i;

					i_sl_bg.color = clrBG;
					i_sl_bar.color = clrBar;
					i_sl_bar_bg.color = clrBarBG;
					t_sl_text.color = clrText;
					t_sl_timer.color = clrTimer;
					yield return null;
				}
				// Calling Sleep here closes the screen, since the sleep canvas is still enabled at
				// this point.
				Sleep ();
			}
		}
		/// <summary>
		/// Runs 48 steps, 0.05 real seconds apart, so about 2.4 seconds in all. Each step adds 0.02
		/// to the bar and calls ChangeMinute(10) on the copied time. Realtime waits are required
		/// because the sleep screen has set timeScale to 0.
		/// </summary>
		IEnumerator ISleep () {
			for(float i = 0; i < 48; i++)	
			{
				i_sl_bar.fillAmount += 0.02f;
				sleepTime.ChangeMinute(10);
				t_sl_timer.text = sleepTime.StringTime();
				yield return new WaitForSecondsRealtime(0.05f);
			}
			// The 48 steps add up to 0.96, so the bar is set to full before the new time is
			// written back to WorldManager.
			i_sl_bar.fillAmount = 1;
			WorldManager.Instance.SetTime(sleepTime);
			StartCoroutine (SlFade (false));
		}

		public void startFishing(Fishing fishing)
		{
			StartCoroutine(IFishing(fishing));
		}

		/// <summary>
		/// Fills the fishing bar over 2 seconds of scaled time and then reports the end to the
		/// Fishing object; after 0.5 seconds the fill is 0.25.
		/// </summary>
		IEnumerator IFishing(Fishing fishing)
		{
			fishing_bg.gameObject.SetActive(true);
			float timer = 0f;
			do
			{
				timer += Time.deltaTime;
				if(timer > 2f)
					timer = 2f;
				fishing_fill.fillAmount = timer/2f;
				yield return null;
			}
			while(timer < 2f);
			fishing.FishingEnd();
			fishing_bg.gameObject.SetActive(false);
		}

		#region Inventory UI Functions

		/// <summary>
		/// Opening freezes time, leaves build mode, clears the selection and disables the use
		/// button until a cell is picked. Closing resumes time and shows the HUD again before
		/// BarsRefresh, so BarsRefresh writes the HUD bars instead of the inventory ones.
		/// </summary>
		public void B_Inventory () {
			if (!inv_canvas.enabled) {
				Time.timeScale = 0;
				if(gameMod == ControlMode.BUILD) SetGameMode();
				inv_index = -1;
				inv_canvas.enabled = true;
				GameCanvas (false);
				use_button.image.sprite = use_desactive;
				use_button.enabled = false;
				Refresh_Inventory ();
				BarsRefresh();
				inv_scroll_content.localPosition = Vector3.zero;
				
				for(int i = 0; i < tweens_inventory.Length; i++) tweens_inventory[i].Tween();
			}
			else {
				Time.timeScale = 1;
				inv_canvas.enabled = false;
				GameCanvas (true);
				BarsRefresh();
			}
		}

		/// <summary>
		/// Inventory items fill the first cells in list order; the cells from items.Count up to
		/// maxSize are hidden. The icon and count arrays therefore need at least maxSize entries.
		/// </summary>
		void Refresh_Inventory () {
			for(int i = 0; i < Inventory.Instance.items.Count; i++)
			{
				inv_icons[i].gameObject.SetActive(true);
				inv_count[i].enabled = true;
				inv_icons[i].sprite = ItemManager.Instance.GetItemInfo(Inventory.Instance.items[i].itemType).sprite;
				inv_count[i].text = Inventory.Instance.items[i].count.ToString();
			}
			for(int i = Inventory.Instance.items.Count; i < Inventory.Instance.maxSize; i++)
			{
				inv_icons[i].gameObject.SetActive(false);
				inv_count[i].enabled = false;
			}
			Refresh_Accent();
		}

		public void B_delete () {
			if (inv_index != -1) {
				// If the stack being deleted is the equipped tool, the hand is equipped first.
				if(Inventory.Instance.items[inv_index].itemType == WeaponManager.Instance.current_weapon.GetItemType ())
					WeaponManager.Instance.SelectWeapon (ItemType.TOOL_HAND);
				// Removes one unit; when RemoveItem returns false the selection is cleared.
				if (!Inventory.Instance.RemoveItem (Inventory.Instance.items [inv_index].itemType, 1))
					inv_index = -1;
				Refresh_Inventory();
			}	
		}

		/// <summary>
		/// Acts on the selected cell according to the item's category. A tool is equipped unless
		/// the player is swimming, and the inventory closes. Food adds 0.5 satiety and 0.25 health,
		/// and an HP item adds 0.5 health; one unit is used either way. A build item closes the
		/// inventory and enters build mode. Seeds are planted only in the nearest garden bed and
		/// only if it has no plant.
		/// </summary>
		public void B_use () {
			if (inv_index >= 0) {
				if (ItemManager.Instance.GetItemInfo (Inventory.Instance.items [inv_index].itemType).itemCategoty == ResourceKind.TOOL) {
					if(player.playerState != MoveMode.Swiming)
						WeaponManager.Instance.SelectWeapon (Inventory.Instance.items [inv_index].itemType);
					B_Inventory ();
				}	
					

				else if (ItemManager.Instance.GetItemInfo (Inventory.Instance.items [inv_index].itemType).itemCategoty == ResourceKind.FOOD) {
					player.Eat (.5f);
					player.Heal (.25f);
					RemoveInIndex (1);
				}
					
				else if (ItemManager.Instance.GetItemInfo (Inventory.Instance.items [inv_index].itemType).itemCategoty == ResourceKind.HP) {
					player.Heal (.5f);
					RemoveInIndex (1);
				}
					
				else if (ItemManager.Instance.GetItemInfo (Inventory.Instance.items [inv_index].itemType).itemCategoty == ResourceKind.BUILD) {
					// Closing the inventory does not reset inv_index, so the selected item can
					// still be read on the next line.
					B_Inventory();
					SetBuildMode (ItemManager.Instance.GetItemInfo (Inventory.Instance.items [inv_index].itemType).buildType, Inventory.Instance.items[inv_index].itemType);
				}
				
				else if (ItemManager.Instance.GetItemInfo (Inventory.Instance.items [inv_index].itemType).itemCategoty == ResourceKind.SEEDS) {
					GardenBed g = player.FindNearestGardenbed ();
					// With no bed found, or with a bed that already has a plant, nothing happens
					// and the inventory stays open.
					if (g != null) {
						if (g.plant == null) {
							g.PlantSeeds (Inventory.Instance.items [inv_index].itemType);
							RemoveInIndex (1);
							TaskManager.Instance.SendTask(QuestAction.Use_seeds, 1);
							B_Inventory();
						}
					}
				}
			}
		}

		/// <summary>
		/// Used after an item is consumed, because the stack may now be empty or shifted. The
		/// selection is cleared and the cells are redrawn.
		/// </summary>
		void RemoveInIndex(int count)
		{
			Inventory.Instance.RemoveItem (Inventory.Instance.items[inv_index].itemType, count);
			inv_index = -1;
			Refresh_Inventory();
		}

		public void B_cell (int index) {
			inv_index = index;
			Refresh_Accent();
		}

		/// <summary>
		/// Hides the highlights of occupied cells and shows the one for the selection. Any category
		/// other than RESOURCE enables the use button, so plain resources can only be deleted.
		/// </summary>
		public void Refresh_Accent () {
			for(int i = 0; i < Inventory.Instance.items.Count; i++)
			{
				inv_accent[i].gameObject.SetActive(false);
			}
			if (inv_index >= 0 && inv_index < Inventory.Instance.maxSize) {
				inv_accent[inv_index].gameObject.SetActive (true);
				if (ItemManager.Instance.GetItemInfo (Inventory.Instance.items [inv_index].itemType).itemCategoty != ResourceKind.RESOURCE) {
					use_button.image.sprite = use_active;
					use_button.enabled = true;
				}
				else {
					use_button.image.sprite = use_desactive;
					use_button.enabled = false;
				}
			}
		}
		#endregion


		#region Chest Functions
		/// <summary>
		/// Resets the scroll position and both selections before drawing, so an index left from the
		/// previous chest cannot point past the new contents.
		/// </summary>
		public void ChestCanvasOn (Chest chest) {
			chest_content.localPosition = Vector3.zero;
			Time.timeScale = 0;
			chest_canvas.enabled = true;
			chest_index = -1;
			chest_inv_index = -1;
			current_chest = chest;
			ChestRefresh();
		}

		public void ChestCanvasOff () {
			Time.timeScale = 1;
			chest_canvas.enabled = false;
		}

		/// <summary>
		/// Draws the first 9 chest slots and the first 28 inventory slots. Slots past each item
		/// list's length are hidden.
		/// </summary>
		void ChestRefresh () {
			for (int i = 0; i < 9; i++) {
				if (i < current_chest.items.Count) {
					chest_icons[i].gameObject.SetActive(true);
					chest_count[i].gameObject.SetActive(true);			
					chest_icons [i].sprite = ItemManager.Instance.GetItemInfo (current_chest.items [i].itemType).sprite;
					chest_count [i].text = current_chest.items [i].count.ToString ();
				}
				else {
					chest_icons[i].gameObject.SetActive(false);
					chest_count[i].gameObject.SetActive(false);
				}
			}

			for (int i = 0; i < 28; i++) {
				if (i < Inventory.Instance.items.Count) {
					chest_inv_icons[i].gameObject.SetActive(true);
					chest_inv_count[i].gameObject.SetActive(true);
					chest_inv_icons [i].sprite = ItemManager.Instance.GetItemInfo (Inventory.Instance.items [i].itemType).sprite;
					chest_inv_count [i].text = Inventory.Instance.items [i].count.ToString ();
				}
				else {
					chest_inv_icons[i].gameObject.SetActive(false);
					chest_inv_count[i].gameObject.SetActive(false);
				}
			}
		}

		/// <summary>
		/// Selecting a chest cell clears the inventory selection. The button sprite shows the
		/// transfer direction, toward the inventory.
		/// </summary>
		public void ChestCell (int index) {
			chest_index = index;
			chest_inv_index = -1;
			ChestRefreshAccent (true);
			chest_button.image.sprite = chest_b_left;
		}

		public void ChestInvCell (int index) {
			chest_index = -1;
			chest_inv_index = index;
			ChestRefreshAccent (false);
			chest_button.image.sprite = chest_b_right;
		}

		/// <summary>
		/// left true highlights only the chest cell; false highlights only the inventory cell.
		/// </summary>
		public void ChestRefreshAccent (bool left) {
			for (int i = 0; i < 9; i++) {
				if (left && i == chest_index)
					chest_accent[i].gameObject.SetActive(true);
				else
					chest_accent[i].gameObject.SetActive(false);
			}
			for (int i = 0; i < 28; i++) {
				if (!left && i == chest_inv_index) 
					chest_inv_accent[i].gameObject.SetActive(true);
				else
					chest_inv_accent[i].gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Moves one unit of the selected stack. The source loses the unit only if the
		/// destination's AddItem returns true. Once no units of that type remain at the source, the
		/// selection is cleared so the index cannot point at a stack that no longer exists.
		/// </summary>
		public void ChestMove () {
			if (chest_inv_index != -1) {
				ItemType moveItem = Inventory.Instance.items [chest_inv_index].itemType;
				if (current_chest.AddItem (moveItem, 1)) {
					Inventory.Instance.RemoveItem (moveItem, 1);
				}
				if (Inventory.Instance.ItemCount (moveItem) == 0)
				{
					chest_inv_index = -1;
					ChestRefreshAccent (false);
				}
			}
			else if (chest_index != -1) {
				ItemType moveItem = current_chest.items [chest_index].itemType;
				if (Inventory.Instance.AddItem (moveItem, 1)) {
					current_chest.RemoveItem (moveItem, 1);
				}
				if (current_chest.ItemCount (moveItem) == 0)
				{
					chest_index = -1;
					ChestRefreshAccent (true);
				}
			}
			ChestRefresh ();
		}
		#endregion
		

		#region Craft UI Functions
		/// <summary>
		/// Opens on the Tool group with no recipe selected, which hides the craft button and the
		/// resource cells.
		/// </summary>
		public void B_Craft_Canv () {
			if (!crf_canvas.enabled) {
				Time.timeScale = 0;
				if(gameMod == ControlMode.BUILD) SetGameMode();
				crf_canvas.enabled = true;
				GameCanvas (false);
				Refresh_Craft (ItemGroup.Tool);
				crf_index = -1;
				Craft_Refresh_Accent ();
				DisplayCraftInformation();
				crf_scroll_content.localPosition = Vector3.zero;
				i_crf_ray_target.gameObject.SetActive(false);
				
				for(int i = 0; i < tweens_craft.Length; i++) tweens_craft[i].Tween();
			}
			else {
				Time.timeScale = 1;
				crf_canvas.enabled = false;
				GameCanvas (true);
			}
		}

		public void B_Refresh_Craft (int group) {
			Refresh_Craft ((ItemGroup)group);
			crf_index = -1;
			Craft_Refresh_Accent ();
			DisplayCraftInformation();
		}

		/// <summary>
		/// Packs the recipes of one group into the first cells. If recipes 2, 5 and 9 match, cells
		/// 0 to 2 show them and recipe_id holds 2, 5 and 9. Scrolling is turned on only above 16
		/// visible recipes, and the selected one of the 4 category tabs gets the second sprite.
		/// </summary>
		void Refresh_Craft (ItemGroup group) {
			rec_count = 0;
			crf_scroll_content.localPosition = Vector3.zero;
			for(int i = 0; i < CraftManager.Instance.recipes.Count; i++)
			{
				if(CraftManager.Instance.recipes[i].recipeType == group)
				{
					crf_icons[rec_count].gameObject.SetActive(true);
					crf_icons[rec_count].sprite = ItemManager.Instance.GetItemInfo(CraftManager.Instance.recipes[i].itemType).sprite;
					// The small number on a cell is how many of that item the player already owns,
					// hidden when it is zero.
					var count = Inventory.Instance.ItemCount(CraftManager.Instance.recipes[i].itemType);
					if(count > 0)
					{
						crf_inv_count[rec_count].gameObject.SetActive(true);
						crf_inv_count[rec_count].text = count.ToString();
					}
					else
						crf_inv_count[rec_count].gameObject.SetActive(false);
					recipe_id[rec_count] = i;
					rec_count++;
				}
			}	
			for(int i = rec_count; i < crf_cells.Length; i++)
			{
				crf_icons[i].gameObject.SetActive(false);
				crf_inv_count[i].gameObject.SetActive(false);
			}

			if(rec_count <= 16)
				scroll_view.vertical = false;
			else
				scroll_view.vertical = true;

			for (int i = 0; i < 4; i++) {
				if(i != (int)group)
					crf_categories[i].sprite = crf_cat_sprite[0];
				else
					crf_categories[i].sprite = crf_cat_sprite[1];
			}
		}

		public void Craft_Cell (int index) {
			crf_index = index;
			Craft_Refresh_Accent ();
			DisplayCraftInformation ();
		}

		/// <summary>
		/// Works out canCraft for the selected recipe and puts the craft button in one of four
		/// states: normal craft, ad craft showing the remaining charges, cooldown showing seconds
		/// left, or disabled when the inventory is full.
		/// </summary>
		void DisplayCraftInformation () {

			t_crf_bench.enabled = false;
			t_crf_fire.enabled = false;
			t_crf_stove.enabled = false;
			t_crf_space_inv.enabled = false;

			b_craft_item.enabled = true;

			bool haveFreeSpace;
			if(Inventory.Instance.GetFreeSpace() <= 0)
				haveFreeSpace = false;
			else
				haveFreeSpace = true;

			if (crf_index != -1) {
				canCraft = true;
				craftItemImage.enabled = true;
        		craftItemImage.sprite = ItemManager.Instance.GetItemInfo (CraftManager.Instance.recipes [recipe_id [crf_index]].itemType).sprite;
				
				for(int i = 0; i < CraftManager.Instance.recipes [recipe_id [crf_index]].resources.Count; i++)
				{
					var need = CraftManager.Instance.recipes [recipe_id [crf_index]].count [i];
					var have = Inventory.Instance.ItemCount(CraftManager.Instance.recipes [recipe_id [crf_index]].resources [i]);
					resourceImage[i].sprite = ItemManager.Instance.GetItemInfo(CraftManager.Instance.recipes[recipe_id[crf_index]].resources[i]).sprite;
					// A shortfall shows the owned count in red and blocks crafting; needing 3 with
					// 1 owned shows a red 1 followed by /3.
					if(have >= need)
						resourceText[i].text = have.ToString()+"/"+need.ToString();
					else
					{
						resourceText[i].text = "<Color=#F00000FF>"+have.ToString()+"</color>/"+need.ToString();
						canCraft = false;
					}
				}		

				// Station checks run only when the inventory has free space; with no space the
				// button is disabled anyway.
				if(CraftManager.Instance.recipes[recipe_id[crf_index]].recipeDemand != CraftStation.None && haveFreeSpace)
				{
					if(CraftManager.Instance.recipes[recipe_id[crf_index]].recipeDemand == CraftStation.Workbench && !player.near_workbench)
					{
						canCraft = false;
						t_crf_bench.enabled = true;
					}
					if(CraftManager.Instance.recipes[recipe_id[crf_index]].recipeDemand == CraftStation.Bonfire && !player.near_fire)
					{
						canCraft = false;
						t_crf_fire.enabled = true;
					}
					if(CraftManager.Instance.recipes[recipe_id[crf_index]].recipeDemand == CraftStation.Stove && !player.near_stove)
					{
						canCraft = false;
						t_crf_stove.enabled = true;
					}
				}

        		ResImagePos(CraftManager.Instance.recipes[recipe_id[crf_index]].resources.Count);
				
				b_craft_item.gameObject.SetActive(true);
				if(haveFreeSpace)
				{
					if(canCraft)
					{
				        b_craft_item.image.sprite = s_craft_item[0];
						t_craft_item.rectTransform.localPosition = Vector3.zero;
						t_craft_item.alignment = TextAnchor.MiddleCenter;
						t_craft_item.text = t_craft_item.GetComponent<Translation>().translations[(int)LocalizationManager.Instance.language];
					}
					else if(crf_rew_count > 0)
					{
				        b_craft_item.image.sprite = s_craft_item[1];
						t_craft_item.rectTransform.localPosition = new Vector3(10, 0, 0);
						t_craft_item.alignment = TextAnchor.MiddleLeft;
						t_craft_item.text = t_craft_item.GetComponent<Translation>().translations[(int)LocalizationManager.Instance.language]+"("+crf_rew_count.ToString()+")";
					}
					else
					{
				        b_craft_item.image.sprite = s_craft_item[2];
						t_craft_item.rectTransform.localPosition = new Vector3(10, 0, 0);
						t_craft_item.alignment = TextAnchor.MiddleLeft;
						// Whole seconds left on the ad-craft countdown, shown only when no charges
						// remain.
						int t = (int)crf_rew_timer;
						string mw;
						if(LocalizationManager.Instance.language == Language.Russian)
							mw = "сек";
						else
							mw = "sec";
						t_craft_item.text = t_craft_item.GetComponent<Translation>().translations[(int)LocalizationManager.Instance.language]+"("+t.ToString()+mw+")";
					}
				}
				else
				{
					t_crf_space_inv.enabled = true;
					b_craft_item.image.sprite = s_craft_item[2];
					t_craft_item.rectTransform.localPosition = Vector3.zero;
					t_craft_item.alignment = TextAnchor.MiddleCenter;
					b_craft_item.enabled = false;
					t_craft_item.text = t_craft_item.GetComponent<Translation>().translations[(int)LocalizationManager.Instance.language];
				}
			}
			else {
				canCraft = false;
				craftItemImage.enabled = false;
				ResImagePos(-1);
				craftItemText.text = string.Empty;
				b_craft_item.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Lays out the resource cells for 1 to 3 ingredients using the preset positions; -1 hides
		/// all three. Any other count leaves the cells as they were.
		/// </summary>
		void ResImagePos(int count)
		{
			if(count == 1){
				resourceCell[0].gameObject.SetActive(true);
				resourceCell[0].localPosition = respos1;
				resourceCell[1].gameObject.SetActive(false);
				resourceCell[2].gameObject.SetActive(false);
			}
			else if(count == 2){
				resourceCell[0].gameObject.SetActive(true);
				resourceCell[1].gameObject.SetActive(true);
				resourceCell[0].localPosition = respos2[0];
				resourceCell[1].localPosition = respos2[1];
				resourceCell[2].gameObject.SetActive(false);
			}
			else if(count == 3){
				resourceCell[0].gameObject.SetActive(true);
				resourceCell[1].gameObject.SetActive(true);
				resourceCell[2].gameObject.SetActive(true);
				resourceCell[0].localPosition = respos3[0];
				resourceCell[1].localPosition = respos3[1];
				resourceCell[2].localPosition = respos3[2];
			}
			else if(count == -1){
				resourceCell[0].gameObject.SetActive(false);
				resourceCell[1].gameObject.SetActive(false);
				resourceCell[2].gameObject.SetActive(false);
			}
		}

		public void Craft_Refresh_Accent () {
			for(int i = 0; i < rec_count; i++)
			{
				crf_accent[i].gameObject.SetActive(false);
			}
			if (crf_index >= 0 && crf_index < rec_count) {
				crf_accent[crf_index].gameObject.SetActive (true);
			}
		}

		/// <summary>
		/// canCraft true runs ICraft(true), which goes through CraftManager. Otherwise, if a charge
		/// remains and the rewarded ad succeeds, it runs ICraft(false), which grants the item
		/// directly.
		/// </summary>
		public void CraftItem () {
			if(canCraft)
				StartCoroutine(ICraft(canCraft));
			else if(crf_rew_count > 0)
			{
				if(AdsManager.Instance.RewarderAd())
					StartCoroutine(ICraft(canCraft));
			}
		}

		public void Craft () {
			auSource.PlayOneShot (auClip_craft);
			DisplayCraftInformation ();

			var count = Inventory.Instance.ItemCount(CraftManager.Instance.recipes[recipe_id[crf_index]].itemType);
			crf_inv_count[crf_index].gameObject.SetActive(true);
			crf_inv_count[crf_index].text = count.ToString();
		}
		
		/// <summary>
		/// Shows a progress bar over about one real second, then crafts. The argument is canCraft:
		/// true calls CraftManager.CraftItem with the recipe, false adds the item to the inventory
		/// and spends an ad charge.
		/// </summary>
		IEnumerator ICraft(bool rew)
		{
			i_crf_ray_target.gameObject.SetActive(true);
			i_crf_bar_bg.gameObject.SetActive(true);
			i_crf_bar.fillAmount = 0;
			t_crf_bar_percent.text = "0%";
			yield return new WaitForSecondsRealtime(0.1f);
			// Stepped by unscaled delta time because the craft panel runs with timeScale at 0.
			for(float i = 0; i < 1; i += Time.unscaledDeltaTime)
			{
				t_crf_bar_percent.text = ((int)(i*100)).ToString()+"%";
				i_crf_bar.fillAmount = i;
				yield return null;
			}
			t_crf_bar_percent.text = "100%";
			yield return new WaitForSecondsRealtime(0.25f);
			i_crf_ray_target.gameObject.SetActive(false);
			i_crf_bar_bg.gameObject.SetActive(false);
			if(!rew)
			{
				Inventory.Instance.AddItem(CraftManager.Instance.recipes[recipe_id[crf_index]].itemType, 1);
				crf_rew_count--;
				// Each ad craft restarts the countdown at 60, even one already in progress.
				crf_rew_timer = 60;
				if(!isIRewTimer)
					StartCoroutine(IRewTimer());
			}
			else
				CraftManager.Instance.CraftItem(CraftManager.Instance.recipes[recipe_id[crf_index]], 1);
			Craft();
		}

		/// <summary>
		/// Counts down once per real second and returns one charge each time it reaches zero. After
		/// two ad crafts, count is 0: one charge comes back after 60 seconds, the timer restarts
		/// because count is 1, and the second charge returns 60 seconds later. At count 2 it stops.
		/// </summary>
		IEnumerator IRewTimer()
		{
			isIRewTimer = true;
			do
			{
				crf_rew_timer--;
				int t = (int)crf_rew_timer;
				string mw;
				if(LocalizationManager.Instance.language == Language.Russian)
					mw = "сек";
				else
					mw = "sec";
				// The label is rewritten only while the button is in its cooldown state, so other
				// states keep their own text.
				if(crf_rew_count < 1 && !canCraft)
					t_craft_item.text = t_craft_item.GetComponent<Translation>().translations[(int)LocalizationManager.Instance.language]+"("+t.ToString()+mw+")";
				yield return new WaitForSecondsRealtime(1);
			}
			while(crf_rew_timer > 0);
			crf_rew_count++;
			crf_rew_timer = 60;
			DisplayCraftInformation();
			isIRewTimer = false;
			if(crf_rew_count == 1 && !isIRewTimer)
				StartCoroutine(IRewTimer());
		}
		#endregion
		
		#region Map UI Functions
		/// <summary>
		/// Closing destroys the spawned markers and clears the tracker list, so each opening
		/// rebuilds them from the current scene.
		/// </summary>
		public void B_Map_Canv () {
			if (!map_canvas.enabled) {
				Time.timeScale = 0;
				map_canvas.enabled = true;
				GameCanvas (false);
				RefreshMap ();
				
				for(int i = 0; i < tweens_map.Length; i++) tweens_map[i].Tween();
			}
			else {
				Time.timeScale = 1;
				map_canvas.enabled = false;
				GameCanvas (true);

				for(int i = 0; i < markers.Count; i++){
					Destroy(markers[i].gameObject);
				}
				markers.Clear();
				trackers.Clear();
			}
		}

		/// <summary>
		/// The player icon uses world x and z halved; a player at x 100, z -40 is drawn at 50, -20.
		/// The y rotation is negated because a positive UI z rotation turns counter-clockwise.
		/// Tracker markers use world x and z without halving.
		/// </summary>
		void RefreshMap() {
			i_player.rectTransform.localPosition = new Vector3(player.transform.position.x/2, player.transform.position.z/2, 0);
			i_player.rectTransform.localRotation = Quaternion.Euler(0,0,-player.transform.rotation.eulerAngles.y);

			// Collects every active Tracker in the scene each time the map opens; the list was
			// cleared when it last closed.
			trackers.AddRange(FindObjectsOfType<Tracker>());

			for(int i = 0; i < trackers.Count; i++)
			{
				markers.Add(Instantiate(i_tracker, i_map.rectTransform.localPosition, i_map.rectTransform.localRotation, i_map.rectTransform));
				markers[markers.Count - 1].rectTransform.localPosition = new Vector3(trackers[i].transform.position.x, trackers[i].transform.position.z, 0);
				var c = trackers[i].color;
				// Overrides the tracker color's alpha with 255 before applying the color.
				c.a = 255;
				markers[markers.Count - 1].color = c;
				if(trackers[i].sprite != null)
					markers[markers.Count - 1].sprite = trackers[i].sprite;
			}
		}
		#endregion

		#region Shop UI Functions
		public void ShopCanvas () {
			if(!shop_canvas.enabled)
			{
				GameCanvas (false);
				Time.timeScale = 0;
				shop_canvas.enabled = true;
				// Builds one description for each of the 4 merch entries, with one item per line.
				// A count greater than 1 is prefixed, and the localized name is used when lname
				// has an entry for the current language index, else the plain name. Items A×1 and
				// B×3 give A, a newline, then 3 B.
				string[] st = new string[4];	
				for(int i = 0; i < 4; i++)
				{
					for(int j = 0; j < ShopManager.Instance.merches[i].itemType.Length; j++)
					{
						if(ShopManager.Instance.merches[i].count[j] > 1)
							st[i] += ShopManager.Instance.merches[i].count[j].ToString()+" ";
						if(ItemManager.Instance.GetItemInfo(ShopManager.Instance.merches[i].itemType[j]).lname.Length > (int)LocalizationManager.Instance.language)
							st[i] += ItemManager.Instance.GetItemInfo(ShopManager.Instance.merches[i].itemType[j]).lname[(int)LocalizationManager.Instance.language];
						else
							st[i] += ItemManager.Instance.GetItemInfo(ShopManager.Instance.merches[i].itemType[j]).name;
						if(j != ShopManager.Instance.merches[i].itemType.Length-1)
							st[i] += "\n";
					}
					shop_count[i].text = st[i];
				}
				
				for(int i = 0; i < tweens_shop.Length; i++) tweens_shop[i].Tween();
			}
			else
			{
				Time.timeScale = 1;
				shop_canvas.enabled = false;
				GameCanvas(true);
			}
		}

		public void BuyInShop(int index)
		{
			// Purchases are possible only while the cooldown is exactly zero; afterwards it is set
			// to 120 and the shop closes through the same toggle.
			if(shopFreeCD == 0)
			{
				ShopManager.Instance.BuyMerch(index);
				shopFreeCD = 120;
				StartCoroutine(IShopFreeCD());
				ShopCanvas();
			}
		}

		/// <summary>
		/// Shows the cooldown on all 4 buy buttons, counts down 120 real seconds, then restores the
		/// normal sprite.
		/// </summary>
		IEnumerator IShopFreeCD()
		{
			for(int i = 0; i < 4; i++)
			{
				shop_buy[i].sprite = shop_buy_sprites[1];
				shop_buy_text[i].text = shopFreeCD + " sec";
			}
			for(int i = 0; i < 120; i++)
			{
				yield return new WaitForSecondsRealtime(1);
				shopFreeCD--;
				for(int j = 0; j < 4; j++)
				{
					shop_buy_text[j].text = shopFreeCD+" sec";
				}
			}
			for(int i = 0; i < 4; i++)
			{
				shop_buy[i].sprite = shop_buy_sprites[0];
				// Restores the default label in the current language.
				shop_buy_text[i].text = shop_buy_text[i].GetComponent<Translation>().translations[(int)LocalizationManager.Instance.language];
			}
		}



		public void StarterPacksCanvas () {
			if(!starterPack_canvas.enabled)
			{
				// Sets AdsManager.wasStrPack before the panel opens.
				AdsManager.Instance.wasStrPack = true;
				GameCanvas (false);
				Time.timeScale = 0;
				starterPack_canvas.enabled = true;
				string[] st = new string[2];	
				// Same text format as the shop, built for the 2 starter packs.
				for(int i = 0; i < 2; i++)
				{
					for(int j = 0; j < ShopManager.Instance.starterPacks[i].itemType.Length; j++)
					{
						if(ShopManager.Instance.starterPacks[i].count[j] > 1)
							st[i] += ShopManager.Instance.starterPacks[i].count[j].ToString()+" ";
						if(ItemManager.Instance.GetItemInfo(ShopManager.Instance.starterPacks[i].itemType[j]).lname.Length > (int)LocalizationManager.Instance.language)
							st[i] += ItemManager.Instance.GetItemInfo(ShopManager.Instance.starterPacks[i].itemType[j]).lname[(int)LocalizationManager.Instance.language];
						else
							st[i] += ItemManager.Instance.GetItemInfo(ShopManager.Instance.starterPacks[i].itemType[j]).name;
						if(j != ShopManager.Instance.starterPacks[i].itemType.Length-1)
							st[i] += "\n";
					}
					t_starter[i].text = st[i];
				}
				for(int i = 0; i < tweens_starter.Length; i++) tweens_starter[i].Tween();
			}
			else
			{
				Time.timeScale = 1;
				starterPack_canvas.enabled = false;
				GameCanvas(true);
			}
		}



		public void BuyStarterPack (int pack) {
			ShopManager.Instance.BuyStarterPack(pack);
			StarterPacksCanvas();
		}
		#endregion





		#region Load UI Functions

		public void LoadCanvas () {
			if(!load_canvas.enabled)
			{
				// current_loads holds indices into loadType; only its first three entries are
				// shown.
				var l = AirplaneManager.Instance.current_loads;
				GameCanvas (false);
				Time.timeScale = 0;
				load_canvas.enabled = true;
				for(int i = 0; i < 3; i++)
				{
					i_load_icon[i].sprite = ItemManager.Instance.GetItemInfo(AirplaneManager.Instance.loadType[l[i]].itemType).sprite;
					t_load_count[i].text = AirplaneManager.Instance.loadType[l[i]].count.ToString();
				}
				
				for(int i = 0; i < tweens_load.Length; i++) tweens_load[i].Tween();
			}
			else
			{
				load_canvas.enabled = false;
				GameCanvas(true);
				Time.timeScale = 1;
			}
		}

		/// <summary>
		/// Adds the offered cargo, then closes the panel through the same toggle.
		/// </summary>
		public void TakeLoads () {
			AirplaneManager.Instance.AddLoads();
			LoadCanvas();
		}
		#endregion
		
		#region Task UI
		/// <summary>
		/// Freezes time and opens on the non-daily tab; unlike most panels it leaves the HUD canvas
		/// enabled.
		/// </summary>
		public void TaskCanvas () {
			if(!task_canvas.enabled)
			{
				Time.timeScale = 0;
				task_canvas.enabled = true;
				TaskRefresh(false);
				
				for(int i = 0; i < tweens_tasks.Length; i++) tweens_tasks[i].Tween();
			}
			else
			{
				Time.timeScale = 1;
				task_canvas.enabled = false;
			}
		}

		public void TaskDaily(bool daily)
		{
			TaskRefresh(daily);
		}

		/// <summary>
		/// Sets the tab sprites, destroys the previous panels and builds one panel per task whose
		/// daily flag matches. The content height is 102 units per row, so 3 tasks give 306, placed
		/// at the anchor's y, then 102 and 204 below it. Only the first 10 panels play the entry
		/// tween.
		/// </summary>
		public void TaskRefresh (bool daily) {
			if(!daily)
			{
				b_daily_im.sprite = b_disactive;
				b_ndaily_im.sprite = b_active;
			}
			else
			{
				b_daily_im.sprite = b_active;
				b_ndaily_im.sprite = b_disactive;
			}

			if(current_tasks.Count != 0)
			{
				for(int i = 0; i < current_tasks.Count; i++)
					Destroy(current_tasks[i].gameObject);
				current_tasks.Clear();	
			}
			List<int> tab_quests = new List<int>();
			for(int i = 0; i < TaskManager.Instance.taskList.Count; i++)
			{
				if(daily == TaskManager.Instance.taskList[i].dailyTask)
				{
					tab_quests.Add(i);
				}
			}
			task_content.sizeDelta = new Vector2(task_content.sizeDelta.x, tab_quests.Count * 102);
			for(int i = 0; i < tab_quests.Count; i++)
			{
				TaskPanel panel = Instantiate(taskPanel_prefab, task_content);
				if(i < 10) panel.Tween(i);
				current_tasks.Add(panel);
				panel.transform.localPosition = new Vector3(panel.transform.localPosition.x, task_content_anchor.rect.y - (102 * i), panel.transform.localPosition.z);
				panel.description.text = TaskManager.Instance.taskList[tab_quests[i]].lname[(int)LocalizationManager.Instance.language];
				// Only the first two reward items are shown, next to the exp reward in slot 0.
				int rewardCount = TaskManager.Instance.taskList[tab_quests[i]].rewardItems.Count;
				panel.rewardImage[1].gameObject.SetActive(false);
				panel.rewardImage[2].gameObject.SetActive(false);
				if(TaskManager.Instance.taskList[tab_quests[i]].IsCompleted())
					panel.isCompleImage.sprite = task_complete_sprite;
				else
					panel.isCompleImage.sprite = task_notcomplete_sprite;
				panel.rewardText[0].text = "x"+TaskManager.Instance.taskList[tab_quests[i]].rewardExp;
				// With no items the exp icon is centered at y 0; with one item icons sit at 15 and
				// -15; with two, the later block overrides these with 26, 0 and -26.
				if(rewardCount == 0)
				{
					panel.rewardImage[0].rectTransform.localPosition = new Vector3(panel.rewardImage[0].rectTransform.localPosition.x, 0, 0);
				}
				if(rewardCount > 0)
				{
					panel.rewardImage[1].gameObject.SetActive(true);
					panel.rewardImage[0].rectTransform.localPosition = new Vector3(panel.rewardImage[0].rectTransform.localPosition.x, 15, 0);
					panel.rewardImage[1].rectTransform.localPosition = new Vector3(panel.rewardImage[0].rectTransform.localPosition.x, -15, 0);
					panel.rewardText[1].text = "x"+TaskManager.Instance.taskList[tab_quests[i]].rewardItems[0].count.ToString();
					panel.rewardImage[1].sprite = ItemManager.Instance.GetItemInfo(TaskManager.Instance.taskList[tab_quests[i]].rewardItems[0].itemType).sprite;
				}
				if(rewardCount > 1)
				{
					panel.rewardImage[2].gameObject.SetActive(true);
					panel.rewardImage[0].rectTransform.localPosition = new Vector3(panel.rewardImage[0].rectTransform.localPosition.x, 26, 0);
					panel.rewardImage[1].rectTransform.localPosition = new Vector3(panel.rewardImage[0].rectTransform.localPosition.x, 0, 0);
					panel.rewardImage[2].rectTransform.localPosition = new Vector3(panel.rewardImage[0].rectTransform.localPosition.x, -26, 0);
					panel.rewardText[2].text = "x"+TaskManager.Instance.taskList[tab_quests[i]].rewardItems[1].count.ToString();
					panel.rewardImage[2].sprite = ItemManager.Instance.GetItemInfo(TaskManager.Instance.taskList[tab_quests[i]].rewardItems[1].itemType).sprite;
				}
			}	
		}
		
		/// <summary>
		/// Opens and closes without touching Time.timeScale or the HUD.
		/// </summary>
		public void PetShopCanvas()
		{
			if(!petShop_canvas.enabled)
            {
				petShop_canvas.enabled = true;
				PetShopRefresh();
			}
			else
				petShop_canvas.enabled = false;
		}
		
		/// <summary>
		/// Draws the 4 pet cells. Free pets get the buy sprite and label; others get the locked
		/// sprite, a disabled button and the lock text.
		/// </summary>
		void PetShopRefresh()
		{
			for(int i = 0; i < 4; i++)
			{
				pet_image[i].sprite = PetManager.Instance.petCells[i].icon;
				pet_name[i].text = PetManager.Instance.petCells[i].lname[(int)LocalizationManager.Instance.language];
				if(PetManager.Instance.petCells[i].forFree)
				{
				    pet_buy_button[i].image.sprite = pet_buy_sprites[0];
					pet_buy_text[i].enabled = true;
				}
				else
				{
				    pet_buy_button[i].image.sprite = pet_buy_sprites[1];
					pet_buy_button[i].enabled = false;
					pet_lock_text[i].enabled = true;
				}
			}
		}
		
		/// <summary>
		/// The pet is granted only after a successful rewarded ad; the panel closes before
		/// PetManager is called.
		/// </summary>
		public void BuyPet(int i)
		{
			if(AdsManager.Instance.RewarderAd())
			{
				PetShopCanvas();
				PetManager.Instance.BuyPet(i);
			}
		}
		#endregion

		#region Testing UI Function
		/// <summary>
		/// Debug panel that freezes time and shows the given text with the seconds since the last
		/// ad and the last rewarded ad, rounded down.
		/// </summary>
		public void AdsCanvas(string str)
		{
			if(!adsCanvas.enabled)
			{
				Time.timeScale = 0;
				adsCanvas.enabled = true;
				adsText.text = str;
				adTimeText.text = "last ad: " + Mathf.Floor(AdsManager.Instance.lastAds).ToString()+ "sec";
				rewardTimeText.text = "last reward: " + Mathf.Floor(AdsManager.Instance.lastRewardAds).ToString()+ "sec";
			}
			else
			{
				Time.timeScale = 1;
				adsCanvas.enabled = false;
			}
		}

		public void SliderHp () {
			// Passes the slider value straight to ChangeHp on the player.
			GameManager.Instance.player.ChangeHp (sliderhp.value);
		}

		public void SetLanguage (int language) {
			LocalizationManager.Instance.ChangeLanguage (language);
		}

		public void SetSunny () {
			WorldManager.Instance.weather.SetSunny ();
		}

		public void SetFog () {
			WorldManager.Instance.weather.SetFog ();
		}

		public  void SetDust () {
			WorldManager.Instance.weather.SetDust ();
		}

		/// <summary>
		/// Equips the hand, then toggles the inventory panel.
		/// </summary>
		public  void SetHand () {
			WeaponManager.Instance.SelectWeapon (ItemType.TOOL_HAND);
			B_Inventory ();
		}
		#endregion
	}
}
