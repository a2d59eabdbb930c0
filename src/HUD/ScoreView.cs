/*
 * Keeps a running score from AddScoreMessage events and shows it as text, starting at Score: 0
 * when Awake runs.
 */
using UnityEngine;
using UnityEngine.UI;

namespace HUD
{
    public class ScoreView: MonoBehaviour
    {
        public Text scoreText;

        private int _score;

        private void Awake()
        {
            MessageBroker.Instance().SubscribeTo<AddScoreMessage>(UpdateScore);
            UpdateScoreText();
        }

        private void OnDisable()
        {
            MessageBroker.Instance().UnSubscribeFrom<AddScoreMessage>(UpdateScore);
        }

        private void UpdateScore(AddScoreMessage message)
        {
            // Scores accumulate: a total of 10 followed by a message with score 5 shows Score: 15.
            _score += message.score;
            UpdateScoreText();
        }

        private void UpdateScoreText()
        {
            scoreText.text = "Score: " + _score;
        }
    }
}
