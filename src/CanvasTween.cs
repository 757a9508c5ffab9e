/*
 * Each time this object is enabled, starts Tween on every entry of tween_list, in list order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Survival
{
    public class CanvasTween : MonoBehaviour
    {
        public List<TweenUI> tween_list;
        void OnEnable()
        {
            for(int i = 0; i < tween_list.Count; i++)
            {
                tween_list[i].Tween();
            }
        }
    }
}
