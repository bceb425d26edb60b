/*
 * Pushes a CharacterStatsRuntime's health and maximum health into the TopDownEngine health
 * component on the same character. It writes to either the plain Health component or the health
 * segment of a MultiHealth. Initialize subscribes to the runtime's health and stat events and
 * applies the current values at once. OnDestroy removes those subscriptions.
 */
using _Project.Develop.CompanyName.PSG.Shared;
using _Project.Develop.Configs.Characters;
using MoreMountains.Feedbacks;
using MoreMountains.TopDownEngine;
using CyviLix.PSG.Runtime.Health.Components;
using CyviLix.PSG.Runtime.Stats;
using UnityEngine;

namespace CyviLix.PSG.Runtime.Stats.Components
{
    [RequireComponent(typeof(Character))]
    public class CharacterBridge : MonoBehaviour
    {
        private MoreMountains.TopDownEngine.Health _health;
        private MultiHealth _multiHealth;

        [field: SerializeField] public CharacterConfig CharacterConfig { get; protected set; }

        public CharacterStatsRuntime CharacterStatsRuntime { get; protected set; }

        public void Initialize(CharacterStatsRuntime characterStatsRuntime)
        {
            // The first runtime given is kept. Later calls ignore their argument but still
            // re-fetch the components and re-subscribe to the runtime already stored.
            if (CharacterStatsRuntime == null) 
                CharacterStatsRuntime = characterStatsRuntime;

            _health = gameObject.MMFGetComponentNoAlloc<MoreMountains.TopDownEngine.Health>();
            _multiHealth = gameObject.MMFGetComponentNoAlloc<MultiHealth>();

            // Removing the handlers before adding them keeps repeated Initialize calls from
            // attaching duplicate handlers.
            CharacterStatsRuntime.OnHealthChanged -= UpdateHealth;
            CharacterStatsRuntime.OnStatsChanged -= UpdateStats;
            CharacterStatsRuntime.OnHealthChanged += UpdateHealth;
            CharacterStatsRuntime.OnStatsChanged += UpdateStats;

            // The current values are pushed immediately, so the health component matches the
            // runtime without waiting for the first change event.
            UpdateHealth(CharacterStatsRuntime.CurrentHealth);
            UpdateStats();
        }

        private void OnDestroy()
        {
            if (CharacterStatsRuntime == null)
                return;

            // Unsubscribing stops the runtime, which can outlive this component, from calling into
            // a destroyed object.
            CharacterStatsRuntime.OnHealthChanged -= UpdateHealth;
            CharacterStatsRuntime.OnStatsChanged -= UpdateStats;
        }

        private void UpdateHealth(float health)
        {
            // A MultiHealth is also a Health, so a character with one has its segment updated instead
            // of the base health value.
            if (_health != null && _multiHealth == null)
            {
                _health.SetHealth(health);
                // The maximum is set right after the current value, each time current health
                // changes.
                _health.MaximumHealth = CharacterStatsRuntime.MaxHealth;
                return;
            }

            if (_multiHealth != null)
            {
                // The segment is addressed by SharedConstants.Health.HealthId. If neither health
                // component is present, nothing is updated.
                _multiHealth.SetSegmentCurrentHealth(SharedConstants.Health.HealthId, health);
                _multiHealth.SetSegmentMaxHealth(SharedConstants.Health.HealthId, CharacterStatsRuntime.MaxHealth);
            }
        }

        private void UpdateStats()
        {
            // A changed MaxHealth reaches the health component's maximum.
            UpdateHealth(CharacterStatsRuntime.CurrentHealth);
        }
    }
}
