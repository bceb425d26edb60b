/*
 * Tests the timed spawners that revive pooled characters: CharacterTimedSpawner at its own
 * position, CharacterCircleTimedSpawner on a ring around it, and the per-player spawners switched
 * by SpawnersByPlayerController. From construction until Dispose, the class listens to
 * TopDownEngineEvent and records each event's origin character, which the tests use to count
 * spawns. Spawner builds a fixed-size pool that cannot grow, and Active lists the characters that
 * are currently alive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyviLix.PSG.Runtime.Bootstrap;
using CyviLix.PSG.Runtime.Spawners;
using MoreMountains.Tools;
using MoreMountains.TopDownEngine;
using UnityEngine;
using VContainer;
using Xunit;

namespace CyviLix.Tests
{
    public class SpawnerTests : World, IDisposable, MMEventListener<TopDownEngineEvent>
    {
        private readonly List<Character> _spawned = new();

        /// <summary>
        /// Registering here and removing in Dispose keeps one test's events out of the next.
        /// </summary>
        public SpawnerTests() => MMEventManager.AddListener(this);

        void MMEventListener<TopDownEngineEvent>.OnMMEvent(TopDownEngineEvent e) => _spawned.Add(e.OriginCharacter);

        /// <summary>
        /// World.Dispose is not virtual, so this class lists IDisposable again; interface calls
        /// then reach this method, which removes the listener before the base deletes the data
        /// folder.
        /// </summary>
        public new void Dispose()
        {
            MMEventManager.RemoveListener(this);
            base.Dispose();
        }

        private static GameObject Enemy(bool character = true)
        {
            var enemy = EngineHost.Prefab("Enemy");
            if (character)
                enemy.AddComponent<Character>();
            GameWorld.Set(enemy.AddComponent<Health>(), ("InitialHealth", 20f), ("MaximumHealth", 20f));
            return enemy;
        }

        private static T Spawner<T>(GameObject pooled, int size, Vector3 at, params (string, object)[] fields) where T : TimedSpawner
        {
            var go = new GameObject("Spawner");
            // The object stays inactive while its components are added and set, so they start only
            // after the pool and spawner fields hold their values.
            go.SetActive(false);
            go.transform.position = at;
            GameWorld.Set(go.AddComponent<MMSimpleObjectPooler>(), ("GameObjectToPool", pooled), ("PoolSize", size), ("PoolCanExpand", false));
            var spawner = GameWorld.Set(go.AddComponent<T>(), fields);
            go.SetActive(true);
            return spawner;
        }

        /// <summary>
        /// FindObjectsOfType skips inactive objects, so dead and unspawned pooled characters are
        /// left out.
        /// </summary>
        private static Character[] Active() => UnityEngine.Object.FindObjectsOfType<Character>();

        [Fact]
        public void TimedSpawnerRevivesPooledCharacterAtItsPositionAndRaisesSpawnComplete()
        {
            var spawner = Spawner<CharacterTimedSpawner>(Enemy(), 1, new Vector3(5f, 0f, 7f));
            Run(1.5f);
            var enemy = Assert.Single(Active());
            Assert.Equal(new[] { enemy }, _spawned);
            Assert.Equal(new Vector3(5f, 0f, 7f), enemy.transform.position);

            var health = enemy.GetComponent<Health>();
            // 20 damage equals the enemy's maximum, so it dies and is deactivated.
            health.Damage(20f, null, 0f, 0f, Vector3.zero);
            Assert.Empty(Active());
            spawner.transform.position = new Vector3(-2f, 0f, 3f);
            // The next spawn reuses the same instance, restored to full health, at the spawner's
            // new position.
            Run(1.5f);

            Assert.Same(enemy, Assert.Single(Active()));
            Assert.Equal(20f, health.CurrentHealth);
            Assert.Equal(new Vector3(-2f, 0f, 3f), enemy.transform.position);
            Assert.Equal(2, _spawned.Count);
        }

        [Fact]
        public void ExhaustedPoolSpawnsNothing()
        {
            Spawner<CharacterTimedSpawner>(Enemy(), 2, Vector3.zero);
            // PoolCanExpand is off, so the two pooled objects are the only ones that ever spawn.
            Run(6f);
            Assert.Equal(2, Active().Length);
            Assert.Equal(2, _spawned.Count);
        }

        [Fact]
        public void PooledPrefabWithoutCharacterThrowsFromTheLoop()
        {
            Spawner<CharacterTimedSpawner>(Enemy(character: false), 1, Vector3.zero);
            // The missing Character surfaces as an exception thrown out of the stepped loop.
            var error = Assert.Throws<Exception>(() => Run(1.5f));
            Assert.Contains("Character component", error.Message);
        }

        [Fact]
        public void CircleSpawnerPlacesCharactersOnTheGroundWithinItsRing()
        {
            var center = new Vector3(10f, 0.3f, -4f);
            Spawner<CharacterCircleTimedSpawner>(Enemy(), 5, center, ("minRadius", 3f), ("maxRadius", 6f));
            Run(6f);
            Assert.Equal(5, _spawned.Count);
            foreach (var p in Active().Select(c => c.transform.position))
            {
                Assert.Equal(0f, p.y);
                // Each position is lifted to the center's height of 0.3, so only the horizontal
                // distance counts, with a 0.001 tolerance at each bound; y itself must be 0.
                Assert.InRange(Vector3.Distance(new Vector3(p.x, center.y, p.z), center), 2.999f, 6.001f);
            }
        }

        [Fact]
        public void CircleSpawnerSkipsTicksWhileObstaclesCoverItsRing()
        {
            var rock = new GameObject("Rock") { layer = 8 };
            // A 10-unit sphere on layer 8 covers the whole 6-unit ring, and 1 << 8 = 256 selects
            // that layer.
            rock.AddComponent<SphereCollider>().radius = 10f;
            Spawner<CharacterCircleTimedSpawner>(Enemy(), 1, Vector3.zero,
                ("minRadius", 3f), ("maxRadius", 6f), ("obstacleLayers", (LayerMask)(1 << 8)));
            Run(3f);
            Assert.Empty(_spawned);

            // With the rock off, one spawn follows within 0.2 s.
            rock.SetActive(false);
            Run(0.2f);
            Assert.Single(_spawned);
        }

        [Fact]
        public void PlayerSpawnerAddedLaterTakesTheStoredInitialState()
        {
            var bootstrap = GameWorld.Start();
            Run(1f);
            var controller = bootstrap.GetComponent<BootstrapScope>().Container.Resolve<SpawnersByPlayerController>();
            // Turning spawning on affects the player present now, while a player spawned later
            // takes the stored initial state, which is off.
            controller.TurnSpawnOn();
            Assert.True(OwnSpawner(GameWorld.Player).CanSpawn);

            var second = UnityEngine.Object.Instantiate(GameWorld.LevelManager.PlayerPrefabs[0]);
            TopDownEngineEvent.Trigger(TopDownEngineEventTypes.SpawnComplete, second);

            Assert.False(OwnSpawner(second).CanSpawn);
            Assert.True(OwnSpawner(GameWorld.Player).CanSpawn);
        }

        /// <summary>
        /// Single fails unless the character holds exactly one spawner among its children.
        /// </summary>
        private static TimedSpawner OwnSpawner(Character character) => character.GetComponentsInChildren<TimedSpawner>().Single();
    }
}
