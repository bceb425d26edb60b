/*
 * Checks meta progression: a published RunCompletedEvent credits GoldStorage and
 * PlayerLevelProgress, GoldStorage refuses to overspend, and AddExp can cross several levels at
 * once. Each test boots the game and resolves these services from the root container.
 */
using CyviLix.PSG.Runtime.Core.DTO;
using CyviLix.PSG.Runtime.Meta.SessionRewards.DTO;
using CyviLix.PSG.Runtime.Meta.Systems.Gold;
using CyviLix.PSG.Runtime.Meta.Systems.LevelSystem;
using MessagePipe;
using VContainer;
using Xunit;

namespace CyviLix.Tests
{
    public class MetaRewardTests : World
    {
        [Fact]
        public void CompletedRunAddsGoldAndMetaExpWithLevelUps()
        {
            var root = Boot();
            var reward = new SessionRewardData
            {
                goldEarned = 30, enemiesKilled = 12, resourcesGathered = 37, bossDefeated = true, runLevel = 3
            };

            root.Resolve<IPublisher<RunCompletedEvent>>().Publish(new RunCompletedEvent(reward));

            // 12 + 7 + 50 + 30 = 99 exp: 20, 30 and 40 raise level 1 to 4, 9 left.
            var level = root.Resolve<PlayerLevelProgress>();
            // The balance of 30 is exactly goldEarned.
            Assert.Equal(30, root.Resolve<GoldStorage>().Gold.Value);
            Assert.Equal(4, level.CurrentLevel.Value);
            Assert.Equal(9, level.CurrentExp.Value);
        }

        [Fact]
        public void SpendingMoreGoldThanHeldFailsAndKeepsTheBalance()
        {
            var gold = Boot().Resolve<GoldStorage>();
            gold.AddGold(10);

            // Asking for 11 while holding 10 returns false and leaves the balance as it was;
            // spending exactly everything is allowed.
            Assert.False(gold.SpendGold(11));
            Assert.Equal(10, gold.Gold.Value);
            Assert.True(gold.SpendGold(10));
            Assert.Equal(0, gold.Gold.Value);
        }

        [Fact]
        public void OneGainRaisesSeveralLevelsAndNonPositiveGainsAreIgnored()
        {
            var level = Boot().Resolve<PlayerLevelProgress>();

            // The 50 points pay 20 for level 2 and 30 for level 3, leaving exactly 0.
            level.AddExp(50);
            Assert.Equal(3, level.CurrentLevel.Value);
            Assert.Equal(0, level.CurrentExp.Value);

            // Negative and zero gains change neither the level nor the exp.
            level.AddExp(-5);
            level.AddExp(0);
            Assert.Equal(3, level.CurrentLevel.Value);
            Assert.Equal(0, level.CurrentExp.Value);
        }
    }
}
