/*
 * Listens on the TopDownEngine event bus while enabled, and forwards each SpawnComplete event as a
 * CharacterSpawnedDTO through a MessagePipe publisher. The publisher is field-injected, so
 * injection must happen before a spawn event arrives.
 */
using MoreMountains.Tools;
using MoreMountains.TopDownEngine;
using MessagePipe;
using CyviLix.PSG.Runtime.DTO;
using UnityEngine;
using VContainer;

namespace CyviLix.PSG.Runtime.Events
{
    public class TdeEventBridge : MonoBehaviour, MMEventListener<TopDownEngineEvent>
    {
        [Inject] private IPublisher<CharacterSpawnedDTO> _characterSpawnedPublisher;
        [Inject] private readonly IObjectResolver _resolver;

        private void OnEnable()
        {
            // Listening follows the enabled state, so a disabled bridge forwards nothing.
            this.MMEventStartListening();
        }
        
        private void OnDisable()
        {
            this.MMEventStopListening();
        }
        
        public void OnMMEvent(TopDownEngineEvent e)
        {
            // All other TopDownEngine event types are ignored.
            if (e.EventType == TopDownEngineEventTypes.SpawnComplete)
            {
                _characterSpawnedPublisher.Publish(new CharacterSpawnedDTO(e.OriginCharacter));
            }
        }
    }
}
