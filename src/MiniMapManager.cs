/*
 * A singleton wrapper that switches a child bl_MiniMap between its sizes and keeps the child
 * canvas enabled only while the map is full screen. Awake registers the instance, and Start finds
 * the children and sets the canvas to match the map's current state.
 */
using ControlFreak2;
using UnityEngine;

public class MiniMapManager : MonoBehaviour
{
    public static MiniMapManager Instance
    {
        get { return _instance; }
    }
    private static MiniMapManager _instance;
    private bl_MiniMap MiniMapScript;
    private Canvas MiniMapCanvas;

    private void Awake()
    {
        _instance = this;
    }

    private void Start()
    {
        MiniMapScript = GetComponentInChildren<bl_MiniMap>();
        MiniMapCanvas = GetComponentInChildren<Canvas>();
        MiniMapCanvas.enabled = MiniMapScript.isFullScreen;
    }

    public void Open(bool open)
    {
        if (open)
        {
            // ToggleSize flips the state, so it is called only when the current size differs from
            // the one requested.
            if (!MiniMapScript.isFullScreen)
            {
                MiniMapScript.ToggleSize();
            }
        }
        else
        {
            if (MiniMapScript.isFullScreen)
            {
                MiniMapScript.ToggleSize();
            }
        }
        MiniMapCanvas.enabled = MiniMapScript.isFullScreen;
    }

    private void LateUpdate()
    {
        // When E is pressed, the canvas is brought back in line with the map's full-screen flag in
        // LateUpdate.
        if (CF2Input.GetKeyDown(KeyCode.E))
        { 
            MiniMapCanvas.enabled = MiniMapScript.isFullScreen; 
        }
    }
}
