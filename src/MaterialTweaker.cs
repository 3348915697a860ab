/*
 * Sets the color or alpha of a named material property on the first Renderer in the children,
 * inactive ones included. Using .material gives that renderer its own material instance.
 */
using UnityEngine;
public class MaterialTweaker : MonoBehaviour {
    [SerializeField]
    private string _colorPropertyName = "_Color";
    private Material _material;

    private void Awake() {
        _material = GetComponentInChildren<Renderer>(true).material;
    }
    public void SetColor(Color color) {
        _material.SetColor(_colorPropertyName, color);
    }
    public void SetAlpha(float alpha) {
        Color c = _material.GetColor(_colorPropertyName);
        c.a = alpha;
        _material.SetColor(_colorPropertyName, c);
    }
}
