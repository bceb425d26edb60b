// The engine's part: what the game's scene and asset files would hold, built in code on the engine
// stand-in. Bootstrap is the first object; Loading, Meta and Core are built when the game loads them.
using System.Linq;
using _Project.Develop.CompanyName.PSG.Shared;
using _Project.Develop.Configs.Characters;
using AnimatedUI;
using CyviLix.Audio.Data.SO;
using CyviLix.PSG.Runtime.Bootstrap;
using CyviLix.PSG.Runtime.CharacterAbilities;
using CyviLix.PSG.Runtime.Core;
using CyviLix.PSG.Runtime.Events;
using CyviLix.PSG.Runtime.Health.Components;
using CyviLix.PSG.Runtime.Loading;
using CyviLix.PSG.Runtime.Meta;
using CyviLix.PSG.Runtime.Spawners;
using CyviLix.PSG.Runtime.Stats.Components;
using CyviLix.PSG.Runtime.UI;
using MoreMountains.Tools;
using MoreMountains.TopDownEngine;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

/// <summary>
/// Static holder for the objects the running world is made of. Start builds the prefabs and the
/// bootstrap object, and each scene factory it registers refills Scene, LevelManager, Portal, Bars
/// and the Meta- or Core-only properties, so these always point at the latest build, which Program
/// reads between frames.
/// </summary>
public static class GameWorld
{
    /// <summary>
    /// Both the player Character and each GUI bar get this id, so the bars' PlayerID matches the
    /// player's.
    /// </summary>
    public const string PlayerId = "Player1";
    public const int ItemLayer = 8;
    public const int ResourceLayer = 9;

    public static string Scene { get; private set; }
    public static LevelManager LevelManager { get; private set; }
    public static AnimatedWindow Portal { get; private set; }
    public static AnimatedWindow KeyboardHint { get; private set; }
    public static AnimatedWindow WasdHint { get; private set; }
    public static MusicScrollbar MusicIcon { get; private set; }
    public static CurrentMaxTextProgressBar[] Bars { get; private set; }
    public static TMP_Text Timer { get; private set; }

    /// <summary>
    /// Null until a level has set LevelManager, and null while its Players has no entry; Program
    /// waits for this before it reads the player.
    /// </summary>
    public static Character Player => LevelManager != null ? LevelManager.Players.FirstOrDefault() : null;

    /// <summary>Registers the scenes and builds the prefabs and the bootstrap object of a fresh world.</summary>
    public static GameObject Start()
    {
        // Cleared first, so that a wait on Scene ends only once a scene of this new world has
        // called Loaded.
        Scene = null;
        var enemy = EngineHost.Prefab("Enemy");
        enemy.AddComponent<Character>();
        Set(enemy.AddComponent<MoreMountains.TopDownEngine.Health>(), ("InitialHealth", 20f), ("MaximumHealth", 20f));
        var player = PlayerPrefab(enemy);

        // The host calls these factories by scene name. Meta's end view leads to Core and Core's
        // leads back to Meta, through nextScene.
        EngineHost.RegisterScene("Loading", () => Loaded("Loading", Root("LoadingScope").AddComponent<LoadingScope>().gameObject));
        EngineHost.RegisterScene("Meta", () => BuildLevel<MetaScope>("Meta", player, "Core"));
        EngineHost.RegisterScene("Core", () => BuildLevel<CoreScope>("Core", player, "Meta"));

        var library = Set(new AudioLibrary(),
            ("_uiSounds", new[] { Sound(new AudioLibrary.UISoundEntry { type = UISoundType.ButtonPress }) }.ToList()),
            ("_music", new[] { Sound(new AudioLibrary.MusicEntry { type = MusicType.Meta }) }.ToList()));
        // Root leaves the object inactive, so BootstrapScope's Awake, which builds its container
        // from the fields Set fills, waits for SetActive(true).
        var bootstrap = Root("Bootstrap");
        var bridge = bootstrap.AddComponent<TdeEventBridge>();
        Set(bootstrap.AddComponent<BootstrapScope>(), ("_audioLibrary", library), ("_audioMixer", new AudioMixer()), ("_tdeEventBridge", bridge));
        bootstrap.SetActive(true);
        return bootstrap;
    }

    private static Character PlayerPrefab(GameObject enemy)
    {
        var player = EngineHost.Prefab("Player");
        var character = Set(player.AddComponent<Character>(), ("CharacterType", Character.CharacterTypes.Player), ("PlayerID", PlayerId));
        var config = Set(new CharacterConfig(), ("BaseHealth", 100f), ("BaseDamage", 10f), ("BaseCritChance", 0.05f),
            ("BaseCritDamage", 1.5f), ("BaseAttackSpeed", 1f), ("BaseMoveSpeed", 5f));
        Set(player.AddComponent<CharacterBridge>(), ("CharacterConfig", config));
        Set(player.AddComponent<MultiHealth>(), ("healthSegments", new[]
        {
            Segment(SharedConstants.Health.ArmorId, 1, 50f), Segment(SharedConstants.Health.HealthId, 2, 100f)
        }));
        Set(player.AddComponent<CharacterFindNearbyResource>(), ("resourceLayer", (LayerMask)(1 << ResourceLayer)));
        player.AddComponent<CharacterAutoResourceWeapon>();
        Set(player.AddComponent<CharacterItemMagnet>(), ("magnetLayer", (LayerMask)(1 << ItemLayer)));

        // The spawner is a child of the player prefab, so every player instance brings its own.
        // Its pool holds 10 enemy clones and cannot expand, so no more than 10 pooled enemies are
        // out at once.
        var spawner = new GameObject("EnemySpawner");
        spawner.transform.SetParent(player.transform);
        Set(spawner.AddComponent<MMSimpleObjectPooler>(), ("GameObjectToPool", enemy), ("PoolSize", 10), ("PoolCanExpand", false));
        Set(spawner.AddComponent<CharacterCircleTimedSpawner>(), ("minRadius", 3f), ("maxRadius", 6f), ("MinFrequency", 1f), ("MaxFrequency", 2f));
        return character;
    }

    /// <summary>
    /// Builds one level: a GUI with two bars, a LevelManager given the player prefab, an
    /// EndSessionView that leads to nextScene, then the scene's extras and finally the TScope. All
    /// of them are created inactive and switched on together by Loaded.
    /// </summary>
    private static void BuildLevel<TScope>(string scene, Character player, string nextScene) where TScope : Component
    {
        var gui = Root("GUI");
        // Index 0 is the health bar ("HP ") and index 1 the armor bar ("AR "). The bindings below
        // pair each index with its segment id, so the two orders must stay matched.
        Bars = new[] { Bar(gui, "HealthBar", "HP "), Bar(gui, "ArmorBar", "AR ") };
        Set(gui.AddComponent<CustomGUIManager>(), ("bindingHealthBars", new[]
        {
            Set(new CustomGUIManager.BindingHealthBar(), ("Id", SharedConstants.Health.HealthId), ("HealthBar", Bars[0])),
            Set(new CustomGUIManager.BindingHealthBar(), ("Id", SharedConstants.Health.ArmorId), ("HealthBar", Bars[1]))
        }));

        LevelManager = Set(Root("LevelManager").AddComponent<LevelManager>(), ("PlayerPrefabs", new[] { player }));
        // The portal window lives on the GUI object. EndSessionView gets it, and Program's call to
        // Portal.Show stands in for the trigger that opens it.
        Portal = gui.AddComponent<AnimatedWindow>();
        var view = Set(Root("EndSessionView").AddComponent<EndSessionView>(), ("_portalAnimation", Portal), ("_sceneName", nextScene));
        var roots = new[] { gui, LevelManager.gameObject, view.gameObject };

        // Only Meta gets the hints and the music icon. Any other scene name gets the timer
        // instead, set to start at 5 minutes.
        if (scene == "Meta")
        {
            var hints = Root("Hints");
            KeyboardHint = Child(hints, "KeyboardHint").AddComponent<AnimatedWindow>();
            WasdHint = Child(hints, "WasdHint").AddComponent<AnimatedWindow>();
            Set(hints.AddComponent<InitialSessionHint>(), ("_keyboardWindow", KeyboardHint));
            Set(hints.AddComponent<WASDControlHintView>(), ("_keyboardWindow", WasdHint), ("_particleSystem", hints.AddComponent<ParticleSystem>()));
            MusicIcon = Set(hints.AddComponent<MusicScrollbar>(), ("image", hints.AddComponent<Image>()),
                ("turnOffSprite", new Sprite { name = "MusicOff" }), ("turnOnSprite", new Sprite { name = "MusicOn" }));
            roots = roots.Append(hints).ToArray();
        }
        else
        {
            Timer = Root("Timer").AddComponent<TMP_Text>();
            Set(Timer.gameObject.AddComponent<TimerView>(), ("timerText", Timer), ("startMinutes", 5));
            roots = roots.Append(Timer.gameObject).ToArray();
        }

        // The scope is created and appended last, so Loaded activates it after every object it is
        // handed.
        var scope = Set(Root(scene + "Scope").AddComponent<TScope>(), ("_levelManager", LevelManager), ("_endSessionView", view));
        Loaded(scene, roots.Append(scope.gameObject).ToArray());
    }

    /// <summary>
    /// Activates the roots in array order and only then sets Scene, so a wait on Scene sees the
    /// name after all roots are active.
    /// </summary>
    private static void Loaded(string scene, params GameObject[] roots)
    {
        foreach (var root in roots)
            root.SetActive(true);
        Scene = scene;
        Debug.Log($"[HOST] scene {scene} loaded");
    }

    private static GameObject Root(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    private static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go;
    }

    private static CurrentMaxTextProgressBar Bar(GameObject gui, string name, string prefix)
    {
        var bar = Child(gui, name);
        return Set(bar.AddComponent<CurrentMaxTextProgressBar>(), ("PlayerID", PlayerId), ("TextPrefix", prefix),
            ("DisplayTotal", true), ("PercentageText", bar.AddComponent<TMP_Text>()));
    }

    /// <summary>
    /// Max, current and initial health all take the same value, so a segment starts full; for
    /// example, Segment(ArmorId, 1, 50f) is 50 of 50.
    /// </summary>
    public static HealthSegment Segment(string id, int sort, float health) =>
        Set(new HealthSegment(), ("Id", id), ("Sort", sort), ("MaxHealth", health), ("CurrentHealth", health), ("InitialHealth", health));

    private static T Sound<T>(T entry) where T : AudioLibrary.SoundEntry
    {
        entry.clip = new AudioClip { name = typeof(T).Name };
        return entry;
    }

    /// <summary>
    /// Writes the fields one by one through EngineHost.SetField, which matches them by name at run
    /// time. It returns the target, so a new object can be built and filled in one expression.
    /// </summary>
    public static T Set<T>(T target, params (string Name, object Value)[] fields)
    {
        foreach (var (name, value) in fields)
            EngineHost.SetField(target, name, value);
        return target;
    }
}
