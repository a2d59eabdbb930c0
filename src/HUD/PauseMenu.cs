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
        private float _timeScaleBeforePause;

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
            if (_pause) _timeScaleBeforePause = Time.timeScale;
            // Unpausing after the round has ended keeps time stopped and the cursor free for the
            // restart screen.
            var timeStopped = _pause || _timeScaleBeforePause == 0;
            Cursor.lockState = timeStopped ? CursorLockMode.None : CursorLockMode.Locked;
            Cursor.visible = timeStopped;
            // Time scale 0 freezes the countdown and physics while paused; unpausing restores the
            // speed that pausing found.
            Time.timeScale = _pause ? 0 : _timeScaleBeforePause;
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
