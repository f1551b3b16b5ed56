/*
 * Per-player network object: on its first frame the local instance registers itself as
 * LANBattleSceneControl.myPlayer. When isAllSet is raised, it instantiates the robot prefab chosen
 * by roboCode, network-spawns it and parents it under itself, where the battle scene looks for it
 * as child 0.
 */
using UnityEngine;
using UnityEngine.Networking;

public class LANGamePlayerControl : NetworkBehaviour {
    public bool isAllSet;
    public RoboList roboList;
    public int roboCode;
    public int roboSkin;
    private bool firstLoad = true;

    GameObject roboObj;
    // Use this for initialization
    void Start () {

    }
	
	// Update is called once per frame
	void Update () {
        if (firstLoad && isLocalPlayer)
        {
            LANBattleSceneControl.myPlayer = this;
        }
        // Cleared after the first frame whatever the outcome, so registration is attempted exactly
        // once.
        firstLoad = false;
        if (isAllSet)
        {
            Debug.Log("allset");
            isAllSet = false;
            roboObj = Instantiate(roboList.robos[roboCode].roboScript.gameObject, transform.position, transform.rotation) as GameObject;
            NetworkServer.Spawn(roboObj);
            roboObj.transform.SetParent(transform);
            roboObj.SetActive(true);
        }
    }

    [ClientRpc]
    void RpcSpawnRobo()
    {
        Debug.Log("onrpc");
        roboObj = Network.Instantiate(roboList.robos[roboCode].roboScript.gameObject, transform.position, Quaternion.identity, 0) as GameObject;
        roboObj.transform.SetParent(transform);
    }
}
