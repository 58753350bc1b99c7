/*
 * Persistent singleton that starts a cloud backup or restore coroutine on request and shows a
 * processing notice first.
 */
using System.Collections;
using UnityEngine;

public class CloudData : SingletonFreeAlive<CloudData>
{
  const string ServerLink = "";

    public UserGameData UserData;

    /// <summary>
    /// Shared by save and load, so while it is set either request returns at once, without showing
    /// a notice.
    /// </summary>
    bool _isLoading =false;
    public void SaveUserGameData()
    {
        if (_isLoading)
        {
            return;
        }

        NotifyPage.Instance.ShowNotify("Processing...");

        _isLoading = true;
        StartCoroutine(BackupData());
    }

    public void LoadUserGameData()
    {
        if (_isLoading)
        {
            return;
        }
        _isLoading = true;
         NotifyPage.Instance.ShowNotify("Processing...");
        StartCoroutine(RestoreData());



    }
    IEnumerator BackupData()
    {
        yield break;
    }

    IEnumerator RestoreData()
    {
       yield break;
    }
}
