using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The achievements a scene holds. Their index is the one PlayerData.myAchievement and
/// PlayerData.title ("achievement,detail") use.
/// </summary>
public class AchievementList : MonoBehaviour
{
    public List<Achievement> list;
}
