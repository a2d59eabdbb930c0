using FMODUnity;
using UnityEngine;

/// <summary>
/// Moves an entering rigidbody to exit, turning its rotation and velocity so this trigger's down
/// direction maps onto exit's up.
/// </summary>
public class Teleporter : MonoBehaviour
{
    [SerializeField]
    private Transform exit;
    
    private void OnTriggerEnter(Collider other) 
    {
        // Every entering collider needs a Rigidbody on itself or a parent, or this throws.
        var rb = other.attachedRigidbody;
        
        rb.position = exit.position;
        var rotationDifference = Quaternion.FromToRotation(-transform.up, exit.up);
        rb.rotation = rotationDifference * rb.rotation;
        rb.velocity = rotationDifference * rb.velocity;
    }
}
