using UnityEngine;

namespace DaBois.Saving
{
    /// <summary>
    /// Writes the saved values to disk.
    /// </summary>
    public class SaveManager
    {
        private static SaveManager _instance;

        public static SaveManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new SaveManager();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Saving is always done at once here, so async has no effect.
        /// </summary>
        public void Save(bool async)
        {
            PlayerPrefs.Save();
        }
    }
}
