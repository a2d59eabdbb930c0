/*
 * Shows throw power on a slider: it subscribes to ThrowingMessage, starts hidden, and reappears
 * whenever a message carries positive power.
 */
using Player;
using UnityEngine;
using UnityEngine.UI;

namespace HUD
{
    public class PowerIndicator: MonoBehaviour
    {
        private Slider slider;
    
        private void Awake()
        {
            MessageBroker.Instance().SubscribeTo<ThrowingMessage>(ChangePowerSlider);
            slider = GetComponent<Slider>();
            gameObject.SetActive(false);
        }

        private void OnDestroy()
        {
            MessageBroker.Instance().UnSubscribeFrom<ThrowingMessage>(ChangePowerSlider);
        }
    
        private void ChangePowerSlider(ThrowingMessage message)
        {
            slider.value = message.Value;
            // Zero power hides the slider again; it unsubscribes only in OnDestroy, so the
            // callback stays registered while inactive.
            gameObject.SetActive(message.Value > 0);
        }

    }
}
