/*
 * Pops a task panel into view. The panel is hidden at zero scale, then after a delay grows
 * elastically to full size.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Survival
{
    public class TaskPanel : MonoBehaviour
    {
        public Text description;
        public Image[] rewardImage;
        public Text[] rewardText;
        public Image isCompleImage;

        public void Tween(int index)
        {
            // Panels are staggered by list position: index 0 waits 0.2s and index 3 waits 0.5s.
            float delay = (index + 2) * 0.1f;
            gameObject.transform.localScale = Vector3.zero;
            StartCoroutine(IStartTween(delay));
        }

        IEnumerator IStartTween(float delay)
        {
            // The real-time wait and ignoretimescale let the animation play while Time.timeScale
            // is 0.
            yield return new WaitForSecondsRealtime(delay);
            iTween.ScaleTo(gameObject, iTween.Hash("x", 1,
                                                            "y", 1,
                                                            "z", 1,
                                                            "time", 0.75f,
                                                            "easetype", iTween.EaseType.easeOutElastic,
                                                            "ignoretimescale", true));
        }
    }
}
