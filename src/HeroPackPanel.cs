/*
 * Shows one of several rotating hero packs, picked by the day of the month, with its discounted
 * and original local prices and the saving percentage, and grants its contents when bought.
 * CheckPack chooses the pack index and resets the three product keys. OnEnable calls it first,
 * then appends a suffix to useKey for the current promotion period, so each enable starts from the
 * unsuffixed key. ButttonBuy buys under the suffixed useKey but records the purchase under
 * baseKey, which stays unsuffixed, so every price variant counts as the same pack. HeroPack holds
 * the per-pack rewards and toggles its display object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Globalization;

public class HeroPackPanel : PageBase
{

    /// <summary>
    /// Returns false without touching any key when ads are disabled. Otherwise it returns true
    /// while no purchase flag is stored under baseKey. With three packs, day 14 gives 14 % 3 = 2,
    /// which selects the third key pair.
    /// </summary>
    public bool CheckPack()
    {
        if (!Sydelio.Common.Build.IsAdsEnable) return false;
        var time = DateTime.Now;
        var day = time.Day;
        index = day % _packs.Length;
        useKey = index == 0 ? "com.overdrive.shadowreaperpack" :
           index == 1 ? "com.overdrive.lightbringerpack" :
           "com.overdrive.samuraipack";
        originKey = index == 0 ? "com.overdrive.shadowreaperpackorigin" :
           index == 1 ? "com.overdrive.lightbringerpackkorigin" :
           "com.overdrive.samuraipackkorigin";

        useKey = useKey.ToLower();
        baseKey = useKey.ToLower();
        originKey = originKey.ToLower();
        return PlayerPrefs.GetInt(baseKey, 0) == 0;


    }
    private void OnEnable()
    {
        if (!Sydelio.Common.Build.IsAdsEnable) return;
        // Resets useKey, index and originKey before the suffixes below are appended; without this
        // call, each enable would stack another suffix onto the previous one.
        CheckPack();
        
        var time = DateTime.Now;
        var day = time.Day;
        var month = time.Month;
        var specialDate = false;
        // Each matching special day appends its own suffix and also blocks the weekly suffixes
        // below.
        for (var i = 0; i < _specialDate.Length; i++)
        {
            if (day == _specialDate[i].Day && month == _specialDate[i].Month)
            {
                specialDate = true;
                useKey += "6";
            }
        }
        // The branches exclude each other, so at most one of 2, 3 or 4 is appended; a time before
        // _weekOne gets no weekly suffix.
        if (!specialDate && _weekOne < time)
        {
            if(_weekOne < time && time < _weekTwo)
            {
                useKey += "2";
            }else if (_weekTwo < time && time < _weekEnd)
            {
                useKey += "3";
            }else if (time < _sale)
            {
                useKey += "4";
            }
        }
        // Both lookups pass a USD amount chosen by the same index as the keys, together with the
        // dollar sign and the currency code.
        var meta = Sydelio.Common.MonoService<UnityIap>.Instance.GetLocalPrice(originKey, index == 0 ? 14.6M :
           index == 1 ? 22M : 13M, "$", "USD");
        var metaUse = Sydelio.Common.MonoService<UnityIap>.Instance.GetLocalPrice(useKey, index == 0 ? 11.99M :
           index == 1 ? 15.99M : 10.99M, "$", "USD");

        SetText(_origin, meta.localizedPriceString);
        SetText(_price, metaUse.localizedPriceString);
        // The saving is one minus the price ratio: a price of 15 against an origin of 20 gives (1
        // - 0.75) * 100 = 25, shown as 25 % by the format string.
        SetText(_save, ((1-(metaUse.localizedPrice / meta.localizedPrice))*100).ToString("0 '%'"));
        for (var i = 0; i < _packs.Length; i++)
        {
            // Only the pack at index is shown; all the others are hidden.
            _packs[i].Open(i == index);
        }


    }

    private void SetText(Text[] textChange, string value)
    {
        for (var i = 0; i < textChange.Length; i++)
        {
            textChange[i].text = value;
        }
    }



    /// <summary>
    /// The reward callback reads _packs[index] when the purchase completes, so it uses the index
    /// set by the last CheckPack.
    /// </summary>
    public void ButttonBuy()
    {

        Sydelio.Common.MonoService<UnityIap>.Instance.Buy(useKey, () =>
        {
            var pack = _packs[index];
            // Flags the unsuffixed key, so CheckPack returns false for this pack from then on.
            PlayerPrefs.SetInt(baseKey, 1);
            PrefData.UpdateSoul(pack.NumberSoul, true);
            PrefData.UpdateGem(pack.NumberGem, true);
            for (var i = 0; i < pack.HeroUnlock.Length; i++)
            {
                SingletonBind<GameData>.Instance.UnlockPlayer(pack.HeroUnlock[i], true, true);
            }
            for (var i = 0; i < pack.ItemGet.Length; i++)
            {
                GameData.AddNumberItem(pack.ItemGet[i].Type, pack.ItemGet[i].NumberGet);

            }
            _zp.SetupPackButton();
            gameObject.SetActive(false);


            return;
        });

    }
    
    
    public void ButtonCloseClick()
    {
        Hide();
        SoundController.PlaySoundEffect(SoundController.Instance.TapButton);
        // The fade and the scale-down of the first child run together over 0.3 seconds; the object
        // is deactivated only when the fade completes.
        gameObject.GetComponent<CanvasGroup>().DOFade(0, 0.3f).OnComplete(() =>
        {
            gameObject.SetActive(false);
        });
        transform.GetChild(0).DOScale(0.3f, 0.3f).SetEase(Ease.OutBack);
    }

    public void ButtonOpen()
    {
        Show();
        SoundController.PlaySoundEffect(SoundController.Instance.TapButton);
        gameObject.GetComponent<CanvasGroup>();
        // Scales the first child back up from the 0.3 left by ButtonCloseClick.
        transform.GetChild(0).DOScale(1f, 0.3f).SetEase(Ease.OutBack);
    }
    [SerializeField]
    private ZonePage _zp;
    [SerializeField]
    private HeroPack[] _packs;
    [SerializeField]
    private Text[] _origin;
    [SerializeField]
    private Text[] _price;
    [SerializeField]
    private Text[] _save;
    private int index;
    private string originKey = "";
    private string useKey = "";
    private string baseKey = "";

    /// <summary>
    /// Parsed with the en-US culture so that these strings are read month-first under any device
    /// locale.
    /// </summary>
    private readonly DateTime _weekOne = DateTime.Parse("12/4/2018", new CultureInfo("en-US"));
    private readonly DateTime _weekTwo = DateTime.Parse("12/12/2018", new CultureInfo("en-US"));
    private readonly DateTime _weekEnd = DateTime.Parse("12/19/2018", new CultureInfo("en-US"));
    private readonly DateTime _sale = DateTime.Parse("01/06/2019", new CultureInfo("en-US"));


    private readonly DateTime[] _specialDate = new DateTime[] {DateTime.Parse("12/26/2018", new CultureInfo("en-US")),
    DateTime.Parse("01/01/2019", new CultureInfo("en-US"))};
}

/// <summary>
/// Per-pack rewards set in the inspector: gems, souls, hero ids to unlock and item grants, plus the
/// object shown for the pack.
/// </summary>
[System.Serializable]
public class HeroPack
{
    [SerializeField]
    private GameObject _objectPack;
    [SerializeField]
    private int[] _heroUnlock;
    [SerializeField]
    private Item[] _itemGet;
    [SerializeField]
    private int _numberGem, _numberSoul;
    public int NumberSoul
    {
        get {
            return _numberSoul;
        }
    }

    public int NumberGem {
        get {
            return _numberGem;
        }
    }

    public int[] HeroUnlock {
        get {
            return _heroUnlock;
        }
    }

    public Item[] ItemGet {
        get {
            return _itemGet;
        }
    }

    /// <summary>
    /// Shows or hides this pack's object, or logs an error instead when none is assigned.
    /// </summary>
    public void Open(bool isOpen)
    {
        
        if (_objectPack)
        {
            _objectPack.gameObject.SetActive(isOpen);
            return;
        }

        Debug.LogError("Missing game object");
    }

    [Serializable]
    public class Item
    {
        [SerializeField]
        private ItemGameType _type;
        [SerializeField]
        private int _numberGet;

        public ItemGameType Type {
            get {
                return _type;
            }
        }

        public int NumberGet {
            get {
                return _numberGet;
            }
        }
    }

}
