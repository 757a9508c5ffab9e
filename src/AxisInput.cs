using UnityEngine;

namespace Survival
{
    /// <summary>
    /// The on-screen stick's axes (DX, DY), read through the engine's Input.
    /// </summary>
    public static class AxisInput
    {
        public static float GetAxis(string axis)
        {
            return Input.GetAxis(axis);
        }
    }
}
