/*
 * Heals whoever picks this item up, after the base pick logic runs. A MultiHealth gets
 * _receiveHealth on the segment named _healthId. Otherwise TopDownEngine's Health receives it. At
 * most one component is healed, and a picker with neither gets nothing.
 */
using CyviLix.PSG.Runtime.Health.Components;
using CyviLix.PSG.Runtime.UI;
using MoreMountains.Tools;
using MoreMountains.TopDownEngine;
using UnityEngine;

namespace CyviLix.PSG.Runtime.Pickables
{
    public class HealthPickable : PickableItem
    {
        [SerializeField] private string _healthId;

        [SerializeField] private float _receiveHealth;

        protected override void Pick(GameObject picker)
        {
            base.Pick(picker);
			
			MultiHealth multiHealth = picker.gameObject.MMGetComponentNoAlloc<MultiHealth>();
			if (multiHealth != null)
			{
				multiHealth.ReceiveHealth(_healthId, _receiveHealth, picker);
				return;
			}

			MoreMountains.TopDownEngine.Health health = picker.gameObject.MMGetComponentNoAlloc<MoreMountains.TopDownEngine.Health>();
			if (health != null)
				health.ReceiveHealth(_receiveHealth, picker);
		}
    }
}
