/*
 * Returns the first accessory whose code matches, or null; pilotAccs must be non-null.
 */
using UnityEngine;
using System.Collections.Generic;

public class PilotAccList {
	public List<PilotAcc> pilotAccs;
	public PilotAcc GetPilotAccByCode(string code)
	{
		foreach(PilotAcc p in pilotAccs)
		{
			if(p.code==code)
			{
				return p;
			}
		}
		return null;
	}
}
