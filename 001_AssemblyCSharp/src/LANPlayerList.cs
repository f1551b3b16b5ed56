using UnityEngine;

/// <summary>
/// The lobby's list of players: each LobbyPlayerControl puts itself under
/// playerListContentTransform when it enters the lobby.
/// </summary>
public class LANPlayerList : MonoBehaviour
{
    public static LANPlayerList _instance;
    public Transform playerListContentTransform;

    void Awake()
    {
        _instance = this;
    }

    public void AddPlayer(LobbyPlayerControl player)
    {
        player.transform.SetParent(playerListContentTransform, false);
    }
}
