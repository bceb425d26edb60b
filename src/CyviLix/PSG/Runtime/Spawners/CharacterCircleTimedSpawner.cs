/*
 * Spawns pooled characters at a random point in a ring around the spawner, provided that point
 * lies on the NavMesh and is clear of obstacles. Spawn first searches for a position and caches it
 * in spawnPosition. Only after a position is found does it hand control to the base spawn routine.
 * That routine then reads the cached position back through GetSpawnPosition, so the search must
 * run before base.Spawn.
 */
using UnityEngine;
using UnityEngine.AI;

namespace CyviLix.PSG.Runtime.Spawners
{
    public class CharacterCircleTimedSpawner : CharacterTimedSpawner
    {
        [Header("Spawn Area")] [SerializeField]
        protected float minRadius = 10f;

        [SerializeField] protected float maxRadius = 20f;

        [SerializeField] protected int maxAttempts = 3;

        [SerializeField] protected float checkRadius = 0.6f;

        [Header("NavMesh")] [SerializeField] protected float sampleDistance = 0.5f;

        [Header("Collision")] [SerializeField] protected LayerMask obstacleLayers;

        [Header("Debug")] [SerializeField] protected bool debug;

        protected bool hasSpawnPoint;
        protected Vector3 spawnPosition;

        protected override void Spawn()
        {
            // When every attempt fails, nothing spawns, and the base routine's spawn timestamp and
            // next frequency are left untouched.
            if (!TryGenerateSpawnPosition()) return;
            
            base.Spawn();
        }

        protected virtual bool TryGenerateSpawnPosition()
        {
            // With maxAttempts at zero or below, the loop never runs and no spawn happens.
            for (var i = 0; i < maxAttempts; i++)
            {
                // The 2D direction's y becomes world z, so the ring lies flat around the spawner.
                // For example, direction (0.6, 0.8) with distance 15 gives an offset of (9, 0,
                // 12).
                var direction = Random.insideUnitCircle.normalized;
                var distance = Random.Range(minRadius, maxRadius);
                var offset = new Vector3(direction.x, 0, direction.y) * distance;

                var samplePos = transform.position + offset;

                if (!NavMesh.SamplePosition(
                        samplePos,
                        out var hit,
                        sampleDistance,
                        NavMesh.AllAreas
                    ))
                    continue;

                // Rejects NavMesh hits that lie farther than sampleDistance from the ring point.
                if (Vector3.Distance(samplePos, hit.position) > sampleDistance)
                    continue;

                // Rejects the point if any collider on obstacleLayers overlaps a sphere of
                // checkRadius centred on the snapped NavMesh position.
                if (Physics.CheckSphere(
                        hit.position,
                        checkRadius,
                        obstacleLayers
                    ))
                    continue;

                spawnPosition = hit.position;
                return true;
            }

            return false;
        }

        protected override Vector3 GetSpawnPosition()
        {
            return spawnPosition;
        }
    }
}
