using UnityEngine;
using Survival.Core;

namespace Survival
{
    /// <summary>
    /// Singleton playing the day or the night music; WorldManager calls ChangeMusic when the phase
    /// flips.
    /// </summary>
    public class AudioManager : MonoBehaviour
    {
        private static AudioManager instance;
        public static AudioManager Instance { get { return instance; } }

        public AudioSource music;
        public AudioClip dayMusic;
        public AudioClip nightMusic;

        void Awake()
        {
            instance = this;
        }

        public void ChangeMusic()
        {
            if (WorldManager.Instance.timeOfDay == DayPhase.Day)
            {
                music.clip = dayMusic;
            }
            else
            {
                music.clip = nightMusic;
            }
            music.Play();
        }
    }
}
