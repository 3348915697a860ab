/*
 * Drives the main menu scene through its public methods: level choice, menu switching, the colour
 * and hat shops, settings bars, saves, the exit window and scene changes. Checks cover visible
 * texts, toggles, saved values and Game.Log. Most tests start from Game.MainMenu, which clears
 * saves and sets the saved level. Store also saves money and a colour before opening the store,
 * whose items are indexed in the order FindObjectsOfType returns them. Choose mimics a toggle
 * click, and the Preview renderer's hat children show which hat is worn.
 */
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    static readonly string[] Menus = { "TitleMenu", "LevelupMenu", "StoreMenu", "PauseMenu" };

    /// <summary>
    /// Returns the first direct child with that name; if there is none, First throws and the test
    /// fails.
    /// </summary>
    static GameObject Child(Component parent, string name) => parent.transform.Cast<Transform>().First(t => t.name == name).gameObject;

    static bool On(ShopItem item) => item.GetComponent<Toggle>().isOn;

    /// <summary>
    /// Returns the indices of items whose toggle is on; a single index means the group acts as one
    /// choice.
    /// </summary>
    static int[] OnItems(ShopItem[] items) => Enumerable.Range(0, items.Length).Where(i => On(items[i])).ToArray();

    /// <summary>
    /// Turns the item's toggle on, as a click does; a click on a toggle already on does nothing.
    /// </summary>
    static void Choose(ShopItem item)
    {
        item.GetComponent<Toggle>().isOn = true;
    }

    /// <summary>
    /// GameObject.Find skips inactive objects, so this is false for hidden objects as well as
    /// missing ones.
    /// </summary>
    static bool Active(string name) => GameObject.Find(name) != null;

    static Renderer Preview => Game.Find<Renderer>("Preview");

    /// <summary>
    /// Returns the number, 1 to 3, of the first active hat child on the preview, or 0 when no hat
    /// is active.
    /// </summary>
    static int HatWorn => Enumerable.Range(1, 3).FirstOrDefault(i => Child(Preview, "Hat " + i).activeSelf);

    static void Store(int money = 0, int color = 0)
    {
        MainMenu menu = Game.MainMenu();
        // Saved after the menu loads but before the store opens, which is when the store is
        // expected to read them.
        Game.Shop.SavePlayerMoney(money);
        Game.Shop.SavePlayerColor(color);
        menu.OpenMenu(MainMenu.menuType.Store);
        Host.Step();
    }

    [Fact]
    public void PlayLoadsThePlaySceneAtTheChosenLevel()
    {
        MainMenu menu = Game.MainMenu(3);
        Assert.Equal("Level 3", Game.Text("SelectedLevelText"));

        // Level 3 was saved, so one step down plays level 2. Play starts the load, and a step runs
        // the play scene's first frame.
        menu.SwitchLevel(false);
        menu.Play();
        Host.Step();

        Assert.Equal(Game.Main.PlayScene, SceneManager.GetActiveScene().name);
        Assert.Equal(2, LevelManager.Instance.CurrentLevel);
    }

    [Fact]
    public void LevelChoiceStaysWithinOneAndTheSavedLevelAndOneMenuShows()
    {
        MainMenu menu = Game.MainMenu(3);

        // Stepping up from the saved level stays at 3, and three steps down stop at 1, so the
        // choice is bounded by 1 and the saved level.
        menu.SwitchLevel(true);
        Assert.Equal("Level 3", Game.Text("SelectedLevelText"));
        Assert.Equal("175", Game.Text("LevelPowerText"));
        for (int i = 0; i < 3; i++)
        {
            menu.SwitchLevel(false);
        }
        Assert.Equal("Level 1", Game.Text("SelectedLevelText"));
        // Power reads 175 at level 3 and 125 at level 1, which is 25 per level.
        Assert.Equal("125", Game.Text("LevelPowerText"));

        // The int 2 opens the same menu as menuType.Store, and each open leaves exactly one of the
        // four menus active.
        menu.OpenMenu(2);
        Assert.Equal(new[] { "StoreMenu" }, Menus.Where(Active));
        menu.OpenMenu(MainMenu.menuType.Pause);
        Assert.Equal(new[] { "PauseMenu" }, Menus.Where(Active));
    }

    [Fact]
    public void ColourShopOffersEachColourAndSavesTheChoice()
    {
        Store(color: 2);
        ColorShopItem[] items = Object.FindObjectsOfType<ColorShopItem>();
        Assert.Equal(Game.Main.PlayerColors, items.Select(i => i.GetComponentInChildren<Image>().color));
        Assert.Equal(new[] { 2 }, OnItems(items));
        // The preview shows the saved colour through the material's _NewColor property.
        Assert.Equal(Game.Main.PlayerColors[2], Preview.material.GetColor("_NewColor"));

        // Choosing 4 and then 1 leaves only 1 on. Choosing 4 again moves the single selection back
        // and saves 4.
        Choose(items[4]);
        Choose(items[1]);
        Assert.Equal(new[] { 1 }, OnItems(items));
        Choose(items[4]);

        Assert.Equal(new[] { 4 }, OnItems(items));
        Assert.Equal(4, Game.Shop.LoadPlayerColor());
        Assert.Equal(Game.Main.PlayerColors[4], Preview.material.GetColor("_NewColor"));
    }

    [Fact]
    public void HatShopPreviewsLockedHatsAndSellsThemForTheirPrice()
    {
        Store(money: 150);
        HatShopItem[] items = Object.FindObjectsOfType<HatShopItem>();
        // Item 0 is unlocked by default; the others are locked and priced 100, 250 and 500.
        Assert.Equal(new[] { false, true, true, true }, items.Select(i => Child(i, "Lock").activeSelf));
        Assert.Equal(new[] { "100", "250", "500" }, items.Skip(1).Select(i => i.GetComponentInChildren<TMP_Text>().text));

        // Selecting a locked hat previews it and shows the purchase button. Buying it with 150
        // against a price of 250 shows the not-enough-money window and changes neither the money
        // nor the saved hat.
        Choose(items[2]);
        Assert.True(Active("PurchaseButton"));
        Assert.Equal(2, HatWorn);
        HatsShop.Instance.PurchaseSelected();
        Assert.True(Active("NotEnoughMoney"));
        Assert.Equal(150, Game.Shop.LoadPlayerMoney());
        Assert.Equal(0, Game.Shop.LoadPlayerHat());

        Choose(items[1]);
        // 150 - 100 leaves 50. The unlocked flags cover hats 1 to 3, the lock and price label
        // hide, and the hat is both worn and saved.
        HatsShop.Instance.PurchaseSelected();

        Assert.Equal(50, Game.Shop.LoadPlayerMoney());
        Assert.Equal(new[] { true, false, false }, Game.Shop.LoadUnlockedHats());
        Assert.Equal(1, Game.Shop.LoadPlayerHat());
        Assert.Equal(1, HatWorn);
        Assert.False(Child(items[1], "Lock").activeSelf || Active("PurchaseButton"));
        Assert.False(items[1].GetComponentInChildren<TMP_Text>(true).gameObject.activeInHierarchy);
        Assert.Equal(new[] { 1 }, OnItems(items));
        // The purchase is reported as a log line naming the hat.
        Assert.Contains("Analytics: Purchase Hat {Purchased Hat: Cap}", Game.Log);
    }

    [Fact]
    public void OwnedHatsAreWornAndSavedWhenChosen()
    {
        Store(money: 100);
        HatShopItem[] items = Object.FindObjectsOfType<HatShopItem>();
        Choose(items[1]);
        HatsShop.Instance.PurchaseSelected();
        Assert.Equal(0, Game.Shop.LoadPlayerMoney());

        // Choosing an owned hat saves and wears it at once, without showing the purchase button.
        Choose(items[0]);
        Assert.Equal(0, Game.Shop.LoadPlayerHat());
        Assert.Equal(0, HatWorn);

        Choose(items[1]);
        Assert.Equal(1, Game.Shop.LoadPlayerHat());
        Assert.Equal(1, HatWorn);
        Assert.False(Active("PurchaseButton"));
        // Buying hat 1 again with no money still opens the not-enough-money window.
        HatsShop.Instance.Purchase(1);
        Assert.True(Active("NotEnoughMoney"));
    }

    [Fact]
    public void SettingsBarsLoadTheSavedValuesAndSaveChanges()
    {
        PlayerPrefs.DeleteAll();
        // Set before the scene loads so the bars start from it. Values with nothing saved start at
        // 1.
        PlayerPrefs.SetFloat("MusicVolume", 0.3f);
        Game.Load(Game.Main.MainMenuScene);
        Assert.Equal(0.3f, Game.Find<Image>("MusicVolume").fillAmount);
        Assert.Equal(0.3f, Game.Find<AudioSource>("Music").volume);
        Assert.Equal(1, Game.Find<Image>("SFXVolume").fillAmount);
        Assert.Equal(1, SettingsMenu.Instance.LookSensitivityMultiplier);

        Game.Find<VolumeBarControl>("SFXVolume").SetValue(0.7f);
        // A look-sensitivity bar value of 0.25 gives a multiplier of 0.5. The bar value itself is
        // saved, as the reload shows.
        Game.Find<VolumeBarControl>("LookSensitivity").SetValue(0.25f);

        Assert.Equal(0.7f, Game.Find<AudioSource>("SFX").volume);
        Assert.Equal(0.7f, PlayerPrefs.GetFloat("SFXVolume"));
        Assert.Equal(0.5f, SettingsMenu.Instance.LookSensitivityMultiplier);
        Game.Load(Game.Main.MainMenuScene);
        Assert.Equal(0.25f, Game.Find<Image>("LookSensitivity").fillAmount);
    }

    [Fact]
    public void SavedProgressIsReadBackAfterARestart()
    {
        Game.MainMenu(4);
        Game.Shop.SavePlayerMoney(70);

        // Sets PlayerPrefs' private static _data field to null, dropping what is held in memory;
        // the level and money written earlier must still load.
        typeof(PlayerPrefs).GetField("_data", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);

        Assert.Equal(4, Game.Levels.LoadPlayerLevel());
        Assert.Equal(70, Game.Shop.LoadPlayerMoney());
    }

    [Fact]
    public void ExitAsksForConfirmationBeforeQuitting()
    {
        Game.MainMenu();
        bool quit = false;
        // The quitting event shows whether the game quit; it must stay false until ConfirmExit.
        Application.quitting += () => quit = true;
        Assert.False(Active("ExitConfirmation"));

        Object.FindObjectOfType<ExitButton>().Exit();
        Assert.True(Active("ExitConfirmation"));
        ExitConfirmationWindow.Instance.CancelExit();
        Assert.False(Active("ExitConfirmation") || quit);

        ExitConfirmationWindow.Instance.ConfirmExit();
        Assert.True(quit);
    }

    [Fact]
    public void ChangeSceneLoadsTheMainMenuOrTheNamedScene()
    {
        Game.MainMenu();
        MainMenu first = Object.FindObjectOfType<MainMenu>();

        Object.FindObjectOfType<ChangeScene>().MainMenu();
        // The first menu instance converts to false once destroyed, which shows that MainMenu
        // really reloaded the scene.
        Assert.False(first);
        Assert.Equal(Game.Main.MainMenuScene, SceneManager.GetActiveScene().name);

        Object.FindObjectOfType<ChangeScene>().Change(Game.Main.PlayScene);
        Assert.Equal(Game.Main.PlayScene, SceneManager.GetActiveScene().name);
    }
}
