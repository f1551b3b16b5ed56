/// <summary>
/// The pilot portrait ChangePhoto shows: 0 idle, 1 attacking, 2 damaged.
/// </summary>
public enum BattlePhotoState
{
    idle = 0,
    attack = 1,
    damaged = 2
}
