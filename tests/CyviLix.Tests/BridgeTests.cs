/*
 * Checks that the stats runtime exposed by CharacterBridge drives the player's MultiHealth. Taking
 * 30 damage leaves the health segment at 70 of 100, and a +50 MaxHealth modifier raises the
 * segment's maximum to 150.
 */
using CyviLix.PSG.Runtime.Health.Components;
using CyviLix.PSG.Runtime.Stats.Components;
using CyviLix.PSG.Runtime.Stats.Modifiers;
using StatType = CyviLix.PSG.Runtime.Relics.Configs.StatModifierData.StatType;
using Xunit;

namespace CyviLix.Tests
{
    public class BridgeTests : World
    {
        [Fact]
        public void StatsDamageReachesTheHealthSegment()
        {
            GameWorld.Start();
            Run(1f);
            var player = GameWorld.Player;

            var stats = player.GetComponent<CharacterBridge>().CharacterStatsRuntime;
            stats.ApplyDamage(30f);

            var health = player.GetComponent<MultiHealth>();
            Assert.Equal(70f, health.GetSegmentCurrentHealth("health"));

            stats.BuffService.AddModifier(StatModifier.Additive("vigor", StatType.MaxHealth, 50f));
            Assert.Equal(150f, health.GetSegmentMaxHealth("health"));
        }
    }
}
