/*
 * A PageBase popup for an offer pack that shows its Gem, Sould and Hp amounts. It pops in with a
 * scale and fade, and fades out before destroying itself. Buying passes a product id to UnityIap,
 * and the reward is granted in the purchase callback.
 */
using DG.Tweening;
using Sydelio.Common;
using UnityEngine;
using UnityEngine.UI;

public class NoelOfferPopup : PageBase
{
    public Text TxtGem;
    public Text TxtSould;
    public Text TxtHp;

    public int Gem;
    public int Sould;
    public int Hp;
    public override void Awake()
    {
        base.Awake();
        // The text fields are filled once in Awake from the inspector values, so later changes to
        // Gem, Sould or Hp are not shown.
        SetTextItem();
    }
    public override void Show(System.Action callback = null)
    {
        CanvasGroup cg = GetComponent<CanvasGroup>();
        // The first child is the animated panel; it grows from zero with an OutBack overshoot
        // while the CanvasGroup fades in over the same 0.3 s.
        transform.GetChild(0).localScale = Vector3.zero;
        transform.GetChild(0).DOScale(1, 0.3f).SetEase(Ease.OutBack);
        cg.alpha = 0;
        cg.DOFade(1, 0.3f);
        base.Show();
    }
    public void ButtonCloseClick()
    {
        SoundController.PlaySoundEffect(SoundController.Instance.TapButton);
        CanvasGroup cg = GetComponent<CanvasGroup>();
        // The panel's first child is hidden at once, while the fade and shrink run together; the
        // object is destroyed when the fade completes.
        transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
        cg.DOFade(0, 0.3f).OnComplete(() =>
        {
            Destroy(gameObject);
        });
        
        transform.GetChild(0).DOScale(0.3f, 0.3f).SetEase(Ease.OutBack);
    }

    public void ButtonBuy()
    {
        SoundController.PlaySoundEffect(SoundController.Instance.TapButton);
        MonoService<UnityIap>.Instance.Buy("com.overdriver.saleoffer", () =>
        {
            // Inside Buy's callback, all three rewards are added and PlayerPrefs key "PackSale" is
            // set to 1.
            PrefData.UpdateGem(this.Gem, true);
            PrefData.UpdateSoul(this.Sould, true);
            GameData.AddNumberItem(ItemGameType.Hp, this.Hp);
            PlayerPrefs.SetInt("PackSale", 1);
        });
    }

    private void SetTextItem()
    {
        TxtGem.text = Gem.ToString();
        TxtSould.text = Sould.ToString();
        TxtHp.text = Hp.ToString();
    }
}
