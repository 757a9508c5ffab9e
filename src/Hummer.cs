/*
 * Builds with the hammer. Each action waits half a second of scaled time, then plays the build
 * sound and asks CraftManager to build.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Survival.Core;

namespace Survival
{
    public class Hummer : Weapons, IWeapon
    {
        public override void WeaponAction()
        {
            StartCoroutine(IBuild());
        }

        IEnumerator IBuild()
        {
            yield return new WaitForSeconds(0.5f);
            WeaponManager.Instance.PlayBuild();
            CraftManager.Instance.Build();
        }
    }
}
