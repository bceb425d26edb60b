/*
 * Maps segment ids to MMHealthBar instances from the inspector so MultiHealth can drive each bar
 * by id. The map is filled in Awake and again whenever Initialization is called, as
 * MultiHealth.Revive does. Calls with unknown ids do nothing or return false.
 */
using System.Collections.Generic;
using MoreMountains.Tools;
using UnityEngine;

namespace CyviLix.PSG.Runtime.Health.Components
{
    public class MultiHealthBar : MonoBehaviour
    {
        [SerializeField]
        private HealthBarSegment[] _healthBarSegments;
        
        // store all healthbar with id, using for fast get healthbar
        private Dictionary<string, MMHealthBar> _mapIdHealthBar = new Dictionary<string, MMHealthBar>();
        
        protected virtual void Awake()
        {
            Initialization();
        }

        public virtual void Initialization()
        {
            if (_healthBarSegments != null)
            {
                foreach (var healthBarSegment in _healthBarSegments)
                {
                    // For a duplicate id the first bar stays in the map, but the duplicate bar is
                    // still initialized below.
                    if (!_mapIdHealthBar.ContainsKey(healthBarSegment.Id))
                    {
                        _mapIdHealthBar.Add(healthBarSegment.Id, healthBarSegment.HealthBar);
                    }
                    healthBarSegment.HealthBar?.Initialization();
                }
            }
        }

        public virtual void UpdateBar(string id, float currentHealth, float minHealth, float maxHealth, bool show)
        {
            // Unknown ids are ignored, and a null bar stored under a known id is skipped by the
            // null-conditional.
            if (_mapIdHealthBar.ContainsKey(id))
            {
                _mapIdHealthBar[id]?.UpdateBar(currentHealth, minHealth, maxHealth, show);
            }
        }

        public virtual bool BarIsShown(string id)
        {
            if (!_mapIdHealthBar.ContainsKey(id))
            {
                return false;
            }
            // A null bar counts as not shown.
            return _mapIdHealthBar[id]?.BarIsShown() ?? false;
        }
        
        public virtual void ShowBar(string id, bool state)
        {
            if (_mapIdHealthBar.ContainsKey(id))
            {
                _mapIdHealthBar[id]?.ShowBar(state);
            }
        }

        [System.Serializable]
        public class HealthBarSegment
        {
            [field: SerializeField]
            public string Id { get; protected set; }
            
            [field: SerializeField]
            public MMHealthBar HealthBar { get; protected set; }
        }
    }
}
