/*
 * Sets up one network coordinator for the whole game. It registers approval, connect and
 * disconnect callbacks on the Netcode manager once, tags its own connection data with a fixed
 * string, and approves incoming connections that carry the same string. A connect stores the
 * client id and moves the session to the lobby. A disconnect returns from the main game scene to
 * the menu and removes that client's player entry.
 */
using Assets.Core;
using Assets.Net;
using Assets.Scripts.Core;
using Assets.Scripts.Models;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Core
{
    public class GameNetworkManager : NetworkBehaviour
    {
        public string playerName = "player";

        public static GameNetworkManager Instance { get; private set; }

        public PlayerNet playerNet;

        public bool isHost { get; set; }

        public bool isClient { get; set; }

        [System.NonSerialized]
        public List<PlayerData> Players = new List<PlayerData>();

        public ulong ClientID;

        public DeckModel P1Deck;
        public DeckModel P2Deck;

        private bool isLoaded { get; set; }

        /// <summary>
        /// The first instance becomes the singleton, and any later instance destroys its own
        /// GameObject.
        /// </summary>
        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
            else
            {
                Destroy(gameObject);
            }
        }

        private void Start()
        {
            if (NetworkManager.Singleton == null) return;

            // The flag guards against registering the callbacks more than once.
            if (!isLoaded)
            {
                isLoaded = true;

                // ApprovalCheck compares against this same string, so both sides must send
                // identical bytes.
                NetworkManager.Singleton.NetworkConfig.ConnectionData = Encoding.ASCII.GetBytes("TCGM");

                NetworkManager.Singleton.ConnectionApprovalCallback += ApprovalCheck;
                NetworkManager.Singleton.OnClientConnectedCallback += onConnect;
                NetworkManager.Singleton.OnClientDisconnectCallback += onDisconnect;

                if(GameSettings.Instance != null && GameSettings.Instance.settings != null)
                {
                    playerName = GameSettings.Instance.settings.player_name;
                }
            }
        }

        #region Network

        private void ApprovalCheck(byte[] connectionData, ulong clientId, NetworkManager.ConnectionApprovedDelegate callback)
        {
            string data = Encoding.ASCII.GetString(connectionData);

            // A matching payload is approved without creating a player object; for any other
            // payload the callback is not invoked here.
            if (data == "TCGM")
            {
                callback(false, null, true, null, null);
            }
        }

        private void Update()
        {
        }

        void onConnect(ulong client_id)
        {
            ClientID = client_id;

            GameServerManager.SceneToLobby();
        }

        void onDisconnect(ulong client_id)
        {
            if (SceneManager.GetActiveScene().name == "GameMain")
            {
                SceneManager.LoadScene("MainMenu");
            }

            // Only the first entry with this client id is removed.
            var removePlayer = Players.Where(x => x.client_id == client_id).FirstOrDefault();

            if(removePlayer!=null)
            {
                Players.Remove(removePlayer);
            }
        }

        #endregion
    }
}
