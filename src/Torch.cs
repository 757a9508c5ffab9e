/*
 * While equipped, the torch wears down by one damage step per second, keeps the HUD place button
 * in step with whether a valid surface is in reach, and plays its sound. ToPlace spends one torch
 * and spawns the torch item prefab at the spot CanPlace found, switching to the hand when none
 * remain.
 */
using UnityEngine;
using Survival.Core;

namespace Survival
{
    public class Torch : Weapons, IWeapon
    {
        float t;
        public AudioSource aud_torch;
        Vector3 inst_position;
        Vector3 inst_rotation;

        // Update is called once per frame
        void Update()
        {
            // t collects frame time. Each time it passes 1 second, the torch is damaged once and
            // the timer restarts at 0.
            t += Time.deltaTime;
            if (t > 1)
            {
                Inventory.Instance.DamageToItem(ItemType.TOOL_TORCH);
                t = 0;
            }
            if (CanPlace())
            {
                GUIManager.Instance.ToPlaceEnable(true);
            }
            else
            {
                GUIManager.Instance.ToPlaceEnable(false);
            }
        }

        private void OnEnable()
        {
            GUIManager.Instance.ToPlaceEnable(true);
            aud_torch.Play();
        }

        private void OnDisable()
        {
            GUIManager.Instance.ToPlaceEnable(false);
            aud_torch.Stop();
        }

        /// <summary>
        /// CanPlace() refreshes inst_position and inst_rotation, so the placed torch uses this
        /// frame's hit.
        /// </summary>
        public void ToPlace()
        {
            if (CanPlace())
            {
                Inventory.Instance.RemoveItem(ItemType.TOOL_TORCH, 1);
                if (Inventory.Instance.ItemCount(ItemType.TOOL_TORCH) < 1)
                {
                    WeaponManager.Instance.SelectWeapon(ItemType.TOOL_HAND);
                }
                Instantiate(ItemManager.Instance.GetItemInfo(ItemType.TOOL_TORCH).prefab, inst_position, Quaternion.Euler(inst_rotation));
            }
        }

        bool CanPlace()
        {
            // The ray hits only layer 10, within 3 units of the camera along its view direction.
            LayerMask mask = (1 << 10); // можно добавить нужные Layer mask
            RaycastHit hit;
            Camera cam = Camera.main;
            if (Physics.Raycast(cam.transform.position, cam.transform.forward, out hit, 3f, mask))     // пускает луч вдоль камеры
            {
                if (hit.collider.tag == "Wall" || hit.collider.tag == "Cube")
                {
                    Vector3 normal = hit.normal;
                    // Wall torches tilt away from the surface and sit 0.1 out from it. For
                    // example, a normal of (0,0,1) gives a rotation of (30,0,0).
                    inst_rotation = new Vector3(normal.z * 30, normal.y * 30, normal.x * -30);
                    inst_position = normal * 0.1f + hit.point;
                    return true;
                }
                else if (hit.collider.tag == "Platform" || hit.collider.tag == "Ground")
                {
                    Vector3 normal = hit.normal;
                    // Floor torches stand upright 0.1 above the hit, and only on surfaces whose
                    // normal points upward at all.
                    inst_position = new Vector3(0, 0.1f, 0) + hit.point;
                    inst_rotation = Vector3.zero;
                    if (normal.y > 0)
                        return true;
                }
            }
            return false;
        }
    }
}
