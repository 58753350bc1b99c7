/*
 * Prepares the level-finish screen each time it is re-enabled. It decides whether Next is usable,
 * spawns one memory item per entry FinishMission collected, hides the top menu, and reveals any
 * bonus soul count after a short delay. OnDisable undoes this by destroying the spawned items,
 * restoring the top menu and clearing FinishMission's list for the next finish.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class FinishController : MonoBehaviour
{
    [SerializeField] private GameObject IncreaseExpProcess;
    [SerializeField] private GameObject memmoryItemPrefab;
    [SerializeField] private Transform container;
    [SerializeField] private Text txtNumSoulTitle;
    public Button btnNext;

    private bool CheckEnableFirst;

    private void OnEnable()
    {
        // The first enable only sets the flag and returns, so the setup runs from the second
        // activation onward.
        if (!CheckEnableFirst)
        {
            CheckEnableFirst = true;
            return;
        }

        // Levels below 9 always allow Next. Otherwise zone 4 blocks it, and other zones use IsOpen
        // of ZoneData at the current Zone index, so level 9 in zone 2 reads ZoneData[2].IsOpen.
        if (GameController.Level < 9)
            this.btnNext.interactable = true;
        else if (GameController.Zone == 4)
            this.btnNext.interactable = false;
        else
            this.btnNext.interactable = SingletonBind<GameData>.Instance.ZonePageDt.ZoneData[GameController.Zone].IsOpen;

        IncreaseExpProcess.SetActive(true);
        if (GameController.Instance)
        {
            GameController.Instance.IsDoubleSoul = false;
        }
        ShowMemoryOnFinish();
        
        if (TopMenu.Instance)
        {
            TopMenu.Instance.gameObject.SetActive(false);
        }

        if (PrefData.CountBonusSoul != 0)
        {
            StartCoroutine(ShowSoulTitle());
        }
        else
        {
            txtNumSoulTitle.gameObject.SetActive(false);
        }
    }

    private void Update()
    {
    }

    private void OnDisable()
    {
        IncreaseExpProcess.SetActive(false);

        // The loop starts at 1, so the first child of container is kept and every later child is
        // destroyed.
        for (int i = 1; i < container.childCount; i++)
        {
            Destroy(container.GetChild(i).gameObject);
        }
        if(TopMenu.Instance)
        {
            TopMenu.Instance.gameObject.SetActive(true);
        }
        // The list is cleared so that a later finish without new data shows no items.
        FinishMission.Instance.MemoryShowFinish = null;
    }

    private void ShowMemoryOnFinish()
    {
        if (FinishMission.Instance.MemoryShowFinish == null)
        {
            memmoryItemPrefab.gameObject.SetActive(false);
            return;
        }

        var MemoryShowFinish = FinishMission.Instance.MemoryShowFinish;
        for (int i = 0; i < MemoryShowFinish.Count; i++)
        {
            // Clones are activated explicitly because the template is left inactive after each
            // pass.
            GameObject obj = Instantiate(memmoryItemPrefab, container);
            obj.SetActive(true);
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.zero;

            obj.GetComponent<MemoryShowItem>().Init(MemoryShowFinish[i].IDHero, MemoryShowFinish[i].Value);
        }
        memmoryItemPrefab.gameObject.SetActive(false);
    }

    IEnumerator ShowSoulTitle()
    {
        // After 0.8 seconds the text shows, for example, "+ 50" for a bonus of 50. Unity stops the
        // coroutine if the object is disabled first.
        yield return new WaitForSeconds(0.8f);
        txtNumSoulTitle.text = "+ " + PrefData.CountBonusSoul;
        txtNumSoulTitle.gameObject.SetActive(true);
    }
}
