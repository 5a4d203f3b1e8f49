/*
 * Checks the board rules of a single duel from Player1's side: dealing, playing creatures and
 * spells by dragging, passing turns, mana growth, drawing, focus on hover and click, and the end
 * of the game. Each test starts from a freshly dealt duel, acts through Play, Pointer and Call as
 * a player would, then reads network variables and label text. A turn passes either through the
 * button, followed by waiting out the AI, or at once with PassTurn.
 */
using System.Linq;
using Assets.Core;
using StandIn;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class BoardTests : GameTest
{
    public BoardTests() => StartSingleDuel();

    [Fact]
    public void SetUpDealsTheHandsFaceDownForTheEnemyWithManaAndLife()
    {
        Assert.Equal(new[] { "Soldado", "Sabiduria", "Lobo", "Fuego", "Espada", "Caballero" }, Cards(P1.HandPanel).Select(c => c.card.name));
        Assert.Equal(5, P2.HandPanel.transform.childCount);
        Assert.All(P2.HandPanel.GetComponentsInChildren<CardManager>(true), c => Assert.False(c.frontSide.activeSelf));
        Assert.All(Cards(P1.HandPanel), c => Assert.True(c.frontSide.activeSelf));
        // Current mana over the cap: the first turn grants 1 of at most 10.
        Assert.Equal("1/10", Text("P1Mana/Current"));
        Assert.Equal("Listo", Text("TurnButton/Label"));
        Assert.Equal(new[] { "20", "20" }, new[] { Text("P1Life"), Text("P2Life") });
    }

    [Fact]
    public void ACreatureIsPlayedFromTheHandWhenItCanBePaidAndOnlyOnItsOwnSide()
    {
        Play(Card(P1.HandPanel, "Lobo"), P1.BattlePanel);
        // Lobo costs more than the 1 mana available, and this Soldado is aimed at the enemy's row,
        // so both stay in the hand of six.
        Play(Card(P1.HandPanel, "Soldado"), P2.BattlePanel);
        Assert.Equal(6, P1.HandPanel.transform.childCount);
        Assert.Empty(Cards(P2.BattlePanel));

        var soldado = Card(P1.HandPanel, "Soldado");
        Play(soldado, P1.BattlePanel);
        Assert.Equal(new[] { soldado }, Cards(P1.BattlePanel));
        Assert.Equal(CardZone.Battle, soldado.zone.Value);
        Assert.Equal("0/10", Text("P1Mana/Current"));
        // A fresh creature is asleep: it cannot attack and carries an EffectSleep child until its
        // owner's next turn.
        Assert.False(soldado.canAttack.Value);
        Assert.NotNull(soldado.GetComponentInChildren<EffectSleep>());
        Assert.Contains("[Sound] CardSet", Host.Logs);
    }

    [Fact]
    public void ADraggedHandCardOpensAGapOfItsWidthBeforeTheFirstCardRightOfIt()
    {
        P1.Mana.Value = 10;
        Wait(0.1f);
        var hand = P1.HandPanel.transform;
        // The cards sit at x 0, 100, and so on up to 500. The pointer goes to 150, so the first
        // card right of it is the one at 200, index 2, and a gap of the dragged card's width, 120,
        // opens there.
        for (int i = 0; i < hand.childCount; i++) hand.GetChild(i).localPosition = new Vector3(100 * i, 0);
        var card = hand.GetChild(5).GetComponent<Draggable>();
        card.GetComponent<LayoutElement>().preferredWidth = 120;
        card.OnBeginDrag(new PointerEventData());
        card.OnDrag(new PointerEventData { position = hand.position + new Vector3(150, 0) });
        var gap = hand.GetChild(2);
        Assert.Null(gap.GetComponent<CardManager>());
        Assert.Equal(120, gap.GetComponent<LayoutElement>().preferredWidth);
        card.OnEndDrag(new PointerEventData());
        Assert.Equal(2, card.transform.GetSiblingIndex());
    }

    [Fact]
    public void AnUntargetedSpellSpendsItsManaDrawsTwoAndGoesToTheGraveyard()
    {
        var spell = Card(P1.HandPanel, "Sabiduria");
        Play(spell, P1.BattlePanel);
        Wait(1.5f);
        Assert.Equal("0/10", Text("P1Mana/Current"));
        // Five cards left after casting plus two drawn make seven, and the drawn ones are appended
        // at the end.
        Assert.Equal(7, Cards(P1.HandPanel).Length);
        Assert.Equal(new[] { "Soldado", "Contraataque" }, Cards(P1.HandPanel).Skip(5).Select(c => c.card.name));
        Assert.Equal(P1.GraveyardPanel.transform, spell.transform.parent);
        Assert.Equal(CardZone.Graveyard, spell.zone.Value);
    }

    [Fact]
    public void TurnsPassWithManaACardAndAwakeCreatures()
    {
        var soldado = Card(P1.HandPanel, "Soldado");
        Play(soldado, P1.BattlePanel);
        Pointer.Click(Find("TurnButton"));
        Wait(0.5f);
        Assert.Equal(PlayerNet.Player2, TurnManager.Instance.PlayerTurn.Value);
        Assert.Equal("Esperando", Text("TurnButton/Label"));
        // Player2 drew one card at the start of its turn: its five plus one, whether still in hand
        // or already played by the AI.
        Assert.Equal(6, P2.HandPanel.transform.childCount + P2.BattlePanel.transform.childCount);

        // Player1 asks to pass while the turn is not its own, so the turn stays with Player2.
        Call("Turn", "onNextTurn");
        Wait(0.5f);
        Assert.Equal(PlayerNet.Player2, TurnManager.Instance.PlayerTurn.Value);

        Assert.True(Host.RunUntil(() => TurnManager.Instance.MyTurn, 31));
        Wait(0.1f);
        Assert.Equal("2/10", Text("P1Mana/Current"));
        Assert.Equal(6, Cards(P1.HandPanel).Length);
        Assert.True(soldado.canAttack.Value);
        Assert.Null(soldado.GetComponentInChildren<EffectSleep>());

        var lobo = Card(P1.HandPanel, "Lobo");
        Play(lobo, P1.BattlePanel);
        Assert.True(lobo.canAttack.Value);
    }

    /// <summary>Passes the turn from whichever side has it, as that side's button does.</summary>
    static void PassTurn()
    {
        // onNextTurn passes only the local side's turn, as the refused pass above shows, so the
        // local side is set to whoever holds the turn and then put back to Player1.
        GameNetworkManager.Instance.playerNet = TurnManager.Instance.PlayerTurn.Value;
        TurnManager.Instance.onNextTurn();
        GameNetworkManager.Instance.playerNet = PlayerNet.Player1;
        Host.Frame();
    }

    [Fact]
    public void ManaGrowsWithTheTurnsUpToTheCrystals()
    {
        for (int turn = 2; turn <= 11; turn++)
        {
            PassTurn();
            PassTurn();
            // Two passes make one round, so Player1 starts turn n with min(n, 10) mana; turn 11
            // gives 10.
            Assert.Equal(Mathf.Min(turn, 10), P1.Mana.Value);
        }
        Assert.Equal("10/10", Text("P1Mana/Current"));
    }

    [Fact]
    public void AnEmptyDeckDrawsNothing()
    {
        P1.deck.Cards.Clear();
        PassTurn();
        PassTurn();
        Wait(0.5f);
        // Nothing is drawn: the hand stays at six, while mana still grows to 2 and no exception is
        // raised.
        Assert.Equal(6, P1.HandPanel.transform.childCount);
        Assert.Equal(2, P1.Mana.Value);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void HoverShowsAHandCardEnlargedAndClickABattleCard()
    {
        Pointer.Enter(Find("P1Hand/0"));
        Wait(0.1f);
        Assert.Equal("Soldado", Find("FocusInfo").GetComponentInChildren<CardFocusManager>().nameText.text);
        Pointer.Exit(Find("P1Hand/0"));
        Wait(0.1f);
        Assert.Null(Find("FocusInfo").GetComponentInChildren<CardFocusManager>());

        Play(Card(P1.HandPanel, "Soldado"), P1.BattlePanel);
        Pointer.Click(Find("P1Battle/0"));
        Wait(0.1f);
        Assert.Equal("Soldado", Find("FocusInfo").GetComponentInChildren<CardFocusManager>().nameText.text);
    }

    [Fact]
    public void TheGameStopsWhenALifeReachesZeroAndNamesTheWinner()
    {
        P2.Life.Value = 2;
        var soldado = Card(P1.HandPanel, "Soldado");
        Play(soldado, P1.BattlePanel);
        soldado.StartCoroutine(soldado.onPlayerDamage(P2.BattlePanel.GetComponent<NetworkObject>().NetworkObjectId, 3));
        Wait(2);
        // Soldado deals 3 to a life of 2, and the label reads 0, not -1.
        Assert.Equal("0", Text("P2Life"));
        Assert.False(TurnManager.Instance.isGameStart.Value);
        Assert.Equal("Jugador 1 gana la partida", Text("Message"));

        // After 35 more seconds nothing has moved: the turn stays with Player1 and the AI has
        // played no creature.
        Wait(35);
        Assert.Equal(PlayerNet.Player1, TurnManager.Instance.PlayerTurn.Value);
        Assert.Equal("Esperando", Text("TurnButton/Label"));
        Assert.Empty(Cards(P2.BattlePanel));
    }
}
