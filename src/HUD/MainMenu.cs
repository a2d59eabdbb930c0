/*
 * Menu button handlers that load build index 1 or quit. Awake sets timeScale back to 1, in case an
 * earlier scene left it at 0.
 */
using UnityEngine;

namespace HUD
{
    public class MainMenu : MonoBehaviour
    {
        private void Awake()
        {
            Time.timeScale = 1;
        }
        
        public void LoadNextLevel()
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene(1);
        }
        public void ExitGame()
        {
            Application.Quit();
        }
    }
}
