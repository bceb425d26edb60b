/*
 * Describes one change to one stat: its Id, the stat it targets, its kind, its value, an optional
 * duration and an optional source object. BuffService uses the Id to replace modifiers and the
 * Source to remove them in bulk. The static factories differ only in the ModifierType they set.
 * Their duration of -1 makes a modifier permanent.
 */
using CyviLix.PSG.Runtime.Relics.Configs;
using UnityEngine;

namespace CyviLix.PSG.Runtime.Stats.Modifiers
{
    public class StatModifier
    {
        public string Id { get; set; }
        public StatModifierData.StatType StatType { get; set; }
        public float Value { get; set; }
        public ModifierType Type { get; set; }
        public float Duration { get; set; }
        public GameObject Source { get; set; }

        /// <summary>
        /// Unity's overloaded null check also treats a destroyed Source as null, giving "Unknown".
        /// </summary>
        public string SourceName => Source != null ? Source.name : "Unknown";

        public static StatModifier Additive(string id, StatModifierData.StatType stat, float value,
            float duration = -1, GameObject source = null)
        {
            return new StatModifier
            {
                Id = id,
                StatType = stat,
                Value = value,
                Type = ModifierType.Additive,
                Duration = duration,
                Source = source
            };
        }

        /// <summary>
        /// Value is in percent, so 50 means +50%. Percent values for the same stat add together
        /// before they are applied.
        /// </summary>
        public static StatModifier Percent(string id, StatModifierData.StatType stat, float value,
            float duration = -1, GameObject source = null)
        {
            return new StatModifier
            {
                Id = id,
                StatType = stat,
                Value = value,
                Type = ModifierType.PercentAdditive,
                Duration = duration,
                Source = source
            };
        }

        /// <summary>
        /// Value is a factor: 1.5 scales the stat by half again, 1 leaves it unchanged and 0 drops
        /// it to zero.
        /// </summary>
        public static StatModifier Multiplicative(string id, StatModifierData.StatType stat, float value,
            float duration = -1, GameObject source = null)
        {
            return new StatModifier
            {
                Id = id,
                StatType = stat,
                Value = value,
                Type = ModifierType.Multiplicative,
                Duration = duration,
                Source = source
            };
        }

        /// <summary>
        /// The declaration order matches the order BuffService applies the kinds in.
        /// </summary>
        public enum ModifierType
        {
            Additive,
            PercentAdditive,
            Multiplicative
        }
    }
}
