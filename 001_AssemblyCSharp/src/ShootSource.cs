/// <summary>
/// Where a projectile starts. body is 2 because LANRoboScript's default source 2 stands for it.
/// </summary>
public enum ShootSource
{
    lHand,
    rHand,
    body = 2
}
