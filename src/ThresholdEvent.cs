/*
 * Checks a value against each configured threshold and fires every event whose threshold it
 * reaches; for example, 0.7 fires thresholds 0.5 and 0.7 but not 0.8.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class ThresholdEvent : MonoBehaviour {
    [SerializeField]
    private ThresholdData[] _thresholds = default;

    [Serializable]
    public class ThresholdData {
        [SerializeField]
        private float _value = .5f;
        [SerializeField]
        private UnityEvent _event = default;

        public void TryTrigger(float value) {
            if (value >= _value) {
                _event.Invoke();
            }
        }
    }

    public void TriggerThreshold(float value) {
        for (int i = 0; i < _thresholds.Length; i++) {
            _thresholds[i].TryTrigger(value);
        }
    }
}
