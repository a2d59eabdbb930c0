using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


namespace HUD
{
    public class PauseMenu: MonoBehaviour
    {
        public GameObject pauseMenu;

        private PlayerInput _controller;
        private bool _pause;

        void Awake()
        {
            Cursor.lockState = CursorLockMode.Locked; //locks the normal cursor
            Cursor.visible = false; //hides the normal cursor
            _controller = new PlayerInput();
            // The pause input and the resume button both call this same toggle, so cursor, time
            // and menu stay in step.
            _controller.MenuControlls.Pause.performed += ctx => { OnPause(); };
        }

        private void Start()
        {
            pauseMenu.SetActive(false);
        }

        private void OnEnable()
        {
            _controller.Enable();
        }
        private void OnDisable()
        {
            _controller.Disable();
        }

        void OnPause()
        {
            _pause = !_pause;
            Cursor.lockState = _pause ? CursorLockMode.None : CursorLockMode.Locked;
            Cursor.visible = _pause;
            // Time scale 0 freezes the countdown and physics while paused; unpausing always
            // restores normal speed 1.
            Time.timeScale = _pause ? 0 : 1;
            pauseMenu.SetActive(_pause);
        }
    
        public void ResumeGame()
        {
            OnPause();
        }

        public void LoadMainMenu()
        {
            SceneManager.LoadScene(0);
        }
    }
}
