/// <summary>
/// A task control that TasksManager sends the player's clicks to while a task is open.
/// </summary>
public interface ITaskClickable
{
    void OnClickDown();
    void OnClickUp();
    void OnClickDrag();
}
