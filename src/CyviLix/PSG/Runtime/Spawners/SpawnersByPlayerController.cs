/*
 * Keeps a list of TimedSpawners and switches them together. AddSpawner applies the current initial
 * state to each spawner as it is stored. Changing the initial state later leaves spawners already
 * in the list untouched. TurnSpawnOn and TurnSpawnOff reach only spawners in the list.
 */
using System.Collections.Generic;
using MoreMountains.TopDownEngine;
using UnityEngine;

namespace CyviLix.PSG.Runtime.Spawners
{
    public class SpawnersByPlayerController
    {
        public enum OnState { On, Off };

        protected List<TimedSpawner> spawners = new();
        /// <summary>
        /// Starts as On, the enum's first member, until SetInitialState is called.
        /// </summary>
        protected OnState initialState;

        public void AddSpawner(
            TimedSpawner spawner
        )
        {
            if (initialState == OnState.On)
                spawner.TurnSpawnOn();
            else
                spawner.TurnSpawnOff();

            // No duplicate check is made, so adding the same spawner twice stores it twice.
            spawners.Add(spawner);
        }

        public void ClearSpawners()
        {
            spawners.Clear();
        }

        public void TurnSpawnOff()
        {
            foreach (TimedSpawner timedSpawner in spawners)
                timedSpawner.TurnSpawnOff();
        }

        public void TurnSpawnOn()
        {
            foreach (TimedSpawner timedSpawner in spawners)
                timedSpawner.TurnSpawnOn();
        }

        public void SetInitialState(OnState state)
        {
            initialState = state;
        }
    }
}
