/// <summary>
/// The pilot face PilotControl.changeTexture shows.
/// </summary>
public enum Expression
{
    normal,
    battle,
    win
}
