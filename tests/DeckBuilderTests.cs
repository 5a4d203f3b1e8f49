/*
 * Exercises the deck builder screen opened from the main menu: the card grid, search, focusing a
 * card, importing and exporting decks as JSON text, and going back. Import works the dialog as a
 * user would. It calls onImport, sets the text of ImportText, which raises onValueChanged, clicks
 * the confirm button, then waits briefly for the UI to refresh. Assertions read tile names from
 * CardDeckManager components and label text by path.
 */
using System.Linq;
using Assets.Scripts.Core.Dialogs;
using StandIn;
using TMPro;
using UnityEngine;
using Xunit;

public class DeckBuilderTests : GameTest
{
    /// <summary>
    /// Two entries: two copies of card 9 and three of card 3, a total of 5.
    /// </summary>
    const string TwoCards = "{\"name\":\"Mio\",\"cards\":[{\"id\":9,\"count\":2},{\"id\":3,\"count\":3}]}";

    public DeckBuilderTests() => Open("onDeckBuild", "GameDeckBuild");

    static string[] Names(string panel) => Find(panel).GetComponentsInChildren<CardDeckManager>().Select(c => c.nameText.text).ToArray();

    static void Import(string text)
    {
        Call("DeckBuild", "onImport");
        Find("ImportText").GetComponent<TMP_InputField>().text = text;
        Pointer.Click(Find("ImportConfirm"));
        Wait(0.1f);
    }

    [Fact]
    public void GridHoldsOneTileACardWithItsStatsAndNoBackground()
    {
        Assert.Null(Find("Background"));
        // One tile for each card, in the order of the CardsManager dictionary.
        Assert.Equal(CardsManager.Cards.Values.Select(c => c.name), Names("Grid"));
        Assert.Equal("5", Text("Grid/3/Mana"));
        Assert.Equal("5", Text("Grid/3/Attack/AttackText"));
        Assert.True(Find("Grid/3/Health").activeSelf);
        // Tile 4 is a card with no attack or health, so both badges are hidden, while tile 3,
        // Dragon, shows mana and attack of 5.
        Assert.False(Find("Grid/4/Attack").activeSelf);
        Assert.False(Find("Grid/4/Health").activeSelf);
    }

    [Fact]
    public void SearchKeepsTheNamesContainingTheTextInAnyCase()
    {
        Find("Search").GetComponent<TMP_InputField>().text = "dRa";
        Call("DeckBuild", "onSearch");
        Wait(0.1f);
        // Only Dragon contains "dra" when case is ignored, and an empty search brings back all 10.
        Assert.Equal(new[] { "Dragon" }, Names("Grid"));
        Find("Search").GetComponent<TMP_InputField>().text = "";
        Call("DeckBuild", "onSearch");
        Wait(0.1f);
        Assert.Equal(10, Names("Grid").Length);
    }

    [Fact]
    public void ClickOnAGridTileFocusesItAndADeckEntryDoesNothing()
    {
        Pointer.Click(Find("Grid/3"));
        Wait(0.1f);
        Assert.Equal("Dragon", Find("FocusCard").GetComponentInChildren<CardDeckManager>().nameText.text);
        Assert.Equal(CardsManager.Cards[3].description, Text("FocusDescription"));

        Import(TwoCards);
        // Deck/0 is Soldado, and clicking it leaves the focus on Dragon.
        Pointer.Click(Find("Deck/0"));
        Wait(0.1f);
        Assert.Equal("Dragon", Find("FocusCard").GetComponentInChildren<CardDeckManager>().nameText.text);
    }

    [Fact]
    public void ImportShowsTheEntriesAndTheTotalAndReplacesTheDeck()
    {
        Import(TwoCards);
        Assert.Equal(new[] { "Soldado", "Dragon" }, Names("Deck"));
        Assert.Equal(new[] { "2", "3" }, new[] { Text("Deck/0/Count"), Text("Deck/1/Count") });
        Assert.Equal("5/40", Text("Total"));
        Assert.False(Find("Import").activeSelf);

        Import("{\"name\":\"Otro\",\"cards\":[{\"id\":0,\"count\":1}]}");
        // The second import replaces the deck rather than adding to it.
        Assert.Equal(new[] { "Caballero" }, Names("Deck"));
        Assert.Equal("1/40", Text("Total"));
    }

    [Theory]
    [InlineData("basura")]
    [InlineData("{\"name\":\"Vacio\"}")]
    public void ImportOfTextThatIsNoDeckShowsAMessageAndKeepsTheDeck(string text)
    {
        Import(TwoCards);
        Import(text);
        Assert.Equal("El texto no es un mazo valido", Text("Message"));
        Assert.True(Find("DialogBox/Content").activeSelf);
        Assert.Equal("5/40", Text("Total"));
        // The deck still holds the five copies from TwoCards.
        Assert.Equal(5, Find("DeckBuild").GetComponent<Assets.Core.DeckManager>().Cards.Count);
    }

    [Fact]
    public void ExportShowsTheDeckJsonWhichImportsBack()
    {
        Import("{\"name\":\"Mio\",\"cards\":[{\"id\":9,\"count\":2},{\"id\":3,\"count\":1},{\"id\":9,\"count\":1}]}");
        Call("DeckBuild", "onExport");
        var json = Text("ExportText");
        // The two entries for card 9 merge into one with a count of 3, kept where the card first
        // appeared.
        Assert.Equal("{\"name\":\"Mio\",\"cards\":[{\"id\":9,\"count\":3},{\"id\":3,\"count\":1}]}", json);
        Pointer.Click(Find("ExportClose"));
        Assert.False(Find("Export").GetComponent<DialogDeckExport>().isOpen);
        Import(json);
        Assert.Equal(new[] { "Soldado", "Dragon" }, Names("Deck"));
        Assert.Equal("4/40", Text("Total"));
    }

    [Fact]
    public void BackReturnsToTheMainMenuWithItsBackground()
    {
        Pointer.Click(Find("Back"));
        Assert.True(Host.RunUntil(() => Host.ActiveScene == "MainMenu", 5));
        Wait(0.1f);
        // The deck builder scene has no Background, while the main menu does.
        Assert.NotNull(Find("Background"));
    }
}
