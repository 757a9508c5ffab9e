/*
 * Moves a spawned projectile along its forward axis each frame and destroys it when its lifetime
 * runs out. When it touches a collider tagged "Mob", it damages that object, shows the object's
 * description and HP in the notification UI, and destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;
using Survival.Core;

namespace Survival
{
    public class Arrow : MonoBehaviour
    {
        public float speed = 0.1f;
        public float damage = 1;
        public float lifeTimer = 3;

        private void Update()
        {
            // Speed is in units per second because it is scaled by frame time, so the default 0.1
            // covers 0.3 units over a 3 second life.
            transform.position += transform.forward * speed * Time.deltaTime;
            lifeTimer -= Time.deltaTime;
            if (lifeTimer < 0)
            {
                Destroy(gameObject);
            }
        }

        private void OnTriggerEnter(Collider col)
        {
            if (col.tag == "Mob")
            {
                IDamageable mob = col.GetComponentInParent<IDamageable>();
                if (mob != null)
                {
                    mob.ReceiveDamage(damage);
                }
                IWorldObject env = col.GetComponentInParent<IWorldObject>();
                if (env != null)
                {
                    NotificationManager.Instance.ShowDescription(env);
                    NotificationManager.Instance.ChangeHpValue(env.GetHp());
                }
                Destroy(gameObject);
            }
        }
    }
}
