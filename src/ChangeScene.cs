/*
 * Loads scenes by name: either the main menu scene named in the main settings, or any scene passed
 * in.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using DaBois.Settings;

public class ChangeScene : MonoBehaviour
{
    public void MainMenu()
    {
        SceneManager.LoadScene(EasySettingsProvider<MainSettings>.Instance.MainMenuScene);
    }

    public void Change(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }
}
