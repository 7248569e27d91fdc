/*
 * Relays each string passed to SendEvent to every listener registered on the serializable onEvent.
 */
using UnityEngine;
using UnityEngine.Events;

public class AnimatorEventHelper : MonoBehaviour
{
    [System.Serializable]
    public class UnityStringEnvent : UnityEvent<string> {};

    public UnityStringEnvent onEvent;

    public void SendEvent(string name)
    {
        onEvent.Invoke(name);
    }
}
