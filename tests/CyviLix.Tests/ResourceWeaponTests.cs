/*
 * Checks that a character switches to the gathering tool for the nearest resource and goes back to
 * its earlier weapon when no resource is left. Gatherer builds a character that searches a 5-unit
 * radius on one layer, maps resource types to tools through CharacterAutoResourceWeapon's private
 * entry type, and spawns it holding a Sword. Place puts resources on that layer, and can give them
 * a Health so they can be depleted.
 */
using System;
using System.Reflection;
using CyviLix.PSG.Runtime.CharacterAbilities;
using CyviLix.PSG.Runtime.Resource;
using CyviLix.PSG.Runtime.Weapons;
using MoreMountains.TopDownEngine;
using UnityEngine;
using Xunit;

namespace CyviLix.Tests
{
    public class ResourceWeaponTests : World
    {
        /// <summary>
        /// The detection mask 1 &lt;&lt; 9 = 512 selects only this layer.
        /// </summary>
        private const int Layer = 9;

        private static CharacterHandleWeapon Gatherer(params (ResourceType Type, string Id)[] tools)
        {
            var prefab = EngineHost.Prefab("Gatherer");
            prefab.AddComponent<Character>();
            prefab.AddComponent<CharacterHandleWeapon>();
            GameWorld.Set(prefab.AddComponent<CharacterFindNearbyResource>(),
                ("detectionRadius", 5f), ("resourceLayer", (LayerMask)(1 << Layer)));
            // The entry type is private, so it is found by reflection, created through its
            // non-public constructor and filled by field name.
            var entry = typeof(CharacterAutoResourceWeapon).GetNestedType("ResourceWeapon", BindingFlags.NonPublic)!;
            // Array.CreateInstance gives an array whose element type is the entry type itself
            // rather than object.
            var entries = Array.CreateInstance(entry, tools.Length);
            for (var i = 0; i < tools.Length; i++)
                entries.SetValue(GameWorld.Set(Activator.CreateInstance(entry, true),
                    ("ResourceType", tools[i].Type), ("Weapon", Tool<ResourceGatherWeapon>(tools[i].Id))), i);
            GameWorld.Set(prefab.AddComponent<CharacterAutoResourceWeapon>(), ("resourceWeapons", entries));

            GameWorld.Start();
            Run(1f);
            var character = UnityEngine.Object.Instantiate(prefab.GetComponent<Character>());
            TopDownEngineEvent.Trigger(TopDownEngineEventTypes.SpawnComplete, character);
            var hands = character.GetComponent<CharacterHandleWeapon>();
            // The Sword is the weapon held before any resource is found, and the one restored
            // afterwards.
            hands.ChangeWeapon(Tool<Weapon>("Sword"), "Sword");
            return hands;
        }

        private static T Tool<T>(string id) where T : Weapon
        {
            var weapon = EngineHost.Prefab(id).AddComponent<T>();
            weapon.WeaponID = id;
            return weapon;
        }

        private static GameObject Place(ResourceType type, float x, float z, bool withHealth = false)
        {
            var go = new GameObject(type.ToString()) { layer = Layer };
            go.transform.position = new Vector3(x, 0f, z);
            go.AddComponent<SphereCollider>();
            GameWorld.Set(go.AddComponent<Resource>(), ("ResourceType", type));
            if (withHealth)
                go.AddComponent<Health>();
            return go;
        }

        [Fact]
        public void NearestResourceGetsItsToolAndTheEarlierWeaponReturnsWhenNoneIsLeft()
        {
            var hands = Gatherer((ResourceType.Wood, "Axe"), (ResourceType.Stone, "Pickaxe"));
            // Measured from the origin, wood at 2 units is nearer than stone at 4, and both lie
            // within the 5-unit radius.
            var stone = Place(ResourceType.Stone, 0f, -4f);
            var wood = Place(ResourceType.Wood, 2f, 0f);
            Run(0.5f);
            Assert.Same(wood.GetComponent<Resource>(), hands.GetComponent<CharacterFindNearbyResource>().CurrentResource);
            Assert.Equal("Axe", hands.CurrentWeapon.WeaponID);

            // With the wood gone, the stone is the nearest resource, so the pickaxe is equipped.
            UnityEngine.Object.Destroy(wood);
            Run(0.5f);
            Assert.Equal("Pickaxe", hands.CurrentWeapon.WeaponID);

            UnityEngine.Object.Destroy(stone);
            Run(0.5f);
            Assert.Equal("Sword", hands.CurrentWeapon.WeaponID);
        }

        [Fact]
        public void UnmappedResourceKeepsTheWeaponAndDepletedOneRestoresIt()
        {
            var hands = Gatherer((ResourceType.Wood, "Axe"));
            // This character has no tool for stone, so it keeps the Sword even with stone nearby.
            var stone = Place(ResourceType.Stone, 1f, 1f);
            Run(0.5f);
            Assert.Equal("Sword", hands.CurrentWeapon.WeaponID);

            UnityEngine.Object.Destroy(stone);
            var wood = Place(ResourceType.Wood, 1f, 1f, withHealth: true);
            Run(0.5f);
            Assert.Equal("Axe", hands.CurrentWeapon.WeaponID);

            // A health of 0 counts as depleted, which brings the Sword back.
            wood.GetComponent<Health>().SetHealth(0f);
            Run(0.5f);
            Assert.Equal("Sword", hands.CurrentWeapon.WeaponID);
        }
    }
}
