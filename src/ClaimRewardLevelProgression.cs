/*
 * Disabling this panel, including through Close, deactivates every reward display listed on
 * RewardPlayerProgressContainer.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ClaimRewardLevelProgression : MonoBehaviour {
    
    private void OnDisable()
    {
        List<GameObject> listGpb = RewardPlayerProgressContainer.Instance.rewardDisplayOnPanel;
        for (int i=0; i< listGpb.Count;i++)
        {
            listGpb[i].SetActive(false);
        }
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
