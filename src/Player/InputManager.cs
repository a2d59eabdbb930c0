/*
 * Wraps the generated PlayerInput actions as properties that player components poll each frame.
 * Performed events store the latest Vector2 or set a flag true. Canceled events reset the value to
 * zero or false. The actions are enabled and disabled along with this component.
 */
using UnityEngine;

namespace Player
{
    public class InputManager : MonoBehaviour
    {
        public Vector2 MovementDirection { get; private set; }
    
        public Vector2 LookAroundDirection { get; private set; }
    
        public bool Jump { get; private set; }
        
        public bool PickUp { get; private set; }
        
        public bool Throw { get; private set; }

        private PlayerInput playerInput;

        private void Awake()
        {
            // Awake runs before OnEnable, which needs this instance to exist.
            playerInput = new PlayerInput();

            //Read/Performed values
            playerInput.PlayerInputControlls.MovementDirection.performed += ctx
                => MovementDirection = ctx.ReadValue<Vector2>();
            // Look holds whatever the binding reports and drops to zero on cancel, so
            // CameraFreeLookController stops turning when input stops.
            playerInput.PlayerInputControlls.LookAround.performed += ctx
                => LookAroundDirection = ctx.ReadValue<Vector2>();
            
            //Cancel values
            playerInput.PlayerInputControlls.MovementDirection.canceled += 
                ctx => MovementDirection = Vector2.zero;

            playerInput.PlayerInputControlls.LookAround.canceled +=
                ctx => LookAroundDirection = Vector2.zero;

            // Jump, PickUp and Throw stay true from performed until canceled, that is, while the
            // button is held.
            playerInput.PlayerInputControlls.Jump.performed += ctx => Jump = true;
        
            playerInput.PlayerInputControlls.Jump.canceled += ctx => Jump = false;
            
            playerInput.PlayerInputControlls.PickUp.performed +=
                ctx => PickUp = true;
            playerInput.PlayerInputControlls.PickUp.canceled +=
                ctx => PickUp = false;
            playerInput.PlayerInputControlls.Throw.performed +=
                ctx => Throw = true;
            playerInput.PlayerInputControlls.Throw.canceled +=
                ctx => Throw = false;
        }

        private void OnEnable()
        {
            playerInput.Enable();
        }

        private void OnDisable()
        {
            playerInput.Disable();
        }
    }
}
