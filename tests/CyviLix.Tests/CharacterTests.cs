/*
 * Drives characters through the game world: starting in the first scene, spawning prefab-built
 * characters, crossing the portal to Core, and changing stats through buffs, damage and healing.
 * Spawn imitates a spawner by instantiating a prefab and raising SpawnComplete for the clone.
 * Every test starts the world and runs the loop one second before reading the player. Run is also
 * the clock that expires timed buffs. The buff numbers imply a player base damage of 10 and a base
 * move speed of 5.
 */
using System;
using System.Linq;
using _Project.Develop.Configs.Characters;
using CyviLix.PSG.Runtime.Health.Components;
using CyviLix.PSG.Runtime.Stats;
using CyviLix.PSG.Runtime.Stats.Components;
using CyviLix.PSG.Runtime.Stats.Modifiers;
using MoreMountains.TopDownEngine;
using UnityEngine;
using Xunit;
using Stat = CyviLix.PSG.Runtime.Relics.Configs.StatModifierData.StatType;

namespace CyviLix.Tests
{
    public class CharacterTests : World
    {
        /// <summary>Instantiates a prefab built by <paramref name="build"/> and announces it as a spawner does.</summary>
        internal static Character Spawn(string name, Character.CharacterTypes type, Action<GameObject> build)
        {
            var prefab = EngineHost.Prefab(name);
            var character = GameWorld.Set(prefab.AddComponent<Character>(), ("CharacterType", type));
            // build runs after the Character is added and typed but before Instantiate, so
            // whatever it adds sits on the object being cloned.
            build(prefab);
            var spawned = UnityEngine.Object.Instantiate(character);
            TopDownEngineEvent.Trigger(TopDownEngineEventTypes.SpawnComplete, spawned);
            return spawned;
        }

        private static TimedSpawner ChildSpawner(GameObject parent)
        {
            // Placing the TimedSpawner on a child lets the tests reach it with
            // GetComponentsInChildren on the spawned character.
            var spawner = new GameObject("Spawner");
            spawner.transform.SetParent(parent.transform);
            return spawner.AddComponent<TimedSpawner>();
        }

        private static CharacterStatsRuntime PlayerStats()
        {
            GameWorld.Start();
            Run(1f);
            return GameWorld.Player.GetComponent<CharacterBridge>().CharacterStatsRuntime;
        }

        [Fact]
        public void SpawnedCharactersAreSetUpFromTheirConfigAndPlayerSpawnersTakeTheMetaState()
        {
            GameWorld.Start();
            Run(1f);
            // Each stat gets a distinct value so the assertion below can tell them apart. Only
            // health differs between the hero and the grunt.
            CharacterConfig Config(float health) => GameWorld.Set(new CharacterConfig(), ("BaseHealth", health), ("BaseDamage", 7f),
                ("BaseCritChance", 0.2f), ("BaseCritDamage", 2f), ("BaseAttackSpeed", 1.5f), ("BaseMoveSpeed", 4f));

            var hero = Spawn("Hero", Character.CharacterTypes.Player, p =>
            {
                GameWorld.Set(p.AddComponent<CharacterBridge>(), ("CharacterConfig", Config(80f)));
                // The health segment starts at 10 and must end at the config's 80, while armor
                // keeps its own 50.
                GameWorld.Set(p.AddComponent<MultiHealth>(), ("healthSegments", new[] { GameWorld.Segment("armor", 1, 50f), GameWorld.Segment("health", 2, 10f) }));
                ChildSpawner(p);
            });
            var grunt = Spawn("Grunt", Character.CharacterTypes.AI, p =>
            {
                GameWorld.Set(p.AddComponent<CharacterBridge>(), ("CharacterConfig", Config(30f)));
                // The plain Health starts at 20 and must take the config's 30 as its initial,
                // maximum and current values.
                GameWorld.Set(p.AddComponent<MoreMountains.TopDownEngine.Health>(), ("InitialHealth", 20f), ("MaximumHealth", 20f));
                ChildSpawner(p);
            });

            var stats = hero.GetComponent<CharacterBridge>().CharacterStatsRuntime;
            Assert.Equal(new[] { 80f, 80f, 7f, 0.2f, 2f, 1.5f, 4f },
                new[] { stats.MaxHealth, stats.CurrentHealth, stats.Damage, stats.CritChance, stats.CritDamage, stats.AttackSpeed, stats.MoveSpeed });
            var multi = hero.GetComponent<MultiHealth>();
            Assert.Equal(80f, multi.GetSegmentCurrentHealth("health"));
            Assert.Equal(80f, multi.GetSegmentMaxHealth("health"));
            Assert.Equal(50f, multi.GetSegmentCurrentHealth("armor"));

            var plain = grunt.GetComponent<MoreMountains.TopDownEngine.Health>();
            Assert.Equal(new[] { 30f, 30f, 30f }, new[] { plain.MaximumHealth, plain.CurrentHealth, plain.InitialHealth });

            // In the starting scene the player's child spawner is off while the AI's spawner is
            // on.
            Assert.False(hero.GetComponentsInChildren<TimedSpawner>().Single().CanSpawn);
            Assert.True(grunt.GetComponentsInChildren<TimedSpawner>().Single().CanSpawn);
        }

        [Fact]
        public void PortalLeadsToCoreWhereTheNewPlayersSpawnersAreOn()
        {
            GameWorld.Start();
            Run(1f);
            var metaPlayer = GameWorld.Player;

            // Showing the portal and running another second loads Core. Core brings a new player
            // object whose spawner is on and whose stats start at full health again.
            GameWorld.Portal.Show();
            Run(1f);

            Assert.Equal("Core", GameWorld.Scene);
            Assert.NotSame(metaPlayer, GameWorld.Player);
            Assert.True(GameWorld.Player.GetComponentsInChildren<TimedSpawner>().Single().CanSpawn);
            Assert.Equal(100f, GameWorld.Player.GetComponent<CharacterBridge>().CharacterStatsRuntime.CurrentHealth);
        }

        [Fact]
        public void BuffsApplyAdditivePercentThenFactorAndTimedOnesExpireOnTheLoop()
        {
            var stats = PlayerStats();
            var buffs = stats.BuffService;

            buffs.AddModifier(StatModifier.Multiplicative("rage", Stat.Damage, 2f, duration: 1f));
            buffs.AddModifier(StatModifier.Percent("ring", Stat.Damage, 20f));
            buffs.AddModifier(StatModifier.Additive("sword", Stat.Damage, 5f));
            buffs.AddModifier(StatModifier.Percent("amulet", Stat.Damage, 30f));
            // Additive first, then the summed percents, then the factor: (10 + 5) × (1 + 0.2 +
            // 0.3) × 2 = 45.
            Assert.Equal(45f, stats.Damage, 3);

            Run(0.5f);
            Assert.Equal(45f, stats.Damage, 3);
            Run(1f);
            // At 1.5 s the one-second rage factor has expired, leaving 15 × 1.5 = 22.5.
            Assert.Equal(22.5f, stats.Damage, 3);
            Assert.False(buffs.HasModifier("rage"));

            // A refreshed timed buff lasts its new duration; an expiring null-Id buff takes only itself.
            buffs.AddModifier(StatModifier.Additive(null, Stat.Damage, 1f));
            buffs.AddModifier(StatModifier.Additive(null, Stat.Damage, 2f, duration: 1f));
            buffs.AddModifier(StatModifier.Additive("haste", Stat.MoveSpeed, 1f, duration: 1f));
            Run(0.5f);
            buffs.AddModifier(StatModifier.Additive("haste", Stat.MoveSpeed, 1f, duration: 1f));
            Run(0.8f);
            Assert.True(buffs.HasModifier("haste"));
            // At 1.3 s the timed +2 added at 0 is gone and the untimed +1 stays, giving (10 + 5 +
            // 1) × 1.5 = 24. Haste, re-added at 0.5 s, now runs to 1.5 s instead of ending at 1 s.
            Assert.Equal(16f * 1.5f, stats.Damage, 3);
        }

        [Fact]
        public void SameIdRefreshesNullIdStacksSourcesRemoveTheirsAndValuesFloorAtZero()
        {
            var stats = PlayerStats();
            var buffs = stats.BuffService;
            var relic = new GameObject("Relic");

            buffs.AddModifier(StatModifier.Additive("boots", Stat.MoveSpeed, 1f));
            buffs.AddModifier(StatModifier.Additive("boots", Stat.MoveSpeed, 3f));
            // The second boots replaces the first instead of adding to it, so 8 is a base of 5
            // plus 3.
            Assert.Equal(8f, stats.MoveSpeed);

            buffs.AddModifier(StatModifier.Additive(null, Stat.MoveSpeed, 2f, source: relic));
            buffs.AddModifier(StatModifier.Additive(null, Stat.MoveSpeed, 2f, source: relic));
            // Null-Id modifiers stack, giving 8 + 2 + 2 = 12. Removing by the relic source drops
            // both of them.
            Assert.Equal(12f, stats.MoveSpeed);

            buffs.RemoveModifiersBySource(relic);
            Assert.Equal(8f, stats.MoveSpeed);

            buffs.AddModifier(StatModifier.Additive("curse", Stat.MoveSpeed, -20f));
            // 5 + 3 − 20 = −12, which the floor lifts to 0.
            Assert.Equal(0f, stats.MoveSpeed);
        }

        [Fact]
        public void StatsHealthStaysWithinZeroAndMaxIgnoresNegativeDamageAndDiesAtZero()
        {
            var stats = PlayerStats();
            var deaths = 0;
            stats.OnDeath += () => deaths++;

            stats.Heal(50f);
            // Healing at full health stays at the maximum of 100.
            Assert.Equal(100f, stats.CurrentHealth);

            stats.ApplyDamage(40f);
            stats.ApplyDamage(-30f);
            // Negative damage is ignored, so 100 − 40 leaves 60, and the MultiHealth health
            // segment shows the same value.
            Assert.Equal(60f, stats.CurrentHealth);
            Assert.Equal(60f, GameWorld.Player.GetComponent<MultiHealth>().GetSegmentCurrentHealth("health"));
            Assert.Equal(0, deaths);

            stats.ApplyDamage(500f);
            Assert.Equal(0f, stats.CurrentHealth);
            // Overkill clamps health at 0 and fires OnDeath exactly once.
            Assert.Equal(1, deaths);
        }
    }
}
