// The shop's, upgrades' and packs' part of the scene: the popups' buttons (buy confirm, not enough souls or gems),
// the age check's charge warning, the pack pages' buttons and contents, the starter pack and the daily hero pack on
// the zone page with the buttons that open them. The shop, upgrade and gift pack prefabs are in MainScene.Menus.cs.
// Only what no type can tell: names, the values set in the inspector, which pages start hidden, and the buttons'
// click entries of the scene.
using UnityEngine;
using UnityEngine.UI;

public static partial class MainScene
{
    static partial void SetUpShopping(GameObject[] roots)
    {
        var pages = Find<PageManager>(roots);
        var zone = pages.ZonePage;

        var confirm = pages.PopupBuyConfirmPrefab.GetComponent<PopupBuyConfirm>();
        PrefabButton(confirm.transform, "BtnYes", confirm.OnButtonYesClick);
        PrefabButton(confirm.transform, "BtnNo", confirm.OnButtonNoClick);
        var notEnough = pages.PopupNotEnoughCoinPrefab.GetComponent<PopupNotEnoughCoin>();
        PrefabButton(notEnough.transform, "BtnGet", notEnough.OnButtonGetClick);
        PrefabButton(notEnough.transform, "BtnNo", notEnough.OnButtonNoClick);

        // The age check's warning stands active in the scene so that its Awake finds it; it then hides.
        Child(pages.transform, "LimitChargeWarning", typeof(LimitChargeWarning));

        // The hero bundles' page and the holiday offer: a close button each; the offer's content as its inspector
        // sets it, its buttons first under its panel (the close hides them while it fades).
        var package = pages.PackagePrefab.GetComponent<PackagePage>();
        PrefabButton(package.transform, "BtnClose", package.ButtonCloseClick);
        var offer = pages.NoelOfferPrefab.GetComponent<NoelOfferPopup>();
        offer.Gem = 300;
        offer.Sould = 10000;
        offer.Hp = 10;
        var panel = PrefabPart(offer.transform, "Panel").transform;
        panel.SetSiblingIndex(0);
        var buttons = PrefabPart(panel, "Buttons").transform;
        PrefabButton(buttons, "BtnBuy", offer.ButtonBuy);
        PrefabButton(buttons, "BtnClose", offer.ButtonCloseClick);
        foreach (var text in new[] { offer.TxtGem, offer.TxtSould, offer.TxtHp }) text.transform.SetParent(panel, false);

        // The starter pack and the daily hero pack: panels on the zone page, hidden until their button opens them.
        var starter = Child(zone.transform, "StarterPack", typeof(CanvasGroup)).AddComponent<StarterPack>();
        Set(starter, "_zp", zone);
        EngineLoop.FillReferences(starter.gameObject);
        WiredButton(starter.transform, "BtnStarterPackBuy", starter.ButtonBuy);
        WiredButton(starter.transform, "BtnStarterPackClose", starter.ButtonCloseClick);
        WiredButton(zone.transform, "BtnStarterPack", starter.ButtonOpen);
        starter.gameObject.SetActive(false);

        // The hero packs as the data has them: shadow reaper (index 0) and light bringer (index 1).
        var heroPack = Child(zone.transform, "HeroPackPanel", typeof(CanvasGroup)).AddComponent<HeroPackPanel>();
        Set(heroPack, "_zp", zone);
        var packs = new HeroPack[2];
        int[] heroIds = { 6, 4 };
        for (int i = 0; i < packs.Length; i++)
        {
            packs[i] = new HeroPack();
            Set(packs[i], "_objectPack", Child(heroPack.transform, i == 0 ? "ShadowReaperPack" : "LightBringerPack"));
            Set(packs[i], "_heroUnlock", new[] { heroIds[i] });
            Set(packs[i], "_itemGet", new HeroPack.Item[0]);
            Set(packs[i], "_numberGem", 200);
            Set(packs[i], "_numberSoul", 10000);
        }
        Set(heroPack, "_packs", packs);
        foreach (var price in new[] { "_origin", "_price", "_save" })
            Set(heroPack, price, new[] { Child(heroPack.transform, price.TrimStart('_'), typeof(Text)).GetComponent<Text>() });
        EngineLoop.FillReferences(heroPack.gameObject);
        WiredButton(heroPack.transform, "BtnHeroPackBuy", heroPack.ButttonBuy);
        WiredButton(heroPack.transform, "BtnHeroPackClose", heroPack.ButtonCloseClick);
        WiredButton(zone.transform, "BtnHeroPack", heroPack.ButtonOpen);
        heroPack.gameObject.SetActive(false);
    }
}
