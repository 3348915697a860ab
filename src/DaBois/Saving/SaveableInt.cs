using UnityEngine;

namespace DaBois.Saving
{
    /// <summary>
    /// An int saved under a key, read back as its default until it is first set.
    /// </summary>
    public class SaveableInt
    {
        private readonly string _key;
        private readonly int _defaultValue;

        public SaveableInt(string key, int defaultValue)
        {
            _key = key;
            _defaultValue = defaultValue;
        }

        public int Value
        {
            get { return PlayerPrefs.GetInt(_key, _defaultValue); }
            set { PlayerPrefs.SetInt(_key, value); }
        }
    }
}
