/*
 * Serializable modifiers for one turn of a buff, read by RoboStatus at the buff's current index.
 * Each stat value is added flat, or as a percentage of the base stat when its matching Pct flag is
 * true.
 */
using UnityEngine;

[System.Serializable]
public class BuffEffect
{
	/// <summary>
	/// Checked only on a buff's first entry, when a return-damage buff reaches its last entry.
	/// </summary>
	public bool isWearOff;

	public float hp;
	public bool isHpPct;
	public float atk;
	public bool isAtkPct;
	public float def;
	public bool isDefPct;
	public float spd;
	public bool isSpdPct;
	public float dex;
	public bool isDexPct;
	public float retDmg;
	public float counterPct;
	public float dodgePct;
	public bool trueStrike;
	public bool isRepel;
	public bool isAbsorb;
	public bool mimic;
	public bool reverse;
	public bool repeat;
	public bool revive;
	public bool doubleAction;
	public bool doubleChip;
	public float lifeStealPct;
	public float gold;
	public int destroyChip;
	public int stealChip;

	public bool disableAtk; //remove move
	public bool disableDef; //remove def card
	public bool disableChip; //remove chip
	public bool confused;

	public float bloodSeekerDexGain;
	public float prideSpdGain;
}
