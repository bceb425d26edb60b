/*
 * Extends the TopDownEngine Health with an ordered array of segments, each with its own current
 * and max health, feedbacks and bar. Damage fills the segments in ascending Sort order, starting
 * at the first non-empty one and carrying what is left to the next. The character is killed only
 * when every segment is at or below DAMAGE_EPSILON. If a MasterHealth is set, damage and healing
 * go to it instead and the per-segment bars are skipped. Segment bars are drawn by a
 * MultiHealthBar in a parent, found by segment Id.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using MoreMountains.Feedbacks;
using MoreMountains.Tools;
using MoreMountains.TopDownEngine;
using CyviLix.PSG.Runtime.Events;
using UnityEngine;
using VContainer;

namespace CyviLix.PSG.Runtime.Health.Components
{
    // this class is Handle multi health system 
    public class MultiHealth : MoreMountains.TopDownEngine.Health
    {
        /// <summary>
        /// Threshold below which health or leftover damage counts as zero, so float remainders such
        /// as 0.0004 do not keep a segment alive.
        /// </summary>
        private const float DAMAGE_EPSILON = 0.001f;
        
        [MMInspectorGroup("Health", true, 5)]
        [SerializeField]
        protected HealthSegment[] healthSegments;
        
        private MultiHealthBar _multiHealthBar;
        
        public override void Initialization()
        {
            if (_initialized)
            {
                return;
            }
            
            if (MasterHealth == null)
            {
                // The bar is looked up only without a master, because UpdateHealthBar uses it only
                // in that case.
                _multiHealthBar = gameObject.GetComponentInParent<MultiHealthBar>();
            }
            // Sorts ascending by Sort, for example 2, 0, 1 becomes 0, 1, 2, and that order decides
            // which segment absorbs damage first. Array.Sort is not stable, so segments with equal
            // Sort have no guaranteed order.
            Array.Sort(healthSegments, (segment1, segment2) => segment1.Sort != segment2.Sort ? segment1.Sort > segment2.Sort ? 1 : -1 : 0);
            foreach (var segment in healthSegments)
            {
                segment.DamageMMFeedbacks?.Initialization(gameObject);
                segment.DeathMMFeedbacks?.Initialization(gameObject);
            }
            
            base.Initialization();
        }
        
        public override void InitializeCurrentHealth()
        {
            // Each segment is set to its own InitialHealth before the base resets the component's
            // own health.
            foreach (var s in healthSegments)
            {
                s.SetHealth(s.InitialHealth);
                UpdateHealthBar(s, false);
            }
            base.InitializeCurrentHealth();
        }
        
        public override void Revive()
        {
            if (_multiHealthBar != null)
            {
                // Running this again reinitializes every bar; ids already in the map keep their
                // first bar.
                _multiHealthBar.Initialization();
            }
            base.Revive();
        }
        
        public override void ResetHealthToMaxHealth()
        {
            base.ResetHealthToMaxHealth();
            foreach (var healthSegment in healthSegments)
            {
                // Only segments flagged for refill go back to max; the others keep their current
                // health.
                if (healthSegment.IsResetHealthToMaxHealth)
                {
                    healthSegment.SetHealth(healthSegment.MaxHealth);
                    healthSegment.UpdateHealthBar(_character.PlayerID);
                    UpdateHealthBar(healthSegment, false);
                }
            }
        }
        
        public virtual void UpdateHealthBar(HealthSegment segment, bool show)
        {
            // The segment bar is used only with a non-null segment and no master. Otherwise the
            // base single bar is updated.
            if (segment != null && MasterHealth == null)
            {
                UpdateHealthAnimationParameters();
                // The bar minimum is always 0.
                _multiHealthBar?.UpdateBar(segment.Id, segment.CurrentHealth, 0f, segment.MaxHealth, show);
                segment.UpdateHealthBar(_character.PlayerID);
                return;
            }
            base.UpdateHealthBar(show);
        }
        
        public virtual void UpdateHealthBar(string id, bool show)
        {
            // An unknown id gives a null segment, which falls through to the base bar.
            var segment = Array.Find(healthSegments, healthSegment => healthSegment.Id == id);
            UpdateHealthBar(segment, show);
        }
        
        public override void Damage(float damage, GameObject instigator, float flickerDuration, float invincibilityDuration, Vector3 damageDirection, List<TypedDamage> typedDamages = null)
        {
            // if can't take damage, we do nothing and exit
            if (!CanTakeDamageThisFrame())
            {
                return;
            }
            
            // The base method turns raw damage into the final amount using typedDamages before
            // either path uses it.
            damage = ComputeDamageOutput(damage, typedDamages, true);

            // if we have a master health, we pass it the damage
            if (MasterHealth != null)
            {
                // In the master path the event reports the master's health, not this component's.
                var previousHealth = MasterHealth.CurrentHealth;
                MasterHealth.SetHealth(MasterHealth.CurrentHealth - damage);
                MMDamageTakenEvent.Trigger(this, instigator, MasterHealth.CurrentHealth, damage, previousHealth, typedDamages);
            }
            else
            {
                var previousHealth = CurrentHealth;
                // Segment health changes here; this component's own CurrentHealth is not touched
                // by DamageHealthSegments.
                DamageHealthSegments(damage, instigator, flickerDuration, invincibilityDuration, damageDirection, typedDamages);
                MMDamageTakenEvent.Trigger(this, instigator, CurrentHealth, damage, previousHealth, typedDamages);
            }
            
            LastDamage = damage;
            LastDamageDirection = damageDirection;

            OnHit?.Invoke();

            // we start the damage coroutine
            if (invincibilityDuration > 0)
            {
                // The base disables damage, and the coroutine turns it back on after
                // invincibilityDuration.
                DamageDisabled();
                StartCoroutine(DamageEnabled(invincibilityDuration));
            }

            if (TargetAnimator != null)
            {
                TargetAnimator.SetTrigger("Damage");
            }

            // we play our feedbacks
            if (FeedbackIsProportionalToDamage)
            {
                DamageMMFeedbacks?.PlayFeedbacks(transform.position, damage);
            }
            else
            {
                DamageMMFeedbacks?.PlayFeedbacks(transform.position, 1f);
            }

            ComputeCharacterConditionStateChanges(typedDamages);
            ComputeCharacterMovementMultipliers(typedDamages);

            // if there's a master health, we kill it when it's empty and exit
            if (MasterHealth)
            {
                // The epsilon check snaps a near-zero master to exactly 0 before Kill. The return
                // keeps the segment-based kill check from running.
                if (MasterHealth.CurrentHealth <= DAMAGE_EPSILON)
                {
                    MasterHealth.CurrentHealth = 0;
                    MasterHealth.Kill();
                }
                return;
            }

            // if all segments are at zero, we call Kill()
            if (IsAllHealthsSegmentsZero())
            {
                // A hit that empties only some segments does not kill.
                Kill();
            }
        }

        /// <summary>
        /// Spills damage through the sorted segments. The amount carried on is reduced by what each
        /// segment actually lost (previous minus new health). For example, if a 10-health first
        /// segment takes 15 and drops to 0, the remaining 5 goes to the next segment. Empty
        /// segments are skipped.
        /// </summary>
        protected virtual void DamageHealthSegments(float damage, GameObject instigator, float flickerDuration, float invincibilityDuration,
            Vector3 damageDirection, List<TypedDamage> typedDamages = null)
        {
            // if there's no damage to apply, we do nothing and exit
            if (damage <= DAMAGE_EPSILON)
            {
                return;
            }
            
            foreach (var healthSegment in healthSegments)
            {
                // Once the leftover falls to epsilon or below, later segments are left untouched.
                if (damage <= DAMAGE_EPSILON)
                {
                    damage = 0f;
                    break;
                }
                
                // An already-empty segment is snapped to 0 and passed over, and it plays no
                // feedback.
                if (healthSegment.CurrentHealth <= DAMAGE_EPSILON)
                {
                    healthSegment.SetHealth(0);
                    continue;
                }
                
                var last = healthSegment.CurrentHealth;
                healthSegment.Damage(damage);
                healthSegment.UpdateHealthBar(_character.PlayerID);
                // The event carries the full incoming damage, not only the part this segment
                // absorbed.
                HealthSegmentDamageTaken.Trigger(this, instigator, healthSegment.CurrentHealth, damage, last, typedDamages);
                
                // we play our feedbacks
                if (FeedbackIsProportionalToDamage)
                {
                    healthSegment.DamageMMFeedbacks?.PlayFeedbacks(transform.position, damage);
                }
                else
                {
                    healthSegment.DamageMMFeedbacks?.PlayFeedbacks(transform.position, 1f);
                }
                
                if (healthSegment.CurrentHealth <= DAMAGE_EPSILON)
                {
                    // The death feedback plays only when this hit is what emptied the segment.
                    healthSegment.DeathMMFeedbacks?.PlayFeedbacks(transform.position);
                }
                UpdateHealthBar(healthSegment, true);
                damage -= last - healthSegment.CurrentHealth;
            }
        }

        public virtual void ReceiveHealth(string id, float health, GameObject instigator)
        {
            // With no segments, or an id that matches none, healing goes to the base single
            // health.
            if (healthSegments == null)
            {
                base.ReceiveHealth(health, instigator);
                return;
            }
            var segment = Array.Find(healthSegments, segment => segment.Id == id);
            if (segment == null)
            {
                base.ReceiveHealth(health, instigator);
                return;
            }
            
            if (MasterHealth != null)
            {
                // In the master path the master's health is capped at its MaximumHealth, and the
                // segment keeps its value.
                MasterHealth.SetHealth(Mathf.Min(MasterHealth.CurrentHealth + health, MasterHealth.MaximumHealth));
            }
            else
            {
                // Capped at the segment's max: 8 of 10 plus 5 gives 10.
                segment.SetHealth(Mathf.Min(segment.CurrentHealth + health, segment.MaxHealth));
                segment.UpdateHealthBar(_character.PlayerID);
            }
            
            UpdateHealthBar(segment, true);
        }

        public virtual bool IsAllHealthsSegmentsZero()
        {
            // An empty segment array yields true.
            var result = true;
            foreach (var segment in healthSegments)
            {
                result = result && segment.CurrentHealth <= DAMAGE_EPSILON;
            }

            return result;
        }

        public virtual void InitializeHealthSegment(string segmentId, float currentHealth, float maxHealth, float initialHealth)
        {
            var segment = Array.Find(healthSegments, segment => segment.Id == segmentId);
            if (segment == null)
            {
                // An unknown id is silently ignored.
                return;
            }
            segment.Initialize(currentHealth, maxHealth, initialHealth);
        }

        public virtual float GetSegmentCurrentHealth(string segmentId)
        {
            // An unknown id returns 0, the same as an empty segment.
            var health = 0f;
            var segment = Array.Find(healthSegments, segment => segment.Id == segmentId);
            if (segment != null)
            {
                health = segment.CurrentHealth;
            }

            return health;
        }

        public virtual void SetSegmentCurrentHealth(string segmentId, float health)
        {
            var segment = Array.Find(healthSegments, segment => segment.Id == segmentId);
            if (segment != null)
            {
                // No bar is updated here; a later UpdateHealthBar call is needed to show the
                // change.
                segment.SetHealth(health);
            }
        }

        public virtual float GetSegmentMaxHealth(string segmentId)
        {
            var maxHealth = 0f;
            var segment = Array.Find(healthSegments, segment => segment.Id == segmentId);
            if (segment != null)
            {
                maxHealth = segment.MaxHealth;
            }

            return maxHealth;
        }

        public virtual void SetSegmentMaxHealth(string segmentId, float maxHealth)
        {
            var segment = Array.Find(healthSegments, segment => segment.Id == segmentId);
            if (segment != null)
            {
                // Current health is not adjusted here, so it can end up above the new max.
                segment.MaxHealth = maxHealth;
            }
        }
    }
}
