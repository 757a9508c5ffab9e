/*
 * Specialises the hostile mob with idle animations between wanders.
 */
using Debug = UnityEngine.Debug;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Assertions;
using Survival.Core;

namespace Survival
{
    public class Wolf : AgrMob, IMob
    {
        /// <summary>
        /// Random.Range(0, 6) gives 0 to 5. Values 0 to 2 play digs, sit or howl without moving,
        /// and 3 to 5 wander, so half the picks move.
        /// </summary>
        protected override void WanderToRandomPath()
        {
            int a = Random.Range(0, 6);
            if (a == 0)
            {
                anim.SetTrigger("digs");
            }
            if (a == 1)
            {
                anim.SetTrigger("sit");
            }
            if (a == 2)
            {
                anim.SetTrigger("howl");
            }
            if (a > 2)
            {
                base.WanderToRandomPath();
            }
        }
    }

}
