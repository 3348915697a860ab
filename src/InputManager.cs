using UnityEngine;

/// <summary>
/// Singleton that shows or hides the on-screen controls.
/// </summary>
public class InputManager : MonoBehaviour
{
    [SerializeField]
    GameObject _controls;

    static InputManager _instance;
    public static InputManager Instance { get { return _instance; } }

    private void Awake()
    {
        _instance = this;
    }

    public void EnableInput(bool enable)
    {
        _controls.SetActive(enable);
    }
}
