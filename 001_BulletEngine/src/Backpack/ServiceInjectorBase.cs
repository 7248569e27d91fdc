/*
 * Component that fills a registry with the services its context injects.
 */
using UnityEngine;

namespace Backpack {

public abstract class ServiceInjectorBase : MonoBehaviour
{
    public abstract void InjectServices(ServiceRegistry registry);
}

}  // namespace Backpack
