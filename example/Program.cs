// Starts the game on the engine stand-in: the bootstrap object, then the frame loop. It presses W when the
// WASD hint shows, moves the music slider to zero, and shows the portal as the scene's trigger would.
using System;
using System.Linq;
using CyviLix.PSG.Runtime.Health.Components;
using CyviLix.PSG.Runtime.Spawners;
using CyviLix.PSG.Runtime.Stats.Components;
using MoreMountains.TopDownEngine;
using UnityEngine;
using SharedConstants = _Project.Develop.CompanyName.PSG.Shared.SharedConstants;

// Reset clears the host and Start builds the bootstrap object. Nothing further runs until RunUntil
// steps frames.
EngineHost.Reset();
GameWorld.Start();

RunUntil("the Meta scene with its player", () => GameWorld.Scene == "Meta" && GameWorld.Player != null);
Report();

RunUntil("the WASD hint", () => GameWorld.WasdHint.IsShown);
// W is pressed only after the hint shows; one 0.1 s step then lets the hint react before its state
// is logged.
EngineHost.PressKey(KeyCode.W);
EngineHost.Step(0.1f);
Debug.Log($"[HOST] W pressed: WASD hint shown {GameWorld.WasdHint.IsShown}");
RunUntil("the keyboard hint", () => GameWorld.KeyboardHint.IsShown);
Debug.Log($"[HOST] keyboard hint shown {GameWorld.KeyboardHint.IsShown}");
GameWorld.MusicIcon.OnChangeSlider(0f);
Debug.Log($"[HOST] music slider at 0: icon {GameWorld.MusicIcon.GetComponent<UnityEngine.UI.Image>().sprite.name}");

Debug.Log("[HOST] the portal opens");
// EndSessionView was given this window, with Core as its next scene. The wait below checks that
// the change to Core happens.
GameWorld.Portal.Show();
RunUntil("the Core scene with its player", () => GameWorld.Scene == "Core" && GameWorld.Player != null);
Report();
// 60 steps of 0.1 s make the 6 s that the log names.
EngineHost.Step(0.1f, 60);
Debug.Log($"[HOST] after 6 s in Core: {ActiveEnemies()} enemies active, timer {GameWorld.Timer.text}");
return 0;

// Checks done before each 0.1 s step, so a condition that is already true costs no frame. After
// 300 steps, which is 30 s of game time, it throws.
static void RunUntil(string what, Func<bool> done)
{
    for (var frame = 0; !done(); frame++)
    {
        if (frame == 300)
            throw new TimeoutException($"no {what} after 30 s");
        EngineHost.Step(0.1f);
    }
}

static void Report()
{
    var player = GameWorld.Player;
    var health = player.GetComponent<MultiHealth>();
    var stats = player.GetComponent<CharacterBridge>().CharacterStatsRuntime;
    Debug.Log($"[HOST] player stats: max health {stats.MaxHealth}, damage {stats.Damage}, move speed {stats.MoveSpeed}");
    Debug.Log($"[HOST] player {player.name}: armor {health.GetSegmentCurrentHealth(SharedConstants.Health.ArmorId)}/"
              + $"{health.GetSegmentMaxHealth(SharedConstants.Health.ArmorId)}, health "
              + $"{health.GetSegmentCurrentHealth(SharedConstants.Health.HealthId)}/{health.GetSegmentMaxHealth(SharedConstants.Health.HealthId)}");
    Debug.Log($"[HOST] GUI bars: {string.Join(", ", GameWorld.Bars.Select(b => $"{b.name} '{b.PercentageText.text}'"))}");
    Debug.Log($"[HOST] spawners: {string.Join(", ", player.GetComponentsInChildren<CharacterTimedSpawner>().Select(s => $"{s.name} {(s.CanSpawn ? "on" : "off")}"))}");
}

// FindObjectsOfType returns active objects only, so pooled enemies waiting inactive are not
// counted.
static int ActiveEnemies() =>
    UnityEngine.Object.FindObjectsOfType<Character>().Count(c => c.CharacterType == Character.CharacterTypes.AI);
