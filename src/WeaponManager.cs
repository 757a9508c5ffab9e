/*
 * Owns the equipped weapon and routes input to it. Awake takes an IWeapon from each object in
 * go_weap, hides them all and equips the first. Attack starts only when the cooldown has run out
 * and the animator is not already attacking, and Icd clears that state when the cooldown ends.
 * SelectWeapon swaps the active weapon, its animator bool and the HUD icon. WaterState forces the
 * hand while swimming and restores the earlier weapon afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Survival.Core;

namespace Survival
{
    public class WeaponManager : MonoBehaviour
    {
        private static WeaponManager instance;
        public static WeaponManager Instance { get { return instance; } }

        public IWeapon current_weapon;
        /// <summary>
        /// This list runs in step with weapons: entry i of weapons comes from go_weap[i], so every
        /// listed object needs an IWeapon component.
        /// </summary>
        public List<GameObject> go_weap = new List<GameObject>();
        public List<IWeapon> weapons = new List<IWeapon>();
        public GameObject arrow;
        public Animator anim;
        float cd = 0;
        public ItemType weaponBeforeWater;
        private bool in_water;
        public AudioSource aud_build;
        public AudioSource aud_hit;
        public AudioSource aud_miss;

        private void Awake()
        {
            instance = this;

            foreach (var go in go_weap)
            {
                weapons.Add(go.GetComponent<IWeapon>());
                go.SetActive(false);
            }
            // go_weap must not be empty, because its first entry becomes the starting weapon.
            current_weapon = weapons[0];
            arrow.SetActive(false);
            current_weapon.Enable();
        }

        public void Attack()
        {
            if (current_weapon != null)
            {
                if (cd <= 0)
                {
                    if (anim.GetBool("attackState") == false)
                    {
                        anim.SetBool("attackState", true);
                        // For example, a weapon whose GetCdTime is 0.5 keeps attackState true for
                        // about half a second, and further Attack calls are ignored during that
                        // time.
                        cd = current_weapon.GetCdTime();
                        StartCoroutine(Icd());
                        current_weapon.Attack();
                    }
                }
            }
        }

        public void PlayHit(float delay)
        {
            // A positive delay waits in scaled game time before playing; zero or less plays at
            // once, as in Bow.Shoot.
            if (delay > 0)
            {
                StartCoroutine(IHit(delay));
            }
            else
            {
                SHit();
            }
        }

        IEnumerator IHit(float delay)
        {
            yield return new WaitForSeconds(delay);
            SHit();
        }

        void SHit()
        {
            aud_hit.Play();
        }

        public void PlayMiss(float delay)
        {
            if (delay > 0)
            {
                StartCoroutine(IMiss(delay));
            }
            else
            {
                SMiss();
            }
        }

        IEnumerator IMiss(float delay)
        {
            yield return new WaitForSeconds(delay);
            SMiss();
        }

        void SMiss()
        {
            aud_miss.Play();
        }

        public void PlayBuild()
        {
            aud_build.Play();
        }

        public void SelectWeapon(ItemType type)
        {
            if (current_weapon != null)
            {
                // The outgoing weapon is disabled before the search, so selecting the same type
                // again disables and then re-enables it.
                if (current_weapon.GetItemType() != ItemType.None)
                {
                    current_weapon.Disable();
                }
                for (int i = 0; i < weapons.Count; i++)
                {
                    if (weapons[i].GetItemType() == type)
                    {
                        anim.SetBool("attackState", false);
                        // The old weapon's animator bool is cleared before current_weapon is
                        // replaced, because GetAnimString is read from whichever weapon is
                        // current.
                        anim.SetBool(current_weapon.GetAnimString(), false);
                        current_weapon = weapons[i];
                        current_weapon.Enable();
                        anim.SetBool(current_weapon.GetAnimString(), true);
                        // The hammer shows the selected build block's icon along with the count
                        // field. The bow shows the arrow icon with the current arrow count. Every
                        // other weapon shows its own icon and hides the count.
                        if (type == ItemType.TOOL_HUMMER)
                        {
                            GUIManager.Instance.attack_image.sprite = ItemManager.Instance.GetItemInfo(CraftManager.Instance.current_build).sprite;
                            GUIManager.Instance.t_block_count.enabled = true;
                        }
                        else if (type == ItemType.TOOL_BOW)
                        {
                            GUIManager.Instance.attack_image.sprite = ItemManager.Instance.GetItemInfo(ItemType.RES_ARROW).sprite;
                            GUIManager.Instance.t_block_count.enabled = true;
                            GUIManager.Instance.t_block_count.text = Inventory.Instance.ItemCount(ItemType.RES_ARROW).ToString();
                        }
                        else
                        {
                            GUIManager.Instance.attack_image.sprite = ItemManager.Instance.GetItemInfo(current_weapon.GetItemType()).sprite;
                            GUIManager.Instance.t_block_count.enabled = false;
                        }
                        if (current_weapon.IsDestructible())
                        {
                            GUIManager.Instance.ToolHpActive();
                        }
                        else
                        {
                            GUIManager.Instance.ToolHpDisactive();
                        }
                    }
                }
                anim.SetBool("catchRod", false);
                // Clearing the cooldown lets the new weapon attack at once. A running Icd then
                // ends on its next frame and clears attackState.
                Reload();
            }
        }

        public void Reload()
        {
            cd = 0;
        }

        IEnumerator Icd()
        {
            do
            {
                cd -= Time.deltaTime;
                yield return null;
            } while (cd >= 0);
            anim.SetBool("attackState", false);
        }

        public void WaterState(bool inWater)
        {
            in_water = inWater;
            if (in_water == true)
            {
                ItemType held = current_weapon.GetItemType();
                // The hammer is never brought back after swimming, because entering water with it
                // remembers the hand instead. Holding the bow, by contrast, brings the bow back on
                // exit.
                if (held == ItemType.TOOL_HUMMER)
                {
                    weaponBeforeWater = ItemType.TOOL_HAND;
                }
                else
                {
                    weaponBeforeWater = held;
                }
                SelectWeapon(ItemType.TOOL_HAND);
                StartCoroutine(IInWater());
            }
            else
            {
                SelectWeapon(weaponBeforeWater);
                StopCoroutine(IInWater());
                anim.SetBool("waterState", false);
            }
        }

        IEnumerator IInWater()
        {
            // Polls the vertical axis every 0.2s. Up gives swimSpeed 1 and down gives -1; no input
            // gives 0 and turns the swim animation off. The loop ends at the first check after
            // in_water turns false.
            do
            {
                float speed;
                if (AxisInput.GetAxis("DY") > 0)
                {
                    speed = 1;
                    anim.SetBool("waterState", true);
                }
                else if (AxisInput.GetAxis("DY") < 0)
                {
                    speed = -1;
                    anim.SetBool("waterState", true);
                }
                else
                {
                    speed = 0;
                    anim.SetBool("waterState", false);
                }
                anim.SetFloat("swimSpeed", speed);
                yield return new WaitForSeconds(0.2f);
            } while (in_water == true);
        }
    }
}
