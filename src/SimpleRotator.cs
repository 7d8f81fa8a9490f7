/*
 * Spins this object about the world Y axis at speed degrees per second, independent of its own
 * tilt.
 */
using UnityEngine;

public class SimpleRotator : MonoBehaviour {

    public float speed = 10f;
    void Start () {
    }

    void Update () {
        transform.Rotate(new Vector3(0f, Time.deltaTime * speed, 0f), Space.World);

    }
}
