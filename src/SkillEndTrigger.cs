/*
 * When enabled, hides every listed object and then shows the first three in turn, one _delay
 * apart; disabling the component stops the sequence wherever it has reached.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillEndTrigger : MonoBehaviour
{
    [SerializeField] private List<GameObject> _triggerObjs;
    [SerializeField] private float _delay;
    private WaitForSeconds _wait;

	private void Awake()
	{
        // Built once and reused for both waits, so changing _delay after Awake has no effect.
        _wait = new WaitForSeconds(_delay);
	}

	private void OnEnable()
    {
        for (int i = 0; i < _triggerObjs.Count; i++)
        {
            _triggerObjs[i].SetActive(false);
        }
        StartCoroutine(Run());
    }

	private void OnDisable()
	{
        StopAllCoroutines();
	}

	private IEnumerator Run()
    {
        // Needs at least three entries in _triggerObjs.
        _triggerObjs[0].SetActive(true);
        yield return _wait;
        _triggerObjs[1].SetActive(true);
        yield return _wait;
        _triggerObjs[2].SetActive(true);
    }
}
