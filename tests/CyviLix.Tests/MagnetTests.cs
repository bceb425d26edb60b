/*
 * Checks that the player pulls a Magnetizable item on the item layer toward itself while the item
 * is in range, and lets it go when it is far away.
 */
using CyviLix.PSG.Runtime.Items;
using UnityEngine;
using Xunit;

namespace CyviLix.Tests
{
    public class MagnetTests : World
    {
        [Fact]
        public void PlayerPullsAnItemInRangeFromPullSpeedAndLetsGoOutOfRange()
        {
            GameWorld.Start();
            Run(1f);
            var item = new GameObject("Coin") { layer = GameWorld.ItemLayer };
            item.AddComponent<SphereCollider>();
            var magnetizable = item.AddComponent<Magnetizable>();
            item.transform.position = new Vector3(3f, 0f, 0f);

            EngineHost.Step(0.1f);
            EngineHost.Step(Time.fixedDeltaTime);
            // The expected value counts only this one fixed step, so the 0.1 s step before it must
            // have left x at 3.
            var firstStep = (magnetizable.PullSpeed + magnetizable.Acceleration * Time.fixedDeltaTime) * Time.fixedDeltaTime;
            Assert.Equal(3f - firstStep, item.transform.position.x, 3);

            // At x = 50 the item is out of range, so after one frame it stays put.
            item.transform.position = new Vector3(50f, 0f, 0f);
            EngineHost.Step(0.1f);
            var released = item.transform.position;
            Run(0.5f);
            Assert.Equal(released.x, item.transform.position.x);
        }
    }
}
