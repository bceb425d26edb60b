/*
 * Defines the relic data asset and the serializable classes nested in it: ReactionConfig with
 * ReactionActionParams, ActionParameters, and StatModifierData lists. Every property has a private
 * setter, so other code only reads these values, and Unity serialization fills them from the
 * asset. ActionParameters and ReactionActionParams hold fields for several action kinds side by
 * side. Each asset therefore stores values for all kinds, whichever ActionType is chosen. The
 * private bool properties only derive flags from the chosen enums.
 */
using System.Collections.Generic;
using UnityEngine;

#region Doc

// RelicConfig — ScriptableObject, описывающий данные одной реликвии.
// Хранит:
// - Отображаемые данные (имя, описание, иконка, минимальная редкость)
// - Дальность (RangeType + RangeMultiplier)
// - Кулдаун (HasCooldownTrigger + CooldownSeconds)
// - Цель срабатывания (RequiresTarget + TargetType)
// - Тип действия (ActionType + ActionParams)
// - Визуальные и звуковые эффекты
// - Список пассивных модификаторов статов (действует постоянно)
// - Реакционный триггер (ReactionConfig)

// ReactionConfig — настройка реакционного триггера.
// - Тип события (Event)
// - Тип цели (TargetType)
// - Смещение слота (SlotOffset)
// - Тип действия, которое выполнится на цели (ActionType, ActionParams)

// Пассивные модификаторы статов — отдельный список.
// Модификаторы действуют постоянно, пока реликвия экипирована.

#endregion

namespace CyviLix.PSG.Runtime.Relics.Configs
{
	/// <summary>
	/// Adds the asset to the Create menu under Configs, with RelicConfig as the default file name.
	/// The class is sealed, so every relic uses exactly this field set.
	/// </summary>
	[CreateAssetMenu(fileName = "RelicConfig", menuName = "Configs/Relic Config")]
	public sealed class RelicConfig : ScriptableObject
	{
		/// <summary>
		/// With [field: SerializeField], Unity serializes the compiler-generated backing field.
		/// Renaming a property renames that field, so values already saved in assets would no
		/// longer load.
		/// </summary>
		[Header("Relic Display Info")]
		[field: SerializeField, Tooltip("Название реликвии для дебага")]
		public string Name { get; private set; }

		[field: SerializeField, Tooltip("Ключ локализации для названия")]
		public string LocalizedNameKey { get; private set; }

		[field: SerializeField, Tooltip("Описание реликвии для дебага"), TextArea(2, 4)]
		public string Description { get; private set; }

		[field: SerializeField, Tooltip("Ключ локализации для описания")]
		public string LocalizedDescriptionKey { get; private set; }

		[field: SerializeField, Tooltip("Иконка реликвии")]
		public Sprite Icon { get; private set; }

		[field: SerializeField, Tooltip("Минимальная редкость реликвии")]
		public MinRelicRarity MinRelicRarity { get; private set; }

		[Header("Range Settings")]
		[field: SerializeField, Tooltip("Тип дальности действия реликвии")]
		public RelicRangeType RangeType { get; private set; }

		/// <summary>
		/// Property initializers only set values for new instances. When an existing asset loads,
		/// Unity replaces them with the stored values.
		/// </summary>
		[field: SerializeField, Tooltip("Свой множитель дальности")]
		public float RangeMultiplier { get; private set; } = 1f;

		/// <summary>
		/// HasCooldownTrigger defaults to false. A new asset has CooldownSeconds at 10, but its
		/// automatic cooldown trigger is off.
		/// </summary>
		[Header("Cooldown Trigger")]
		[field: SerializeField, Tooltip("Включить автоматическое срабатывание по кулдауну")]
		public bool HasCooldownTrigger { get; private set; }

		[field: SerializeField, Tooltip("Время в секундах между автоматическими срабатываниями")]
		public float CooldownSeconds { get; private set; } = 10f;

		[field: SerializeField, Tooltip("Требуется ли цель для срабатывания (если нет — применяется на себя)")]
		public bool RequiresTarget { get; private set; }

		[field: SerializeField, Tooltip("Правило выбора цели при срабатывании")]
		public TriggerTargetType TargetType { get; private set; }

		[Header("Action")]
		[field: SerializeField, Tooltip("Тип действия, которое выполняет реликвия")]
		public RelicActionType ActionType { get; private set; }

		[Header("Visual Effects")]
		[field: SerializeField, Tooltip("Префаб для эффекта появления снаряда в точке (выстрел)")]
		public GameObject ProjectileMuzzlePrefab { get; private set; }

		[field: SerializeField, Tooltip("Префаб снаряда (для SpawnProjectile)")]
		public GameObject ProjectilePrefab { get; private set; }

		[field: SerializeField, Tooltip("Префаб орбитального объекта (для CreateOrbital)")]
		public GameObject OrbitalPrefab { get; private set; }

		[field: SerializeField, Tooltip("Префаб эффекта при попадании/активации")]
		public GameObject ImpactEffectPrefab { get; private set; }

		[field: SerializeField, Tooltip("Звук активации реликвии")]
		public AudioClip ActivationSound { get; private set; }

		[field: SerializeField, Tooltip("Звук полета снаряда или орбитальной сферы")]
		public AudioClip ProjectileSound { get; private set; }

		[field: SerializeField, Tooltip("Звук нанесения урона снарядом")]
		public AudioClip ImpactSound { get; private set; }

		/// <summary>
		/// The new() initializers keep these nested objects non-null on fresh instances. Because
		/// they are plain [Serializable] classes, Unity stores each one by value inside its own
		/// asset, so two relics never share a Reaction, ActionParams or modifier list.
		/// </summary>
		[Header("Reaction Trigger")]
		[field: SerializeField, Tooltip("Настройка реакционного триггера")]
		public ReactionConfig Reaction { get; private set; } = new();

		[field: SerializeField, Tooltip("Параметры действия")]
		public ActionParameters ActionParams { get; private set; } = new();

		/// <summary>
		/// Empty by default. Nothing here rejects several entries for the same stat.
		/// </summary>
		[Header("Passive Modifiers")]
		[field: SerializeField, Tooltip("Пассивные модификаторы статов, действующие пока реликвия экипирована")]
		public List<StatModifierData> PassiveModifiers { get; private set; } = new();

		/// <summary>
		/// These flags hold no data. Each read compares the current enum value, so they follow any
		/// change to RangeType or ActionType.
		/// </summary>
		private bool IsRangeCustom => RangeType == RelicRangeType.Custom;
		private bool IsActionNotNone => ActionType != RelicActionType.None;
	}

	/// <summary>
	/// Settings for a single relic reaction, stored by value inside RelicConfig. SlotOffset and
	/// CustomSlotIndices are both always kept, whichever TargetType is chosen. The Show flags below
	/// only report which one matches that TargetType.
	/// </summary>
	[System.Serializable]
	public sealed class ReactionConfig
	{
		[field: SerializeField, Tooltip("Событие, на которое реагирует реликвия")]
		public ReactionEventType Event { get; private set; }

		[field: SerializeField, Tooltip("Тип цели реакции")]
		public ReactionTargetType TargetType { get; private set; }

		[field: SerializeField, Tooltip("Смещение слота (-1 = левый сосед, 1 = правый сосед, -99 = все слева, 99 = все справа)")]
		public int SlotOffset { get; private set; }

		[field: SerializeField, Tooltip("Внутренний кулдаун реакции (предотвращает бесконечные петли)")]
		public float InternalCooldown { get; private set; } = 0.5f;

		[field: SerializeField, Tooltip("Конкретные индексы слотов (например: 0, 2, 4)")]
		public List<int> CustomSlotIndices { get; private set; } = new();

		[field: SerializeField, Tooltip("Тип действия реакции")]
		public ReactionActionType ActionType { get; private set; } = ReactionActionType.ReduceCooldown;

		[field: SerializeField, Tooltip("Параметры действия реакции")]
		public ReactionActionParams ActionParams { get; private set; } = new();

		/// <summary>
		/// ShowSlotOffset is true only for Neighbor and AllNeighbors, and ShowCustomSlots only for
		/// CustomSlots. Any other TargetType makes both false.
		/// </summary>
		private bool ShowSlotOffset => TargetType is ReactionTargetType.Neighbor or ReactionTargetType.AllNeighbors;
		private bool ShowCustomSlots => TargetType is ReactionTargetType.CustomSlots;
		private bool ShowReactionParams => ActionType != ReactionActionType.ReduceCooldown;
	}

	/// <summary>
	/// Values for each reaction action kind. BuffDuration (3) and HealAmount (15) here are separate
	/// from the same-named fields in ActionParameters (5 and 20), so editing one set never changes
	/// the other.
	/// </summary>
	[System.Serializable]
	public sealed class ReactionActionParams
	{
		[Header("Cooldown Reduction")]
		[field: SerializeField, Tooltip("На сколько секунд уменьшить кулдаун цели")]
		public float CooldownReduction { get; private set; } = 2f;

		/// <summary>
		/// Stored next to the flat CooldownReduction. Both values exist on every asset.
		/// </summary>
		[field: SerializeField, Tooltip("Процент уменьшения кулдауна (от текущего значения)")]
		public float CooldownReductionPercent { get; private set; } = 20f;

		[Header("Buff")]
		[field: SerializeField, Tooltip("Модификаторы статов для баффа (только временные)")]
		public List<StatModifierData> BuffModifiers { get; private set; } = new();

		[field: SerializeField, Tooltip("Длительность баффа в секундах")]
		public float BuffDuration { get; private set; } = 3f;

		[Header("Heal")]
		[field: SerializeField, Tooltip("Количество лечения (только если цель — персонаж)")]
		public float HealAmount { get; private set; } = 15f;

		[field: SerializeField, Tooltip("Лечение в процентах от максимального здоровья")]
		public bool HealPercent { get; private set; }
	}

	/// <summary>
	/// Parameters for the relic's main action, one group per action kind. None of the numbers has a
	/// Range attribute, so zero or negative values can be saved from the inspector.
	/// </summary>
	[System.Serializable]
	public sealed class ActionParameters
	{
		[Header("Damage")]
		[field: SerializeField, Tooltip("Множитель урона от силы атаки персонажа")]
		public float DamageMultiplier { get; private set; } = 1f;

		[field: SerializeField, Tooltip("Может ли этот урон критически поражать")]
		public bool CanCrit { get; private set; } = true;

		[Header("Buff")]		
		[field: SerializeField, Tooltip("Список модификаторов статов, применяемых при баффе")]
		public List<StatModifierData> BuffModifiers { get; private set; } = new();

		[field: SerializeField, Tooltip("Длительность баффа в секундах")]
		public float BuffDuration { get; private set; } = 5f;

		[Header("Shield")]
		[field: SerializeField, Tooltip("Количество прочности щита")]
		public float ShieldAmount { get; private set; } = 50f;

		[field: SerializeField, Tooltip("Масштабировать прочность щита от максимального здоровья")]
		public bool ShieldScalesWithHealth { get; private set; }

		[field: SerializeField, Tooltip("Длительность щита в секундах")]
		public float ShieldDuration { get; private set; } = 3f;

		[Header("Heal")]
		[field: SerializeField, Tooltip("Количество восстанавливаемого здоровья")]
		public float HealAmount { get; private set; } = 20f;

		[field: SerializeField, Tooltip("Лечение в процентах от максимального здоровья")]
		public bool HealPercent { get; private set; }

		[field: SerializeField, Tooltip("Лечение с течением времени (HOT)")]
		public bool HealOverTime { get; private set; }

		[field: SerializeField, Tooltip("Длительность HOT-эффекта в секундах")]
		public float HealOverTimeDuration { get; private set; } = 3f;

		/// <summary>
		/// TargetRandomRelic and ReduceSelfCooldown are independent bools, so both can be true on
		/// the same asset.
		/// </summary>
		[Header("Cooldown Reduction")]
		[field: SerializeField, Tooltip("На сколько секунд уменьшить кулдаун")]
		public float CooldownReduction { get; private set; } = 2f;

		[field: SerializeField, Tooltip("Цель — случайная реликвия")]
		public bool TargetRandomRelic { get; private set; }

		[field: SerializeField, Tooltip("Уменьшать кулдаун самой себя")]
		public bool ReduceSelfCooldown { get; private set; }

		[Header("Orbital")]
		[field: SerializeField, Tooltip("Количество орбитальных объектов")]
		public int OrbitalCount { get; private set; } = 1;

		[field: SerializeField, Tooltip("Радиус орбиты вокруг персонажа")]
		public float OrbitalRadius { get; private set; } = 2f;

		/// <summary>
		/// At the default 180 degrees per second, an orbital completes a full circle in 2 seconds.
		/// That fits five circles into the default 10-second OrbitalLifetime.
		/// </summary>
		[field: SerializeField, Tooltip("Скорость вращения орбитальных объектов (градусы/сек)")]
		public float OrbitalRotationSpeed { get; private set; } = 180f;

		[field: SerializeField, Tooltip("Урон от каждого орбитального объекта")]
		public float OrbitalDamage { get; private set; } = 10f;

		[field: SerializeField, Tooltip("Время жизни орбитальных объектов в секундах")]
		public float OrbitalLifetime { get; private set; } = 10f;

		[Header("Gather")]
		[field: SerializeField, Tooltip("Множитель скорости добычи ресурсов")]
		public float GatherSpeedMultiplier { get; private set; } = 1.5f;
	}
}
