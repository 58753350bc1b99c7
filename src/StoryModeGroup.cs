/*
 * Drives the story level select. It turns each zone's hand-placed path markers into gate
 * positions, lays ten gates along the current zone's path with connectors and pop-in tweens, and
 * moves a selection marker between open gates. Awake must read the paths and create the gates
 * before Start's UpdateGatePosition does the first layout and focuses the highest open gate. The
 * zone buttons change the static CurZoneIndex and rebuild the layout. A gate click selects that
 * gate and writes GameController.Level and Zone, and a second click on the same gate opens the
 * start page.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class StoryModeGroup : MonoBehaviour
{
    /// <summary>
    /// Static, so the double-click record is shared by every instance.
    /// </summary>
    public static SaveLevelClick SaveLevel;

    public GameObject LevelInforGroup;
    public Text BestScore;
    public Text BestCombo;
    /// <summary>
    /// Index into Items of the last confirmed gate; it is set only when the marker's pop-in tween
    /// finishes.
    /// </summary>
    public int CurGateSelected;
    public Button ButtonNext;
    public Text TxtZoneIndex;
    public GameObject BtnPreviousZone;
    public GameObject BtnNextZone;
    public List<GateItem> Items;
    public List<RectTransform> Paths;
    public List<GameObject> TitlesSprite;
    public List<Sprite> TilesBgSprite;
    public List<Sprite> LevelBgSprite;
    public Image TitleImg;
    public Image BgTitleImg;
    public Image LevelBgImg;
    public LineRenderer Line;
    /// <summary>
    /// Static and zero-based, so the viewed zone survives disable and re-enable; paths, titles and
    /// backgrounds are indexed by it.
    /// </summary>
    public static int CurZoneIndex;
    [SerializeField]
    private List<AnchorPathInfor> _anchorPaths;

    [Header("Gate Item")]
    public GameObject GateTemplate;
    public Sprite GateItemSelectSprite;
    public Sprite GateItemDeselectSprite;
    public Color GateItemSelectColor;
    public Color GateItemDeselectColor;
    public Color GateItemLockColor;
    public GameObject ObjSelection;
    /// <summary>
    /// Anchored distance from a gate's centre to its edge; connectors start this far out and are
    /// shortened by twice this.
    /// </summary>
    public int GateItemRadius = 50;
    [SerializeField]
    private GameObject panelTutorial;
    [SerializeField]
    private GameObject focusRight;
    [SerializeField]
    private GameObject focusLeft;
    [SerializeField]
    private Button btnEventRotion;
    [SerializeField]
    private Button btnNext;
    [SerializeField]
    private Button btnBack;
    public TMPro.TextMeshProUGUI unlockRequire;
    /// <summary>
    /// False until Start, so the OnEnable that runs before Start skips FocusItem and the first
    /// focus comes from Start's layout.
    /// </summary>
    private bool _isInit;
    void Awake()
    {
        SaveLevel = new SaveLevelClick();
        InitPath();
        CreateGates();
        BtnPreviousZone.SetActive(false);
        if(btnEventRotion)
        {
            btnEventRotion.onClick.AddListener(ClickEvent);
        }
    }

    void Start()
    {
        _isInit = true;
        UpdateGatePosition();
    }

    private void CreateGates()
    {
        var holder = GateTemplate.transform.parent;
        // The template itself becomes gate 0, and nine clones are added under the same parent,
        // which gives the ten gates indexed 0 to 9.
        Items.Add(GateTemplate.GetComponent<GateItem>());
        for (int i = 0; i <= 8; i++)
        {
            Items.Add(Instantiate(GateTemplate, holder).GetComponent<GateItem>());
        }
    }

    private void InitPath()
    {
        _anchorPaths = new List<AnchorPathInfor>();
        foreach (var item in Paths)
        {
            AnchorPathInfor itemPath = new AnchorPathInfor();
            itemPath.Path = new List<Vector2>();
            // Each path's children, in sibling order, become that zone's gate positions;
            // UpdateGatePosition reads indices 0 to 9 of this list.
            foreach (RectTransform point in item)
            {
                itemPath.Path.Add(point.anchoredPosition);
            }
            _anchorPaths.Add(itemPath);
        }

        foreach (var item in Paths)
        {
            Destroy(item.gameObject);
        }
    }
    void OnEnable()
    {
        // The first matching case wins: the play tutorial, then the HP-upgrade tutorial, and
        // otherwise the panel is hidden and TopMenu goes to last sibling.
        if (!PrefData.FinishPlayStoryTutorial && ZonePage.Instance && ZonePage.Instance.numberTutorial == 1)
        {
            TutorialPlayGame();
        }
        else if (!PrefData.FinisUpgradeHp)
        {
            panelTutorial.SetActive(true);
            focusLeft.SetActive(true);
            focusRight.SetActive(false);
            panelTutorial.transform.SetAsLastSibling();
            btnBack.transform.SetAsLastSibling();
        }
        else
        {
            panelTutorial.SetActive(false);
            focusRight.SetActive(false);
            focusLeft.SetActive(false);
            TopMenu.Instance?.SetAsSibling(false);
        }
        // With Level at -1 the highest open gate is picked; otherwise the stored level is
        // re-focused, but only after Start and in an open zone.
        if (GameController.Level == -1)
        {
            FocusLastLevel();
        }
        else
        {
            if (_isInit && SingletonBind<GameData>.Instance.ZonePageDt.ZoneData[CurZoneIndex].IsOpen)
                FocusItem(GameController.Level);
        }
        // The next button stays hidden while exactly two levels are opened and the HP upgrade
        // tutorial is unfinished.
        if(GameData.NumLevelOpened == 2 && !PrefData.FinisUpgradeHp)
        {
            btnNext.gameObject.SetActive(false);
        }else{
            btnNext.gameObject.SetActive(true);
        }
    }

    void UpdateGatePosition()
    {
        Line.positionCount = 10;
        float DelayTime = 0;
        var curPaths = _anchorPaths[CurZoneIndex].Path;
        // Gates pop in 0.05 s apart: gate 0 starts at once, and gate 9 starts at 0.45 s and
        // finishes at 0.65 s.
        for (int i = 0; i <= 9; i++)
        {
            Items[i].GetComponent<RectTransform>().anchoredPosition = curPaths[i];
            Line.SetPosition(i, Items[i].transform.position);
            Items[i].DOKill();
            Items[i].transform.localScale = Vector3.zero;
            Items[i].transform.DOScale(1, 0.2f).SetEase(Ease.OutBack).SetDelay(DelayTime);
            DelayTime = DelayTime + 0.05f;
            Items[i].UpdateState(CurZoneIndex);
        }

        // Each connector is turned toward gate i-1, offset GateItemRadius along that direction,
        // and sized to the centre distance minus two radii. For example, 200 apart with radius 50
        // gives a width of 100.
        for (int i = 1; i <= 9; i++)
        {
            var vector = Items[i - 1].transform.position - Items[i].transform.position;
            vector.Normalize();
            float angle = GameHelper.GetAngle(vector);
            Items[i].Connect.eulerAngles = new Vector3(0, 0, angle);
            Items[i].Connect.anchoredPosition = (Items[i - 1].GetComponent<RectTransform>().anchoredPosition - Items[i].GetComponent<RectTransform>().anchoredPosition).normalized * GateItemRadius;
            Items[i].Connect.sizeDelta = new Vector2(Vector2.Distance(Items[i - 1].GetComponent<RectTransform>().anchoredPosition, Items[i].GetComponent<RectTransform>().anchoredPosition) - (GateItemRadius * 2), Items[i].Connect.sizeDelta.y);
        }
        // Gate 0 has no previous gate, so its connector is hidden.
        Items[0].Connect.gameObject.SetActive(false);

        for (int i = 0; i < TitlesSprite.Count; i++)
        {
            TitlesSprite[i].SetActive((i == CurZoneIndex));
        }

        BgTitleImg.sprite = TilesBgSprite[CurZoneIndex];
        BgTitleImg.DOKill();
        BgTitleImg.color = new Color(0, 0, 0, 0);
        BgTitleImg.DOColor(Color.white, 0.3f);

        LevelBgImg.sprite = LevelBgSprite[CurZoneIndex];
        LevelBgImg.SetNativeSize();
        LevelBgImg.DOKill();
        LevelBgImg.color = new Color(0, 0, 0, 0);
        LevelBgImg.DOColor(Color.white, 0.3f).SetEase(Ease.Linear);

        // Ends by selecting the new zone's highest open gate, which also sets
        // GameController.Level.
        FocusLastLevel();
    }

    void FocusLastZone()
    {
        // Leaves CurZoneIndex at the last zone of the leading run of open zones, and unchanged if
        // zone 0 is closed.
        for (int i = 0; i < SingletonBind<GameData>.Instance.ZonePageDt.ZoneData.Count; i++)
        {
            if (!SingletonBind<GameData>.Instance.ZonePageDt.ZoneData[i].IsOpen)
            {
                break;
            }
            else
                CurZoneIndex = i;
        }
    }

    public void FocusLastLevel()
    {
		Debug.Log("Current Zone index " + CurZoneIndex);
        if (SingletonBind<GameData>.Instance.ZonePageDt.ZoneData[CurZoneIndex].IsOpen)
        {
            // The scan runs downward, so the first hit is the highest gate in state 1 or above; a
            // closed zone or one with no such gate is left unfocused.
            for (int i = 9; i >= 0; i--)
            {
                if (SingletonBind<GameData>.Instance.ZonePageDt.GetGateInfor(CurZoneIndex, i).GateState >= 1)
                {
                    Items[i].GateIndex = i;
                    Items[i].ZoneIndex = CurZoneIndex;
                    GameController.Level = i;
                    Debug.Log("set last game: " + GameController.Level + "| " + CurZoneIndex);
                    FocusItem(i);
                    // Mode unlocks use a global level number of zone times ten plus gate; for
                    // example, zone 2, gate 3 gives 23.
                    SingletonBind<SelectMode>.Instance.CheckUnlockMode((CurZoneIndex * 10) + i);

                    GamePopup.CheckUnlockMode((CurZoneIndex * 10) + i);
                    SingletonBind<ChangeColorFoMode>.Instance.UpdateUI(SingletonBind<GameData>.Instance.GetLevelMode());
                    break;
                }
            }
        }
    }

    public void FocusItem(int index)
    {
        // A negative index, such as a Level of -1, is clamped to gate 0.
        if (index < 0)
            index = 0;
		Debug.Log("Focus index " + index);
        ButtonNext.interactable = true;
        ObjSelection.SetActive(true);
        ObjSelection.transform.position = Items[index].transform.position;
        UpdateLevelInfor(Items[index]);
    }

    void CheckUnlockZone(int Zone)
    {
        if(SingletonBind<GameData>.Instance.ZonePageDt.ZoneData[Zone].IsOpen == false)
        {
            int Required = SingletonBind<GameData>.Instance.UnlockMapViaStarRanking.Stories[Zone];
            ZonePage.Instance.LevelGroupObj.unlockRequire.transform.parent.gameObject.SetActive(true);
            ZonePage.Instance.LevelGroupObj.unlockRequire.text = Required.ToString();
        }
        else
        {
            ZonePage.Instance.LevelGroupObj.unlockRequire.transform.parent.gameObject.SetActive(false);
        }
    }

    public void OnButtonNextClick()
    {
        if (CurZoneIndex >= GameConfig.NumZone - 1)
            return;
        // Tries to open the target zone with the current stars before CheckUnlockZone shows the
        // requirement box or hides it.
        GameController.UnlockZone(CurZoneIndex + 1, GameData.NumStars);
        CheckUnlockZone(CurZoneIndex + 1);
        BtnPreviousZone.SetActive(true);
        BtnNextZone.SetActive(true);
        // The marker is hidden while the gates move; FocusLastLevel inside UpdateGatePosition
        // shows it again if the zone has an open gate.
        ObjSelection.SetActive(false);
        CurZoneIndex++;
        UpdateZoneIndex();
        UpdateGatePosition();
        BtnPreviousZone.SetActive(true);
        if (CurZoneIndex >= GameConfig.NumZone - 1)
        {
            BtnNextZone.SetActive(false);
        }
    }

    public void OnButtonPreviousClick()
    {
        if (CurZoneIndex <= 0)
            return;
        GameController.UnlockZone(CurZoneIndex - 1, GameData.NumStars);
        CheckUnlockZone(CurZoneIndex - 1);
        ObjSelection.SetActive(false);
        CurZoneIndex--;
        UpdateZoneIndex();
        UpdateGatePosition();
        BtnNextZone.SetActive(true);
        if (CurZoneIndex <= 0)
        {
            BtnPreviousZone.SetActive(false);
        }
    }

    void UpdateZoneIndex()
    {
        // The play button stays disabled until FocusItem or a gate click enables it again.
        LevelInforGroup.gameObject.SetActive(false);
        ButtonNext.interactable = false;
        TxtZoneIndex.text = (CurZoneIndex + 1).ToString();
        TxtZoneIndex.transform.DOKill();
        TxtZoneIndex.transform.localScale = Vector3.zero;
        TxtZoneIndex.transform.DOScale(1, 0.3f).SetEase(Ease.OutBack);
    }

	public void ButtonNextInStoryModeClick()
	{
        SoundController.PlaySoundEffect(SoundController.Instance.ButtonNext);
        BlackLoading.Instance.Loading(()=>{
            // GameController.Zone is 1-based, while CurZoneIndex is 0-based.
            GameController.Zone = CurZoneIndex + 1;
            PageManager.Instance.ZonePage.Hide();
            PageManager.Instance.StartPage.Show();
        });
	}

    /// <summary>
    /// False during the marker's 0.3 s pop-in; clicks in that time are ignored and not counted
    /// toward a double click.
    /// </summary>
    private bool canclick = true;
    public void OnGateClick(GateItem item)
    {
        SoundController.PlaySoundEffect(SoundController.Instance.SelectLevel);
        if (!canclick)
            return;

        if(GameController.IsTestPlayer)
        {
            GameController.IsTestPlayer = false;
        }

        GameController.PlayMode = PlayMode.Map;

        if (!SingletonBind<GameData>.Instance.ZonePageDt.ZoneData[CurZoneIndex].IsOpen)
            return;

        // A locked gate returns here before the click is counted, unless unlock-all is set.
        if (SingletonBind<GameData>.Instance.ZonePageDt.GetGateInfor(CurZoneIndex, item.GateIndex).GateState >=1 || GameDefine.isUnlockAll)
        {
            UpdateLevelInfor(item);
            ButtonNext.interactable = true;
            canclick = false;
            ObjSelection.transform.position = item.transform.position;
            ObjSelection.transform.localScale = Vector3.zero;
            // The previous gate is reset, CurGateSelected and Level are written, and clicking is
            // re-enabled only when the tween ends.
            ObjSelection.transform.DOScale(1, 0.3f).SetEase(Ease.OutBack).OnComplete(() =>
                {
                    if (CurGateSelected != item.GateIndex)
                    {
                        Items[CurGateSelected].GetComponent<GateItem>().DeselectGate();
                    }
                    CurGateSelected = item.GateIndex;
                    GameController.Level = item.GateIndex;
                    GameController.Zone = CurZoneIndex + 1;
                    Items[CurGateSelected].GetComponent<GateItem>().DeselectGate();
                    canclick = true;
                });
        }
        else
            return;
        // The same gate in the same zone raises the count, and any other gate restarts it at 1.
        // Only a count of exactly 2 starts the level; a third click makes 3 and does nothing.
        if (item.GateIndex != SaveLevel.LevelClickCurr || SaveLevel.ZoneLevel != CurZoneIndex)
        {
            SaveLevel.LevelClickCurr = item.GateIndex;
            SaveLevel.ZoneLevel = CurZoneIndex;
            SaveLevel.CountClick = 1;
        }
        else
        {
            SaveLevel.CountClick++;
        }
        if (SaveLevel.CountClick == 2)
        {
            FindObjectOfType<StoryModeGroup>().ButtonNextInStoryModeClick();
        }
    }

    public void UpdateLevelInfor(GateItem item)
    {
        // Stops the running text tweens so that an earlier selection's tween cannot finish over a
        // newer one.
        BestScore.DOKill();
        BestCombo.DOKill();
        GateInfor gateInfor = SingletonBind<GameData>.Instance.ZonePageDt.GetGateInfor(CurZoneIndex, item.GateIndex);
        BestScore.DOText(gateInfor.BestScore.ToString(), 0.6f, false, ScrambleMode.Numerals, null).SetEase(Ease.Linear);
        BestCombo.DOText(gateInfor.BestCombo.ToString(), 0.6f, false, ScrambleMode.Numerals, null).SetEase(Ease.Linear);
    }

    private void TutorialPlayGame()
    {
        // Back button to first sibling and ButtonNext to last, so ButtonNext is drawn over the
        // tutorial panel.
        btnBack.transform.SetAsFirstSibling();
        focusLeft.SetActive(false);
        panelTutorial.SetActive(true);
        focusRight.SetActive(true);
        focusRight.transform.GetChild(1).GetComponent<Animation>().Play();
        ButtonNext.transform.SetAsLastSibling();
    }

    void ClickEvent()
    {
        // The event page opens behind a loading transition, and TopMenu drops to first sibling,
        // under its siblings.
        BlackLoading.Instance.Loading(()=>{
            ZonePage.Instance.EventPage.Show();
            TopMenu.Instance?.SetAsSibling(true);
            ZonePage.Instance.FocusEventRotation.SetActive(false);
        });
    }
}
