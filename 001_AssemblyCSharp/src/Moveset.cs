/*
 * Inspector-editable data describing robot attacks: each Move is keyed by a code and carries its
 * hits, with damage range, direction and impact, plus its visual effects.
 */
using UnityEngine;
using System;

[System.Serializable]
public class VFX
{
    public roboAnatomy part;
    public bool isSticky;
    public GameObject effect;
    public GameObject effectMirror;
    public bool isZAdjustment;
    public Vector3 adjustment;
    public float lifetime;
}

[System.Serializable]
public class RoboHit{
	public int DMGLow;
	public int DMGMax;
	public Vector3 Dir;
	public bool isArea;
	public int Flinch;
	public Vector2 Impact;
	public float stun;
	public bool isSlowMo;
    public bool isShot;
}

[System.Serializable]
public class Move{
	public string movesCode;
	public float movesDist;
	public float Accu;
	public int CamDist;
    public RoboHit[] Hits;
    public VFX[] vfx;
}

public class Moveset : MonoBehaviour {
	public Move[] Moves;
	
	/// <summary>
	/// Linear search returning the first Move whose code matches, or null when none does.
	/// </summary>
	public Move getMoveByCode(string code){
		foreach (Move m in Moves) {
			if(m.movesCode == code)return m;
		}
		return null;
	}
}
