/*
 * Describes a shop pack as parallel arrays, where itemType[i] is granted count[i] units.
 */
using UnityEngine;
using UnityEngine.UI;
using Survival.Core;

namespace Survival
{
    public class Merchandise : MonoBehaviour
    {
        public ItemType[] itemType;
        public int[] count;
    }
}
