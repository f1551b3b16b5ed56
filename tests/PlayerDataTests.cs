/*
 * Checks the bookkeeping of the current player record returned by PlayerData.GetCurrent. It covers
 * coin spending on unlocks and upgrades, skins, play counts, and the string forms built from ";"
 * and "&&" that store robots and achievements. A save file round trip through SaveLoad is also
 * covered. Each test starts with TestHost.Fresh, so the record is new and holds 2000 coins.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class PlayerDataTests
{
    [Fact]
    public void UnlocksUpgradesAgainstThePriceTableAndCountsPlays()
    {
        TestHost.Fresh();
        PlayerData p = PlayerData.GetCurrent();
        p.UnlockRobo(2, 500);
        p.UnlockMap(1, 300);
        // 2000 coins minus 500 and 300 leaves 1200. Map 0 is unlocked from the start.
        Assert.Equal(1200, p.coin);
        Assert.Equal(new[] { 0, 1 }, p.unlockedMap);

        // Each level costs the next table entry. The first upgrade takes 100 and the second 1000,
        // leaving 100, which cannot pay the 5000 for a third. The failed call for robot 7 spends
        // nothing.
        int[] price = { 100, 1000, 5000 };
        Assert.True(p.AddRoboStat(2, 1, price));
        Assert.True(p.AddRoboStat(2, 1, price));
        Assert.Equal(2, p.GetRoboStat(2).atk);
        Assert.Equal(100, p.coin);
        Assert.False(p.AddRoboStat(2, 1, price));
        Assert.False(p.AddRoboStat(7, 0, price));
        Assert.Equal(100, p.coin);

        Assert.True(p.UnlockMoreSkin(2, 3));
        Assert.False(p.UnlockMoreSkin(2, 3));
        p.SetUsedSkin(2, 2);
        Assert.Equal(2, p.GetUsedSkin(2));

        p.AddPlayCount(2);
        p.AddPlayCount(2);
        // Robot 9 still raises the total play count to 3, though its own count reads -1.
        p.AddPlayCount(9);
        Assert.Equal(3, p.playCount);
        Assert.Equal(2, p.getRoboPlayCount(2));
        Assert.Equal(-1, p.getRoboPlayCount(9));
        Assert.Equal("2;0;0;", p.getTopRobo());
    }

    [Fact]
    public void StringFormsRoundTrip()
    {
        TestHost.Fresh();
        PlayerData p = PlayerData.GetCurrent();
        p.UnlockRobo(1, 0);
        p.GetRoboStat(1).hp = 4;
        p.GetRoboStat(1).sld = 2;
        p.GetRoboStat(1).spd = 3;
        string robos = p.GetUnlockedRobo();
        // There is one "&&"-ended entry per unlocked robot: robot 0 from the start and robot 1
        // just unlocked.
        Assert.Equal("0;0;1;0;0;0;0;0;&&1;0;1;0;4;0;2;3;&&", robos);
        p.SetUnlockedRobo(robos);
        Assert.Equal(2, p.unlockedRobos.Count);
        Assert.Equal(4, p.GetRoboStat(1).hp);
        Assert.Equal(2, p.GetRoboStat(1).sld);
        Assert.Equal(3, p.GetRoboStat(1).spd);
        Assert.Equal(2, PlayerData.GetUnlockedRoboCount(robos));

        // Two achievements are split by "&&", and the first carries two detail entries. Writing
        // them back gives the same string, and GetTotalAchievement reads 1 for this data.
        p.SetMyAchievement("1;1;10;1;0;3;0;&&0;0;2;0;&&");
        Assert.Equal(2, p.myAchievement.Count);
        Assert.Equal(2, p.myAchievement[0].adps.Count);
        Assert.True(p.myAchievement[0].adps[0].isFinished);
        Assert.Equal(3, p.myAchievement[0].adps[1].currProgress);
        Assert.Equal("1;1;10;1;0;3;0;&&0;0;2;0;&&", p.GetMyAchievement());
        Assert.Equal(1, p.GetTotalAchievement());
    }

    [Fact]
    public void SaveThenLoadAndADamagedSave()
    {
        string dir = TestHost.Fresh();
        PlayerData.GetCurrent().coin = 4321;
        PlayerData.GetCurrent().nama = "Tester";
        SaveLoad.Save();
        Assert.True(SaveLoad.IsSaveDataExist());
        PlayerData.current = null;
        SaveLoad.Load();
        Assert.Equal(4321, PlayerData.GetCurrent().coin);
        Assert.Equal("Tester", PlayerData.current.nama);

        // A file that cannot be read as a save leaves no current player data after Load.
        File.WriteAllText(Path.Combine(dir, "savedGames.gd"), "not a save");
        SaveLoad.Load();
        Assert.Null(PlayerData.current);
    }
}
