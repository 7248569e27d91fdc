using System.Collections;

/// <summary>
/// One queued action; GameActionState runs its coroutine to the end before the next item.
/// </summary>
public sealed class GameActionItem
{
    public IEnumerator action;
}
