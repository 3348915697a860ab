using TMPro;
using UnityEngine;

/// <summary>
/// Singleton interaction prompt: it shows for each frame in which ShowMessage is called and hides
/// once a frame passes without a call.
/// </summary>
public class InteractMessageUI : MonoBehaviour
{
    [SerializeField]
    GameObject _container;
    [SerializeField]
    TMP_Text _messageText;

    static InteractMessageUI _instance;
    public static InteractMessageUI Instance { get { return _instance; } }

    bool _shown;

    private void Awake()
    {
        _instance = this;
        _container.SetActive(false);
    }

    public void ShowMessage(string message)
    {
        _messageText.text = message;
        _container.SetActive(true);
        _shown = true;
    }

    private void LateUpdate()
    {
        if (!_shown)
        {
            _container.SetActive(false);
        }
        _shown = false;
    }
}
