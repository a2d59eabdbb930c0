/*
 * Spins the object by speed degrees per second about its local axes.
 */
using UnityEngine;

public class RotateOverTime : MonoBehaviour
{
    public Vector3 speed;

    private void Update()
    {
        transform.Rotate(speed * Time.deltaTime);
    }
}
