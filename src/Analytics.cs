using UnityEngine;
using Survival.Core;

namespace Survival
{
    /// <summary>
    /// Singleton that reports game flow to the analytics service as custom events named after the
    /// flow.
    /// </summary>
    public class Analytics : MonoBehaviour
    {
        private static Analytics instance;
        public static Analytics Instance { get { return instance; } }

        void Awake()
        {
            instance = this;
        }

        public void SendAnalyticsMessage(GameFlow flow)
        {
            // Full name, since this class shares the service's name.
            UnityEngine.Analytics.Analytics.CustomEvent(flow.ToString());
        }
    }
}
