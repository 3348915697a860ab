/*
 * Holds a serialized minimum and maximum and returns a random float between them from GetRandom,
 * using Unity's Random.Range with the stored pair.
 */
using System;
using UnityEngine;

namespace DaBois.Utilities
{
    /// <summary>
    /// A range of values from MinRange to MaxRange.
    /// </summary>
    [Serializable]
    public class AdvanceRange
    {
        [SerializeField]
        private float _min;
        [SerializeField]
        private float _max;

        public float MinRange => _min;
        public float MaxRange => _max;

        public AdvanceRange(float min, float max)
        {
            _min = min;
            _max = max;
        }

        public float GetRandom()
        {
            return UnityEngine.Random.Range(_min, _max);
        }
    }
}
