/*
 * Fires arrows while equipped, and shows the nocked arrow model only when the inventory holds
 * arrows. WeaponAction schedules a shot 0.5s later. The shot spawns arrowPrefab at SpawnPoint,
 * uses up one arrow, updates the HUD count and plays the miss sound, and the nocked arrow is shown
 * again 0.4s after that. Equipping turns on the aim reticle and unequipping turns it off.
 */
using UnityEngine;
using Survival.Core;

namespace Survival
{
    public class Bow : Weapons, IWeapon
    {
        public GameObject arrow;
        public GameObject arrowPrefab;
        public Transform SpawnPoint;
        private float shootDelay;
        private float reloadDelay;

        void Start()
        {
            ArrowVisible();
        }

        private void OnEnable()
        {
            ArrowVisible();
            GUIManager.Instance.aim.gameObject.SetActive(true);
        }

        private void OnDisable()
        {
            arrow.SetActive(false);
            if (GUIManager.Instance.aim.gameObject != null)
            {
                GUIManager.Instance.aim.gameObject.SetActive(false);
            }
        }

        void ArrowVisible()
        {
            if (Inventory.Instance.ItemCount(ItemType.RES_ARROW) > 0)
            {
                arrow.SetActive(true);
            }
        }

        public override void WeaponAction()
        {
            StartCoroutine(IDamageToItem());
            // The arrow count is checked when the action starts, not when the shot fires. With
            // none left, the bow is swapped for the hand and no shot is scheduled.
            if (Inventory.Instance.ItemCount(ItemType.RES_ARROW) > 0)
            {
                shootDelay = 0.5f;
            }
            else
            {
                WeaponManager.Instance.SelectWeapon(ItemType.TOOL_HAND);
            }
        }

        private void Update()
        {
            // There are two countdowns here. shootDelay calls Shoot once it crosses zero, and
            // reloadDelay, which Shoot sets to 0.4s, shows the nocked arrow again if any arrows
            // remain.
            if (shootDelay > 0)
            {
                shootDelay -= Time.deltaTime;
                if (shootDelay <= 0)
                {
                    Shoot();
                }
            }
            if (reloadDelay > 0)
            {
                reloadDelay -= Time.deltaTime;
                if (reloadDelay <= 0)
                {
                    ArrowVisible();
                }
            }
        }

        private void Shoot()
        {
            arrow.SetActive(false);
            Instantiate(arrowPrefab, SpawnPoint.position, SpawnPoint.rotation);
            Inventory.Instance.RemoveItem(ItemType.RES_ARROW, 1);
            GUIManager.Instance.t_block_count.text = Inventory.Instance.ItemCount(ItemType.RES_ARROW).ToString();
            reloadDelay = 0.4f;
            WeaponManager.Instance.PlayMiss(0);
        }
    }
}
