/*
 * Caches key bones of a robot rig by finding fixed paths under the given object's transform. These
 * are the hand weapon points, the foot effect points, the neck as body, the head, the pilot seat
 * and the face effects.
 */
using UnityEngine;

[System.Serializable]
public class RoboAnatomy {

	public GameObject lhand;
	public GameObject rhand;
	public GameObject lfoot;
	public GameObject rfoot;
	public GameObject body;
	public GameObject head;
	public GameObject seat;
	public GameObject face;

	/// <summary>
	/// Every path must exist. Transform.Find returns null on a miss, so reading .gameObject then
	/// throws and construction fails. The rig must keep these exact names, including the double
	/// space in the weapon node names.
	/// </summary>
	public RoboAnatomy (GameObject obj)
	{
		rhand = obj.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Neck/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand/Weapon  R Hand").gameObject;
		lhand = obj.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Neck/Bip001 L Clavicle/Bip001 L UpperArm/Bip001 L Forearm/Bip001 L Hand/Weapon  L Hand").gameObject;
		lfoot = obj.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 L Thigh/Bip001 L Calf/Bip001 L Foot/Foot L Effect").gameObject;
		rfoot = obj.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 R Thigh/Bip001 R Calf/Bip001 R Foot/Foot R Effect").gameObject;
		body = obj.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Neck").gameObject;
		head = obj.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Neck/Bip001 Head").gameObject;
		seat = obj.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Neck/Bip001 Head/Player Seat").gameObject;
		face = obj.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Neck/Bip001 Head/Face Effects").gameObject;
	}
}
