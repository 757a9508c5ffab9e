/*
 * Animates a UI element's scale. Tween hides the element at zero scale and, after delay seconds of
 * real time, springs it to full size. ClickShake gives a quick squash and spring on press.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Survival
{
    public class TweenUI : MonoBehaviour
    {
        public float delay;
        Vector3 size;

        void Awake()
        {
            // The target scale is always one, so both tweens end at scale (1,1,1) whatever scale
            // the element had before.
            size = Vector3.one;
        }

        public void Tween()
        {
            transform.localScale = Vector3.zero;
            StartCoroutine(InvokeC(delay));
        }

        IEnumerator InvokeC(float time)
        {
            // The real-time wait and ignoretimescale keep both tweens running while Time.timeScale
            // is 0.
            yield return new WaitForSecondsRealtime(time);
            StartTween();
        }

        void StartTween()
        {
            iTween.ScaleTo(gameObject, iTween.Hash("x", size.x,
                                                            "y", size.y,
                                                            "z", size.z,
                                                            "time", 0.75f,
                                                            "easetype", iTween.EaseType.easeOutElastic,
                                                            "ignoretimescale", true));
        }

        public void ClickShake()
        {
            // Jumps to 75% size, then springs back to full size over 0.5s.
            transform.localScale = size * 0.75f;
            iTween.ScaleTo(gameObject, iTween.Hash("x", size.x,
                                                            "y", size.y,
                                                            "z", size.z,
                                                            "time", 0.5f,
                                                            "easetype", iTween.EaseType.easeOutElastic,
                                                            "ignoretimescale", true));
        }
    }
}
