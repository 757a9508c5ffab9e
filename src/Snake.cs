/*
 * Specialises the hostile mob with idle animations between wanders and a random skin.
 */
using Debug = UnityEngine.Debug;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Assertions;
using Survival;
using Survival.Core;

namespace Survival
{
    public class Snake : AgrMob, IMob
    {
        public SkinnedMeshRenderer meshRender;

        /// <summary>
        /// Random.Range(0, 8) gives 0 to 7. Values 0 to 3 play one idle trigger each instead of
        /// moving, and 4 to 7 wander, so half the picks move.
        /// </summary>
        protected override void WanderToRandomPath()
        {
            int a = Random.Range(0, 8);
            if (a == 0)
            {
                anim.SetTrigger("look");
            }
            if (a == 1)
            {
                anim.SetTrigger("stand");
            }
            if (a == 2)
            {
                anim.SetTrigger("sleep");
            }
            if (a == 3)
            {
                anim.SetTrigger("recover");
            }
            if (a > 3)
            {
                base.WanderToRandomPath();
            }
        }

        /// <summary>
        /// Picks one of the first five snake_materials each time the object is enabled, which needs
        /// at least five entries in that array.
        /// </summary>
        private void OnEnable()
        {
            if (mobType == AnimalKind.Snake)
            {
                int rnd = Random.Range(0, 5);
                meshRender.material = MobManager.Instance.snake_materials[rnd];
            }
        }

    }

}
