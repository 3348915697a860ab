/*
 * Slides a RectTransform's anchored position toward a target position or back to a start position,
 * stopping any earlier slide first.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIPosition : MonoBehaviour {
    [SerializeField]
    private float _speed = 5f;
    [SerializeField]
    private Vector2 _targetPosition = Vector2.left;
    [SerializeField]
    private Vector2 _startPosition;
    private RectTransform _rect;

    private void Awake() {
        _rect = GetComponent<RectTransform>();
    }

    public void Move(bool toTarget) {
        StopAllCoroutines();
        StartCoroutine(moveRoutine(toTarget ? _targetPosition : _startPosition));
    }

    private IEnumerator moveRoutine(Vector2 to) {
        while ((_rect.anchoredPosition - to).sqrMagnitude > .1f) {
            // Unscaled time keeps the slide moving while the time scale is zero, such as during a
            // pause.
            _rect.anchoredPosition = Vector2.MoveTowards(_rect.anchoredPosition, to, _speed * Time.unscaledDeltaTime);
            yield return null;
        }
        _rect.anchoredPosition = to;
    }
}
