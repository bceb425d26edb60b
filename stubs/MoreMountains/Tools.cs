// Stand-in for the TopDownEngine asset's MoreMountains.Tools and MoreMountains.Feedbacks (not served by any
// registry): singleton, events, progress and health bars, object pooler, feedbacks, component look-ups.
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

namespace MoreMountains.Tools
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class MMInspectorGroupAttribute : Attribute
    {
        public MMInspectorGroupAttribute(string groupName, bool closedByDefault, int groupColorIndex, bool requiresSetup = false) { }
    }

    public static class MMGameObjectExtensions
    {
        public static T MMGetComponentNoAlloc<T>(this GameObject @this) where T : Component => @this.GetComponent<T>();
    }

    public class MMSingleton<T> : MonoBehaviour where T : Component
    {
        protected static T _instance;

        public static bool HasInstance => _instance != null;
        /// <summary>
        /// Gives null when no instance has woken yet, while the library's MMSingleton finds or
        /// creates an instance on first access.
        /// </summary>
        public static T Instance => _instance;

        protected virtual void Awake() => _instance = this as T;
    }

    public interface MMEventListener<T>
    {
        void OnMMEvent(T eventType);
    }

    public static class MMEventManager
    {
        private static readonly Dictionary<Type, List<object>> Listeners = new();

        public static void AddListener<T>(MMEventListener<T> listener) where T : struct
        {
            if (!Listeners.TryGetValue(typeof(T), out var list))
                Listeners[typeof(T)] = list = new List<object>();
            if (!list.Contains(listener))
                list.Add(listener);
        }

        public static void RemoveListener<T>(MMEventListener<T> listener) where T : struct =>
            Listeners.GetValueOrDefault(typeof(T))?.Remove(listener);

        public static void TriggerEvent<T>(T newEvent) where T : struct
        {
            foreach (var listener in Listeners.GetValueOrDefault(typeof(T))?.ToArray() ?? Array.Empty<object>())
                ((MMEventListener<T>)listener).OnMMEvent(newEvent);
        }
    }

    public static class EventRegister
    {
        public static void MMEventStartListening<T>(this MMEventListener<T> caller) where T : struct => MMEventManager.AddListener(caller);
        public static void MMEventStopListening<T>(this MMEventListener<T> caller) where T : struct => MMEventManager.RemoveListener(caller);
    }

    public class MMProgressBar : MonoBehaviour
    {
        public string PlayerID;
        public TMP_Text PercentageText;
        public string TextPrefix = "";
        public string TextSuffix = "";
        public string TextFormat = "0";
        public bool DisplayTotal;
        public string TotalSeparator = "/";

        protected string _updatedText;

        /// <summary>Fill from 0 to 1.</summary>
        public float BarProgress { get; protected set; }

        public virtual void UpdateBar(float currentValue, float minValue, float maxValue)
        {
            BarProgress = maxValue > minValue ? Mathf.Clamp01((currentValue - minValue) / (maxValue - minValue)) : 0f;
            UpdateText();
        }

        protected virtual void UpdateText()
        {
            ComputeUpdatedText();
            if (PercentageText != null)
                PercentageText.text = _updatedText;
        }

        protected virtual void ComputeUpdatedText() =>
            _updatedText = TextPrefix + (BarProgress * 100f).ToString(TextFormat) + TextSuffix;
    }

    public class MMHealthBar : MonoBehaviour
    {
        protected bool _shown;

        public float BarProgress { get; protected set; } = 1f;

        public virtual void Initialization()
        {
            BarProgress = 1f;
            _shown = false;
        }

        public virtual void UpdateBar(float currentHealth, float minHealth, float maxHealth, bool show)
        {
            BarProgress = maxHealth > minHealth ? Mathf.Clamp01((currentHealth - minHealth) / (maxHealth - minHealth)) : 0f;
            if (show)
                _shown = true;
        }

        public virtual bool BarIsShown() => _shown;
        public virtual void ShowBar(bool state) => _shown = state;
    }

    public abstract class MMObjectPooler : MonoBehaviour
    {
        public abstract GameObject GetPooledGameObject();
    }

    /// <summary>Fills its pool with inactive clones on Awake; an inactive one is handed out.</summary>
    public class MMSimpleObjectPooler : MMObjectPooler
    {
        public GameObject GameObjectToPool;
        public int PoolSize = 20;
        public bool PoolCanExpand = true;

        protected readonly List<GameObject> _pool = new();

        protected virtual void Awake()
        {
            for (var i = 0; i < PoolSize; i++)
                AddOneObjectToThePool();
        }

        protected virtual GameObject AddOneObjectToThePool()
        {
            var pooled = Instantiate(GameObjectToPool);
            pooled.SetActive(false);
            _pool.Add(pooled);
            return pooled;
        }

        public override GameObject GetPooledGameObject() =>
            _pool.FirstOrDefault(o => o != null && !o.activeInHierarchy) ?? (PoolCanExpand ? AddOneObjectToThePool() : null);
    }
}

namespace MoreMountains.Feedbacks
{
    public static class MMFeedbackStaticMethods
    {
        public static T MMFGetComponentNoAlloc<T>(this GameObject @this) where T : Component => @this.GetComponent<T>();
    }

    public class MMFeedbacks : MonoBehaviour
    {
        public GameObject Owner { get; protected set; }
        public int PlayCount { get; protected set; }

        public virtual void Initialization(GameObject owner) => Owner = owner;
        /// <summary>
        /// Only counts the call and plays nothing, unlike the library's MMFeedbacks, which plays
        /// each of its feedbacks.
        /// </summary>
        public virtual void PlayFeedbacks(Vector3 position, float feedbacksIntensity = 1f) => PlayCount++;
    }
}
