/*
 * Turns radio knobs while a mouse button is held and the camera looks at one. Click callbacks on a
 * separate PlayerInput instance set two flags. On each physics step with a flag set, a ray from
 * the child camera within radioRange on radioMask looks for a VolumeKnob, or else a FrequencyKnob,
 * on the hit object or its children. It turns that knob one step, clockwise for left; if both
 * buttons are held, left wins. With a 0.02 s fixed step, that is 50 degrees per second.
 */
using Radio;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Player
{
    public class RadioStuff : MonoBehaviour
    {
        [SerializeField]
        private LayerMask radioMask;
        
        [SerializeField]
        private float radioRange = 5f;

        private Transform cameraTransform;
        private RaycastHit hit;
        /// <summary>
        /// A separate action instance from InputManager's; it is created in Awake, before OnEnable
        /// first uses it.
        /// </summary>
        private PlayerInput _playerInput;

        private bool leftMouseDown;
        private bool rightMouseDown;

        private void OnEnable()
        {
            // Handlers are added on every enable and removed on disable.
            _playerInput.Enable();
            _playerInput.MenuControlls.MouseClick.started += OnMouseClickStarted;
            _playerInput.MenuControlls.MouseClick.canceled += OnMouseClickCanceled;
            
            _playerInput.MenuControlls.RightMouseClick.started += OnRightMouseClickStarted;
            _playerInput.MenuControlls.RightMouseClick.canceled += OnRightMouseClickCanceled;
        }
        
        private void OnDisable()
        {
            _playerInput.Disable();
            _playerInput.MenuControlls.MouseClick.started -= OnMouseClickStarted;
            _playerInput.MenuControlls.MouseClick.canceled -= OnMouseClickCanceled;

            _playerInput.MenuControlls.RightMouseClick.started -= OnRightMouseClickStarted;
            _playerInput.MenuControlls.RightMouseClick.canceled -= OnRightMouseClickCanceled;
        }

        /// <summary>
        /// Needs a Camera on this object or on a child; the first one found supplies the ray
        /// origin.
        /// </summary>
        private void Awake()
        {
            cameraTransform = GetComponentInChildren<Camera>().transform;
            _playerInput = new PlayerInput();
        }

        private void FixedUpdate()
        {
            Debug.DrawRay(cameraTransform.position, cameraTransform.forward * radioRange, Color.magenta);
            if (!leftMouseDown && !rightMouseDown )return;
            if(Physics.Raycast(cameraTransform.position, cameraTransform.forward, out hit, radioRange, radioMask))
            {
                var volumeKnob = hit.transform.GetComponentInChildren<VolumeKnob>();
                var frequencyKnob = hit.transform.GetComponentInChildren<FrequencyKnob>();
                
                // The volume knob wins when the hit object has both; each branch returns, so only
                // one knob turns per step.
                if (volumeKnob != null)
                {
                    volumeKnob.ActivateKnob(leftMouseDown);
                    return;
                }
                
                if (frequencyKnob != null)
                {
                    frequencyKnob.ActivateKnob(leftMouseDown);
                    return;
                }
            }
        }

        /// <summary>
        /// Started and canceled bracket a press, so each flag is true exactly while its button is
        /// held.
        /// </summary>
        private void OnMouseClickStarted(InputAction.CallbackContext context)
        {
            leftMouseDown = true;
        }
        
        private void OnMouseClickCanceled(InputAction.CallbackContext context)
        {
            leftMouseDown = false;
        }

        private void OnRightMouseClickStarted(InputAction.CallbackContext context)
        {
            rightMouseDown = true;
        }
        
        private void OnRightMouseClickCanceled(InputAction.CallbackContext context)
        {
            rightMouseDown = false;
        }

    }
}
