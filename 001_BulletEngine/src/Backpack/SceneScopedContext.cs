namespace Backpack {

/// <summary>
/// Scene-scoped context: its services are injected on Awake and removed when the scene destroys it.
/// </summary>
public sealed class SceneScopedContext : ScopedContextBase
{
}

}  // namespace Backpack
