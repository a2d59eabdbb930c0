/*
 * Forces HandController to drop a parented package when it stays in trigger contact with anything
 * outside the Player layer, then disables itself.
 */
using Player;
using UnityEngine;

public class RemovePackageFromHand : MonoBehaviour
{
    private void Awake()
    {
        enabled = false;
    }

    private void OnTriggerStay(Collider other)
    {
        if (transform.parent == null || other.gameObject.layer == LayerMask.NameToLayer("Player")) return;
        
        HandController.CurrentHandController.OnDrop();
        
        enabled = false;
    }
}
