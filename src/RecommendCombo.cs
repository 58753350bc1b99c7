/*
 * Drives a panel of combo hints that narrows as the player attacks. When the game starts it works
 * out from the player's combo level how many combo rows are usable, and caches the
 * ShowComboSelected component of each of the first child rows. Each attack passes its AttackType
 * to ResearchCombo, which maps it to a prefix of one of the five key sequences in combosKey.
 * SelectCombo then shows only the rows whose sequence matches that prefix, and ShowDelayCombo
 * schedules a tween with a fixed id that hides all rows. Start and OnStartGame must both run
 * before ResearchCombo, since it uses combosKey, myRect and combo.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class RecommendCombo : SingletonMono<RecommendCombo>
{
    private PlayerData currentData;
    public ShowComboSelected[] combo;
    private ShowComboSelected comboSelected;
    private int currentComboLevel;
    private int comboCanUse;
    private bool checkCombo;

    private char[][] combosKey;
    private bool checkPanelShow;
    private const char attKey = 'X';
    private const char dashKey = 'D';
    private const char holdKey = 'H';

    private RectTransform myRect;

    public bool checkState = false;
    private Vector3 originlPos;

    [SerializeField] private float timeScalePanel;
    [SerializeField] private Ease easeScalePanel;

    private string deactiveAllCombo = "DeactiveAllCombo";

    void Start()
    {
        // Row i here pairs with child i of this transform and with combo[i], so the child order in
        // the hierarchy must follow this table.
        combosKey = new char[][]
        {
            new char[] { attKey, attKey, attKey },      // XXX
            new char[] { dashKey, attKey },             // DX
            new char[] { attKey, attKey, holdKey },     // XXH
            new char[] { attKey, attKey, dashKey },     // XXD
            new char[] { attKey, holdKey }              // XH
        };

        myRect = GetComponent<RectTransform>();
        originlPos = myRect.anchoredPosition;
    }

    protected override void OnAwake()
    {
        EventDispatcher.AddListener(EventKey.OnStartGame, OnStartGame);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        EventDispatcher.RemoveListener(EventKey.OnStartGame, OnStartGame);
    }

    void OnStartGame()
    {
        currentData = GameData.Instance.CurrentPlayer;
        PlayerData borrowData = GameResources.Instance.PlayerDatas.Players.Find(bor => bor.Borrow);
        
        // A borrowed character gets all five rows whatever its own combo level.
        if(borrowData != null && currentData.ID == borrowData.ID)
        {
            comboCanUse = 4;
            combo = new ShowComboSelected[5];
            
        }
        else
        {
            currentComboLevel = currentData.CurrentComboLevel;
            // Level 2 gives comboCanUse 2, so rows 0 to 2 (XXX, DX, XXH) are scanned and combo has
            // length 3; any level of 5 or more is capped at index 4.
            comboCanUse = currentComboLevel >= 5 ? 4 : currentComboLevel;
            combo = new ShowComboSelected[comboCanUse + 1];
        }

        // The transform needs at least comboCanUse + 1 children, or GetChild throws.
        GetComboInHierrarchy(comboCanUse + 1);
    }

    public void ResearchCombo(AttackType type)
    {
        if (!checkState)
            return;
        myRect.anchoredPosition = originlPos;

        // When no child is showing and nothing is selected, the panel pops in from zero scale.
        if (GetChildPanel() == 0 && comboSelected == null)
        {
            transform.localScale = Vector3.zero;
            transform.DOScale(Vector3.one, timeScalePanel).SetEase(easeScalePanel);
        }
        switch (type)
        {
            case AttackType.GroundAttack1:
            case AttackType.AirAttack1:
                // Killing with complete set to true first runs the pending hide callback, so every
                // row is hidden and comboSelected is cleared before the new selection is applied.
                DOTween.Kill(deactiveAllCombo, true);
                // A first X shows every scanned row that starts with X: XXX, XXH, XXD and XH.
                SelectCombo(1, attKey, attKey, attKey);
                ShowDelayCombo(1f);
                break;
            case AttackType.GroundAttack2:
            case AttackType.AirAttack2:
                DOTween.Kill(deactiveAllCombo, true);
                SelectCombo(2, attKey, attKey, attKey);
                ShowDelayCombo(1f);
                break;
            case AttackType.GroundAttack3:
            case AttackType.AirAttack3:
                SelectCombo(3, attKey, attKey, attKey);
                break;
            case AttackType.Dash:
                // A dash matches only DX; a one-key match never sets comboSelected.
                SelectCombo(1, dashKey, attKey, attKey);
                break;
            case AttackType.DashAttack:
                SelectCombo(2, dashKey, attKey, attKey);
                break;
            case AttackType.XXDAttack:
                SelectCombo(3, attKey, attKey, dashKey);
                break;
            case AttackType.XXHXAttack:
                SelectCombo(3, attKey, attKey, holdKey);
                break;
            case AttackType.Hold:
                // Matching X then H leaves only the XH row, and comboSelected is not set because
                // the first key is not D.
                SelectCombo(2, attKey, holdKey, attKey);
                break;
            case AttackType.HoldRelease:
                SelectCombo(2, attKey, holdKey, attKey);
                myRect.anchoredPosition = originlPos + Vector3.up * .5f;
                break;
            default:
                break;
        }

        // Once exactly one child is still active, the panel is raised by 0.5 units and the lone
        // row is hidden after a delay, which is longer for a hold release or a third ground hit.
        if (GetChildPanel() == 1)
        {
            myRect.anchoredPosition = originlPos + Vector3.up * .5f;
            if (comboSelected != null)
            {
                comboSelected.SetAlpha(1f);
            }
            if (type == AttackType.HoldRelease || type == AttackType.GroundAttack3)
            {
                ShowDelayCombo(1.5f);
            }
            else
            {
                ShowDelayCombo(1f);
            }
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private void ShowDelayCombo(float time)
    {
        
        // The null callback only supplies the wait; the hiding is done in OnComplete, and the id
        // lets ResearchCombo complete it early. Each call queues another delayed hide under the
        // same id.
        DOVirtual.DelayedCall(time, null).OnComplete(()=>
        {
            for (int i = 0; i < combo.Length; i++)
            {
                combo[i].gameObject.SetActive(false);
            }
            comboSelected = null;
        }).SetId(deactiveAllCombo);
    }

    /// <summary>
    /// Counts every active child of this transform, not only the combo rows.
    /// </summary>
    private int GetChildPanel()
    {
        int count = 0;
        for (int i = 0; i < transform.childCount;i++)
        {
            if(transform.GetChild(i).gameObject.activeInHierarchy)
            {
                count += 1;
            }
        }
        return count;
    }

    private void GetComboInHierrarchy( int length)
    {
        for (int i = 0; i < length; i++)
        {
            combo[i] = transform.GetChild(i).GetComponent<ShowComboSelected>();
        }
    }

    /// <summary>
    /// Compares only the first lengthCombo keys of each scanned row, and leaves rows above
    /// comboCanUse as they are. Any key after lengthCombo is ignored.
    /// </summary>
    private void SelectCombo(int lengthCombo, char type1, char type2, char type3)
    {
        switch (lengthCombo)
        {
            case 1:
                for(int i = 0; i <= comboCanUse; i++)
                {
                    checkCombo = (combosKey[i][0] == type1);
                    combo[i].gameObject.SetActive(checkCombo);
                    if(checkCombo)
                        combo[i].SetAlphaForItems(1, 1f);

                }
                break;
            case 2:
                for (int i = 0; i <= comboCanUse; i++)
                {
                    checkCombo = (combosKey[i][0] == type1 && combosKey[i][1] == type2);
                    combo[i].gameObject.SetActive(checkCombo);
                    if (checkCombo)
                    {
                        combo[i].SetAlphaForItems(2, 1f);
                        if (type1 == dashKey)
                        {
                            comboSelected = combo[i];
                        }
                        
                    }
                        
                }
                break;
            case 3:
                for (int i = 0; i <= comboCanUse; i++)
                {
                    // A three-key match is impossible for a two-key row, so such rows are hidden.
                    if(combosKey[i].Length == 3)
                    {
                        checkCombo = (combosKey[i][0] == type1 && combosKey[i][1] == type2 && combosKey[i][2] == type3);
                        combo[i].gameObject.SetActive(checkCombo);
                        if (checkCombo)
                            comboSelected = combo[i];
                    }
                    else
                    {
                        combo[i].gameObject.SetActive(false);
                    }
                    
                }
                break;
            default:
                break;
        }
    }
}
