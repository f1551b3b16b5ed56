/*
 * Serializable buff whose effects are read one per turn, with a private turn index that only
 * counts upward.
 */
using UnityEngine;

[System.Serializable]
public class Buff {
	public Texture img;
	public BuffType type;
	public string nama;
	public string desc;
	public BuffEffect[] effect;
	private int curr;

	public int stunDur;
	public bool isEndTurnEffect = true;

	public void AddCurr()
	{
		curr++;
	}

	public int GetCurr()
	{
		return curr;
	}
}
