/*
 * Hat shop entry whose id 0 is the no-hat option and whose ids from 1 map to hat index id - 1.
 * Refresh shows the icon, lock state and price from the shop settings, and selection or purchase
 * is passed to HatsShop.
 */
using DaBois.Settings;
using TMPro;
using UnityEngine;

public class HatShopItem : ShopItem
{
    [SerializeField]
    private GameObject _lockedIndicator = default;
    [SerializeField]
    private TextMeshProUGUI _priceText = default;

    private bool _unlocked;
    public bool Locked => !_unlocked;

    protected override void OnSetup(int id)
    {
        Refresh();
    }
    protected override void OnSelect()
    {
        HatsShop.Instance.SelectItem(_id, _unlocked);
    }
    public void Purchase()
    {
        HatsShop.Instance.Purchase(_id - 1);
    }


    public override void Refresh()
    {
        // Id 0, or a negative id, has no icon and counts as unlocked.
        if (_id <= 0)
        {
            _icon.enabled = false;
            _lockedIndicator.SetActive(false);
            _unlocked = true;
            return;
        }
        _icon.enabled = true;
        _icon.sprite = EasySettingsProvider<ShopSettings>.Instance.Hats[_id - 1].Icon;
        if (_id > 0)
        {
            _unlocked = EasySettingsProvider<ShopSettings>.Instance.LoadUnlockedHats()[_id - 1];
        }
        else
        {
            _unlocked = true;
        }
        _lockedIndicator.SetActive(!_unlocked);
        if (!_unlocked)
        {
            _priceText.text = EasySettingsProvider<ShopSettings>.Instance.Hats[_id - 1].Price.ToString();
        }
    }
}
