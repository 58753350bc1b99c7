/*
 * A popup that shows rewards, with a static Instance and an Update that closes it on a click
 * inside its own rect. GetRandomMemory draws random memory pieces, saves each one through
 * PrefData, and builds one item per distinct piece with a running count. The first four distinct
 * pieces go under paren and the rest under paren2. OnDisable lowers the top menu again and
 * destroys the created items.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PopupRewardailymision : MonoBehaviour
{
    
    public static PopupRewardailymision Instance;
    
    public QuestData questData;

    public GameObject prefab;

    public Transform paren;
    public Transform paren2;

    List<UnityEngine.GameObject> Itemclone = new List<GameObject>();


    private List<int> NumberOfPiece;
    private List<GameObject> objReward;

    [SerializeField] private Image Icon;
    [SerializeField] private TextMeshProUGUI number;
    private bool fisrLoad;
    private void Awake()
    {
        Instance = GetComponent<PopupRewardailymision>();
    }

    /// <summary>
    /// Awake has already set Instance, so the popup can be found even though it starts hidden.
    /// </summary>
    void Start()
    {
        gameObject.SetActive(false);
        fisrLoad = true;
    }
    
    /// <summary>
    /// The icon and label come from DailyQuest[questID]; valueReward only decides whether they are
    /// set, since a value of 0 or less skips the loop.
    /// </summary>
    public void InitItem(int questID, int valueReward)
    {
        prefab.gameObject.SetActive(true);

        for (int i = 0; i < valueReward; i++)
        {
            Icon.sprite = questData.DailyQuest[questID].IconReward;
            number.text = questData.DailyQuest[questID].RewardValue.ToString();
        }
    }
    public void Show()
    {
        TopMenu.Instance?.SetAsSibling(true);
        gameObject.SetActive(true);
    } 
    private void OnDisable()
    {
        TopMenu.Instance?.SetAsSibling(false);
        if (NumberOfPiece != null || objReward != null)
        {
            NumberOfPiece.Clear();
            objReward.Clear();
            for (int i = 0; i < Itemclone.Count; i++)
            {
                Destroy(Itemclone[i]);
            }
        }
    }

    /// <summary>
    /// A left-button press inside the popup's own rect closes it, which also triggers OnDisable.
    /// </summary>
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (RectTransformUtility.RectangleContainsScreenPoint(gameObject.GetComponent<RectTransform>(),
                Input.mousePosition, Camera.current))
            {
                gameObject.gameObject.SetActive(false);
            }
        }
    }

    public void GetRandomMemory( int nummemory)
    {
        // Seven slots, one per piece index; Random.Range(0, 7) with ints returns 0 to 6, matching
        // these slots.
        NumberOfPiece = new List<int>(7) {0, 0, 0, 0, 0, 0, 0};
        objReward = new List<GameObject>(7) {null, null, null, null, null, null, null};
        int piceID = 0;
        prefab.gameObject.SetActive(false);
        for (int i = 0; i < nummemory; i++)
        {
            var random = UnityEngine.Random.Range(0, 7);
            
            PrefData.UpdateMemory(random, 1, true);
            
            // Each draw overwrites the icon, so the icon ends up showing the last piece drawn.
            Icon.sprite = SingletonFree<GameResources>.Instance.PlayerDatas.GetSpriteMemory(random);
            
            NumberOfPiece[random]++;

            // An item is created only on a piece's first draw. For example, draws of 2, 5, 2
            // create two items, and the item for piece 2 ends up showing "2".
            if (NumberOfPiece[random] == 1)
            {
                piceID++;
                GameObject go;
                // piceID counts distinct pieces, so the fifth new piece and every one after it
                // goes under paren2.
                if (piceID <= 4)
                {
                    go = Instantiate(prefab, paren);
                }
                else
                {
                    go = Instantiate(prefab, paren2);
                }

                go.gameObject.SetActive(true);
                // Child 1 of the prefab is expected to carry the TextMeshProUGUI count label.
                TextMeshProUGUI text = go.gameObject.transform.GetChild(1).gameObject.GetComponent<TextMeshProUGUI>();
                text.text = NumberOfPiece[random].ToString();
                objReward[random] = go;
                Itemclone.Add(go);
            }
            else
            {
                TextMeshProUGUI text = objReward[random].gameObject.transform.GetChild(1).gameObject.GetComponent<TextMeshProUGUI>();
                text.text = NumberOfPiece[random].ToString();
            }
        }
    }
}
