/*
 * Shows a one-time starter-pack offer panel with its localized price, a reference price and the
 * percentage saved, and fades and scales it in and out. OnEnable hides the panel at once unless
 * CheckPack passes, which needs ads enabled and the "StarterPack" pref still at 0. A completed
 * purchase grants currencies and items, sets that pref to 1 so the offer stays hidden, and tells
 * the zone page to set up its pack button.
 */
using DG.Tweening;
using Sydelio.Common;
using UnityEngine;
using UnityEngine.UI;




public class StarterPack : MonoBehaviour
{
    [SerializeField] ZonePage _zp;

    [SerializeField] private Text txtPrice;
    [SerializeField] private Text txtPriceOrigin;
    
    
    [SerializeField] private Text txtSave;
    
    
    // Start is called before the first frame update
    void Start()
    {
        var purchase = MonoService<UnityIap>.Instance.GetLocalPrice("com.overdrive.startedpack", 1.99m, "$", "USD");
        var origin = MonoService<UnityIap>.Instance.GetLocalPrice("com.overdrive.startedpackorigin", 10.2m, "$", "USD");

        txtPrice.text = purchase.localizedPriceString;
     

        
        txtPriceOrigin.text = origin.localizedPriceString;
        
        // With prices of 1.99 and 10.2, this gives (1 - 0.1951) * 100 = 80.49, which the format
        // rounds and shows as "80 %".
        txtSave.text = ((1-purchase.localizedPrice/origin.localizedPrice)*100).ToString("0 '%'");
    }

    private void OnEnable()
    {
        // OnEnable runs on every activation, so the price texts are refreshed each time the panel
        // opens.
        if (!CheckPack())
        {
            gameObject.SetActive(false);
            return;
        }
        
        var purchase = MonoService<UnityIap>.Instance.GetLocalPrice("com.overdrive.startedpack", 1.99m, "$", "USD");
        var origin = MonoService<UnityIap>.Instance.GetLocalPrice("com.overdrive.startedpackorigin", 10.2m, "$", "USD");

        txtPrice.text = purchase.localizedPriceString;
     

        
        txtPriceOrigin.text = origin.localizedPriceString;
        
        txtSave.text = ((1-purchase.localizedPrice/origin.localizedPrice)*100).ToString("0 '%'");
    }


    public bool CheckPack()
    {
        if (Build.IsAdsEnable == false)
        {
            return false;
        }
        // A missing key reads as 0, so the offer shows until a purchase stores 1.
        return PlayerPrefs.GetInt("StarterPack",0)==0;
    }

    public void ButtonCloseClick()
    {
        SoundController.PlaySoundEffect(SoundController.Instance.TapButton);

        // The object is deactivated only after the 0.3 s fade ends, while the first child shrinks
        // to 0.3 scale at the same time.
        GetComponent<CanvasGroup>().DOFade(0, 0.3f).OnComplete(() =>
        {
            gameObject.SetActive(false);
        });
        
        transform.GetChild(0).DOScale(0.3f, 0.3f).SetEase(Ease.OutBack);
    }
    
    public void ButtonOpen()
    {
        SoundController.PlaySoundEffect(SoundController.Instance.TapButton);


        var parent = GetComponent<CanvasGroup>();
        // Activating runs OnEnable, which can deactivate the object again if CheckPack fails.
        gameObject.SetActive(true);

        parent.blocksRaycasts = true;

        parent.DOFade(1, 0.3f).OnComplete(() =>
        {
        });

        transform.GetChild(0).DOScale(1f, 0.3f).SetEase(Ease.OutBack);
    }

    public void ButtonBuy()
    {
        SoundController.PlaySoundEffect(SoundController.Instance.TapButton);
        MonoService<UnityIap>.Instance.Buy("com.overdrive.startedpack", () =>
        {
            PrefData.UpdateGem(50, true);
            PrefData.UpdateSoul(3000, true);
            
            GameData.AddNumberItem(ItemGameType.Hp, 20);
            GameData.AddNumberItem(ItemGameType.Arrmor, 10);
            GameData.AddNumberItem(ItemGameType.Dam, 10);
            GameData.AddNumberItem(ItemGameType.Soul, 10);
            
            // Once this is set, CheckPack returns false, so every later OnEnable hides the panel.
            PlayerPrefs.SetInt("StarterPack",1);
            gameObject.SetActive(false);
            _zp.SetupPackButton();
        }, null);
    }
}
