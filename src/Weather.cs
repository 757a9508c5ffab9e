/*
 * Holds three weather presets and blends between them over time. The Set methods start the SmoothW
 * coroutine on the WorldManager instance, because Weather is a plain serialized class, and they
 * ignore calls while a blend is running. SmoothW moves the fog colour, the fog end distance and
 * the lightingScale and shadowScale fields toward the target spec in fixed steps. Changing
 * directly between fog and dust goes through the sunny spec first by chaining a second blend.
 */
using System;
using System.Collections;
using UnityEngine;
using Survival.Core;

namespace Survival
{

    [Serializable]
    public class Weather
    {

        /// <summary>
        /// Target values for one weather. The particle field is only used on the dust spec, which
        /// is switched on or off at the end of each blend.
        /// </summary>
        [Serializable]
        public class WeatherSpec
        {
            public float lightingScale;
            public float shadowScale;
            public float fogDistance;
            public Color32 fogColor;
            public ParticleSystem particle;
            public WeatherSpec(float lightingScale, float shadowScale, float fogDistance, Color32 fogColor)
            {
                this.lightingScale = lightingScale;
                this.shadowScale = shadowScale;
                this.fogDistance = fogDistance;
                this.fogColor = fogColor;
            }
        }

        [HideInInspector] //indirectly load
        public WeatherType weatherType;

        private bool is_cor;

        /// <summary>
        /// Current light and shadow factors, which SmoothW moves toward the target spec.
        /// </summary>
        [HideInInspector]
        public float lightingScale = 1.0f;
        [HideInInspector]
        public float shadowScale = 1.0f;

        /// <summary>
        /// SmoothW compares specs by reference, so these three instances identify which weather is
        /// being applied.
        /// </summary>
        public WeatherSpec sunnySpec = new WeatherSpec(1.0f, 1.0f, 250f, new Color32(200, 235, 240, 255));
        public WeatherSpec fogSpec = new WeatherSpec(0.8f, 0.7f, 150, new Color32(200, 235, 240, 255));
        public WeatherSpec dustSpec = new WeatherSpec(0.9f, 0.7f, 100, new Color32(240, 235, 200, 255));

        public void SetSunny()
        {
            if (!is_cor)
            {
                weatherType = WeatherType.Sunny;

                WorldManager.Instance.StartCoroutine(SmoothW(sunnySpec));
            }
        }

        public void SetFog()
        {
            if (!is_cor)
            {
                // Dust to fog blends to sunny first and then to fog; weatherType is set to the
                // final type at once.
                if (weatherType == WeatherType.Dust)
                {
                    WorldManager.Instance.StartCoroutine(SmoothW(sunnySpec, fogSpec));
                }
                else
                {
                    WorldManager.Instance.StartCoroutine(SmoothW(fogSpec));
                }
                weatherType = WeatherType.Fog;
            }
        }
        public void SetDust()
        {
            if (!is_cor)
            {
                if (weatherType == WeatherType.Fog)
                {
                    WorldManager.Instance.StartCoroutine(SmoothW(sunnySpec, dustSpec));
                }
                else
                {
                    WorldManager.Instance.StartCoroutine(SmoothW(dustSpec));
                }

                weatherType = WeatherType.Dust;
            }
        }

        /// <summary>
        /// is_cor is set before the first yield, so it is already true when the Set method returns,
        /// and any call made during a blend is dropped.
        /// </summary>
        IEnumerator SmoothW(WeatherSpec wc, WeatherSpec next_wc = null)
        {
            is_cor = true;
            // The deltas are fixed at the start. From a lightingScale of 1.0 to fog's 0.8 the
            // difference is 0.2, removed at 0.01 per step over 20 steps of 0.3 seconds, or 6
            // seconds in all.
            float delta_light_s = lightingScale - wc.lightingScale;
            float delta_shadow_s = shadowScale - wc.shadowScale;
            float delta_fog_d = RenderSettings.fogEndDistance - wc.fogDistance;

            // Non-sunny targets change the fog colour first (20 steps of 0.2 seconds, 4 seconds in
            // all); sunny targets change it last.
            if (wc != sunnySpec)
            {
                for (int a = 0; a < 20; a++)
                {
                    RenderSettings.fogColor = Color.Lerp(RenderSettings.fogColor, wc.fogColor, 0.1f);
                    yield return new WaitForSeconds(0.2f);
                }
                // Lerping by 0.1 per step only closes most of the gap, so the colour is set
                // exactly afterwards.
                RenderSettings.fogColor = wc.fogColor;
            }

            for (int b = 0; b < 20; b++)
            {
                lightingScale -= delta_light_s / 20;
                shadowScale -= delta_shadow_s / 20;
                RenderSettings.fogEndDistance -= delta_fog_d / 20;

                yield return new WaitForSeconds(0.3f);
            }


            if (wc == sunnySpec)
            {
                for (int a = 0; a < 20; a++)
                {
                    RenderSettings.fogColor = Color.Lerp(RenderSettings.fogColor, wc.fogColor, 0.1f);
                    yield return new WaitForSeconds(0.2f);
                }
                RenderSettings.fogColor = wc.fogColor;
            }

            // Snaps to the exact targets to remove the rounding left by the steps.
            lightingScale = wc.lightingScale;
            shadowScale = wc.shadowScale;
            RenderSettings.fogEndDistance = wc.fogDistance;

            // Cleared before any chained blend starts, so the chained SmoothW can set it again.
            is_cor = false;

            if (wc == dustSpec)
            {
                dustSpec.particle.gameObject.SetActive(true);
            }
            else
            {
                dustSpec.particle.gameObject.SetActive(false);
            }

            if (next_wc != null)
            {
                WorldManager.Instance.StartCoroutine(SmoothW(next_wc));
            }
        }
    }

}
