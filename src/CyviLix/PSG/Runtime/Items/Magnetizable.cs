/*
 * Moves this object toward a target on each physics step after AttractTo is called. Speed grows
 * linearly from PullSpeed by Acceleration per second. When Awake finds a Rigidbody, the object
 * moves through MovePosition; otherwise its transform position is set directly. StopAttract clears
 * the target and resets the speed, so the next pull starts from PullSpeed again.
 */
using UnityEngine;
using MoreMountains.Feedbacks;
using MoreMountains.TopDownEngine;

namespace CyviLix.PSG.Runtime.Items
{
    public class Magnetizable : MonoBehaviour
    {
        [field: SerializeField, Tooltip("Initial speed of movement")]
        public float PullSpeed { get; protected set; } = 8f;

        [field: SerializeField, Tooltip("Acceleration of movement")]
        public float Acceleration { get; protected set; } = 20f;

        protected Transform attractToTarget;
        protected float currentSpeed;
        protected Rigidbody rigidbody; // Cache Rigidbody if available

        private void Awake()
        {
            // Optional: Cache Rigidbody if using physics movement
            rigidbody = gameObject.MMFGetComponentNoAlloc<Rigidbody>();
            // The first pull starts from the initial speed.
            currentSpeed = PullSpeed;
        }

        protected virtual void FixedUpdate()
        {
            if (attractToTarget == null)
                return;

            // Speed grows before the move. With PullSpeed 8, Acceleration 20 and a fixedDeltaTime
            // of 0.02, the first step reaches 8.4 and moves 0.168 units.
            currentSpeed += Acceleration * Time.fixedDeltaTime;

            // MoveTowards never passes the target, so the object settles on it. The speed keeps
            // growing for as long as a target is set.
            if (rigidbody != null)
                rigidbody.MovePosition(
                            Vector3.MoveTowards(
                                    rigidbody.position
                                , attractToTarget.position
                                , currentSpeed * Time.fixedDeltaTime
                            )
                        );
            else
                transform.position =
                        Vector3.MoveTowards(
                                    transform.position
                                , attractToTarget.position
                                , currentSpeed * Time.fixedDeltaTime
                            );
        }

        /// <summary>
        /// The accumulated speed is not reset here, so switching targets mid-pull keeps the current
        /// speed.
        /// </summary>
        public void AttractTo(Transform target)
        {
            attractToTarget = target;
        }

        public void StopAttract()
        {
            attractToTarget = null;
            currentSpeed    = PullSpeed;
        }
    }
}
