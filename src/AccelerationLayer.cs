/*
 * Moves a UI element toward a clamped target and registers with the main menu page in Start, so
 * that page can feed it movement deltas. RealPosition holds the target within xLimit and yLimit,
 * and anchoredPosition eases toward it on each call.
 */
using UnityEngine;

public class AccelerationLayer : MonoBehaviour
{
    public Vector3 DefaultPosition;
    public Vector3 RealPosition;
    public RectTransform RectTrans;
    public Vector2 xLimit;
    public Vector2 yLimit;
    public float Speed = 0.01f;
    private void Awake()
    {
        RectTrans = GetComponent<RectTransform>();
        DefaultPosition = RectTrans.anchoredPosition;
        RealPosition = DefaultPosition;
    }
    
    private void Start()
    {
        PageManager.Instance.MainMenuPage.Layers.Add(this);
    }

    public void ResetPosition()
    {
        RectTrans.anchoredPosition = DefaultPosition;
        RealPosition = DefaultPosition;
    }

    public void UpdatePosition(Vector3 delta)
    {
        RealPosition += delta;
        RealPosition.x = Mathf.Clamp(RealPosition.x, xLimit.x, xLimit.y);
        RealPosition.y = Mathf.Clamp(RealPosition.y, yLimit.x, yLimit.y);
        // The lerp factor is Speed times deltaTime, so at the default 0.01 and 60 frames per
        // second each call closes only about 0.017 percent of the gap.
        RectTrans.anchoredPosition = Vector2.Lerp(RectTrans.anchoredPosition, RealPosition, Speed * Time.deltaTime);
    }

}
