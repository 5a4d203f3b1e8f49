/*
 * Runs one networked card through its whole life. The card's definition is looked up by id, and
 * the card is shown face up or face down depending on its owner and zone. It can be dragged and
 * highlighted while it is playable, summoned by dropping it on the battle panel, used to attack
 * cards or a player, damaged, and finally sent to the graveyard. Update polls turn and action
 * state every frame and recomputes playability, dragging and visuals in a fixed order. Shared game
 * state lives in NetworkVariables that only the host writes. Every action goes through a ServerRpc
 * that only relays to a ClientRpc, so every peer plays the same coroutine, while only the host
 * changes the numbers.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.UI;
using Core;
using Assets.Core;
using Assets.Card;
 
[RequireComponent(typeof(Draggable))]
[RequireComponent(typeof(LayoutElement))]
[RequireComponent(typeof(CanvasGroup))]
[RequireComponent(typeof(CardInfoManager))]
[RequireComponent(typeof(CardTarget))]
[RequireComponent(typeof(CardEffectManager))]
[RequireComponent(typeof(HorizontalLayoutGroup))]
 
public class CardManager : NetworkBehaviour
{
    /// <summary>
    /// Starts as none until the host's onCardGenerate sets Hand. It drives the face-up state, the
    /// summon highlight and the per-frame graveyard handling in Update.
    /// </summary>
    public NetworkVariable<CardZone> zone = new NetworkVariable<CardZone>(CardZone.none);
    /// <summary>
    /// If this is still null at Start, it is filled from CardsManager.Cards using cardID. Update
    /// does nothing while it stays null.
    /// </summary>
    public CardInfo card;
    public PlayerManager player;
    public TextMeshProUGUI nameText;
    public Image artworkImage;
    public TextMeshProUGUI manaText;
    public TextMeshProUGUI attackText;
    public TextMeshProUGUI healthText;
 
    public GameObject panelMana;
    public GameObject panelName;
    public GameObject panelAttack;
    public GameObject panelHealth;
    public GameObject panelToken;
    public GameObject panelType;
    public Image FrameTop;
 
    public GameObject SleepEffect;
    public GameObject summonBorder;
 
    public GameObject handZone { get; private set; }
    public GameObject battleZone { get; private set; }
    public GameObject GraveyardZone { get; private set; }
 
    /// <summary>
    /// canBeSummond is recomputed every frame by onCanSummond. summoned stays true once summoning
    /// starts, which keeps onSummon from sending a second RPC.
    /// </summary>
    public bool canBeSummond = false;
    public bool summoned = false;
    /// <summary>
    /// Set to false while an attack or targeted effect is running. Every attack and effect path
    /// sets it back to true when it ends or bails out.
    /// </summary>
    public bool Idle { get; private set; } = false;
    public bool MyCard
    {
        get
        {
            // Compares the card's synced owner with the local peer's playerNet, so the same card
            // reports true on one peer and false on the other.
            if (this.playerID.Value == GameNetworkManager.Instance.playerNet) return true;
            return false;
        }
    }
 
    public GameObject backSide;
    public GameObject frontSide;
    public GameObject topSide;
    public GameObject cardDamage;
 
    [SerializeField]
    public float speed = 3500f;
    public bool isAttacking = false;
    /// <summary>
    /// The world position saved just before an attack. The original card is parked off-screen
    /// during the attack and returned to this spot afterwards.
    /// </summary>
    private Vector3 old_position;
 
    private int current_index;
    /// <summary>
    /// A temporary, unspawned copy under the board that plays the attack movement and is destroyed
    /// when the attack ends.
    /// </summary>
    private CardManager clone;
    [System.NonSerialized]
    public GameObject board;
    /// <summary>
    /// Set by the creature attack paths and cleared when they finish. onCardAtackTarget does
    /// nothing while it is null.
    /// </summary>
    private GameObject target_card;
    private CanvasGroup background;
    private GameObject sleep;
    [System.NonSerialized]
    public NetworkObject net;
 
    /// <summary>
    /// Applied to both axes of localScale at the very start of onCardGenerate.
    /// </summary>
    public float ScaleCard = 1.5f;
 
    [Header("Propiedades")]
    public NetworkVariable<int> cardID = new NetworkVariable<int>(0);
    public NetworkVariable<PlayerNet> playerID = new NetworkVariable<PlayerNet>(PlayerNet.Player1);
    public NetworkVariable<int> attack = new NetworkVariable<int>(0);
    public NetworkVariable<int> health = new NetworkVariable<int>(0);
    public NetworkVariable<int> equip = new NetworkVariable<int>(0);
    public NetworkVariable<int> defense = new NetworkVariable<int>(0);
 
    public NetworkVariable<bool> isDead = new NetworkVariable<bool>(false);
    public NetworkVariable<bool> canAttack = new NetworkVariable<bool>(false);
    public NetworkVariable<bool> canCombat = new NetworkVariable<bool>(false);
 
    /// <summary>
    /// When isInfo is set, Update only calls onCardClear and the card is always drawn face up.
    /// isFlip true shows the front side and false shows the back.
    /// </summary>
    public bool isInfo;
    public CardType type;
    public bool Instant;
    public bool isFlip;
 
    private CardEffectManager effectManager;
 
    public int Attack
    {
        // The base attack plus the equip bonus. For example, attack 3 and equip 2 give 5, which is
        // the damage this card deals.
        get { return this.attack.Value + this.equip.Value; }
    }
 
    public int Health
    {
        // The base health plus the defense bonus. For example, health 4 and defense 1 give 5.
        // onCardDamage removes defense before health.
        get { return this.health.Value + this.defense.Value; }
    }
 
    private void Start()
    {
        this.net = this.GetComponent<NetworkObject>();
        this.background = this.GetComponent<CanvasGroup>();
        // The effect manager has to be cached here before onCardDamage or onCardClear use it.
        this.effectManager = this.GetComponent<CardEffectManager>();
        this.onCardGenerate();
    }
 
    void Update()
    {
        if (this.card == null) return;
        if (this.player == null) return;
        // The board is found lazily by tag because it may not exist yet when the card spawns.
        if (this.board == null) this.board = GameObject.FindWithTag("boardUI");
        // The face side is refreshed even before the game starts, so hands already show the
        // correct side.
        this.onCardSide();
        if (!TurnManager.Instance.isGameStart.Value) return;
        // Graveyard cards skip all play logic. onCardGraveyard reapplies their state every frame.
        if (this.zone.Value == CardZone.Graveyard)
        {
            this.onCardGraveyard();
            return;
        }
        if (this.isInfo) 
        { 
            this.onCardClear();
            return;
        }
        // The order of these calls matters. onCanMove reads the canBeSummond value that
        // onCanSummond has just computed. onSummon then checks whether a drag has already
        // reparented the card into the battle panel.
        this.onCardStatics();
        this.onCardZone();
        this.onCanSummond();
        this.onCanMove();
        this.onSummon();
        this.onSummonBorder();
    }
 
    /// <summary>
    /// Lights the border only for cards in hand. This happens on the owner's turn when the card is
    /// playable, or on the opponent's turn when this player is waiting (PlayerWait) and the card
    /// can resolve as a response. Every other case hides the border.
    /// </summary>
    void onSummonBorder()
    {
        if(this.zone.Value == CardZone.Hand)
        {
            if (TurnManager.Instance.MyTurn && this.canBeSummond)
            {
                if (this.summonBorder != null)
                    this.summonBorder.SetActive(true);
                return;
            }
 
            if(! TurnManager.Instance.MyTurn 
                && GameActionManager.Instance.PlayerWait.Value
                && this.canBeSummond
                && this.card.CanResolving)
            {
                if (this.summonBorder != null)
                    this.summonBorder.SetActive(true);
                return;
            }
        }
 
        if (this.summonBorder != null)
            this.summonBorder.SetActive(false);
    }
 
    /// <summary>
    /// Two cases make a card playable. The first is the owner's turn with the action available, the
    /// game started, enough mana and not yet summoned. The second is the opponent's turn during an
    /// action (inAction) for a card with CanResolving. For example, with 3 mana and a cost of 4,
    /// both cases fail and the value is false.
    /// </summary>
    void onCanSummond()
    {
        if (TurnManager.Instance.MyTurn
                && GameActionManager.Instance.MyAction
                && TurnManager.Instance.isGameStart.Value
                && this.player.Mana.Value >= this.card.manaCost 
                && !this.summoned) 
            this.canBeSummond = true;
        else if(!TurnManager.Instance.MyTurn
                && GameActionManager.Instance.MyAction
                && GameActionManager.Instance.inAction
                && this.player.Mana.Value >= this.card.manaCost
                && !this.summoned
                && this.card.CanResolving)
            this.canBeSummond = true;
        else this.canBeSummond = false;
    }
 
    /// <summary>
    /// Enables Draggable only for hand cards that are creatures or need no target, have enough mana
    /// and can be summoned. Outside an action on its own turn any such card qualifies. During an
    /// action, only cards with CanResolving qualify, on either turn. Every other path ends at the
    /// disable below.
    /// </summary>
    void onCanMove()
    {
        if (this.zone.Value == CardZone.Hand)
        {
            if ((this.type == CardType.Creature) || (!this.card.NeedTarget))
            {
                if (TurnManager.Instance.MyTurn)
                {
                    if (GameActionManager.Instance.MyAction
                        && this.player.Mana.Value >= this.card.manaCost
                        && this.canBeSummond
                        && !GameActionManager.Instance.inAction)
                    {
                        this.gameObject.GetComponent<Draggable>().enabled = true;
                        return;
                    }
 
                    if (GameActionManager.Instance.MyAction
                        && this.player.Mana.Value >= this.card.manaCost
                        && this.canBeSummond
                        && this.card.CanResolving
                        && GameActionManager.Instance.inAction)
                    {
                        this.gameObject.GetComponent<Draggable>().enabled = true;
                        return;
                    }
                }
 
                if (!TurnManager.Instance.MyTurn
                    && GameActionManager.Instance.MyAction
                    && this.player.Mana.Value >= this.card.manaCost
                    && this.canBeSummond
                    && this.card.CanResolving
                    && GameActionManager.Instance.inAction)
                {
                    this.gameObject.GetComponent<Draggable>().enabled = true;
                    return;
                }
            }
        }       
        this.gameObject.GetComponent<Draggable>().enabled = false;
    }
 
    public void onCardGenerate()
    {
        // The scale is applied first, so a card whose definition can't be resolved still gets its
        // size.
        this.gameObject.transform.localScale = new Vector2(this.ScaleCard, this.ScaleCard);
 
        // An unknown id leaves card null, and the early return below leaves the card inert in
        // Update.
        if (this.card == null)
            CardsManager.Cards.TryGetValue(this.cardID.Value, out this.card);
        if (this.card == null) return;
 
        if(TurnManager.Instance != null)
        {
            // Player1 maps to TurnManager.player and Player2 maps to enemy. Any other value leaves
            // player null, and the zone lookups below then stay null as well.
            switch (this.playerID.Value) 
            {
                case PlayerNet.Player1:
                    this.player = TurnManager.Instance.player;
                    break;
                case PlayerNet.Player2:
                    this.player = TurnManager.Instance.enemy;
                    break;
            }
        }
 
        // The host alone seeds the stats from the definition, clears the bonuses, puts the card in
        // Hand and parents it under the owner's HandPanel. Clients receive all of this through
        // sync.
        if (this.IsHost)
        {
            this.health.Value = this.card.health;
            this.attack.Value = this.card.attack;
            this.equip.Value = 0;
            this.defense.Value = 0;
            this.zone.Value = CardZone.Hand;
            this.net = this.GetComponent<NetworkObject>();
            this.net.TrySetParent(this.player.HandPanel, false);
            
        }
        
        this.type = this.card.type;
        this.Instant = this.card.instant;
 
        if (this.nameText != null)
            this.nameText.text = this.card.name;
 
        if (this.artworkImage != null)
            this.artworkImage.sprite = this.card.artwork;
 
        if (this.manaText != null)
            this.manaText.text = this.card.manaCost.ToString();
 
        // These texts show the definition values. For creatures, onCardStatics overwrites them
        // with the derived values that include bonuses.
        if (this.attackText != null)
            this.attackText.text = this.card.attack.ToString();
 
        if (this.healthText != null)
            this.healthText.text = this.card.health.ToString();
 
        // Each zone panel is cached only once. The null-conditional leaves it null if the owner
        // has not been resolved yet.
        if (this.handZone == null)
            this.handZone = this.player?.HandPanel;
 
        if (this.battleZone == null)
            this.battleZone = this.player?.BattlePanel;
 
        if (this.GraveyardZone == null)
            this.GraveyardZone = this.player?.GraveyardPanel;
 
        this.onCardSide();
 
        if (this.summonBorder != null)
            this.summonBorder.SetActive(false);
 
        this.old_position = this.transform.position;
        this.Idle = true;
 
        // Targeted equips and spells are not dragged. The host marks them able to attack, so they
        // are used through onAttack on a chosen target, which leads to onEquipTarget or
        // onSpellTarget. onCanMove keeps dragging disabled as well.
        if (this.type == CardType.Equip && this.card.NeedTarget)
        {
            if (this.IsHost)
                this.canAttack.Value = true;
            this.gameObject.GetComponent<Draggable>().enabled = false;
        }
 
        if (this.type == CardType.Spell && this.card.NeedTarget)
        {
            if (this.IsHost)
                this.canAttack.Value = true;
            this.gameObject.GetComponent<Draggable>().enabled = false;
        }
 
        this.onCardType();
        this.onCardStatics();
    }
 
    /// <summary>
    /// Tints the top frame by card type. A type outside these three keeps its current colour.
    /// </summary>
    void onCardType()
    {
        if(this.FrameTop!=null)
        {
            switch(this.type)
            {
                case CardType.Creature:
                    this.FrameTop.color = Color.white;
                    break;
                case CardType.Equip:
                    this.FrameTop.color = Color.blue;
                    break;
                case CardType.Spell:
                    this.FrameTop.color = Color.green;
                    break;
            }
        }
    }
 
    void onCardZone()
    {
        // Once a card leaves Deck or Hand, isFlip is set to true and nothing in this method sets
        // it back.
        if (this.zone.Value != CardZone.Deck && this.zone.Value != CardZone.Hand)
            this.isFlip = true;
 
        if (this.zone.Value == CardZone.Battle)
        {
            if (this.panelMana != null)
                this.panelMana.SetActive(false);
            // Cards on the battlefield hide their cost and show the sleep marker until they can
            // attack.
            this.onCardSleep();
        }
    }
 
    /// <summary>
    /// Shows panelType while the synced canCombat is true and hides it otherwise.
    /// </summary>
    void onCardCombatIcon()
    {
        if (this.canCombat.Value)
        {
            this.panelType.SetActive(true);
            return;
        }
        this.panelType.SetActive(false);
    }
 
    void onCardStatics()
    {
        // Non-creature cards hide their attack and health panels and texts entirely.
        if (this.type != CardType.Creature)
        {
            if (this.panelAttack != null)
                this.panelAttack.SetActive(false);
            if (this.attackText != null)
                this.attackText.gameObject.SetActive(false);
            if (this.panelHealth != null)
                this.panelHealth.SetActive(false);
            if (this.healthText != null)
                this.healthText.gameObject.SetActive(false);
            return;
        }
 
        if(this.attackText!=null)
        {
            // A non-zero bonus turns the number green. For example, attack 2 with equip 1 shows a
            // green 3.
            if (this.equip.Value == 0)
                this.attackText.color = Color.white;
            else this.attackText.color = Color.green;
            this.attackText.text = this.Attack.ToString();
        }
 
        if (this.healthText != null)
        {
            if (this.defense.Value == 0)
                this.healthText.color = Color.white;
            else this.healthText.color = Color.green;
            this.healthText.text = this.Health.ToString();
        }
    }
 
    // Reset
    public void onCardClear()
    {
        // Makes this a face-up display card. It undoes any rotation, hides the cost and border,
        // and disables the effect. It removes sleep, target-spin and EffectSleep children, then
        // makes sure the object is active.
        this.isInfo = true;
        this.isFlip = true;
        this.transform.localRotation = Quaternion.identity;
        if (this.panelMana != null) this.panelMana.SetActive(false);
        if (this.summonBorder != null) this.summonBorder.SetActive(false);
        if(this.effectManager != null) this.effectManager.effect = CardEffect.Disable;
 
        if(this.sleep!=null) Destroy(this.sleep);
 
        TargetSpin[] targets = this.GetComponentsInChildren<TargetSpin>();
        foreach (var item in targets) Destroy(item.gameObject);
 
        EffectSleep[] sleeps = this.GetComponentsInChildren<EffectSleep>();
        foreach (var item in sleeps) Destroy(item.gameObject);
 
        this.gameObject.SetActive(true);
    }
 
    public void onTargetCreate()
    {
        if (TargetManager.Instance.targetPrefab != null)
        {
            // Spawns the target marker under the front side. Nothing happens if TargetManager has
            // no prefab.
            GameObject targetObj = Instantiate(TargetManager.Instance.targetPrefab, this.frontSide.transform, false);
            targetObj.transform.localScale = new Vector2(1, 1);
        }
    }
 
    void onGenerateSleep()
    {
        // Creates at most one sleep marker, placed at a fixed local offset on the front side.
        if (this.SleepEffect != null && this.sleep == null)
        {
            this.sleep = Instantiate(this.SleepEffect, this.frontSide.transform, false);
            this.sleep.transform.localPosition = new Vector2(25, 50);
        }
    }
 
    void onCardSide()
    {
        // Display cards are always face up, whoever owns them.
        if (this.isInfo)
        {
            if (this.backSide != null)
            {
                this.backSide.SetActive(false);
                this.topSide.SetActive(false);
            }
            if (this.frontSide != null)
            {
                this.frontSide.SetActive(true);
                this.topSide.SetActive(true);
            }
            return;
        }
 
        // The other player's cards in Deck or Hand are forced face down every frame, so this peer
        // never sees their faces.
        if (this.playerID.Value != GameNetworkManager.Instance.playerNet)
        {
            if (this.zone.Value == CardZone.Deck || this.zone.Value == CardZone.Hand)
                this.isFlip = false;
        }
 
        if (this.isFlip)
        {
            if (this.backSide != null)
            {
                this.backSide.SetActive(false);
                this.topSide.SetActive(false);
            }
            if (this.frontSide != null)
            {
                this.frontSide.SetActive(true);
                this.topSide.SetActive(true);
            }
        }
        else
        {
            // When face down, topSide always ends inactive, because the front-side branch also
            // turns it off.
            if (this.backSide != null)
            {
                this.backSide.SetActive(true);
                this.topSide.SetActive(false);
            }
            if (this.frontSide != null)
            {
                this.frontSide.SetActive(false);
                this.topSide.SetActive(false);
            }
        }
    }
 
    void onCardSleep()
    {
        // The marker stays while the synced canAttack is false. It is destroyed once the host
        // enables attacking, for example through onReset or an instant creature.
        if (! this.canAttack.Value) 
        {
            if (this.sleep == null)
                this.onGenerateSleep();            
            return;
        }
 
        if (this.sleep != null)
            Destroy(this.sleep);
    }
 
    /// <summary>
    /// Runs every frame for graveyard cards. The host marks the card dead, and every peer turns it
    /// into an inert, face-up display without cost or stats.
    /// </summary>
    void onCardGraveyard()
    {
        if (this.IsHost) this.isDead.Value = true;
 
        this.isInfo = true;
        this.isFlip = true;
        this.gameObject.GetComponent<Draggable>().enabled = false;
        this.panelMana.SetActive(false);
        this.attackText.gameObject.SetActive(false);
        this.healthText.gameObject.SetActive(false);
    }
 
    public void CardManaCost(bool force = false)
    {
        // Mana is charged on the owner's turn, during an action, or when forced, and only the host
        // changes it. The result is clamped, so 2 mana minus a cost of 3 ends at 0, not -1.
        if (TurnManager.Instance.PlayerTurn.Value == this.playerID.Value || GameActionManager.Instance.inAction || force)
        {
            if (this.IsHost)
            {
                this.player.Mana.Value -= this.card.manaCost;
                if (this.player.Mana.Value < 0) this.player.Mana.Value = 0;
            }
        }
    }
 
    public void onSummon(ulong target_id = 0)
    {
        // Detects a drop onto the battle panel by checking that the parent is now battleZone.
        // Setting summoned before the RPC stops the next frame from sending it again.
        if (!this.summoned && this.transform.parent == this.battleZone.transform && this.canBeSummond)
        {
            this.summoned = true;
 
            if (this.board == null)
                this.board = GameObject.FindWithTag("boardUI");
 
            if(! this.isDead.Value)
                this.onSummondServerRpc(target_id);
        }
    }
    
    /// <summary>
    /// RequireOwnership is false so any client can trigger the summon. The server only forwards it
    /// to all clients.
    /// </summary>
    [ServerRpc(RequireOwnership = false)]
    public void onSummondServerRpc(ulong target_id)
    {
        this.onSummonClientRpc(target_id);
    }
 
    [ClientRpc]
    public void onSummonClientRpc(ulong target_id = 0)
    {
        // Runs on every peer. The host moves the card to Battle, and the opponent's copy is
        // rotated to face the other side.
        if (this.IsHost) this.zone.Value = CardZone.Battle;
        this.summoned = true;
        this.isFlip = true;
        if (!this.MyCard) this.transform.localRotation = new Quaternion(0f, 0f, 180f, 0f);
        this.onCardSide();
 
        Debug.Log(string.Format("[onSummond] {0}", target_id));
 
        switch (this.card.type)
        {
            case CardType.Creature:
                StartCoroutine(this.onCreature());
                break;
            case CardType.Equip:
                StartCoroutine(this.onEquip());
                break;
            case CardType.Spell:
                // A target id of 0 means the spell has no target.
                if (target_id == 0)
                    StartCoroutine(this.onSpell());
                else StartCoroutine(this.onSpellTarget(target_id));
                break;
        }
        // Non-creatures go to the graveyard at once. The effect coroutines started above keep
        // running, and their own onToGraveyard call follows after one second.
        if (this.type != CardType.Creature)
        {
            if (this.IsHost)
            {
                this.zone.Value = CardZone.Graveyard;
                this.transform.SetParent(GraveyardZone.transform);
            }
            this.onCardGraveyard();
        }
    }
 
    /// <summary>
    /// Charges mana and fades the creature in. Only instant creatures may attack on the turn they
    /// are summoned. The others stay asleep until onReset.
    /// </summary>
    IEnumerator<WaitForSeconds> onCreature()
    {
        CardManaCost();
        this.isFlip = true;
        this.onCardSide();
        background.alpha = 0;
        this.summoned = true;
        if (this.IsHost)
        {
            this.canCombat.Value = true;
            if (this.card.instant) this.canAttack.Value = true;
            else this.canAttack.Value = false;
        }
        this.isAttacking = false;
        SoundManager.Instance.CardSet();
        yield return new WaitForSeconds(.1f);
        this.background.LeanAlpha(1, 0.5f);
    }
 
    /// <summary>
    /// For living cards, the host restores the base attack, health and the attack and combat flags.
    /// It then rebuilds the equip and defense bonuses from the token children. If two tokens share
    /// a type, the last one wins. With no tokens, the previous bonuses stay. Idle is reset on every
    /// peer.
    /// </summary>
    public void onReset()
    {
        if (!this.isDead.Value)
        {
            this.Idle = true;
            if (this.IsHost)
            {
                this.canAttack.Value = true;
                this.canCombat.Value = true;
                this.attack.Value = this.card.attack;
                this.health.Value = this.card.health;
 
                CardTokenManager[] tokens = this.panelToken.GetComponentsInChildren<CardTokenManager>();
                if (tokens != null)
                {
                    foreach (var token in tokens)
                    {
                        switch (token.type)
                        {
                            case TokenType.Attack:
                                this.equip.Value = token.value;
                                break;
                            case TokenType.Defence:
                                this.defense.Value = token.value;
                                break;
                        }
                    }
                }
            }
        }
    }
 
    public void onDestroy()
    {
        // Called by onCardDamage on every peer once a card's total Health reaches zero.
        StartCoroutine(this.onClientDestroy());
    }
 
    IEnumerator<WaitForSeconds> onClientDestroy()
    {
        // The host marks the card dead in the Graveyard zone right away. The move to the graveyard
        // itself waits one second, so the destroy effect and sound can play.
        if (this.IsHost)
        {
            this.isDead.Value = true;
            this.zone.Value = CardZone.Graveyard;
        }
        this.summoned = false;
        this.nameText.enabled = false;
        this.attackText.enabled = false;
        this.healthText.enabled = false;
        if (this.effectManager != null) this.effectManager.effect = CardEffect.Destroy;
        SoundManager.Instance.CardDestroy();
        yield return new WaitForSeconds(1);
        this.onToGraveyard();
    }
 
    
    /// <summary>
    /// Non-creatures are reparented under the graveyard panel. A creature is instead copied into
    /// the graveyard as a display card, and the host then despawns the networked original.
    /// </summary>
    public void onToGraveyard()
    {
        if (this.IsHost)
        {
            this.isDead.Value = true;
            if (this.type != CardType.Creature)
            {
                this.zone.Value = CardZone.Graveyard;
                this.net.TrySetParent(this.player.GraveyardPanel.transform, true);
            }
        }
 
        this.isInfo = true;
        this.isFlip = true;
        this.onCardClear();
 
        this.gameObject.GetComponent<Draggable>().enabled = false;
        CardTokenManager[] tokens = this.panelToken.GetComponentsInChildren<CardTokenManager>();
        foreach (CardTokenManager token in tokens) Destroy(token.gameObject);
 
        if (this.type == CardType.Creature)
        {
            // The copy is taken from this object's current state, so it already carries isInfo and
            // the cleared visuals.
            CardManager card = Instantiate(this, this.player.GraveyardPanel.transform);
            card.isInfo = true;
            card.isFlip = true;
 
            card.onCardClear();
            card.gameObject.GetComponent<Draggable>().enabled = false;
            card.transform.SetParent(this.player.GraveyardPanel.transform);
            if (this.IsHost)
            {
                card.isDead.Value = true;
                card.zone.Value = CardZone.Graveyard;
                this.net.Despawn();
            }
        }
    }
 
    /// <summary>
    /// Moves the clone to the target in 0.1 s and applies this card's damage to it. It brings the
    /// clone back, destroys it and restores the original card. The target then strikes back with
    /// its own Attack. After the exchange the host exhausts both attacking and combat for this
    /// card.
    /// </summary>
    IEnumerator<object> onCardAtackTarget()
    {
        if (this.target_card != null)
        {
            this.clone.transform.LeanMove(this.target_card.transform.position, 0.1f);
            yield return new WaitForSeconds(.1f);
 
            SoundManager.Instance.CardDamage();
            this.onDamage(this.target_card.GetComponent<NetworkObject>().NetworkObjectId);
 
            this.clone.transform.LeanMove(new Vector2(this.old_position.x, this.old_position.y), 0.1f);
            yield return new WaitForSeconds(.1f);
            Destroy(this.clone.gameObject);
            this.transform.position = new Vector2(this.old_position.x, this.old_position.y);
 
            CardManager script = target_card.GetComponent<CardManager>();
            if (script != null)
            {
                script.onDamage(this.NetworkObjectId);
            }
 
            this.target_card = null;
            if (this.IsHost)
            {
                this.canAttack.Value = false;
                this.canCombat.Value = false;
            }
            this.Idle = true;
        }
    }
 
    /// <summary>
    /// The client entry point for attacking a player's zone. The request is relayed through the
    /// server to every peer.
    /// </summary>
    public void onPlayerAttack(ulong target_id)
    {
        this.onPlayerAttackServerRpc(target_id);
    }
 
    [ServerRpc(RequireOwnership = false)]
    public void onPlayerAttackServerRpc(ulong target_id)
    {
        this.onPlayerAttackClientRpc(target_id);
    }
 
    [ClientRpc]
    public void onPlayerAttackClientRpc(ulong target_id)
    {
        StartCoroutine(this.onPlayerAttackAction(target_id));        
    }
 
    /// <summary>
    /// The target must be a NetworkObject carrying ZoneBattle. The original card is parked
    /// off-screen while the clone flies to the target and back.
    /// </summary>
    private IEnumerator onPlayerAttackAction(ulong target_id)
    {
        NetworkObject target = GetNetworkObject(target_id);
 
        if (target == null) yield break;
 
        this.Idle = false;
 
        this.old_position = this.transform.position;
 
        this.clone = Instantiate(this, this.board.transform, true);
        this.clone.isAttacking = true;
        this.clone.isFlip = true;
        this.target_card = target.gameObject;
 
        this.transform.position = new Vector2(-1000, -1000);
 
        this.clone.transform.LeanMove(this.target_card.transform.position, 0.1f);
        yield return new WaitForSeconds(.1f);
 
        SoundManager.Instance.CardDamage();
        // This is started without waiting for it, so the life loss keeps ticking after the clone
        // has returned.
        StartCoroutine(this.onPlayerDamage(target_id, this.Attack));
        
        this.clone.transform.LeanMove(new Vector2(this.old_position.x, this.old_position.y), 0.1f);
        yield return new WaitForSeconds(.1f);
 
        this.target_card = null;
        Destroy(this.clone.gameObject);
        this.transform.position = new Vector2(this.old_position.x, this.old_position.y);
 
        // Only canAttack is cleared here. canCombat stays as it was, unlike in a card-on-card
        // attack.
        if (this.IsHost)
            this.canAttack.Value = false;
        this.Idle = true;
 
        yield return null;
    }
 
    public void onAttack(ulong target_id)
    {
        this.onAttackServerRpc(target_id);
    }
 
    [ServerRpc(RequireOwnership = false)]
    public void onAttackServerRpc(ulong target_id)
    {
        this.onAttackClientRpc(target_id);
    }
 
    [ClientRpc]
    public void onAttackClientRpc(ulong target_id)
    {
        // Returns without acting when isAttacking is set, as it is on attack clones.
        if (this.isAttacking)
        {
            Debug.Log("[onAttack] Return");
            return;
        }
        this.Idle = false;
        Debug.Log(string.Format("[onAttack] {0}", target_id));
        // Creatures fight the target card. Equips and spells apply their effect to the target
        // instead.
        switch (this.type)
        {
            case CardType.Creature:
                this.onCardAttack(target_id);
                break;
            case CardType.Equip:
                StartCoroutine(this.onEquipTarget(target_id));
                break;
            case CardType.Spell:
                StartCoroutine(this.onSpellTarget(target_id));
                break;
 
        }
    }
 
    /// <summary>
    /// If the target is missing or already dead, Idle is restored and nothing happens.
    /// </summary>
    void onCardAttack(ulong target_id)
    {
        NetworkObject target = GetNetworkObject(target_id);
        if(target == null)
        {
            this.Idle = true;
            return;
        }
 
        CardManager card = target.GetComponent<CardManager>();
        if (card != null)
        {
            if (card.isDead.Value)
            {
                this.Idle = true;
                return;
            }
        }
 
        this.Idle = false;
 
        this.old_position = this.transform.position;
 
        this.clone = Instantiate(this, this.board.transform, true);
        this.clone.isAttacking = true;
        if (this.IsHost) this.clone.zone.Value = CardZone.Battle;
        this.clone.isFlip = true;
        this.target_card = target.gameObject;
 
        this.transform.position = new Vector2(-1000, -1000);
 
        StartCoroutine(this.onCardAtackTarget());
    }
 
    /// <summary>
    /// Deals this card's current Attack, including the equip bonus, to the card with the given id.
    /// </summary>
    public void onDamage(ulong target_id)
    {
        if (GetNetworkObject(target_id) != null)
            StartCoroutine(this.onCardDamage(target_id, this.Attack));
    }
 
    public IEnumerator onCardDamage(ulong target_id, int damage)
    {
        NetworkObject obj = GetNetworkObject(target_id);
 
        if(obj == null) yield break;
 
        CardManager target = obj.GetComponent<CardManager>();
 
        if (target == null) yield break;
 
        CardDamageManager DamageCard = null;
 
        // The hit effect plays on this card, the one dealing the damage.
        this.effectManager.effect = CardEffect.Hit;
 
        iTween.ShakePosition(target.gameObject, Vector3.one * 0.1f, 1.0f);
        if (this.cardDamage != null)
        {
            GameObject damageObj = Instantiate(this.cardDamage, target.frontSide.transform, false);
            DamageCard = damageObj.GetComponent<CardDamageManager>();
            DamageCard.transform.localPosition = Vector3.zero;
            DamageCard.transform.localScale = Vector3.one;
            DamageCard.damage = damage;
        }   
 
        // Only the host applies the damage, one point every 0.1 s and to defense first. For
        // example, damage 5 with defense 2 and health 4 takes defense to 0 after two steps, and
        // the remaining 3 points leave health at 1. Damage 1 with defense 3 only lowers defense to
        // 2.
        if (this.IsHost)
        {
            int damageCount = damage;
            if (target.defense.Value > 0)
            {
                while (damageCount > 0)
                {
                    target.defense.Value -= 1;
                    damageCount -= 1;
                    yield return new WaitForSeconds(.1f);
                    if (target.defense.Value == 0)
                        break;
                }
            }
 
            if(damageCount < 0) damageCount = 0;
 
            for (int i = 0; i < damageCount; i++)
            {   
                target.health.Value -= 1;
                yield return new WaitForSeconds(.1f);
                // Stops once health reaches zero, so any damage left over is dropped.
                if (target.health.Value == 0)
                    break;
            }
 
            if (target.Health < 0) target.health.Value = 0;
            if (target.Health == 0) target.isDead.Value = true;
        }
        yield return new WaitForSeconds(1);
 
        // Every peer checks the synced Health after the one-second wait and starts destruction if
        // it is zero.
        if (target.Health == 0) target.onDestroy();
 
        if (DamageCard != null) DamageCard.Destroy();
    }
 
    /// <summary>
    /// The target must be a ZoneBattle object. The host removes its player's Life one point every
    /// 0.1 s with no early stop. Life is then clamped at 0, and reaching 0 marks the player dead.
    /// </summary>
    public IEnumerator onPlayerDamage(ulong target_id, int damage)
    {
        Debug.Log(string.Format("[onPlayerDamage] TargetID: {0} | Damage {1}", target_id, damage));
 
        NetworkObject obj = GetNetworkObject(target_id);
 
        if (obj == null) yield break;
        Debug.Log(string.Format("[onPlayerDamage] {0}", obj));
 
        ZoneBattle target = obj.GetComponent<ZoneBattle>();
 
        if (target == null) yield break;
        Debug.Log("[onPlayerDamage] " + target.player.Name);
 
        CardDamageManager DamageCard = null;
 
        iTween.ShakePosition(target.gameObject, Vector3.one * 0.1f, 1.0f);
        if (this.cardDamage != null)
        {
            GameObject damageObj = Instantiate(this.cardDamage, target.transform, false);
            DamageCard = damageObj.GetComponent<CardDamageManager>();
            DamageCard.transform.localPosition = Vector3.zero;
            DamageCard.transform.localScale = Vector3.one;
            // The damage popup is turned around when the attacking card belongs to the enemy
            // player.
            if(this.player.isEnemy)
            {
                DamageCard.transform.localRotation = new Quaternion(0f, 0f, 180f, 0f);
            }
            DamageCard.damage = damage;
        }
 
        if (this.IsHost)
        {
            for (int i = 0; i < damage; i++)
            {
                target.player.Life.Value -= 1;
                yield return new WaitForSeconds(.1f);
            }
 
            if (target.player.Life.Value < 0) target.player.Life.Value = 0;
            if (target.player.Life.Value == 0) target.player.isDead.Value = true;
        }
 
        yield return new WaitForSeconds(1);
 
        if (DamageCard != null) DamageCard.Destroy();
    }
 
    /// <summary>
    /// An untargeted equip charges mana and spawns the card's Execute behaviour under the board,
    /// linked back to this card. It waits one second, then goes to the graveyard. The same pattern
    /// is used by onSpell.
    /// </summary>
    IEnumerator<WaitForSeconds> onEquip()
    {
        this.isInfo = true;
        this.CardManaCost();
        CardBase instruction = Instantiate(this.card.Execute,this.board.transform, false);
        instruction.manager = this;
        yield return new WaitForSeconds(1);
        this.onToGraveyard();
    }
 
    IEnumerator<WaitForSeconds> onSpell()
    {
        this.isInfo = true;
        this.CardManaCost();
        CardBase instruction = Instantiate(this.card.Execute, this.board.transform, false);
        instruction.manager = this;
        yield return new WaitForSeconds(1);
        this.onToGraveyard();
    }
 
    /// <summary>
    /// A targeted equip resolves only if the target card holds fewer than 3 tokens. Otherwise no
    /// mana is spent, the card stays where it is and Idle is restored. If the target is missing,
    /// Idle is restored after one second.
    /// </summary>
    IEnumerator<WaitForSeconds> onEquipTarget(ulong target_id)
    {
        NetworkObject target = GetNetworkObject(target_id);
 
        if (target == null)
        {
            yield return new WaitForSeconds(1);
            this.Idle = true;
            yield break;
        }
 
        CardTokenManager[] tokens =  target.GetComponent<CardManager>().panelToken.GetComponentsInChildren<CardTokenManager>();
        if (tokens.Length < 3)
        {
            if(this.IsHost) this.transform.SetParent(this.GraveyardZone.transform);
            this.isInfo = true;
            this.CardManaCost();
            CardBase instruction = Instantiate(this.card.Execute, this.board.transform, false);
            instruction.manager = this;
            instruction.target = target.gameObject;
            yield return new WaitForSeconds(1);
            this.Idle = true;
            this.onToGraveyard();
        }
        else this.Idle = true;
    }
 
    /// <summary>
    /// Works like onEquipTarget but has no token limit, so the target may be any NetworkObject. The
    /// Execute behaviour receives it as its target.
    /// </summary>
    IEnumerator<WaitForSeconds> onSpellTarget(ulong target_id)
    {
        NetworkObject target = GetNetworkObject(target_id);
 
        if (target == null)
        {
            yield return new WaitForSeconds(1);
            this.Idle = true;
            yield break;
        }
 
        this.isInfo = true;
        this.CardManaCost();
        CardBase instruction = Instantiate(this.card.Execute, this.board.transform, false);
        instruction.manager = this;
        instruction.target = target.gameObject;
        yield return new WaitForSeconds(1);
        this.Idle = true;
        this.onToGraveyard();
    }
}
