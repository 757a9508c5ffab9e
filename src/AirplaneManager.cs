using System.Collections.Generic;
using UnityEngine;
using Survival.Core;

namespace Survival
{
    [System.Serializable]
    public class AirplaneLoad
    {
        public ItemType itemType;
        public int count;
    }

    /// <summary>
    /// Singleton for the airplane's cargo: three loads drawn at random from loadType (a load may
    /// come up more than once), drawn again each time they are taken.
    /// </summary>
    public class AirplaneManager : MonoBehaviour
    {
        private static AirplaneManager instance;
        public static AirplaneManager Instance { get { return instance; } }

        public List<AirplaneLoad> loadType;
        /// <summary>
        /// Indexes into loadType.
        /// </summary>
        public int[] current_loads = new int[3];

        void Awake()
        {
            instance = this;
        }

        void Start()
        {
            RandomLoads();
        }

        public void AddLoads()
        {
            for (int i = 0; i < current_loads.Length; i++)
            {
                Inventory.Instance.AddItem(loadType[current_loads[i]].itemType, loadType[current_loads[i]].count);
            }
            RandomLoads();
        }

        void RandomLoads()
        {
            for (int i = 0; i < current_loads.Length; i++)
            {
                current_loads[i] = Random.Range(0, loadType.Count);
            }
        }
    }
}
