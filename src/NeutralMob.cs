/*
 * Drives a passive mob that wanders while the player is near and flees once hurt. Update runs Move
 * while mobBeh is Move, and UnderAttack once Mobs.ReceiveDamage has set it to Attack. While
 * fleeing it uses run speed and picks a new ground point away from the player every 0.5 to 1.2
 * seconds. When the player is more than 20 units away it returns to wandering, and walk speed is
 * restored at the next wander pick. Trigger callbacks switch it between Stay and Move.
 */
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Assertions;
using Survival.Core;

namespace Survival
{
    public class NeutralMob : Mobs, IMob
    {
        private float move_timer;
        private bool isEvade;
        private float evade_timer;
        private Player player;

        void Start()
        {
            Init();
            navAgent = GetComponent<NavMeshAgent>();
            navAgent.speed = walkSped;
            isEvade = false;
            player = GameManager.Instance.player;
        }

        void Update()
        {
            if (isAlive)
            {
                if (mobBeh == MobBehaviour.Move)
                {
                    Move();
                }
                if (mobBeh == MobBehaviour.Attack)
                {
                    UnderAttack();
                }
            }
        }

        private void Move()
        {
            move_timer -= Time.deltaTime;
            // A new wander point every 3 to 10 seconds; a zero result from RandomPath keeps the
            // old destination.
            if (move_timer < 0)
            {
                if (isEvade)
                {
                    navAgent.speed = walkSped;
                    isEvade = false;
                    anim.SetBool("chase", false);
                }
                Vector3 pos = RandomPath();
                if (pos != Vector3.zero)
                {
                    navAgent.destination = pos;
                }
                move_timer = UnityEngine.Random.Range(3f, 10f);
            }

            if (navAgent.hasPath)
            {
                anim.SetBool("move", true);
            }
            else
            {
                anim.SetBool("move", false);
            }
        }

        private void UnderAttack()
        {
            evade_timer -= Time.deltaTime;
            // evade_timer starts at zero, so fleeing begins on the first Attack frame.
            if (evade_timer < 0)
            {
                if (!isEvade)
                {
                    navAgent.speed = runSpeed;
                    isEvade = true;
                    anim.SetBool("chase", true);
                }
                Vector3 target = EvadePath();
                if (target != Vector3.zero)
                {
                    // Keeps running toward an accepted point for 0.5 to 1.2 seconds. If no point
                    // was found or the agent rejected it, it tries again after 0.1 seconds.
                    if (navAgent.SetDestination(target))
                        evade_timer = UnityEngine.Random.Range(0.5f, 1.2f);
                    else
                        evade_timer = 0.1f;
                }
                else
                {
                    evade_timer = 0.1f;
                }
                // The distance is only checked when the timer expires, so the mob stops fleeing at
                // the first new target after passing 20 units.
                if (Vector3.Distance(transform.position, player.transform.position) > 20)
                {
                    mobBeh = MobBehaviour.Move;
                }
            }
        }

        /// <summary>
        /// Aims 10 units straight away from the player plus a random offset of up to 10 on x and z;
        /// for example, with the player at the origin and the mob at (5, 0, 0), x falls between 5
        /// and 25. It casts 100 units down from 10 above on the listed layers and accepts only
        /// Ground, otherwise returning Vector3.zero.
        /// </summary>
        private Vector3 EvadePath()
        {
            //bounce direction
            Vector3 direction = (transform.position - player.transform.position).normalized * 10;

            float rnd0 = UnityEngine.Random.Range(-10f, 10f);
            float rnd1 = UnityEngine.Random.Range(-10f, 10f);

            Vector3 mob_p = new Vector3(direction.x + rnd0 + transform.position.x, transform.position.y + 10, direction.z + rnd1 + transform.position.z);

            RaycastHit hit;
            LayerMask layer = 1 << 4 | 1 << 8 | 1 << 9 | 1 << 10 | 1 << 13 | 1 << 14;

            Vector3 result = Vector3.zero;
            if (Physics.Raycast(mob_p, Vector3.down, out hit, 100, layer))
            {
                if (hit.collider.tag == "Ground")
                {
                    result = hit.point;
                }
            }
            return result;
        }

        /// <summary>
        /// Passive mobs never report a chase.
        /// </summary>
        public bool IsChase()
        {
            return false;
        }


        private void OnTriggerStay(Collider coll)
        {
            if (coll.tag == "Player")
            {
                if (mobBeh == MobBehaviour.Stay)
                {
                    mobBeh = MobBehaviour.Move;
                }
            }
        }

        private void OnTriggerExit(Collider coll)
        {
            if (coll.tag == "Player")
            {
                mobBeh = MobBehaviour.Stay;
                anim.SetBool("chase", false);
                anim.SetBool("move", false);
            }
        }

    }
}
