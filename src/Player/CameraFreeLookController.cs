/*
 * Look control. Each frame the InputManager's look vector pitches the camera, clamped between
 * minDownDirection and maxUpDirection, and yaws this object. Sensitivities live in PlayerPrefs
 * under SX and SY, and the OnChange methods write them.
 */
using UnityEngine;

namespace Player
{
    [RequireComponent(typeof(InputManager))]
    public class CameraFreeLookController : MonoBehaviour
    {
        public float sensitivityX
        {
            // Read from PlayerPrefs on every access, so a new value takes effect on the next
            // frame; the default is 0.1.
            get => PlayerPrefs.GetFloat("SX", 0.1f);
            set => PlayerPrefs.SetFloat("SX", value);
        }

        public float sensitivityY
        {
            get => PlayerPrefs.GetFloat("SY", 0.1f);
            set => PlayerPrefs.SetFloat("SY", value);
        }

        [SerializeField]
        private Transform cameraTransform;
    
        [SerializeField] 
        private float maxUpDirection = 80f;

        [SerializeField]
        private float minDownDirection = -40f;

        [SerializeField]
        private float rotationY;

        private InputManager inputManager;

        private void Start()
        {
            inputManager = GetComponent<InputManager>();
        }

        public void OnChangeXSensitivity(float value)
        {
            sensitivityX = value;
        }
        
        public void OnChangeYSensitivity(float value)
        {
            sensitivityY = value;
        }

        private void Update()
        {
            // A timeScale of zero freezes looking.
            if (Time.timeScale == 0) return;

            if (inputManager.LookAroundDirection == Vector2.zero) return;

            // Pitch accumulates here, and the X angle below is negated so that positive input
            // tilts the camera up. For example, with input y = 5 and sensitivity 0.1, rotationY
            // rises by 0.5 degrees.
            rotationY += inputManager.LookAroundDirection.y * sensitivityY;
            rotationY = Mathf.Clamp(rotationY, minDownDirection, maxUpDirection);

            cameraTransform.localEulerAngles = new Vector3(-rotationY, 0, 0);

            if(inputManager.LookAroundDirection.x != 0)
                transform.Rotate(0, inputManager.LookAroundDirection.x * sensitivityX, 0);
        }
    }
}
