/*
 * Casts the fishing rod. WeaponAction probes for a water-tagged surface ahead of the player, then
 * after 2 seconds either passes the rod to GUIManager.startFishing or ends the attempt and clears
 * the attack cooldown. FishingEnd acts only while the rod is active; it plays the catch animation
 * and, 2 seconds later, may add a fish and report it to quests. Player.Fishing gets false when a
 * cast starts and true when it ends or the rod is put away.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Survival.Core;

namespace Survival
{
    public class Fishing : Weapons, IWeapon
    {
        public override void WeaponAction()
        {
            GameManager.Instance.player.Fishing(false);
            bool canFishing = false;
            RaycastHit hit;
            Player pl = GameManager.Instance.player;
            LayerMask mask = (1 << 4 | 1 << 10); // можно добавить нужные Layer mask
            // The probe point is 5 units ahead of the player and 1 unit up, so the 6 unit downward
            // ray reaches 5 units below the player. For a player at y=0 it runs from y=1 to y=-5.
            Vector3 waterPos = pl.transform.position + pl.transform.forward * 5;
            waterPos.y += 1;
            if (Physics.Raycast(waterPos, Vector3.down, out hit, 6f, mask))
            {
                if (hit.collider.tag == "water")
                {
                    canFishing = true;
                }
            }

            StartCoroutine(IFishing(canFishing));
        }

        public override void Disable()
        {
            GameManager.Instance.player.Fishing(true);
            // Stopping the coroutines means a pending wait or catch cannot finish after the rod is
            // put away.
            StopAllCoroutines();
            base.Disable();
        }

        IEnumerator IFishing(bool canFishing)
        {
            float delay = 2;
            do
            {
                delay -= Time.deltaTime;
                yield return null;
            }
            while (delay > 0);
            if (canFishing)
            {
                GUIManager.Instance.startFishing(this);
            }
            else
            {
                GameManager.Instance.player.Fishing(true);
                WeaponManager.Instance.Reload();
            }
        }

        public void FishingEnd()
        {
            if (gameObject.activeSelf == true)
            {
                WeaponManager.Instance.anim.SetBool("catchRod", true);
                GameManager.Instance.player.Fishing(true);
                StartCoroutine(ICatch());
            }
        }

        IEnumerator ICatch()
        {
            float delay = 2;
            do
            {
                delay -= Time.deltaTime;
                yield return null;
            } while (delay > 0);
            WeaponManager.Instance.anim.SetBool("catchRod", false);
            // Integer Random.Range excludes the upper bound, so a is 0 or 1, which gives a
            // one-in-two catch chance.
            int a = UnityEngine.Random.Range(0, 2);
            if (a == 1)
            {
                Inventory.Instance.AddItem(ItemType.FOOD_FISH, 1);
                TaskManager.Instance.SendTask(QuestAction.Get_fish, 1);
            }
            Inventory.Instance.DamageToItem(ItemType.TOOL_ROD);
        }
    }
}
