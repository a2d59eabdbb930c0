/*
 * Logs "MouseOver" every frame the mouse is over this object's collider.
 */
using UnityEngine;

public class TempPickUpIndicator : MonoBehaviour
{
    private void OnMouseOver()
    {
        print("MouseOver");
    }
}
