/*
 * Base for data-driven lists: enabling calls Generate, which destroys the previous rows, then
 * instantiates itemPrefab under parent once per data entry, hands the entry to the new Item and
 * keeps it in items.
 */
using Sydelio;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public abstract class View : MonoBehaviour
{
    public GameObject itemPrefab;
    public Transform parent;
    protected List<Item> items = new List<Item>();
    protected abstract List<object> GetData();
    public List<Item> Items => items;

    protected virtual void OnEnable()
    {
        Generate();
    }

    protected virtual void Generate()
    {
        Reset();
        if (GetData() != null)
        {
            // GetData is called again on every pass, so subclasses build a fresh list per call; a
            // null result gives no rows.
            for (int i = 0; i < GetData().Count; i++)
            {
                var obj = Instantiate(itemPrefab, parent);
                var item = obj.GetComponent<Item>();
                item.UpdateUI(this, GetData()[i]);
                obj.SetActive(true);
                items.Add(item);
            }
        }
    }

    protected virtual void Reset()
    {
        foreach (var item in items)
        {
            Destroy(item.gameObject);
        }

        items = new List<Item>();
    }
}
