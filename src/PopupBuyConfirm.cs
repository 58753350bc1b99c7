/*
 * A yes/no confirmation popup: OpenPopup stores the action, Yes runs it before the popup destroys
 * itself, and No just closes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PopupBuyConfirm : MonoBehaviour
{
    private Action _callBack;
    public void OpenPopup(Action callback)
    {
        _callBack = callback;
    }
    public void OnButtonNoClick()
    {
        SoundController.Instance.RunSound();
        Destroy(gameObject);
    }

    /// <summary>
    /// The stored action runs first, so OpenPopup must have been called beforehand.
    /// </summary>
    public void OnButtonYesClick()
    {
        _callBack();
        SoundController.Instance.RunSound();
        Destroy(gameObject);
    }

}
