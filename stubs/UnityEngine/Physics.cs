// Stand-in for the Unity engine's physics queries, Rigidbody and NavMesh: the engine is not served by any
// registry. Sphere overlaps run over the enabled colliders of active objects; the ground plane is walkable.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        internal virtual float Radius => 0f;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal override float Radius => radius;
    }

    public class Rigidbody : Component
    {
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public void MovePosition(Vector3 newPosition) => position = newPosition;
    }

    public static class Physics
    {
        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var count = 0;
            foreach (var collider in Overlap(position, radius, layerMask, queryTriggerInteraction).Take(results.Length))
                results[count++] = collider;
            return count;
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            Overlap(position, radius, layerMask, queryTriggerInteraction).Any();

        /// <summary>
        /// Every collider except SphereCollider counts as a point at its transform. Triggers are
        /// dropped only for Ignore, so UseGlobal acts as Collide. Unity tests each collider's real
        /// shape and takes UseGlobal from the project's trigger setting.
        /// </summary>
        private static IEnumerable<Collider> Overlap(Vector3 position, float radius, int layerMask, QueryTriggerInteraction query) =>
            EngineHost.Objects.Where(o => o.activeInHierarchy && (layerMask & (1 << o.layer)) != 0)
                .SelectMany(o => o.GetComponents<Collider>())
                .Where(c => c.enabled && !(c.isTrigger && query == QueryTriggerInteraction.Ignore)
                            && Vector3.Distance(c.transform.position, position) <= radius + c.Radius)
                .ToArray();
    }
}

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position;
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = new Vector3(sourcePosition.x, 0f, sourcePosition.z) };
            return Math.Abs(sourcePosition.y) <= maxDistance;
        }
    }
}
