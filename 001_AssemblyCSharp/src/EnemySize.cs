/// <summary>
/// EnemySpawner picks the spawn effect by size: sml 0, med 1, big 2.
/// </summary>
public enum EnemySize
{
    sml,
    med,
    big
}
