/*
 * Sets the attached Slider on Start to the PlayerPrefs value stored under the chosen enum name, or
 * 0.1 if none is stored.
 */
using UnityEngine;
using UnityEngine.UI;


namespace HUD
{
    [RequireComponent(typeof(Slider))]
    public class ChangeSliderValueOnStart : MonoBehaviour
    {
        /// <summary>
        /// The member names are the PlayerPrefs keys, the same ones CameraFreeLookController reads.
        /// </summary>
        private enum SensitivitySlider
        {
            SX,
            SY
        }

        private Slider slider;

        [SerializeField]
        private SensitivitySlider sensitivitySlider;

        void Start()
        {
            slider = GetComponent<Slider>();
            slider.value = PlayerPrefs.GetFloat(sensitivitySlider.ToString(), 0.1f);
        }
    }
}
