using Unity.Netcode;
using UnityEngine.SceneManagement;

namespace Assets.Net
{
    public static class GameServerManager
    {
        /// <summary>
        /// The server takes the duel menu to the duel board; anywhere else nothing happens (the
        /// single duel's own host also raises "connected").
        /// </summary>
        public static void SceneToLobby()
        {
            if (!NetworkManager.Singleton.IsServer) return;

            if (SceneManager.GetActiveScene().name == "GameMenuDuel")
                NetworkManager.Singleton.SceneManager.LoadScene("GameMain", LoadSceneMode.Single);
        }
    }
}
