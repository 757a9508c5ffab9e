/*
 * Tracks the player's health, hunger, experience and level, and switches the first-person
 * controller between walking, swimming and mounted movement. Update runs three timers: hunger
 * every 2 seconds, a water check every half second while movement is allowed, and a 0.75-second
 * damage cooldown after each hit. Init must run before the movement methods, because it fetches
 * the controller components they use. Health and satiety run from 0 to 1, and changes to them
 * refresh the GUI bars.
 */
using UnityEngine;
using System.Collections;
using UnityStandardAssets.Characters.FirstPerson;
using System.Collections.Generic;
using Survival.Core;

namespace Survival
{
    public class Player : MonoBehaviour
    {
        bool isAttack;

        float speed = 5;
        float swim_speed = 2;
        float jump_speed = 7;

        private float hp;
        public float Hp
        {
            get
            {
                return hp;
            }
        }

        private float satiety;
        public float Satiety
        {
            get
            {
                return satiety;
            }
        }

        float maxHp = 1;

        float maxSatiety = 1;

        float sat_timer;

        [SerializeField]
        private int exp;
        public int Exp
        {
            get
            {
                return exp;
            }
        }

        public float ExpPercent
        {
            get
            {
                // Progress toward the next level: at level 2 with 50 exp, 50 / 200 gives 0.25.
                return (float)exp / levelExp[level];
            }
        }

        [SerializeField]
        private int level;
        public int Level
        {
            get
            {
                return level;
            }
        }

        /// <summary>
        /// Exp needed to leave each level: at level 1, 100 reaches level 2. Level must stay below
        /// 10 to index this array, so SetExp stops at 9.
        /// </summary>
        public int[] levelExp = new int[] { 0, 100, 200, 500, 1000, 2000, 5000, 7500, 10000, 20000 };

        public bool near_workbench;
        public bool near_stove;
        public bool near_fire;

        public IMovement current_mount;

        bool canMove;

        public MoveMode playerState;

        float waterCheckTimer;

        float damageCD;

        bool CalculateTravelDist = true;

        FirstPersonController first_person;
        CharacterController characterController;

        PlayerData playerData = new PlayerData();

        public List<Pet> pets = new List<Pet>();

        public AudioSource aud_receiveDamage0;
        public AudioSource aud_receiveDamage1;
        public AudioSource aud_pickUp;
        public AudioSource aud_swimming;

        void Update()
        {
            if (isAttack)
                WeaponManager.Instance.Attack();

            // Satiety drops 0.01 every 2 seconds, so a full bar empties in about 200 seconds.
            // After that each tick costs 0.01 health, about another 200 seconds from full health.
            sat_timer -= Time.deltaTime;
            if (sat_timer <= 0)
            {
                Hunger();

                sat_timer = 2;
            }

            waterCheckTimer += Time.deltaTime;
            if (waterCheckTimer > .5f)
            {
                waterCheckTimer = 0;
                // Water is not checked while movement is disabled, as when mounted, so the state
                // does not switch then.
                if (canMove)
                {
                    CheckWater();
                }
            }

            if (damageCD > 0)
            {
                damageCD -= Time.deltaTime;
            }
        }

        /// <summary>
        /// Sets level to 1, the first level with a nonzero levelExp threshold.
        /// </summary>
        public void FirstInit()
        {
            level = 1;
        }

        public void Init()
        {
            hp = maxHp;

            satiety = maxSatiety;

            sat_timer = 2;
            first_person = GetComponent<FirstPersonController>();
            characterController = GetComponent<CharacterController>();

            first_person.m_RunSpeed = speed;
            canMove = true;

            damageCD = 0;

            StartCoroutine(ITraveled());

            FindPets();
        }

        /// <summary>
        /// While this flag is set, Update calls WeaponManager's Attack every frame.
        /// </summary>
        public void AttackOn()
        {
            isAttack = true;
        }

        public void AttackOff()
        {
            isAttack = false;
        }

        #region PET

        /// <summary>
        /// Each pet takes the enemy only if it is not already fighting.
        /// </summary>
        public void SendToPets(GameObject enemyGo)
        {
            for (int i = 0; i < pets.Count; i++)
            {
                pets[i].SendEnemy(enemyGo);
            }
        }

        void FindPets()
        {
            // The list is rebuilt from every Pet component in the scene, so pets added earlier by
            // SetData or BuyPet are replaced, not counted twice.
            pets.Clear();
            pets.AddRange(GameObject.FindObjectsOfType<Pet>());
        }

        #endregion PET

        void Hunger()
        {
            if (satiety > 0)
            {
                satiety -= 0.01f;
                if (satiety < 0) satiety = 0;

                // Rewards are refreshed on every tick while satiety is below 0.5, not only when it
                // crosses that value.
                if (satiety < 0.5f)
                {
                    GUIManager.Instance.RefreshRewards();
                }

                GUIManager.Instance.BarsRefresh();
            }
            else
            {
               
                ReceiveDamage(1, TipType.Hunger);
            }
        }

        /// <summary>
        /// Adds to satiety and clamps at maxSatiety, so 0.8 plus 0.5 leaves 1.
        /// </summary>
        public void Eat(float satiety)
        {
            this.satiety += satiety;
            if (this.satiety > maxSatiety)
            {
                this.satiety = maxSatiety;
            }

            // Mirrors Hunger: the rewards are refreshed again while satiety is above 0.5.
            if (this.satiety > 0.5f)
            {
                GUIManager.Instance.RefreshRewards();
            }

            GUIManager.Instance.BarsRefresh();
        }

        /// <summary>
        /// Uses the same clamp and 0.5 reward threshold as Eat, applied to health.
        /// </summary>
        public void Heal(float heal)
        {
            this.hp += heal;
            if (this.hp > maxHp)
            {
                this.hp = maxHp;
            }

            if (this.hp > 0.5f)
            {
                GUIManager.Instance.RefreshRewards();
            }

            GUIManager.Instance.BarsRefresh();
        }

        public void GainExp(int exp)
        {
            // Only shows the notification; exp itself changes through SetExp or SetData.
            NotificationManager.Instance.XpNotification(exp);
        }

        /// <summary>
        /// One level per call: 350 exp at level 1 leaves 250 at level 2, even though 250 &gt;= 200.
        /// The last level (9) is not left, so exp keeps adding up there.
        /// </summary>
        public void SetExp(int exp)
        {
            this.exp += exp;
            if (level < levelExp.Length - 1 && this.exp >= levelExp[level])
            {
                this.exp = this.exp - levelExp[level];
                level += 1;
            }
            GUIManager.Instance.BarsRefresh();

        }

        /// <summary>
        /// Each call sets one station flag; stations other than these three are ignored.
        /// </summary>
        public void InterractWithBuild(CraftStation station, bool near)
        {
            if (CraftStation.Workbench == station)
            {
                near_workbench = near;
            }
            else if (CraftStation.Stove == station)
            {
                near_stove = near;
            }
            else if (CraftStation.Bonfire == station)
            {
                near_fire = near;
            }
        }

        public GardenBed FindNearestGardenbed()
        {
            GardenBed[] gardenBeds = FindObjectsOfType<GardenBed>();
            GardenBed result = null;
            float minDist = 5;
            if (gardenBeds != null)
            {
                for(int i = 0; i < gardenBeds.Length; i++)
                {
                    float dist = Vector3.Distance(gardenBeds[i].transform.position, transform.position);
                    // Only empty beds within 5 units count, and minDist shrinks to each closer bed
                    // found. Null means no bed qualified.
                    if(minDist > dist && gardenBeds[i].plant == null)
                    {
                        minDist = dist;
                        result = gardenBeds[i];
                    }
                }
            }
            return result;
        }

        public void ReceiveDamage(float amount, TipType type)
        {
            // Hits during the 0.75-second cooldown are dropped entirely, not delayed.
            if (damageCD <= 0)
            {
                // Damage arrives on a 0 to 100 scale and is scaled to the 0 to 1 health range, so
                // 25 becomes 0.25.
                amount *= 0.01f;
                hp -= amount;
                // Rewards are refreshed on each hit that leaves health below 0.5.
                if (hp < 0.5f)
                {
                    GUIManager.Instance.RefreshRewards();
                }

                // After Lose is called, the bars still refresh and the cooldown still starts.
                if (hp <= 0)
                {
                    GameManager.Instance.Lose();
                }

                GUIManager.Instance.BarsRefresh();
                damageCD = .75f;

                // Only mob hits (Mobs) flash the screen and play a hurt sound; hunger does not.
                if (type == TipType.Mobs)
                {
                    GUIManager.Instance.DamageImage();
                    int n = Random.Range(0, 2);
                    if(n == 0)
                    {
                        aud_receiveDamage0.Play();
                    }
                    else
                    {
                        aud_receiveDamage1.Play();
                    }
                    
                }
            }
        }

        public void SetState(MoveMode state)
        {
            playerState = state;
            if (MoveMode.Walking == state)
            {
                first_person.m_RunSpeed = speed;
                first_person.m_JumpSpeed = jump_speed;
                WeaponManager.Instance.WaterState(false);
            }
            else if (state == MoveMode.Swiming)
            {
                WeaponManager.Instance.WaterState(true);
                // Jump speed is the same in both states; only the run speed drops to swim_speed in
                // water.
                first_person.m_RunSpeed = swim_speed;
                first_person.m_JumpSpeed = jump_speed;
                GUIManager.Instance.SetGameMode();
            }
        }

        public void SetMount(IMovement mount)
        {
            // Mounting hands movement to the mount by disabling the player's own controller.
            current_mount = mount;
            CanMove(false);
        }

        public void NullMount()
        {
            current_mount = null;
            CanMove(true);
        }

        /// <summary>
        /// Without a mount, the flag goes straight to CanMove, so true enables the controller and
        /// false disables it. With a mount, false stops the mount and true makes it run.
        /// </summary>
        public void Fishing(bool fishing)
        {
            if (current_mount == null)
            {
                CanMove(fishing);
            }
            else
            {
                if (!fishing)
                {
                    current_mount.Stop();
                }
                else
                {
                    current_mount.Run();
                }
            }
        }

        /// <summary>
        /// Disabling the CharacterController stops player movement. Losing movement also forces
        /// Walking, with the swim sound off and footsteps on, so the swim state is not kept while
        /// mounted.
        /// </summary>
        void CanMove(bool can)
        {
            if (can)
            {
                characterController.enabled = true;
                canMove = true;
            }
            else
            {
                characterController.enabled = false;
                canMove = false;
                if (playerState != MoveMode.Walking)
                {
                    SetState(MoveMode.Walking);
                    aud_swimming.Stop();
                    first_person.playingSteps = true;
                }
            }
        }

        public void CheckWater()
        {
            LayerMask mask = 1 << 4 | 1 << 9 | 1 << 10;
            RaycastHit hit;
            // Only a ray hit within 1.5 units below changes the state; over empty space the
            // current state stays. Both switches also require canMove.
            if (Physics.Raycast(transform.position, Vector3.down, out hit, 1.5f, mask))
            {
                if (hit.collider.tag == "water")
                {
                    // Entering water turns off footstep sounds and starts the swim loop; leaving
                    // water reverses both.
                    if (playerState != MoveMode.Swiming)
                    {
                        if (canMove)
                        {
                            SetState(MoveMode.Swiming);
                            aud_swimming.Play();
                            first_person.playingSteps = false;
                        }
                    }
                }
                else
                {
                    if (playerState == MoveMode.Swiming)
                    {
                        if (canMove)
                        {
                            SetState(MoveMode.Walking);
                            aud_swimming.Stop();
                            first_person.playingSteps = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Samples the position once a second for as long as CalculateTravelDist stays true.
        /// </summary>
        IEnumerator ITraveled()
        {
            Vector3 prevPos = transform.position;
            do
            {
                yield return new WaitForSeconds(1);

                float dist = Vector3.Distance(prevPos, transform.position);
                // Moves of 0.1 units or less in a second are ignored. Mounted travel counts as
                // swimming, so moving 3.2 units in a second on a mount sends Move_swim with 3.2.
                if (dist > 0.1f)
                {
                    if (playerState == MoveMode.Walking && current_mount == null)
                    {
                        TaskManager.Instance.SendTask(QuestAction.Move_walk, dist);
                    }
                    else if (playerState == MoveMode.Swiming || current_mount != null)
                    {
                        TaskManager.Instance.SendTask(QuestAction.Move_swim, dist);
                    }
                }
                prevPos = transform.position;

            } while (CalculateTravelDist);
        }

        public void PlayPickUp()
        {
            aud_pickUp.Play();
        }

        public PlayerData GetData()
        {
            // One PlayerData instance is reused, so each call overwrites the object returned by
            // the call before.
            playerData.hp = this.hp;
            playerData.satiety = this.satiety;
            playerData.exp = this.exp;
            playerData.level = this.level;
            playerData.position = transform.position;
            playerData.rotation = transform.rotation;
            playerData.current_weapon = WeaponManager.Instance.current_weapon.GetItemType();
            return playerData;
        }

        /// <summary>
        /// Restores the values without clamping them, refreshing the bars or checking for death,
        /// then selects the saved weapon again.
        /// </summary>
        public void SetData(PlayerData data)
        {
            this.hp = data.hp;
            this.satiety = data.satiety;
            this.exp = data.exp;
            this.level = data.level;
            transform.position = data.position;
            transform.rotation = data.rotation;
            WeaponManager.Instance.SelectWeapon(data.current_weapon);
        }

        /// <summary>
        /// Sets health directly, without the damage cooldown or the clamp to maxHp; zero or below
        /// ends the game.
        /// </summary>
        public void ChangeHp(float value)
        {
            hp = value;
            GUIManager.Instance.BarsRefresh();

            if(hp <= 0)
            {
                GameManager.Instance.Lose();
            }
        }

    }

    [System.Serializable]
    public class PlayerData
    {
        public float hp;
        public float satiety;
        public int exp;
        public int level;

        public Vector3 position;
        public Quaternion rotation;

        public ItemType current_weapon;        
    }

}
