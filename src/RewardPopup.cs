/*
 * Shows a popup that lists daily-login rewards: InitItem fills one icon and amount, and
 * GetRandomMemory draws random memory pieces and spawns one counter entry per distinct piece. Show
 * activates the popup, and Update hides it again when the mouse is pressed inside its own
 * rectangle. Hiding runs OnDisable, which destroys the spawned entries and empties the per-piece
 * lists, so each GetRandomMemory call starts from an empty list.
 */
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RewardPopup : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to this component, so other code can reach the popup without a scene lookup.
    /// </summary>
    public static RewardPopup Instance;
    public DailyLoginDatas DailyDatas;
    public GameObject prefab;
    public Transform paren;
    public Transform paren2;
    private List<int> NumberOfPiece;
    private List<GameObject> objReward;

    [SerializeField]
    private Image Icon;

    [SerializeField]
    private TextMeshProUGUI number;

    /// <summary>
    /// Stays false until Start has hidden the popup, so the OnDisable that Start's own
    /// SetActive(false) triggers skips cleanup.
    /// </summary>
    private bool fisrLoad;

    private void Awake()
    {
        Instance = GetComponent<RewardPopup>();
    }

    private void Start()
    {
        this.gameObject.SetActive(false);
        fisrLoad = true;
    }

    public void InitItem(int numday, int num, int multi)
    {
        var type = DailyDatas.ListDailyDays[numday].TypeItem;

        for (var i = 0; i < num; i++)
        {
            Icon.sprite = DailyDatas.ListDailyDays[numday].SpItem;
            // The amount shown is the day's base number times multi, e.g. Number 50 with multi 2
            // shows "100".
            number.text = (DailyDatas.ListDailyDays[numday].Number * multi).ToString();
        }
    }

    public void Show()
    {
        this.gameObject.SetActive(true);
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (
                RectTransformUtility.RectangleContainsScreenPoint(
                    gameObject.GetComponent<RectTransform>(),
                    Input.mousePosition,
                    Camera.current
                )
            )
            {
                gameObject.gameObject.SetActive(false);
            }
        }
    }

    public void GetRandomMemory(int numday, int nummemory, int multi)
    {
        // Seven slots, one per piece id, matching Random.Range(0, 7), whose upper bound is
        // exclusive and so yields 0 to 6.
        NumberOfPiece = new List<int> { 0, 0, 0, 0, 0, 0, 0 };
        objReward = new List<GameObject> { null, null, null, null, null, null, null };
        var isSameId = 0;

        // Keeps the template hidden; clones copy that inactive state, so each clone is activated
        // after it is made.
        prefab.gameObject.SetActive(false);
        // Makes nummemory times multi draws, e.g. 2 and 3 give six draws, and any piece id can
        // repeat.
        for (var j = 0; j < nummemory * multi; j++)
        {
            var index = Random.Range(0, 7);

            PrefData.UpdateMemory(index, 1, true);
            // Overwritten on every draw, so the icon ends up showing the last piece drawn.
            Icon.sprite = SingletonFree<GameResources>.Instance.PlayerDatas.GetSpriteMemory(index);

            NumberOfPiece[index] += 1;

            GameObject objGo;
            if (NumberOfPiece[index] == 1)
            {
                isSameId++;
                // The first four distinct ids go under paren and later ones under paren2, which
                // gets at most three.
                if (isSameId <= 4)
                {
                    objGo = Instantiate(prefab, paren);
                }
                else
                {
                    objGo = Instantiate(prefab, paren2);
                }

                objGo.gameObject.SetActive(true);
                // The clone's second child must carry the TextMeshProUGUI that shows the count.
                var text = objGo.transform.GetChild(1).GetComponent<TextMeshProUGUI>();
                text.text = (NumberOfPiece[index]).ToString();
                objReward[index] = objGo;
            }
            else
            {
                var text = objReward[index].transform.GetChild(1).GetComponent<TextMeshProUGUI>();
                text.text = (NumberOfPiece[index]).ToString();
            }
        }
    }

    private void OnDisable()
    {
        if (fisrLoad == true)
        {
            if (NumberOfPiece != null)
            {
                if (objReward != null)
                {
                    foreach (var obj in objReward)
                    {
                        if (obj != null)
                        {
                            Destroy(obj);
                        }
                    }
                    NumberOfPiece.Clear();
                    objReward.Clear();
                }
            }
        }
    }
}
