using UnityEngine;
using System;
using System.Net.Sockets;
using System.Text;
using System.Net;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.Networking.Match;
using UnityEngine.Networking.NetworkSystem;
using UnityEngine.SceneManagement;
using UnityEngine.Events;


[System.Serializable]
public class Server
{
    public string nama;
    public string count;
    public string status;
    public string mode;

    public string ip;
    /// <summary>
    /// currTime at the last datagram from this ip; RefreshList ages entries against Time.time.
    /// </summary>
    public float lastReceivedInfo;
}

public class LANServerManager : NetworkLobbyManager
{
    public GameObject pnlMain;
    public GameObject pnlServerList;
    public GameObject pnlLobby;
    public GameObject txtNoServer;

    public GameObject listContainer;
    public GameObject template;

    /// <summary>
    /// Set by the local LobbyPlayerControl; Update drives the button only once this is non-null.
    /// </summary>
    public static LobbyPlayerControl myPlayer;
    public GameObject btnReady;
    Text lblReady;
    string ipSelf;    
    public List<Server> serverList;
    public static List<LobbyPlayerControl> playerList = null;
    /// <summary>
    /// Set on the receive callback's thread and consumed by Update.
    /// </summary>
    bool isRefreshRequired;    

    /// <summary>
    /// Static so LobbyPlayerControl.SetupLocalPlayer can read it when the local seat is built.
    /// </summary>
    public static bool isHost;
    bool isBroadcasting;
    public bool isListening = true;
    float lastBroadcast;


    MonoBehaviour context;
    UdpClient udpClient;

    float currTime;
    float listenStart;
    float listenTimeout = 1000;

    public string status = string.Empty;
    

    void Start()
    {
        lblReady = btnReady.transform.GetChild(0).GetComponent<Text>();
        playerList = new List<LobbyPlayerControl>();

        ipSelf = Network.player.ipAddress;

        serverList = new List<Server>();
        StartListen();

        InvokeRepeating("RefreshList", 0, 5);
 
    }

    /// <summary>
    /// Stays true until OnLobbyServerPlayersReady recomputes it.
    /// </summary>
    bool isAllReady = true;

    // Update is called once per frame
    void Update()
    {
        currTime = Time.time;


        if(isRefreshRequired)
        {
            RefreshList();
        }

        isRefreshRequired = false;


        // A new client per send. The text "Ace lobby;;pvp;;1/4" splits on the listener side into
        // nama "Ace lobby", mode "pvp" and status "1/4".
        if (isBroadcasting && Time.time - lastBroadcast > 1.5f)
        {
            lastBroadcast = Time.time;

            udpClient = new UdpClient();

            IPAddress multicastAddress = IPAddress.Parse("239.0.0.222");
            udpClient.JoinMulticastGroup(multicastAddress);
            IPEndPoint endPoint = new IPEndPoint(multicastAddress, 2222);
            // Must keep three ";;"-separated fields, or EndAsyncReceive discards the datagram.
            byte[] send_buffer = Encoding.Unicode.GetBytes(PlayerData.GetCurrent().nama + " lobby;;pvp;;"+ numPlayers+"/"+maxPlayers);
            udpClient.Send(send_buffer, send_buffer.Length, endPoint);
            udpClient.Close();

            status = "sent!";
        }

        // Calling the Add*Listener methods every frame is harmless, because listenerStatus skips
        // re-adding a listener that is already set.
        if (isHost && myPlayer != null)
        {
            lblReady.text = "Start Game";

            if(isAllReady)
            {
                btnReady.GetComponent<Button>().interactable = true;
            }
            else
            {
                btnReady.GetComponent<Button>().interactable = false;
            }

            AddStartGameListener(btnReady.GetComponent<Button>(), myPlayer);
        }
        else if(!isHost && myPlayer != null)
        {
            if(myPlayer.isReady)
            {
                lblReady.text = "not ready";
                AddNotReadyListener(btnReady.GetComponent<Button>(), myPlayer);
            }
            else
            {
                lblReady.text = "ready";
                AddReadyListener(btnReady.GetComponent<Button>(), myPlayer);
            }
        }
    }




    public void StartBroadcast()
    {
        isHost = true;


        // The lobby starts before the listening socket is closed and broadcasting begins.
        CreateLobby();

        if(isListening)
        {
            // The pending receive's callback sees the flag and leaves the closed socket alone.
            isListening = false;
            udpClient.Close();
        }

        status = "broadcasting";
        isBroadcasting = true;

    }

    public void StartListen()
    {
        status = "listening";

        udpClient = new UdpClient();

        IPEndPoint localEp = new IPEndPoint(IPAddress.Any, 2222);
        udpClient.Client.Bind(localEp);

        IPAddress multicastAddress = IPAddress.Parse("239.0.0.222");
        udpClient.JoinMulticastGroup(multicastAddress);
        udpClient.BeginReceive(new System.AsyncCallback(EndAsyncReceive), null);

        listenStart = Time.time;
    }
    void EndAsyncReceive(System.IAsyncResult objResult)
    {
        // Returns without calling EndReceive once StartBroadcast has stopped listening.
        if (!isListening)
        {
            return;
        }
        IPEndPoint localEp = new IPEndPoint(IPAddress.Any, 2222);
        byte[] receive_buffer = udpClient.EndReceive(objResult, ref localEp);

        Server newServer = new Server();

        // Empty pieces are dropped, so fewer than three fields is ignored and the receive
        // re-armed; fields past the third are ignored.
        string[] data = Encoding.Unicode.GetString(receive_buffer).Split(new string[]{";;"}, StringSplitOptions.RemoveEmptyEntries);
        if (data.Length < 3)
        {
            if (isListening)
            {
                udpClient.BeginReceive(new System.AsyncCallback(EndAsyncReceive), null);
            }
            return;
        }

        newServer.nama = data[0];
        newServer.mode = data[1];
        newServer.status = data[2];
        newServer.ip = localEp.Address.ToString();
        newServer.lastReceivedInfo = currTime;


        // Stays true when no entry has this ip. Then the server is new and appended; a matching ip
        // is updated in place.
        bool found = true;
        // The main thread's RefreshList changes the same list.
        lock (serverList)
        {
            foreach(Server s in serverList)
            {
                if(s.ip == newServer.ip)
                {
                    found = false;
                    s.nama = newServer.nama;
                    s.mode = newServer.mode;
                    s.status = newServer.status;
                    s.lastReceivedInfo = newServer.lastReceivedInfo; 
                }
            }
        
            if (found)
            {
                serverList.Add(newServer);
            }
        }


        isRefreshRequired = true;


        if (isListening)
        {
            udpClient.BeginReceive(new System.AsyncCallback(EndAsyncReceive), null);
        }
    }



    public void RefreshList()
    {
        // Servers silent for 5 s go first, so a list that empties shows the no-server label.
        lock (serverList)
        {
            // Walks backwards so RemoveAt does not shift unvisited entries. An entry stamped at 10
            // is removed once Time.time passes 15.
            for (int i = serverList.Count - 1; i >= 0; i--)
            {
                if (Time.time - serverList[i].lastReceivedInfo > 5.0f)
                {
                    serverList.RemoveAt(i);
                }
            }
        }

        if (serverList.Count == 0)
        {
            txtNoServer.SetActive(true);
            listContainer.SetActive(false);
            return;
        }


        // Stops at i > 0, so child 0 is kept and every other row is destroyed before the rows are
        // rebuilt.
        for (int i = listContainer.transform.childCount - 1; i> 0; i--)
        {
            Destroy(listContainer.transform.GetChild(i).gameObject);
        }


        txtNoServer.SetActive(false);
        listContainer.SetActive(true);


        for (int i = 0; i < serverList.Count; i++)
        {
            GameObject go = (GameObject)Instantiate(template);
            go.SetActive(true);
            go.transform.SetParent(template.transform.parent);
            go.transform.localScale = Vector3.one;
            go.transform.localRotation = Quaternion.Euler(Vector3.zero);
            // Rows stack 220 units apart: row 0 at -10, row 1 at -230, row 2 at -450.
            go.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, -10 + i * (-220f), 0);


            // These child paths require the template to keep this exact hierarchy.
            Text nama = go.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>();
            Text mode = go.transform.GetChild(0).GetChild(1).GetComponent<Text>();
            Text status = go.transform.GetChild(1).GetChild(1).GetComponent<Text>();

            nama.text = serverList[i].nama;
            mode.text = serverList[i].mode;
            status.text = serverList[i].status;

            AddListenerChooseHost(go.transform.GetChild(2).GetComponent<Button>(), serverList[i].ip);
        }

        // The container height grows 220 per row; three servers give 660.
        listContainer.GetComponent<RectTransform>().sizeDelta = new Vector3(1325f, 220 * serverList.Count);
    }

    public void CreateLobby()
    {
        pnlLobby.SetActive(true);
        this.StartHost();

        Debug.Log(string.Empty + numPlayers);
    }

    public void JoinLobby()
    {
        isHost = false;
        this.StartClient();

        pnlLobby.SetActive(true);
    }

    /// <summary>
    /// The click disables the row button so it cannot join twice, then sets the address before
    /// joining.
    /// </summary>
    void AddListenerChooseHost(Button b, string ip)        
    {
        b.onClick.AddListener(delegate ()
        {
            isHost = false;

            Debug.Log("CLICK!");
            b.interactable = false;

            SetHost(ip);
            JoinLobby();
        });
    }

    public void SetHost(string ip)
    {
        networkAddress = ip;
    }

    public override void OnLobbyClientDisconnect(NetworkConnection conn)
    {
        base.OnLobbyClientDisconnect(conn);
        pnlLobby.SetActive(false);
    }

    public override void OnLobbyClientExit()
    {
        base.OnLobbyClientExit();
        pnlLobby.SetActive(false);
        // Leaving the lobby also stops Update from broadcasting.
        isBroadcasting = false;
    }

    public void ExitLobby()
    {
        if (isHost)
        {
            StopHost();
        }
        else
        {
            StopClient();
        }
    }

    /// <summary>
    /// NetworkLobbyManager calls this when all players are ready; the start button enables only
    /// when numPlayers &gt; 0.
    /// </summary>
    public override void OnLobbyServerPlayersReady()
    {
        isAllReady = false;

        if (numPlayers > 0)
        {
            isAllReady = true;
        }
    }

    /// <summary>
    /// -1 none, 0 ready, 1 not ready, 2 start game. A change clears the button's previous listeners
    /// before adding the new one.
    /// </summary>
    int listenerStatus = -1;

    public void AddReadyListener(Button b, LobbyPlayerControl player)
    {
        if (listenerStatus == 0)
        {
            return;
        }

        listenerStatus = 0;
        b.onClick.RemoveAllListeners();
        b.onClick.AddListener(delegate () {
            player.SendReadyToBeginMessage();
        });
    }

    public void AddNotReadyListener(Button b, LobbyPlayerControl player)
    {
        if (listenerStatus == 1)
        {
            return;
        }

        listenerStatus = 1;
        b.onClick.RemoveAllListeners();
        b.onClick.AddListener(delegate () {
            player.SendNotReadyToBeginMessage();
        });
    }

    public void AddStartGameListener(Button b, LobbyPlayerControl player)
    {
        if (listenerStatus == 2)
        {
            return;
        }

        listenerStatus = 2;
        b.onClick.RemoveAllListeners();
        b.onClick.AddListener(delegate () {
            ServerChangeScene(playScene);
        });
    }

    public override void OnLobbyClientSceneChanged(NetworkConnection conn)
    {
        // Acts only for the local player's connection, and needs at least one player controller on
        // it.
        if (!conn.playerControllers[0].unetView.isLocalPlayer)
        {
            return;
        }


        if (SceneManager.GetActiveScene().name == lobbyScene)
        {
            pnlMain.SetActive(true);
        }
        else
        {
            pnlMain.SetActive(false);
        }
        
    }

    /// <summary>
    /// roboCode holds "code;skin"; "3;1" gives code 3 and skin 1. A malformed string makes
    /// int.Parse throw. Returning true lets the lobby manager carry on with the scene switch for
    /// this player.
    /// </summary>
    public override bool OnLobbyServerSceneLoadedForPlayer(GameObject lobbyPlayer, GameObject gamePlayer)
    {
        Debug.Log("OnLobbyServerSceneLoadedForPlayer");

        string robocode = lobbyPlayer.GetComponent<LobbyPlayerControl>().roboCode;


        int code = int.Parse(robocode.Split(';')[0]);
        int skin = int.Parse(robocode.Split(';')[1]);

        gamePlayer.GetComponent<LANGamePlayerControl>().roboCode = code;
        gamePlayer.GetComponent<LANGamePlayerControl>().roboSkin = skin;

        gamePlayer.GetComponent<LANGamePlayerControl>().isAllSet = true;

        return true;
    }

}
