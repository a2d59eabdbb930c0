/*
 * Counts a round down from timer seconds in FixedUpdate and shows minutes and seconds. When it
 * reaches zero, it sends one OutOfTimeMessage and stops counting.
 */
using UnityEngine;
using UnityEngine.UI;

namespace HUD
{
    public class Timer: MonoBehaviour
    {
        public float timer = 300f;

        private Text _timerText;
        private bool _outOfTime;
        
        private void Awake()
        {
            _timerText = GetComponent<Text>();
        }

        private void FixedUpdate()
        {
            if (_outOfTime)
            {
                return;
            }
            
            timer -= Time.deltaTime;
            if (timer <= 0f)
            {
                _outOfTime = true;
                MessageBroker.Instance().Send(new OutOfTimeMessage());
            }
            DisplayTimer();
        }

        private void DisplayTimer()
        {
            // The cast happens before % and /, so 125.7 seconds becomes 125, giving 2 minutes and
            // 5 seconds, shown as Timer: 2:05.
            var seconds = (int) timer % 60;
            var minutes = (int) timer / 60;
            _timerText.text = "Timer: " + minutes + ":" + seconds.ToString("00");
        }
        
    }
}
