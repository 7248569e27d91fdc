using System.Collections.Generic;
using BulletEngine.TaskInstances;
using UnityEngine;

namespace BulletEngine {

/// <summary>
/// Single scene object that ticks every playing task instance on the fixed timestep. Play gives a
/// task one zero-time update right away and keeps it only if it has not ended. FixedUpdate updates
/// the list and then removes the tasks that ended or were stopped during the tick.
/// </summary>
public sealed class BulletEngineRunner : MonoBehaviour
{
    private static BulletEngineRunner activeRunner_ = null;

    private readonly List<TaskInstance> playingInstances_ = new List<TaskInstance>(10);
    private readonly List<TaskInstance> removalInstances_ = new List<TaskInstance>(10);
    private bool isUpdating_ = false;

    public static BulletEngineRunner GetActiveRunner()
    {
        // Unity's null check is also true for a destroyed runner, so a new one is created after
        // the old object is gone.
        if (activeRunner_ == null)
        {
            GameObject newGo = new GameObject("[BulletEngineRunner]");
            activeRunner_ = newGo.AddComponent<BulletEngineRunner>();
        }
        return activeRunner_;
    }

    public void Play(TaskInstance taskInstance)
    {
        // A task that finishes in this zero-time update is never listed or ticked.
        bool isEnded = taskInstance.Update(0);
        if (isEnded == false)
        {
            playingInstances_.Add(taskInstance);
        }
    }

    public void Stop(TaskInstance taskInstance)
    {
        taskInstance.Kill();
        // During a tick the list is being indexed, so the task is removed with the tick's other
        // removals.
        if (isUpdating_)
        {
            removalInstances_.Add(taskInstance);
        }
        else
        {
            playingInstances_.Remove(taskInstance);
        }
    }

    private void FixedUpdate()
    {
        float dt = Time.fixedDeltaTime;

        removalInstances_.Clear();

        /// update

        isUpdating_ = true;
        // Count is read on every pass, so instances that Play appends during this loop, such as
        // subtasks, are also updated in this tick.
        for (int i = 0; i < playingInstances_.Count; i++)
        {
            TaskInstance instance = playingInstances_[i];
            bool isEnd = instance.Update(dt);
            if (isEnd == true)
            {
                removalInstances_.Add(instance);
            }
        }
        isUpdating_ = false;

        /// remove

        int numRemovals = removalInstances_.Count;
        // Removal runs after the loop, so the indexes used above do not shift while it runs.
        for (int i = 0; i < numRemovals; i++)
        {
            TaskInstance instance = removalInstances_[i];
            // A task that Stop ended during this tick's updates may be listed twice.
            if (playingInstances_.Contains(instance))
            {
                playingInstances_.Remove(instance);
            }
        }
    }
}

}
