/*
 * Drives one pack's buy button. On wake it looks up its price entry in the shared PackGroup data
 * using three serialized indices, and on enable it writes that price into its first child Text. On
 * click, IAP entries pass a spending-limit check and then start a store purchase whose callback
 * grants the pack. Other entries only record the chosen indices on PackGroup and show its confirm
 * popup, which finishes the purchase. Both paths stop early once the daily gift-purchase count has
 * reached zero.
 */
using UnityEngine;
using UnityEngine.UI;
public class OnBtnBuyLoad : MonoBehaviour
{
    /// <summary>
    /// These indices select the group, the pack within it and the price entry, in the order
    /// PackData.GetValueData takes them.
    /// </summary>
    [SerializeField] int indexGroupPack;
    [SerializeField] int indexGroup;
    [SerializeField] int indexValue;
    PackData.ValueInfor valueData; 
    PackGroup instance;
    int value;
    Currency currency; 
    /// <summary>
    /// Awake runs before OnEnable, so valueData is set before the label is written;
    /// PackGroup.Instance must already exist here.
    /// </summary>
    private void Awake()
    {
        valueData = PackGroup.Instance.PackData.GetValueData(indexGroupPack, indexGroup, indexValue);
        value = valueData.Value;
        currency = valueData.Currency;
        instance = PackGroup.Instance; 
    }
    private void OnEnable()
    {

        if (valueData.isIAP)
        {
            // IAP prices get a yen sign, so a value of 6 shows as ￥6.
            transform.GetChild(0).GetComponent<Text>().text = "￥" + value.ToString(); 
        }
        else
        {
            transform.GetChild(0).GetComponent<Text>().text = value.ToString();
        }
    } 
    public void OnBtnBuy()
    {
        if (DataBanHao.Instance.TodayBuyGiftCount <= 0)
        {
            var popup = GameObject.Instantiate(Resources.Load<GameObject>("UIHUDPopup"), transform.parent.parent.parent.parent.parent);
            UIHUDPopup uihud = popup.GetComponent<UIHUDPopup>();
            uihud.Show("今日已经达到购买礼包的最大上限");
            return;
        }  
        GameSave.Instance.NowChargeCount = GameSave.Instance.NowChargeCount + valueData.Value;
        PlayerPrefs.SetInt("ChoosePackSuccess", 0);
        if (valueData.isIAP == true)
        {
            var costType = AntiIndulgence_SDK.Instance.OnCostMoney(valueData.Value);//判断充值是否达到上限
          
            // Any limit result above Normal shows the warning and aborts before the store purchase
            // starts.
            if (costType >LimitTyep.Normal)
            {
                LimitChargeWarning.Instance.Init(GameSave.Instance.AntiIndulgenceType, costType, valueData.Value);
                return;
            }

            instance.PackConfirm = indexGroup;
            instance.GroupPackConfirm = indexGroupPack;
            instance.indexGroup = indexGroupPack; 
            

           
            // The entry is looked up again from PackGroup's confirm fields, so the IAP key comes
            // from indexConfirm rather than this button's indexValue.
            valueData = PackGroup.Instance.PackData.GetValueData(instance.GroupPackConfirm, instance.PackConfirm, instance.indexConfirm);
            // The callback grants the confirmed pack, shows the choose-pack panel, hides every
            // ContentPack entry, stores the price under OpenedPackGroup and uses up one daily
            // purchase.
            Sydelio.Common.MonoService<UnityIap>.Instance.Buy(valueData.IAPKey, () =>
            {
                SingletonBind<GameData>.Instance.GrantPack(instance.GroupPackConfirm, instance.PackConfirm);
                instance.choosePack.gameObject.SetActive(true);
                for (int i = 0; i < instance.ContentPack.Count; i++)
                {
                    instance.ContentPack[i].gameObject.SetActive(false);
                }
                PlayerPrefs.SetInt("OpenedPackGroup", valueData.Value);
                DataBanHao.Instance.TodayBuyGiftCount--;
                Debug.Log("购买礼包成功");
            });
            return;
        }
        else
        {
            // For non-IAP buys the confirm popup charges the currency, reading the
            // GroupPackConfirm and PackConfirm values set just below.
            PackGroup.Instance.ConfirmPack.gameObject.SetActive(true);
            instance.PackConfirm = indexGroup;
            instance.GroupPackConfirm = indexGroupPack;
            instance.indexGroup = indexGroupPack;
        } 

    }
   
}
