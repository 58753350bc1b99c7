/*
 * Runs the endless-mode menu: a difficulty picker with its score multiplier, plus the saved best
 * score and best kill count. Both texts are set in Start and then kept current by dispatcher
 * events, whose listeners are removed in OnDestroy. Play switches GameController to Endless and
 * moves from the zone page to the start page behind a loading transition.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndlessModeGroup : MonoBehaviour
{
    /// <summary>
    /// This array runs parallel to ScoreScale and is indexed by the static CurOptionIndex, which is
    /// separate from the defense menu's index.
    /// </summary>
    public static string[] Option = new string[] { "NORMAL", "HARD" };
    public static float[] ScoreScale = new float[] { 1, 1.5f };

    public static int CurOptionIndex, Loop;
    public Text TxtBestScore;
    public Text TxtOption;
    public Text TxtScaleScore;
    public Text TxtBestSkill;

    void Start()
    {
        UpdateOntionInfor();

        this.TxtBestScore.text = PrefData.EndlessBestScore.ToString();
        this.TxtBestSkill.text = PrefData.EndlessBestKill.ToString();

        EventDispatcher.AddListener(EventKey.OnEndlessBestScoreChanged, OnBestScoreChanged);
        EventDispatcher.AddListener(EventKey.OnEndlessBestKillChanged, OnBestKillChanged);
    }

    void OnBestScoreChanged()
    {
        this.TxtBestScore.text = PrefData.EndlessBestScore.ToString();
    }

    void OnBestKillChanged()
    {
        this.TxtBestSkill.text = PrefData.EndlessBestKill.ToString();
    }

    private void OnDestroy()
    {
        EventDispatcher.RemoveListener(EventKey.OnEndlessBestScoreChanged, OnBestScoreChanged);
        EventDispatcher.RemoveListener(EventKey.OnEndlessBestKillChanged, OnBestKillChanged);
    }

    public void ButtonNextOptionClick()
    {
        CurOptionIndex++;
        // Wraps in both directions, so the two buttons cycle through the options.
        if (CurOptionIndex >= Option.Length)
        {
            CurOptionIndex = 0;
        }
        UpdateOntionInfor();
    }

    public void ButtonBackOptionClick()
    {
        CurOptionIndex--;
        if (CurOptionIndex < 0)
        {
            CurOptionIndex = Option.Length - 1;
        }
        UpdateOntionInfor();
    }

    public void ButtonPlayClick()
    {
        BlackLoading.Instance.Loading(() =>
        {
            OnButtonEndlessClick();
        });
    }

    void UpdateOntionInfor()
    {
        TxtOption.text = I2.Loc.LocalizationManager.GetTranslation(Option[CurOptionIndex]);
        // Index 0 shows "x1 " and index 1 shows "x1.5 " before the translated SCORE word.
        TxtScaleScore.text = string.Format("x{0} " + I2.Loc.LocalizationManager.GetTranslation("SCORE"), ScoreScale[CurOptionIndex]);
    }

    public void OnButtonEndlessClick()
    {
        GameController.PlayMode = PlayMode.Endless;
        PageManager.Instance.ZonePage.Hide();
        PageManager.Instance.StartPage.Show();
    }

    public void UpdateBestScore()
    {
    }

    public void ButtonLeaderBoardClick()
    {
    }
}
