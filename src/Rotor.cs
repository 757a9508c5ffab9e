using UnityEngine;

public class Rotor : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        // 360 * 3 is 1080 degrees per second, so three full turns each second at any frame rate.
        transform.Rotate(new Vector3(0, 0, 360 * 3 * Time.deltaTime));
    }
}
