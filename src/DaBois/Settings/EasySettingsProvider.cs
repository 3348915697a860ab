using System.Reflection;
using UnityEngine;

namespace DaBois.Settings
{
    /// <summary>
    /// A settings asset loaded from Resources on first use; RuntimeInit makes the loaded asset the
    /// shared instance.
    /// </summary>
    public abstract class EasySettingsProvider<T> : ScriptableObject where T : EasySettingsProvider<T>
    {
        protected static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    Resources.Load<T>(typeof(T).GetCustomAttribute<EasySettingsAttribute>().Path).RuntimeInit();
                }
                return _instance;
            }
        }

        public abstract void RuntimeInit();
    }
}
