using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in holds one scene and the managers are singletons: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Survival.Tests
{
    // Starts the scene "Game" as the example does, on a fresh engine and a fresh save folder.
    public static class Game
    {
        public static readonly List<string> Log = new List<string>();

        static Game()
        {
            Application.logMessageReceived += (text, stack, type) => Log.Add(type + ": " + text);
        }

        public static void Start(bool keepSave = false)
        {
            EngineHost.Reset();
            Log.Clear();
            UnityEngine.Random.InitState(7);
            if (!keepSave)
                Application.persistentDataPath = Directory.CreateTempSubdirectory("survival-tests-").FullName;
            GameScene.Register();
            EngineHost.LoadScene("Game");
            EngineHost.Step(1 / 30f);
        }

        public static void Wait(float seconds) { EngineHost.Step(1 / 30f, Mathf.Max(1, (int)System.Math.Round(seconds * 30))); }

        public static T Find<T>() { return Object.FindObjectOfType<T>(); }

        public static Player Player { get { return GameManager.Instance.player; } }

        public static Core.ItemType Held { get { return WeaponManager.Instance.current_weapon.GetItemType(); } }

        public static int Count(Core.ItemType type) { return Inventory.Instance.ItemCount(type); }

        public static IEnumerable<string> Errors { get { return Log.Where(l => l.StartsWith("Exception") || l.StartsWith("Error")); } }
    }
}
