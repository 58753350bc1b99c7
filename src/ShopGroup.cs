/*
 * Base for shop tabs: Shop and Hide switch the object on and off, OnEnable is an empty virtual
 * hook, and ShowItemWithAnimation does nothing with its list.
 */
using UnityEngine;
using System.Collections.Generic;
public class ShopGroup : MonoBehaviour
{
    public virtual void OnEnable()
    {

    }

    public virtual void Shop()
    {
        gameObject.SetActive(true);
    }

    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }

    public void ShowItemWithAnimation(List<Transform> lst)
    {
        
    }
}
