/*
 * Holds the player's gold balance as a reactive property, so every change reaches subscribers.
 */
using R3;

namespace CyviLix.PSG.Runtime.Meta.Systems.Gold
{
	public sealed class GoldStorage
	{
		public ReactiveProperty<int> Gold { get; } = new(0);

		public void AddGold(int amount)
		{
			if (amount <= 0) 
				return;
      
			Gold.Value += amount;
		}

		/// <summary>
		/// A zero or negative amount succeeds without spending anything. A shortfall returns false
		/// and leaves the balance as it was.
		/// </summary>
		public bool SpendGold(int amount)
		{
			if (amount <= 0) 
				return true;
      
			if (Gold.Value < amount) 
				return false;
      
			Gold.Value -= amount;
			return true;
		}

		public void Reset()
		{
			Gold.Value = 0;
		}
	}
}
