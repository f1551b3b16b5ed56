/*
 * Looks up inspector-set combos by id, returning the first exact match or null.
 */
using UnityEngine;

[System.Serializable]
public class Combo{
	public string id;
	public Sprite icon;
}

public class ComboList : MonoBehaviour {
	public Combo[] combos;

	public Combo GetCombofromID(string id)
	{
		foreach(Combo c in combos)
		{
			if(c.id==id)
			{
				return c;
			}
		}
		return null;
	}
}
