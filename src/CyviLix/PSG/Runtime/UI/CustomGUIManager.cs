/*
 * Extends the TopDownEngine GUI manager with health bars bound to inspector-set Ids. It routes
 * each health update to every bar matching both the player and the health Id.
 */
using System;
using MoreMountains.Tools;
using MoreMountains.TopDownEngine;
using UnityEngine;

namespace CyviLix.PSG.Runtime.UI
{
    public class CustomGUIManager : GUIManager
    {
        [SerializeField] protected BindingHealthBar[] bindingHealthBars;

        public static CustomGUIManager Instance
        {
            // Throws when the GUIManager singleton exists but is a different type.
            get
            {
                var instance = MMSingleton<GUIManager>.Instance as CustomGUIManager;
                if (instance == null)
                    throw new Exception("GUIManager.Instance is not CustomGUIManager");
                return instance;
            }
        }

        /// <summary>
        /// Relies on Unity's implicit conversion from Object to bool, so this is false when the
        /// singleton is missing or not a CustomGUIManager.
        /// </summary>
        public static bool HasInstance => MMSingleton<GUIManager>.Instance as CustomGUIManager;

        public virtual void UpdateHealthBar(float currentHealth, float minHealth, float maxHealth, string playerID,
            string healthId)
        {
            if (bindingHealthBars == null)
                return;

            if (bindingHealthBars.Length == 0)
                return;

            // Every binding that matches is updated, so a single call can drive several bars.
            foreach (var barData in bindingHealthBars)
            {
                if (barData.HealthBar == null)
                    continue;

                if (barData.HealthBar.PlayerID != playerID)
                    continue;

                if (barData.Id != healthId)
                    continue;

                barData.HealthBar.UpdateBar(currentHealth, minHealth, maxHealth);
            }
        }

        /// <summary>
        /// Serialized pairing of a health Id with the bar it feeds, filled in through the
        /// inspector.
        /// </summary>
        [Serializable]
        public class BindingHealthBar
        {
            [field: SerializeField] public string Id { get; protected set; }
            [field: SerializeField] public MMProgressBar HealthBar { get; protected set; }
        }
    }
}
