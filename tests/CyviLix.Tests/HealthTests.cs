/*
 * Tests MultiHealth, which keeps named segments, each with its own current and maximum value.
 * Damage drains segments by their order number, and the object is deactivated only when every
 * segment is empty. Heals go to one segment by id, and an unknown id falls back to the base Health
 * heal. Other tests cover invincibility timed by the stepped loop, redirection to a MasterHealth,
 * one-time segment setup and HealthPickable.
 */
using CyviLix.PSG.Runtime.Health.Components;
using CyviLix.PSG.Runtime.Pickables;
using MoreMountains.Tools;
using MoreMountains.TopDownEngine;
using UnityEngine;
using Xunit;
using PlainHealth = MoreMountains.TopDownEngine.Health;

namespace CyviLix.Tests
{
    public class HealthTests : World
    {
        /// <summary>
        /// The player starts with armor at 50 and health at 100, and later asserts rely on that.
        /// </summary>
        private static MultiHealth PlayerHealth()
        {
            GameWorld.Start();
            Run(1f);
            return GameWorld.Player.GetComponent<MultiHealth>();
        }

        private static void Hit(PlainHealth health, float damage, float invincibility = 0f) =>
            health.Damage(damage, null, 0f, invincibility, Vector3.zero);

        private static (float Armor, float Health) Segments(MultiHealth health) =>
            (health.GetSegmentCurrentHealth("armor"), health.GetSegmentCurrentHealth("health"));

        [Fact]
        public void DamageSpillsInSortOrderAndKillsOnlyWhenEverySegmentIsEmpty()
        {
            GameWorld.Start();
            Run(1f);
            // The array lists health first, yet armor (order 1) drains first, so the order comes
            // from the number and not from the array position.
            var health = CharacterTests.Spawn("Knight", Character.CharacterTypes.AI, p => GameWorld.Set(p.AddComponent<MultiHealth>(),
                ("healthSegments", new[] { GameWorld.Segment("health", 2, 100f), GameWorld.Segment("armor", 1, 50f) })))
                .GetComponent<MultiHealth>();

            // Armor absorbs 50 of the 70 points and the other 20 leave health at 80.
            Hit(health, 70f);
            Assert.Equal((0f, 80f), Segments(health));
            Assert.True(health.gameObject.activeSelf);

            // Health drops to 1 and the object stays active; the final point empties every segment
            // and deactivates it.
            Hit(health, 79f);
            Assert.True(health.gameObject.activeSelf);
            Hit(health, 1f);
            Assert.Equal((0f, 0f), Segments(health));
            Assert.False(health.gameObject.activeSelf);
        }

        [Fact]
        public void SegmentHealIsCappedAtItsMaxAndResetRefillsEverySegment()
        {
            var health = PlayerHealth();
            Hit(health, 90f);
            Assert.Equal((0f, 60f), Segments(health));

            // An 80 heal on empty armor with a maximum of 50 stops at 50, and health goes from 60
            // to 60 + 15 = 75.
            health.ReceiveHealth("armor", 80f, null);
            health.ReceiveHealth("health", 15f, null);
            Assert.Equal((50f, 75f), Segments(health));

            Hit(health, 70f);
            health.ResetHealthToMaxHealth();
            Assert.Equal((50f, 100f), Segments(health));
        }

        [Fact]
        public void InvincibilityBlocksHitsUntilItsTimeHasPassedOnTheLoop()
        {
            var health = PlayerHealth();
            // This hit takes armor to 40 and opens a 1 s window, so the hit right after it and the
            // one at 0.5 s are both ignored.
            Hit(health, 10f, invincibility: 1f);
            Hit(health, 10f);
            Run(0.5f);
            Hit(health, 10f);
            Assert.Equal((40f, 100f), Segments(health));

            // At 1.2 s the window has passed and the hit lands: 40 - 10 = 30.
            Run(0.7f);
            Hit(health, 10f);
            Assert.Equal((30f, 100f), Segments(health));
        }

        private class DamageTaken : MMEventListener<MMDamageTakenEvent>
        {
            public int Count;
            public void OnMMEvent(MMDamageTakenEvent taken) => Count++;
        }

        [Fact]
        public void WithAMasterHealthDamageGoesToTheMasterWhichDiesAtZero()
        {
            var health = PlayerHealth();
            var master = new GameObject("Master").AddComponent<PlainHealth>();
            master.MaximumHealth = master.CurrentHealth = 40f;
            // Once a master is set, damage and segment heals change the master's CurrentHealth,
            // and the segments stay untouched.
            health.MasterHealth = master;
            var taken = new DamageTaken();
            taken.MMEventStartListening();

            // The hit raises a single damage event and takes the master from 40 to 10.
            Hit(health, 30f);
            taken.MMEventStopListening();
            Assert.Equal(1, taken.Count);
            Assert.Equal(10f, master.CurrentHealth);
            Assert.Equal((50f, 100f), Segments(health));
            health.ReceiveHealth("health", 5f, null);
            Assert.Equal(15f, master.CurrentHealth);

            // The master reaches exactly 0, so its object is deactivated while the player stays
            // active.
            Hit(health, 15f);
            Assert.Equal(0f, master.CurrentHealth);
            Assert.False(master.gameObject.activeSelf);
            Assert.True(health.gameObject.activeSelf);
        }

        [Fact]
        public void UnknownHealIdFallsBackToTheBaseHealAndSegmentsInitializeOnlyOnce()
        {
            var health = PlayerHealth();
            health.MaximumHealth = 20f;
            health.SetHealth(4f);
            // The id matches no segment, so the plain value is healed: 4 + 10 = 14, within the 20
            // maximum.
            health.ReceiveHealth("shield", 10f, null);
            Assert.Equal(14f, health.CurrentHealth);
            Assert.Equal((50f, 100f), Segments(health));

            // The health call and the second armor call change nothing, while the first armor call
            // sets current 20 and maximum 30.
            health.InitializeHealthSegment("health", 5f, 5f, 5f);
            health.InitializeHealthSegment("armor", 20f, 30f, 30f);
            health.InitializeHealthSegment("armor", 1f, 1f, 1f);
            Assert.Equal((20f, 100f), Segments(health));
            Assert.Equal(30f, health.GetSegmentMaxHealth("armor"));
        }

        [Fact]
        public void HealthPickupHealsItsSegmentOrElseThePlainHealth()
        {
            var health = PlayerHealth();
            Hit(health, 80f);
            // Sets the pickup's private segment id and heal amount by field name.
            HealthPickable Pickup(string id, float amount) =>
                GameWorld.Set(new GameObject("Pickup").AddComponent<HealthPickable>(), ("_healthId", id), ("_receiveHealth", amount));

            // After 80 damage (armor 0, health 70), the armor pickup heals armor only.
            Pickup("armor", 20f).PickItem(health.gameObject);
            Assert.Equal((20f, 70f), Segments(health));

            var grunt = CharacterTests.Spawn("Grunt", Character.CharacterTypes.AI,
                p => GameWorld.Set(p.AddComponent<PlainHealth>(), ("InitialHealth", 5f), ("MaximumHealth", 20f)));
            // The grunt has no MultiHealth, so the same armor pickup heals its plain Health: 5 +
            // 10 = 15.
            Pickup("armor", 10f).PickItem(grunt.gameObject);
            Assert.Equal(15f, grunt.GetComponent<PlainHealth>().CurrentHealth);
        }
    }
}
