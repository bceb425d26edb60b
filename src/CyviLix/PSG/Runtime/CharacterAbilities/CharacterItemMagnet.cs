/*
 * Every scanInterval seconds, finds Magnetizable items within magnetRadius of the character and
 * calls AttractTo on each. Items found in the previous scan but missing from this one get
 * StopAttract. Two hash sets hold the previous and the current scan and swap roles after each
 * scan, so no set is allocated per scan.
 */
using System.Collections.Generic;
using CyviLix.PSG.Runtime.Items;
using MoreMountains.Feedbacks;
using MoreMountains.Tools;
using MoreMountains.TopDownEngine;
using UnityEngine;

namespace CyviLix.PSG.Runtime.CharacterAbilities
{
    public class CharacterItemMagnet : CharacterAbility
    {
        [Header("Magnetizable")]
        [SerializeField]
        [Tooltip("Radius for search collectable item")]
        protected float magnetRadius = 5f;

        [SerializeField]
        [Tooltip("Item with this layer will be magnited")]
        protected  LayerMask magnetLayer;

        [SerializeField]
        [Tooltip("Interval for executed search")]
        protected float scanInterval = 0.1f;

        [Header("Debug")]
        [SerializeField]
        protected bool debugDrawRadius;
        
        /// <summary>
        /// Caps a scan at 30 hits; OverlapSphereNonAlloc ignores any beyond that.
        /// </summary>
        protected Collider[] colliders = new Collider[30];

        protected HashSet<Magnetizable> _currentItems = new HashSet<Magnetizable>();
        protected HashSet<Magnetizable> _newItems     = new HashSet<Magnetizable>();
        
        protected float scanTimer;
        
        public override void ProcessAbility()
        {
            base.ProcessAbility();
            scanTimer += Time.deltaTime;

            // With an interval of 0.1 and a frame of 0.25 s, this scans twice and carries 0.05
            // over. scanInterval must be positive, or the loop never exits.
            while (scanTimer >= scanInterval)
            {
                scanTimer -= scanInterval;
                ScanItems();
            }
        }
        
        protected virtual void ScanItems()
        {
            // After the previous swap this set holds the scan before last, so it must be cleared
            // before reuse.
            _newItems.Clear();
            var count = Physics.OverlapSphereNonAlloc(_character.transform.position, magnetRadius, colliders, magnetLayer, QueryTriggerInteraction.Collide);
            for (var i = 0; i < count; i++)
            {
                if (colliders[i] == null)
                {
                    continue;
                }
                
                var magnetizable = colliders[i].gameObject.MMFGetComponentNoAlloc<Magnetizable>();
                if (magnetizable == null)
                {
                    continue;
                }
                
                _newItems.Add(magnetizable);
                // AttractTo is called on every scan for each item in range, not only on items
                // newly found.
                magnetizable.AttractTo(_character.transform);
            }
            
            // Only items that left the radius are released. The swap that follows makes this scan
            // the next "current" set.
            foreach (var item in _currentItems)
            {
                if (!_newItems.Contains(item))
                {
                    item.StopAttract();
                }
            }

            (_currentItems, _newItems) = (_newItems, _currentItems);
        }
        
        private void OnDrawGizmos()
        {
            if (!debugDrawRadius) return;

            Gizmos.color = new Color(1f, 1f, 0f, 0.15f);
            Gizmos.DrawSphere(_character.transform.position, magnetRadius);
        }
    }
}
