/*
 * Serializable projectile id and damage, both stored as obscured ints.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[System.Serializable]
public class RoboProjectileType {
    public ObscuredInt id;
    public ObscuredInt damage;
}
