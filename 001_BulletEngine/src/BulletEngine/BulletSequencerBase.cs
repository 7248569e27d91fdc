using BulletEngine.TaskInstances;
using UnityEngine;
using UnityEngine.Assertions;

namespace BulletEngine {

/// <summary>
/// Base component that links tasks to the game. It builds a root context for the named emitter and
/// starts the task's instance on the shared runner. Subclasses supply player position, emitter
/// lookup and bullet creation and removal, which contexts call back into while tasks run.
/// </summary>
public abstract class BulletSequencerBase : MonoBehaviour, IBulletSequencer
{
    private void Awake()
    {
        OnAwake();
    }

    /// implementation of `IBulletSequencer`

    public TaskInstance Play(Task task)
    {
        // A null emitter name is passed on to GetEmitter, and the subclass decides what it
        // resolves to.
        return Play(null, task);
    }

    public TaskInstance Play(string emitterName, Task task)
    {
        TaskInstance instance = task.CreateTaskInstance(CreateNewContext(emitterName));
        Play(instance);
        return instance;
    }

    public void Play(TaskInstance taskInstance)
    {
        BulletEngineRunner runner = BulletEngineRunner.GetActiveRunner();
        runner.Play(taskInstance);
    }

    public void Stop(TaskInstance taskInstance)
    {
        BulletEngineRunner runner = BulletEngineRunner.GetActiveRunner();
        runner.Stop(taskInstance);
    }

    public abstract Vector2 GetPlayerPosition();

    public abstract IBullet GetEmitter(string emitterName);

    public abstract IBullet CreateBullet(string bulletType, Vector3 position3D, float direction);

    public abstract void RemoveBullet(IBullet bullet);

    private TaskContext CreateNewContext(string emitterName)
    {
        IBullet emitter = GetEmitter(emitterName);
        // A root context with no parent, so its variables start from a single empty scope.
        TaskContext context = new TaskContext(null, emitter, this);
        return context;
    }

    protected virtual void OnAwake()
    {
    }
}

}  // namespace BulletEngine
