/*
 * Keeps a list of stat modifiers and folds them into a final value for each stat. Modifiers can be
 * added, replaced by Id, removed by Id or by source, or cleared. Any change to the list raises
 * OnModifiersChanged. A modifier with a positive Duration also gets an ActiveTimer. The timer runs
 * as a coroutine on the global CoroutineRunner and removes its own modifier when it runs out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CyviLix.PSG.Runtime.Relics.Configs;
using UnityEngine;

namespace CyviLix.PSG.Runtime.Stats.Modifiers
{
    public class BuffService : IDisposable
    {
        private readonly List<ActiveTimer> _activeTimers = new();
        private readonly List<StatModifier> _modifiers = new();

        public void Dispose()
        {
            // Clearing _activeTimers makes any still-running timer coroutines end without touching
            // the list or raising the event.
            _modifiers.Clear();
            _activeTimers.Clear();
            OnModifiersChanged = null;
        }

        public event Action OnModifiersChanged;

        public void AddModifier(StatModifier modifier)
        {
            if (modifier == null) return;

            // A non-empty Id replaces any existing modifier with that Id. That raises
            // OnModifiersChanged twice: once for the removal and once for the add.
            if (!string.IsNullOrEmpty(modifier.Id)) RemoveModifier(modifier.Id);

            _modifiers.Add(modifier);
            OnModifiersChanged?.Invoke();

            // Duration of zero or below, including the factories' default of -1, makes the
            // modifier permanent.
            if (modifier.Duration > 0)
                StartTimer(modifier);
        }

        public void RemoveModifier(string modifierId)
        {
            // Matching timers stay in _activeTimers until they run out. At that point the modifier
            // is already gone, so they raise no event.
            var removed = _modifiers.RemoveAll(m => m.Id == modifierId);
            if (removed > 0)
                OnModifiersChanged?.Invoke();
        }

        public void RemoveModifiersBySource(GameObject source)
        {
            var removed = _modifiers.RemoveAll(m => m.Source == source);
            if (removed > 0)
                OnModifiersChanged?.Invoke();
        }

        public void ClearAllModifiers()
        {
            _modifiers.Clear();
            _activeTimers.Clear();
            OnModifiersChanged?.Invoke();
        }

        /// <summary>
        /// Order is: sum the additive values, scale by the summed percents, then multiply by each
        /// multiplicative factor, with the result floored at 0. For base 100 with +20, +50% and
        /// +10%, and ×1.5: (100 + 20) × 1.6 = 192, then 192 × 1.5 = 288.
        /// </summary>
        public float GetModifiedValue(float baseValue, StatModifierData.StatType statType)
        {
            var modifiers = _modifiers.Where(m => m.StatType == statType).ToList();

            if (modifiers.Count == 0)
                return baseValue;

            var result = baseValue;

            var additiveSum = modifiers
                .Where(m => m.Type == StatModifier.ModifierType.Additive)
                .Sum(m => m.Value);
            result += additiveSum;

            var percentAdditiveSum = modifiers
                .Where(m => m.Type == StatModifier.ModifierType.PercentAdditive)
                .Sum(m => m.Value);
            result *= 1 + percentAdditiveSum / 100f;

            var multiplicativeModifiers = modifiers
                .Where(m => m.Type == StatModifier.ModifierType.Multiplicative)
                .ToList();

            foreach (var mod in multiplicativeModifiers) result *= mod.Value;

            return Math.Max(0, result);
        }

        private void StartTimer(StatModifier modifier)
        {
            var timer = new ActiveTimer
            {
                ModifierId = modifier.Id,
                RemainingTime = modifier.Duration
            };

            _activeTimers.Add(timer);
            // The coroutine runs on the global runner, not on any object of the character, so it
            // keeps ticking independently of the character's GameObject.
            CoroutineRunner.StartCoroutine(TimerCoroutine(timer, modifier));
        }

        private IEnumerator TimerCoroutine(ActiveTimer timer, StatModifier modifier)
        {
            while (timer.RemainingTime > 0)
            {
                // Counts down by frame time, so the modifier lasts roughly Duration seconds of
                // scaled game time.
                timer.RemainingTime -= Time.deltaTime;
                yield return null;
            }

            // Only this timer's own modifier goes, so a modifier refreshed under the same Id, one
            // with a null Id, or one added after a clear is not cut short by an older timer.
            if (_activeTimers.Remove(timer) && _modifiers.Remove(modifier))
                OnModifiersChanged?.Invoke();
        }

        /// <summary>
        /// Both return read-only wrappers over the live lists, so they reflect later changes.
        /// </summary>
        public IReadOnlyList<StatModifier> GetActiveModifiers() => _modifiers.AsReadOnly();
        public IReadOnlyList<ActiveTimer> GetActiveTimers() => _activeTimers.AsReadOnly();

        /// <summary>
        /// A null Id matches modifiers whose Id is null.
        /// </summary>
        public bool HasModifier(string modifierId) => _modifiers.Any(m => m.Id == modifierId);

        public class ActiveTimer
        {
            public string ModifierId;
            /// <summary>
            /// Decremented each frame by the timer coroutine, so reads through GetActiveTimers show
            /// the live countdown.
            /// </summary>
            public float RemainingTime;
        }
    }
}
