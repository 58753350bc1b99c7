/*
 * Places a particle effect at a local position, tints its start colour, then slides it to the
 * parent's origin over one second and hides it.
 */
using DG.Tweening;
using UnityEngine;

public class EffectAnim : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem _particle;

    private Tween _tween;

    private void OnEnable()
    {

    }

    private void OnDisable()
    {

        if (_tween != null)
        {
            // Completing first snaps the move to its end and runs the hide callback before the
            // tween is killed.
            _tween.Complete();
            _tween.Kill();
        }

    }

    public void ActiveEffect(Vector3 positionStartEffect, Color color)
    {
        this.gameObject.SetActive(true);
        this.transform.localPosition = positionStartEffect;

        ParticleSystem.MainModule myParticleModule = _particle.main;
        myParticleModule.startColor = color;

        _tween = this.transform.DOLocalMove(Vector3.zero, 1f)
            .OnComplete(() =>
            {
                gameObject.SetActive(false);
            });

    }
}
