/*
 * Keeps one service context per id alive across scene loads. The first instance with a given id
 * injects its services and is marked DontDestroyOnLoad. Later instances with the same id destroy
 * their own GameObject, and the ids stay in a static set for the whole process.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Backpack {

public sealed class ApplicationScopedContext : ScopedContextBase
{
    [SerializeField]
    private string contextId = "default";

    private static readonly HashSet<string> registeredContextIds_ = new HashSet<string>();

    protected override void OnAwake()
    {
        // An empty or null id only logs an error, so nothing is injected and the object is neither
        // kept nor destroyed.
        if (contextId == null || contextId.Length <= 0)
        {
            Debug.LogError("You should specify context id to this application context", this);
        }
        else if (registeredContextIds_.Contains(contextId))
        {
            Debug.LogWarning("Duplicated context id, it will be destroyed by itself, its usually okay", this);
            // The duplicate injected nothing, so its OnDestroy uninjects nothing.
            Destroy(gameObject);
        }
        else
        {
            registeredContextIds_.Add(contextId);

            RunServiceInjectors();

            DontDestroyOnLoad(gameObject);
        }
    }
}

}  // namespace Backpack
