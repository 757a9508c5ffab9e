/*
 * Base class for every creature. It holds stats, health and the shared behaviour state, finds
 * wander points on a suitable surface, applies damage, and handles death and save data. Subclasses
 * call Init from Start and set navAgent, and their Update logic reads mobBeh, which this class and
 * the trigger callbacks also change. On death it rewards the player, asks MobManager for a
 * replacement unless the mob was spawned by it, and destroys the object five seconds later.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections;
using Survival;
using Survival.Core;


namespace Survival
{
    /// <summary>
    /// Snapshot of a mob for saving and loading.
    /// </summary>
    [System.Serializable]
    public class MobData
    {
        public AnimalKind mobType;
        public Vector3 position;
        public Quaternion rotation;
        public float hp;
    }

    public abstract class Mobs : MonoBehaviour, IWorldObject, IDamageable
    {

        protected NavMeshAgent navAgent;
        public float maxHp;
        private float hp;

        public AnimalKind mobType;
        public MobBehaviour mobBeh;
        public float walkSped;
        public float runSpeed;
        public float damage;
        public string[] mobName;
        public Sprite mobSprite;

        /// <summary>
        /// Set by MobManager on the crocodiles it creates; such mobs are not replaced when they
        /// die.
        /// </summary>
        public bool spawned;
        public bool waterMob;
        public bool groundMob;
        public bool amphibian;

        public Animator anim;
        protected bool isAlive;
        public Collider coll;

        /// <summary>
        /// A single reused instance, so each GetData call overwrites and returns the same object.
        /// </summary>
        private MobData mobData = new MobData();

        public void Init()
        {
            mobBeh = MobBehaviour.Stay;
            hp = maxHp;
            isAlive = true;
        }

        /// <summary>
        /// Picks a point 3 or 4 units away on each of x and z (integer Random.Range excludes 5)
        /// with random signs, for example (-3, +4). It casts a 20-unit ray down from 10 units above
        /// and returns the hit point only if the surface tag suits the mob. Otherwise it returns
        /// Vector3.zero, which callers treat as no point.
        /// </summary>
        public Vector3 RandomPath()
        {
            RaycastHit hit;
            float dist_x = UnityEngine.Random.Range(3, 5);
            float dist_z = UnityEngine.Random.Range(3, 5);
            int a = Random.Range(0, 2);
            int b = Random.Range(0, 2);
            if (a == 1)
            {
                dist_x *= -1;
            }
            if (b == 1)
            {
                dist_z *= -1;
            }

            Vector3 mob_p = new Vector3(transform.position.x + dist_x, transform.position.y + 10, transform.position.z + dist_z);
            if (Physics.Raycast(mob_p, Vector3.down, out hit, 20))
            {
                if (CheckPath(hit.collider.tag))
                {
                    return hit.point;
                }
            }
            return Vector3.zero;
        }

        /// <summary>
        /// Flags are checked in the order amphibian, ground, water. Amphibians accept Ground or
        /// water, ground mobs accept Ground, water mobs accept water, and a mob with no flag
        /// accepts nothing.
        /// </summary>
        private bool CheckPath(string col)
        {
            if (amphibian)
            {
                if (col == "Ground" || col == "water")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            if (groundMob)
            {
                if (col == "Ground")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            if (waterMob)
            {
                if (col == "water")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }

        public void ReceiveDamage(float dmg)
        {
            // A hit turns a moving mob to Attack, which AgrMob treats as a chase and NeutralMob as
            // fleeing. A mob in Stay does not move but still loses health.
            if (mobBeh != MobBehaviour.Stay)
            {
                mobBeh = MobBehaviour.Attack;
            }
            hp -= dmg;
            if (hp <= 0)
            {
                Die();
            }
        }

        /// <summary>
        /// Health as a fraction of maxHp; for example, 25 of 100 gives 0.25.
        /// </summary>
        public float GetHp()
        {
            return (hp / maxHp);
        }

        //---------------------------------------IWorldObject-----------------------------


        public string GetName()
        {
            // Uses the entry at the current language index when the array is long enough (index 2
            // needs at least 3 names); otherwise it uses the first name.
            if (mobName.Length >= ((int)LocalizationManager.Instance.language + 1))
            {
                return mobName[((int)LocalizationManager.Instance.language)];
            }
            return mobName[0];
        }


        public Sprite GetSprite()
        {
            return mobSprite;
        }

        public GameObject gObject()
        {
            return gameObject;
        }


        private void Die()
        {
            isAlive = false;
            // Disabling the agent and clearing isAlive stops the subclasses' movement logic.
            navAgent.enabled = false;
            Inventory.Instance.AddItem(ItemType.FOOD_MEAT, 1);
            TaskManager.Instance.SendTask(QuestAction.Get_meat, 1);

            //spawn new
            if (!spawned)
            {
                MobManager.Instance.MobDie(mobType);
            }

            anim.SetTrigger("die");
            // Deactivates the object holding the collider, then the coroutine removes the whole
            // mob after 5 seconds.
            coll.gameObject.SetActive(false);

            StartCoroutine(IDie());
        }

        IEnumerator IDie()
        {
            yield return new WaitForSeconds(5);
            Destroy(gameObject);
        }

        /// <summary>
        /// Called by MobTrigger when any collider enters its trigger; TrigExit below puts the mob
        /// back into Stay.
        /// </summary>
        public void TrigEnter()
        {
            mobBeh = MobBehaviour.Move;
        }
        public void TrigExit()
        {
            mobBeh = MobBehaviour.Stay;
        }
        public bool IsAlive()
        {
            return isAlive;
        }

        //SAVE-LOAD

        public GameObject GetGameObject()
        {
            return this.gameObject;
        }

        public Vector3 GetPosition()
        {
            return transform.position;
        }

        public MobData GetData()
        {
            mobData.mobType = mobType;
            mobData.position = transform.position;
            mobData.rotation = transform.rotation;
            mobData.hp = hp;
            return mobData;
        }

        /// <summary>
        /// Restores health and transform only; mobType is not applied here.
        /// </summary>
        public void SetData(MobData data)
        {
            hp = data.hp;
            transform.position = data.position;
            transform.rotation = data.rotation;
        }

        public enum MobBehaviour
        {
            Stay = 0,
            Move = 1,
            Attack = 2,
        }
    }
}
