using System;
using UnityEngine;

namespace DaBois.Utilities
{
    /// <summary>
    /// A countdown that starts when made. Tick is true once, in the frame the time runs out, and
    /// the timer then stops until Reset or SetTime starts it again.
    /// </summary>
    [Serializable]
    public class Timer
    {
        [SerializeField]
        private float _time;
        private float _remaining;
        private bool _running;

        public bool Running => _running;

        public Timer(float time)
        {
            SetTime(time);
        }

        public bool Tick()
        {
            if (!_running)
            {
                return false;
            }

            _remaining -= Time.deltaTime;
            if (_remaining <= 0)
            {
                _running = false;
                return true;
            }
            return false;
        }

        public void Reset()
        {
            _remaining = _time;
            _running = true;
        }

        public void SetTime(float time)
        {
            _time = time;
            Reset();
        }

        /// <summary>
        /// Stops the countdown without Tick reporting it.
        /// </summary>
        public void Clear()
        {
            _running = false;
        }
    }
}
