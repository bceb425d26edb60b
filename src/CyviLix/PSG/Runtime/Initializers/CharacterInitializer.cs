/*
 * Handles every CharacterSpawnedDTO message from MessagePipe. It registers a player's
 * TimedSpawners, builds runtime stats from the character's config, and fills health from the
 * resulting MaxHealth. The constructor subscribes, so messages are handled as soon as the
 * container creates the instance. Spawner registration runs before the bridge check. A player
 * without a CharacterBridge or config still gets its spawners registered, but the stats and health
 * steps are skipped.
 */
using MessagePipe;
using MoreMountains.Tools;
using MoreMountains.TopDownEngine;
using CyviLix.PSG.Runtime.DTO;
using CyviLix.PSG.Runtime.Health.Components;
using CyviLix.PSG.Runtime.Spawners;
using CyviLix.PSG.Runtime.Stats;
using CyviLix.PSG.Runtime.Stats.Components;
using CyviLix.PSG.Runtime.Stats.Services;
using UnityEngine;
using VContainer;
using SharedConstants = _Project.Develop.CompanyName.PSG.Shared.SharedConstants;

namespace CyviLix.PSG.Runtime.Initializers
{
    public class CharacterInitializer
    {
        private readonly CharacterRuntimeFactory   _characterRuntimeFactory;
        /// <summary>
        /// Filled by field injection rather than the constructor. InitializeSpawnersByPlayer calls
        /// it for player characters.
        /// </summary>
        [Inject] private SpawnersByPlayerController _spawnersByPlayerController;

        [Inject]
        public CharacterInitializer(
            ISubscriber<CharacterSpawnedDTO> subscriber
        ,   CharacterRuntimeFactory characterRuntimeFactory   
        )
        {
            _characterRuntimeFactory   = characterRuntimeFactory;

            // The subscription handle is not stored, and nothing in this class ends the
            // subscription.
            subscriber.Subscribe(Initialize);
        }

        private void Initialize(CharacterSpawnedDTO msg)
        {
            Character       character       = msg.Character;
            CharacterBridge characterBridge = character.gameObject.MMGetComponentNoAlloc<CharacterBridge>();

            InitializeSpawnersByPlayer(character);

            if (characterBridge == null || characterBridge.CharacterConfig == null)
                return;

            // Stats are created first because both health branches below read
            // CharacterStatsRuntime.MaxHealth.
            characterBridge.Initialize(_characterRuntimeFactory.CreateRuntimeStats(characterBridge.CharacterConfig));
            
            // MultiHealth takes precedence. The segment under the shared health id gets MaxHealth
            // as its current, maximum and initial value, and the return keeps the plain Health
            // branch from running.
            MultiHealth multiHealth = character.gameObject.MMGetComponentNoAlloc<MultiHealth>();
            if (multiHealth != null)
            {
	            multiHealth.InitializeHealthSegment(
		            SharedConstants.Health.HealthId,
		            characterBridge.CharacterStatsRuntime.MaxHealth,
		            characterBridge.CharacterStatsRuntime.MaxHealth,
		            characterBridge.CharacterStatsRuntime.MaxHealth
	            );
	            return;
            }
            // Fallback for a TopDownEngine Health. All three values get MaxHealth, so a MaxHealth
            // of 50 starts the character at 50 of 50.
            var health = character.gameObject.MMGetComponentNoAlloc<MoreMountains.TopDownEngine.Health>();
            if (health != null)
            {
	            health.MaximumHealth = characterBridge.CharacterStatsRuntime.MaxHealth;
	            health.CurrentHealth = characterBridge.CharacterStatsRuntime.MaxHealth;
	            health.InitialHealth = characterBridge.CharacterStatsRuntime.MaxHealth;
            }
        }
        
        /// <summary>
        /// Only Player characters register spawners. GetComponentsInChildren also searches the
        /// character's own object and, by default, skips inactive ones.
        /// </summary>
        protected void InitializeSpawnersByPlayer(Character character)
        {
            if (character.CharacterType != Character.CharacterTypes.Player)
                return;
            
            foreach (TimedSpawner timedSpawner in character.GetComponentsInChildren<TimedSpawner>())
                _spawnersByPlayerController.AddSpawner(timedSpawner);
        }
    }
}
