// Stand-in for UNet's NetworkManager, NetworkLobbyManager and NetworkLobbyPlayer, in process:
// StartHost makes this game the server and a client; StartClient joins a host of this process at
// networkAddress, else enters as if connected; either enters the lobby with this game's own player.
// The manager's object is kept across scene loads.
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine.Networking
{
    public class NetworkManager : MonoBehaviour
    {
        public string networkAddress = "localhost";

        public virtual int numPlayers
        {
            // This base class of the stub always reports 0 players, whereas Unity's NetworkManager
            // counts the players of its connections.
            get { return 0; }
        }

        /// <summary>
        /// StartHost and StartClient do nothing in this base class of the stub, whereas Unity's
        /// NetworkManager starts a server or connects a client.
        /// </summary>
        public virtual void StartHost()
        {
        }

        public virtual void StartClient()
        {
        }

        public virtual void StopHost()
        {
        }

        public virtual void StopClient()
        {
        }

        public virtual void ServerChangeScene(string newSceneName)
        {
            Application.LoadLevel(newSceneName);
        }
    }

    public class NetworkLobbyManager : NetworkManager
    {
        public string lobbyScene;
        public string playScene;
        public NetworkLobbyPlayer lobbyPlayerPrefab;
        public GameObject gamePlayerPrefab;
        public int maxPlayers = 4;

        static NetworkLobbyManager hosting;
        NetworkLobbyManager server;
        List<NetworkLobbyPlayer> lobbyPlayers = new List<NetworkLobbyPlayer>();

        public override int numPlayers
        {
            get { return lobbyPlayers.Count; }
        }

        public override void StartHost()
        {
            hosting = this;
            EnterLobby(this);
        }

        // The lobby of the host of this process at networkAddress, else a lobby of this game alone.
        public override void StartClient()
        {
            bool here = hosting != null && hosting != this && (networkAddress == "localhost" || networkAddress == Network.player.ipAddress);
            EnterLobby(here ? hosting : this);
        }

        public override void StopHost()
        {
            if (hosting == this)
            {
                hosting = null;
            }
            LeaveLobby();
        }

        public override void StopClient()
        {
            LeaveLobby();
        }

        // playScene gets a gamePlayerPrefab copy for each lobby player once it has loaded.
        public override void ServerChangeScene(string newSceneName)
        {
            StartCoroutine(ChangeScene(newSceneName));
        }

        public virtual void OnLobbyClientDisconnect(NetworkConnection conn)
        {
        }

        public virtual void OnLobbyClientExit()
        {
        }

        public virtual void OnLobbyServerPlayersReady()
        {
        }

        public virtual void OnLobbyClientSceneChanged(NetworkConnection conn)
        {
        }

        public virtual bool OnLobbyServerSceneLoadedForPlayer(GameObject lobbyPlayer, GameObject gamePlayer)
        {
            return true;
        }

        void EnterLobby(NetworkLobbyManager lobbyServer)
        {
            DontDestroyOnLoad(gameObject);
            server = lobbyServer;
            lobbyPlayers = server.lobbyPlayers;
            // No maxPlayers check is made before a player joins in this stub, whereas Unity's
            // lobby manager disconnects a connection once numPlayers has reached maxPlayers.
            NetworkLobbyPlayer player = Instantiate(lobbyPlayerPrefab.gameObject).GetComponent<NetworkLobbyPlayer>();
            player.transform.SetParent(transform, false);
            player.gameObject.SetActive(true);
            player.isLocalPlayer = true;
            player.lobby = this;
            lobbyPlayers.Add(player);
            player.OnClientEnterLobby();
        }

        void LeaveLobby()
        {
            OnLobbyClientExit();
            foreach (NetworkLobbyPlayer player in lobbyPlayers.FindAll(p => p.lobby == this))
            {
                Destroy(player.gameObject);
                lobbyPlayers.Remove(player);
            }
            lobbyPlayers = new List<NetworkLobbyPlayer>();
            if (SceneManager.GetActiveScene().name != lobbyScene)
            {
                // The lobby scene brings its own manager.
                Destroy(gameObject);
                Application.LoadLevel(lobbyScene);
            }
        }

        internal void CheckReady()
        {
            foreach (NetworkLobbyPlayer player in lobbyPlayers)
            {
                if (!player.readyToBegin)
                {
                    return;
                }
            }
            server.OnLobbyServerPlayersReady();
        }

        IEnumerator ChangeScene(string sceneName)
        {
            yield return Application.LoadLevelAsync(sceneName);
            if (sceneName != playScene)
            {
                yield break;
            }
            foreach (NetworkLobbyPlayer player in lobbyPlayers)
            {
                GameObject gamePlayer = Instantiate(gamePlayerPrefab);
                gamePlayer.SetActive(true);
                foreach (NetworkBehaviour behaviour in gamePlayer.GetComponentsInChildren<NetworkBehaviour>())
                {
                    behaviour.isLocalPlayer = player.isLocalPlayer;
                }
                // The result is ignored in this stub, so the game player replaces the lobby player
                // even on false, whereas Unity's lobby manager stops there when this returns
                // false.
                OnLobbyServerSceneLoadedForPlayer(player.gameObject, gamePlayer);
                if (player.isLocalPlayer)
                {
                    NetworkConnection conn = new NetworkConnection();
                    PlayerController controller = new PlayerController();
                    controller.gameObject = gamePlayer;
                    controller.unetView = new NetworkIdentity();
                    controller.unetView.isLocalPlayer = true;
                    conn.playerControllers.Add(controller);
                    player.lobby.OnLobbyClientSceneChanged(conn);
                }
            }
        }
    }

    public class NetworkLobbyPlayer : NetworkBehaviour
    {
        public bool readyToBegin;

        internal NetworkLobbyManager lobby;

        public void SendReadyToBeginMessage()
        {
            readyToBegin = true;
            OnClientReady(true);
            if (lobby != null)
            {
                lobby.CheckReady();
            }
        }

        public void SendNotReadyToBeginMessage()
        {
            readyToBegin = false;
            OnClientReady(false);
        }

        public virtual void OnClientEnterLobby()
        {
        }

        public virtual void OnClientReady(bool readyState)
        {
        }
    }
}
