/*
 * Player version of the skinner: it applies the colour and hat saved in ShopSettings instead of
 * random ones. It can also preview a chosen hat or roll a random look. Customize tints the
 * player's material, shares that material with extra renderers, and shows one hat. Hat number 0
 * means no hat; hat n maps to _hats[n - 1]. When first-person hats are enabled and a
 * CameraController exists, it listens for view changes, hiding third-person-only renderers and the
 * worn hat in first person.
 */
using Opsive.UltimateCharacterController.Camera;
using Opsive.UltimateCharacterController.Camera.ViewTypes;
using UnityEngine;
using DaBois.Settings;

public class PlayerSkinner : CharacterSkinner
{
    [SerializeField] private Renderer[] _extraRenderers;
    [SerializeField] private Renderer[] _thirdPersonOnly;
    [SerializeField] private bool _firstPersonHats;
    private CameraController _camera;

    protected override void InternalInit()
	{
        if (_firstPersonHats)
        {
            _camera = FindObjectOfType<CameraController>();
            if (_camera)
            {
                // Subscribes only when both conditions hold. In any other case OnChangeView is
                // never called and _camera stays null, so Customize skips its view checks.
                _camera.OnChangeViewTypesEvent.AddListener(OnChangeView);
            }
        }
    }

    private void OnChangeView(ViewType view, bool change)
	{
        for (int i = 0; i < _thirdPersonOnly.Length; i++)
        {
            // Third-person-only renderers are hidden in first person.
            _thirdPersonOnly[i].enabled = !view.FirstPersonPerspective;
        }

        // -1 means no hat is worn, so only the third-person renderers needed updating.
        if (_selectedHat < 0)
        {
            return;
        }

        for (int i = 0; i < _hats.Length; i++)
        {
            // Only the selected hat is set, once on each pass; it is hidden in first person, as in
            // Customize.
            _hats[_selectedHat].enabled = !view.FirstPersonPerspective;
        }
    }

    /// <summary>
    /// Index into _hats of the hat currently shown, or -1 for none. Customize uses it to hide the
    /// old hat before showing the new one.
    /// </summary>
    int _selectedHat = -1;
    /// <summary>
    /// Does not call the base Refresh, so the saved colour is used instead of a random or unique
    /// one. The base Start still builds the shared colour shuffle before calling this override.
    /// </summary>
    public override void Refresh()
    {
        Init();

        Customize(EasySettingsProvider<ShopSettings>.Instance.LoadPlayerColor(), EasySettingsProvider<ShopSettings>.Instance.LoadPlayerHat());
    }

    /// <summary>
    /// Keeps the saved colour but shows the given hat number, where 0 means no hat.
    /// </summary>
    public void Refresh(int customHat)
    {
        Customize(EasySettingsProvider<ShopSettings>.Instance.LoadPlayerColor(), customHat);
    }

    public void Randomize()
    {
        // The hat roll runs from 0 to Hats.Length inclusive. 0 gives no hat, and each other value
        // maps to _hats[value - 1].
        Customize(Random.Range(0, EasySettingsProvider<MainSettings>.Instance.PlayerColors.Length), Random.Range(0, EasySettingsProvider<ShopSettings>.Instance.Hats.Length + 1));
    }

    private void Customize(int color, int hat)
	{
        Init();

        Color newColor = EasySettingsProvider<MainSettings>.Instance.PlayerColors[color];

        // Renderer.material gives this renderer its own material instance, so the colour change
        // does not alter the shared asset.
        _renderer.material.SetColor("_NewColor", newColor);
        Material material = _renderer.material;

        for (int i = 0; i < _extraRenderers.Length; i++)
        {
            // The extra renderers share that same instance, so they take the new colour without
            // being set one by one.
            _extraRenderers[i].sharedMaterial = material; 
        }

        if (_camera)
        {
            for (int i = 0; i < _thirdPersonOnly.Length; i++)
            {
                _thirdPersonOnly[i].enabled = !_camera.ActiveViewType.FirstPersonPerspective;
            }
        }

        if (_selectedHat > -1)
        {
            _hats[_selectedHat].gameObject.SetActive(false);
        }

        // Converts the shop's hat number to an array index. For example, hat 0 becomes -1 and
        // returns with no hat shown, while hat 3 becomes index 2.
        int hatIndex = hat - 1;

        if (hatIndex < 0)
        {
            return;
        }

        _hats[hatIndex].gameObject.SetActive(true);
        _hats[hatIndex].material.SetColor("_NewColor", newColor);
        _selectedHat = hatIndex;

        if (_camera && _firstPersonHats)
        {
            // Applies the current view at once, so a hat chosen while in first person starts
            // hidden, without waiting for the next view change.
            _hats[_selectedHat].enabled = !_camera.ActiveViewType.FirstPersonPerspective;
        }
    }
}
