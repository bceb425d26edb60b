/*
 * Holds one character's base stats, copied from its config, along with a current health value.
 * Every effective stat is recomputed on each read by passing its base value through the
 * character's BuffService. Health changes raise OnHealthChanged, and reaching zero raises OnDeath.
 * Any change to the modifiers is relayed as OnStatsChanged. Dispose tears down the buff service
 * and drops all subscribers.
 */
using System;
using _Project.Develop.Configs.Characters;
using CyviLix.PSG.Runtime.Stats.Modifiers;

namespace CyviLix.PSG.Runtime.Stats
{
    public class CharacterStatsRuntime
    {
        private float _currentHealth;

        public float BaseHealth { get; private set; }
        public float BaseDamage { get; private set; }
        public float BaseCritChance { get; private set; }
        public float BaseCritDamage { get; private set; }
        public float BaseAttackSpeed { get; private set; }
        public float BaseMoveSpeed { get; private set; }

        public float CurrentHealth
        {
            get => _currentHealth;
            set
            {
                // The check compares against the raw incoming value, not the clamped one. At full
                // health of 100, healing 10 passes the check, clamps back to 100, and still raises
                // OnHealthChanged.
                if (Math.Abs(_currentHealth - value) < 0.001f)
                    return;

                _currentHealth = Math.Clamp(value, 0f, MaxHealth);
                OnHealthChanged?.Invoke(_currentHealth);

                // OnDeath is raised on every set that ends at zero and passes the change check. At
                // 0 health, taking 5 damage gives |0 − (−5)| = 5, which clamps to 0 and raises
                // both events again.
                if (_currentHealth <= 0f)
                    OnDeath?.Invoke();
            }
        }

        /// <summary>
        /// These values are not cached. Lowering MaxHealth through modifiers does not re-clamp
        /// _currentHealth until the next time it is set.
        /// </summary>
        public float MaxHealth => BuffService.GetModifiedValue(BaseHealth,
            Relics.Configs.StatModifierData.StatType.MaxHealth);

        public float Damage => BuffService.GetModifiedValue(BaseDamage,
            Relics.Configs.StatModifierData.StatType.Damage);

        public float CritChance => BuffService.GetModifiedValue(BaseCritChance,
            Relics.Configs.StatModifierData.StatType.CritChance);

        public float CritDamage => BuffService.GetModifiedValue(BaseCritDamage,
            Relics.Configs.StatModifierData.StatType.CritDamage);

        public float AttackSpeed => BuffService.GetModifiedValue(BaseAttackSpeed,
            Relics.Configs.StatModifierData.StatType.AttackSpeed);

        public float MoveSpeed => BuffService.GetModifiedValue(BaseMoveSpeed,
            Relics.Configs.StatModifierData.StatType.MoveSpeed);

        public BuffService BuffService { get; private set; }

        public event Action<float> OnHealthChanged;
        public event Action OnDeath;
        public event Action OnStatsChanged;

        public CharacterStatsRuntime(CharacterConfig config)
        {
            BaseHealth = config.BaseHealth;
            BaseDamage = config.BaseDamage;
            BaseCritChance = config.BaseCritChance;
            BaseCritDamage = config.BaseCritDamage;
            BaseAttackSpeed = config.BaseAttackSpeed;
            BaseMoveSpeed = config.BaseMoveSpeed;

            // BuffService must exist before CurrentHealth is set, because the setter reads
            // MaxHealth through it.
            BuffService = new BuffService();

            // At this point no subscribers exist yet, so the events raised here reach nobody.
            CurrentHealth = BaseHealth;

            BuffService.OnModifiersChanged += () => { OnStatsChanged?.Invoke(); };
        }

        public void ApplyDamage(float rawDamage)
        {
            // Negative damage counts as zero, so ApplyDamage can never raise health.
            var finalDamage = Math.Max(0f, rawDamage);
            CurrentHealth -= finalDamage;
        }

        public void Heal(float amount)
        {
            // Amount is not checked, so a negative value lowers health through the same setter.
            CurrentHealth += amount;
        }

        public void Dispose()
        {
            BuffService?.Dispose();
            OnHealthChanged = null;
            OnDeath = null;
            OnStatsChanged = null;
        }
    }
}
