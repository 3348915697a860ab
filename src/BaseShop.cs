/*
 * Base for shop screens: Awake finds a PlayerSkinner preview if none is assigned, Start calls the
 * overridable Setup, and SelectItem refreshes that preview.
 */
using UnityEngine;

public class BaseShop : MonoBehaviour
{
    [SerializeField]
    protected ShopItem _itemTemplate = default;
    [SerializeField]
    protected PlayerSkinner _preview = default;

    protected virtual void Awake()
    {
        if (!_preview)
        {
            _preview = FindObjectOfType<PlayerSkinner>();
        }
    }
    private void Start()
    {
        Setup();
    }
    protected virtual void Setup()
    { 
    }

    public virtual void SelectItem(int id)
    {
        if (_preview != null)
            _preview.Refresh();
    }
}
