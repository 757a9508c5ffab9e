using UnityEngine;
using Survival.Core;

namespace Survival
{
    public class StationTrigger : MonoBehaviour
    {
        public CraftStation station;

        // Tells the player that it is near this craft station while its collider is inside the trigger.
        void OnTriggerEnter(Collider other)
        {
            if (other.tag == "Player")
                other.GetComponent<Player>().InterractWithBuild(station, true);
        }
        void OnTriggerExit(Collider other)
        {
            if (other.tag == "Player")
                other.GetComponent<Player>().InterractWithBuild(station, false);
        }
    }
}
