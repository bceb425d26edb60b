/*
 * Groups string identifiers for health-related values under a nested static class.
 */
using UnityEngine;

namespace _Project.Develop.CompanyName.PSG.Shared
{
    public class SharedConstants
    {
        public static class Health
        {
            /// <summary>
            /// These are writable static fields, so any reassignment changes them for all readers.
            /// </summary>
            public static string HealthId = "health";
            public static string ArmorId = "armor";
        }
    }
}
