using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Survival.Core;

namespace Survival
{
    /// <summary>
    /// The whole save, written as one JSON string under the prefs key "save". Tasks are kept in
    /// TaskManager.taskList order.
    /// </summary>
    [System.Serializable]
    public class SaveData
    {
        public PlayerData player;
        public List<InventoryCell> inventory = new List<InventoryCell>();
        public WorldData world;
        public List<TaskData> tasks = new List<TaskData>();
        public List<MobData> mobs = new List<MobData>();
        public List<PetData> pets = new List<PetData>();
    }

    /// <summary>
    /// Singleton set in Awake. Its Start begins the game, new or continued from the save; it also
    /// writes the save and ends the game on a loss.
    /// </summary>
    public class GameManager : MonoBehaviour
    {
        private static GameManager instance;
        public static GameManager Instance { get { return instance; } }

        public Player player;

        void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// Runs after every Awake, so the other managers' Instances are set. The game continues
        /// only when the prefs key "m" is 1 and a save exists.
        /// </summary>
        void Start()
        {
            // timeScale outlives a scene reload, and the previous scene may have frozen it.
            Time.timeScale = 1;

            bool load = PlayerPrefs.GetInt("m") == 1 && SaveExists();
            if (!load)
            {
                player.FirstInit();
                WorldManager.Instance.ResetTime();
            }

            // Init resets hp and satiety, so loaded values are applied after it.
            player.Init();
            if (load)
            {
                Load();
            }

            GUIManager.Instance.Init();
            WorldManager.Instance.Init();
            Analytics.Instance.SendAnalyticsMessage(GameFlow.Start_Game);
        }

        public void Save()
        {
            SaveData data = new SaveData();
            data.player = player.GetData();
            data.inventory = Inventory.Instance.items;
            data.world = WorldManager.Instance.GetWorldData();

            for (int i = 0; i < TaskManager.Instance.taskList.Count; i++)
            {
                data.tasks.Add(TaskManager.Instance.taskList[i].GetData());
            }

            // Dying mobs are left out; they have already asked MobManager for a replacement.
            IMob[] mobs = FindObjectsOfType<IMob>();
            for (int i = 0; i < mobs.Length; i++)
            {
                if (mobs[i].IsAlive())
                {
                    data.mobs.Add(mobs[i].GetData());
                }
            }

            for (int i = 0; i < player.pets.Count; i++)
            {
                data.pets.Add(player.pets[i].GetData());
            }

            PlayerPrefs.SetString("save", JsonUtility.ToJson(data));
            PlayerPrefs.SetInt("wassave", 1);
        }

        bool SaveExists()
        {
            return !string.IsNullOrEmpty(PlayerPrefs.GetString("save"));
        }

        void Load()
        {
            SaveData data = JsonUtility.FromJson<SaveData>(PlayerPrefs.GetString("save"));

            // The inventory goes first: Player.SetData selects the saved weapon, which reads it.
            Inventory.Instance.items = data.inventory;
            player.SetData(data.player);
            WorldManager.Instance.SetWorldData(data.world);

            for (int i = 0; i < TaskManager.Instance.taskList.Count; i++)
            {
                TaskManager.Instance.taskList[i].SetData(data.tasks[i]);
            }

            // The scene's own mobs are replaced by the saved ones.
            IMob[] sceneMobs = FindObjectsOfType<IMob>();
            for (int i = 0; i < sceneMobs.Length; i++)
            {
                Destroy(sceneMobs[i].GetGameObject());
            }
            for (int i = 0; i < data.mobs.Count; i++)
            {
                GameObject mob = Instantiate(MobManager.Instance.GetMobInfo(data.mobs[i].mobType).prefab, data.mobs[i].position, data.mobs[i].rotation);
                StartCoroutine(ISetMobData(mob.GetComponent<IMob>(), data.mobs[i]));
            }

            // Pet.SetData adds each pet to player.pets.
            for (int i = 0; i < data.pets.Count; i++)
            {
                GameObject pet = Instantiate(PetManager.Instance.GetPetPrefab(data.pets[i].petType), data.pets[i].position, data.pets[i].rotation);
                pet.GetComponent<Pet>().SetData(data.pets[i]);
            }
        }

        /// <summary>
        /// A mob's own Start (next frame) calls Init, which resets its hp, so the saved data is
        /// applied once that has run.
        /// </summary>
        IEnumerator ISetMobData(IMob mob, MobData data)
        {
            yield return null;
            mob.SetData(data);
        }

        /// <summary>
        /// Freezes time until GUIManager.RewardContinue sets it back.
        /// </summary>
        public void Lose()
        {
            Time.timeScale = 0;
            GUIManager.Instance.LoseCanv();
            Analytics.Instance.SendAnalyticsMessage(GameFlow.Lose);
        }
    }
}
