/*
 * Drives a CharacterController from InputManager. Horizontal movement follows facing at
 * playerSpeed. A separate vertical velocity is built up by gravity and set by a jump, and both
 * moves are applied in the same frame. It also pushes Item-layer rigidbodies it stays in trigger
 * contact with, along the last move direction.
 */
using UnityEngine;

namespace Player
{
    [RequireComponent(typeof(InputManager), typeof(CharacterController))]
    public class PlayerController : MonoBehaviour
    {
        [SerializeField]
        private float playerSpeed = 2.0f;
        
        [SerializeField]
        private float jumpHeight = 1.0f;

        [SerializeField]
        private float gravityValue = -9.81f;

        [SerializeField]
        private float kickForce = 80f;

        private InputManager inputManager;

        private CharacterController controller;
        private Vector3 playerVelocity;
        private bool groundedPlayer;
        private Vector3 moveDirection;
        
        private void Start()
        {
            inputManager = GetComponent<InputManager>();
            controller = GetComponent<CharacterController>();
        }

        void Update()
        {
            groundedPlayer = controller.isGrounded;
            // Zeroing downward speed on the ground stops it from building up while standing;
            // gravity then adds only one frame's worth before the move.
            if (groundedPlayer && playerVelocity.y < 0)
            {
                playerVelocity.y = 0f;
            }

            Move();

            if (inputManager.Jump && groundedPlayer)
            {
                // v = sqrt(-3 * g * h); with h = 1 and g = -9.81 this gives about 5.42 m/s.
                playerVelocity.y += Mathf.Sqrt(jumpHeight * -3.0f * gravityValue);
            }
            
            playerVelocity.y += gravityValue * Time.deltaTime;
            controller.Move(playerVelocity * Time.deltaTime);
        }

        private void Move()
        {
            if (inputManager.MovementDirection == Vector2.zero) return;
            moveDirection = transform.forward * inputManager.MovementDirection.y;
            moveDirection += transform.right * inputManager.MovementDirection.x;
            // Normalizing gives diagonal and partial stick input the same full speed as straight
            // input.
            moveDirection.Normalize();
            moveDirection.y = 0;

            controller.Move(moveDirection * (Time.deltaTime * playerSpeed));
        }

        private void OnTriggerStay(Collider other)
        {
            if (other.gameObject.layer != LayerMask.NameToLayer("Item")) return;
            
            // Move returns early when input is zero, so moveDirection keeps its last value and the
            // push continues in that direction.
            other.gameObject.GetComponent<Rigidbody>().AddForce(moveDirection * kickForce);
        }
    }
}
