/*
 * Base shop entry tied to a Toggle: Setup stores the id and toggle state, then calls OnSetup.
 * Select ignores deselection and items that were never set up (id below 0); otherwise it calls
 * OnSelect.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopItem : MonoBehaviour
{
    [SerializeField]
    protected Image _icon = default;
    protected int _id = -1;

    private Toggle _toggle;

    public void Setup(int id, bool selected)
    {
        _id = id;
        _toggle = GetComponent<Toggle>();
        _toggle.isOn = selected;
        OnSetup(id);
    }

    protected virtual void OnSetup(int id)
    {
    }

    public void Select(bool selected)
    {
        if (!selected || _id < 0)
        {
            return;
        }
        OnSelect();
    }


    protected virtual void OnSelect()
    {
    }

    public virtual void Refresh()
    {
    }
}
