// Stand-in for the TopDownEngine asset's MoreMountains.TopDownEngine (not served by any registry):
// characters and abilities, weapons, Health, the timed spawner, LevelManager, GUIManager, pickables, events.
using System;
using System.Collections;
using System.Collections.Generic;
using MoreMountains.Feedbacks;
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.TopDownEngine
{
    public class Character : MonoBehaviour
    {
        public enum CharacterTypes { Player, AI }

        public CharacterTypes CharacterType = CharacterTypes.AI;
        public string PlayerID = "";

        protected virtual void Update()
        {
            // Only ProcessAbility runs for each ability here; TopDownEngine's Character also runs
            // each ability's early and late processing passes in its frame update.
            foreach (var ability in GetComponents<CharacterAbility>())
                if (ability.enabled && ability.AbilityInitialized)
                    ability.ProcessAbility();
        }
    }

    public class CharacterAbility : MonoBehaviour
    {
        protected Character _character;

        public bool AbilityInitialized { get; protected set; }

        protected virtual void Start() => Initialization();

        protected virtual void Initialization()
        {
            _character = GetComponentInParent<Character>();
            AbilityInitialized = true;
        }

        public virtual void ProcessAbility() { }
    }

    public class Weapon : MonoBehaviour
    {
        public string WeaponID;
    }

    public class CharacterHandleWeapon : CharacterAbility
    {
        public Weapon CurrentWeapon { get; protected set; }

        /// <summary>Destroys the held weapon and equips an instance of the one given (none for null).</summary>
        public virtual void ChangeWeapon(Weapon newWeapon, string weaponID, bool combo = false)
        {
            // The combo flag is ignored, so the held weapon is destroyed either way;
            // TopDownEngine's version keeps the current weapon when combo is true.
            if (CurrentWeapon != null)
                Destroy(CurrentWeapon.gameObject);
            CurrentWeapon = null;
            if (newWeapon == null)
                return;
            CurrentWeapon = Instantiate(newWeapon);
            CurrentWeapon.transform.SetParent(transform);
            CurrentWeapon.WeaponID = weaponID;
        }
    }

    [Serializable]
    public class TypedDamage { }

    public struct MMDamageTakenEvent
    {
        public Health AffectedHealth;
        public GameObject Instigator;
        public float CurrentHealth, DamageCaused, PreviousHealth;
        public List<TypedDamage> TypedDamages;

        public static void Trigger(Health affectedHealth, GameObject instigator, float currentHealth, float damageCaused,
            float previousHealth, List<TypedDamage> typedDamages) =>
            MMEventManager.TriggerEvent(new MMDamageTakenEvent
            {
                AffectedHealth = affectedHealth, Instigator = instigator, CurrentHealth = currentHealth,
                DamageCaused = damageCaused, PreviousHealth = previousHealth, TypedDamages = typedDamages
            });
    }

    public enum TopDownEngineEventTypes { SpawnComplete }

    public struct TopDownEngineEvent
    {
        public TopDownEngineEventTypes EventType;
        public Character OriginCharacter;

        public static void Trigger(TopDownEngineEventTypes eventType, Character originCharacter) =>
            MMEventManager.TriggerEvent(new TopDownEngineEvent { EventType = eventType, OriginCharacter = originCharacter });
    }

    public class Health : MonoBehaviour
    {
        public float CurrentHealth;
        public float InitialHealth = 10f;
        public float MaximumHealth = 10f;
        public bool Invulnerable;
        public Health MasterHealth;
        public Animator TargetAnimator;
        public bool FeedbackIsProportionalToDamage;
        public MMFeedbacks DamageMMFeedbacks;

        public delegate void OnHitDelegate();
        public delegate void OnDeathDelegate();
        public OnHitDelegate OnHit;
        public OnDeathDelegate OnDeath;

        public float LastDamage { get; set; }
        public Vector3 LastDamageDirection { get; set; }

        protected bool _initialized;
        protected Character _character;
        protected MMHealthBar _healthBar;

        protected virtual void Awake() => Initialization();

        public virtual void Initialization()
        {
            _character = GetComponentInParent<Character>();
            _healthBar = GetComponent<MMHealthBar>();
            InitializeCurrentHealth();
            _initialized = true;
        }

        public virtual void InitializeCurrentHealth() => SetHealth(InitialHealth);

        public virtual void SetHealth(float newValue)
        {
            CurrentHealth = newValue;
            UpdateHealthBar(false);
        }

        public virtual void ResetHealthToMaxHealth() => SetHealth(MaximumHealth);

        public virtual bool CanTakeDamageThisFrame() => !Invulnerable && gameObject.activeInHierarchy;

        /// <summary>The stand-in has no damage resistances, so the damage passes unchanged.</summary>
        public virtual float ComputeDamageOutput(float damage, List<TypedDamage> typedDamages = null, bool damageApplied = false) => damage;

        public virtual void Damage(float damage, GameObject instigator, float flickerDuration, float invincibilityDuration,
            Vector3 damageDirection, List<TypedDamage> typedDamages = null)
        {
            if (!CanTakeDamageThisFrame())
                return;
            damage = ComputeDamageOutput(damage, typedDamages, true);
            var previousHealth = CurrentHealth;
            SetHealth(CurrentHealth - damage);
            LastDamage = damage;
            LastDamageDirection = damageDirection;
            // The hit only changes health and raises OnHit and the event. flickerDuration is
            // ignored and DamageMMFeedbacks is never played, where TopDownEngine's Health flickers
            // the model and plays those feedbacks, scaled by the damage when
            // FeedbackIsProportionalToDamage is set.
            OnHit?.Invoke();
            MMDamageTakenEvent.Trigger(this, instigator, CurrentHealth, damage, previousHealth, typedDamages);
            if (invincibilityDuration > 0)
            {
                DamageDisabled();
                StartCoroutine(DamageEnabled(invincibilityDuration));
            }
            if (CurrentHealth <= 0)
                Kill();
        }

        public virtual void ReceiveHealth(float health, GameObject instigator) =>
            SetHealth(Mathf.Min(CurrentHealth + health, MaximumHealth));

        public virtual void Kill()
        {
            CurrentHealth = 0;
            OnDeath?.Invoke();
            gameObject.SetActive(false);
        }

        public virtual void Revive()
        {
            if (!_initialized)
                Initialization();
            Invulnerable = false;
            InitializeCurrentHealth();
        }

        public virtual void DamageDisabled() => Invulnerable = true;

        public virtual IEnumerator DamageEnabled(float delay)
        {
            yield return new WaitForSeconds(delay);
            Invulnerable = false;
        }

        public virtual void UpdateHealthBar(bool show)
        {
            UpdateHealthAnimationParameters();
            if (_healthBar != null)
                _healthBar.UpdateBar(CurrentHealth, 0f, MaximumHealth, show);
            if (_character != null && _character.CharacterType == Character.CharacterTypes.Player && GUIManager.HasInstance)
                GUIManager.Instance.UpdateHealthBar(CurrentHealth, 0f, MaximumHealth, _character.PlayerID);
        }

        /// <summary>Animator parameters and typed-damage effects are not part of the stand-in.</summary>
        public virtual void UpdateHealthAnimationParameters() { }
        public virtual void ComputeCharacterConditionStateChanges(List<TypedDamage> typedDamages) { }
        public virtual void ComputeCharacterMovementMultipliers(List<TypedDamage> typedDamages) { }
    }

    /// <summary>Spawns from the MMObjectPooler on its object once its random interval has passed.</summary>
    public class TimedSpawner : MonoBehaviour
    {
        public bool CanSpawn = true;
        public float MinFrequency = 1f;
        public float MaxFrequency = 1f;

        protected float _lastSpawnTimestamp;
        protected float _nextFrequency;

        public MMObjectPooler ObjectPooler { get; set; }

        protected virtual void Start()
        {
            ObjectPooler = GetComponent<MMObjectPooler>();
            DetermineNextFrequency();
        }

        protected virtual void Update()
        {
            if (CanSpawn && Time.time - _lastSpawnTimestamp >= _nextFrequency)
                Spawn();
        }

        protected virtual void Spawn()
        {
            var next = ObjectPooler.GetPooledGameObject();
            if (next == null)
                return;
            next.transform.position = transform.position;
            next.SetActive(true);
            _lastSpawnTimestamp = Time.time;
            DetermineNextFrequency();
        }

        protected virtual void DetermineNextFrequency() => _nextFrequency = UnityEngine.Random.Range(MinFrequency, MaxFrequency);

        public virtual void TurnSpawnOn() => CanSpawn = true;
        public virtual void TurnSpawnOff() => CanSpawn = false;
    }

    public class LevelManager : MonoBehaviour
    {
        public Character[] PlayerPrefabs;

        public List<Character> Players { get; } = new();

        /// <summary>Spawns each player prefab at this object and announces it with SpawnComplete.</summary>
        public virtual void InitializeTDELevel()
        {
            foreach (var prefab in PlayerPrefabs)
            {
                var player = Instantiate(prefab);
                player.transform.position = transform.position;
                Players.Add(player);
                TopDownEngineEvent.Trigger(TopDownEngineEventTypes.SpawnComplete, player);
            }
        }

        /// <summary>
        /// The scene load starts at once here, with no fade, loading screen or level-end event,
        /// which TopDownEngine's LevelManager goes through first.
        /// </summary>
        public virtual void GotoLevel(string levelName) => UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(levelName);
    }

    public class GUIManager : MMSingleton<GUIManager>
    {
        public MMProgressBar[] HealthBars;

        public virtual void UpdateHealthBar(float currentHealth, float minHealth, float maxHealth, string playerID)
        {
            foreach (var bar in HealthBars ?? Array.Empty<MMProgressBar>())
                if (bar != null && bar.PlayerID == playerID)
                    bar.UpdateBar(currentHealth, minHealth, maxHealth);
        }
    }

    public class PickableItem : MonoBehaviour
    {
        /// <summary>Gives the item to the picker, then disables it.</summary>
        public virtual void PickItem(GameObject picker)
        {
            // No pickability check comes first, so every call picks the item and deactivates it;
            // TopDownEngine's PickableItem first checks CheckIfPickable and plays its pick
            // effects.
            Pick(picker);
            gameObject.SetActive(false);
        }

        protected virtual void Pick(GameObject picker) { }
    }
}
