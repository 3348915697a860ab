/*
 * Behaviour tree condition that succeeds when WithinDistance would fail and fails when it would
 * succeed, while any other status, such as Running, passes through unchanged.
 */
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime.Tasks.Movement;
public class OutsideDistance : WithinDistance
{
    public override TaskStatus OnUpdate()
    {
        var status = base.OnUpdate();   
        if (status == TaskStatus.Success) return TaskStatus.Failure;
        else if(status == TaskStatus.Failure) return TaskStatus.Success;
        return status;  
    }
}
