/*
 * Checks how health segments reach the screen, both as the GUI bars' current/max texts and as the
 * fill of each MMHealthBar under MultiHealthBar. Each test boots the game, spawns a character,
 * raises SpawnComplete for it, damages it through MultiHealth and then reads the bars.
 */
using System;
using System.Linq;
using CyviLix.PSG.Runtime.Health.Components;
using CyviLix.PSG.Runtime.UI;
using MoreMountains.Tools;
using MoreMountains.TopDownEngine;
using UnityEngine;
using Xunit;

namespace CyviLix.Tests
{
    public class HealthBarTests : World
    {
        /// <summary>
        /// Lists the texts in GameWorld.Bars order, which the asserts expect as health first, then
        /// armor.
        /// </summary>
        private static string[] Texts() => GameWorld.Bars.Select(b => b.PercentageText.text).ToArray();

        private static void Hit(Character character, float damage) =>
            character.GetComponent<MultiHealth>().Damage(damage, null, 0f, 0f, Vector3.zero);

        [Fact]
        public void GuiBarsShowOnlyTheirPlayersSegmentAsCurrentOverMax()
        {
            GameWorld.Start();
            Run(1f);
            var other = UnityEngine.Object.Instantiate(GameWorld.LevelManager.PlayerPrefabs[0]);
            // This player has its own PlayerID, so hitting it must leave the first player's bars
            // unchanged.
            GameWorld.Set(other, ("PlayerID", "Player2"));
            TopDownEngineEvent.Trigger(TopDownEngineEventTypes.SpawnComplete, other);
            Hit(other, 30f);
            Assert.Equal(new[] { "HP 100/100", "AR 50/50" }, Texts());

            Hit(GameWorld.Player, 30f);
            Assert.Equal(new[] { "HP 100/100", "AR 20/50" }, Texts());
            // Armor is already down to 20 from the first hit, so it takes 20 of these 85 points
            // and the other 65 go to health: 100 - 65 = 35.
            Hit(GameWorld.Player, 85f);
            Assert.Equal(new[] { "HP 35/100", "AR 0/50" }, Texts());
        }

        [Fact]
        public void MultiHealthBarUpdatesTheDamagedSegmentsBar()
        {
            var prefab = EngineHost.Prefab("Brute");
            prefab.AddComponent<Character>();
            var bars = new[] { "armor", "health" }.Select(id =>
            {
                var go = new GameObject(id + "Bar");
                go.transform.SetParent(prefab.transform);
                // The children are created armor first, so GetComponentsInChildren returns the
                // armor bar first.
                return GameWorld.Set(new MultiHealthBar.HealthBarSegment(), ("Id", id), ("HealthBar", go.AddComponent<MMHealthBar>()));
            }).ToArray();
            GameWorld.Set(prefab.AddComponent<MultiHealthBar>(), ("_healthBarSegments", bars));
            GameWorld.Set(prefab.AddComponent<MultiHealth>(), ("healthSegments", new[] { GameWorld.Segment("armor", 1, 50f), GameWorld.Segment("health", 2, 100f) }));

            GameWorld.Start();
            Run(1f);
            var brute = UnityEngine.Object.Instantiate(prefab.GetComponent<Character>());
            TopDownEngineEvent.Trigger(TopDownEngineEventTypes.SpawnComplete, brute);
            // 60 damage empties the 50 armor and takes health from 100 to 90, so the fills are 0
            // and 90 / 100 = 0.9.
            Hit(brute, 60f);

            Assert.Equal(new[] { 0f, 0.9f }, brute.GetComponentsInChildren<MMHealthBar>().Select(b => b.BarProgress));
        }

        [Fact]
        public void CustomInstanceThrowsWhenTheSceneHasAPlainGuiManager()
        {
            new GameObject("GUI").AddComponent<GUIManager>();
            // Assert.Throws passes only for exactly System.Exception, not for a subtype.
            Assert.Throws<Exception>(() => CustomGUIManager.Instance);
        }
    }
}
