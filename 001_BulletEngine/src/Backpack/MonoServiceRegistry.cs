/*
 * Scene component that injects a serialized list of MonoBehaviours into Locator, each under its
 * runtime type. Registration runs at most once per component. A service whose type is already held
 * is logged and skipped. Only the services that were injected are remembered, and OnDestroy
 * uninjects exactly those.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Backpack {

public sealed class MonoServiceRegistry : MonoBehaviour
{
    [SerializeField]
    private MonoBehaviour[] services;

    private readonly List<MonoBehaviour> registeredServices_ = new List<MonoBehaviour>();

    private bool wasRegistered_ = false;

    private void OnDestroy()
    {
        UnregisterServices();
    }

    public void TryRegisterServices()
    {
        if (wasRegistered_)
        {
            return;
        }

        // The flag is set before registering, so a second call does nothing even if every
        // injection failed.
        wasRegistered_ = true;

        RegisterServices();
    }

    private void RegisterServices()
    {
        if (services == null || services.Length <= 0)
        {
            return;
        }

        int servicesCount = services.Length;
        for (int idx = 0; idx < servicesCount; idx++)
        {
            MonoBehaviour serviceInstance = services[idx];
            // The runtime type is the key, so the service is resolved by its own class, not by a
            // base class or interface.
            Type serviceType = serviceInstance.GetType();

            Debug.LogFormat(serviceInstance, "Try to inject service: {0}", serviceType);

            try
            {
                Locator.Inject(serviceType, serviceInstance);
                // Reached only when Inject did not throw, so a skipped duplicate is never later
                // uninjected by this registry.
                registeredServices_.Add(serviceInstance);
            }
            catch (Exception exception)
            {
                Debug.LogWarning(exception.Message, serviceInstance);
            }
        }
    }

    private void UnregisterServices()
    {
        int servicesCount = registeredServices_.Count;
        for (int idx = 0; idx < servicesCount; idx++)
        {
            MonoBehaviour serviceInstance = registeredServices_[idx];
            Type serviceType = serviceInstance.GetType();

            Debug.LogFormat("Try to uninject service: {0}", serviceType);
            Locator.Uninject(serviceType, serviceInstance);
        }

        registeredServices_.Clear();
    }
}

}  // namespace Backpack
