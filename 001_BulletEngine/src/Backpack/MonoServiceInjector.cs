using UnityEngine;

namespace Backpack {

/// <summary>
/// Registers every active MonoServiceRegistry with the Locator when this component awakes.
/// </summary>
public sealed class MonoServiceInjector : MonoBehaviour
{
    private void Awake()
    {
        FindAndRegisterRegistries();
    }

    private void FindAndRegisterRegistries()
    {
        Debug.Log("FindAndRegisterRegistries", this);
        // FindObjectsOfTypeAll also returns inactive objects, prefab assets and hidden internal
        // objects, so the result is filtered below.
        MonoServiceRegistry[] registries = Resources.FindObjectsOfTypeAll<MonoServiceRegistry>();
        for (int i = 0; i < registries.Length; i++)
        {
            MonoServiceRegistry registry = registries[i];
            if (IsAliveRegistry(registry))
            {
                registry.TryRegisterServices();
            }
        }
    }

    /// <summary>
    /// Asset and hidden objects carry hide flags, and inactive objects never awake or get destroyed
    /// as the scene runs; only active registries whose transform has no hide flags are registered.
    /// </summary>
    private static bool IsAliveRegistry(MonoServiceRegistry registry)
    {
        return registry.transform.hideFlags == HideFlags.None && registry.gameObject.activeInHierarchy;
    }
}

}  // namespace Backpack
