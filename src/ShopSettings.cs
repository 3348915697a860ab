using System;
using DaBois.Saving;
using DaBois.Settings;
using UnityEngine;

/// <summary>
/// Holds the hats for sale and saves the player's money, colour, hat and unlocked hats; RuntimeInit
/// makes this asset the shared instance.
/// </summary>
[EasySettings("Among/ShopSettings", "ShopSettings", "Shop Settings", "Shop, Settings")]
public class ShopSettings : EasySettingsProvider<ShopSettings>
{
    [Serializable]
    public class Hat
    {
        [SerializeField]
        private string _name;
        [SerializeField]
        private int _price;
        [SerializeField]
        private Sprite _icon;

        public string Name
        {
            get { return _name; }
        }

        public int Price
        {
            get { return _price; }
        }

        public Sprite Icon
        {
            get { return _icon; }
        }
    }

    [Header("Hats")]
    [SerializeField]
    private Hat[] _hats;

    [Space]
    [Header("Saving")]
    [SerializeField]
    private SaveableAssetInt _playerMoney;
    [SerializeField]
    private SaveableAssetInt _playerColor;
    [SerializeField]
    private SaveableAssetInt _playerHat;
    /// <summary>
    /// One bit per hat, bit i for Hats[i].
    /// </summary>
    [SerializeField]
    private SaveableAssetInt _unlockedHats;

    public Hat[] Hats
    {
        get { return _hats; }
    }

    public override void RuntimeInit()
    {
        _instance = this;
    }

    public int LoadPlayerMoney()
    {
        return _playerMoney.Value;
    }

    public void SavePlayerMoney(int money)
    {
        Save(_playerMoney, money);
    }

    public int LoadPlayerColor()
    {
        return _playerColor.Value;
    }

    public void SavePlayerColor(int color)
    {
        Save(_playerColor, color);
    }

    /// <summary>
    /// 0 means no hat; hat n is Hats[n - 1].
    /// </summary>
    public int LoadPlayerHat()
    {
        return _playerHat.Value;
    }

    public void SavePlayerHat(int hat)
    {
        Save(_playerHat, hat);
    }

    /// <summary>
    /// Indexed like Hats.
    /// </summary>
    public bool[] LoadUnlockedHats()
    {
        bool[] unlocked = new bool[_hats.Length];
        for (int i = 0; i < unlocked.Length; i++)
        {
            unlocked[i] = (_unlockedHats.Value & (1 << i)) != 0;
        }
        return unlocked;
    }

    public void UnlockHat(int index)
    {
        Save(_unlockedHats, _unlockedHats.Value | (1 << index));
    }

    private void Save(SaveableAssetInt saveable, int value)
    {
        saveable.Saveable.Value = value;
        SaveManager.Instance.Save(false);
    }
}
