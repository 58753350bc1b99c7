using UnityEngine;

/// <summary>
/// The soul booster's badge on the mode page. The booster's countdown hides it when it runs out.
/// </summary>
public class SoulbooterStatus : MonoBehaviour
{
    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
