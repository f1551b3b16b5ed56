/*
 * Shows the no-server label when a matchmaking list response has no matches, and hides it
 * otherwise.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.Networking.Match;

public class ServerListControl : MonoBehaviour
{
    public NetworkLobbyManager lobbyManager;
    public GameObject txtNoServer;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void RefreshServerList(ListMatchResponse response)
    {
        if(response.matches.Count == 0)
        {
            txtNoServer.SetActive(true);
            return;
        }
        txtNoServer.SetActive(false);
    }
    


}
