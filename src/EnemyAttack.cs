/*
 * Empty component whose only effect is requiring an EnemyAnimation on the same object.
 */
using DG.Tweening;
using UnityEngine;

[RequireComponent(typeof(EnemyAnimation))]
public class EnemyAttack : MonoBehaviour
{

}
