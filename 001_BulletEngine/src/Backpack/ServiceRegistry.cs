/*
 * Type-keyed service list filled by injectors. Add uses Dictionary.Add, so a second instance under
 * the same T throws.
 */
using System;
using System.Collections.Generic;

namespace Backpack {

public sealed class ServiceRegistry
{
    private readonly Dictionary<Type, object> services_ = new Dictionary<Type, object>();

    public Dictionary<Type, object> Services => services_;

    public void Add<T>(T instance)
    {
        services_.Add(typeof(T), instance);
    }
}

}  // namespace Backpack
