/*
 * Picks a count from 5 to 9 with Unity's integer Random.Range, whose maximum is exclusive, and
 * loops that many times.
 */
using UnityEngine;

public class RandomEnemyGenerator : MonoBehaviour
{
    public void Generate()
    {
        var num = Random.Range(5, 10);
        for (var i = 0; i < num; i++)
        {

        }
    }
}
