/*
 * Drives a companion that follows the player on a NavMeshAgent and fights enemies it is sent. In
 * Idle it runs to the player when more than 6 units away, then walks to a random point beside the
 * player once within 5. Otherwise it picks a random idle action every 5 seconds. In Fight it
 * chases the current enemy and attacks on a one-second cooldown. The player distance, the water
 * check and the enemy check each refresh once a second on their own timers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using Survival.Core;

namespace Survival
{
    public class Pet : MonoBehaviour
    {
        public MobSpecies petType;

        public Animator anim;

        public float walkSpeed = 2;
        public float runSpeed = 5;

        public float damage;
        public float attack_dist;

        Player player;

        NavMeshAgent navAgent;

        float distToPlayer;

        /// <summary>
        /// Counts down each frame and refreshes distToPlayer when it goes below zero, so Move works
        /// from a distance up to a second old.
        /// </summary>
        float distCalcCd = 0;

        float randomMoveCd = 0;

        bool isOverTaking;

        float checkWaterCd = 0;
        bool inWater;

        /// <summary>
        /// Null outside a fight; SendEnemy sets it only while it is null, and CheckEnemy clears it.
        /// </summary>
        IMob currentEnemy;

        float checkEnemyCd = 0;

        float food = 1;
        float energy = 1;

        MobState state;

        float attackCD = 0;

        void Start()
        {
            navAgent = GetComponent<NavMeshAgent>();
            player = GameManager.Instance.player;
            navAgent.speed = walkSpeed;
            state = MobState.Idle;
        }

        void Update()
        {

            distCalcCd -= Time.deltaTime;
            if (randomMoveCd > 0)
            {
                randomMoveCd -= Time.deltaTime;
            }
            if (distCalcCd < 0)
            {
                distCalcCd = 1f;
                distToPlayer = Vector3.Distance(player.transform.position, this.transform.position);
            }
            if (state == MobState.Idle)
            {
                Move();
            }

            if (state == MobState.Fight)
            {
                Fight();
            }

            checkWaterCd -= Time.deltaTime;
            if (checkWaterCd < 0)
            {
                CheckWater();
                checkWaterCd = 1;
            }

            // The enemy is rechecked only once a second, so the pet may keep chasing a dead or
            // disengaged enemy for up to a second.
            if (currentEnemy != null)
            {
                checkEnemyCd -= Time.deltaTime;
                if (checkEnemyCd < 0)
                {
                    CheckEnemy();
                    checkEnemyCd = 1;
                }
            }

            
        }

        float distToEnemy;
        void Fight()
        {
            distToEnemy = Vector3.Distance(currentEnemy.GetPosition(), transform.position);
            navAgent.SetDestination(currentEnemy.GetPosition());
            // Inside attack range the move animation stops, while the agent still targets the
            // enemy and halts at stoppingDistance, which SendEnemy sets to attack_dist.
            if (distToEnemy < attack_dist)
            {
                anim.SetBool("move", false);
            }
            else
            {
                anim.SetBool("move", true);
            }

            Quaternion endRotation = Quaternion.LookRotation((currentEnemy.GetPosition() - transform.position).normalized);
            endRotation = new Quaternion(transform.rotation.x, endRotation.y, transform.rotation.z, endRotation.w);
            transform.rotation = Quaternion.Slerp(transform.rotation, endRotation, 10 * Time.deltaTime);

            attackCD -= Time.deltaTime;

            // The 0.1 margin lets a pet that the agent stopped right at attack_dist still count as
            // in range.
            if (distToEnemy < attack_dist + 0.1f)
            {
                canAttack = true;
            }
            else
            {
                canAttack = false;
            }

            // The cooldown resets to 1 second whether or not the pet was in range, so a tick out
            // of range still costs a full wait.
            if (attackCD < 0)
            {
               if(canAttack)
               {
                   Attack();
               }

                attackCD = 1;
            }
        }

        void Move()
        {
            if (!isOverTaking)
            {
                if (distToPlayer > 6)
                {
                    MoveToPlayer(true);
                }
                else
                {
                    if (randomMoveCd <= 0)
                    {
                        Idle();
                        randomMoveCd = 5;
                    }

                }
            }
            else
            {
                // While overtaking, the destination is reset to the player's position each frame.
                // Once the last measured distance drops below 5, the second call switches to a
                // walk toward a point near the player. The gap between 6 and 5 keeps the pet from
                // flipping between run and walk at a single distance.
                MoveToPlayer(true);
                if (distToPlayer < 5)
                {
                    MoveToPlayer(false);
                }
            }
            
            if(navAgent.hasPath)
            {
                anim.SetBool("move", true);
            }
            else
            {
                anim.SetBool("move", false);
            }
        }

        void MoveToPlayer(bool over)
        {
            if(over)
            {
                isOverTaking = true;
                navAgent.SetDestination(player.transform.position);
                navAgent.speed = runSpeed;
                anim.SetBool("chase", true);
            }
            else
            {
                isOverTaking = false;
                MoveNearPlayer();
                navAgent.speed = walkSpeed;
                anim.SetBool("chase", false);
            }
        }

        void Idle()
        {
            // The int overload excludes the top, so n runs from 0 to 7. Values 4 to 7, half the
            // cases, move near the player; 0 to 3 fire the triggers idle0 to idle3.
            int n = Random.Range(0, 8);
            if (n > 3)
            {
                MoveNearPlayer();
            }
            else
            {
                anim.SetBool("idle", true);
                string animName = "idle" + n;
                anim.SetTrigger(animName);
                StartCoroutine(IIdle());
            }
        }

        IEnumerator IIdle()
        {
            yield return new WaitForSeconds(0.1f);
            anim.SetBool("idle", false);
        }

        void MoveNearPlayer()
        {
            RaycastHit hit;
            LayerMask mask = 1 << 4 | 1 << 9 | 1 << 10;
            Vector3 rndVec = RandomCircle();
            // The ray starts 2 units above the pet's height and reaches 5 down, so ground more
            // than about 3 units below the pet is missed and no destination is set this time.
            rndVec.y = this.transform.position.y + 2f;
            if (Physics.Raycast(rndVec, Vector3.down, out hit, 5, mask))
            {
                // Only Ground or water surfaces become a destination; any other hit leaves the
                // current path unchanged.
                if (hit.collider.tag == "Ground" || hit.collider.tag == "water")
                {
                    navAgent.SetDestination(hit.point);
                }
            }
        }

        Vector3 RandomCircle()
        {
            Vector3 result;
            // Both arguments are ints, so the int overload is used and the radius is 2, 3 or 4.
            float radius = Random.Range(2, 5);
            float y = this.transform.position.y + 2f;

            var teta = Random.Range(0.0f, 6.28f);
            Vector2 playerCenter = new Vector2(GameManager.Instance.player.transform.position.x, GameManager.Instance.player.transform.position.z);
            result = new Vector3(radius * Mathf.Sin(teta) + playerCenter.x, y, radius * Mathf.Cos(teta) + playerCenter.y);

            return result;
        }

        void CheckWater()
        {
            LayerMask mask = 1 << 4 | 1 << 9 | 1 << 10;
            RaycastHit hit;
            // When the ray hits nothing within 1.5 units, inWater keeps its last value.
            if (Physics.Raycast(transform.position, Vector3.down, out hit, 1.5f, mask))
            {
                if (hit.collider.tag == "water")
                {
                    if (!inWater)
                    {
                        inWater = true;
                    }
                }
                else
                {
                    if (inWater)
                    {
                        inWater = false;
                    }
                }
            }
        }

        public void SendEnemy(GameObject enemyGo)
        {
            // A pet that is already fighting ignores new enemies until CheckEnemy releases it.
            if (currentEnemy == null)
            {
                currentEnemy = enemyGo.GetComponent<IMob>();
                state = MobState.Fight;
                navAgent.speed = runSpeed;
                anim.SetBool("chase", true);
                isOverTaking = false;
                navAgent.stoppingDistance = attack_dist;
            }
        }

        void CheckEnemy()
        {
            // The fight ends when the enemy dies or stops chasing. Resetting stoppingDistance to 0
            // lets normal following reach its destination again.
            if (!currentEnemy.IsAlive() || !currentEnemy.IsChase())
            {
                currentEnemy = null;
                state = MobState.Idle;
                navAgent.speed = walkSpeed;
                anim.SetBool("chase", false);
                navAgent.stoppingDistance =0;
            }
        }

        bool canAttack;

        void Attack()
        {
            RaycastHit hit;
            LayerMask mask = 1 << 8 | 1 << 9 | 1 << 10 |1<<13;
            Vector3 start = transform.position;
            start.y++;
            Vector3 dir = (currentEnemy.GetPosition() - start).normalized;
            // The ray starts one unit above the pet and reaches attack_dist + 0.5. A hit on any
            // collider tagged Mob damages currentEnemy, even if another mob owns that collider;
            // anything else in between blocks the hit.
            if (Physics.Raycast(start, dir, out hit, attack_dist + 0.5f, mask))
            {
                if (hit.collider.tag == "Mob")
                {
                    currentEnemy.ReceiveDamage(damage);
                }
            }
            // A coin flip picks between the two attack animations before the shared attack trigger
            // fires.
            int n = Random.Range(0, 2);
            if (n == 0)
            {
                anim.SetBool("attack2", true);
            }
            else
            {
                anim.SetBool("attack2", false);
            }
            anim.SetTrigger("attack");
        }

        public PetData GetData()
        {
            return new PetData()
            {
                petType = this.petType,
                position = this.transform.position,
                rotation = transform.rotation,
                food = this.food,
                energy = this.energy
            };
        }

        /// <summary>
        /// petType is not copied back, so the component keeps its own value. The pet also adds
        /// itself to the player's pet list.
        /// </summary>
        public void SetData(PetData data)
        {
            this.transform.position = data.position;
            this.transform.rotation = data.rotation;
            this.food = data.food;
            this.energy = data.energy;            
            GameManager.Instance.player.pets.Add(this);
        }
    }

    [System.Serializable]
    public class PetData
    {
        public MobSpecies petType;

        public Vector3 position;
        public Quaternion rotation;

        public float food;
        public float energy;
    }
        
}
