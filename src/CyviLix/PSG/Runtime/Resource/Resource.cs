/*
 * Tags a GameObject with a ResourceType chosen in the inspector.
 */
using UnityEngine;

namespace CyviLix.PSG.Runtime.Resource
{
    public class Resource : MonoBehaviour
    {
        [field: SerializeField]
        public ResourceType ResourceType { get; protected set; }
    }
}
