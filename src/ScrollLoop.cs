using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Carousel over this object's children that wraps around: the focused child sits in the middle,
/// the others line up on both sides ItemSpace apart and fade with their distance, so the last
/// child is the first one's left neighbour. A focus change slides the row the shortest way round
/// and raises OnFocusComplete when it settles.
/// </summary>
public class ScrollLoop : MonoBehaviour
{
    /// <summary>
    /// Index that FocusWithID scrolls to.
    /// </summary>
    public int StartIndex;
    public float ItemSpace = 250f;
    public float FocusTime = 0.3f;
    /// <summary>
    /// Alpha lost per item of distance from the middle: with 0.6 the neighbours show at 0.4 and the
    /// items further out are hidden.
    /// </summary>
    public float FadePerItem = 0.6f;

    /// <summary>
    /// Index of the focused child; it changes when a focus starts.
    /// </summary>
    [HideInInspector] public int CurIndex;
    [HideInInspector] public RectTransform CurChoose;

    public event Action OnFocusComplete;

    private readonly List<RectTransform> _items = new List<RectTransform>();
    /// <summary>
    /// Scroll position in items; it is not wrapped, only the layout wraps it.
    /// </summary>
    private float _position;
    private float _target;
    private Tween _focusTween;

    /// <summary>
    /// Takes the children as they are now (each gets a CanvasGroup for its fade) and lays them out
    /// around index at once, with no focus event.
    /// </summary>
    public void InitWithStartIndex(int index)
    {
        _items.Clear();
        foreach (RectTransform child in transform)
        {
            if (child.GetComponent<CanvasGroup>() == null)
            {
                child.gameObject.AddComponent<CanvasGroup>();
            }
            _items.Add(child);
        }

        _position = index;
        _target = index;
        SetCurrent(index);
        Layout();
    }

    public void FocusWithID()
    {
        ScrollTo(StartIndex);
    }

    public void FocusWithAppointId(int id)
    {
        ScrollTo(id);
    }

    public void FocusItem(RectTransform item)
    {
        ScrollTo(_items.IndexOf(item));
    }

    public void NextItemClick()
    {
        ScrollTo(CurIndex + 1);
    }

    public void BackItemClick()
    {
        ScrollTo(CurIndex - 1);
    }

    private void ScrollTo(int index)
    {
        int count = _items.Count;
        // Shortest way round: in 7 items, going from 0 to 6 is one step back.
        int delta = Wrap(index - CurIndex, count);
        if (delta > count / 2)
        {
            delta -= count;
        }

        _target += delta;
        SetCurrent(Wrap(index, count));
        _focusTween?.Kill();
        _focusTween = DOTween.To(() => _position, x =>
            {
                _position = x;
                Layout();
            }, _target, FocusTime)
            .SetEase(Ease.OutQuad)
            .OnComplete(() => { OnFocusComplete?.Invoke(); });
    }

    private void SetCurrent(int index)
    {
        CurIndex = index;
        CurChoose = _items[index];
    }

    private void Layout()
    {
        int count = _items.Count;
        for (int i = 0; i < count; i++)
        {
            // Distance from the middle, wrapped into -count/2 .. count/2.
            float offset = i - _position;
            offset -= count * Mathf.FloorToInt((offset + count / 2f) / count);
            var item = _items[i];
            item.anchoredPosition = new Vector2(offset * ItemSpace, item.anchoredPosition.y);
            item.GetComponent<CanvasGroup>().alpha = Mathf.Clamp01(1 - Mathf.Abs(offset) * FadePerItem);
        }
    }

    private static int Wrap(int value, int count)
    {
        return (value % count + count) % count;
    }
}
