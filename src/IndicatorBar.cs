using UnityEngine;

/// <summary>
/// The bar over the hero that fills while the attack button is held for a charged attack. Progress
/// runs from 0 to 1 and stretches the fill along x.
/// </summary>
public class IndicatorBar : MonoBehaviour
{
    [SerializeField] private Transform _fill;

    private float _progress;

    public bool Active
    {
        get { return gameObject.activeSelf; }
        set { gameObject.SetActive(value); }
    }

    public float Progress
    {
        get { return _progress; }
        set
        {
            _progress = Mathf.Clamp01(value);
            var scale = _fill.localScale;
            scale.x = _progress;
            _fill.localScale = scale;
        }
    }
}
