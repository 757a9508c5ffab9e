// The example's scene "Game": world, player, managers and mobs, built in code and wired as the inspector would.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityStandardAssets.Characters.FirstPerson;
using Survival;
using Survival.Core;

public static class GameScene
{
    static Transform prefabs;
    static Dictionary<string, Sprite> art = new Dictionary<string, Sprite>();
    static readonly string[][] mobNames = { new[] { "Kangaroo", "Кенгуру" }, new[] { "Wolf", "Волк" }, new[] { "Bird", "Птица" }, new[] { "Snake", "Змея" }, new[] { "Crocodile", "Крокодил" } };

    public static void Register() { EngineHost.RegisterScene("Game", Build); }

    // Active object under the inactive "Prefabs" holder: never wakes, never found, cloned active.
    internal static GameObject Prefab(string name, params Type[] components)
    {
        var go = new GameObject(name, components);
        go.transform.SetParent(prefabs, false);
        return go;
    }

    internal static Sprite Art(string name)
    {
        Sprite s;
        if (!art.TryGetValue(name, out s)) art[name] = s = Sprite.Create(name);
        return s;
    }

    static GameObject Obj(string name, Transform parent, Vector3 local, params Type[] components)
    {
        var go = new GameObject(name, components);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = local;
        return go;
    }

    static T Root<T>(string name) where T : Component { return new GameObject(name, typeof(T)).GetComponent<T>(); }

    static AudioSource Sound(GameObject go, string clip)
    {
        var a = go.AddComponent<AudioSource>();
        a.clip = new AudioClip { name = clip };
        return a;
    }

    static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool trigger = false)
    {
        var b = go.AddComponent<BoxCollider>();
        b.center = center;
        b.size = size;
        b.isTrigger = trigger;
        return b;
    }

    static GameObject Tagged(GameObject go, string tag, int layer) { go.tag = tag; go.layer = layer; return go; }

    public static void Build()
    {
        // The sprite cache is replaced on every build, so sprites from an earlier build are never
        // handed out again; Art and Arts fill this new dictionary from here on.
        art = new Dictionary<string, Sprite>();
        // Prefab parents to this holder, so it must exist before BuildWeapons, BuildItems,
        // BuildMobManager, the pet loop and GameUI.Build's TaskPanel call Prefab.
        prefabs = new GameObject("Prefabs").transform;
        // Deactivating the holder keeps every template under it asleep while each template stays
        // active itself.
        prefabs.gameObject.SetActive(false);
        // Mob wake-up and craft station triggers (layer 2) meet only the player's layer (8), as a layer collision matrix would set.
        for (int layer = 0; layer < 32; layer++) Physics.IgnoreLayerCollision(2, layer, layer != 8);
        RenderSettings.fogEndDistance = 250;
        RenderSettings.fogColor = new Color32(200, 235, 240, 255);

        // Ground x -100..20 and water x 20..60, both with their top at y 15.
        Box(Tagged(Obj("Ground", null, new Vector3(-40, 10, 0)), "Ground", 10), Vector3.zero, new Vector3(120, 10, 200));
        // Each box is centered at y 10 with height 10, so it spans y 5..15. The ground is centered
        // at x -40 with width 120, giving -100..20. The water is centered at 40 with width 40,
        // giving 20..60.
        Box(Tagged(Obj("Water", null, new Vector3(40, 10, 0)), "water", 4), Vector3.zero, new Vector3(40, 10, 200));

        // Player and its camera; the weapons hang under the camera.
        GameObject pgo = Tagged(Obj("Player", null, new Vector3(0, 16, 0), typeof(CharacterController), typeof(FirstPersonController), typeof(Player)), "Player", 8);
        Player player = pgo.GetComponent<Player>();
        player.aud_receiveDamage0 = Sound(pgo, "damage0");
        player.aud_receiveDamage1 = Sound(pgo, "damage1");
        player.aud_pickUp = Sound(pgo, "pickup");
        player.aud_swimming = Sound(pgo, "swimming");
        // The camera sits 0.6 above the player's pivot. BuildWeapons parents every weapon to it,
        // so weapons follow the view.
        Transform cam = Tagged(Obj("Camera", pgo.transform, new Vector3(0, 0.6f, 0), typeof(Camera), typeof(CameraCullDistance)), "MainCamera", 0).transform;

        // GameUI.Build calls Prefab for the task panel, so it must stay after the holder is
        // created above.
        GameUI.Build();

        Root<GameManager>("GameManager").player = player;

        WorldManager wm = Root<WorldManager>("WorldManager");
        GameObject sun = Obj("Sun", wm.transform, Vector3.zero, typeof(Light), typeof(LensFlare));
        wm.sun = sun.transform;
        wm.sunLight = sun.GetComponent<Light>();
        wm.skyBox = new Material("Skybox");
        wm.skyBox.SetFloat("_Rotation", 0);
        wm.skyBox.SetFloat("_Exposure", 0.5f);
        wm.timeOfDay = DayPhase.Night; // the first clock check at 08:00 switches to day and starts the music
        GameObject dust = Obj("Dust", wm.transform, Vector3.zero, typeof(ParticleSystem));
        // The dust system starts inactive. Only its ParticleSystem reference is passed to the
        // weather's dust spec.
        dust.SetActive(false);
        wm.weather.dustSpec.particle = dust.GetComponent<ParticleSystem>();

        Root<Inventory>("Inventory");
        BuildTasks(Root<TaskManager>("TaskManager"));
        // The weapons are built on the camera transform created above, not on the player.
        BuildWeapons(cam);
        BuildRecipes(Root<CraftManager>("CraftManager"));
        ItemManager im = Root<ItemManager>("ItemManager");
        // Items must be built before the workbench instance below, which looks up
        // BUILD_WORKBENCH's prefab in im.items.
        BuildItems(im);
        BuildMobManager(Root<MobManager>("MobManager"));

        PetManager pm = Root<PetManager>("PetManager");
        // One pet template and one shop cell are made per MobSpecies value, in enum order.
        foreach (MobSpecies s in Enum.GetValues(typeof(MobSpecies)))
        {
            Pet pet = Prefab("Pet " + s, typeof(NavMeshAgent), typeof(Animator), typeof(Pet)).GetComponent<Pet>();
            pet.petType = s;
            pet.anim = pet.GetComponent<Animator>();
            pet.damage = 20;
            pet.attack_dist = 2;
            pm.pets.Add(pet);
            // The species name is parsed as an AnimalKind, and that value indexes mobNames. Every
            // MobSpecies name must therefore also name an AnimalKind, or Enum.Parse throws.
            string[] n = mobNames[(int)Enum.Parse(typeof(AnimalKind), s.ToString())];
            // forFree compares against the cell count before this Add, so only the first two
            // species (counts 0 and 1) are free; the third sees 2 and is not. The name pair is
            // copied into a new array.
            pm.petCells.Add(new PetCell { petType = s, icon = Art("pet " + s), lname = new[] { n[0], n[1] }, forFree = pm.petCells.Count < 2 });
        }

        ShopManager shop = Root<ShopManager>("ShopManager");
        // Each offer is a child Merchandise object under the shop. Its item types and counts come
        // from the tuples, in order.
        shop.merches = new List<Merchandise> {
            Merch(shop, "Wood", (ItemType.RES_WOOD, 10), (ItemType.RES_ROCK, 5)),
            Merch(shop, "Food", (ItemType.FOOD_MEAT, 3), (ItemType.FOOD_WATER, 2)),
            Merch(shop, "Materials", (ItemType.RES_METAL_BAR, 3), (ItemType.RES_WOOD_BOARD, 8)),
            Merch(shop, "Medkits", (ItemType.FOOD_MEDKIT, 2)) };
        shop.starterPacks = new List<Merchandise> {
            Merch(shop, "Hunter pack", (ItemType.TOOL_AXE_STONE, 1), (ItemType.TOOL_BOW, 1), (ItemType.RES_ARROW, 10), (ItemType.TOOL_TORCH, 2)),
            Merch(shop, "Builder pack", (ItemType.TOOL_ROD, 1), (ItemType.BUILD_CUBE_WOOD, 5), (ItemType.RES_SEEDS_MELON, 2), (ItemType.OTHER_MAP, 1)) };

        Root<LocalizationManager>("LocalizationManager");
        Root<AdsManager>("AdsManager").gameId = "1234567";
        Root<Survival.Analytics>("Analytics");
        AudioManager au = Root<AudioManager>("AudioManager");
        // Only the music source gets an AudioSource. The day and night clips are bare named clips
        // kept on the manager.
        au.music = Sound(au.gameObject, "music");
        au.dayMusic = new AudioClip { name = "day music" };
        au.nightMusic = new AudioClip { name = "night music" };
        // The item/count tuples become AirplaneLoad entries, in the same order.
        Root<AirplaneManager>("AirplaneManager").loadType = new[] {
            (ItemType.RES_WOOD, 5), (ItemType.RES_ROCK, 3), (ItemType.FOOD_WATER, 2), (ItemType.FOOD_CONSERV, 1), (ItemType.RES_LEAF, 4)
        }.Select(l => new AirplaneLoad { itemType = l.Item1, count = l.Item2 }).ToList();

        // The world: mobs, a garden bed and a chest by the player, a workbench behind it, a map tracker, moving props.
        Mob(Obj("Wolf", null, new Vector3(0, 15, 25)), AnimalKind.Wolf);
        Mob(Obj("Snake", null, new Vector3(-60, 15, -60)), AnimalKind.Snake);
        // This kangaroo is at x -25 on the ground, inside the respawn area set in BuildMobManager.
        Mob(Obj("Kangaroo", null, new Vector3(-25, 15, 0)), AnimalKind.Kangaroo);
        // The collider is centered at 0.25 with height 0.5, so it spans local y 0..0.5 and sits on
        // the ground top at 15.
        Box(Obj("GardenBed", null, new Vector3(2, 15, 2), typeof(GardenBed)), new Vector3(0, 0.25f, 0), new Vector3(1, 0.5f, 1));
        Obj("Chest", null, new Vector3(-2, 15, 2), typeof(Chest));
        // The clone is made from the active template under the inactive holder, so it comes out
        // active, station trigger included.
        UnityEngine.Object.Instantiate(im.items.Find(i => i.itemType == ItemType.BUILD_WORKBENCH).prefab, new Vector3(0, 15, -8), Quaternion.identity);
        Tracker tr = Obj("Tracker", null, new Vector3(10, 15, -10), typeof(Tracker)).GetComponent<Tracker>();
        tr.color = Color.red;
        tr.sprite = Art("tracker");
        Obj("Flag", null, new Vector3(3, 16, -3), typeof(Shake)).GetComponent<Shake>().height = 0.2f;
        Obj("Fan", null, new Vector3(-3, 17, -3), typeof(Rotor));
    }

    /// <summary>
    /// The task list is rebuilt from scratch. Tasks are added in call order, each as a child of the
    /// TaskManager.
    /// </summary>
    static void BuildTasks(TaskManager tm)
    {
        tm.taskList = new List<Task>();
        Quest(tm, "Hunt: get meat", "Охота: добыть мясо", false, 50, new[] { (QuestAction.Get_meat, 1f) }, (ItemType.FOOD_MEAT_COOKED, 1));
        Quest(tm, "Walk 20 m", "Пройти 20 м", false, 120, new[] { (QuestAction.Move_walk, 20f) }, (ItemType.RES_WOOD, 5), (ItemType.FOOD_WATER, 1));
        Quest(tm, "Swim 10 m", "Проплыть 10 м", false, 30, new[] { (QuestAction.Move_swim, 10f) }, (ItemType.FOOD_FISH, 1));
        Quest(tm, "Craft a board", "Сделать доску", true, 30, new[] { (QuestAction.Craft_board, 1f) }, (ItemType.RES_WOOD, 3));
        Quest(tm, "Build and plant", "Построить и посадить", true, 40, new[] { (QuestAction.Build_cube, 1f), (QuestAction.Use_seeds, 1f) }, (ItemType.RES_SEEDS_MELON, 2));
    }

    /// <summary>
    /// Every goal becomes a Tasks entry and every reward a TaskReward, in order. lname holds the
    /// English text at index 0 and the Russian at index 1.
    /// </summary>
    static void Quest(TaskManager tm, string en, string ru, bool daily, int exp, (QuestAction, float)[] goals, params (ItemType, int)[] rewards)
    {
        Task q = Obj(en, tm.transform, Vector3.zero, typeof(Task)).GetComponent<Task>();
        q.lname = new List<string> { en, ru };
        q.dailyTask = daily;
        q.rewardExp = exp;
        q.taskList = goals.Select(g => new Tasks { taskType = g.Item1, needed_value = g.Item2 }).ToList();
        q.rewardItems = rewards.Select(r => new TaskReward { itemType = r.Item1, count = r.Item2 }).ToList();
        tm.taskList.Add(q);
    }

    /// <summary>
    /// itemType and count are parallel arrays, paired by index. "Wood" gives itemType [RES_WOOD,
    /// RES_ROCK] and count [10, 5].
    /// </summary>
    static Merchandise Merch(ShopManager shop, string name, params (ItemType, int)[] items)
    {
        Merchandise m = Obj(name, shop.transform, Vector3.zero, typeof(Merchandise)).GetComponent<Merchandise>();
        m.itemType = items.Select(i => i.Item1).ToArray();
        m.count = items.Select(i => i.Item2).ToArray();
        return m;
    }

    static void BuildWeapons(Transform cam)
    {
        WeaponManager wm = Root<WeaponManager>("WeaponManager");
        wm.anim = wm.gameObject.AddComponent<Animator>();
        wm.aud_build = Sound(wm.gameObject, "build");
        wm.aud_hit = Sound(wm.gameObject, "hit");
        wm.aud_miss = Sound(wm.gameObject, "miss");
        Weapon<Hand>(wm, cam, ItemType.TOOL_HAND, "hand", 5, 0.5f, false);
        Weapon<Tool>(wm, cam, ItemType.TOOL_AXE_STONE, "axe", 25, 0.5f, true);
        Weapon<Tool>(wm, cam, ItemType.TOOL_AXE_METAL, "axe", 40, 0.5f, true);
        Weapon<Hummer>(wm, cam, ItemType.TOOL_HUMMER, "hummer", 5, 0.7f, false);
        Bow bow = Weapon<Bow>(wm, cam, ItemType.TOOL_BOW, "bow", 5, 1, true);
        // The bow and the weapon manager share this one nocked-arrow object.
        bow.arrow = wm.arrow = Obj("Nocked arrow", bow.transform, Vector3.zero);
        bow.SpawnPoint = Obj("SpawnPoint", bow.transform, new Vector3(-0.3f, 0.3f, 0.5f)).transform;
        // The arrow template has a Rigidbody and a thin trigger box, 0.1 by 0.1 by 0.5, centered
        // on it.
        Arrow arrow = Prefab("Arrow", typeof(Rigidbody), typeof(Arrow)).GetComponent<Arrow>();
        arrow.speed = 20;
        arrow.damage = 20;
        Box(arrow.gameObject, Vector3.zero, new Vector3(0.1f, 0.1f, 0.5f), true);
        bow.arrowPrefab = arrow.gameObject;
        Torch torch = Weapon<Torch>(wm, cam, ItemType.TOOL_TORCH, "torch", 5, 0.5f, true);
        torch.aud_torch = Sound(torch.gameObject, "torch");
        // The fishing rod uses a cooldown of 6, against 0.5 to 1 for the other weapons.
        Weapon<Fishing>(wm, cam, ItemType.TOOL_ROD, "rod", 5, 6, true);
    }

    static T Weapon<T>(WeaponManager wm, Transform cam, ItemType type, string anim, float toMobs, float cd, bool destructible) where T : Weapons
    {
        // Each weapon hangs at (0.3, -0.3, 0.5) in camera space and starts inactive.
        GameObject go = Obj(type.ToString(), cam, new Vector3(0.3f, -0.3f, 0.5f), typeof(T));
        go.SetActive(false);
        T w = go.GetComponent<T>();
        w.itemType = type;
        w.mesh = go;
        w.damage_to_mobs = toMobs;
        // Wood, ore and build damage all copy the mob damage. The stone axe deals 25 to all four,
        // the metal axe 40.
        w.damage_to_wood = w.damage_to_ore = w.damage_to_builds = toMobs;
        w.cd_time = cd;
        w.s_anim_equip = anim;
        w.destructible = destructible;
        // go_weap holds the weapons in creation order, starting with the hand.
        wm.go_weap.Add(go);
        return w;
    }

    static void BuildRecipes(CraftManager cm)
    {
        cm.recipes = new List<Recipe>();
        // R splits the resource tuples into two parallel lists. The metal axe gets resources
        // [RES_WOOD, RES_METAL_BAR] and count [1, 2]. A recipe has at most three resources here,
        // matching the three resource slots in GameUI.
        void R(ItemType item, ItemGroup group, CraftStation station, params (ItemType, int)[] res)
        {
            cm.recipes.Add(new Recipe { itemType = item, recipeType = group, recipeDemand = station, resources = res.Select(r => r.Item1).ToList(), count = res.Select(r => r.Item2).ToList() });
        }
        R(ItemType.TOOL_AXE_METAL, ItemGroup.Tool, CraftStation.Workbench, (ItemType.RES_WOOD, 1), (ItemType.RES_METAL_BAR, 2));
        R(ItemType.TOOL_TORCH, ItemGroup.Tool, CraftStation.None, (ItemType.RES_WOOD, 1), (ItemType.RES_LEAF, 1));
        R(ItemType.TOOL_BOW, ItemGroup.Tool, CraftStation.None, (ItemType.RES_WOOD, 2), (ItemType.RES_LEAF, 2));
        R(ItemType.TOOL_ROD, ItemGroup.Tool, CraftStation.None, (ItemType.RES_WOOD, 2), (ItemType.RES_LEAF, 1));
        R(ItemType.BUILD_CUBE_WOOD, ItemGroup.Build, CraftStation.None, (ItemType.RES_WOOD_BOARD, 4));
        R(ItemType.BUILD_GARDEN, ItemGroup.Build, CraftStation.None, (ItemType.RES_WOOD_BOARD, 2), (ItemType.RES_LEAF, 2));
        R(ItemType.BUILD_CHEST, ItemGroup.Build, CraftStation.Workbench, (ItemType.RES_WOOD_BOARD, 6));
        R(ItemType.RES_WOOD_BOARD, ItemGroup.Items, CraftStation.None, (ItemType.RES_WOOD, 2));
        R(ItemType.RES_ARROW, ItemGroup.Items, CraftStation.None, (ItemType.RES_WOOD, 1), (ItemType.RES_ROCK, 1));
        R(ItemType.FOOD_MEAT_COOKED, ItemGroup.Food, CraftStation.Bonfire, (ItemType.FOOD_MEAT, 1));
        R(ItemType.FOOD_SOUP_FISH, ItemGroup.Food, CraftStation.Stove, (ItemType.FOOD_FISH, 1), (ItemType.FOOD_WATER, 1));
        R(ItemType.FOOD_SOUP_VEGAN, ItemGroup.Food, CraftStation.Stove, (ItemType.FOOD_POTATO, 1), (ItemType.FOOD_MELON, 1), (ItemType.FOOD_WATER, 1));
    }

    static void BuildItems(ItemManager im)
    {
        im.items = new List<ItemInfo>();
        // One ItemInfo is made per ItemType value, so every enum member gets a name, sprite,
        // category and build piece.
        foreach (ItemType it in Enum.GetValues(typeof(ItemType)))
        {
            string n = it.ToString();
            string[] words = n.Split('_');
            // The first word is dropped when there is more than one, and the rest is lowercased
            // and joined. TOOL_AXE_STONE becomes "axe stone", then "Axe stone".
            string en = string.Join(" ", words.Skip(words.Length > 1 ? 1 : 0)).ToLowerInvariant();
            en = char.ToUpperInvariant(en[0]) + en.Substring(1);
            // The second localized name is the English one with a fixed suffix. The sprite is
            // cached under the full enum name.
            var info = new ItemInfo { name = n, lname = new[] { en, en + " (рус)" }, itemType = it, sprite = Art(n) };
            // Order matters here. FOOD_MEDKIT is tested before the FOOD_ prefix, so it becomes HP.
            // RES_SEEDS_ is tested before RES_, so seeds become SEEDS.
            info.itemCategoty = n == "FOOD_MEDKIT" ? ResourceKind.HP : n.StartsWith("TOOL_") ? ResourceKind.TOOL : n.StartsWith("FOOD_") ? ResourceKind.FOOD
                : n.StartsWith("BUILD_") ? ResourceKind.BUILD : n.StartsWith("RES_SEEDS_") ? ResourceKind.SEEDS : n.StartsWith("RES_") ? ResourceKind.RESOURCE : ResourceKind.OTHER;
            // The piece name comes from the second word, plus the third where needed.
            // BUILD_CUBE_WOOD gives "CubeWOOD", which the case-insensitive parse below accepts.
            string piece = words.Length < 2 ? "" : words[1] == "CUBE" ? "Cube" + words[2] : words[1] == "GARDEN" ? "Gardenbed"
                : words[1] == "WALL" && words[2] == "W" ? "WallWindow" : words[1] == "WALL" && words[2] == "D" ? "WallDoor" : words[1];
            BuildPiece bp;
            // If the piece is not a BuildPiece name, as with most non-build items, buildType falls
            // back to CubeWood.
            info.buildType = Enum.TryParse(piece, true, out bp) ? bp : BuildPiece.CubeWood;
            if (info.itemCategoty == ResourceKind.BUILD)
            {
                bool wall = bp == BuildPiece.Wall || bp == BuildPiece.WallDoor || bp == BuildPiece.WallWindow || bp == BuildPiece.Fence;
                bool flat = bp == BuildPiece.Platform || words[1] == "ROOF";
                // The tag is Wall for walls and fences, Platform for platforms and roofs, and Cube
                // otherwise. The layer is 10, the same as the ground.
                info.prefab = Tagged(Prefab(n), wall ? "Wall" : flat ? "Platform" : "Cube", 10);
                // A unit box centered at local y 0.5 puts the piece's bottom at its pivot.
                Box(info.prefab, new Vector3(0, 0.5f, 0), Vector3.one);
                if (it == ItemType.BUILD_CHEST) info.prefab.AddComponent<Chest>();
                if (it == ItemType.BUILD_GARDEN) info.prefab.AddComponent<GardenBed>();
                CraftStation station;
                if (Enum.TryParse(piece, true, out station)) // workbench, stove, bonfire: reaches about 3 m around the piece
                    Box(Tagged(Obj("Station", info.prefab.transform, Vector3.zero, typeof(StationTrigger)), "Untagged", 2), new Vector3(0, 1, 0), new Vector3(6, 4, 6), true)
                        .GetComponent<StationTrigger>().station = station;
            }
            else if (it == ItemType.TOOL_TORCH || n.StartsWith("PLANT_")) info.prefab = Prefab(n, typeof(Light));
            im.items.Add(info);
        }
    }

    static void BuildMobManager(MobManager mm)
    {
        mm.mobInfo = new List<MobInfo>();
        mm.birdPrefab = Prefab("Bird", typeof(Animation), typeof(Bird)).GetComponent<Bird>();
        mm.birdPrefab.anim = mm.birdPrefab.GetComponent<Animation>();
        // Five snake materials are made, named by index 0..4.
        mm.snake_materials = Enumerable.Range(0, 5).Select(i => new Material("Snake skin " + i)).ToArray();
        // Mobs respawn in x -60..-10 and z -50..50, which lies on the ground strip (x -100..20)
        // and away from the water.
        mm.mobs_respawn_x0 = -60;
        mm.mobs_respawn_x1 = -10;
        mm.mobs_respawn_z0 = -50;
        mm.mobs_respawn_z1 = 50;
        foreach (AnimalKind k in Enum.GetValues(typeof(AnimalKind)))
            mm.mobInfo.Add(new MobInfo { name = mobNames[(int)k][0], mobType = k, prefab = k == AnimalKind.Bird ? mm.birdPrefab.gameObject : Mob(Prefab(mobNames[(int)k][0]), k).gameObject });
    }

    // A mob: body collider (tag Mob, layer 13) on a child, so Die can hide it, and a wake-up trigger on layer 2.
    static Mobs Mob(GameObject go, AnimalKind kind)
    {
        // Kangaroo maps to NeutralMob, Wolf to Wolf and Snake to Snake. Any other kind falls
        // through to Crocodile.
        Type type = kind == AnimalKind.Kangaroo ? typeof(NeutralMob) : kind == AnimalKind.Wolf ? typeof(Wolf) : kind == AnimalKind.Snake ? typeof(Snake) : typeof(Crocodile);
        Mobs m = (Mobs)go.AddComponent(type);
        go.AddComponent<NavMeshAgent>();
        go.AddComponent<Rigidbody>();
        m.anim = go.AddComponent<Animator>();
        // The body box is 1 by 2 by 1.5, centered at y 1, so it stands on the pivot.
        m.coll = Box(Tagged(Obj("Body", go.transform, Vector3.zero), "Mob", 13), new Vector3(0, 1, 0), new Vector3(1, 2, 1.5f));
        // The trigger is 44 wide and deep, reaching 22 m each way. For the wolf at z 25 it spans z
        // 3..47, so the player starting at z 0 is outside it.
        Box(Tagged(Obj("Trigger", go.transform, Vector3.zero, typeof(MobTrigger)), "Untagged", 2), new Vector3(0, 1, 0), new Vector3(44, 6, 44), true);
        m.mobType = kind;
        m.maxHp = 100;
        m.walkSped = 2;
        m.runSpeed = 6;
        m.damage = 10;
        m.mobName = mobNames[(int)kind];
        m.mobSprite = Art(kind.ToString());
        m.amphibian = kind == AnimalKind.Сrocodile;
        // groundMob is always the opposite of amphibian.
        m.groundMob = !m.amphibian;
        // Snakes also get a SkinnedMeshRenderer on the root, and crocodiles a "Mesh" child
        // transform.
        if (m is Snake s) s.meshRender = go.AddComponent<SkinnedMeshRenderer>();
        if (m is Crocodile c) c.mesh = Obj("Mesh", go.transform, Vector3.zero).transform;
        return m;
    }
}
