/*
 * Exercises duel networking through the MainMenu handlers: hosting through the relay, joining by
 * code, connection approval, disconnects, hosting without the relay, and the mirrored board for
 * Player2. The constructor runs after the GameTest base has reset saved data and reached the main
 * menu, so each test starts at the loaded duel menu. Each test checks the join code, logs,
 * connected client ids, scene changes and the player role.
 */
using System.Text;
using Assets.Core;
using Assets.Scripts.Core.Net;
using StandIn;
using TMPro;
using Unity.Netcode;
using UnityEngine;
using Xunit;

public class NetworkTests : GameTest
{
    public NetworkTests() => Open("onModeDuelScreen", "GameMenuDuel");

    static NetworkManager Net => NetworkManager.Singleton;

    /// <summary>
    /// Hosting is only started here; the switch to GameMain takes further frames, so callers wait
    /// for it with RunUntil.
    /// </summary>
    static void Host_() => Call("MainMenu", "onHost");

    [Fact]
    public void HostMakesAJoinCodeStartsAsPlayer1AndTheBoardWaitsForTheSecondPlayer()
    {
        Host_();
        var code = RelayManager.Instance.joinCode;
        // The join code is six capital letters or digits and also appears in the JoinCode field.
        Assert.Matches("^[A-Z0-9]{6}$", code);
        Assert.Equal(code, Text("JoinCode"));
        Assert.False(Find("DialogLoading/Content").activeSelf);
        Assert.Contains("[Host started]", Host.Logs);
        // Only the host's own client, id 0, is connected, so after the board loads the game is not
        // started, Player1's hand is empty and the turn label reads Esperando.
        Assert.Equal(new ulong[] { 0 }, Net.ConnectedClientsIds);
        Assert.True(Host.RunUntil(() => Host.ActiveScene == "GameMain", 5));
        Wait(3);
        Assert.Equal(PlayerNet.Player1, GameNetworkManager.Instance.playerNet);
        Assert.False(TurnManager.Instance.isGameStart.Value);
        Assert.Equal(0, P1.HandPanel.transform.childCount);
        Assert.Equal("Esperando", Text("TurnButton/Label"));
    }

    [Fact]
    public void AClientWithOtherConnectionDataIsNotApproved()
    {
        // The connection data is set before hosting; with this value the host's own client is not
        // approved, no id is listed and the scene stays at the duel menu.
        Net.NetworkConfig.ConnectionData = Encoding.ASCII.GetBytes("OTRO");
        Host_();
        Wait(1);
        Assert.Empty(Net.ConnectedClientsIds);
        Assert.Equal("GameMenuDuel", Host.ActiveScene);
    }

    [Fact]
    public void JoinNeedsACodeThatThisRelayMade()
    {
        Call("MainMenu", "onClient");
        // An empty code field gives this message; an unknown code then gives the relay's error and
        // networking stays stopped.
        Assert.Equal("Debes introducir un codigo", Text("Message"));

        Find("JoinCode").GetComponent<TMP_InputField>().text = "ZZZZZZ";
        Call("MainMenu", "onClient");
        Assert.Equal("Join code not found", Text("Message"));
        Assert.False(Net.IsListening);

        // A real code comes from hosting, and the test then reopens the duel menu and joins with
        // it.
        Host_();
        var code = RelayManager.Instance.joinCode;
        Assert.True(Host.RunUntil(() => Host.ActiveScene == "GameMain", 5));
        Open("onModeDuelScreen", "GameMenuDuel");
        Find("JoinCode").GetComponent<TMP_InputField>().text = code;
        Call("MainMenu", "onClient");
        Assert.Contains("[Client started]", Host.Logs);
        // The client start is logged and the role becomes Player2, yet a tenth of a second later
        // networking has stopped and the duel menu is still shown.
        Assert.Equal(PlayerNet.Player2, GameNetworkManager.Instance.playerNet);
        Wait(0.1f);
        Assert.False(Net.IsListening);
        Assert.Equal("GameMenuDuel", Host.ActiveScene);
    }

    [Fact]
    public void ADisconnectOnTheDuelBoardReturnsToTheMainMenu()
    {
        Host_();
        Assert.True(Host.RunUntil(() => Host.ActiveScene == "GameMain", 5));
        // After the host shuts down, a client started with no host running must be sent back to
        // MainMenu within a second.
        Net.Shutdown();
        Net.StartClient();
        Assert.True(Host.RunUntil(() => Host.ActiveScene == "MainMenu", 1));
    }

    [Fact]
    public void WithTheRelayOffHostAndClientStartWithoutACode()
    {
        // With the relay off, both handlers start at once: the client start is logged, and hosting
        // leaves joinCode null.
        RelayManager.Instance.IsRelayEnabled = false;
        Call("MainMenu", "onClient");
        Assert.Contains("[Client started]", Host.Logs);
        Host_();
        Assert.Null(RelayManager.Instance.joinCode);
        Assert.Contains("[Host started]", Host.Logs);
        Assert.True(Host.RunUntil(() => Host.ActiveScene == "GameMain", 5));
    }

    [Fact]
    public void Player2sBoardIsMirrored()
    {
        Host_();
        // The role is switched before GameMain loads, so the board is laid out for Player2: P1
        // sits at y 300, P2 at y -300, and P1Battle is rotated.
        GameNetworkManager.Instance.playerNet = PlayerNet.Player2;
        Assert.True(Host.RunUntil(() => Host.ActiveScene == "GameMain", 5));
        Wait(0.1f);
        Assert.Equal(300, Find("P1").transform.localPosition.y);
        Assert.Equal(-300, Find("P2").transform.localPosition.y);
        Assert.Equal(new Quaternion(0, 0, 150, 0), Find("P1Battle").transform.localRotation);
    }
}
