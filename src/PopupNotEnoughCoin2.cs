/*
 * Raises the static OnUserOk event when the player confirms and then destroys itself; OpenPopup
 * only shows it.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PopupNotEnoughCoin2 : PageBase
{
    public static event Action OnUserOk;

    public void ButtonOkClick()
    {
        OnUserOk();
        Destroy(gameObject);
    }

    

    public void OpenPopup(PageBase page)
    {
        Show();
    }
}
