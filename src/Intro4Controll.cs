/*
 * Plays a timed intro sequence. Each time the object is enabled it hides every listed object and
 * starts a coroutine. The coroutine reveals the first four objects one second apart, pauses, hides
 * them, then reveals entries 4 to 6 the same way. Skipping, or any call to End, destroys the
 * object and marks the game popup complete.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Intro4Controll : MonoBehaviour
{
    public List<GameObject> ListGameObject;

    private int Count;

    private void Awake()
    {
        // The count is read once, so objects added to the list later are not hidden on enable.
        Count = ListGameObject.Count;
    }

    private void OnEnable()
    {
        for (int i = 0; i < Count; i++)
        {
            ListGameObject[i].SetActive(false);
        }

        StartCoroutine(Active());
    }

    public void OnButtonSkipClick()
    {
        End();
    }

    private IEnumerator Active()
    {
        yield return new WaitForSeconds(0.5f);

        // The indices are fixed, so ListGameObject needs at least seven entries.
        for (int i = 0; i < 4; i++)
        {
            ListGameObject[i].SetActive(true);
            yield return new WaitForSeconds(1);
        }

        yield return new WaitForSeconds(1.2f);

        for (int i = 0; i < 4; i++)
        {
            ListGameObject[i].SetActive(false);
        }

        for (int i = 4; i < 7; i++)
        {
            ListGameObject[i].SetActive(true);
            yield return new WaitForSeconds(1);
        }
    }

    public void End()
    {
        // Destroy takes effect at the end of the frame, so the popup call below still runs.
        Destroy(gameObject);
        PageManager.Instance.GamePopup.SetComplete();
    }
}
