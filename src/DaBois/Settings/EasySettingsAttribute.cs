using System;

namespace DaBois.Settings
{
    /// <summary>
    /// Names where a settings asset is kept under Resources. The file name, title and keywords
    /// place it in the editor's settings window, which has no use at run time.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class EasySettingsAttribute : Attribute
    {
        public string Path { get; }

        public EasySettingsAttribute(string path, string fileName, string title, string keywords)
        {
            Path = path;
        }
    }
}
