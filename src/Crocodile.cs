/*
 * Adds water detection to the hostile mob. Through the UpdateBehaviour hook it casts a ray down
 * once per second, and when the result changes it lowers or restores the mesh and sets the
 * animator's inWater flag.
 */
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Assertions;
using Survival.Core;

namespace Survival
{
    public class Crocodile : AgrMob, IMob
    {
        /// <summary>
        /// Starts below zero so the first hook call checks at once; after that it checks once per
        /// second.
        /// </summary>
        private float checkWaterTimer = -1;
        private bool inWater;
        public Transform mesh;

        protected override void UpdateBehaviour()
        {
            if (checkWaterTimer > 0)
            {
                checkWaterTimer -= Time.deltaTime;
            }
            if (checkWaterTimer < 0)
            {
                CheckWater();
                checkWaterTimer = 1;
            }
        }

        private void CheckWater()
        {
            LayerMask layer = 1 << 4 | 1 << 10;
            RaycastHit hit;
            // A 5-unit ray on layers 4 and 10; when nothing is hit, the current state is kept.
            if (Physics.Raycast(transform.position, Vector3.down, out hit, 5, layer))
            {
                if (hit.collider.tag == "water")
                {
                    if (!inWater)
                    {
                        inWater = true;
                        // Sinks the visible mesh half a unit while in water.
                        mesh.transform.localPosition = new Vector3(0, -0.5f, 0);
                        anim.SetBool("inWater", true);
                    }
                }
                else
                {
                    if (inWater)
                    {
                        inWater = false;
                        anim.SetBool("inWater", false);
                        mesh.transform.localPosition = Vector3.zero;
                    }
                }
            }
        }
    }

}
