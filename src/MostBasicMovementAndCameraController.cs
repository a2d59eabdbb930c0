/*
 * Fly-style test controller. Axes move the object in local space at up to 2 units per second. The
 * mouse yaws the body and pitches the camera, except while Left Shift is held.
 */
using UnityEngine;

public class MostBasicMovementAndCameraController : MonoBehaviour
{
    public Transform camera;

    private void Update()
    {
        transform.Translate(new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical")) * Time.deltaTime * 2);

        if (Input.GetKey(KeyCode.LeftShift))
        {
            return;
        }
        
        transform.Rotate(0, Input.GetAxis("Mouse X"),0);
        camera.Rotate(-Input.GetAxis("Mouse Y"),0,0);
    }
}
