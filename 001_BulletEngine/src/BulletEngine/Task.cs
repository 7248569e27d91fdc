/*
 * Shared description of a step whose CreateTaskInstance builds a runnable instance bound to the
 * given context.
 */
using BulletEngine.TaskInstances;
using UnityEngine;

namespace BulletEngine {

public abstract class Task
{
    public abstract TaskInstance CreateTaskInstance(TaskContext context);
}

}
