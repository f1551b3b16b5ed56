/// <summary>
/// The body part a VFX spawns at. Lower-case, beside the class RoboAnatomy whose bones it names;
/// this file is not named roboAnatomy.cs so that it cannot clash with RoboAnatomy.cs on a
/// case-insensitive file system.
/// </summary>
public enum roboAnatomy
{
    rhand,
    lhand,
    rfoot,
    lfoot,
    body
}
