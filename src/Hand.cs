/*
 * A bare hand that uses only the inherited Weapons behaviour.
 */
using UnityEngine;
using Survival.Core;

namespace Survival
{
    public class Hand : Weapons, IWeapon
    {
        
    }
}
