/*
 * Shows a direction sprite for a target for a set time. SetupDirectionAndPosition picks the
 * sprite, then places it on the target when the target's renderer is on screen, or pins it just
 * inside the viewport edge when it is not. A timed coroutine then turns the renderer on and off.
 * Show runs that timer itself; IEShow lets a caller wait through it.
 */
using System.Collections;
using UnityEngine;

public class Indicator : MonoBehaviour
{
    public const int left = 0;
    public const int right = 1;
    public const int top = 2;
    public const int down = 3;

    [SerializeField] private Vector2 offset = new Vector2(0.05f, 0.05f);
    [SerializeField] private IndicationData indicationData;
    [SerializeField] private Renderer visibleTarget;
    [SerializeField] private SpriteRenderer spriteRenderer;

    private void Reset()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    /// <summary>
    /// The indicator starts hidden and centred, so a show cut short by disabling leaves no visible
    /// sprite.
    /// </summary>
    private void OnEnable()
    {
        spriteRenderer.enabled = false;
        spriteRenderer.transform.localPosition = Vector3.zero;
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }

    public void Show(int direction, float duration = 0.5f, float delay = 0)
    {
        SetupDirectionAndPosition(direction);

        // Stopping first keeps an earlier show's hide step from cutting this one short.
        StopAllCoroutines();
        StartCoroutine(IEWaitShow(duration, delay));
    }

    /// <summary>
    /// This runs on whichever behaviour starts it, so this object's StopAllCoroutines does not end
    /// it.
    /// </summary>
    public IEnumerator IEShow(int direction, float duration = 0.5f, float delay = 0)
    {
        SetupDirectionAndPosition(direction);

        yield return new WaitForSeconds(delay);

        spriteRenderer.enabled = true;

        yield return new WaitForSeconds(duration);

        spriteRenderer.enabled = false;
    }

    private void SetupDirectionAndPosition(int direction)
    {
        spriteRenderer.sprite = indicationData.GetIndication(direction);

        if (visibleTarget.isVisible)
        {
            spriteRenderer.transform.localPosition = Vector3.zero;
            return;
        }

        var cam = Camera.main;
        var targetPositionScreenPoint = transform.position;

        var targetOrientation = cam.WorldToViewportPoint(targetPositionScreenPoint);

        // Clamping keeps the point inside the margin: with offset 0.05, a viewport x of 1.3
        // becomes 0.95. The z value keeps the camera depth.
        targetOrientation.x = Mathf.Clamp(targetOrientation.x, offset.x, 1 - offset.x);
        targetOrientation.y = Mathf.Clamp(targetOrientation.y, offset.y, 1 - offset.y);

        var indicationPosition = cam.ViewportToWorldPoint(targetOrientation);

        spriteRenderer.transform.position = indicationPosition;
    }

    private IEnumerator IEWaitShow(float duration, float delay)
    {
        yield return new WaitForSeconds(delay);

        spriteRenderer.enabled = true;

        yield return new WaitForSeconds(duration);

        spriteRenderer.enabled = false;
    }
}
