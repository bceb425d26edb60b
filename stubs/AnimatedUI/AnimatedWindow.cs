// Stand-in for AnimatedUI's AnimatedWindow (not served by any registry): Show and Hide set the window's
// state and raise their completion events; there is no animation to wait for.
using System;
using UnityEngine;

namespace AnimatedUI
{
    public class AnimatedWindow : MonoBehaviour
    {
        public event Action OnShowComplete;
        public event Action OnHideComplete;

        public bool IsShown { get; private set; }

        public void Show()
        {
            IsShown = true;
            OnShowComplete?.Invoke();
        }

        public void Hide()
        {
            IsShown = false;
            OnHideComplete?.Invoke();
        }
    }
}
