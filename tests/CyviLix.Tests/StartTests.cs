/*
 * Checks that starting from the bootstrap object alone reaches the Meta scene within one second,
 * with the player's stats at 100 max health, its health segment full at 100 and its own spawner
 * off.
 */
using System.Linq;
using CyviLix.PSG.Runtime.Health.Components;
using CyviLix.PSG.Runtime.Spawners;
using CyviLix.PSG.Runtime.Stats.Components;
using MoreMountains.TopDownEngine;
using Xunit;

namespace CyviLix.Tests
{
    public class StartTests : World
    {
        [Fact]
        public void BootstrapObjectAloneReachesMetaWithThePlayerSetUp()
        {
            GameWorld.Start();
            Run(1f);

            Assert.Equal("Meta", GameWorld.Scene);
            var player = GameWorld.Player;
            Assert.Equal(100f, player.GetComponent<CharacterBridge>().CharacterStatsRuntime.MaxHealth);
            Assert.Equal(100f, player.GetComponent<MultiHealth>().GetSegmentCurrentHealth("health"));
            Assert.False(player.GetComponentsInChildren<TimedSpawner>().Single().CanSpawn);
        }
    }
}
