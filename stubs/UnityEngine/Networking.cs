// Stand-in for Unity's networking and its online matchmaker, which are a game's server and are not
// rebuilt: everything runs in this one process. The host runs the server and the local player; a
// second player joins through the host part (StandIn.Host.JoinRemotePlayer) as a remote player.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Networking
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SyncVarAttribute : Attribute { public string hook; }

    [AttributeUsage(AttributeTargets.Method)]
    public class CommandAttribute : Attribute { }

    public class NetworkIdentity : MonoBehaviour
    {
        [NonSerialized] internal bool server, localPlayer;
        public bool isServer => server;
        public bool isLocalPlayer => localPlayer;
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        NetworkIdentity identity => GetComponent<NetworkIdentity>();
        public bool isServer => identity && identity.isServer;
        public bool isLocalPlayer => identity && identity.isLocalPlayer;
    }

    public class NetworkMatch : MonoBehaviour { }

    public class NetworkManager : MonoBehaviour
    {
        public static NetworkManager singleton { get; internal set; }
        public NetworkMatch matchMaker;
        public GameObject playerPrefab;
        public bool isNetworkActive { get; private set; }
        [NonSerialized] internal readonly List<GameObject> players = new List<GameObject>();

        void Awake()
        {
            singleton = this;
            DontDestroyOnLoad(gameObject);
        }

        public void StartMatchMaker() => matchMaker = gameObject.AddComponent<NetworkMatch>();

        public void StartHost()
        {
            isNetworkActive = true;
            NetworkServer.active = true;
            AddPlayer(true);
        }

        internal GameObject AddPlayer(bool local)
        {
            GameObject player = Instantiate(playerPrefab);
            var id = player.GetComponent<NetworkIdentity>();
            id.server = true;
            id.localPlayer = local;
            players.Add(player);
            return player;
        }

        public void StopHost()
        {
            foreach (var p in players) Destroy(p);
            players.Clear();
            foreach (var id in FindObjectsOfType<NetworkIdentity>()) if (id.isServer) Destroy(id.gameObject);
            isNetworkActive = false;
            NetworkServer.active = false;
        }

        /// <summary>
        /// Stopping the client here tears down the whole host, players and server objects included;
        /// in Unity, StopClient stops only the client.
        /// </summary>
        public void StopClient() => StopHost();
    }

    public static class NetworkServer
    {
        public static bool active { get; internal set; }

        /// <summary>
        /// Spawning here only marks the object's identity as server-side; Unity's
        /// NetworkServer.Spawn also creates the object on every connected client.
        /// </summary>
        public static void Spawn(GameObject obj)
        {
            var id = obj.GetComponent<NetworkIdentity>();
            if (id) id.server = true;
        }
    }
}
