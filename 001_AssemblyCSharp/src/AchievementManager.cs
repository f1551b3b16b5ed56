using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Moves the player's achievements on. Progress lives in PlayerData.myAchievement, one
/// AchProgress for each entry of achievementList, so SaveLoad keeps it.
/// </summary>
public class AchievementManager : MonoBehaviour
{
    public AchievementList achievementList;

    /// <summary>
    /// Adds what the player's progress lacks: an AchProgress for each achievement and an
    /// AchDetailProgress for each detail. Progress already there stays.
    /// </summary>
    public void Init()
    {
        IList<AchProgress> progress = PlayerData.GetCurrent().myAchievement;
        for (int i = 0; i < achievementList.list.Count; i++)
        {
            if (progress.Count <= i)
            {
                AchProgress ap = new AchProgress();
                ap.adps = new List<AchDetailProgress>();
                progress.Add(ap);
            }
            while (progress[i].adps.Count < achievementList.list[i].details.Count)
            {
                progress[i].adps.Add(new AchDetailProgress());
            }
        }
    }

    /// <summary>
    /// Counts one more for every achievement of this type: a kill of obj (mob), a game (play), a
    /// completed map mapID (completion) or a watched ad (ads).
    /// </summary>
    public void AddProgress(Achievement.AchievType type, GameObject obj, int mapID = -1)
    {
        for (int i = 0; i < achievementList.list.Count; i++)
        {
            Achievement ach = achievementList.list[i];
            if (ach.type != type
                || (!string.IsNullOrEmpty(ach.target) && (obj == null || obj.name != ach.target))
                || (ach.mapID >= 0 && ach.mapID != mapID))
            {
                continue;
            }

            AchProgress ap = PlayerData.GetCurrent().myAchievement[i];
            if (ap.currActive < ap.adps.Count)
            {
                Advance(ach, ap, ap.adps[ap.currActive].currProgress + 1);
            }
        }
    }

    /// <summary>
    /// Raises the progress of the score achievements to score, finishing every detail it reaches.
    /// </summary>
    public void EditHighestScore(int score)
    {
        for (int i = 0; i < achievementList.list.Count; i++)
        {
            Achievement ach = achievementList.list[i];
            if (ach.type != Achievement.AchievType.score)
            {
                continue;
            }

            AchProgress ap = PlayerData.GetCurrent().myAchievement[i];
            while (ap.currActive < ap.adps.Count
                && Advance(ach, ap, Mathf.Max(score, ap.adps[ap.currActive].currProgress)))
            {
            }
        }
    }

    /// <summary>
    /// Sets the active detail's progress. A detail at its goal is finished and the next one
    /// becomes active, starting from the same progress.
    /// </summary>
    bool Advance(Achievement ach, AchProgress ap, int value)
    {
        ap.adps[ap.currActive].currProgress = value;
        if (value < ach.details[ap.currActive].goal)
        {
            return false;
        }

        ap.adps[ap.currActive].isFinished = true;
        ap.currActive++;
        if (ap.currActive < ap.adps.Count)
        {
            ap.adps[ap.currActive].currProgress = value;
        }
        return true;
    }
}
