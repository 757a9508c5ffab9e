using UnityEngine;
using Debug = UnityEngine.Debug;
using Survival.Core;

namespace Survival
{
    public class MobTrigger : MonoBehaviour
    {
        private IMob imob;

        void Awake()
        {
            // Forwards every enter and exit on this trigger to the parent mob, without filtering
            // by tag.
            imob = GetComponentInParent<IMob>();
        }

        void OnTriggerEnter(Collider other)
        {
            imob.TrigEnter();
        }
        void OnTriggerExit(Collider other)
        {
            imob.TrigExit();
        }
    }
}
