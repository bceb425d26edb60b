using MoreMountains.TopDownEngine;

namespace CyviLix.PSG.Runtime.Weapons
{
    /// <summary>
    /// A tool that CharacterAutoResourceWeapon equips while a resource of its type is the nearest.
    /// </summary>
    public class ResourceGatherWeapon : Weapon
    {
    }
}
