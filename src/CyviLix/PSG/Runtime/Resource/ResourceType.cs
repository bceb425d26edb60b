/*
 * Lists the gatherable resource kinds, with Wood as 0 and Stone as 1.
 */
namespace CyviLix.PSG.Runtime.Resource
{
    public enum ResourceType
    {
        Wood,
        Stone
    }

}
