// Stand-in for Netcode for GameObjects in one process: the host is the server and the only client.
// StartHost asks the approval callback (1.0 pre-release signature) for the local client and raises
// "connected" once approved; StartClient can reach no server from here and reports the disconnect
// on a later frame. Objects placed in a scene spawn when the host starts or when a scene loads while
// it runs; TrySetParent needs both ends spawned; RPCs are plain method calls.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Unity.Netcode
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ServerRpcAttribute : Attribute
    {
        public bool RequireOwnership { get; set; } = true;
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ClientRpcAttribute : Attribute { }

    internal interface INetworkVariable
    {
        object Copy();
    }

    public class NetworkVariable<T> : INetworkVariable
    {
        public NetworkVariable(T value = default) { this.Value = value; }
        /// <summary>
        /// Setting Value only stores it here: nothing is sent to clients, no write permission is
        /// checked and there is no OnValueChanged event, unlike Netcode's NetworkVariable.
        /// </summary>
        public T Value { get; set; }
        object INetworkVariable.Copy() => new NetworkVariable<T>(this.Value);
    }

    public class NetworkConfig
    {
        public byte[] ConnectionData = new byte[0];
    }

    public class NetworkSceneManager
    {
        /// <summary>
        /// Loads the scene locally on whatever peer calls it and returns nothing. Netcode lets only
        /// the server load a scene, brings clients along and returns a status.
        /// </summary>
        public void LoadScene(string sceneName, LoadSceneMode loadSceneMode) => UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName, loadSceneMode);
    }

    public class NetworkManager : MonoBehaviour
    {
        public delegate void ConnectionApprovedDelegate(bool createPlayerObject, uint? playerPrefabHash, bool approved, Vector3? position, Quaternion? rotation);

        private static readonly Dictionary<ulong, NetworkObject> spawned = new Dictionary<ulong, NetworkObject>();
        private static ulong nextObjectId;
        private readonly List<ulong> connected = new List<ulong>();

        public static NetworkManager Singleton { get; private set; }

        public NetworkConfig NetworkConfig = new NetworkConfig();
        public Action<byte[], ulong, ConnectionApprovedDelegate> ConnectionApprovalCallback;
        public event Action<ulong> OnClientConnectedCallback;
        public event Action<ulong> OnClientDisconnectCallback;

        public bool IsServer { get; private set; }
        public bool IsHost { get; private set; }
        public bool IsClient { get; private set; }
        public bool IsListening { get; private set; }
        public ulong LocalClientId { get; private set; }
        public IReadOnlyList<ulong> ConnectedClientsIds => this.connected;
        public NetworkSceneManager SceneManager { get; } = new NetworkSceneManager();

        private void Awake()
        {
            Singleton = this;
            DontDestroyOnLoad(this.gameObject);
        }

        public bool StartHost()
        {
            if (this.IsListening) return false;
            this.IsServer = this.IsHost = this.IsClient = this.IsListening = true;
            this.LocalClientId = 0;
            Debug.Log("[Netcode] Host started");
            this.OnSceneLoaded();
            this.Approve(this.LocalClientId);
            return true;
        }

        /// <summary>A client of another process is approved or refused by the same callback.</summary>
        internal void Approve(ulong clientId)
        {
            if (this.ConnectionApprovalCallback == null) { this.Connect(clientId); return; }
            this.ConnectionApprovalCallback(this.NetworkConfig.ConnectionData, clientId,
                (createPlayerObject, hash, approved, position, rotation) => { if (approved) this.Connect(clientId); });
        }

        private void Connect(ulong clientId)
        {
            if (this.connected.Contains(clientId)) return;
            this.connected.Add(clientId);
            this.OnClientConnectedCallback?.Invoke(clientId);
        }

        public bool StartClient()
        {
            if (this.IsListening) return false;
            this.IsClient = this.IsListening = true;
            this.LocalClientId = 0;
            Host.Later(() =>
            {
                if (!this.IsClient || this.IsServer) return;
                Debug.Log("[Netcode] Client couldn't reach a server");
                this.Shutdown();
                this.OnClientDisconnectCallback?.Invoke(this.LocalClientId);
            });
            return true;
        }

        public void Shutdown()
        {
            this.IsServer = this.IsHost = this.IsClient = this.IsListening = false;
            this.connected.Clear();
            foreach (var obj in spawned.Values) obj.IsSpawned = false;
            spawned.Clear();
        }

        internal void OnSceneLoaded()
        {
            if (!this.IsServer) return;
            foreach (var go in Host.SceneObjects())
                foreach (var obj in go.GetComponents<NetworkObject>())
                    if (!obj.IsSpawned) obj.Spawn();
        }

        internal static void ResetAll()
        {
            Singleton = null;
            spawned.Clear();
            nextObjectId = 0;
        }

        internal static void Register(NetworkObject obj)
        {
            obj.NetworkObjectId = ++nextObjectId;
            spawned[obj.NetworkObjectId] = obj;
        }

        internal static void Unregister(NetworkObject obj)
        {
            if (spawned.TryGetValue(obj.NetworkObjectId, out var o) && o == obj) spawned.Remove(obj.NetworkObjectId);
        }

        internal static NetworkObject Lookup(ulong id) => spawned.TryGetValue(id, out var o) && o != null ? o : null;
    }

    public sealed class NetworkObject : MonoBehaviour
    {
        public ulong NetworkObjectId { get; internal set; }
        public bool IsSpawned { get; internal set; }

        /// <summary>
        /// Registers the object without checking that this peer is a listening server, where
        /// Netcode throws, and ignores destroyWithScene.
        /// </summary>
        public void Spawn(bool destroyWithScene = false)
        {
            if (this.IsSpawned) return;
            NetworkManager.Register(this);
            this.IsSpawned = true;
        }

        public void Despawn(bool destroy = true)
        {
            NetworkManager.Unregister(this);
            this.IsSpawned = false;
            if (destroy) Destroy(this.gameObject);
        }

        public bool TrySetParent(GameObject parent, bool worldPositionStays = true) => this.TrySetParent(parent?.transform, worldPositionStays);

        public bool TrySetParent(Transform parent, bool worldPositionStays = true)
        {
            var parentObject = parent?.GetComponent<NetworkObject>();
            if (!this.IsSpawned || parentObject == null || !parentObject.IsSpawned) return false;
            this.transform.SetParent(parent, worldPositionStays);
            return true;
        }

        private void OnDestroy() => NetworkManager.Unregister(this);
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        private NetworkObject networkObject;

        public bool IsHost => NetworkManager.Singleton != null && NetworkManager.Singleton.IsHost;
        public bool IsServer => NetworkManager.Singleton != null && NetworkManager.Singleton.IsServer;
        public bool IsClient => NetworkManager.Singleton != null && NetworkManager.Singleton.IsClient;

        public NetworkObject NetworkObject => this.networkObject is null ? this.networkObject = this.GetComponentInParent<NetworkObject>() : this.networkObject;

        public ulong NetworkObjectId => this.NetworkObject is null ? 0 : this.NetworkObject.NetworkObjectId;

        public NetworkObject GetNetworkObject(ulong networkId) => NetworkManager.Lookup(networkId);
    }
}

namespace Unity.Collections
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ReadOnlyAttribute : Attribute { }
}
