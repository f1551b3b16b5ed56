/*
 * Checks how RoboStatus folds buffs into its stats. Robo gives each test a fresh status with fixed
 * base stats, and MakeBuff wraps effects into a named buff. The tests add buffs, apply them with
 * CheckEffect, and read the stat getters and flags. The NextTurn test shows a buff moving to its
 * next effect and a spent buff being dropped.
 */
using UnityEngine;
using Xunit;

public class RoboStatusTests
{
    static RoboStatus Robo()
    {
        TestHost.Fresh();
        RoboStatus s = new GameObject("robo").AddComponent<RoboStatus>();
        s.hp = 100;
        s.hpRemaining = 100;
        s.atk = 50;
        s.def = 20;
        s.dex = 40;
        s.spd = 10;
        return s;
    }

    static Buff MakeBuff(string name, params BuffEffect[] effects)
    {
        return new Buff { nama = name, effect = effects };
    }

    [Fact]
    public void StatsAddPercentAndFlatEffectsAndLowHpBonuses()
    {
        RoboStatus s = Robo();
        s.addBuff(MakeBuff("rage", new BuffEffect { atk = 20, isAtkPct = true, def = 5, dex = 50, isDexPct = true, spd = 3 }));
        s.addBuff(MakeBuff("edge", new BuffEffect { atk = 5, bloodSeekerDexGain = 25, prideSpdGain = 50 }));
        s.CheckEffect(false);
        // From base atk 50, the 20% adds 10 and the flat 5 makes 65. Def is 20 plus 5, giving 25.
        // Dex is 40 plus 50%, giving 60, and the smaller argument to GetDex raises it to 70. Speed
        // is 10 plus 3, giving 13.
        Assert.Equal(65f, s.GetAtk());
        Assert.Equal(25f, s.GetDef());
        Assert.Equal(60f, s.GetDex(50));
        Assert.Equal(70f, s.GetDex(10));
        Assert.Equal(13f, s.GetSpd());
        // With hp at 20 of 100, which is 20%, speed rises from 13 to 18 with the pride gain in
        // place.
        s.hpRemaining = 20;
        Assert.Equal(18f, s.GetSpd());
        Assert.Equal(20f, s.getHpRemPct());
    }

    [Fact]
    public void NextTurnMovesToTheNextEffectAndDropsASpentBuff()
    {
        RoboStatus s = Robo();
        s.addBuff(MakeBuff("shield", new BuffEffect { isRepel = true }, new BuffEffect { def = 10 }));
        s.addBuff(new Buff { nama = "stun", stunDur = 2, effect = new[] { new BuffEffect() } });
        // The stun duration is set as soon as the buff is added, before CheckEffect runs.
        Assert.Equal(2, s.stunDur);
        s.CheckEffect(false);
        Assert.True(s.isRepel);
        // A buff added at this point is expected not to become active.
        s.addBuff(MakeBuff("ignored", new BuffEffect { atk = 99 }));
        Assert.False(s.isBuffActive("ignored"));

        // The first turn drops the one-effect stun and moves shield from repel to its def 10
        // effect, so def reads 30. The second turn spends shield, and def falls back to 20.
        s.NextTurn();
        Assert.False(s.isRepel);
        Assert.False(s.isBuffActive("stun"));
        Assert.Equal(30f, s.GetDef());
        s.NextTurn();
        Assert.Empty(s.buffs);
        Assert.Equal(20f, s.GetDef());
    }

    [Fact]
    public void EachStackedBuffKeepsItsFlags()
    {
        RoboStatus s = Robo();
        s.addBuff(MakeBuff("strike", new BuffEffect { trueStrike = true, counterPct = 30 }));
        s.addBuff(MakeBuff("dodge", new BuffEffect { dodgePct = 20, doubleAction = true }));
        s.CheckEffect(false);
        Assert.True(s.isTrueStrike && s.isDoubleAction);
        Assert.Equal(30f, s.counterPct);
        Assert.Equal(20f, s.dodgePct);
    }

    [Fact]
    public void RemoveAllBuffExceptKeepsOnlyThatOne()
    {
        RoboStatus s = Robo();
        s.addBuff(MakeBuff("a", new BuffEffect()));
        s.addBuff(MakeBuff("b", new BuffEffect()));
        s.addBuff(MakeBuff("c", new BuffEffect()));
        // The argument is a position in the buff list, so 1 keeps b. A position past the end
        // removes every buff.
        s.removeAllBuffExcept(1);
        Assert.True(s.isBuffActive("b"));
        Assert.False(s.isBuffActive("a"));
        s.removeAllBuffExcept(5);
        Assert.Empty(s.buffs);
    }
}
