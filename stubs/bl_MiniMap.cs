// Stand-in for the bl_MiniMap asset: the minimap, small or full screen and toggled by the E key,
// and the items that show or hide their icon on it. Nothing is drawn here.
using UnityEngine;

public class bl_MiniMap : MonoBehaviour
{
    public bool isFullScreen;

    public void ToggleSize()
    {
        isFullScreen = !isFullScreen;
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.E))
        {
            ToggleSize();
        }
    }
}

public class bl_MiniMapItem : MonoBehaviour
{
    public bool IsVisible { get; private set; } = true;

    public void HideItem()
    {
        IsVisible = false;
    }

    public void ShowItem()
    {
        IsVisible = true;
    }
}
