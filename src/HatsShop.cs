/*
 * Hat shop that creates a no-hat entry plus one entry per configured hat, tracks the selected
 * entry, and buys hats with saved money. Selecting an unlocked entry saves it as the player's hat;
 * selecting a locked one only previews it and shows the purchase button. A successful purchase
 * takes the price, unlocks the hat, refreshes every entry and then selects the bought hat.
 */
using DaBois.Settings;
using UnityEngine;
using UnityEngine.Events;

public class HatsShop : BaseShop
{

    private static HatsShop _instance;
    [SerializeField]
    private GameObject _purchaseButton = default;
    [SerializeField]
    private UnityEvent _onPurchase = default;
    [SerializeField]
    private UnityEvent _onPurchaseFailed = default;

    /// <summary>
    /// Indexed by item id: slot 0 holds the no-hat entry and slot i+1 holds hat index i.
    /// </summary>
    private HatShopItem[] _items;

    private int _selectedItem;


    public static HatsShop Instance => _instance;

    protected override void Awake() {
        base.Awake();
        _instance = this;
        _purchaseButton.SetActive(false);
    }
    private void OnDisable()
    {
        _purchaseButton.SetActive(false);
    }
    protected override void Setup()
    {
        int saved = EasySettingsProvider<ShopSettings>.Instance.LoadPlayerHat();
        Transform root = _itemTemplate.transform.parent;
        _itemTemplate.gameObject.SetActive(true);

        _items = new HatShopItem[EasySettingsProvider<ShopSettings>.Instance.Hats.Length + 1];
        {
            HatShopItem defaultItem = Instantiate(_itemTemplate, root) as HatShopItem;
            defaultItem.Setup(0, saved == 0);
            _items[0] = defaultItem;
        }

        for (int i = 0; i < EasySettingsProvider<ShopSettings>.Instance.Hats.Length; i++)
        {
            HatShopItem item = Instantiate(_itemTemplate, root) as HatShopItem;
            item.Setup(i + 1, saved == i+1);
            _items[i+1] = item;
        }
        _itemTemplate.gameObject.SetActive(false);
        _purchaseButton.SetActive(false);
    }


    /// <summary>
    /// The id here is an item id, so 0 means no hat; the purchase button is shown only for locked
    /// entries.
    /// </summary>
    public void SelectItem(int id, bool unlocked)
    {
        _selectedItem = id;
        _purchaseButton.SetActive(!unlocked);

        if (unlocked)
        {
            EasySettingsProvider<ShopSettings>.Instance.SavePlayerHat(id);
            base.SelectItem(id);
        }
        else if (_preview != null)
        {
            _preview.Refresh(id);
        }
    }
    public void PurchaseSelected()
    {
        if (_selectedItem > 0)
        {
            Purchase(_selectedItem-1);
        }
    }
    /// <summary>
    /// Takes a hat index, not an item id. For example, with 100 money and a price of 60, 40 is
    /// saved, the hat unlocks and item id index+1 is selected.
    /// </summary>
    public void Purchase(int id)
    {
        int money = EasySettingsProvider<ShopSettings>.Instance.LoadPlayerMoney();
        if (money >= EasySettingsProvider<ShopSettings>.Instance.Hats[id].Price)
        {
            money -= EasySettingsProvider<ShopSettings>.Instance.Hats[id].Price;
            EasySettingsProvider<ShopSettings>.Instance.SavePlayerMoney(money);
            EasySettingsProvider<ShopSettings>.Instance.UnlockHat(id);
            for (int i = 0; i < _items.Length; i++)
            {
                _items[i].Refresh();
            }
            _onPurchase.Invoke();
            SelectItem(id + 1, true);
            AnalyticsReporter.Instance.PurchaseHat(EasySettingsProvider<ShopSettings>.Instance.Hats[id].Name);
        }
        else
        {
            _onPurchaseFailed.Invoke();
        }
    }

}
