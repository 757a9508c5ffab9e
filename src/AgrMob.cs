/*
 * Drives a hostile mob on top of the Mobs base. Each frame, unless the mob is in Stay, it measures
 * the distance to the player and switches between Move (wandering) and Attack (chasing). It then
 * runs the matching routine and calls the UpdateBehaviour hook that subclasses fill in. Chase
 * switches the NavMeshAgent to run speed and a stopping distance of attack_dist, and StopChase
 * restores the walk settings when Move's wander timer next runs out. Attack casts a ray toward the
 * player and applies damage after a short delay, while trigger callbacks on the mob's collider
 * wake it into Move or send it back to Stay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Assertions;
using Survival.Core;

namespace Survival
{
    public class AgrMob : Mobs
    {
        private Player player;
        private float move_timer;
        private float dist_timer;
        public float attack_dist = 3;
        private float attack_cd;
        private bool isChase;
        private Rigidbody rb;
        /// <summary>
        /// Last measured distance to the player. Update writes it and Chase reads it to decide on
        /// attacks and animation.
        /// </summary>
        private float dist;
        /// <summary>
        /// Seconds since the current chase began; it is reset to zero when a chase starts.
        /// </summary>
        private float chase_timer;

        /// <summary>
        /// Init must run before anything reads mobBeh or isAlive. The player reference comes from
        /// the GameManager singleton, so that must already be set up.
        /// </summary>
        void Start()
        {
            Init();
            navAgent = GetComponent<NavMeshAgent>();
            navAgent.speed = walkSped;
            navAgent.stoppingDistance = 0;
            player = GameManager.Instance.player;
            rb = GetComponent<Rigidbody>();
        }

        void Update()
        {
            if (isAlive)
            {
                if (mobBeh != MobBehaviour.Stay)
                {
                    dist_timer -= Time.deltaTime;
                    if (dist_timer <= 0)
                    {
                        dist = Vector3.Distance(transform.position, player.transform.position);

                        // start chase
                        if (dist < 10 && !isChase)
                        {
                            if (CheckCanChase())
                            {
                                mobBeh = MobBehaviour.Attack;
                            }
                        }
                        if (isChase)
                        {
                            // Gives up when the player is more than 20 units away after more than
                            // 10 seconds of chasing, or at once when the player becomes
                            // unreachable (mounted, or in the wrong medium).
                            if ((dist > 20 && chase_timer > 10) || (!CheckCanChase()))
                            {
                                mobBeh = MobBehaviour.Move;
                            }
                        }
                    }

                    if (mobBeh == MobBehaviour.Move)
                    {
                        Move();
                    }
                    if (mobBeh == MobBehaviour.Attack)
                    {
                        Chase();
                    }
                    // Runs after the movement routines in every frame that is not Stay, so
                    // subclass checks keep pace with the mob's movement.
                    UpdateBehaviour();
                }
            }
        }

        protected virtual void UpdateBehaviour()
        {
        }

        private void Move()
        {
            // When the timer runs out the mob picks a new wander point and waits 3 to 10 seconds
            // before the next one. Leftover chase speed and animation are only cleared at that
            // moment.
            move_timer -= Time.deltaTime;
            if (move_timer < 0)
            {
                if (isChase)
                {
                    StopChase();
                }
                WanderToRandomPath();
                move_timer = Random.Range(3f, 10f);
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

        /// <summary>
        /// Sets a new destination only when RandomPath found a suitable surface; a zero vector
        /// means no point, so the mob keeps its current path.
        /// </summary>
        protected virtual void WanderToRandomPath()
        {
            Vector3 position = RandomPath();

            if (position != Vector3.zero)
            {
                navAgent.destination = position;
            }
        }

        private void StopChase()
        {
            anim.SetBool("chase", false);
            navAgent.speed = walkSped;
            isChase = false;
            navAgent.stoppingDistance = 0;
        }


        private void Chase()
        {
            // First frame of a chase: run speed, stop at attack_dist from the player, and both
            // timers cleared so the first attack can land at once.
            if (!isChase)
            {
                isChase = true;
                anim.SetBool("chase", true);
                navAgent.speed = runSpeed;
                navAgent.stoppingDistance = attack_dist;
                attack_cd = 0;
                chase_timer = 0;
            }

            chase_timer += Time.deltaTime;

            Quaternion rot = Quaternion.LookRotation((player.transform.position - transform.position).normalized);
            rot = new Quaternion(transform.rotation.x, rot.y, transform.rotation.z, rot.w);
            transform.rotation = Quaternion.Slerp(transform.rotation, rot, 10 * Time.deltaTime);

            navAgent.destination = player.transform.position;

            //attack cd
            if (attack_cd > 0)
            {
                attack_cd -= Time.deltaTime;
            }
            // Attacks within attack_dist plus half a unit once the cooldown is spent. With
            // attack_dist 3 that means under 3.5 units, and then at most one attack every 2
            // seconds.
            if (dist < attack_dist + 0.5f && attack_cd <= 0)
            {
                Attack();
                attack_cd = 2;
            }


            if (dist < attack_dist)
            {
                anim.SetBool("move", false);
            }
            else
            {
                anim.SetBool("move", true);
            }
        }


        /// <summary>
        /// Returns false while the player is mounted. Otherwise amphibians always chase, water mobs
        /// only while the player swims, ground mobs only while the player does not, and a mob with
        /// none of these flags never chases. The flags are checked in that order, so amphibian
        /// takes precedence.
        /// </summary>
        bool CheckCanChase()
        {
            if (player.current_mount != null)
            {
                return false;
            }
            if (amphibian)
            {
                return true;
            }
            else if (waterMob)
            {
                if (player.playerState == MoveMode.Swiming)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else if (groundMob)
            {
                if (player.playerState == MoveMode.Swiming)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            return false;
        }
        private void Attack()
        {
            RaycastHit hit;
            // The ray only considers layers 8, 9 and 10 and starts one unit above the mob's pivot.
            LayerMask layer = 1 << 8 | 1 << 9 | 1 << 10;
            Vector3 from = transform.position;
            from.y += 1;
            Vector3 dir = (player.transform.position - from).normalized;
            if (Physics.Raycast(from, dir, out hit, attack_dist + 0.5f, layer))
            {
                // Damage is dealt only when the ray's first hit is tagged Player; the attack
                // animation below plays whether or not it hit.
                if (hit.collider.tag == "Player")
                {
                    StartCoroutine(IDamage());
                    GameManager.Instance.player.SendToPets(this.gameObject);
                }
            }
            anim.SetTrigger("attack");
        }

        /// <summary>
        /// Applies the mob's damage value to the player 0.3 seconds after the hit was detected.
        /// </summary>
        IEnumerator IDamage()
        {
            yield return new WaitForSeconds(0.3f);
            player.ReceiveDamage(damage, TipType.Mobs);
        }

        /// <summary>
        /// Reports the behaviour state rather than the isChase field, so it is true as soon as
        /// mobBeh becomes Attack, before Chase has run.
        /// </summary>
        public bool IsChase()
        {
            if (mobBeh == MobBehaviour.Attack)
            {
                return true;
            }
            else
            {
                return false;
            }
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

        /// <summary>
        /// Leaving the trigger puts the mob into Stay, which stops all logic in Update, and clears
        /// its path and animation flags.
        /// </summary>
        private void OnTriggerExit(Collider coll)
        {
            if (coll.tag == "Player")
            {
                mobBeh = MobBehaviour.Stay;
                anim.SetBool("chase", false);
                anim.SetBool("move", false);
                navAgent.ResetPath();
            }
        }


    }
}
