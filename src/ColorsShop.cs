/*
 * Color shop that builds one item per configured player color, marks the saved color as selected,
 * and saves the color index whenever an item is selected.
 */
using DaBois.Settings;
using UnityEngine;

public class ColorsShop : BaseShop {

    private static ColorsShop _instance;

    public static ColorsShop Instance => _instance;

    protected override void Awake() {
        base.Awake();
        _instance = this;
    }
    protected override void Setup() {
        int saved = EasySettingsProvider<ShopSettings>.Instance.LoadPlayerColor();
        Transform root = _itemTemplate.transform.parent;
        // The template is made active while cloning so each copy starts active, then hidden again
        // so only the copies show.
        _itemTemplate.gameObject.SetActive(true);
        for (int i = 0; i < EasySettingsProvider<MainSettings>.Instance.PlayerColors.Length; i++) {
            ColorShopItem item = Instantiate(_itemTemplate, root) as ColorShopItem;
            item.Setup(i, saved == i);
        }
        _itemTemplate.gameObject.SetActive(false);
    }

    public override void SelectItem(int id) {
        EasySettingsProvider<ShopSettings>.Instance.SavePlayerColor(id);
        base.SelectItem(id);
    }
}
