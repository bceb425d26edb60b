/*
 * Message holding the Character whose spawn just completed; TdeEventBridge publishes it.
 */
using MoreMountains.TopDownEngine;

namespace CyviLix.PSG.Runtime.DTO
{
    public class CharacterSpawnedDTO
    {
        public readonly Character Character;
        
        public CharacterSpawnedDTO(Character character)
        {
            Character = character;
        }
    }
}
