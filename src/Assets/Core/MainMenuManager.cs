/*
 * Handles main menu buttons. Scene buttons load a scene by name through LevelManager, and the exit
 * button quits the application. Host and client follow the same sequence. When relay is enabled,
 * they first set up or join a relay behind a loading dialog and stop with a message if that fails.
 * They then shut down any running NetworkManager session and start a new one. Only when the start
 * succeeds do they record the local player slot: Player1 for host, Player2 for client.
 */
using Assets.Net;
using Assets.Scripts.Core;
using Assets.Scripts.Core.Net;
using Assets.Scripts.Scenes;
using Unity.Netcode;
using UnityEngine;

namespace Assets.Core
{
    public class MainMenuManager : MonoBehaviour
    {
        public void onModeDuelSingleScreen()
        {
            LevelManager.Instance.LoadScene("GameMainSingle");
        }

        public void onModeDuelScreen()
        {
            LevelManager.Instance.LoadScene("GameMenuDuel");
        }

        public void onBackMainMenu()
        {
            LevelManager.Instance.LoadScene("MainMenu");
        }

        public void onDeckBuild()
        {
            LevelManager.Instance.LoadScene("GameDeckBuild");
        }

        public async void onHost()
        {
            if (RelayManager.Instance.IsRelayEnabled)
            {
                Dialogs.Loading(true);

                var response = await RelayManager.Instance.SetupRelay();

                // The loading dialog is hidden before the status check, so a failure message is
                // not left under it.
                Dialogs.Loading(false);

                if(!response.status)
                {
                    Dialogs.Message(response.message);
                    return;
                }
            }

            // Stops any session already running, so StartHost begins from a stopped
            // NetworkManager.
            NetworkManager.Singleton.Shutdown();

            if (NetworkManager.Singleton.StartHost())
            {
                GameNetworkManager.Instance.playerNet = PlayerNet.Player1;

                Debug.Log("[Host started]");
            }
            else
            {
                Debug.LogError("[Host unable to started]");
            }
            
        }

        public async void onClient()
        {
            if (RelayManager.Instance.IsRelayEnabled)
            {
                // Without a join code there is nothing to join, so the dialog asks for one and no
                // network start is attempted.
                if (string.IsNullOrEmpty(RelayManager.Instance.joinCode))
                {
                    Dialogs.Message("Debes introducir un codigo");
                    return;
                }

                Dialogs.Loading(true);

                var data = await RelayManager.Instance.JoinRelay(RelayManager.Instance.joinCode);

                Dialogs.Loading(false);

                if(!data.status)
                {
                    Dialogs.Message(data.message);
                    return;
                }
            }

            NetworkManager.Singleton.Shutdown();

            if (NetworkManager.Singleton.StartClient())
            {
                // Player2 is set only after StartClient returns true; on failure playerNet keeps
                // its previous value.
                GameNetworkManager.Instance.playerNet = PlayerNet.Player2;

                Debug.Log("[Client started]");
            }
            else
            {
                Debug.LogError("[Client unable to started]");
            }
        }

        public void onExitGame()
        {
            Application.Quit();
        }
    }
}
