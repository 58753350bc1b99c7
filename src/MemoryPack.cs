/*
 * Two pack UIs. HeroPackItem extends the generic special-pack item so that a successful purchase
 * unlocks its heroes and adds its items, gems and souls. The base class then records ownership and
 * refreshes the pack button. MemoryackItem sells memories for gems or souls. Its buy buttons first
 * check the balance, then open a branch panel whose two buttons deduct the price and grant
 * memoryBonus random memories from the chosen branch's hero list.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class HeroPackItem : SpecialPackItem<HeroPackData>
{
    /// <summary>
    /// Each reward kind is skipped when its array is null or empty or its amount is not positive.
    /// </summary>
    protected override void OnPurchaseSuccess()
    {
        //HEROES
        if (Data.heroID != null && Data.heroID.Length > 0)
        {
            foreach (var heroID in Data.heroID)
            {
                SingletonBind<GameData>.Instance.UnlockPlayer(heroID, true, true);
            }
        }

        //ITEMS
        if (Data.itemBonus != null && Data.itemBonus.Length > 0)
        {
            foreach (var item in Data.itemBonus)
            {
                GameData.AddNumberItem(item.type, item.value);
            }
        }

        if (Data.gemBonus > 0)
        {
            PrefData.UpdateGem(Data.gemBonus);
        }

        if (Data.soulBonus > 0)
        {
            PrefData.UpdateSoul(Data.soulBonus);
        }

        // Called last, so ownership is stored and the pack button refreshed only after the rewards
        // are granted.
        base.OnPurchaseSuccess();
    }
}
public class MemoryackItem : MonoBehaviour
{
    [SerializeField]
    private Image mainBg;
    [SerializeField]
    private Text txtGemPrice;
    [SerializeField]
    private Text txtMemoryPrice;
    [SerializeField]
    private Text txtMemoryPackRemain;
    [SerializeField]
    private Button btnGemBuy;
    [SerializeField]
    private Button btnSoulBuy;
    [SerializeField]
    private Button closeButton;


    //Branch Panel
    [Header("Branch Open")]
    [SerializeField]
    private RectTransform branchPanel;
    [SerializeField]
    private Button btnBranchInfiltrators;
    [SerializeField]
    private Button btnAssault;

    //Branch Data
    PlayerDatas.PlayerID[] Infiltrators = new PlayerDatas.PlayerID[] { PlayerDatas.PlayerID.ShadowLady, PlayerDatas.PlayerID.LightningBlade, PlayerDatas.PlayerID.CityHunter };
    PlayerDatas.PlayerID[] Assault = new PlayerDatas.PlayerID[] { PlayerDatas.PlayerID.Berserker, PlayerDatas.PlayerID.LightBringer, PlayerDatas.PlayerID.ShadowReaper };

    public MemoryPackData Data { get; private set; }

    /// <summary>
    /// Null data logs an error and returns, leaving Data unset and the buttons unwired. The branch
    /// panel starts hidden until a buy button passes its balance check.
    /// </summary>
    public void Init(MemoryPackData data, UnityAction closeCallback)
    {
        if (data == null)
        {
            Debug.LogError("[PackItem] Init fall! null data");
            return;
        }
        Data = data;

        if (closeButton)
        {
            closeButton.onClick.AddListener(closeCallback);
        }
        
        btnGemBuy.onClick.AddListener(OnClickGemBuyButton);
        btnSoulBuy.onClick.AddListener(OnClickSoulBuyButton);

        branchPanel.gameObject.SetActive(false);

        UpdateUIInfo();
    }


    private void UpdateUIInfo()
    {
        txtGemPrice.text = Data.GemPrice.ToString();
        txtMemoryPrice.text = Data.memoryBonus.ToString();
        // The remaining count comes from PrefData for this pack's PackSize, not from Data itself.
        txtMemoryPackRemain.text = string.Format("Remaining {0}", PrefData.GetMemoryPack(Data.PackSize));
    }


    private void OnClickGemBuyButton()
    {
        SoundController.PlaySoundEffect(SoundController.Instance.TapButton);
        // A balance below the price ends here without feedback, so the branch panel stays closed.
        if (PrefData.NumGem < Data.GemPrice)
        {
            return;
        }

        OpenBranchPanel(OnClickBranch, true);
    }
    private void OnClickSoulBuyButton()
    {
        SoundController.PlaySoundEffect(SoundController.Instance.TapButton);
        if (PrefData.NumSoul < Data.SoulPrice)
        {
            return;
        }

        OpenBranchPanel(OnClickBranch, false);
    }

    //1 infiltrators 2 assualt
    void OnClickBranch(int branch, bool isGem)
    {
        if (isGem)
        {
            PrefData.UpdateGem(-Data.GemPrice);
        }
        else
        {
            PrefData.UpdateSoul(-Data.SoulPrice);
        }
        // Grants one memory per loop, memoryBonus in all. Random.Range with int bounds excludes
        // the upper bound, so index runs from 0 to 2 for these three-hero arrays.
        for (int i = 0; i < Data.memoryBonus; i++)
        {
            int index = UnityEngine.Random.Range(0, Infiltrators.Length);
            // Branch 1 draws from Infiltrators and any other value draws from Assault; the hero
            // enum value, cast to int, is passed with a count of one.
            PrefData.UpdateMemory((int)(branch == 1 ? Infiltrators[index] : Assault[index]), 1);
        }
    }

    void OpenBranchPanel(UnityAction<int, bool> onBranchClick, bool isGem)
    {
        // Activates the panel and fades its background Image from fully clear to white over 0.1
        // seconds.
        this.branchPanel.gameObject.SetActive(true);

        //Fade Anim
        var mainBgImg = branchPanel.GetComponent<Image>();

        //Chang Alpha
        mainBgImg.color = UnityEngine.Color.clear;

        //Fade in
        mainBgImg.DOColor(Color.white, 0.1f);

        // Listeners are cleared before each add so that reopening the panel does not stack
        // handlers, and the closures carry this call's isGem.
        this.btnBranchInfiltrators.onClick.RemoveAllListeners();
        this.btnBranchInfiltrators.onClick.AddListener(delegate
        {
            onBranchClick(1, isGem);
        });
        this.btnAssault.onClick.RemoveAllListeners();
        this.btnAssault.onClick.AddListener(delegate
        {
            onBranchClick(2, isGem);
        });
    }


}
