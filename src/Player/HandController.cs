/*
 * Lets the player grab, carry, drop and throw rigidbodies. A PickUp press raycasts from the main
 * camera within pickUpRange on layerMask. A hit becomes currentItem, which is pulled toward
 * handPosition each frame until it is close enough to parent there. Holding Throw charges
 * throwPower and releasing it throws; another PickUp press drops the item. While empty-handed,
 * FixedUpdate sends GrabIconMessage, and the charge goes out as ThrowingMessage.
 */
using FMODUnity;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// Tells whether something grabbable is under the camera ray; CrossHair shows itself while
    /// Value is true.
    /// </summary>
    public class GrabIconMessage
    {
        public bool Value { get; }

        public GrabIconMessage(bool value)
        {
            Value = value;
        }
    }

    public class HandController : MonoBehaviour
    {
        [SerializeField]
        private float pickUpRange = 5f;
    
        [SerializeField]
        private float pickUpSpeed = .05f;

        [SerializeField]
        private float throwPower = 50f;

        [SerializeField]
        private float maxThrowingPower = 300;

        [SerializeField]
        private float chargingSpeed = 10;

        [SerializeField]
        private LayerMask layerMask;

        [SerializeField] 
        private RaycastHit hit;

        /// <summary>
        /// Set in Awake to the latest instance; Package and RemovePackageFromHand call OnDrop
        /// through it.
        /// </summary>
        public static HandController CurrentHandController;

        [SerializeField]
        private Transform handPosition;
        
        [SerializeField]
        private Rigidbody currentItem;

        private Transform cameraTransform;

        private InputManager inputManager;

        /// <summary>
        /// The value of throwPower at Awake; every drop or throw resets it to this.
        /// </summary>
        private float startThrowingPower;

        private bool isInRange;
        private bool isInHand;
        /// <summary>
        /// Edge detector for PickUp: set when the button is up and cleared once a press is handled,
        /// so holding the button acts only once.
        /// </summary>
        private bool isStopClicking;
        private bool isChargingThrow;
        private bool canGrab;
        
        private CharacterController characterController;

        private void Awake()
        {
            CurrentHandController = this;
            startThrowingPower = throwPower;
            characterController = GetComponent<CharacterController>();
        }

        private void Start()
        {
            inputManager = GetComponent<InputManager>();
            cameraTransform = Camera.main.transform;
        }

        /// <summary>
        /// Order matters: the pickup and throw steps run before the PickUp edge check, because its
        /// early returns would skip them.
        /// </summary>
        private void Update()
        {
            // After InRangeCheck finds an item, the pull continues every frame until OnPickUp
            // parents it.
            if (isInRange && !isInHand)
            {
                OnPickUp();
            }

            if (isInHand && inputManager.Throw)
            {
                OnChargingThrow();
            }

            // Releasing Throw after charging fires the throw, in the frame the button comes up.
            if (isInHand && isChargingThrow && !inputManager.Throw)
            {
                OnThrow();
            }

            if (!inputManager.PickUp)
            {
                isStopClicking = true;
                return;
            }
            
            // A held button is ignored until it has been released once.
            if (inputManager.PickUp && !isStopClicking) return;

            if (!isInRange && !isInHand)
            {
                InRangeCheck();
                isStopClicking = false;
            }
            else if (isInHand)
            {
                OnDrop();
                isStopClicking = false;
            }
        }

        private void FixedUpdate()
        {
            if (isInHand) return;
            
            // This is the same ray as InRangeCheck, so the icon shows whether a press would grab.
            if (Physics.Raycast(cameraTransform.position, cameraTransform.forward, out hit, pickUpRange, layerMask))
            {
                canGrab = true;
                MessageBroker.Instance().Send(new GrabIconMessage(canGrab));
                return;
            }

            // false is sent once, when the ray stops hitting, while true is sent again on every
            // step that hits.
            if (canGrab == false)
            {
                return;
            }

            canGrab = false;
            MessageBroker.Instance().Send(new GrabIconMessage(canGrab));
        }

        /// <summary>
        /// Public because colliding packages call it through CurrentHandController; currentItem
        /// must already be set.
        /// </summary>
        public void OnDrop()
        {
            isInRange = false;
            currentItem.transform.SetParent(null);
            currentItem.isKinematic = false;
            throwPower = startThrowingPower;
            currentItem.gameObject.layer = LayerMask.NameToLayer("Item");
            MessageBroker.Instance().Send(new ThrowingMessage(0));
            isInHand = false;
            isChargingThrow = false;
        }

        private void OnChargingThrow()
        {
            isChargingThrow = true;
            // Charging stops after throwPower passes maxThrowingPower, so it can end up to one
            // frame's increment above it. With the defaults, going from 50 to 300 at 10 per second
            // takes about 25 seconds.
            if (throwPower > maxThrowingPower) return;
            throwPower += chargingSpeed * Time.deltaTime;
            
            MessageBroker.Instance().Send(new ThrowingMessage(throwPower));
        }

        private void OnThrow()
        {
            isInRange = false;
            currentItem.transform.SetParent(null);
            currentItem.isKinematic = false;
            // Vector3.up adds slight lift; the default force mode makes the result depend on the
            // item's mass.
            currentItem.AddForce(handPosition.forward * throwPower + Vector3.up);
            isInHand = false;
            throwPower = startThrowingPower;
            currentItem.gameObject.layer = LayerMask.NameToLayer("Item");
            MessageBroker.Instance().Send(new ThrowingMessage(0));
            isChargingThrow = false;
        }

        private void OnPickUp()
        {
            // Lerp from hand to item with t = pickUpSpeed targets a point at pickUpSpeed times the
            // current gap, so a larger value pulls more slowly. For example, at 2 m with 0.05 the
            // target is 0.1 m from the hand.
            currentItem.MovePosition(Vector3.Lerp(handPosition.position, currentItem.position, pickUpSpeed));
            currentItem.isKinematic = true;
            // IgnoreAll while the item travels, then Player once it is held; Package checks the
            // Player layer to know it is held.
            currentItem.gameObject.layer = LayerMask.NameToLayer("IgnoreAll");
            if (Vector3.Distance(handPosition.position, currentItem.position) <= 0.05f)
            {
                currentItem.gameObject.layer = LayerMask.NameToLayer("Player");
                currentItem.transform.SetParent(handPosition);
                currentItem.position = handPosition.position;
                isInRange = false;
                isInHand = true;
                
                // The optional RemovePackageFromHand is switched on only after the item is held.
                var removeComponent = currentItem.GetComponent<RemovePackageFromHand>();

                if (removeComponent != null)
                {
                    removeComponent.enabled = true;
                }
            }
        }

        private void InRangeCheck()
        {
            Debug.DrawRay(cameraTransform.position, cameraTransform.forward * pickUpRange);
            if (Physics.Raycast(cameraTransform.position, cameraTransform.forward, out hit, pickUpRange, layerMask))
            {
                // Takes the Rigidbody from the hit collider's own object, not from a parent.
                currentItem = hit.collider.transform.GetComponent<Rigidbody>();
                currentItem.gameObject.layer = LayerMask.NameToLayer("Player");
                currentItem.isKinematic = true;
                isInRange = true;                
                
                RuntimeManager.PlayOneShot("event:/SFX/pickUpEvent");
            }
            else
            {
                isInRange = false;
                return;
            }
        }
    }
}
