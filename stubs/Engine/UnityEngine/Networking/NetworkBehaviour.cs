// Stand-in for UNet's (UnityEngine.Networking) behaviours, connections and attributes: an
// in-process stand-in that carries nothing between machines; Commands and ClientRpcs are plain calls.
using System;
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SyncVarAttribute : Attribute
    {
        public string hook;
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class CommandAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ClientRpcAttribute : Attribute
    {
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        public bool isLocalPlayer { get; internal set; }
    }

    public class NetworkIdentity
    {
        public bool isLocalPlayer { get; internal set; }
    }

    public class PlayerController
    {
        public GameObject gameObject;
        public NetworkIdentity unetView;
    }

    public class NetworkConnection
    {
        public List<PlayerController> playerControllers = new List<PlayerController>();
    }

    // Objects already live in this one process, so there is nothing to spawn or register elsewhere.
    public static class NetworkServer
    {
        public static void Spawn(GameObject obj)
        {
        }
    }

    public static class ClientScene
    {
        public static void RegisterPrefab(GameObject prefab)
        {
        }
    }
}

namespace UnityEngine.Networking.Match
{
    public class MatchDesc
    {
    }

    public class ListMatchResponse
    {
        public List<MatchDesc> matches = new List<MatchDesc>();
    }
}

namespace UnityEngine.Networking.NetworkSystem
{
    public class EmptyMessage
    {
    }
}
