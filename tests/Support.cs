using System;
using System.IO;
using System.Linq;
using Assets.Core;
using Core;
using StandIn;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the program afresh, as `dotnet run --project example` does, at the main menu.</summary>
public abstract class GameTest
{
    protected static readonly string DataPath = Path.Combine(Path.GetTempPath(), "card-duel-tests");

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataPath);
        if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
        Host.Echo = false;
        Scenes.Start();
        Assert.True(Host.RunUntil(() => Host.ActiveScene == "MainMenu" && Loaded, 10));
    }

    static bool Loaded => !Find("Overlay").activeSelf;

    protected static GameObject Find(string name) => View.Find(name);

    protected static string Text(string name) => View.Text(Find(name));

    protected static void Call(string name, string method) => Program.Call(Find(name), method);

    protected static void Wait(float seconds) => Host.Run(seconds);

    /// <summary>Calls a MainMenuManager handler and waits until the scene it loads is up.</summary>
    protected static void Open(string method, string scene)
    {
        Call("MainMenu", method);
        Assert.True(Host.RunUntil(() => Host.ActiveScene == scene && Loaded, 10));
    }

    protected static PlayerManager P1 => TurnManager.Instance.player;
    protected static PlayerManager P2 => TurnManager.Instance.enemy;

    protected static CardManager[] Cards(GameObject zone) => zone.GetComponentsInChildren<CardManager>();

    protected static CardManager Card(GameObject zone, string name) => Cards(zone).First(c => c.card.name == name);

    /// <summary>The single duel, up to Player1's first turn with its opening hand and draw.</summary>
    protected static void StartSingleDuel()
    {
        Open("onModeDuelSingleScreen", "GameMainSingle");
        Assert.True(Host.RunUntil(() => TurnManager.Instance.MyTurn && P1.HandPanel.transform.childCount == 6, 5));
        Wait(0.5f);
    }

    /// <summary>Player1 passes; the enemy's turn (the AI's, in the single duel) runs out and Player1's second turn begins.</summary>
    protected static void ToSecondTurn()
    {
        Call("Turn", "onNextTurn");
        Assert.True(Host.RunUntil(() => TurnManager.Instance.MyTurn, 35));
        Wait(0.5f);
    }

    protected static void Play(CardManager card, GameObject zone)
    {
        Pointer.Drag(card.gameObject, zone);
        Wait(0.5f);
    }

    /// <summary>Aims a card at a target with the pointer: down on the card, enter the target, release.</summary>
    protected static void Aim(CardManager card, GameObject target)
    {
        Pointer.Down(card.gameObject);
        Host.Frame();
        Pointer.Enter(target);
        Host.Frame();
        Pointer.Up(card.gameObject);
    }
}
