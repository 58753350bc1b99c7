using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A story intro told in pictures shown one after another. PageManager makes every intro from a
/// prefab carrying this component: Intro1 plays for a new player before the tutorial level, the
/// others play after the first bosses die and end that level with the win popup. Skip ends it at
/// once; an intro destroys itself when it ends, and PageManager makes a new one when asked again.
/// </summary>
public class Intro1 : MonoBehaviour
{
    public List<GameObject> Pictures;
    public float PictureTime = 1.5f;

    /// <summary>
    /// Every enable hides the pictures first, so the intro plays from a blank screen.
    /// </summary>
    private void OnEnable()
    {
        foreach (var picture in Pictures)
        {
            picture.SetActive(false);
        }

        StartCoroutine(Play());
    }

    private IEnumerator Play()
    {
        yield return new WaitForSeconds(0.5f);
        foreach (var picture in Pictures)
        {
            picture.SetActive(true);
            yield return new WaitForSeconds(PictureTime);
        }

        End();
    }

    public void OnButtonSkipClick()
    {
        End();
    }

    /// <summary>
    /// An intro that opens while a level runs is a boss's ending and completes the level; one
    /// opened from the menus is the first intro and starts the tutorial level (story, zone 1,
    /// level -1).
    /// </summary>
    private void End()
    {
        // Stopped so a skip and the last picture cannot both end the intro.
        StopAllCoroutines();
        Destroy(gameObject);
        if (GameController.IsPlaying)
        {
            PageManager.Instance.GamePopup.SetComplete();
        }
        else
        {
            GameController.PlayMode = PlayMode.Story;
            GameController.Zone = 1;
            GameController.Level = -1;
            GameController.Instance.StartGame();
        }
    }
}
