/*
 * Turns the radio volume in the same way as FrequencyKnob: rotation starts at startingVolume times
 * 359 degrees. Each ActivateKnob call turns it one degree, and RadioScript.Volume gets rotation
 * divided by 360.
 */
using UnityEngine;

namespace Radio
{
    public class VolumeKnob : MonoBehaviour
    {
        [SerializeField] private RadioScript radioScript;

        [SerializeField]
        [Range(0,1)]
        private float startingVolume =0.8f;

        private float currentRotation;
        private const float turningDegrees = 1;

        void Awake()
        {
            // The default 0.8 gives 287.2 degrees; one clockwise step then sends 288.2 / 360,
            // about 0.8006.
            currentRotation = startingVolume * 359;
            transform.localRotation = Quaternion.Euler(-90, 0, -currentRotation);
            radioScript.Volume = startingVolume;
        }

        public void ActivateKnob(bool clockwise)
        {
            if (clockwise && currentRotation >= 359
                || !clockwise && currentRotation <= 1) return;

            var direction = clockwise ? 1 : -1;
            currentRotation += turningDegrees * direction;
            currentRotation %= 360;
            transform.localRotation = Quaternion.Euler(-90,0,-currentRotation);
            radioScript.Volume = currentRotation / 360;
        }
    }
}
