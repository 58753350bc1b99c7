/// <summary>
/// The fourteen enemy kinds. The value indexes EnemyData.Enemies and EnemyManager.Enemies, so the
/// order must follow those lists.
/// </summary>
public enum EnemyType
{
    Enemy1 = 0,
    Enemy2,
    Enemy3,
    Enemy4,
    Enemy5,
    Enemy6,
    Enemy7,
    Enemy8,
    Enemy9,
    Enemy10,
    Enemy11,
    Enemy12,
    Enemy13,
    Enemy14
}
