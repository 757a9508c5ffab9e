/*
 * Moves a bird forward at a constant speed while turning it about the vertical axis, and makes it
 * circle when near the player. Every 21 frames it measures the distance to the player. Within 30
 * units a coroutine turns it through ToOrbitAngle degrees, after which it reverses its turn and
 * circles for 60 seconds before flying straight again. Beyond 150 units it is destroyed, and its
 * animation is picked again every 5 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Survival
{
    public class Bird : MonoBehaviour
    {
        private float speed;
        private float r_speed;
        private float toOrbitAngle;
        public float Speed = 10;
        public float R_speed = 20;
        public float ToOrbitAngle = 45;

        private int frameCounter;
        private float flyAroundTimer;
        private float dist;
        private bool flyAround;
        private bool onOrbit;
        private bool orbitCor;
        private Vector3 dir;

        public Animation anim;
        private float animTimer;

        void Start()
        {
            r_speed = 0;
            speed = Speed;
            toOrbitAngle = ToOrbitAngle;
            // Random turn sense: Random.Range(0, 2) gives 0 or 1, which maps to -1 or +1 on the Y
            // axis.
            int sense = Random.Range(0, 2);
            if (sense == 0)
            {
                sense = -1;
            }
            dir = new Vector3(0, sense, 0);
        }
        void Update()
        {
            animTimer += Time.deltaTime;
            if (animTimer > 5)
            {
                int w = Random.Range(0, 2);
                if (w == 1)
                {
                    anim.CrossFade("eagleFlying");
                }
                else
                {
                    anim.CrossFade("eagleGliding");
                }
                animTimer = 0;
            }

            //rotation
            transform.Rotate(dir * r_speed * Time.deltaTime);

            //transform
            transform.position += transform.forward * Time.deltaTime * speed;

            //slowly
            frameCounter++;
            // The checks run on every 21st frame, so the slowdown below removes only one frame's
            // deltaTime per check.
            if (frameCounter > 20)
            {
                dist = Vector3.Distance(transform.position, GameManager.Instance.player.transform.position);


                if (dist < 30)
                {
                    //start orbit
                    if (!onOrbit && !orbitCor)
                    {
                        StartCoroutine(IEntryIntoOrbit());
                    }

                    // start fly
                    if (!flyAround && onOrbit)
                    {
                        // Starts the fly-around after orbit entry: the turn direction flips and a
                        // 60-second timer begins. flyAround is never cleared, so this happens once
                        // per bird.
                        r_speed = R_speed;
                        dir = -dir;
                        flyAround = true;
                        flyAroundTimer = 60;
                    }
                    else
                    {
                        // slow
                        if (r_speed - Time.deltaTime > 0)
                        {
                            r_speed -= Time.deltaTime;
                        }
                    }
                }

                //evade
                if (dist > 150)
                {
                    Evade();
                }
                frameCounter = 0;
            }



            //stop fly around
            if (flyAroundTimer > 0)
            {
                flyAroundTimer -= Time.deltaTime;
                if (flyAroundTimer <= 0)
                {
                    r_speed = 0;
                }
            }
        }

        /// <summary>
        /// Turns at r_speed until the ToOrbitAngle budget is used up; for example, 45 degrees at 20
        /// per second takes about 2.25 seconds. orbitCor stops a second coroutine from starting
        /// meanwhile.
        /// </summary>
        IEnumerator IEntryIntoOrbit()
        {
            orbitCor = true;
            r_speed = R_speed;

            dir = -dir;
            do
            {
                toOrbitAngle -= r_speed * Time.deltaTime;
                yield return null;
            }
            while (toOrbitAngle > 0);
            onOrbit = true;
            orbitCor = false;
        }


        void Evade()
        {
            Destroy(this.gameObject);
        }
    }
}
