/*
 * Tracks the meta level and the leftover experience toward the next one. A level L needs 20 + (L −
 * 1) × 10 experience.
 */
using R3;

namespace CyviLix.PSG.Runtime.Meta.Systems.LevelSystem
{
  public class PlayerLevelProgress
  {
    public ReactiveProperty<int> CurrentLevel = new(1);
    public ReactiveProperty<int> CurrentExp = new(0);
    public ReadOnlyReactiveProperty<int> ExpToNextLevel { get; }

    public PlayerLevelProgress()
    {
      ExpToNextLevel = CurrentLevel.Select(level => 20 + (level - 1) * 10).ToReadOnlyReactiveProperty(0);
    }

    public void AddExp(int amount)
    {
      if (amount <= 0)
        return;
      
      CurrentExp.Value += amount;

      // The loop relies on ExpToNextLevel updating as soon as CurrentLevel changes. At level 1
      // with 0 exp, AddExp(55) gives 55 → 35 (level 2, needs 30) → 5 (level 3, needs 40), and the
      // loop stops there.
      while (CurrentExp.Value >= ExpToNextLevel.CurrentValue)
      {
        CurrentExp.Value -= ExpToNextLevel.CurrentValue;
        CurrentLevel.Value++;
      }
    }

    public void Reset()
    {
      CurrentLevel.Value = 1;
      CurrentExp.Value = 0;
    }
  }
}
