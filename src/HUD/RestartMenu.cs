/*
 * Keeps the round's total score and, once time runs out, swaps the score-and-timer HUD for the
 * final score and restart menu. Awake resets the total, sets the starting panel visibility and
 * subscribes to OutOfTimeMessage and AddScoreMessage. Each score message adds to the total and
 * rewrites the final-score text, so it is already current when the round ends.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace HUD
{
    public class RestartMenu: MonoBehaviour
    {
        public GameObject restartMenu;
        public GameObject finalScore;
        public GameObject scoreAndTimer;
        public Text finalScoreText;

        private int _score;

        private void Awake()
        {
            _score = 0;
            UpdateFinalScoreText();
            scoreAndTimer.SetActive(true);
            restartMenu.SetActive(false);
            finalScore.SetActive(false);

            MessageBroker.Instance().SubscribeTo<OutOfTimeMessage>(EndOfRound);
            MessageBroker.Instance().SubscribeTo<AddScoreMessage>(UpdateScore);
        }

        public void RestartGame()
        {
            // EndOfRound set the time scale to 0, and it is global, so the reloaded scene would
            // otherwise start frozen.
            Time.timeScale = 1f;
            SceneManager.LoadScene(1);
        }
        
        private void OnDisable()
        {
            MessageBroker.Instance().UnSubscribeFrom<OutOfTimeMessage>(EndOfRound);
            MessageBroker.Instance().UnSubscribeFrom<AddScoreMessage>(UpdateScore);
        }
    
        private void UpdateScore(AddScoreMessage message)
        {
            _score += message.score;
            UpdateFinalScoreText();
        }

        private void UpdateFinalScoreText()
        {
            finalScoreText.text = "Final Score: " + _score;
        }

        private void EndOfRound(OutOfTimeMessage m)
        {
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
            Time.timeScale = 0f;
            scoreAndTimer.SetActive(false);
            finalScore.SetActive(true);
            restartMenu.SetActive(true);
        }
    }
}
