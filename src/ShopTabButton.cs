using UnityEngine;

/// <summary>
/// A tab of the shop or the upgrade page; TabIndex is the index of the content it opens. The
/// page that owns it marks it active or inactive.
/// </summary>
public class ShopTabButton : MonoBehaviour
{
    public int TabIndex;
    /// <summary>
    /// Highlight shown while the tab is selected.
    /// </summary>
    public GameObject ActiveObj;

    public void Init()
    {
        SetDeactive();
    }

    public void SetActive()
    {
        ActiveObj.SetActive(true);
    }

    public void SetDeactive()
    {
        ActiveObj.SetActive(false);
    }
}
