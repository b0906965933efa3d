// Stand-ins for the packages the engine project brings: UnityEngine.Events, TMPro, MEC and Berry.Utils.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent
    {
        readonly List<UnityAction> mListeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => mListeners.Add(call);
        public void RemoveListener(UnityAction call) => mListeners.Remove(call);
        public void Invoke() { foreach (var call in mListeners.ToArray()) call(); }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> mListeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => mListeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => mListeners.Remove(call);
        public void Invoke(T0 arg0) { foreach (var call in mListeners.ToArray()) call(arg0); }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour { public string text = ""; }
}

namespace MEC
{
    /// <summary>Coroutines that yield the game time to go on at; run by EngineHost with the engine's own.</summary>
    public static class Timing
    {
        public const float WaitForOneFrame = float.NegativeInfinity;
        public static float WaitForSeconds(float waitTime) => Time.time + waitTime;
        public static void RunCoroutine(IEnumerator<float> coroutine) => EngineHost.StartCoroutine(null, coroutine, null);
    }
}

// MEC's extension methods stand in the global namespace, where the scripts call them without a using.
public static class MECExtensionMethods
{
    /// <summary>Ends the coroutine once the object is destroyed.</summary>
    public static IEnumerator<float> CancelWith(this IEnumerator<float> coroutine, GameObject gameObject) => coroutine.CancelWith(() => gameObject != null);

    /// <summary>Ends the coroutine once the condition returns false.</summary>
    public static IEnumerator<float> CancelWith(this IEnumerator<float> coroutine, Func<bool> condition)
    {
        while (condition() && coroutine.MoveNext()) yield return coroutine.Current;
    }

    /// <summary>Waits while the object is inactive and ends once it is destroyed.</summary>
    public static IEnumerator<float> PauseWith(this IEnumerator<float> coroutine, GameObject gameObject)
    {
        while (gameObject)
        {
            if (!gameObject.activeInHierarchy) yield return MEC.Timing.WaitForOneFrame;
            else if (coroutine.MoveNext()) yield return coroutine.Current;
            else yield break;
        }
    }
}

namespace Berry.Utils
{
    public struct int2
    {
        public int x, y;
        public int2(int x, int y) { this.x = x; this.y = y; }
        public override string ToString() => $"({x}, {y})";
    }

    public enum Side { Null, Left, Right, Top, Bottom, TopLeft, TopRight, BottomLeft, BottomRight }
}
