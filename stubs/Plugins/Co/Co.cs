// Replacement for the missing Co coroutine helper: coroutines run on a hidden object kept across scene loads,
// so they go on whatever object asked for them.
using System;
using System.Collections;
using UnityEngine;

public static class Co
{
    public static Coroutine Run(IEnumerator routine) { return Hidden<CoRunner>.Instance.StartCoroutine(routine); }
    public static Coroutine Delay(Action action, float seconds) { return Run(DelayRoutine(action, seconds)); }
    public static void Stop(Coroutine coroutine) { Hidden<CoRunner>.Instance.StopCoroutine(coroutine); }

    static IEnumerator DelayRoutine(Action action, float seconds)
    {
        yield return new WaitForSeconds(seconds);
        action();
    }
}

sealed class CoRunner : MonoBehaviour
{
}

// The hidden object that hosts a library's per-frame work, made on first use (again after everything was destroyed).
static class Hidden<T> where T : MonoBehaviour
{
    static T instance_;

    internal static T Instance
    {
        get
        {
            if (instance_ == null)
            {
                var go = new GameObject(typeof(T).Name);
                go.hideFlags = HideFlags.HideAndDontSave;
                UnityEngine.Object.DontDestroyOnLoad(go);
                instance_ = go.AddComponent<T>();
            }
            return instance_;
        }
    }
}
