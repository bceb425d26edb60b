/*
 * Serializable value type carrying one session's counters (gold, kills, gathered resources, boss
 * outcome, run level and meta experience); in default(SessionRewardData) every number is 0 and
 * bossDefeated is false.
 */
using System;
using CyviLix.PSG.Runtime;
using UnityEngine;

namespace CyviLix.PSG.Runtime.Meta.SessionRewards.DTO
{
    /// <summary>
    /// Данные сессии для расчета награды
    /// </summary>
    [Serializable]
    public struct SessionRewardData
    {
        public int goldEarned;
        public int enemiesKilled;
        public int resourcesGathered;
        public bool bossDefeated;
        public int runLevel;
        public int metaExpEarned;
    }
}
