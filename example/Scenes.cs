// The host's part: builds each scene that the scripts load with just the objects and the serialized
// fields their scripts look up or bind, as Unity's scene files would.
using System.Reflection;
using Assets.Core;
using Assets.Scripts.Core;
using Assets.Scripts.Core.Dialogs;
using Assets.Scripts.Core.Net;
using Assets.Scripts.Models;
using Assets.Scripts.Scenes;
using Core;
using StandIn;
using TMPro;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    public const string Boot = "Boot";

    /// <summary>
    /// Binds each scene name to its builder. The two board scenes share BuildBoard and differ only
    /// in whether the enemy side gets an AIManager.
    /// </summary>
    public static void Register()
    {
        Host.RegisterScene(Boot, BuildBoot);
        Host.RegisterScene("MainMenu", BuildMainMenu);
        Host.RegisterScene("GameMenuDuel", BuildDuelMenu);
        Host.RegisterScene("GameDeckBuild", BuildDeckBuilder);
        Host.RegisterScene("GameMainSingle", () => BuildBoard(true));
        Host.RegisterScene("GameMain", () => BuildBoard(false));
    }

    /// <summary>A fresh start of the program: the boot scene, which opens the main menu.</summary>
    public static void Start()
    {
        // Reset, Register and LoadScene must run in this order, because the Boot scene can be
        // built only once its builder is registered.
        Host.Reset();
        Register();
        Host.LoadScene(Boot);
    }

    #region Helpers
    /// <summary>
    /// Creates a named object, under parent if one is given. SetParent with worldPositionStays
    /// false keeps the local transform, then the local position is set to (x, y, 0) relative to
    /// that parent.
    /// </summary>
    static GameObject Node(string name, GameObject parent = null, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, y);
        return go;
    }

    /// <summary>
    /// Each call makes a new object holding just this one component, so every labelled part in
    /// these scenes is its own child object.
    /// </summary>
    static T Add<T>(string name, GameObject parent = null) where T : Component => Node(name, parent).AddComponent<T>();

    static TextMeshProUGUI Label(string name, GameObject parent, string text = "")
    {
        var label = Add<TextMeshProUGUI>(name, parent);
        label.text = text;
        return label;
    }

    static void Button(string name, GameObject parent, UnityEngine.Events.UnityAction onClick)
        => Add<Button>(name, parent).onClick.AddListener(onClick);

    /// <summary>Sets a private [SerializeField], as the Inspector does.</summary>
    static void Bind(object target, string field, object value)
        => target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    #endregion

    #region Boot and menus
    static void BuildBoot()
    {
        // The loader's private fields are filled through Bind, as the Inspector would fill them.
        // It gets an overlay CanvasGroup holding a background and a content node with the loading
        // text, and that content node starts inactive.
        var loader = Node("Loader").AddComponent<LevelManager>();
        var overlay = Add<CanvasGroup>("Overlay", loader.gameObject);
        Bind(loader, "_loaderCanvas", overlay);
        Bind(loader, "_background", Node("LoaderBackground", overlay.gameObject));
        var content = Node("LoaderContent", overlay.gameObject);
        Label("LoadingText", content, "Cargando...");
        Bind(loader, "_content", content);
        content.SetActive(false);

        // Both dialogs are children of the loader and are tagged. Their content, message and
        // spinner fields are public, so they are set directly instead of through Bind.
        var box = Add<DialogBoxManager>("DialogBox", loader.gameObject);
        box.tag = "DialogBox";
        box.content = Node("Content", box.gameObject);
        box.message = Label("Message", box.content);

        var loading = Add<DialogLoadingManager>("DialogLoading", loader.gameObject);
        loading.tag = "DialogLoading";
        loading.content = Node("Content", loading.gameObject);
        loading.spin = Add<Image>("Spin", loading.content);

        var network = Node("Network");
        network.AddComponent<NetworkManager>();
        var game = network.AddComponent<GameNetworkManager>();
        network.AddComponent<GameSettings>();
        // Resources.Load returns null for a missing asset, so reading .text here would throw. The
        // same JSON is parsed twice, which gives each player a separate DeckModel rather than one
        // shared instance.
        var starter = Resources.Load<TextAsset>("Decks/Starter").text;
        game.P1Deck = JsonUtility.FromJson<DeckModel>(starter);
        game.P2Deck = JsonUtility.FromJson<DeckModel>(starter);
    }

    static void BuildMainMenu()
    {
        // The main menu gets its manager, a background, three card images listed in
        // CardsAnimation.cards, and a settings dialog placed at y = -700 with a 600 by 400 rect.
        Node("MainMenu").AddComponent<MainMenuManager>();
        Add<Image>("Background").gameObject.AddComponent<UIBackground>();
        var cards = Add<CardsAnimation>("MenuCards");
        for (int i = 0; i < 3; i++) cards.cards.Add(Add<Image>("MenuCard" + i, cards.gameObject));
        var settings = Add<DialogManager>("Settings");
        settings.transform.localPosition = new Vector3(0, -700);
        ((RectTransform)settings.transform).rect = new Rect(0, 0, 600, 400);
        Label("PlayerName", settings.gameObject, "Ajustes");
    }

    static void BuildDuelMenu()
    {
        // The duel menu reuses MainMenuManager and adds a relay whose join-code input calls
        // onJoinCodeChanged on each value change.
        Node("MainMenu").AddComponent<MainMenuManager>();
        var relay = Add<RelayManager>("Relay");
        relay.joinCodeInput = Add<TMP_InputField>("JoinCode");
        relay.joinCodeInput.onValueChanged.AddListener(relay.onJoinCodeChanged);
    }
    #endregion

    #region Deck builder
    /// <summary>
    /// Builds one tile prefab for the deck builder, and every tile has artwork, name and mana. An
    /// entry tile (entry true) adds just a count and returns early. A card tile adds attack, health
    /// and description panels instead.
    /// </summary>
    static CardDeckManager Tile(string name, bool entry)
    {
        var tile = Host.Prefab(name).AddComponent<CardDeckManager>();
        tile.artwork = Add<Image>("Artwork", tile.gameObject);
        tile.nameText = Label("Name", tile.gameObject);
        tile.manaText = Label("Mana", tile.gameObject);
        if (entry)
        {
            tile.countText = Label("Count", tile.gameObject);
            return tile;
        }
        tile.panelAttack = Node("Attack", tile.gameObject);
        tile.attackText = Label("AttackText", tile.panelAttack);
        tile.panelHealth = Node("Health", tile.gameObject);
        tile.healthText = Label("HealthText", tile.panelHealth);
        tile.panelDesc = Node("Description", tile.gameObject);
        return tile;
    }

    static void BuildDeckBuilder()
    {
        var root = Node("DeckBuild");
        root.AddComponent<DeckManager>();
        var build = root.AddComponent<BuildDeckManager>();
        build.cardsTotal = 40;
        // cardPrefab gets the full card tile and panelCardPrefab gets the short entry with a
        // count; Tile's bool picks which parts each one has.
        build.cardPrefab = Tile("CardTile", false);
        build.panelCardPrefab = Tile("DeckEntry", true);
        build.panelGeneral = Add<GridLayoutGroup>("Grid");
        build.panelDeck = Add<VerticalLayoutGroup>("Deck");
        build.searchInput = Add<TMP_InputField>("Search");
        build.screenTop = Node("Top");

        // The total text sits on the same object as DeckBuildTotal rather than on a child.
        var total = Add<DeckBuildTotal>("Total");
        total.totalText = total.gameObject.AddComponent<TextMeshProUGUI>();

        var focus = Add<CardBuildFocusManager>("Focus");
        focus.cardPanel = Node("FocusCard", focus.gameObject);
        focus.descPanel = Label("FocusDescription", focus.gameObject);

        // Each dialog gets its text field as a child. The buttons below call the dialogs' and the
        // builder's handlers directly, and Back has no parent, so it sits at the top level.
        build.dialogExport = Add<DialogDeckExport>("Export");
        build.dialogExport.text = Add<TMP_InputField>("ExportText", build.dialogExport.gameObject);
        build.dialogImport = Add<DialogDeckImport>("Import");
        build.dialogImport.text = Add<TMP_InputField>("ImportText", build.dialogImport.gameObject);
        Button("ExportClose", build.dialogExport.gameObject, build.dialogExport.onClose);
        Button("ImportConfirm", build.dialogImport.gameObject, build.dialogImport.onConfirm);
        Button("ImportClose", build.dialogImport.gameObject, build.dialogImport.onClose);
        Button("Back", null, build.onBack);
    }
    #endregion

    #region Board
    /// <summary>
    /// Builds the one card template used by both sides. The face parts sit under Front, each text
    /// inside its own panel, while Back, Top and Border are siblings of Front.
    /// </summary>
    static GameObject CardPrefab()
    {
        var card = Host.Prefab("Card").AddComponent<CardManager>();
        card.gameObject.AddComponent<NetworkObject>();
        card.gameObject.AddComponent<Animator>();
        card.isFlip = true;
        card.frontSide = Node("Front", card.gameObject);
        card.artworkImage = Add<Image>("Artwork", card.frontSide);
        card.FrameTop = Add<Image>("Frame", card.frontSide);
        card.panelName = Node("NamePanel", card.frontSide);
        card.nameText = Label("Name", card.panelName);
        card.panelMana = Node("ManaPanel", card.frontSide);
        card.manaText = Label("Mana", card.panelMana);
        card.panelAttack = Node("AttackPanel", card.frontSide);
        card.attackText = Label("Attack", card.panelAttack);
        card.panelHealth = Node("HealthPanel", card.frontSide);
        card.healthText = Label("Health", card.panelHealth);
        card.panelToken = Node("Tokens", card.frontSide);
        card.panelType = Node("Type", card.frontSide);
        card.backSide = Add<Image>("Back", card.gameObject).gameObject;
        card.topSide = Node("Top", card.gameObject);
        card.summonBorder = Node("Border", card.gameObject);

        // The sleep and damage effects are their own prefabs. The damage one keeps its text and
        // CanvasGroup on one object and is stored as the card's cardDamage object.
        card.SleepEffect = Host.Prefab("Sleep");
        card.SleepEffect.AddComponent<EffectSleep>();
        var damage = Host.Prefab("Damage").AddComponent<CardDamageManager>();
        damage.text = damage.gameObject.AddComponent<TextMeshProUGUI>();
        damage.background = damage.gameObject.AddComponent<CanvasGroup>();
        card.cardDamage = damage.gameObject;

        // No CardEffectManager is added here, so the card object must already carry one. This
        // lookup only fills its fields, including one named Material per effect.
        var effect = card.GetComponent<CardEffectManager>();
        effect.card = card.gameObject;
        effect.panelEffect = Node("Effect", card.gameObject);
        effect.emptyMaterial = new Material("Empty");
        effect.fadeMaterial = new Material("Fade");
        effect.fireMaterial = new Material("Fire");
        effect.iceMaterial = new Material("Ice");
        effect.hitMaterial = new Material("Hit");
        return card.gameObject;
    }

    /// <summary>
    /// Builds one side of the board at height y. toward is -1 for the player and 1 for the enemy,
    /// so each side mirrors the other. With the player at y = -300, the hand sits at local -150
    /// (-450 in the board) and the battle row at local 50 (-250). The enemy at 300 gets 450 and
    /// 250, which puts both battle rows between the two hands.
    /// </summary>
    static PlayerManager Side(string name, GameObject board, float y, bool enemy, GameObject cardPrefab)
    {
        var side = Node(name, board, 0, y);
        side.AddComponent<NetworkObject>();
        var player = side.AddComponent<PlayerManager>();
        player.Name = enemy ? "Jugador 2" : "Jugador 1";
        player.isEnemy = enemy;
        player.card_prefab = cardPrefab;
        player.deck = side.AddComponent<DeckManager>();
        float toward = enemy ? 1 : -1;
        player.HandPanel = Node(name + "Hand", side, 0, 150 * toward);
        // The hand, battle and graveyard panels each get their own NetworkObject. The battle panel
        // also holds ZoneBattle and PlayerTargetManager, and both point back at this player.
        player.HandPanel.AddComponent<NetworkObject>();
        player.HandPanel.AddComponent<HorizontalLayoutGroup>();
        player.BattlePanel = Node(name + "Battle", side, 0, -50 * toward);
        player.BattlePanel.AddComponent<NetworkObject>();
        player.BattlePanel.AddComponent<HorizontalLayoutGroup>();
        player.BattlePanel.AddComponent<ZoneBattle>().player = player;
        player.BattlePanel.AddComponent<PlayerTargetManager>().player = player;
        player.GraveyardPanel = Node(name + "Graveyard", side, 800, 0);
        player.GraveyardPanel.AddComponent<NetworkObject>();

        // The mana display and the life label share x = -800 and swap heights by toward. The
        // player's mana is at local y -50 and its life at 50, and the enemy's are the other way
        // round.
        var mana = Add<ManaManager>(name + "Mana", side);
        mana.transform.localPosition = new Vector3(-800, 50 * toward);
        mana.player = player;
        mana.ManaPanel = Node("Crystals", mana.gameObject);
        // Builds ten crystals, each with a Front child, matching TurnManager's default maxMana of
        // 10.
        for (int i = 0; i < 10; i++)
        {
            var crystal = Add<ManaInfo>("Crystal" + i, mana.ManaPanel);
            crystal.ManaFront = Node("Front", crystal.gameObject);
        }
        mana.CurrentMana = Label("Current", mana.gameObject);
        player.LifeText = Label(name + "Life", side);
        player.LifeText.transform.localPosition = new Vector3(-800, -50 * toward);
        return player;
    }

    /// <summary>
    /// Builds the duel board. When single is true, an AIManager is added to the enemy side, and
    /// TurnManager.onPlayersReady counts that as a second player.
    /// </summary>
    static void BuildBoard(bool single)
    {
        // The camera gets the MainCamera tag, which is the tag Unity's Camera.main looks up.
        var camera = Add<Camera>("Main Camera");
        camera.tag = "MainCamera";
        camera.gameObject.AddComponent<CameraManager>();
        var ui = Node("UIGame");
        var board = Add<BoardSetup>("Board", ui);
        board.tag = "boardUI";
        // One card prefab is shared by both sides.
        var cardPrefab = CardPrefab();
        var p1 = Side("P1", board.gameObject, -300, false, cardPrefab);
        var p2 = Side("P2", board.gameObject, 300, true, cardPrefab);
        if (single) p2.gameObject.AddComponent<AIManager>();
        // Fills BoardSetup's fields by name, as prefix plus part, such as p1Hand or p2Graveyard.
        // GetField with no flags finds public fields only, and a missing name returns null, so
        // SetValue throws.
        foreach (var (side, prefix) in new[] { (p1, "p1"), (p2, "p2") })
            foreach (var (part, go) in new[] { ("Side", side.gameObject), ("Hand", side.HandPanel), ("Battle", side.BattlePanel),
                ("Life", side.LifeText.gameObject), ("Mana", side.GetComponentInChildren<ManaManager>().gameObject), ("Graveyard", side.GraveyardPanel) })
                typeof(BoardSetup).GetField(prefix + part).SetValue(board, go);

        // The player slot takes P1 and the enemy slot takes P2; these are the Player1 and Player2
        // sides of TurnManager's turn order.
        var turn = Add<TurnManager>("Turn");
        turn.player = p1;
        turn.enemy = p2;

        var actions = Add<GameActionManager>("Actions", ui);
        actions.actionPanel = Node("ActionPanel", actions.gameObject);
        // The action entry prefab keeps its background Image on its own object, with the icon and
        // both avatars as children.
        actions.actionPrefab = Host.Prefab("Action").AddComponent<CardActionManager>();
        actions.actionPrefab.background = actions.actionPrefab.gameObject.AddComponent<Image>();
        actions.actionPrefab.icon = Add<Image>("Icon", actions.actionPrefab.gameObject);
        actions.actionPrefab.avatarOrigen = Add<Image>("Origen", actions.actionPrefab.gameObject);
        actions.actionPrefab.avatarDestine = Add<Image>("Destine", actions.actionPrefab.gameObject);

        var target = Add<TargetManager>("Target");
        target.targetPrefab = Host.Prefab("TargetMarker");
        target.targetPrefab.AddComponent<TargetSpin>();

        var arrow = Add<ActionTargetManager>("Arrow");
        arrow.point = Host.Prefab("ArrowPoint");
        arrow.point.AddComponent<PointManager>();
        arrow.arrow = Host.Prefab("ArrowHead");
        // The point and the head share PointManager, and only the head has isArow set.
        arrow.arrow.AddComponent<PointManager>().isArow = true;

        // The focus info is an Image object with CardFocusInfoManager, and its card prefab repeats
        // the card layout with a description text.
        var focus = Add<Image>("FocusInfo", ui).gameObject.AddComponent<CardFocusInfoManager>();
        focus.cardPrefab = Host.Prefab("FocusCard").AddComponent<CardFocusManager>();
        focus.cardPrefab.artwork = Add<Image>("Artwork", focus.cardPrefab.gameObject);
        focus.cardPrefab.nameText = Label("Name", focus.cardPrefab.gameObject);
        focus.cardPrefab.descriptionText = Label("Description", focus.cardPrefab.gameObject);
        focus.cardPrefab.panelAttack = Node("AttackPanel", focus.cardPrefab.gameObject);
        focus.cardPrefab.attackText = Label("Attack", focus.cardPrefab.panelAttack);
        focus.cardPrefab.panelHealth = Node("HealthPanel", focus.cardPrefab.gameObject);
        focus.cardPrefab.healthText = Label("Health", focus.cardPrefab.panelHealth);
        focus.cardPrefab.panelDesc = Node("DescriptionPanel", focus.cardPrefab.gameObject);

        var sound = Add<SoundManager>("Sound");
        sound.source = sound.gameObject.AddComponent<AudioSource>();
        sound.cardDraw = new AudioClip { name = "CardDraw" };
        sound.cardSet = new AudioClip { name = "CardSet" };
        sound.cardDestroy = new AudioClip { name = "CardDestroy" };
        sound.cardDamage = new AudioClip { name = "CardDamage" };

        var button = Add<ButtonPhaseManager>("TurnButton", ui);
        Add<Text>("Label", button.gameObject);
        // The turn button calls TurnManager.onNextTurn, which ignores clicks outside the local
        // player's turn or while actions are pending.
        button.gameObject.AddComponent<Button>().onClick.AddListener(turn.onNextTurn);
        // A MainMenuManager is present on the board as well.
        Node("MainMenu").AddComponent<MainMenuManager>();
    }
    #endregion
}
