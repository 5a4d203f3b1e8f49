/*
 * Covers boot and the main menu: loading the card database, switching to MainMenu, navigating to
 * the duel menu and back, quitting, the settings panel and its file, and the animated menu cards.
 * Tests drive scenes through Call and Open and read state through Find, Host and the singletons.
 */
using System.IO;
using System.Linq;
using Assets.Core;
using Assets.Scripts.Core;
using StandIn;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void BootLoadsTheCardsAndOpensTheMainMenu()
    {
        Scenes.Start();
        Wait(3);
        Assert.Equal("MainMenu", Host.ActiveScene);
        Assert.Contains(Host.Logs, l => l.StartsWith("[Progress]"));
        Assert.Equal(10, CardsManager.Cards.Count);
        Assert.Equal(new[] { "Caballero", "Contraataque", "Destierro", "Dragon", "Escudo" }, new[] { 0, 1, 2, 3, 4 }.Select(i => CardsManager.Cards[i].name));
        Assert.All(CardsManager.Cards, kv => Assert.Equal(kv.Key, kv.Value.id));
        Assert.NotNull(Find("MenuCards"));
        Assert.False(Find("Overlay").activeSelf);
    }

    [Fact]
    public void MenuNavigatesToTheDuelMenuAndBackAndExits()
    {
        Open("onModeDuelScreen", "GameMenuDuel");
        Assert.NotNull(Find("JoinCode"));
        Assert.NotNull(Find("Background"));
        Open("onBackMainMenu", "MainMenu");
        Assert.NotNull(Find("Settings"));
        Call("MainMenu", "onExitGame");
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void SettingsPanelSlidesAndSavesOnceAndIsReadAtTheNextStart()
    {
        var file = Path.Combine(DataPath, "settings.json");
        var panel = Find("Settings").transform;
        float home = panel.localPosition.y;
        Call("Settings", "onShow");
        Wait(0.5f);
        // Once shown, the panel sits at half the 1080 screen height minus 400: 540 - 400 = 140.
        Assert.Equal(1080 / 2 - 400, panel.localPosition.y, 1);
        Call("Settings", "onHidde");
        Wait(0.5f);
        Assert.Equal(home, panel.localPosition.y, 1);
        Assert.Contains("\"player_name\":\"player\"", File.ReadAllText(file));

        // The file is rewritten by hand, and the second hide leaves it alone, so the panel saves
        // only once.
        File.WriteAllText(file, "{\"player_name\":\"Ana\"}");
        Call("Settings", "onHidde");
        Assert.Contains("Ana", File.ReadAllText(file));

        // A fresh boot reads the file into the settings and passes the name on to the network
        // manager.
        Scenes.Start();
        Wait(0.1f);
        Assert.Equal("Ana", GameSettings.Instance.settings.player_name);
        Assert.Equal("Ana", GameNetworkManager.Instance.playerName);
    }

    [Fact]
    public void MenuCardsHighlightInTurn()
    {
        var cards = Find("MenuCards").GetComponent<CardsAnimation>();
        var focused = new System.Collections.Generic.List<int>();
        for (int i = 0; i < 4; i++)
        {
            Wait(0.5f);
            focused.Add(cards.cards.FindIndex(c => c.color == cards.cardFocus));
        }
        // Four samples half a second apart find three different cards focused.
        Assert.Equal(3, focused.Distinct().Count());
        Assert.All(cards.cards, c => Assert.InRange(c.color.g, 0f, 1f));
    }
}
