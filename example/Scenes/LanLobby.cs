// The LAN lobby scene "lanLobby": LANServerManager (discovery over the LAN multicast group, the lobby
// and its ready button), the server list (ServerListControl, the list container and its template),
// the lobby's player list (LANPlayerList) and LANBrodcast; the lobby and game player prefabs.
// The manager keeps its object across scene loads, so all of the lobby's UI is under it.
// It opens the LAN sockets: load it only inside a network namespace (README.md).
using UnityEngine;
using UnityEngine.UI;
using static Scenes;

namespace Example.Scenes
{
    /// <summary>
    /// Registers a builder for the lanLobby scene that assembles the server list, the lobby panel
    /// and a LANServerManager wired to both, plus a LANBrodcast object. The lobby and game player
    /// prefabs are made by MakePrefabs on the first Build that finds lobbyPlayerPrefab null. They
    /// are kept in static fields so later builds reuse them. Both prefabs share one RoboList made
    /// by LanBattleScene.
    /// </summary>
    public static class LanLobbyScene
    {
        /// <summary>
        /// Static so the prefabs outlive a single Build; MakePrefabs sets both fields together, so
        /// checking only this one tells whether both exist.
        /// </summary>
        static LobbyPlayerControl lobbyPlayerPrefab;
        static GameObject gamePlayerPrefab;

        public static void Register()
        {
            EngineHost.RegisterScene("lanLobby", Build);
        }

        static void Build()
        {
            // A second Build skips remaking the prefabs and their RoboList and hands the manager
            // the same ones.
            if (lobbyPlayerPrefab == null)
            {
                MakePrefabs();
            }
            GameObject root = Make("LANServerManager");
            GameObject pnlMain = Make("pnlMain", Make("Canvas", root));

            GameObject pnlServerList = Make("pnlServerList", pnlMain);
            ServerListControl serverList = pnlServerList.AddComponent<ServerListControl>();
            GameObject txtNoServer = Label("txtNoServer", pnlServerList, "No server found").gameObject;
            GameObject listContainer = Make("listContainer", pnlServerList);
            listContainer.AddComponent<RectTransform>();
            // RefreshList reads a row as: 0/0/0 name, 0/1 mode, 1/1 status, 2 the join button.
            GameObject template = Make("template", listContainer);
            template.AddComponent<RectTransform>();
            GameObject info = Make("info", template);
            Label("txtName", Make("nameBox", info));
            Label("txtMode", info);
            GameObject statusBox = Make("statusBox", template);
            Label("lblPlayers", statusBox, "players");
            Label("txtPlayers", statusBox);
            Add<Button>("btnJoin", template);
            // Deactivated so the template row itself is never shown as a server entry.
            template.SetActive(false);

            GameObject pnlLobby = Make("pnlLobby", pnlMain);
            LANPlayerList playerList = pnlLobby.AddComponent<LANPlayerList>();
            playerList.playerListContentTransform = Add<RectTransform>("playerListContent", pnlLobby);
            GameObject btnReady = Add<Button>("btnReady", pnlLobby).gameObject;
            Label("lblReady", btnReady, "ready");
            // The lobby panel starts hidden, so the server list with its "No server found" text is
            // what shows first.
            pnlLobby.SetActive(false);

            LANServerManager manager = root.AddComponent<LANServerManager>();
            manager.pnlMain = pnlMain;
            manager.pnlServerList = pnlServerList;
            manager.pnlLobby = pnlLobby;
            manager.txtNoServer = txtNoServer;
            manager.listContainer = listContainer;
            manager.template = template;
            manager.btnReady = btnReady;
            // lobbyScene names this same scene, and playScene names the battle scene that
            // LanBattleScene registers.
            manager.lobbyScene = "lanLobby";
            manager.playScene = "lanBattle";
            manager.lobbyPlayerPrefab = lobbyPlayerPrefab;
            manager.gamePlayerPrefab = gamePlayerPrefab;
            // Caps the lobby at four players.
            manager.maxPlayers = 4;
            serverList.lobbyManager = manager;
            serverList.txtNoServer = txtNoServer;

            Add<LANBrodcast>("LANBrodcast");
        }

        static void MakePrefabs()
        {
            // One RoboList serves both prefabs, so lobby players and game players index the same
            // two robots, codes 0 and 1.
            RoboList roboList = LanBattleScene.MakeRoboList();

            GameObject lobbyPlayer = Make("LobbyPlayer");
            lobbyPlayer.AddComponent<RectTransform>();
            AchievementList achievements = lobbyPlayer.AddComponent<AchievementList>();
            // A single mob achievement with two tiers, goals 10 and then 50.
            achievements.list = new System.Collections.Generic.List<Achievement>
            {
                new Achievement
                {
                    type = Achievement.AchievType.mob,
                    details = new System.Collections.Generic.List<Achievement.Detail>
                    {
                        new Achievement.Detail { title = "ACH_KILL_1", goal = 10 },
                        new Achievement.Detail { title = "ACH_KILL_2", goal = 50 }
                    }
                }
            };
            lobbyPlayerPrefab = lobbyPlayer.AddComponent<LobbyPlayerControl>();
            lobbyPlayerPrefab.roboList = roboList;
            lobbyPlayerPrefab.achivMgr = achievements;
            lobbyPlayerPrefab.txtNama = Label("txtNama", lobbyPlayer);
            lobbyPlayerPrefab.txtTitle = Label("txtTitle", lobbyPlayer);
            lobbyPlayerPrefab.imgRobo = Add<Image>("imgRobo", lobbyPlayer);
            lobbyPlayerPrefab.imgStatus = Add<Image>("imgStatus", lobbyPlayer);
            // The status label is a child of the status image, not of the player root.
            lobbyPlayerPrefab.txtStatus = Label("txtStatus", lobbyPlayerPrefab.imgStatus.gameObject);
            EngineHost.MakePrefab(lobbyPlayer);

            // The game player prefab carries only LANGamePlayerControl and the shared RoboList.
            gamePlayerPrefab = Make("LANPlayer");
            gamePlayerPrefab.AddComponent<LANGamePlayerControl>().roboList = roboList;
            EngineHost.MakePrefab(gamePlayerPrefab);
        }
    }
}
