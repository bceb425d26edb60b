/*
 * Runs every frame and reads the resource found by the sibling CharacterFindNearbyResource
 * ability. It swaps the character's weapon for the gather tool mapped to that resource's type.
 * When no live resource remains, it gives back the weapon held before. On the first switch into
 * tool mode it keeps an inactive copy of the held weapon, and usingTemporaryWeapon marks that
 * mode. RestoreWeapon reactivates the copy, hands it back to the CharacterHandleWeapon, then
 * destroys it.
 */
using UnityEngine;
using MoreMountains.TopDownEngine;
using MoreMountains.Feedbacks;
using System.Collections.Generic;
using CyviLix.PSG.Runtime.Weapons;
using CyviLix.PSG.Runtime.Resource;

namespace CyviLix.PSG.Runtime.CharacterAbilities
{
    public class CharacterAutoResourceWeapon : CharacterAbility
    {
        [Header("Weapons")]
        [SerializeField]
        protected ResourceWeapon[] resourceWeapons;
        /// <summary>
        /// Built in Initialization from resourceWeapons. If two entries share a ResourceType, the
        /// later one overwrites the earlier.
        /// </summary>
        protected Dictionary<ResourceType, ResourceGatherWeapon> mapResourceWeapon = new ();

        [System.Serializable]
        protected class ResourceWeapon
        {
            [SerializeField]
            public ResourceGatherWeapon Weapon;
            
            [SerializeField]
            public ResourceType ResourceType;
        }
        
        protected CharacterHandleWeapon weaponHandler;
        protected CharacterFindNearbyResource resourceFinder;
        
        protected Weapon savedWeapon;
        protected Resource.Resource currentResource;
        protected bool usingTemporaryWeapon = false;

        protected override void Initialization()
        {
            base.Initialization();
            
            weaponHandler = this.gameObject.MMFGetComponentNoAlloc<CharacterHandleWeapon>();
            // Both are read from the same GameObject. HandleWeapon dereferences resourceFinder
            // with no null check, so a CharacterFindNearbyResource component is required.
            resourceFinder = this.gameObject.MMFGetComponentNoAlloc<CharacterFindNearbyResource>();

            if (resourceWeapons != null)
            {
                foreach (var resourceWeapon in resourceWeapons)
                {
                    mapResourceWeapon[resourceWeapon.ResourceType] = resourceWeapon.Weapon;
                }
            }
        }
        
        public override void ProcessAbility()
        {
            base.ProcessAbility();
            
            HandleWeapon();
        }

        protected virtual void HandleWeapon()
        {
            var resource = resourceFinder.CurrentResource;

            // A missing resource, or one whose health reads zero, means there is nothing to
            // gather, so the held weapon is restored.
            if (resource == null || resource.gameObject == null)
            {
                currentResource = null;
                RestoreWeapon();
                return;
            }
            
            var resourceHealth = resource.gameObject.MMFGetComponentNoAlloc<MoreMountains.TopDownEngine.Health>();
            if (resourceHealth != null && Mathf.Approximately(resourceHealth.CurrentHealth, 0))
            {
                currentResource = null;
                RestoreWeapon();
                return;
            }
            
            // The same resource as last frame needs no change, so ChangeWeapon is not called on
            // every frame.
            if (resource == currentResource)
            {
                return;
            }
            
            EquipTool(resource);
        }
        
        /// Add Tool weapon and saving temporary the current weapon
        protected virtual void EquipTool(Resource.Resource resource)
        {
            currentResource = resource;

            // The weapon is saved only when entering tool mode. Moving from one resource straight
            // to another keeps the original weapon saved, and never saves a tool in its place.
            if (!usingTemporaryWeapon)
            {
                if (weaponHandler?.CurrentWeapon != null)
                {
                    savedWeapon = Instantiate(weaponHandler.CurrentWeapon);
                    savedWeapon.gameObject.SetActive(false);
                }
                usingTemporaryWeapon = true;
            }

            // With no tool mapped for this type, the method stops after setting currentResource
            // and tool mode. The weapon stays as it is, but RestoreWeapon will still run once the
            // resource is gone.
            mapResourceWeapon.TryGetValue(resource.ResourceType, out var gatherWeapon);

            if (gatherWeapon == null)
            {
                return;
            }
            
            if (weaponHandler?.CurrentWeapon == gatherWeapon)
            {
                return;
            }
    
            weaponHandler?.ChangeWeapon(gatherWeapon, gatherWeapon?.WeaponID);
        }
        
        protected virtual void RestoreWeapon()
        {
            // Outside tool mode there is nothing saved to restore, so repeated calls while no
            // resource is near do nothing.
            if (!usingTemporaryWeapon)
            {
                return;
            }
            currentResource = null;
            usingTemporaryWeapon = false;
    
            if (savedWeapon == null)
            {
                // When no weapon was held at save time, the character goes back to holding none.
                weaponHandler?.ChangeWeapon(null, "");
            }
            else
            {
                savedWeapon.gameObject.SetActive(true);
                weaponHandler?.ChangeWeapon(savedWeapon, savedWeapon?.WeaponID);
                Destroy(savedWeapon.gameObject); // Clean up after restoring
            }
        }
    }
}
