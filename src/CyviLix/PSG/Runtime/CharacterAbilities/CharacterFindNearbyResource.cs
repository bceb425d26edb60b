/*
 * Every searchInterval seconds, queries a sphere around the character for colliders on
 * resourceLayer. It keeps the nearest Resource whose Health is not at zero and exposes it as
 * CurrentResource, which CharacterAutoResourceWeapon reads each frame.
 */
using MoreMountains.Feedbacks;
using MoreMountains.Tools;
using MoreMountains.TopDownEngine;
using CyviLix.PSG.Runtime.Resource;
using UnityEngine;

namespace CyviLix.PSG.Runtime.CharacterAbilities
{
    public class CharacterFindNearbyResource : CharacterAbility
    {
        [Header("Search")]
        [SerializeField]
        protected float detectionRadius = 1.5f;

        [SerializeField]
        protected float searchInterval = 0.2f;
        
        [SerializeField]
        protected LayerMask resourceLayer;
        
        /// <summary>
        /// OverlapSphereNonAlloc fills at most this many slots, so hits beyond 20 are dropped.
        /// </summary>
        protected Collider[] colliders = new Collider[20];
        
        [Header("Debug")]
        [SerializeField]
        protected bool isDebug = false;
        protected float searchTimer;
        
        public Resource.Resource CurrentResource { get; protected set; }

        public override void ProcessAbility()
        {
            base.ProcessAbility();
            searchTimer += Time.deltaTime;

            // The loop catches up after long frames: with an interval of 0.2 and a frame of 0.5 s,
            // it runs twice and leaves 0.1 in the timer. searchInterval must stay above zero, or
            // the loop never ends.
            while (searchTimer >= searchInterval)
            {
                searchTimer -= searchInterval;
                FindNearestResource();
            }
        }
        
        protected virtual void FindNearestResource()
        {
            // The sphere is centred on the character, while distances are measured from this
            // component's transform. Squared distance keeps the same order without a square root.
            var count = Physics.OverlapSphereNonAlloc(_character.transform.position, detectionRadius, colliders, resourceLayer, QueryTriggerInteraction.Collide);
            Resource.Resource nearest = null;
            var bestDistance = float.MaxValue;
            
            for (int i = 0; i < count; i++)
            {
                var col = colliders[i];
                if (col == null)
                {
                    continue;
                }
                
                var resource = col.gameObject.MMFGetComponentNoAlloc<Resource.Resource>();
                if (resource == null || resource.gameObject == null)
                {
                    continue;
                }

                // Check is destroyed
                var health = resource.gameObject.MMFGetComponentNoAlloc<MoreMountains.TopDownEngine.Health>();
                if (health != null && Mathf.Approximately(health.CurrentHealth, 0))
                {
                    // A dead resource that was the current one is dropped at once, even if the
                    // loop then finds no other.
                    if (CurrentResource == resource)
                    {
                        CurrentResource = null;
                    }
                    continue;
                }
                
                // Get the Nearest 
                var distance = (resource.transform.position - transform.position).sqrMagnitude;
                if (distance < bestDistance)
                {
                    bestDistance = distance;
                    nearest = resource;
                }
            }

            // If every hit was filtered out, nearest stays null, so CurrentResource ends as null
            // in that case too.
            if (count == 0)
            {
                CurrentResource = null;
                return;
            }
            CurrentResource = nearest;
        }
        
        /// Draw detection range on debug mode
        protected virtual void OnDrawGizmosSelected()
        {
            if (!isDebug) return;
            
            Gizmos.color = Color.green;
            Gizmos.DrawWireSphere(transform.position, detectionRadius);
        }
    }
}
