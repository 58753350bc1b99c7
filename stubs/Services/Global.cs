// Stand-in for the ads service Global: no ad network here, so an interstitial request shows nothing and a rewarded
// video counts as watched.
using UnityEngine;

public class Global : MonoBehaviour
{
    private static Global instance;

    public static Global Instance
    {
        get
        {
            if (instance == null)
            {
                var go = new GameObject("[Global]");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<Global>();
            }
            return instance;
        }
    }

    private void Awake()
    {
        if (instance == null) instance = this;
    }

    // The two counts are the placement's pacing; with no ad network nothing is shown.
    public void ShowInterstitial(string placement, int first, int second = 0) { }

    // With no ad network the rewarded video is reported as watched at once.
    public void ShowRewardedVideo(System.Action<bool> onComplete) { onComplete(true); }
}
