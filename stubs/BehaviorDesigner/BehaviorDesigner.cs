// Stand-in for Behavior Designer: the behaviour tree component, task statuses and the
// WithinDistance conditional task. Nothing runs the tree's tasks here.
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    public class BehaviorTree : Behaviour
    {
    }
}

namespace BehaviorDesigner.Runtime.Tasks
{
    public enum TaskStatus
    {
        Failure,
        Success,
        Running
    }
}

namespace BehaviorDesigner.Runtime.Tasks.Movement
{
    /// <summary>
    /// Succeeds when the target object is within magnitude units of the task's owner, else fails.
    /// </summary>
    public class WithinDistance
    {
        public GameObject Owner;
        public GameObject targetObject;
        public float magnitude = 5;

        public virtual TaskStatus OnUpdate()
        {
            return (targetObject.transform.position - Owner.transform.position).magnitude <= magnitude ? TaskStatus.Success : TaskStatus.Failure;
        }
    }
}
