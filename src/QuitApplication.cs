/*
 * Exposes Application.Quit as an instance method that a UnityEvent can call.
 */
using UnityEngine;

public class QuitApplication : MonoBehaviour
{
    public void QuitGame()
    {
        Application.Quit();
    }
}
