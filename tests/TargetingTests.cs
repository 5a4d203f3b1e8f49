/*
 * Exercises aiming cards at creatures and players in the single duel, and the action chain that
 * GameActionManager runs afterwards. The constructor plays Player1's Soldado on the first turn,
 * passes, and picks up the AI's Soldado on Player1's second turn, so each test begins with one
 * creature on each side. Tests aim through the Pointer helpers, then wait a fixed time or use
 * Resolve until the chain stops running. They check health, mana, graveyards, the ActionPanel
 * entries and the logs.
 */
using System.Linq;
using Assets.Core;
using StandIn;
using UnityEngine;
using Xunit;

public class TargetingTests : GameTest
{
    /// <summary>
    /// Both are set once per test. A destroyed Unity object compares equal to null, so tests check
    /// a card's death with == null.
    /// </summary>
    readonly CardManager mine, theirs;

    /// <summary>Player1's Soldado, played on its first turn, faces the AI's Soldado on Player1's second turn.</summary>
    public TargetingTests()
    {
        StartSingleDuel();
        mine = Card(P1.HandPanel, "Soldado");
        Play(mine, P1.BattlePanel);
        ToSecondTurn();
        // The enemy Soldado can only be looked up after the AI's turn has put it on its battle
        // panel.
        theirs = Card(P2.BattlePanel, "Soldado");
    }

    static GameActionManager Chain => GameActionManager.Instance;

    static void Resolve()
    {
        // Waits up to 8 seconds for the chain to finish, then a tenth more so the scene can
        // settle.
        Assert.True(Host.RunUntil(() => !Chain.inAction, 8));
        Wait(0.1f);
    }

    [Fact]
    public void ACreatureAttackWaitsInTheActionPanelThenBothTakeTheOthersAttack()
    {
        // The attack waits as a single ActionPanel entry with PlayerWait set and MyAction false.
        // After 6 seconds it has resolved: both Soldados are left at 1 health, the panel is empty,
        // MyAction is back and the attacker cannot attack again.
        Aim(mine, theirs.gameObject);
        Wait(0.1f);
        Assert.Equal(1, Find("ActionPanel").transform.childCount);
        Assert.True(Chain.PlayerWait.Value);
        Assert.False(Chain.MyAction);
        Wait(6);
        Assert.Equal(new[] { 1, 1 }, new[] { mine.health.Value, theirs.health.Value });
        Assert.Contains("[Sound] CardDamage", Host.Logs);
        Assert.False(mine.canAttack.Value);
        Assert.False(Chain.inAction);
        Assert.Equal(0, Find("ActionPanel").transform.childCount);
        Assert.True(Chain.MyAction);
    }

    [Fact]
    public void ACreatureAtZeroHealthDiesIntoItsGraveyard()
    {
        var lobo = Card(P1.HandPanel, "Lobo");
        Play(lobo, P1.BattlePanel);
        Aim(lobo, theirs.gameObject);
        Wait(8);
        // Both cards are destroyed. Each graveyard holds a single card: P2's is a Soldado marked
        // isDead, and P1's is a Lobo.
        Assert.True(theirs == null && lobo == null);
        var copy = Cards(P2.GraveyardPanel).Single();
        Assert.Equal("Soldado", copy.card.name);
        Assert.True(copy.isDead.Value);
        Assert.Equal("Lobo", Cards(P1.GraveyardPanel).Single().card.name);
        Assert.Contains("[Sound] CardDestroy", Host.Logs);
    }

    [Fact]
    public void ThePlayerIsHitOnlyWhenItsBattlePanelHoldsNoCreature()
    {
        // While the enemy panel still holds a creature, an attack on it leaves life at 20. After
        // Fuego kills that creature, the same attack takes life from 20 to 19.
        Aim(mine, P2.BattlePanel);
        Wait(2);
        Assert.Equal(20, P2.Life.Value);

        var fuego = Card(P1.HandPanel, "Fuego");
        Aim(fuego, theirs.gameObject);
        Wait(4.5f);
        Assert.Equal(0, theirs.health.Value);
        Assert.True(theirs.isDead.Value);
        Wait(1.5f);
        Assert.True(theirs == null);
        Assert.Equal(0, P1.Mana.Value);
        Assert.Equal(P1.GraveyardPanel.transform, fuego.transform.parent);

        Aim(mine, P2.BattlePanel);
        Wait(2);
        Assert.Equal(19, P2.Life.Value);
        Assert.Equal("19", Text("P2Life"));
    }

    [Fact]
    public void DestierroDestroysItsTarget()
    {
        P1.Mana.Value = 10;
        P1.onCardDraw(4);
        Wait(1);
        var destierro = Card(P1.HandPanel, "Destierro");
        Aim(destierro, theirs.gameObject);
        Wait(7);
        Assert.True(theirs == null);
        // Starting from 10 mana, Destierro leaves 6, so it cost 4.
        Assert.Equal(6, P1.Mana.Value);
        Assert.Equal(P1.GraveyardPanel.transform, destierro.transform.parent);
    }

    [Fact]
    public void EquipsAddTheirBonusWithATokenThatOutlastsTheTurnAndDefenceTakesDamageFirst()
    {
        P1.Mana.Value = 10;
        // Fifteen extra cards provide the two Espadas and two Escudos used below.
        P1.onCardDraw(15);
        Wait(1.6f);
        Aim(Card(P1.HandPanel, "Espada"), mine.gameObject);
        Resolve();
        Assert.Equal(3, mine.Attack);
        Assert.Equal(Color.green, mine.attackText.color);
        Aim(Card(P1.HandPanel, "Escudo"), mine.gameObject);
        Resolve();
        Assert.Equal(4, mine.Health);

        // onReset keeps the bonuses: attack stays 3 and health stays 4.
        mine.onReset();
        Assert.Equal(new[] { 3, 4 }, new[] { mine.Attack, mine.Health });

        theirs.StartCoroutine(theirs.onCardDamage(mine.NetworkObjectId, 2));
        Wait(0.5f);
        // Damage goes to defense first. With a total of 4, 2 damage empties defense and leaves
        // health at 2. After onReset, 3 damage takes health from 2 to 1, which shows defense was
        // restored and soaked up 2 before the rest reached health.
        Assert.Equal(new[] { 0, 2 }, new[] { mine.defense.Value, mine.health.Value });
        mine.onReset();
        theirs.StartCoroutine(theirs.onCardDamage(mine.NetworkObjectId, 3));
        Wait(0.5f);
        Assert.Equal(new[] { 0, 1 }, new[] { mine.defense.Value, mine.health.Value });

        Aim(Card(P1.HandPanel, "Espada"), mine.gameObject);
        Resolve();
        var escudo = Card(P1.HandPanel, "Escudo");
        Aim(escudo, mine.gameObject);
        Resolve();
        // The second Espada adds a third token, while the second Escudo stays in hand and no
        // action is left running.
        Assert.Equal(3, mine.panelToken.GetComponentsInChildren<CardTokenManager>().Length);
        Assert.Equal(P1.HandPanel.transform, escudo.transform.parent);
        Assert.False(Chain.inAction);
    }

    [Fact]
    public void TheOtherPlayersAnswerJoinsTheChainAndRunsFirst()
    {
        // The enemy gets two cards and 1 mana, enough for Contraataque. Switching playerNet lets
        // the test aim as Player2 while the attack is still waiting.
        P2.onCardDraw(2);
        P2.Mana.Value = 1;
        Wait(1);
        Aim(mine, theirs.gameObject);
        Wait(0.1f);

        GameNetworkManager.Instance.playerNet = PlayerNet.Player2;
        Wait(0.1f);
        Aim(Card(P2.HandPanel, "Contraataque"), mine.gameObject);
        Wait(0.1f);
        Assert.Equal(2, Find("ActionPanel").transform.childCount);
        GameNetworkManager.Instance.playerNet = PlayerNet.Player1;
        Assert.False(Chain.MyAction);
        Wait(10);

        var order = Host.Logs.Where(l => l.StartsWith("[onExecute] [id:")).ToArray();
        // The answer, id 2, runs before the attack, id 1, so the chain resolves the last entry
        // first. Contraataque kills Player1's Soldado, leaves the enemy's at 1 health and spends
        // P2's mana.
        Assert.Equal(new[] { "[onExecute] [id: 2] Contraataque ", "[onExecute] [id: 1] Soldado " }, order);
        Assert.True(mine == null);
        Assert.Equal(1, theirs.health.Value);
        Assert.Equal(0, P2.Mana.Value);
    }

    [Fact]
    public void ReleasingOnNothingOrOnTheOwnHandClearsTheArrowAndMarker()
    {
        Pointer.Down(mine.gameObject);
        Assert.Equal(mine.gameObject, TargetManager.Instance.cardOrigen);
        // Releasing with no target clears cardOrigen.
        Pointer.Up(mine.gameObject);
        Assert.Null(TargetManager.Instance.cardOrigen);

        Pointer.Down(mine.gameObject);
        Pointer.Enter(theirs.gameObject);
        Assert.NotNull(theirs.GetComponentInChildren<TargetSpin>());
        Pointer.Exit(theirs.gameObject);
        // Leaving the target and releasing over a card in Player1's own hand removes the spin
        // marker, clears cardOrigen and the arrow's start point, and starts no action.
        Pointer.Enter(Find("P1Hand/0"));
        Pointer.Up(mine.gameObject);
        Wait(0.5f);
        Assert.Null(TargetManager.Instance.cardOrigen);
        Assert.Null(theirs.GetComponentInChildren<TargetSpin>());
        Assert.Null(Find("Arrow").GetComponent<Assets.Scripts.Core.ActionTargetManager>().starPoint);
        Assert.False(Chain.inAction);
    }
}
