using UnityEngine;

/// <summary>
/// Canvas drawn over the fight. GamePopup pushes its sorting order behind the pause popup and puts
/// it back at 888 when play continues, so the object carries a Canvas.
/// </summary>
[RequireComponent(typeof(Canvas))]
public class BeforeFight : MonoBehaviour
{
}
