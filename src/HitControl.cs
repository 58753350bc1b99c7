using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The hit counter of the fight. Each landed hit adds one; the count drops back to zero when no hit
/// lands for ResetTime seconds. MaxHit keeps the best count of the run for the result screen.
/// </summary>
public class HitControl : MonoBehaviour
{
    public static int MaxHit;

    [SerializeField] private Text _txtHit;
    [SerializeField] private float _resetTime = 2f;

    private int _hit;
    private Coroutine _resetCoroutine;

    private void OnDisable()
    {
        _hit = 0;
        _txtHit.gameObject.SetActive(false);
    }

    public void UpdateText()
    {
        _hit++;
        if (_hit > MaxHit)
        {
            MaxHit = _hit;
        }

        _txtHit.gameObject.SetActive(true);
        _txtHit.text = _hit + " HITS";

        if (_resetCoroutine != null)
        {
            StopCoroutine(_resetCoroutine);
        }
        _resetCoroutine = StartCoroutine(ResetHit());
    }

    IEnumerator ResetHit()
    {
        yield return new WaitForSeconds(_resetTime);
        _hit = 0;
        _txtHit.gameObject.SetActive(false);
        _resetCoroutine = null;
    }
}
