/*
 * Tracks a robot's base stats, remaining hp and active buffs. Each buff steps through its effect
 * array one entry per turn. NextTurn advances every buff through CheckEffect, which drops finished
 * buffs and rebuilds the combat flags and values from the current entries. The stat getters add
 * each live buff's current modifier to the base stat. Flags only reflect a newly added buff after
 * CheckEffect runs again.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

[System.Serializable]
public class RoboStatus : MonoBehaviour {
	public string roboID;
	public float hp,atk,def,spd,dex;

	public float hpRemaining;
	public string[] combo;
	public string[] chips;

	public List<Buff> buffs;

	//counter
	public int stunDur;
	public float retDamage;
	public float counterPct;
	public float dodgePct;
	public bool isTrueStrike;
	public bool isRepel;
	public bool isAbsorb;
	public bool isRevive;
	public bool isDoubleAction;
	public bool isDoubleChip;
	public float lifeStealPct;
	public bool isDisableAtk;
	public bool isDisableDef;
	public bool isDisableChip;
	public bool isConfused;

	//robo tempest
	public float bloodSeekerDex;
	public float prideSpd;

	/// <summary>
	/// Starts with an empty buff list; addBuff also guards against a null list.
	/// </summary>
	public RoboStatus()
	{
		buffs = new List<Buff>();
		roboID = string.Empty;
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// When isAddCurr is true, each buff first advances one entry. Take a buff with 3 effects: at
	/// index 2 it moves to 3 and is removed. At index 1 it moves to 2, and if that entry has retDmg
	/// and effect[0].isWearOff is set, it is removed too.
	/// </summary>
	public void CheckEffect(bool isAddCurr)
	{
		int initCount = buffs.Count;
		bloodSeekerDex=0;
		prideSpd = 0;
		retDamage = 0;
		counterPct = 0;
		dodgePct = 0;
		lifeStealPct = 0;
		isTrueStrike = false;
		isRepel = false;
		isAbsorb = false;
		isRevive = false;
		isDoubleAction = false;
		isDoubleChip = false;
		isDisableAtk =false;
		isDisableChip = false;
		isDisableDef = false;
		isConfused = false;

		// Walks backwards so removals do not shift the buffs still to visit. A flag set by any
		// buff stays set; the values keep the last positive one found.
		for (int i = initCount-1; i >= 0; i--) {
			Buff b = buffs[i] as Buff;
			Debug.Log("effect count = "+b.effect.Length + " curr = " + b.GetCurr());
			if(isAddCurr)
			{
				b.AddCurr();
			}
			if(b.GetCurr() >= b.effect.Length)
			{
				buffs.Remove(b);
			}
			else
			{
				if(b.effect[b.GetCurr()].retDmg > 0)
				{
					Debug.Log("retdamage");
					// A wear-off return-damage buff ends on its final entry without applying it;
					// continue skips the rest of its checks.
					if(b.GetCurr()==b.effect.Length-1 && b.effect[0].isWearOff)
					{
						buffs.Remove(b);
						continue;
					}else{
						retDamage = b.effect[b.GetCurr()].retDmg;
					}
				}
				if(b.effect[b.GetCurr()].counterPct > 0)
				{
					counterPct = b.effect[b.GetCurr()].counterPct;
				}
				if(b.effect[b.GetCurr()].dodgePct > 0)
				{
					dodgePct = b.effect[b.GetCurr()].dodgePct;
				}
				if(b.effect[b.GetCurr()].trueStrike)
				{
					isTrueStrike = b.effect[b.GetCurr()].trueStrike;
				}
				if(b.effect[b.GetCurr()].isRepel)
				{
					isRepel = b.effect[b.GetCurr()].isRepel;
				}
				if(b.effect[b.GetCurr()].doubleAction)
				{
					isDoubleAction = b.effect[b.GetCurr()].doubleAction;
				}
				if(b.effect[b.GetCurr()].doubleChip)
				{
					isDoubleChip = b.effect[b.GetCurr()].doubleChip;
				}
				if(b.effect[b.GetCurr()].lifeStealPct > 0)
				{
					lifeStealPct = b.effect[b.GetCurr()].lifeStealPct;
				}
				if(b.effect[b.GetCurr()].disableAtk)
				{
					isDisableAtk = b.effect[b.GetCurr()].disableAtk;
				}
				if(b.effect[b.GetCurr()].disableChip)
				{
					isDisableChip = b.effect[b.GetCurr()].disableChip;
				}
				if(b.effect[b.GetCurr()].disableDef)
				{
					isDisableDef = b.effect[b.GetCurr()].disableDef;
				}
				if(b.effect[b.GetCurr()].bloodSeekerDexGain > 0)
				{
					bloodSeekerDex = b.effect[b.GetCurr()].bloodSeekerDexGain;
				}
				if(b.effect[b.GetCurr()].prideSpdGain > 0)
				{
					prideSpd = b.effect[b.GetCurr()].prideSpdGain;
				}
				if(b.effect[b.GetCurr()].revive)
				{
					isRevive = b.effect[b.GetCurr()].revive;
				}
			}
		}
	}

	public void NextTurn()
	{
		CheckEffect(true);

	}

	/// <summary>
	/// While repel is set, every buff is rejected. A stun overwrites the current stunDur instead of
	/// adding to it.
	/// </summary>
	public void addBuff(Buff b)
	{
		//if repel
		if(isRepel)
		{
			return;
		}

		//init if null
		if(buffs==null){buffs = new List<Buff>();}
		buffs.Add(b);
		if(b.stunDur > 0)
		{
			stunDur = b.stunDur;
		}
	}

	/// <summary>
	/// Removes from the end so RemoveAt does not shift indices still to check. The buff at idx ends
	/// at index 0, and an out-of-range idx clears the list.
	/// </summary>
	public void removeAllBuffExcept(int idx)
	{
		int count = buffs.Count;
		for (int i = (count-1); i >= 0; i--) {
			if(i!=idx)
			{
				buffs.RemoveAt(i);
			}
		}
	}

	public bool isBuffActive(string code)
	{
		foreach(Buff b in buffs)
		{
			if(b.nama.Equals(code))
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// With atk 80 and one buff giving 25, isAtkPct true adds 20 for a total of 100, while isAtkPct
	/// false adds 25 for 105. Buffs past their last entry add nothing.
	/// </summary>
	public float GetAtk()
	{
		float value = atk;
		foreach(Buff b in buffs)
		{
			if(b.GetCurr()<b.effect.Length)
			{
				value += b.effect[b.GetCurr()].isAtkPct ? atk * b.effect[b.GetCurr()].atk / 100 : b.effect[b.GetCurr()].atk;
			}
		}
		return value;
	}
	public float GetDef()
	{
		float value = def;
		foreach(Buff b in buffs)
		{
			if(b.GetCurr()<b.effect.Length)
			{
				value += b.effect[b.GetCurr()].isDefPct ? def * b.effect[b.GetCurr()].def / 100 : b.effect[b.GetCurr()].def;
			}
		}
		return value;
	}
	/// <summary>
	/// The blood-seeker bonus applies only when enemyHpPct, on the 0–100 scale of getHpRemPct, is
	/// under 20.
	/// </summary>
	public float GetDex(float enemyHpPct)
	{
		float value = dex;
		foreach(Buff b in buffs)
		{
			if(b.GetCurr()<b.effect.Length)
			{
				value += b.effect[b.GetCurr()].isDexPct ? dex * b.effect[b.GetCurr()].dex / 100 : b.effect[b.GetCurr()].dex;
			}
		}

		if(enemyHpPct < 20)
		{
			value += dex * bloodSeekerDex/100;
		}

		return value;
	}
	public float GetSpd()
	{
		float value = spd;

		foreach(Buff b in buffs)
		{
			if(b.GetCurr()<b.effect.Length)
			{
				value += b.effect[b.GetCurr()].isSpdPct ? spd * b.effect[b.GetCurr()].spd / 100 : b.effect[b.GetCurr()].spd;
			}
		}

		// The pride bonus applies below a quarter of max hp: at 20 of 100 hp, with prideSpd 50 and
		// spd 10, it adds 5.
		if(hpRemaining/hp < 0.25f)
		{
			value += prideSpd * spd / 100;
		}

		return value;
	}

	/// <summary>
	/// With 30 of 120 hp remaining, this returns 25.
	/// </summary>
	public float getHpRemPct()
	{
		return (hpRemaining/hp * 100f);
	}

}
