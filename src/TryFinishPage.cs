/*
 * Ends a trial play session and returns to the shop. Both the buy and back buttons restore the
 * time scale and the menu music, then, behind a loading cover, stop the game and hide the game
 * page and this page. The back path may first show an interstitial. The buy path also shows the
 * menu background and starts a gem purchase of the tried item.
 */
using System;
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class TryFinishPage : PageBase
{
	[SerializeField] private Button _btnBuy;
	public override void Hide()
	{
		base.Hide();
		// Brings the zone page back if it is inactive; hiding also destroys the shared combo list
		// object held by the page manager.
		if (!PageManager.Instance.ZonePage.gameObject.activeInHierarchy)
			PageManager.Instance.ZonePage.gameObject.SetActive(true);
		Destroy(PageManager.Instance.ListCombo);
	}

	public void ButtonBuyClick()
	{
		CameraController.Instance.SetTimeScale();
		SoundController.PlaySoundEffect(SoundController.Instance.TapButton);
		SoundController.PlayBackgroundSound(SoundController.Instance.Menu);
		BlackLoading.Instance.Loading(() =>
		{
			GameController.Instance.StopGame();
			PageManager.Instance.GamePage.Hide();
			Hide();
			PageManager.Instance.GamePage.gameObject.SetActive(false);
			PageManager.Instance.BackgroundMenu.SetActive(true);
			PageManager.Instance.ShopPage.gameObject.SetActive(true);
			ShopWeaponItem.CurrTry.ButtonBuyGemClick();
		});
	}

	public void ButtonBack()
	{
		Global.Instance.ShowInterstitial("try_heros", 2, 4);
		CameraController.Instance.SetTimeScale();
		SoundController.PlaySoundEffect(SoundController.Instance.TapButton);
		SoundController.PlayBackgroundSound(SoundController.Instance.Menu);
		BlackLoading.Instance.Loading(() =>
		{
			GameController.Instance.StopGame();
			PageManager.Instance.GamePage.Hide();
			Hide();
			PageManager.Instance.GamePage.gameObject.SetActive(false);
			PageManager.Instance.ShopPage.gameObject.SetActive(true);
		});
	}

	public override void Show(Action callback = null)
	{
		// While this page is up, the player object and the on-screen control page are turned off.
		GameController.PlayerTrans.gameObject.SetActive(false);
		PageManager.Instance.ControlPage.gameObject.SetActive(false);
	}

	public override void OnBackButtonClick()
	{
		ButtonBack();
	}
}
