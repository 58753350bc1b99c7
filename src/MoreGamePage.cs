/*
 * Rewards a store-page click with gems and closes the page; without a network connection it only
 * shows a notice and grants nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoreGamePage : MonoBehaviour
{
    public void OnClickSwordmanDownloadButton()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            NotifyPage.Instance.ShowNotify("No internet available!");
            return;
        }

        // These run only after the reachability check passes, so the 300 gems are granted once per
        // successful click.
        PrefData.MoreGameClicked = true;
        PrefData.UpdateGem(300, true);
        Application.OpenURL("market://details?id=com.example.moregame");
        BackButtonController.Instance.MoreGame = false;
        Hide();
    }

    public void Hide()
    {
        BackButtonController.Instance.MoreGame = false;
        Destroy(gameObject);
    }
}
