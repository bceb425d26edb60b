/*
 * Trigger copies its arguments into a new event value and passes it through MMEventManager to the
 * listeners registered for this event type, which run during the call. Each listener gets its own
 * copy of the struct, but TypedDamages is still the caller's own list.
 */
using System.Collections.Generic;
using MoreMountains.Tools;
using MoreMountains.TopDownEngine;
using UnityEngine;

namespace CyviLix.PSG.Runtime.Events
{
    /// <summary>
    /// Raised by MultiHealth for each segment that takes damage, as MMDamageTakenEvent is for the
    /// whole health.
    /// </summary>
    public struct HealthSegmentDamageTaken
    {
        public MoreMountains.TopDownEngine.Health AffectedHealth;
        public GameObject Instigator;
        public float CurrentHealth;
        public float DamageCaused;
        public float PreviousHealth;
        public List<TypedDamage> TypedDamages;

        public static void Trigger(MoreMountains.TopDownEngine.Health affectedHealth, GameObject instigator,
            float currentHealth, float damageCaused, float previousHealth, List<TypedDamage> typedDamages)
        {
            MMEventManager.TriggerEvent(new HealthSegmentDamageTaken
            {
                AffectedHealth = affectedHealth,
                Instigator = instigator,
                CurrentHealth = currentHealth,
                DamageCaused = damageCaused,
                PreviousHealth = previousHealth,
                TypedDamages = typedDamages
            });
        }
    }
}
