using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of RecommendCombo: the key icons of a combo in input order. The keys already pressed
/// are lit, the rest stay dim.
/// </summary>
public class ShowComboSelected : MonoBehaviour
{
    [SerializeField] private List<Image> _items;
    [SerializeField] private float _dimAlpha = 0.3f;

    /// <summary>
    /// Sets every key icon to alpha.
    /// </summary>
    public void SetAlpha(float alpha)
    {
        foreach (var item in _items)
        {
            SetImageAlpha(item, alpha);
        }
    }

    /// <summary>
    /// Lights the first count key icons with alpha and dims the others; 2 on a three-key combo
    /// lights the first two keys.
    /// </summary>
    public void SetAlphaForItems(int count, float alpha)
    {
        for (int i = 0; i < _items.Count; i++)
        {
            SetImageAlpha(_items[i], i < count ? alpha : _dimAlpha);
        }
    }

    private void SetImageAlpha(Image image, float alpha)
    {
        var color = image.color;
        color.a = alpha;
        image.color = color;
    }
}
