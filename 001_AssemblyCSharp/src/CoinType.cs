/// <summary>
/// The dropped coin's size: small 0, med 1, big 2; the battle builds one coin prefab for each.
/// </summary>
public enum CoinType
{
    small,
    med,
    big
}
