/*
 * Hosts the starter, hero and premium pack cards and shows one at a time over a shared CanvasGroup
 * fade. InitPack must run before any Show call so that each card has its data and a close callback
 * that routes to Hide. Show pushes the card onto packsShowing. Hide fades out, pops the card and
 * reopens the one beneath, or deactivates the panel when none remains. OnBackButtonClick works
 * from the same stack.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Sydelio.Common;
using UnityEngine;
using UnityEngine.UI;

public class SpecialPackPanel : MonoBehaviour
{
    [SerializeField]
    private CanvasGroup canvasGroup;
    [Header("Packs")]
    [SerializeField]
    private StarterPackItem starterPack;
    [SerializeField]
    private HeroPackItem shadowReaperPack;
    [SerializeField]
    private HeroPackItem lightBringerPack;
    [SerializeField]
    private HeroPackItem samuraiPack;
    [SerializeField]
    private HeroPackItem shadowLadyPack;

    [Header("If is PREMIUM: HelloPack. else PremiumAdsPack")]
    [SerializeField]
    private PremiumPack premiumPack;
    Stack<GameObject> packsShowing;

    #region Unity methods
    private void Awake() {
        

    }
    void Start()
    {
        // Falls back to the CanvasGroup on this object when none is assigned in the inspector.
        if (canvasGroup == null)
        {
            canvasGroup = GetComponent<CanvasGroup>();
        }
        if (canvasGroup == null)
        {
            Debug.LogError("[SpecialPackPanel] Null CanvasGroup!");
        }
    }
    #endregion

    public void InitPack(Action hideAllCallback){
        var data = SingletonBind<GameData>.Instance.SpecialPackData;

        // Closing the starter pack also runs hideAllCallback. The captured variable is set to null
        // afterwards, so later closes skip it.
        starterPack.Init(data.GetStarterPack(GetStarterPackSuitable()), () =>
        {
            Hide(starterPack.gameObject);
            if (hideAllCallback != null)
            {
                hideAllCallback();
                hideAllCallback = null;
            }
        });
        shadowReaperPack.Init(data.GetHeroPack("com.overdrive.shadowreaperpack"), () =>
        {
            Hide(shadowReaperPack.gameObject);
        });
        lightBringerPack.Init(data.GetHeroPack("com.overdrive.lightbringerpack"), () =>
        {
            Hide(lightBringerPack.gameObject);
        });
        samuraiPack.Init(data.GetHeroPack("com.overdrive.samuraipack"), () =>
        {
            Hide(samuraiPack.gameObject);
        });
        shadowLadyPack.Init(data.GetHeroPack("com.overdrive.shadowladypack"), () =>
        {
            Hide(shadowLadyPack.gameObject);
        });
        if (premiumPack)
        {
            premiumPack.Init(() =>
            {
                Hide(premiumPack.gameObject);
            });
        }
    }

    /// <summary>
    /// Returns false when nothing is showing, so the caller can handle the back press itself.
    /// </summary>
    public bool OnBackButtonClick()
    {
        if (packsShowing == null || packsShowing.Count == 0)
        {
            return false;
        }

        Hide(packsShowing.Pop());
        return true;
    }

    private string GetStarterPackSuitable()
    {
        return "com.overdrive.startedpack";
    }

    public void ShowPremiumHelloPack()
    {
        // Once the hello pack has been shown, the premium card is destroyed and the field cleared,
        // so Show no longer toggles it.
        if (PrefData.IsHelloPackShow)
        {
            if (premiumPack != null)
            {
                Destroy(premiumPack.gameObject);
                premiumPack = null;
            }
            return;
        }
        // doScale is false because PremiumPack's OnEnable sets its own scale, which a tween to 1
        // would override.
        Show(premiumPack.gameObject, false);
    }
    public void ShowStarterPack()
    {
        Show(starterPack.gameObject);
    }
    public void ShowPremiumPack()
    {
        Show(premiumPack.gameObject, false);
    }
    public void ShowShadowReaperPack()
    {
        Show(shadowReaperPack.gameObject);
    }
    public void ShowLightBringerPack()
    {
        Show(lightBringerPack.gameObject);
    }
    public void ShowSamuraiPack()
    {
        Show(samuraiPack.gameObject);
    }
    public void ShowShadowLadyPack()
    {
        Show(shadowLadyPack.gameObject);
    }

    private void Show(GameObject pack, bool doScale = true)
    {
        if (pack == null)
        {
            return;
        }

        // Every card is hidden first so that only the requested one is visible.
        starterPack.gameObject.SetActive(false);
        shadowReaperPack.gameObject.SetActive(false);
        lightBringerPack.gameObject.SetActive(false);
        samuraiPack.gameObject.SetActive(false);
        shadowLadyPack.gameObject.SetActive(false);

        if (premiumPack)
        {
            premiumPack.gameObject.SetActive(false);
        }

        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
        pack.gameObject.SetActive(true);
        if (packsShowing == null)
        {
            packsShowing = new Stack<GameObject>();
        }
        else if (packsShowing.Contains(pack))
        {
            Debug.LogWarning(string.Format("[{0}] currently showing!", pack.name));
            return;
        }
        packsShowing.Push(pack);

        //show
        canvasGroup.blocksRaycasts = true;
        // The panel fades in over 0.3 seconds while the card scales to 1 with an overshoot.
        canvasGroup.DOFade(1, 0.3f).OnComplete(() =>
        {
        });
        if (doScale)
            pack.transform.DOScale(1, 0.3f).SetEase(Ease.OutBack);
    }
    private void Hide(GameObject pack)
    {
        if (pack == null)
        {
            return;
        }


        SoundController.PlaySoundEffect(SoundController.Instance.TapButton);

        TopMenu.Instance?.SetAsSibling(false);

        // Example: with A below B on the stack, hiding B pops B, then pops A and passes it to
        // Show, which pushes it back and leaves [A].
        canvasGroup.DOFade(0, 0.3f).OnComplete(() =>
        {
            pack.gameObject.SetActive(false);
            if (packsShowing != null && packsShowing.Count > 0)
            {
                packsShowing.Pop();
                if (packsShowing.Count > 0)
                {
                    Show(packsShowing.Pop(), true);
                }
            }
            else
            {
                // With the stack already empty, the whole panel is turned off.
                gameObject.SetActive(false);
            }
        });
        pack.transform.DOScale(0.3f, 0.3f).SetEase(Ease.OutBack);
    }
}
