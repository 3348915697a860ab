using UnityEngine;

namespace DaBois.Saving
{
    /// <summary>
    /// An asset naming a save key and its default value. Saveable reads and writes the saved
    /// value; SaveManager writes it to disk.
    /// </summary>
    public class SaveableAssetInt : ScriptableObject
    {
        [SerializeField]
        private string _key;
        [SerializeField]
        private int _defaultValue;

        private SaveableInt _saveable;

        public SaveableInt Saveable
        {
            get
            {
                if (_saveable == null)
                {
                    _saveable = new SaveableInt(_key, _defaultValue);
                }
                return _saveable;
            }
        }

        public int Value => Saveable.Value;
    }
}
