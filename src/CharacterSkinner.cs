/*
 * Tints a character's renderer, and sometimes one random hat, with a colour from the MainSettings
 * player colour list, written to the material's _NewColor property. Skinners flagged _notRepeated
 * draw from a static shuffled order shared by all instances, so they get distinct colours until
 * the list runs out. Init runs once per instance; it caches the Renderer and calls the
 * InternalInit hook for subclasses. Refresh calls Init too, so it works even if invoked before
 * Awake.
 */
using UnityEngine;
using DaBois.Settings;

public class CharacterSkinner : MonoBehaviour
{
    [SerializeField] private bool _notRepeated;
    [SerializeField] protected Renderer[] _hats;
    protected Renderer _renderer;

    /// <summary>
    /// Shared permutation of colour indices, with _uniqueColorIndex as the next position to hand
    /// out across all instances.
    /// </summary>
    private static int[] _uniqueColors;
    private static int _uniqueColorIndex;
    private static bool _uniqueColorsSetup = false;

    private bool _init;

    void Awake()
	{
        Init();
    }

    protected void Init()
	{
        if (_init)
        {
            return;
		}

        _init = true;

        _renderer = GetComponent<Renderer>();
        InternalInit();
    }

    protected virtual void InternalInit()
	{

	}


    protected virtual void Start()
    {
        // Only the first Start after a reset builds the permutation. Later instances reuse it.
        if (!_uniqueColorsSetup)
        {
            _uniqueColorsSetup = true;

            int total = EasySettingsProvider<MainSettings>.Instance.PlayerColors.Length;
            System.Collections.Generic.List<int> remaining = new System.Collections.Generic.List<int>(total);
            _uniqueColors = new int[total];

            // Fills the list 0..total-1. The loop below then moves a random remaining entry into
            // each slot, so every index appears exactly once. For example, with 3 colours one
            // possible order is [2, 0, 1].
            for (int i = 0; i < total; i++)
            {
                remaining.Add(i);
            }

            int j = 0;
            while (remaining.Count > 0)
            {
                int random = Random.Range(0, remaining.Count);
                _uniqueColors[j] = remaining[random];
                remaining.RemoveAt(random);
                j++;
            }
        }
        Refresh();
	}

    public virtual void Refresh()
    {
        Init();

        int colorIndex = 0;
        if (_notRepeated)
        {
            colorIndex = _uniqueColors[_uniqueColorIndex];

            _uniqueColorIndex++;
            // Once every colour has been handed out, the cursor wraps to 0 and the flag is
            // cleared, so the next Start to run builds a fresh shuffle.
            if (_uniqueColorIndex >= _uniqueColors.Length)
            {
                _uniqueColorIndex = 0;
                _uniqueColorsSetup = false;
            }
        }
        else
        {
            colorIndex = Random.Range(0, EasySettingsProvider<MainSettings>.Instance.PlayerColors.Length);
        }

        _renderer.material.SetColor("_NewColor", EasySettingsProvider<MainSettings>.Instance.PlayerColors[colorIndex]);

        if (_hats == null || _hats.Length <= 0)
        {
            return;
        }

        // The integer Range excludes its upper bound, so with 3 hats the result is -1, 0, 1 or 2.
        // A result of -1 matches no index, which hides every hat.
        int hatIndex = Random.Range(-1, _hats.Length);
        for (int i = 0; i < _hats.Length; i++)
        {
            // Every hat is toggled, so a previously shown hat is hidden when a different one or
            // none is chosen.
            _hats[i].gameObject.SetActive(hatIndex == i);

            if (hatIndex == i)
            {
                _hats[hatIndex].material.SetColor("_NewColor", EasySettingsProvider<MainSettings>.Instance.PlayerColors[colorIndex]);
            }
        }
    }
}
