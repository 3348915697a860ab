/*
 * Shop entry for one player color: its icon is tinted with the settings color at index _id, and
 * selecting it passes _id to the colors shop.
 */
using UnityEngine;
using UnityEngine.UI;

using DaBois.Settings;

public class ColorShopItem : ShopItem
{
    protected override void OnSetup(int id)
    {                        
        _icon.color = EasySettingsProvider<MainSettings>.Instance.PlayerColors[_id];
    }

    protected override void OnSelect()
    {
        ColorsShop.Instance.SelectItem(_id);
    }
}
