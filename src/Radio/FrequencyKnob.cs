/*
 * Maps the knob's rotation in degrees to a 0..1 frequency, shown on a slider and sent to
 * RadioScript. Awake places the knob at startFrequency times 359 degrees. Each ActivateKnob call
 * turns it one degree, stopping near either end.
 */
using Player;
using UnityEngine;
using UnityEngine.UI;

namespace Radio
{
    public class FrequencyKnob : MonoBehaviour
    {
        [SerializeField] private RadioScript radioScript;
        [SerializeField] private Slider slider;

        [SerializeField]
        [Range(0,1)]
        private float startFrequency = 0.33f;

        private float currentRotation;
        private const float turningDegrees = 1;

        void Awake()
        {
                // The default 0.33 gives 118.47 degrees, so the slider shows about 0.329, while
                // the radio gets 0.33 itself.
                currentRotation = startFrequency * 359;
                transform.localRotation = Quaternion.Euler(-90, 0, -currentRotation);
                slider.value = currentRotation / 360;
                radioScript.CurrentFrequency = startFrequency;
        }

        public void ActivateKnob(bool clockwise)
        {
            // From 118.47, clockwise steps reach 359.47 before this stops them, a frequency of
            // about 0.9985; counter-clockwise steps stop at 0.47.
            if (clockwise && currentRotation >= 359
                || !clockwise && currentRotation <= 1) return;

            var direction = clockwise ? 1 : -1;
            currentRotation += turningDegrees * direction;
            transform.localRotation = Quaternion.Euler(-90,0,-currentRotation);
            slider.value = currentRotation / 360;
            radioScript.CurrentFrequency = currentRotation / 360;
        }
    }
}
