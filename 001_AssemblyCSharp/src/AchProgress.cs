using System.Collections.Generic;

/// <summary>
/// The player's progress in one achievement: currActive is the detail being worked on (also the
/// count of finished details), adps holds one entry per detail. Kept in PlayerData.myAchievement.
/// </summary>
[System.Serializable]
public class AchProgress
{
    public int currActive;
    public List<AchDetailProgress> adps;
}

[System.Serializable]
public class AchDetailProgress
{
    public bool isFinished;
    public int currProgress;
    public bool isUserNotified;
}
