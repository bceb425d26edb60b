/*
 * Spawns a character taken from an object pool and records when it spawned. The object is
 * activated, announced through a SpawnComplete event and revived. Only then is it moved to the
 * position chosen by GetSpawnPosition, which subclasses override.
 */
using System;
using MoreMountains.Tools;
using MoreMountains.TopDownEngine;
using UnityEngine;

namespace CyviLix.PSG.Runtime.Spawners
{
    public class CharacterTimedSpawner : TimedSpawner
    {
        protected override void Spawn()
        {
            var nextGameObject = ObjectPooler.GetPooledGameObject();

            // An empty pool ends the spawn silently, without updating the timestamp.
            if (nextGameObject == null)
                return;

            if (nextGameObject.GetComponent<Character>() == null)
                throw new Exception(gameObject.name +
                                    " is trying to spawn objects that don't have a Character component.");

            nextGameObject.gameObject.SetActive(true);
            TopDownEngineEvent.Trigger(TopDownEngineEventTypes.SpawnComplete,
                nextGameObject.GetComponent<Character>());

            var health = nextGameObject.gameObject.MMGetComponentNoAlloc<MoreMountains.TopDownEngine.Health>();
            if (health != null)
                health.Revive();

            // The position is set after activation, the event and the revive, so SpawnComplete
            // listeners still see the object where it was before.
            nextGameObject.transform.position = GetSpawnPosition();

            // Recording the time and picking the next frequency happen only on a completed spawn.
            _lastSpawnTimestamp = Time.time;
            DetermineNextFrequency();
        }

        protected virtual Vector3 GetSpawnPosition()
        {
            // Defaults to the spawner's own position.
            return transform.position;
        }
    }
}
