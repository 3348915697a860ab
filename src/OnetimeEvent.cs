/*
 * Fires one event the first time this id starts and another event on every later start,
 * remembering the first run with a PlayerPrefs flag keyed by the id.
 */
using UnityEngine;
using UnityEngine.Events;

public class OnetimeEvent : MonoBehaviour {
    [SerializeField]
    private int _id = 0;
    [SerializeField]
    private UnityEvent _onFirstTime = default;
    [SerializeField]
    private UnityEvent _onSubsequentTimes = default;

    private const string _key = "OneTime_";

    private void Start() {
        if(PlayerPrefs.GetInt(_key + _id, 0) == 0) {
            _onFirstTime.Invoke();
        } else {
            _onSubsequentTimes.Invoke();
        }
        PlayerPrefs.SetInt(_key + _id, 1);
    }
}
