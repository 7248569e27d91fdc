/*
 * Process-wide map from a Type key to a single instance. Inject refuses a key that is already
 * taken. Uninject removes an entry only when given the same instance that was stored. Resolve
 * casts the stored object. For a key that is absent, Uninject and Resolve throw
 * KeyNotFoundException from the dictionary indexer.
 */
using System;
using System.Collections.Generic;

namespace Backpack {

public static class Locator {
    private static readonly Dictionary<Type, object> injectedInstances_ = new Dictionary<Type, object>();

    public static void Inject<T>(T instance)
    {
        // The generic form keys by the compile-time T, which can differ from the instance's
        // runtime type.
        Inject(typeof(T), instance);
    }

    public static void Inject(Type type, object instance)
    {
        if (injectedInstances_.ContainsKey(type))
        {
            throw new Exception("Already injected type");
        }

        injectedInstances_[type] = instance;
    }

    public static void Uninject<T>(T instance)
    {
        Uninject(typeof(T), instance);
    }

    public static void Uninject(Type type, object instance)
    {
        object currInstance = injectedInstances_[type];
        // The check is by reference, so another instance of the same type cannot remove the one
        // that is stored.
        if (currInstance != instance)
        {
            throw new Exception("Not injected instance");
        }

        injectedInstances_.Remove(type);
    }

    public static T Resolve<T>()
    {
        return (T)injectedInstances_[typeof(T)];
    }
}

}  // namespace Backpack
