/*
 * Holds a character's starting stats as a Unity asset that is created from the editor menu and
 * edited in the Inspector.
 */
using UnityEngine;

namespace _Project.Develop.Configs.Characters
{
    [CreateAssetMenu(fileName = "CharacterConfig", menuName = "Configs/Character Config")]
    public class CharacterConfig : ScriptableObject
    {
        /// <summary>
        /// The field: target serializes each auto-property's backing field. The protected setter
        /// lets only this class and its subclasses change a value.
        /// </summary>
        [field: SerializeField] public float BaseHealth { get; protected set; }
        [field: SerializeField] public float BaseDamage { get; protected set; }
        [field: SerializeField] public float BaseCritChance { get; protected set; }
        [field: SerializeField] public float BaseCritDamage { get; protected set; }
        [field: SerializeField] public float BaseAttackSpeed { get; protected set; }
        [field: SerializeField] public float BaseMoveSpeed { get; protected set; }
    }
}
