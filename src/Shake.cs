/*
 * Pulses the uniform scale around 1 along a sine of unscaled time while Active. With height 1.3
 * the scale swings between -0.3 and 2.3.
 */
using UnityEngine;

public class Shake : MonoBehaviour 
{

	public float height = 1.3f;
	public float speed = 5f;
    public bool Active = true;
    float timer;

    // Update is called once per frame
    void Update () 
	{
        if (Active)
        {
            transform.localScale = Vector3.one + Vector3.one * Mathf.Sin(Time.unscaledTime * speed) * height;
        }
	}
}
