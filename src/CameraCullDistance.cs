/*
 * Gives layer 13 a 50-unit cull distance on this camera; the zero entries leave other layers at
 * the far plane.
 */
using UnityEngine;

namespace Survival
{
    public class CameraCullDistance : MonoBehaviour
    {

        void Start()
        {
            Camera cam = GetComponent<Camera>();

            float[] distances = new float[32];
            distances[13] = 50f;
            cam.layerCullDistances = distances;
        }
    }
}
