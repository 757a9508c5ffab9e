/*
 * Base MonoBehaviour for weapons. Attack runs the overridable WeaponAction, which casts a 3-unit
 * ray from the main camera, picks one of four damage values by the hit collider's tag, and applies
 * it to an IDamageable among that collider's parents. After any hit it passes the object's HP to
 * NotificationManager and calls WeaponManager.PlayHit, or calls PlayMiss when nothing is hit.
 * Destructible weapons also wear down their inventory item after a delay, and Disable cancels any
 * wear still pending.
 */
using Survival.Core;
using System.Collections;
using UnityEngine;

namespace Survival
{
    public abstract class Weapons : MonoBehaviour
    {
        public ItemType itemType;
        public GameObject mesh;
        public float damage_to_mobs;
        public float damage_to_wood;
        public float damage_to_ore;
        public float damage_to_builds;
        public float cd_time;
        public string s_anim_equip;
        /// <summary>
        /// Sets bits 9, 10 and 13 (512 + 1024 + 8192 = 9728), so the ray only hits colliders on
        /// those three layers.
        /// </summary>
        private LayerMask layermask = 1 << 9 | 1 << 10 | 1 << 13;
        public bool destructible;

        public void Enable()
        {
            mesh.SetActive(true);
        }

        /// <summary>
        /// StopAllCoroutines cancels any IDamageToItem that is still waiting, so switching weapons
        /// within 0.7 s of a hit spares the item that wear. An override that skips the base call
        /// leaves both the mesh and the pending wear in place.
        /// </summary>
        public virtual void Disable()
        {
            StopAllCoroutines();
            mesh.SetActive(false);
        }

        public ItemType GetItemType()
        {
            return itemType;
        }

        public string GetAnimString()
        {
            return s_anim_equip;
        }

        /// <summary>
        /// Attack adds nothing of its own; a subclass changes the hit logic by overriding
        /// WeaponAction.
        /// </summary>
        public void Attack()
        {
            WeaponAction();
        }

        public float GetCdTime()
        {
            return cd_time;
        }

        public bool IsDestructible()
        {
            return destructible;
        }

        public virtual void WeaponAction()
        {
            RaycastHit hit;
            Camera playerCamera = Camera.main;
            if (Physics.Raycast(playerCamera.transform.position, playerCamera.transform.forward, out hit, 3f, layermask))
            {
                // The search runs upward from the hit collider, so a child collider still reaches
                // a component on its parent. The tags checked below, however, are the collider's
                // own.
                IDamageable target = hit.collider.GetComponentInParent<IDamageable>();
                if (target != null)
                {
                    // Wood uses damage_to_wood, Ore uses damage_to_ore, Build, Wall and Platform
                    // use damage_to_builds, and Mob uses damage_to_mobs. Any other tag deals no
                    // damage, but the hit still counts for the steps below.
                    if (hit.collider.tag == "Wood")
                    {
                        target.ReceiveDamage(damage_to_wood);
                    }
                    else if (hit.collider.tag == "Ore")
                    {
                        target.ReceiveDamage(damage_to_ore);
                    }
                    else if (hit.collider.tag == "Build" || hit.collider.tag == "Wall" || hit.collider.tag == "Platform")
                    {
                        target.ReceiveDamage(damage_to_builds);
                    }
                    else if (hit.collider.tag == "Mob")
                    {
                        target.ReceiveDamage(damage_to_mobs);
                    }
                }

                // This check is separate from the damage branch and runs after ReceiveDamage, so
                // an object with no IDamageable still reports its HP.
                IWorldObject item = hit.collider.GetComponentInParent<IWorldObject>();
                if (item != null)
                {
                    NotificationManager.Instance.ChangeHpValue(item.GetHp());
                }

                // Wear is scheduled on every hit, even when the tag dealt no damage, but never on
                // a miss.
                if (destructible)
                {
                    StartCoroutine(IDamageToItem());
                }

                WeaponManager.Instance.PlayHit(0.1f);
            }
            else
            {
                WeaponManager.Instance.PlayMiss(0.1f);
            }
        }

        /// <summary>
        /// Waits 0.7 s before calling Inventory.DamageToItem. It runs on this component, so Disable
        /// or deactivating the GameObject stops it first.
        /// </summary>
        protected IEnumerator IDamageToItem()
        {
            yield return new WaitForSeconds(0.7f);
            Inventory.Instance.DamageToItem(itemType);
        }
    }
}
