/*
 * One player's networked lobby seat. Sync vars carry name, title, host and ready flags, the robot
 * "code;skin" string and stats "hp;atk;sld;spd", and each hook refreshes the seat's UI.
 * OnClientEnterLobby only raises isClientEntered; the next Update then does the setup once. That
 * setup claims LANServerManager.myPlayer if local, joins LANPlayerList and places the seat. A
 * local player also fills its values from PlayerData and sends them to the server by commands.
 * Setup ends by re-running the hooks and registering the chosen robot's prefab with ClientScene.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;



public class LobbyPlayerControl : NetworkLobbyPlayer
{
    public RoboList roboList;

    /// <summary>
    /// "pickedRobo;skin", for example "2;0"; LANServerManager parses it again when the game scene
    /// loads.
    /// </summary>
    [SyncVar(hook = "OnMyRoboCode")]
    public string roboCode;
    [SyncVar(hook = "OnMyRoboStat")]
    public string roboStat;

    public AchievementList achivMgr;


    [SyncVar(hook = "OnMyName")]
    public string pilotname;

    [SyncVar(hook = "OnMyTitle")]
    public string title;

    [SyncVar(hook = "OnMyHost")]
    public bool isHost;

    [SyncVar(hook = "OnMyReady")]
    public bool isReady;


    public Text txtNama;
    public Text txtTitle;
    /// <summary>
    /// Lets the setup in Update run once per lobby entry.
    /// </summary>
    bool isClientEntered = false;

    public Image imgRobo;
    public Image imgStatus;
    public Text txtStatus;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        Debug.Log("local = " + isLocalPlayer);
        if (isClientEntered)
        {
            isClientEntered = false;

            if (isLocalPlayer)
            {
                LANServerManager.myPlayer = this;
            }


            LANPlayerList._instance.AddPlayer(this);

            if (isLocalPlayer)
            {
                SetupLocalPlayer();
            }
            else
            {
                SetupClientPlayer();
            }


            Debug.Log("local = " + isLocalPlayer);
            // Re-runs the hooks by hand so the seat shows the values it already holds.
            OnMyName(pilotname);
            OnMyTitle(title);
            OnMyHost(isHost);

            // Only the local player has the authority to send a command.
            if (isLocalPlayer)
                CmdUpdateRoboCode(roboCode);
            OnMyRoboCode(roboCode);

            // roboCode must already hold "code;skin" here; its first field indexes roboList.robos.
            ClientScene.RegisterPrefab(roboList.robos[int.Parse(roboCode.Split(';')[0])].roboScript.gameObject);

            Debug.Log(roboCode);


            OnMyRoboStat(roboStat);
        }
        
    }

    public override void OnClientEnterLobby()
    {
        base.OnClientEnterLobby();
        isClientEntered = true;
    }

    void SetupLocalPlayer()
    {
        pilotname = PlayerData.GetCurrent().nama;
        isHost = LANServerManager.isHost;

        title = PlayerData.GetCurrent().title;
        roboCode = string.Empty + PlayerData.GetCurrent().pickedRobo + ";" + PlayerData.GetCurrent().GetUsedSkin(PlayerData.GetCurrent().pickedRobo);

        // The title holds "list,detail" indices: "2,1" gives the localized title of
        // achivMgr.list[2].details[1]; a negative list index gives "-".
        string[] data = PlayerData.GetCurrent().title.Split(',');

        if(int.Parse(data[0]) >= 0)
        {
            title = LocalizationText.GetText(achivMgr.list[int.Parse(data[0])].details[int.Parse(data[1])].title);
        }
        else
        {
            title = "-";
        }

        RoboStat st = PlayerData.GetCurrent().GetRoboStat(PlayerData.GetCurrent().pickedRobo);

        roboStat = string.Empty + st.hp + ";" + st.atk + ";" + st.sld + ";" + st.spd;
        // Sync vars reach the other players only when the server sets them.
        CmdUpdatePlayer(pilotname, title, roboStat);


        
        // The seat's horizontal anchor comes from the list's child count after AddPlayer: with 3
        // children, 0.15 + 0.2333 * 2 ≈ 0.617. Each seat is 0.2333 to the right of the previous
        // one.
        GetComponent<RectTransform>().anchorMin = new Vector2(0.15f + 0.23333333f * (LANPlayerList._instance.playerListContentTransform.childCount - 1), 1);
        GetComponent<RectTransform>().anchorMax = new Vector2(0.15f + 0.23333333f * (LANPlayerList._instance.playerListContentTransform.childCount - 1), 1);

        GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, 0);
        this.transform.localRotation = Quaternion.Euler(Vector3.zero);
        this.transform.localScale = Vector3.one;
    }

    //client
    void SetupClientPlayer()
    {


        GetComponent<RectTransform>().anchorMin = new Vector2(0.15f + 0.23333333f * (LANPlayerList._instance.playerListContentTransform.childCount - 1), 1);
        GetComponent<RectTransform>().anchorMax = new Vector2(0.15f + 0.23333333f * (LANPlayerList._instance.playerListContentTransform.childCount - 1), 1);
        GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, 0);
        this.transform.localRotation = Quaternion.Euler(Vector3.zero);
        this.transform.localScale = Vector3.one;
    }

    public void ChangeStatus()
    {

    }

    public void OnMyName(string newName)
    {
        pilotname = newName;

        txtNama.text = pilotname;
    }

    public void OnMyTitle(string newTitle)
    {
        title = newTitle;
        txtTitle.text = string.Empty + title;
    }

    /// <summary>
    /// A host forces readyToBegin and shows green "host"; other players show blue "ready" or red
    /// "not ready" by readyToBegin.
    /// </summary>
    public void OnMyHost(bool newHost)
    {
        isHost = newHost;
        if (isHost)
        {
            txtStatus.text = "host";
            readyToBegin = true;
            imgStatus.color = new Color(0.41568628f, 0.6862745f, 0.26666668f);
        }
        else if(readyToBegin)
        {
            txtStatus.text = "ready";
            imgStatus.color = new Color(0.10980392f, 0.6627451f, 0.8745098f);
        }
        else
        {
            txtStatus.text = "not ready";
            imgStatus.color = new Color(0.7176471f, 0.12941177f, 0.12941177f);
        }
    }

    /// <summary>
    /// Same rules as OnMyHost, but a non-host reads isReady instead of readyToBegin.
    /// </summary>
    public void OnMyReady(bool newReady)
    {
        isReady = newReady;
        if (isHost)
        {
            txtStatus.text = "host";
            readyToBegin = true;
            imgStatus.color = new Color(0.41568628f, 0.6862745f, 0.26666668f);
        }
        else if(isReady)
        {
            txtStatus.text = "ready";
            imgStatus.color = new Color(0.10980392f, 0.6627451f, 0.8745098f);
        }
        else
        {
            txtStatus.text = "not ready";
            imgStatus.color = new Color(0.7176471f, 0.12941177f, 0.12941177f);
        }
    }

    public void OnMyRoboCode(string newRobocode)
    {
        roboCode = newRobocode;

        string[] data = roboCode.Split(';');

        Debug.Log(roboCode);
        imgRobo.sprite = roboList.robos[int.Parse(data[0])].skins[int.Parse(data[1])];
    }

    public void OnMyRoboStat(string newRoboStat)
    {
        roboStat = newRoboStat;
    }

    public override void OnClientReady(bool readyState)
    {
        base.OnClientReady(readyState);
        OnMyReady(readyState);
    }

    /// <summary>
    /// Runs on the server; setting the sync var there sends it to clients. The direct hook call
    /// updates the server's own seat.
    /// </summary>
    [Command]
    void CmdUpdateRoboCode(string data)
    {
        roboCode = data;
        OnMyRoboCode(roboCode);
    }

    [Command]
    void CmdUpdatePlayer(string newName, string newTitle, string newRoboStat)
    {
        pilotname = newName;
        title = newTitle;
        roboStat = newRoboStat;
    }
}
