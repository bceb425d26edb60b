/*
 * Describes one stat change for relic configs: which stat, a number, and how that number is
 * applied. The nested enums fix the set of stats and modifier kinds that can be chosen.
 */
using UnityEngine;

namespace CyviLix.PSG.Runtime.Relics.Configs
{
	[System.Serializable]
	public sealed class StatModifierData
	{
		/// <summary>
		/// Unity serializes enum fields as their integer value. Inserting or reordering members
		/// here would shift which stat existing assets point to. The same holds for ModifierType.
		/// </summary>
		public enum StatType
		{
			[Tooltip("Максимальное здоровье")]
			MaxHealth,
			[Tooltip("Сила атаки")]
			Damage,
			[Tooltip("Шанс критического удара")]
			CritChance,
			[Tooltip("Критический урон")]
			CritDamage,
			[Tooltip("Скорость атаки")]
			AttackSpeed,
			[Tooltip("Скорость движения")]
			MoveSpeed,
			[Tooltip("Скорость добычи ресурсов")]
			GatherSpeed,
			[Tooltip("Броня (снижает входящий урон)")]
			Armor,
			[Tooltip("Дальность атаки")]
			AttackRange,
		}

		/// <summary>
		/// Tooltips give one example per kind: +10 flat, +20 percent, and x1.2. Value is stored the
		/// same way for all three, and only StatModifierType tells them apart.
		/// </summary>
		public enum ModifierType
		{
			[Tooltip("Плоский бонус (+10)")]
			Additive,
			[Tooltip("Процентный бонус (+20%)")]
			PercentAdditive,
			[Tooltip("Мультипликативный бонус (x1.2)")]
			Multiplicative,
		}

		[field: SerializeField, Tooltip("Тип стата, который модифицируется")]
		public StatType Type { get; private set; }

		[field: SerializeField, Tooltip("Числовое значение модификатора")]
		public float Value { get; private set; }

		[field: SerializeField, Tooltip("Тип модификатора (аддитивный, процентный, мультипликативный)")]
		public ModifierType StatModifierType { get; private set; }
	}
}
