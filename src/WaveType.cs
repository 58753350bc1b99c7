/// <summary>
/// Kind of a wave. Arenas play only SpawnEnemy waves; Normal is the adventure default.
/// </summary>
public enum WaveType
{
    Normal,
    SpawnEnemy
}
