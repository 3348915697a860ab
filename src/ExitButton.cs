/*
 * Forwards exit requests to the exit confirmation window rather than quitting directly.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ExitButton : MonoBehaviour
{
    public void Exit()
    {
        ExitConfirmationWindow.Instance.TryExit();
    }
}
