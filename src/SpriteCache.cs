/*
 * Asset holding the Gem, Soul and Memory sprites, assigned in the inspector.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SpriteCache", menuName = "Datas/Cache/SpriteCache")]
public class SpriteCache : ScriptableObject
{
    public Sprite Gem;
    public Sprite Soul;
    public Sprite Memory;
}
