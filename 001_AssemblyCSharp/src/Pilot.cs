/*
 * Pilot definition that builds its model in one of three animator modes. GetObject instantiates
 * the prefab, sets the battle, win or garage controller, and parents any face and head accessories
 * to the accessory dummy on the model's PilotControl. ChangeType swaps only the controller on an
 * existing model and leaves its accessories alone. The prefab must carry both an Animator and a
 * PilotControl.
 */
using UnityEngine;

public class Pilot : MonoBehaviour {
	public string code;
	public string nama;
	public GameObject prefab;
	public GameObject dummyAcc;
	public RuntimeAnimatorController animBattle;
	public RuntimeAnimatorController animOther;
	public RuntimeAnimatorController animGarage;
	public GameObject faceAcc;
	public GameObject headAcc;
	public enum PilotType
	{
		battle,win,garage
	}
	public GameObject GetObject(PilotType pilotType)
	{
		GameObject pilotModel = Instantiate(prefab);
		RuntimeAnimatorController anim = null;
		// Any type other than battle or win, which is garage, gets animGarage.
		if(pilotType==PilotType.battle){
			anim = animBattle;
		}else{
			if(pilotType==PilotType.win){
				anim = animOther;
			}else{
				anim = animGarage;
			}
		}
		pilotModel.GetComponent<Animator>().runtimeAnimatorController = anim;
		GameObject accDummy = null;
		accDummy = pilotModel.GetComponent<PilotControl>().accDummy;
		if(faceAcc != null)
		{
			// Each accessory spawns at the dummy's position and rotation and is parented so it
			// moves with the dummy.
			GameObject acc = Instantiate(faceAcc,accDummy.transform.position,accDummy.transform.rotation) as GameObject;
			acc.transform.parent = accDummy.transform;
		}
		if(headAcc != null)
		{
			GameObject acc = Instantiate(headAcc,accDummy.transform.position,accDummy.transform.rotation) as GameObject;
			acc.transform.parent = accDummy.transform;
		}

		return pilotModel;
	}

	/// <summary>
	/// pilotObj must carry an Animator; the reference itself is never reassigned.
	/// </summary>
	public void ChangeType(PilotType pilotType, ref GameObject pilotObj)
	{
		RuntimeAnimatorController anim = null;
		if(pilotType==PilotType.battle){
			anim = animBattle;
		}else{
			if(pilotType==PilotType.win){
				anim = animOther;
			}else{
				anim = animGarage;
			}
		}
		pilotObj.GetComponent<Animator>().runtimeAnimatorController = anim;
	}
}
