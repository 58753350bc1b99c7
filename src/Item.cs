/*
 * Base list row that stores its owning View and looks itself up in that view's item list.
 */
using UnityEngine;

public class Item : MonoBehaviour
{
    protected View view;
    protected int index;
    public virtual void UpdateUI(View view, object data)
    {
        this.view = view;
        index = view.Items.IndexOf(this);
    }
}
