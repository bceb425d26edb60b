using CyviLix.PSG.Runtime.Health.Components;
using CyviLix.PSG.Runtime.Stats.Components;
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

            player.GetComponent<CharacterBridge>().CharacterStatsRuntime.ApplyDamage(30f);

            Assert.Equal(70f, player.GetComponent<MultiHealth>().GetSegmentCurrentHealth("health"));
        }
    }
}
