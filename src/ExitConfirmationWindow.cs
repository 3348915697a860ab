/*
 * Exit confirmation dialog reached through a static instance: the container starts hidden, TryExit
 * shows it, CancelExit hides it and ConfirmExit quits the application.
 */
using UnityEngine;

public class ExitConfirmationWindow : MonoBehaviour {
    private static ExitConfirmationWindow _instance;
    [SerializeField]
    private GameObject _container = default;
    public static ExitConfirmationWindow Instance => _instance;

    private void Awake() {
        _instance = this;
        _container.SetActive(false);
    }

    public void TryExit() {
        _container.SetActive(true);
    }
    public void CancelExit() {
        _container.SetActive(false);
    }
    public void ConfirmExit() {
        Application.Quit();
    }
}
