using System.Collections.Generic;

/// <summary>
/// An achievement in tiers: its details are reached in order, each with a title key (read
/// through LocalizationText) and a goal counted from the start, e.g. kill 10, then kill 50.
/// target names the enemy a mob achievement counts (empty: any enemy); mapID the map a completion
/// achievement counts (-1: any map). A score achievement follows the best score.
/// </summary>
[System.Serializable]
public class Achievement
{
    public AchievType type;
    public string target = "";
    public int mapID = -1;
    public List<Detail> details;

    public enum AchievType
    {
        mob,
        ads,
        play,
        completion,
        score
    }

    [System.Serializable]
    public class Detail
    {
        public string title;
        public int goal;
    }
}
