/*
 * Asset holding the tip texts. GetRandomContent draws from a ShuffleBag built from contents, and
 * the other getters expose the array itself.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "TipAndTrickData", menuName = "GameData/TipAndTrickData")]
public class TipAndTrickData : ScriptableObject
{
    [SerializeField][TextArea(3, 5)]
    private string[] contents;

    private ShuffleBag<string> shuffleBag;
    private ShuffleBag<string> ShuffleBag
    {
        get
        {
            // The bag is created on the first draw, not when the asset loads.
            if (shuffleBag == null)
            {
                shuffleBag = new ShuffleBag<string>(contents);
            }
            return shuffleBag;
        }
    }

    public string GetRandomContent()
    {
        return ShuffleBag.Next();
    }

    public int GetContentCount()
    {
        return contents.Length;
    }

    public IEnumerable<string> GetContents()
    {
        return contents;
    }
}
