/*
 * Pause menu that passes pause, main-menu and restart requests to LevelManager and turns its pause
 * notifications into UI events.
 */
using UnityEngine;
using UnityEngine.Events;

public class PauseMenu : MonoBehaviour {
    [System.Serializable]
    public class boolEvent : UnityEvent<bool> { }

    [SerializeField]
    private boolEvent _onPause = default;
    [SerializeField]
    private UnityEvent _onPaused = default;
    [SerializeField]
    private UnityEvent _onUnpaused = default;



    /// <summary>
    /// Reports the unpaused state once at start, then subscribes so that later pause changes reach
    /// the events.
    /// </summary>
    private void Start() {
        _onPause.Invoke(false);
        LevelManager.Instance.OnPause += OnPaused;
    }

    private void OnPaused(bool paused) {
        _onPause.Invoke(paused);
        if (paused) {
            _onPaused.Invoke();
        } else {
            _onUnpaused.Invoke();
        }
    }

    public void Pause(bool pause) {
        LevelManager.Instance.Pause(pause);
    }
    public void MainMenu() {
        LevelManager.Instance.MainMenu();
    }
    public void Restart() {
        LevelManager.Instance.RestartGame();
    }
}
