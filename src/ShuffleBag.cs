using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands out its items in random order, each once, before any comes again: when every item has
/// been drawn, the bag is full again.
/// </summary>
public class ShuffleBag<T>
{
    private readonly List<T> items;
    private int remaining;

    public ShuffleBag(IEnumerable<T> items)
    {
        this.items = new List<T>(items);
    }

    public T Next()
    {
        if (remaining == 0)
            remaining = items.Count;

        // Swap a random undrawn item to the end of the undrawn part, then draw it.
        int index = Random.Range(0, remaining);
        remaining--;
        T item = items[index];
        items[index] = items[remaining];
        items[remaining] = item;
        return item;
    }
}
