/*
 * Sells two player packs through UnityIap. The left buy button buys Players[2] and unlocks player
 * 2; the right buy button buys Players[1] and unlocks player 1. HiddenRight showing with the left
 * buy enabled is the left state, and HiddenLeft showing with the right buy enabled is the right
 * state. ActiveGameObject keeps at most one of the two hidden objects visible. Chenen appears once
 * both players are unlocked. Unlock state is read from GameData on each enable and after each
 * purchase.
 */
using DG.Tweening;
using Sydelio.Common;
using UnityEngine;
using UnityEngine.UI;

public class PackagePage : PageBase
{
    public GameObject Chenen;
    public GameObject HiddenLeft;
    public GameObject HiddenRight;

    public Button BtnLeft;
    public Button BtnRight;
    public Button BtnBuy;
    public Button BtnBuyLeft;
    public Button BtnBuyRight;

    public override void Awake()
    {
        base.Awake();
        Chenen.SetActive(false);
        // The default on creation is the left state, so buying player 2 is offered first.
        ActiveGameObject(HiddenRight);
        BtnBuyLeft.interactable = true;
        BtnBuyRight.interactable = false;
    }

    private void OnEnable()
    {
        // With neither player unlocked, no branch matches, and the page keeps its Awake default or
        // whatever state it last showed.
        if (SingletonBind<GameData>.Instance.IsUnlockedPlayer(1) && SingletonBind<GameData>.Instance.IsUnlockedPlayer(2))
        {
            ActiveGameObject();
            Chenen.SetActive(true);
        }

        else if (SingletonBind<GameData>.Instance.IsUnlockedPlayer(1) &&
            !SingletonBind<GameData>.Instance.IsUnlockedPlayer(2))
        {
            BtnBuyLeft.interactable = true;
            BtnBuyRight.interactable = false;
            ActiveGameObject(HiddenRight);
        }

        else if (!SingletonBind<GameData>.Instance.IsUnlockedPlayer(1) &&
            SingletonBind<GameData>.Instance.IsUnlockedPlayer(2))
        {
            BtnBuyLeft.interactable = false;
            BtnBuyRight.interactable = true;
            ActiveGameObject(HiddenLeft);
        }

    }
    private void Start()
    {
        BtnLeft.onClick.AddListener(ButtonLeftClick);
        BtnRight.onClick.AddListener(ButtonRightClick);
        BtnBuyLeft.onClick.AddListener(ButtonBuyLeft);
        BtnBuyRight.onClick.AddListener(ButtonBuyRight);
    }
    private void ButtonLeftClick()
    { 
        // Switching to the left state is allowed only while player 2 is still locked.
        if (!SingletonBind<GameData>.Instance.IsUnlockedPlayer(2))
        {
            BtnBuyLeft.interactable = true;
            BtnBuyRight.interactable = false;
            ActiveGameObject(HiddenRight);
        }
    }

    private void ButtonRightClick()
    { 
        // Switching to the right state is allowed only while player 1 is still locked.
        if (!SingletonBind<GameData>.Instance.IsUnlockedPlayer(1))
        {
            BtnBuyLeft.interactable = false;
            BtnBuyRight.interactable = true;
            ActiveGameObject(HiddenLeft);
        }
    }
    private void ActiveGameObject(GameObject obj = null)
    {
        // Both hidden objects are turned off first, so a null argument leaves both hidden and any
        // other argument leaves exactly one visible.
        HiddenRight.SetActive(false);
        HiddenLeft.SetActive(false);

        if(obj != null)
        {
            obj.SetActive(true);
        }
    }
    public void ButtonCloseClick()
    {
        CanvasGroup cg = GetComponent<CanvasGroup>();

        // The fade and the shrink of the first child run together; the page is destroyed when the
        // 0.3 s fade completes.
        cg.DOFade(0, 0.3f).OnComplete(() =>
        {
            Destroy(gameObject);
        });

        transform.GetChild(0).DOScale(0.3f, 0.3f).SetEase(Ease.OutBack);
    }
    private void ButtonBuyRight()
    {
       
        MonoService<UnityIap>.Instance.Buy(UnityIapKey.Players[1].Key, () =>
        {
            // This checks player 2 before player 1 is unlocked below. If player 2 is still locked,
            // HiddenRight is shown without changing the buy buttons; otherwise both are hidden and
            // Chenen is shown. The player-1 pack then adds 4500 soul and 120 gems.
            if (!SingletonBind<GameData>.Instance.IsUnlockedPlayer(2))
            {
                ActiveGameObject(HiddenRight);
            }

            else
            {
                ActiveGameObject();
                Chenen.SetActive(true);
            }

            PrefData.UpdateSoul(4500, true);
            PrefData.UpdateGem(120, true);
            SingletonBind<GameData>.Instance.UnlockPlayer(1, true, true);
        });
    }
  
  
    private void ButtonBuyLeft()
    {
        
        MonoService<UnityIap>.Instance.Buy(UnityIapKey.Players[2].Key, () =>
        {
            // Mirror of ButtonBuyRight for player 2: if player 1 is still locked, HiddenLeft is
            // shown; otherwise Chenen is shown. The player-2 pack adds 6000 soul and 150 gems.
            if (!SingletonBind<GameData>.Instance.IsUnlockedPlayer(1))
            {
                ActiveGameObject(HiddenLeft);
            }
            else
            {
                ActiveGameObject();
                Chenen.SetActive(true);
            }

            PrefData.UpdateSoul(6000, true);
            PrefData.UpdateGem(150, true);
            SingletonBind<GameData>.Instance.UnlockPlayer(2, true, true);
        });
    }

    private void ButtonBuyClick()
    {
        // The product is chosen by which hidden object is active: HiddenRight buys player 2,
        // HiddenLeft buys player 1, and neither buys nothing. This path grants no soul or gems.
        if (HiddenRight.activeInHierarchy)
        {
            MonoService<UnityIap>.Instance.Buy(UnityIapKey.Players[2].Key, () =>
            {
                if (!SingletonBind<GameData>.Instance.IsUnlockedPlayer(1))
                {
                    ActiveGameObject(HiddenLeft);
                }
                else
                {
                    ActiveGameObject();
                    Chenen.SetActive(true);
                }
                SingletonBind<GameData>.Instance.UnlockPlayer(2, true, true);
            });
        }
        else if (HiddenLeft.activeInHierarchy)
        {
            MonoService<UnityIap>.Instance.Buy(UnityIapKey.Players[1].Key, () =>
            {
                if (!SingletonBind<GameData>.Instance.IsUnlockedPlayer(2))
                {
                    ActiveGameObject(HiddenRight);
                }
                else
                {
                    ActiveGameObject();
                    Chenen.SetActive(true);
                }
                SingletonBind<GameData>.Instance.UnlockPlayer(1, true, true);
            });
        }
    }

    
}
