/*
 * Defines the enums that describe relic configuration: the minimum rarity a slot accepts, which
 * event triggers a reaction, where that reaction lands and what it does, plus a relic's own
 * action, range category and target choice. Each member carries a Unity Tooltip attribute holding
 * its description. The enums store no numbers of their own, so values such as range multipliers
 * exist only in tooltip text and in whatever code reads these enums. Members take implicit values
 * from 0 in declaration order, so the first member is what any unassigned field holds.
 */
using UnityEngine;

namespace CyviLix.PSG.Runtime.Relics.Configs
{
    /// <summary>
    /// Минимальная редкость для доступа к слоту
    /// </summary>
    public enum MinRelicRarity
    {
        /// <summary>
        /// Members are ranked lowest to highest, so Common is 0 and Legendary is 4, and an ordered
        /// check such as rarity &gt;= Rare holds for Rare, Epic and Legendary.
        /// </summary>
        [Tooltip("Обычная реликвия")] Common,
        [Tooltip("Необычная реликвия")] Uncommon,
        [Tooltip("Редкая реликвия")] Rare,
        [Tooltip("Эпическая реликвия")] Epic,
        [Tooltip("Легендарная реликвия")] Legendary,
    }

    /// <summary>
    /// Тип действия реакции
    /// </summary>
    public enum ReactionActionType
    {
        /// <summary>
        /// None is member 0, so an unset ReactionActionType field reads as None.
        /// </summary>
        [Tooltip("Нет действия")]
        None,
        [Tooltip("Уменьшить кулдаун цели на CooldownReduction секунд")]
        ReduceCooldown,
        [Tooltip("Уменьшить кулдаун цели на процент от текущего")]
        ReduceCooldownPercent,
        [Tooltip("Наложить временный бафф на цель")]
        ApplyBuff,
        [Tooltip("Наложить щит на цель")]
        ApplyShield,
        [Tooltip("Исцелить цель")]
        Heal,
        [Tooltip("Ускорить скорость атаки цели")]
        IncreaseAttackSpeed,
        [Tooltip("Восстановить здоровье цели")]
        RestoreHealth,
        [Tooltip("Мгновенно повторить действие реликвии")]
        InstantRepeat
    }

    /// <summary>
    /// Тип события, которое может вызвать реакцию
    /// </summary>
    public enum ReactionEventType
    {
        /// <summary>
        /// Unity stores serialized enums as their integer values, so inserting or reordering
        /// members here changes what existing saved data refers to.
        /// </summary>
        [Tooltip("При попадании атакой")]
        OnAttackHit,
        [Tooltip("При нанесении урона")]
        OnDamageDealt,
        [Tooltip("При получении урона")]
        OnDamageTaken,
        [Tooltip("При убийстве врага")]
        OnKill,
        [Tooltip("При критическом ударе")]
        OnCrit,
        [Tooltip("При наложении щита")]
        OnShieldApplied,
        [Tooltip("При наложении баффа")]
        OnBuffApplied,
        [Tooltip("При лечении")]
        OnHeal,
        [Tooltip("При завершении добычи ресурса")]
        OnGatherComplete,
        [Tooltip("При срабатывании другой реликвии")]
        OnRelicTriggered,
        [Tooltip("При появлении орбитального объекта")]
        OnOrbitalSpawned,
        [Tooltip("При изменении здоровья")]
        OnHealthChanged,
        [Tooltip("При изменении скорости движения")]
        OnMovementSpeedChanged
    }

    /// <summary>
    /// Тип цели, на которую применяется реакция
    /// </summary>
    public enum ReactionTargetType
    {
        /// <summary>
        /// Self is the zero value and therefore the default for an unassigned target field.
        /// </summary>
        [Tooltip("Только сама реликвия")]
        Self,
        [Tooltip("Один конкретный сосед (задаётся SlotOffset)")]
        Neighbor,
        [Tooltip("Все соседи слева или справа (-99 или 99 в SlotOffset)")]
        AllNeighbors,
        [Tooltip("Все соседи (и слева, и справа)")]
        All,
        [Tooltip("Конкретные слоты (задаются в CustomSlotIndices)")]
        CustomSlots,
        [Tooltip("Случайный союзник")]
        RandomAlly,
        [Tooltip("Все союзники")]
        AllAllies
    }

    /// <summary>
    /// Тип действия реликвии
    /// </summary>
    public enum RelicActionType
    {
        /// <summary>
        /// None is 0, so default(RelicActionType) is None.
        /// </summary>
        [Tooltip("Без действия")]
        None,
        [Tooltip("Выстрелить снарядом, наносящим урон")]
        SpawnProjectile,
        [Tooltip("Применить временный бафф к статам")]
        ApplyBuff,
        [Tooltip("Наложить щит, поглощающий урон")]
        ApplyShield,
        [Tooltip("Восстановить здоровье")]
        Heal,
        [Tooltip("Уменьшить кулдаун другой реликвии")]
        ReduceCooldown,
        [Tooltip("Создать вращающийся орбитальный объект")]
        CreateOrbital,
        [Tooltip("Нанести мгновенный урон (без снаряда)")]
        InstantDamage,
        [Tooltip("Изменить статы (временный бафф/дебафф)")]
        ModifyStats,
        [Tooltip("Увеличить скорость добычи ресурсов")]
        IncreaseGatherSpeed
    }

    /// <summary>
    /// Тип дальности срабатывания
    /// </summary>
    public enum RelicRangeType
    {
        /// <summary>
        /// Only Custom refers to a separate RangeMultiplier setting, and the fixed factors of the
        /// other categories are not enforced by the enum itself.
        /// </summary>
        [Tooltip("Применяется только на себя, радиус не учитывается")]
        Self,
        [Tooltip("Равен текущей дальности атаки персонажа (множитель 1.0)")]
        AttackRange,
        [Tooltip("Увеличенный радиус (множитель 1.5)")]
        Extended,
        [Tooltip("Уменьшенный радиус (множитель 0.5)")]
        Close,
        [Tooltip("Свой множитель (задаётся в RangeMultiplier)")]
        Custom
    }

    /// <summary>
    /// Тип цели реликвии
    /// </summary>
    public enum TriggerTargetType
    {
        /// <summary>
        /// NearestEnemy is 0, so it is the target of any unset TriggerTargetType field.
        /// </summary>
        [Tooltip("Ближайший враг")]
        NearestEnemy,
        [Tooltip("Враг с наименьшим здоровьем")]
        LowestHealthEnemy,
        [Tooltip("Случайный враг в радиусе")]
        RandomEnemy,
        [Tooltip("Все враги в радиусе")]
        AllEnemiesInRange,
        [Tooltip("На себя")]
        Self,
        [Tooltip("На союзника")]
        Ally
    }
}
