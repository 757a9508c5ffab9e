// The example's UI: every canvas and element GUIManager and NotificationManager use, built and wired in code.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Survival;
using Survival.Core;

public static class GameUI
{
    static GameObject Obj(string name, Transform parent, bool active = true, params Type[] components)
    {
        // With no component types given, the object gets a plain RectTransform. This is what lets
        // the Content objects below be cast to RectTransform.
        var go = new GameObject(name, components.Length == 0 ? new[] { typeof(RectTransform) } : components);
        // Parenting with worldPositionStays false keeps the new object's local placement under its
        // parent.
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    static Image Img(string name, Transform parent, bool active = true) { return Obj(name, parent, active, typeof(Image)).GetComponent<Image>(); }

    static Text Txt(string name, Transform parent, string text = "", bool enabled = true)
    {
        var t = Obj(name, parent, true, typeof(Text)).GetComponent<Text>();
        t.text = text;
        // Passing enabled false hides only the Text component, while the object stays active.
        t.enabled = enabled;
        return t;
    }

    static Button Btn(string name, Transform parent, bool active = true)
    {
        Image im = Img(name, parent, active);
        var b = im.gameObject.AddComponent<Button>();
        // Assigning the button's image makes the cell's Image its target graphic.
        b.image = im;
        return b;
    }

    static Canvas Canv(string name, Transform parent, bool enabled)
    {
        var c = Obj(name, parent, true, typeof(Canvas)).GetComponent<Canvas>();
        // The canvas object is always active. Only the Canvas component is toggled, so its
        // children keep their own active state.
        c.enabled = enabled;
        return c;
    }

    // The panel inside a canvas that scales in when the canvas opens.
    static TweenUI[] Panel(Canvas c, out Transform panel)
    {
        panel = Obj("Panel", c.transform, true, typeof(Image), typeof(TweenUI)).transform;
        // The single-element array fills the manager's tweens_ fields directly.
        return new[] { panel.GetComponent<TweenUI>() };
    }

    static Text Tr(Text t, params string[] words)
    {
        t.gameObject.AddComponent<Translation>().translations = new List<string>(words);
        // The text starts as the first entry, which is English. A call with no words would fail at
        // words[0].
        t.text = words[0];
        return t;
    }

    /// <summary>
    /// The names go through GameScene's cache, so a name already used there returns the same
    /// Sprite.
    /// </summary>
    static Sprite[] Arts(params string[] names) { return Array.ConvertAll(names, GameScene.Art); }

    // A row of item cells: icon, selection accent (hidden) and count under each cell.
    static void Cells(Transform parent, string name, int n, out Image[] icons, out Image[] accents, out Text[] counts, GameObject[] cells = null)
    {
        // The three arrays are parallel: index i of each belongs to cell i. Every cell is a
        // button, and its accent starts hidden.
        icons = new Image[n]; accents = new Image[n]; counts = new Text[n];
        for (int i = 0; i < n; i++)
        {
            Transform cell = Btn(name + " " + i, parent).transform;
            // When given, cells must hold at least n entries. The craft grid passes an array of 32
            // for 32 cells.
            if (cells != null) cells[i] = cell.gameObject;
            icons[i] = Img("Icon", cell);
            accents[i] = Img("Accent", cell, false);
            counts[i] = Txt("Count", cell);
        }
    }

    public static void Build()
    {
        // The GUI's own AudioSource plays the button and craft clips assigned below.
        var gui = new GameObject("GUI", typeof(AudioSource), typeof(GUIManager));
        GUIManager g = gui.GetComponent<GUIManager>();
        Transform root = gui.transform, p;
        g.auSource = gui.GetComponent<AudioSource>();
        g.auClip_button = new AudioClip { name = "button" };
        g.auClip_craft = new AudioClip { name = "craft" };

        // Game HUD
        g.game_canvas = Canv("GameCanvas", root, true);
        Transform hud = g.game_canvas.transform;
        g.game_hp_bar = Img("HpBar", hud);
        g.game_food_bar = Img("FoodBar", hud);
        g.game_exp_bar = Img("ExpBar", hud);
        g.game_exp_t_0 = Txt("Level", hud);
        g.game_exp_t_1 = Txt("Exp", hud);
        g.game_exp_t_2 = Txt("ExpNeed", hud);
        g.attack_image = Btn("Attack", hud).image;
        // The build, rotate and placement controls start inactive, and the block count starts with
        // its text disabled.
        g.b_build_exit = Btn("BuildExit", hud, false);
        g.b_rotate = Btn("Rotate", hud, false).gameObject;
        g.t_block_count = Txt("BlockCount", hud, "", false);
        g.t_time = Txt("Time", hud);
        g.t_day = Txt("Day", hud);
        g.fishing_bg = Img("FishingBar", hud, false);
        g.fishing_fill = Img("Fill", g.fishing_bg.transform);
        // Each reward list holds one button, and both start hidden.
        g.hp_rewards = new List<GameObject> { Btn("RewardHp", hud, false).gameObject };
        g.sat_rewards = new List<GameObject> { Btn("RewardFood", hud, false).gameObject };
        g.tool_hp_bg = Img("ToolHp", hud, false);
        g.tool_hp_feel = Img("Fill", g.tool_hp_bg.transform);
        g.map_button = Btn("Map", hud, false);
        g.aim = Img("Aim", hud, false);
        g.dmgImage = Img("Damage", hud, false);
        g.b_toPlace = Btn("ToPlace", hud, false);
        g.taskNotification = Img("TaskDone", hud, false);
        Txt("Text", g.taskNotification.transform, "Quest complete!");
        g.sliderhp = Obj("TestHp", hud, true, typeof(Slider)).GetComponent<Slider>();

        // Lose, loading, pause
        g.lose_canvas = Canv("LoseCanvas", root, false);
        // p is reused for each panel after this; it always points at the most recently built panel
        // or canvas.
        g.tweens_lose = Panel(g.lose_canvas, out p);
        Tr(Txt("Title", p), "You died", "Вы погибли");
        g.daysSurvive_text = Txt("Days", p);
        g.loading_canvas = Canv("LoadingCanvas", root, false);
        Tr(Txt("Text", g.loading_canvas.transform), "Loading...", "Загрузка...");
        g.pause_canvas = Canv("PauseCanvas", root, false);
        g.tweens_pause = Panel(g.pause_canvas, out p);
        Tr(Txt("Title", p), "Pause", "Пауза");
        g.pause_disabling = Img("Disabling", p, false);
        // The saving texts start disabled, but their translated strings are already set.
        g.t_saving = Tr(Txt("Saving", p, "", false), "Saving...", "Сохранение...");
        g.t_saved = Tr(Txt("Saved", p, "", false), "Saved", "Сохранено");
        g.t_save_percent = Txt("SavePercent", p, "", false);

        // Tutorial: pages that scale their window in each time they show
        g.tutorial_canvas = Canv("TutorialCanvas", root, false);
        g.tutorials = new List<GameObject>();
        for (int i = 0; i < 3; i++)
        {
            // Each page starts inactive. Its CanvasTween lists only its own window's TweenUI, the
            // text counting up from "Tutorial 1".
            GameObject page = Obj("Page " + i, g.tutorial_canvas.transform, false, typeof(Image), typeof(CanvasTween));
            GameObject window = Obj("Window", page.transform, true, typeof(Image), typeof(TweenUI));
            Txt("Text", window.transform, "Tutorial " + (i + 1));
            page.GetComponent<CanvasTween>().tween_list = new List<TweenUI> { window.GetComponent<TweenUI>() };
            g.tutorials.Add(page);
        }

        // Inventory
        g.inv_canvas = Canv("InventoryCanvas", root, false);
        g.tweens_inventory = Panel(g.inv_canvas, out p);
        g.inv_hp_bar = Img("HpBar", p);
        g.inv_food_bar = Img("FoodBar", p);
        g.inv_exp_bar = Img("ExpBar", p);
        g.inv_exp_t_0 = Txt("Level", p);
        g.inv_exp_t_1 = Txt("Exp", p);
        g.inv_exp_t_2 = Txt("ExpNeed", p);
        g.use_button = Btn("Use", p);
        Tr(Txt("Text", g.use_button.transform), "Use", "Использовать");
        Tr(Txt("Text", Btn("Delete", p).transform), "Delete", "Удалить");
        g.inv_scroll_content = (RectTransform)Obj("Content", Obj("Scroll", p, true, typeof(ScrollRect)).transform).transform;
        // The inventory grid has 28 cells, the same count as the chest's inventory grid below.
        Cells(g.inv_scroll_content, "Cell", 28, out g.inv_icons, out g.inv_accent, out g.inv_count);
        Sprite[] s = Arts("use_active", "use_desactive");
        // The Arts order sets the meaning: index 0 is the active sprite and index 1 the inactive
        // one.
        g.use_active = s[0]; g.use_desactive = s[1];

        // Chest
        g.chest_canvas = Canv("ChestCanvas", root, false);
        p = g.chest_canvas.transform;
        // The chest shows 9 cells of its own beside a 28-cell copy of the inventory.
        Cells(Obj("Chest", p).transform, "Cell", 9, out g.chest_icons, out g.chest_accent, out g.chest_count);
        g.chest_content = (RectTransform)Obj("Content", Obj("Scroll", p, true, typeof(ScrollRect)).transform).transform;
        Cells(g.chest_content, "Cell", 28, out g.chest_inv_icons, out g.chest_inv_accent, out g.chest_inv_count);
        g.chest_button = Btn("Move", p);
        s = Arts("chest_b_right", "chest_b_left");
        g.chest_b_right = s[0]; g.chest_b_left = s[1];
        // The Close button is not stored on the manager.
        Btn("Close", p);

        // Craft
        g.crf_canvas = Canv("CraftCanvas", root, false);
        g.tweens_craft = Panel(g.crf_canvas, out p);
        g.crf_categories = new Image[4];
        // Buttons 0..3 are named after the ItemGroup with that value.
        for (int i = 0; i < 4; i++) g.crf_categories[i] = Btn("Category " + (ItemGroup)i, p).image;
        g.crf_cat_sprite = Arts("crf_cat_off", "crf_cat_on");
        g.scroll_view = Obj("Scroll", p, true, typeof(ScrollRect)).GetComponent<ScrollRect>();
        g.crf_scroll_content = (RectTransform)Obj("Content", g.scroll_view.transform).transform;
        g.crf_cells = new GameObject[32];
        Cells(g.crf_scroll_content, "Cell", 32, out g.crf_icons, out g.crf_accent, out g.crf_inv_count, g.crf_cells);
        g.craftItemImage = Img("Item", p);
        g.craftItemText = Txt("ItemText", p);
        g.resourceImage = new Image[3]; g.resourceCell = new RectTransform[3]; g.resourceText = new Text[3];
        for (int i = 0; i < 3; i++)
        {
            g.resourceCell[i] = Img("Resource " + i, p, false).rectTransform;
            g.resourceImage[i] = Img("Icon", g.resourceCell[i]);
            g.resourceText[i] = Txt("Count", g.resourceCell[i]);
        }
        // These are the resource slot positions for one, two and three resources. One sits at x 0;
        // two sit at x ±40; three sit at x -80, 0 and 80, all at y -40.
        g.respos1 = new Vector3(0, -40, 0);
        g.respos2 = new[] { new Vector3(-40, -40, 0), new Vector3(40, -40, 0) };
        g.respos3 = new[] { new Vector3(-80, -40, 0), new Vector3(0, -40, 0), new Vector3(80, -40, 0) };
        g.b_craft_item = Btn("Craft", p);
        g.t_craft_item = Tr(Txt("Text", g.b_craft_item.transform), "Craft", "Создать");
        // The three craft-button sprites are, in order, normal, ad and wait.
        g.s_craft_item = Arts("craft_normal", "craft_ad", "craft_wait");
        g.i_crf_ray_target = Img("RayBlock", p, false);
        g.i_crf_bar_bg = Img("CraftBar", p, false);
        g.i_crf_bar = Img("Fill", g.i_crf_bar_bg.transform);
        g.t_crf_bar_percent = Txt("Percent", g.i_crf_bar_bg.transform);
        // The station and space warnings start disabled until the manager needs them.
        g.t_crf_bench = Tr(Txt("NeedBench", p, "", false), "Need a workbench", "Нужен верстак");
        g.t_crf_fire = Tr(Txt("NeedFire", p, "", false), "Need a bonfire", "Нужен костёр");
        g.t_crf_stove = Tr(Txt("NeedStove", p, "", false), "Need a stove", "Нужна печь");
        g.t_crf_space_inv = Tr(Txt("NoSpace", p, "", false), "No room in the inventory", "Нет места в инвентаре");

        // Map: markers are cloned from i_tracker onto i_map
        g.map_canvas = Canv("MapCanvas", root, false);
        g.tweens_map = Panel(g.map_canvas, out p);
        g.i_map = Img("Map", p);
        g.i_player = Img("Player", g.i_map.transform);
        // The tracker image sits under the map image, alongside the player marker.
        g.i_tracker = Img("Tracker", g.i_map.transform);

        // Sleep
        g.sleep_canvas = Canv("SleepCanvas", root, false);
        p = g.sleep_canvas.transform;
        g.i_sl_bg = Img("Background", p);
        g.i_sl_bar_bg = Img("Bar", p);
        g.i_sl_bar = Img("Fill", g.i_sl_bar_bg.transform);
        g.t_sl_timer = Txt("Clock", p);
        g.t_sl_text = Tr(Txt("Text", p), "Sleeping...", "Сон...");

        // Shop and starter packs
        g.shop_canvas = Canv("ShopCanvas", root, false);
        g.tweens_shop = Panel(g.shop_canvas, out p);
        g.shop_count = new Text[4]; g.shop_buy = new Image[4]; g.shop_buy_text = new Text[4];
        // There are four shop offers, the same count as the merches ShopManager gets in GameScene.
        // Every buy text starts as the "Free" pair.
        for (int i = 0; i < 4; i++)
        {
            Transform offer = Img("Offer " + i, p).transform;
            g.shop_count[i] = Txt("Items", offer);
            g.shop_buy[i] = Btn("Buy", offer).image;
            g.shop_buy_text[i] = Tr(Txt("Text", g.shop_buy[i].transform), "Free", "Бесплатно");
        }
        g.shop_buy_sprites = Arts("shop_buy", "shop_wait");
        g.starterPack_canvas = Canv("StarterPacksCanvas", root, false);
        g.tweens_starter = Panel(g.starterPack_canvas, out p);
        // There are two starter-pack slots, matching the two starterPacks set up in GameScene.
        g.t_starter = new Text[2];
        for (int i = 0; i < 2; i++)
        {
            Transform pack = Img("Pack " + i, p).transform;
            g.t_starter[i] = Txt("Items", pack);
            Tr(Txt("Text", Btn("Buy", pack).transform), "Get", "Получить");
        }

        // Airplane loads
        g.load_canvas = Canv("LoadCanvas", root, false);
        g.tweens_load = Panel(g.load_canvas, out p);
        g.i_load_icon = new Image[3]; g.t_load_count = new Text[3];
        for (int i = 0; i < 3; i++)
        {
            g.i_load_icon[i] = Img("Load " + i, p);
            g.t_load_count[i] = Txt("Count", g.i_load_icon[i].transform);
        }
        Tr(Txt("Text", Btn("Take", p).transform), "Take", "Забрать");

        // Tasks: one panel per task, cloned from the prefab into task_content
        g.task_canvas = Canv("TaskCanvas", root, false);
        g.tweens_tasks = Panel(g.task_canvas, out p);
        g.b_daily_im = Btn("Daily", p).image;
        g.b_ndaily_im = Btn("Quests", p).image;
        Transform scroll = Obj("Scroll", p, true, typeof(ScrollRect)).transform;
        g.task_content = (RectTransform)Obj("Content", scroll).transform;
        // The task content is 600 wide with zero height. The anchor beside it is 600 by 102.
        g.task_content.sizeDelta = new Vector2(600, 0);
        g.task_content_anchor = (RectTransform)Obj("Anchor", scroll).transform;
        g.task_content_anchor.sizeDelta = new Vector2(600, 102);
        g.current_tasks = new List<TaskPanel>();
        s = Arts("task_complete", "task_notcomplete", "tab_active", "tab_disactive");
        g.task_complete_sprite = s[0]; g.task_notcomplete_sprite = s[1]; g.b_active = s[2]; g.b_disactive = s[3];
        // The task panel template lives under GameScene's Prefabs holder, so that holder must
        // already exist when this runs.
        TaskPanel tp = GameScene.Prefab("TaskPanel", typeof(Image), typeof(TaskPanel)).GetComponent<TaskPanel>();
        tp.description = Txt("Description", tp.transform);
        tp.rewardImage = new Image[3]; tp.rewardText = new Text[3];
        for (int i = 0; i < 3; i++)
        {
            tp.rewardImage[i] = Img("Reward " + i, tp.transform);
            tp.rewardText[i] = Txt("Count", tp.rewardImage[i].transform);
        }
        // Reward slot 0 always shows the experience sprite.
        tp.rewardImage[0].sprite = GameScene.Art("exp");
        tp.isCompleImage = Img("Done", tp.transform);
        g.taskPanel_prefab = tp;

        // Pet shop
        g.petShop_canvas = Canv("PetShopCanvas", root, false);
        p = g.petShop_canvas.transform;
        g.pet_image = new Image[4]; g.pet_buy_button = new Button[4];
        g.pet_name = new Text[4]; g.pet_buy_text = new Text[4]; g.pet_lock_text = new Text[4];
        for (int i = 0; i < 4; i++)
        {
            Transform cell = Img("Pet " + i, p).transform;
            g.pet_image[i] = Img("Icon", cell);
            g.pet_name[i] = Txt("Name", cell);
            g.pet_buy_button[i] = Btn("Buy", cell);
            // Each pet's buy and lock texts start disabled. Both carry their translations.
            g.pet_buy_text[i] = Tr(Txt("Text", g.pet_buy_button[i].transform, "", false), "Get", "Получить");
            g.pet_lock_text[i] = Tr(Txt("Locked", cell, "", false), "Locked", "Закрыто");
        }
        g.pet_buy_sprites = Arts("pet_buy", "pet_locked");

        // Ads testing panel
        g.adsCanvas = Canv("AdsCanvas", root, false);
        p = g.adsCanvas.transform;
        g.adsText = Txt("Text", p);
        g.adTimeText = Txt("LastAd", p);
        g.rewardTimeText = Txt("LastReward", p);

        // Pop-ups
        var notes = new GameObject("Notifications", typeof(Canvas), typeof(NotificationManager));
        NotificationManager n = notes.GetComponent<NotificationManager>();
        n.itemPanel = Obj("Item", notes.transform, false, typeof(Image));
        n.itemImage = Img("Icon", n.itemPanel.transform);
        n.itemText = Txt("Count", n.itemPanel.transform);
        n.xpText = Txt("Exp", notes.transform);
        // The experience text is hidden by deactivating its object, not by disabling the Text.
        n.xpText.gameObject.SetActive(false);
        n.targetPanel = Obj("Target", notes.transform, false, typeof(Image));
        n.targetName = Txt("Name", n.targetPanel.transform);
        n.targetImage = Img("Icon", n.targetPanel.transform);
        n.targetHpBar = Img("HpBar", n.targetPanel.transform);
    }
}
