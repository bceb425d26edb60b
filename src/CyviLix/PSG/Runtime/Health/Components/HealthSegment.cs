/*
 * Holds one health pool with its own Id, a Sort value, current, maximum and initial amounts, and
 * damage and death feedbacks. Initialize seeds the amounts once. Damage and SetHealth change
 * CurrentHealth without letting it drop below zero. UpdateHealthBar sends the current values to a
 * GUI manager.
 */
using MoreMountains.Feedbacks;
using MoreMountains.Tools;
using MoreMountains.TopDownEngine;
using CyviLix.PSG.Runtime.UI;
using UnityEngine;

namespace CyviLix.PSG.Runtime.Health.Components
{
	// Просто состояние
	[System.Serializable]
	public class HealthSegment
	{
		[field: SerializeField]
		public string Id { get; protected set; } = "health";
		[field: SerializeField]
		public int Sort { get; protected set; } = 1;
		[field: SerializeField]
		public bool IsResetHealthToMaxHealth { get; protected set; } = true;

		[field:SerializeField]
		public float MaxHealth { get; set; } = 10f;
		[field: SerializeField]
		public float CurrentHealth { get; protected set; } = 10f;
		[field: SerializeField]
		public float InitialHealth { get; set; } = 10f;

		[MMInspectorGroup("Feedbacks", true, 1, false)]

		[field: SerializeField]
		public bool FeedbackIsProportionalToDamage { get; protected set; } = false;
		[field: SerializeField]
		public MMFeedbacks DamageMMFeedbacks { get; protected set; }
		[field: SerializeField]
		public MMFeedbacks DeathMMFeedbacks { get; protected set; }
		
		/// <summary>
		/// Set by the first Initialize call. After that, Initialize returns at once and later
		/// callers cannot overwrite the amounts.
		/// </summary>
		private bool _isInitialized;

		public void Initialize(float currentHealth, float maxHealth, float initialHealth)
		{
			if (_isInitialized)
				return;
			
			CurrentHealth = currentHealth;
			MaxHealth        = maxHealth;
			InitialHealth    = initialHealth;
			_isInitialized   = true;
		}

		/// <summary>
		/// The result is floored at zero. For example, with CurrentHealth 10, Damage(4) leaves 6
		/// and Damage(15) leaves 0.
		/// </summary>
		public void Damage(float damage)
		{
			CurrentHealth -= damage;
			if (CurrentHealth < 0f)
				CurrentHealth = 0;
		}

		/// <summary>
		/// CustomGUIManager is tried first and also receives the segment Id. GUIManager is used
		/// only when no custom manager exists, and it gets just the player id. The minimum passed
		/// is always 0. With neither manager present, nothing is updated.
		/// </summary>
		public void UpdateHealthBar(string playerID)
		{
			if (CustomGUIManager.HasInstance)
				CustomGUIManager.Instance.UpdateHealthBar(CurrentHealth, 0f, MaxHealth, playerID, Id);
			else if (GUIManager.HasInstance)
				GUIManager.Instance.UpdateHealthBar(CurrentHealth, 0f, MaxHealth, playerID); 
		}

		/// <summary>
		/// Clamps into the range from 0 to MaxHealth. With MaxHealth 10, SetHealth(14) stores 10
		/// and SetHealth(-3) stores 0.
		/// </summary>
		public void SetHealth(float newHealth)
		{
			CurrentHealth = newHealth;

			if (CurrentHealth < 0f)
				CurrentHealth = 0f;

			if (CurrentHealth > MaxHealth)
				CurrentHealth = MaxHealth;
		}
	}
}
