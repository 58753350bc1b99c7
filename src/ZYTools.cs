/*
 * Bridges game code to a native SDK for app-rating prompts, a rating link, resume notification and
 * an online parameter. Android calls go through static methods on one fixed Java class and are
 * skipped in the editor, while the online parameter is read through a native import. GetParamBack
 * acts as a string callback: a non-empty value leads to GetParam, which stores the parsed
 * rating-display state in GameDefine.
 */
using UnityEngine;
using System.Runtime.InteropServices;


public class ZYTools : MonoBehaviour {

    public GetAdGiftEvent kOnGetAdGift;

    public delegate void GetAdGiftEvent(string msg);

    public RateBlockEvent kOnRateBlock;
    public RateBlockEvent kOnRateTipOkBlock;
    public RateBlockEvent kOnRateTipCancelBlock;

    public BigPicCloseEvent kOnBigPicClose;
    public BigPicOpenEvent kOnBigPicOpen;

    public FeedBackEvent kOnFeedBackSuccess;

    public delegate void RateBlockEvent();

    public delegate void BigPicCloseEvent();
    public delegate void BigPicOpenEvent();

    public delegate void FeedBackEvent();

    /// <summary>
    /// Key under which the online rating-display parameter is requested.
    /// </summary>
    public const string RateParam = "RateStart";

    #region IOS

    [DllImport("__Internal")]
    private static extern bool ZYSdkisCanRate();

    [DllImport("__Internal")]
    private static extern void ZYSdkrateWithTip(string objectName, string title, string message, string yesButton, string noButton, string rateSuccessMessage);

    [DllImport("__Internal")]
    private static extern void ZYSdkrateWithUrl(string objectName, string rateSuccessMessage);
    
    [DllImport("__Internal")]
    private static extern string ZYSdkgetParamOf(string paramKey);

    [DllImport("__Internal")]
    private static extern void ZYSdkInit(string objectName, string appId, string zyKey, string zyChannel);

    #endregion


    #region  公共接口


    public void Init(string appId, string zyKey, string zyChannel)
    {

        
    }

    public bool IsCanRate()
    {
        // Native Java classes are unavailable in the editor, so rating is reported as impossible
        // there.
        if (Application.isEditor)
        {
            return false;
        }


        AndroidJavaClass u3d = new AndroidJavaClass("com.zongyi.zysdk.unity.ZYSDKU3D");
        bool result = u3d.CallStatic<bool>("IsCanRate");
        return result;
    }

    public void GetParamBack(string param)
    {
        Debug.Log("获取在线参数回调:      " + param);

        // An empty string counts as failure; any other value triggers a fresh read of the
        // parameter.
        if (param != "")
        {
            Debug.Log("获取在线参数成功");
            GetParam();
        }
        else
        {
            Debug.Log("获取在线参数失败");
        }
    }

    public void RateWithTip(string title, string message, string yesButton, string noButton, string rateSuccessMessage)
    {
        if (Application.isEditor)
        {
            return;
        }

        AndroidJavaClass u3d = new AndroidJavaClass("com.zongyi.zysdk.unity.ZYSDKU3D");
        // Passes this GameObject's name first, then the labels, then a fixed store package name,
        // then the success message.
        u3d.CallStatic("RateWithTip", this.name, title, message, yesButton, noButton, "com.tencent.android.qqdownloader", rateSuccessMessage);
    }

    public void RateWithUrl(string rateSuccessMessage)
    {
        if (Application.isEditor)
        {
            return;
        }


        AndroidJavaClass u3d = new AndroidJavaClass("com.zongyi.zysdk.unity.ZYSDKU3D");
        u3d.CallStatic("RateWithUrl", this.name, rateSuccessMessage);
    }

   


    private void OnApplicationFocus(bool focus)
    {
        if (Application.isEditor)
        {
            return;
        }
        // Only regaining focus is forwarded; losing focus does nothing.
        if (focus)
        {
            AndroidJavaClass u3d = new AndroidJavaClass("com.zongyi.zysdk.unity.ZYSDKU3D");
            u3d.CallStatic("OnResume");
        }
    }


    #endregion



    #region  在线配置
    ///获取在线参数
    public void GetParam()
    {
        string param = ZYSdkgetParamOf(RateParam);
        Debug.Log("获取在线参数:--------------||" + param);

        // A non-empty value must be an integer string, since int.Parse throws otherwise; an empty
        // value leaves the previous state unchanged.
        if (param != "")
        {
            GameDefine.rateShowState = int.Parse(param);
        }
    }
    #endregion
}
