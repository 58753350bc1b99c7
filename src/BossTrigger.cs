/*
 * Holds a reference to its BossController for other code to look up.
 */
using UnityEngine;

public class BossTrigger : MonoBehaviour
{
    public BossController Boss;
}
