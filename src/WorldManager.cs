/*
 * Runs an in-game clock and its visuals: after Init, a coroutine moves the WorldTime on by one
 * minute every 0.4 seconds. Each tick it recomputes the sun's rotation, light, shadow and
 * lens-flare strength, rotates the skybox, sets its exposure and refreshes the GUI clock. When the
 * clock crosses between day and night, the music changes. GetWorldData and SetWorldData copy the
 * clock, the weather scales and the global fog settings into and out of a serializable snapshot.
 */
using UnityEngine;
using System.Collections;
using Survival.Core;

namespace Survival
{
    // world manager singleton
    public class WorldManager : MonoBehaviour
    {

        private static WorldManager instance;
        /// <summary>
        /// Holds null until Awake has run on the scene's WorldManager.
        /// </summary>
        public static WorldManager Instance
        {

            get
            {
                return instance;

            }
        }

        //sun direction tranform ref;
        public Transform sun;
        public Light sunLight;

        // skyBox material to refresh
        public Material skyBox;

        // lensFlare to control
        private LensFlare lensFlare;

        // timeOfDay changing
        public DayPhase timeOfDay;

        // time data
        public WorldTime time = new WorldTime();

        public Weather weather = new Weather();

        void Awake()
        {
            instance = this;
            // DayTime writes lensFlare.brightness every tick, so the sunLight object must carry a
            // LensFlare component.
            lensFlare = sunLight.gameObject.GetComponent<LensFlare>();
        }

        public void Init()
        {
            DayTime();
            // Each run of ITimer starts the next one, so this single call keeps the clock running;
            // a second Init call would start a second chain.
            StartCoroutine(ITimer());
        }



        IEnumerator ITimer()
        {
            yield return new WaitForSeconds(0.4f);

            time.ChangeMinute(1);
            DayTime();
            GUIManager.Instance.TimeRefresh(time);

			if (AdsManager.Instance.lastAds > 120 && GUIManager.Instance.game_canvas.enabled) {
				AdsManager.Instance.ShowAd ();
			}

            // skybox rotation change
            if (skyBox.GetFloat("_Rotation") >= 360)
            {
                skyBox.SetFloat("_Rotation", 0);
            }

            // At 0.05 degrees per 0.4-second tick, one full skybox turn takes 7200 ticks, or 48
            // real minutes.
            skyBox.SetFloat("_Rotation", skyBox.GetFloat("_Rotation") + 0.05f);

            // skybox fog
            float v = time.hour;
            float weight = 0;

            if (v < 14)
            {
                // At 08:00 this gives 480 + 0 - 180 + 80 = 380, which becomes 0.38 exposure; at
                // 03:00 it gives 80.
                weight = v * 60 + time.minute - 180 + 80;  // 밤 -> 낮
            }

            if (v >= 14)
            {
                // Past 14:00 the value counts down toward midnight, minute by minute: at 20:00 it is
                // 1440 - 1200 - 180 + 5 = 65, so exposure drops as the evening goes on.
                weight = 1440 - v * 60 - time.minute - 180 + 5;  // 낮 -> 밤
            }

            if (weight > 500)
            {
                weight = 500;
            }

            if (weight < 50)
            {
                weight = 50;
            }

            // After the clamp to 50..500, this scale keeps exposure between 0.05 and 0.5.
            weight = weight * 0.001f;

            skyBox.SetFloat("_Exposure", weight);

            StartCoroutine(ITimer());
        }


        // day time change
        void DayTime()
        {
            float v = time.hour;
            float minute = time.minute;

            int degreesPerHour = 15;

            // Adding minute / 4 gives 0.25 degrees per minute, matching 15 per hour. At 12:00 the
            // x angle is 90 (sun pointing straight down); at 06:00 it is 0.
            sun.rotation = Quaternion.Euler((v - 12) * degreesPerHour + 90 + minute / 4, 0, 0);

            if (time.hour <= 12)
            {
                v = v / 12;
            }

            if (time.hour > 12)
            {
                // v climbs from 0 at midnight to 1 at noon, then falls: 18:00 gives 0.5 and 23:00
                // about 0.08.
                v = -v / 12 + 2;
            }

            float v3 = v * weather.lightingScale;

            sunLight.intensity = v3;
            sunLight.shadowStrength = v * weather.shadowScale;
            // This makes v3 = 2 * v3 - 0.8, so flare brightness is 1.2 at noon with a lighting
            // scale of 1, and falls below zero once v3 drops under 0.4.
            v3 -= 0.8f - v3;
            lensFlare.brightness = v3;


            TimeOfDayCheck();
        }


        // if day or night music play
        void TimeOfDayCheck()
        {
            // Only hours 7 through 17 count as day; music changes only on a phase change, not
            // every tick.
            if (time.hour > 6 && time.hour < 18)
            {
                if (timeOfDay != DayPhase.Day)
                {
                    timeOfDay = DayPhase.Day;
                    AudioManager.Instance.ChangeMusic();
                }
            }

            else
            {
                if (timeOfDay != DayPhase.Night)
                {
                    timeOfDay = DayPhase.Night;
                    AudioManager.Instance.ChangeMusic();
                }
            }
        }

        public WorldTime GetTime()
        {
            return time;
        }

        public void SetTime(WorldTime newTime)
        {
            // The passed object itself is kept, so later ticks also change the caller's WorldTime.
            time = newTime;
            DayTime();
        }

        public void ResetTime()
        {
            // The sun and lights keep their old state until the next tick calls DayTime; day is
            // left unchanged.
            time.hour = 8;
            time.minute = 0;
        }

        public WorldData GetWorldData()
        {
            WorldData data = new WorldData();

            data.minute = time.minute;
            data.hour = time.hour;
            data.day = time.day;

            data.lightScale = weather.lightingScale;
            data.shadowScale = weather.shadowScale;

            data.fogDistance = RenderSettings.fogEndDistance;

            data.weatherType = weather.weatherType;

            data.fogColor = RenderSettings.fogColor;

            return data;
        }

        public void SetWorldData(WorldData data)
        {
            time.minute = data.minute;
            time.hour = data.hour;
            time.day = data.day;

            weather.lightingScale = data.lightScale;
            weather.shadowScale = data.shadowScale;

            weather.weatherType = data.weatherType;

            RenderSettings.fogEndDistance = data.fogDistance;

            RenderSettings.fogColor = data.fogColor;

        }

    }

    [System.Serializable]
    public class WorldTime
    {
        // day time;
        public int hour;
        public int minute;
        public int day;

        public void ChangeMinute(int minutes)
        {
            minute += minutes;

            // With one-minute steps, 23:59 rolls to 00:00 and day goes up by one.
            if (minute > 59)
            {
                hour += minute / 60;
                minute = minute % 60;

                if (hour > 23)
                {
                    hour = 0;
                    day++;
                }

            }
        }

        public string StringTime()
        {
            string minutes;
            string hours;

            // Pads each part to two digits, so 7:05 prints as "07:05".
            if (minute < 10)
            {
                minutes = "0" + minute.ToString();
            }
            else
            {
                minutes = minute.ToString();
            }

            if (hour < 10)
            {
                hours = "0" + hour.ToString();
            }
            else
            {
                hours = hour.ToString();
            }

            return hours + ":" + minutes;
        }

    }

    [System.Serializable]
    public class WorldData
    {
        public int minute;
        public int hour;
        public int day;

        public float lightScale;
        public float shadowScale;

        public float fogDistance;

        public Color32 fogColor;

        public WeatherType weatherType;
    }

}
