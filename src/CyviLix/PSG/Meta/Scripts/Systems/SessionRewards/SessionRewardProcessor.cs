/*
 * Turns a finished run into meta progress. The constructor subscribes to RunCompletedEvent, and
 * each event's reward data goes to ApplyRewards. ApplyRewards adds the earned gold to GoldStorage
 * and converts the run stats into experience for PlayerLevelProgress. Dispose ends the
 * subscription, so no rewards are applied after it.
 */
using System;
using MessagePipe;
using R3;
using CyviLix.PSG.Runtime.Core.DTO;
using CyviLix.PSG.Runtime.Meta.Systems.Gold;
using CyviLix.PSG.Runtime.Meta.Systems.LevelSystem;
using CyviLix.PSG.Runtime.Meta.SessionRewards.DTO;

namespace CyviLix.PSG.Meta.Scripts.Systems.SessionRewards
{
  public sealed class SessionRewardProcessor : IDisposable
  {
    private readonly PlayerLevelProgress _levelProgress;
    private readonly GoldStorage _goldStorage;
    private readonly ISubscriber<RunCompletedEvent> _runCompletedSubscriber;

    private readonly CompositeDisposable _disposables = new();
    
    public SessionRewardProcessor(PlayerLevelProgress levelProgress, GoldStorage goldStorage, ISubscriber<RunCompletedEvent> runCompletedSubscriber)
    {
      _levelProgress = levelProgress;
      _goldStorage = goldStorage;
      _runCompletedSubscriber = runCompletedSubscriber;

      _runCompletedSubscriber.Subscribe(OnRunCompleted).AddTo(_disposables);
    }

    private void OnRunCompleted(RunCompletedEvent evt)
    {
      ApplyRewards(evt.RewardData);
    }

    /// <summary>
    /// This is public, so rewards can also be applied without an event. A non-positive goldEarned
    /// or a zero experience total is ignored by the receiving storage.
    /// </summary>
    public void ApplyRewards(SessionRewardData rewardData)
    {
      _goldStorage.AddGold(rewardData.goldEarned);

      int expFromSession = CalculateMetaExp(rewardData);
      _levelProgress.AddExp(expFromSession);
    }

    /// <summary>
    /// For example, 12 kills, 37 resources (37 × 0.2 = 7.4, truncated to 7), a boss kill (50) and
    /// run level 3 (30) give 12 + 7 + 50 + 30 = 99.
    /// </summary>
    private int CalculateMetaExp(SessionRewardData data)
    {
      return 0 +
             data.enemiesKilled +
             (int)(data.resourcesGathered * 0.2f) +
             (data.bossDefeated ? 50 : 0) +
             data.runLevel * 10;
    }

    public void Dispose()
    {
      _disposables.Dispose();
    }
  }
}
