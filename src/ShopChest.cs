/*
 * An empty MonoBehaviour with no members of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopChest : MonoBehaviour
{
       
}
