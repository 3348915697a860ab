using TMPro;
using UnityEngine;

public class ShowPlayerLevel : MonoBehaviour
{
    [SerializeField]
    private TMP_Text LevelText;
    // Start is called before the first frame update
    void Start()
    {
        // Read once in Start, so later level changes do not update the text.
        LevelText.text = string.Format("Level:{0}", LevelManager.Instance.CurrentLevel);
    }
}
