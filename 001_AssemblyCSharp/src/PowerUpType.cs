/// <summary>
/// The order matches the item ids BattleSceneControl.UseItem maps: 0 health, 1 double damage,
/// 2 invulnerable, 3 haste.
/// </summary>
public enum PowerUpType
{
    health,
    doubleDamage,
    invul,
    haste
}
