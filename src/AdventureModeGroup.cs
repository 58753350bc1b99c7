using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Adventure menu: pick a chapter, see its records, and play it once enough story levels are open.
/// Like the other mode menus, the choice is static so it survives reopening the menu.
/// </summary>
public class AdventureModeGroup : MonoBehaviour
{
    public static int CurChapter;

    public AdventureChapterData Data;
    public Text TxtChapterName;
    public Text TxtBestScore;
    public Text TxtBestKill;
    public Text TxtTopStage;
    public Button BtnPlay;

    private void OnEnable()
    {
        UpdateChapterInfor();
    }

    public void ButtonPlayClick()
    {
        BlackLoading.Instance.Loading(OnButtonAdventureClick);
    }

    public void OnButtonAdventureClick()
    {
        GameController.PlayMode = PlayMode.Adventure;
        PageManager.Instance.ZonePage.Hide();
        PageManager.Instance.StartPage.Show();
    }

    public void OnButtonBackClick()
    {
        BlackLoading.Instance.Loading(() =>
        {
            gameObject.SetActive(false);
            PageManager.Instance.ZonePage.ModeGroupObj.gameObject.SetActive(true);
        });
    }

    void UpdateChapterInfor()
    {
        TxtChapterName.text = Data.GetChapterName(CurChapter);
        TxtBestScore.text = PrefData.GetAdventureBestScore(CurChapter).ToString();
        TxtBestKill.text = PrefData.GetAdventureBestKill(CurChapter).ToString();
        TxtTopStage.text = PrefData.GetAdventureTopStage(CurChapter).ToString();
        BtnPlay.interactable = GameData.NumLevelOpened >= Data.GetLevelUnlock(CurChapter);
    }
}
