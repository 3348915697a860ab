/*
 * Main menu controller that shows one of four menu panels at a time and lets the player browse
 * levels from 1 up to the saved player level. Play stores the chosen level in LevelManager and
 * loads the play scene.
 */
using DaBois.Settings;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour {
    public enum menuType {
        Title = 0,
        Levelup = 1,
        Store = 2,
        Pause = 3
    }
    [Header("Menus")]
    [SerializeField]
    private GameObject _titleMenu;
    [SerializeField]
    private GameObject _levelupMenu;
    [SerializeField]
    private GameObject _storeMenu;
    [SerializeField]
    private GameObject _pauseMenu;

    [Space]
    [Header("Level")]
    [SerializeField]
    private TextMeshProUGUI _selectedLevelText;
    [SerializeField]
    private TextMeshProUGUI _levelPowerText;

    private int _selectedLevel;

    private void Start() {
        _selectedLevel = EasySettingsProvider<LevelsSettings>.Instance.LoadPlayerLevel();
        RefreshLevelUI();
    }
    private void RefreshLevelUI() {
        if (_selectedLevelText) {
            _selectedLevelText.text = string.Format("Level {0}", _selectedLevel);
        }
        if (_levelPowerText) {
            _levelPowerText.text = EasySettingsProvider<LevelsSettings>.Instance.GetLevelPower(_selectedLevel).ToString();
        }
    }
    /// <summary>
    /// For example, with saved level 5 and level 5 shown, next stays at 5; at level 1, previous
    /// stays at 1.
    /// </summary>
    public void SwitchLevel(bool next) {
        _selectedLevel += next ? 1 : -1;
        _selectedLevel = Mathf.Clamp(_selectedLevel, 1, EasySettingsProvider<LevelsSettings>.Instance.LoadPlayerLevel());
        RefreshLevelUI();
    }


    /// <summary>
    /// Integer overload for callers passing an int; values 0 to 3 map to the menuType members.
    /// </summary>
    public void OpenMenu(int type) {
        OpenMenu((menuType)type);
    }
    /// <summary>
    /// Every panel is set on each call, so only the requested panel stays active; an out-of-range
    /// value hides all four.
    /// </summary>
    public void OpenMenu(menuType type) {
        _titleMenu.SetActive(type == menuType.Title);
        _levelupMenu.SetActive(type == menuType.Levelup);
        _storeMenu.SetActive(type == menuType.Store);
        _pauseMenu.SetActive(type == menuType.Pause);
    }

    public void Play() {
        LevelManager.SelectedLevel = _selectedLevel;
        SceneManager.LoadScene(EasySettingsProvider<MainSettings>.Instance.PlayScene);
    }

}
