/*
 * Declares an empty MonoBehaviour with no fields or methods.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class OpenChest : MonoBehaviour
{
}
