/*
 * Drives the AI opponent through its own turns in a single duel and checks what it plays, what it
 * targets and what it attacks, while Player1 only passes. The constructor deals a fresh duel, and
 * AITurn passes Player1's turn and fixes the AI's mana, so each case sets exactly what the AI can
 * afford. Host.RunUntil waits, up to a limit in seconds, for the turn to come back to Player1.
 */
using System.Linq;
using Assets.Core;
using StandIn;
using Xunit;

public class AITests : GameTest
{
    public AITests() => StartSingleDuel();

    /// <summary>Passes Player1's turn and gives the AI this much mana for its own.</summary>
    static void AITurn(int mana)
    {
        Call("Turn", "onNextTurn");
        Wait(0.1f);
        // Set after the wait, once the turn has changed, so the AI spends this value and not the
        // mana the new turn grants.
        P2.Mana.Value = mana;
    }

    [Fact]
    public void TheAIWaitsOnPlayer1sTurnThenPlaysTheCardsItCanPayMostExpensiveFirst()
    {
        Wait(20);
        Assert.Empty(Cards(P2.BattlePanel));
        Assert.Equal(5, Cards(P2.HandPanel).Length);

        AITurn(3);
        Wait(10);
        // With 3 mana, Lobo at 2 and then Soldado at 1 use it all, which leaves 0.
        Assert.Equal(new[] { "Lobo", "Soldado" }, Cards(P2.BattlePanel).Select(c => c.card.name));
        Assert.Equal(0, P2.Mana.Value);
    }

    [Fact]
    public void ItsTargetedSpellHitsPlayer1sFirstLiveCreature()
    {
        Play(Card(P1.HandPanel, "Soldado"), P1.BattlePanel);
        var soldado = Cards(P1.BattlePanel).Single();
        AITurn(5);
        Wait(10);
        // A destroyed object compares equal to null, so this shows that Fuego killed the Soldado.
        Assert.True(soldado == null);
        Assert.Contains(Cards(P2.GraveyardPanel), c => c.card.name == "Fuego");
    }

    [Fact]
    public void ItsCreaturesAttackPlayer1sCreatureButALoneWeakOneHoldsBack()
    {
        Play(Card(P1.HandPanel, "Soldado"), P1.BattlePanel);
        var soldado = Cards(P1.BattlePanel).Single();
        AITurn(1);
        Assert.True(Host.RunUntil(() => TurnManager.Instance.MyTurn, 35));
        AITurn(0);
        Wait(10);
        Assert.Equal(2, soldado.health.Value);
        // No hit landed: the AI's lone creature held back, so both values stay as they were.
        Assert.Equal(20, P1.Life.Value);

        Assert.True(Host.RunUntil(() => TurnManager.Instance.MyTurn, 35));
        AITurn(2);
        Wait(10);
        Assert.True(soldado == null);
        Assert.Contains("[onAttack] " + soldado.NetworkObjectId, Host.Logs);
    }

    [Fact]
    public void ItsCreatureHitsPlayer1WhenPlayer1HasNoLiveCreature()
    {
        AITurn(1);
        Assert.True(Host.RunUntil(() => TurnManager.Instance.MyTurn, 35));
        AITurn(0);
        Wait(10);
        Assert.Equal(19, P1.Life.Value);
        Assert.Equal("19", Text("P1Life"));
    }

    [Fact]
    public void ItsTurnEndsWithTheTurnTimeAndAWholeGameRunsToItsEnd()
    {
        for (int i = 0; i < 1500 && TurnManager.Instance.isGameStart.Value; i++)
        {
            if (TurnManager.Instance.MyTurn) Call("Turn", "onNextTurn");
            Wait(1);
        }
        Assert.True(P1.isDead.Value);
        Assert.Equal("Jugador 2 gana la partida", Text("Message"));
    }
}
