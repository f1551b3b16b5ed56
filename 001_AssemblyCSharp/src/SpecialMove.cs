/*
 * Serializable settings for one special move: its kind, area shape, damage, healing,
 * invincibility, cast time and effects, with each scalar number and flag stored as an obscured
 * value.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[System.Serializable]
public class SpecialMove {
    public SpecialMove.Type tipe;
    public SpecialMove.Form specialForm;
    public ObscuredBool isSpecialArea;
    public ObscuredBool isFacingForward;
    public ObscuredFloat coneDegree;
    public ObscuredFloat damageDelay = 0;
    public ObscuredFloat damage;
    public ObscuredFloat distFromPlayer = 0;
    public ObscuredFloat healPct;
    public ObscuredFloat invincibleTime;
    /// <summary>
    /// This field is a plain Vector3, unlike the obscured scalar fields around it.
    /// </summary>
    public Vector3 specialAreaSize;
    public ObscuredBool isSpecialTwoWay;
    public VFX specialVFX;
    public VFX specialTargetVFX;
    public ObscuredFloat castTime;

    public enum Form {
        ray,
        shock,
        cone
    }

    public enum Type {
        heavy,
        charge,
        special
    }
}
