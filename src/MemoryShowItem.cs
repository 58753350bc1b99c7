using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One hero memory earned in a run, shown on the result screen.
/// </summary>
public class MemoryShowItem : MonoBehaviour
{
    [SerializeField] private Image _icon;
    [SerializeField] private Text _txtValue;

    public void Init(int idHero, int value)
    {
        _icon.sprite = SingletonFree<GameResources>.Instance.PlayerDatas.GetSpriteMemory(idHero);
        _txtValue.text = "+" + value;
    }
}
