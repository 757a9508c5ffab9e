/*
 * Holds the pet prefabs and spawns a bought pet near the player; other objects reach it through a
 * static Instance set in Awake. BuyPet casts random downward rays around the player and places the
 * prefab at the first hit.
 */
using System.Collections.Generic;
using UnityEngine;
using Survival.Core;

namespace Survival
{
    public class PetManager : MonoBehaviour
    {

        private static PetManager instance;

        public List<Pet> pets = new List<Pet>();
        public List<PetCell> petCells = new List<PetCell>();

        public static PetManager Instance
        {
            get
            {
                return instance;
            }
        }

        void Awake()
        {
            instance = this;
        }

        public GameObject GetPetPrefab(MobSpecies petType)
        {
            for (int i = 0; i < pets.Count; i++)
            {
                if (pets[i].petType == petType)
                {
                    return pets[i].gameObject;
                }
            }
            return null;
        }

        /// <summary>
        /// petID indexes the pets list directly. If all 100 rays miss, no pet is spawned.
        /// </summary>
        public void BuyPet(int petID)
        {
            for(int i = 0; i < 100; i++)
            {
                RaycastHit hit = RandomCast();
                if(hit.collider != null)
                {
                    Pet newPet = Instantiate(pets[petID], hit.point, Quaternion.Euler(Vector3.zero));
                    GameManager.Instance.player.pets.Add(newPet);
                    break;
                }
            }
        }

        RaycastHit RandomCast()
        {
            Player player = GameManager.Instance.player;

            Vector3 start;
            // The int ranges exclude the top, so offsets run from -10 to 9 on each axis. The ray
            // starts 5 units above the player and reaches 100 down.
            int distance_x = Random.Range(-10, 10);
            int distance_z = Random.Range(-10, 10);

            start = new Vector3(player.transform.position.x + distance_x, player.transform.position.y + 5, player.transform.position.z + distance_z);

            RaycastHit hit;

            LayerMask mask = 1 << 4 | 1 << 8 | 1 << 9 | 1 << 10 | 1 << 13 | 1 << 14;

            if (Physics.Raycast(start, Vector3.down, out hit, 100, mask))
            {
                return hit;
            }
            // On a miss the hit keeps its default value with a null collider, which BuyPet checks
            // for.
            return hit;
        }
    }

    [System.Serializable]
    public class PetCell
    {
        public MobSpecies petType;
        public Sprite icon;
        public string[] lname;
        public bool forFree;
    }
}
