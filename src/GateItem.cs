using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One gate (level) of the story level select. StoryModeGroup places it on the zone's path, links
/// it to the previous gate with Connect and handles its clicks; the gate shows its number and
/// whether it is open.
/// </summary>
[RequireComponent(typeof(Button))]
public class GateItem : MonoBehaviour
{
    /// <summary>
    /// Zero-based level within the zone; the gate's place in StoryModeGroup.Items.
    /// </summary>
    public int GateIndex;
    public int ZoneIndex;
    /// <summary>
    /// Line to the previous gate.
    /// </summary>
    public RectTransform Connect;
    public Image ImgGate;
    public Text TxtGateIndex;

    private StoryModeGroup _group;

    private void Awake()
    {
        _group = GetComponentInParent<StoryModeGroup>();
        GetComponent<Button>().onClick.AddListener(OnClick);
    }

    private void OnClick()
    {
        _group.OnGateClick(this);
    }

    /// <summary>
    /// Shows the gate for zoneIndex: open (state 1 or more in an open zone) or locked.
    /// </summary>
    public void UpdateState(int zoneIndex)
    {
        ZoneIndex = zoneIndex;
        GateIndex = _group.Items.IndexOf(this);
        // Levels are shown 1-based.
        TxtGateIndex.text = (GateIndex + 1).ToString();
        var zonePageDt = SingletonBind<GameData>.Instance.ZonePageDt;
        bool isOpen = zonePageDt.ZoneData[zoneIndex].IsOpen && zonePageDt.GetGateInfor(zoneIndex, GateIndex).GateState >= 1;
        ImgGate.sprite = _group.GateItemDeselectSprite;
        ImgGate.color = isOpen ? _group.GateItemDeselectColor : _group.GateItemLockColor;
    }

    /// <summary>
    /// Back to the plain look; the selection itself is the group's marker that sits on the gate.
    /// </summary>
    public void DeselectGate()
    {
        ImgGate.sprite = _group.GateItemDeselectSprite;
        ImgGate.color = _group.GateItemDeselectColor;
    }
}
