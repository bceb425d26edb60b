/*
 * Builds a fresh CharacterStatsRuntime from a character config.
 */
using _Project.Develop.Configs.Characters;

namespace CyviLix.PSG.Runtime.Stats.Services
{
    public class CharacterRuntimeFactory
    {
        public CharacterStatsRuntime CreateRuntimeStats(CharacterConfig characterConfig)
        {
            return new CharacterStatsRuntime(characterConfig);
        }
    }
}
