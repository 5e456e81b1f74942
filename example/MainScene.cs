// The `main` scene (the first day) built in code from the game's classes: what Unity's scene file,
// prefabs and assets would hold, wired as the editor would. Art is placeholder objects with names.
// Build() resets the host, builds everything under inactive roots, points every SmartData reference
// at its asset and activates the roots. The helpers give the player's input from the host side.
using System.Collections.Generic;
using SmartData.SmartBehaviorMap.Data;
using SmartData.SmartBool.Data;
using SmartData.SmartCanvas.Data;
using SmartData.SmartEvent.Data;
using SmartData.SmartGameObject.Data;
using SmartData.SmartShopItem.Data;
using TMPro;
using UnityEngine;
using static ExampleKit;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Build creates an instance and Make fills its public fields, so that after activation callers can
/// reach every object, asset and shared variable of the scene. The input helpers at the bottom act
/// on those same fields (player, vacuum, interaction, dispensers, chest, door) and drive time only
/// through Host.Step and Host.Run.
/// </summary>
public class MainScene
{
    /// <summary>Layers: mouse rays and the host's mouse-over skip IgnoreRaycast; Interaction's mask is Interactable only
    /// (creatures and dispensers, whose roots carry an IInteractTrigger).</summary>
    public const int IgnoreRaycast = 2, Interactable = 8;

    // ---- scene objects ----
    public Camera camera;
    /// <summary>
    /// Make gives its post-process material the shader found as "Hidden/FocusFade".
    /// </summary>
    public FocusFadeImageEffect focusFade;
    public Canvas canvas;
    /// <summary>
    /// The catalogue starts inactive and is handed to GameManager as its catalogue panel. The shop
    /// tab is also the value of the inventoryTab variable, and the chest fills storageDisplayParent
    /// through its vertical layout group.
    /// </summary>
    public GameObject currentCreaturesUI, popupCenter, shopTab, catalogue, storageUI, storageDisplayParent;
    /// <summary>
    /// The player and door sit on IgnoreRaycast, so mouse rays pass through them. The door's box is
    /// a trigger, and the hammer is a loose physics object that can be picked up.
    /// </summary>
    public GameObject ground, door, player, hammer;
    public Interaction interaction;
    public Vacuum vacuum;
    public DirectionHint hint;
    public GameManager gameManager;
    public SoundManager soundManager;
    public PopupManager popupManager;
    public GameHintsConductor hints;
    public ParentManager parentManager;
    public PersonalityMap personalityMap;
    /// <summary>Hunger (built, the tutorial's first), Boredom (unbuilt, the tutorial's second), Energy (built).</summary>
    public ShopDispenser bananaDispenser, ballDispenser, coffeeDispenser;
    /// <summary>
    /// Kept in the order banana, ball, coffee. DispenserFor and Feed search it in this order, so
    /// the first dispenser whose item or category matches wins.
    /// </summary>
    public ShopDispenser[] dispensers;
    /// <summary>
    /// Shares the buildMode variable with every dispenser.
    /// </summary>
    public BuildModeHammer buildModeHammer;
    public PermanentInstallment installment;
    public StorageChest chest;
    public AttendanceController attendance;
    /// <summary>
    /// Holds one entry per creature type, in the order of types. ClickEntry looks an entry up by
    /// its myMonsterType.
    /// </summary>
    public EntryDataRef[] entries;
    public RandomSFX ambience;
    public Tutorial01 tutorial;

    // ---- assets ----
    /// <summary>cake: the tutorial's "expensive" third task (Hunger, sold nowhere: a banana meets it by category).</summary>
    public ShopItem banana, ball, coffee, cake;
    /// <summary>bart: the tutorial creature (Happy); grumpo (Grumpy); boss (Drowsy, with Boss). All in ParentManager's list.</summary>
    public MonsterType bart, grumpo, boss;
    /// <summary>
    /// Ordered bart, grumpo, boss. ParentManager gets its own list copy of it, and the attendance
    /// entries follow the same order.
    /// </summary>
    public MonsterType[] types;
    /// <summary>
    /// SoundManager gets storage, success and fail, in that order. Tasks name the success and fail
    /// clips by their names, and landingClip goes to every creature.
    /// </summary>
    public AudioClip storageClip, successClip, failClip, landingClip;
    /// <summary>
    /// These are prefab templates built with UI(null, …) or Prefab, so they never run as live scene
    /// objects themselves.
    /// </summary>
    public GameObject taskUIPrefab, iconPrefab, pointerPrefab, storageDisplayPrefab;

    // ---- variables (shared by writers and readers) ----
    /// <summary>paused: Creature.paused, Moods.paused, Tutorial01.m_IsPaused. disableLifedraining: Creature.m_DisableLifedraining
    /// and Tutorial01.m_DisableMoodDraining. disableInventory: Tutorial01 and the shop tab's button.</summary>
    public BoolVar paused, disableWASD, disablePickingUp, disableMoods, disableParents, disableInventory, disableLifedraining,
        disableDayCycle, buildMode;
    /// <summary>gamePaused: Behavior / MoodChangeUI pause toggle. stopTutorial: Tutorial01.stopTutorial and the popups' DismissOnEvent.</summary>
    public EventVar gamePaused, stopTutorial, itemStored;
    /// <summary>
    /// Make gives playerVar, parentManagerVar and inventoryTab values itself. The others are only
    /// wired to writers and readers and start unset here.
    /// </summary>
    public GameObjectVar playerVar, parentManagerVar, leavingCreature, pickedUp, thrown, activeBart, inventoryTab, placedItem, hintTarget;
    public ShopItemVar purchased;
    /// <summary>
    /// Set to the scene canvas before any creature prefab is built, so every task, mood and
    /// mood-change UI that reads it finds the canvas.
    /// </summary>
    public CanvasVar canvasVar;
    public BehaviorMapVar behaviorMap;

    /// <summary>
    /// Collects every object made by Root. All of them stay inactive until the last step of Make
    /// activates them in creation order.
    /// </summary>
    readonly List<GameObject> roots = new List<GameObject>();

    /// <summary>
    /// The host is reset and Unity's random stream is seeded before anything is built. Any random
    /// choice made during building or afterwards then repeats for the same seed.
    /// </summary>
    public static MainScene Build(int seed = 1)
    {
        Host.Reset();
        Random.InitState(seed);
        var s = new MainScene();
        // All building runs in the instance method, so the helpers can fill and read this
        // instance's fields.
        s.Make();
        return s;
    }

    // ================= building =================
    static Sprite Sp(string name) => new Sprite { name = name };
    /// <summary>
    /// A shorthand that keeps the many AddComponent calls short.
    /// </summary>
    static T Add<T>(GameObject go) where T : Component => go.AddComponent<T>();

    /// <summary>
    /// The root is created inactive. Components added to it get no Awake or OnEnable until Make's
    /// final loop, so every field and SmartData reference is already set when they first run.
    /// </summary>
    GameObject Root(string name, Vector3 pos, string tag = null, int layer = 0)
    {
        var go = new GameObject(name) { tag = tag, layer = layer };
        go.SetActive(false);
        go.transform.position = pos;
        roots.Add(go);
        return go;
    }
    /// <summary>A template: made a prefab while empty, so components added later get no lifecycle.</summary>
    static GameObject Prefab(string name, string tag = null, int layer = 0) => Host.MakePrefab(new GameObject(name) { tag = tag, layer = layer });
    /// <summary>
    /// A negative layer means the child inherits the parent's layer. For example, a creature's Rig
    /// and Model stay on Interactable, while its TaskTrigger asks for IgnoreRaycast explicitly.
    /// </summary>
    static GameObject Child(GameObject parent, string name, Vector3 pos = default(Vector3), int layer = -1)
    {
        var go = new GameObject(name) { layer = layer < 0 ? parent.layer : layer };
        // Parenting with worldPositionStays false and then setting localPosition places pos
        // relative to the parent.
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = pos;
        return go;
    }
    /// <summary>
    /// With a null parent, the element becomes a prefab template instead of a scene child. An Image
    /// is added only when a sprite name is given.
    /// </summary>
    static GameObject UI(GameObject parent, string name, string sprite = null)
    {
        var go = parent != null ? Child(parent, name) : Prefab(name);
        Add<RectTransform>(go);
        if (sprite != null) Add<Image>(go).sprite = Sp(sprite);
        return go;
    }
    /// <summary>
    /// The text goes on a new child named `name`, not on the parent itself.
    /// </summary>
    static TMP_Text Text(GameObject parent, string name, string text)
    {
        var t = Add<TMP_Text>(Child(parent, name));
        t.text = text;
        return t;
    }
    static BoxCollider Box(GameObject go, Vector3 size, bool trigger = false)
    {
        var b = Add<BoxCollider>(go);
        b.size = size;
        b.isTrigger = trigger;
        return b;
    }

    /// <summary>
    /// The order matters. Variables come first because items, creatures, popups and dispensers wire
    /// to them. Creature types need the UI prefabs, the halo and the controller. The tutorial is
    /// wired last because it refers to dispensers, bart and the popups. Activation comes at the
    /// very end.
    /// </summary>
    void Make()
    {
        // variables
        paused = Asset<BoolVar>("Paused"); disableWASD = Asset<BoolVar>("DisableWASD"); disablePickingUp = Asset<BoolVar>("DisablePickingUp");
        disableMoods = Asset<BoolVar>("DisableMoods"); disableParents = Asset<BoolVar>("DisableParents");
        disableInventory = Asset<BoolVar>("DisableInventory"); disableLifedraining = Asset<BoolVar>("DisableLifedraining");
        disableDayCycle = Asset<BoolVar>("DisableDayCycle"); buildMode = Asset<BoolVar>("BuildMode");
        gamePaused = Asset<EventVar>("GamePaused"); stopTutorial = Asset<EventVar>("StopTutorial"); itemStored = Asset<EventVar>("ItemStored");
        playerVar = Asset<GameObjectVar>("Player"); parentManagerVar = Asset<GameObjectVar>("ParentManager");
        leavingCreature = Asset<GameObjectVar>("LeavingCreature"); pickedUp = Asset<GameObjectVar>("PickedUp");
        thrown = Asset<GameObjectVar>("Thrown"); activeBart = Asset<GameObjectVar>("ActiveBart");
        inventoryTab = Asset<GameObjectVar>("InventoryTab"); placedItem = Asset<GameObjectVar>("PlacedItem");
        hintTarget = Asset<GameObjectVar>("TutorialHintTarget"); purchased = Asset<ShopItemVar>("PurchasedItem");
        canvasVar = Asset<CanvasVar>("MainCanvas"); behaviorMap = Asset<BehaviorMapVar>("BehaviorMap");

        storageClip = new AudioClip { name = "Storage" }; successClip = new AudioClip { name = "TaskSuccess" };
        failClip = new AudioClip { name = "TaskFailed" }; landingClip = new AudioClip { name = "Landing" };

        // items: effects per mood (hunger, boredom, energy) per second of eating
        banana = Item("Banana", ShopItem.Category.Hunger, 20, 0, 5);
        // The ball's negative energy entry lowers energy. Cake gets no dispenser below, so the
        // only way to meet its task is with another Hunger item.
        ball = Item("Ball", ShopItem.Category.Boredom, 0, 20, -5);
        coffee = Item("Coffee", ShopItem.Category.Energy, 0, 5, 20);
        cake = Item("Cake", ShopItem.Category.Hunger, 40, 10, 0);

        // camera
        var cam = Root("Main Camera", new Vector3(0, 12, -13), "MainCamera");
        // Pitched 45 degrees down from (0, 12, -13), looking over the room centred on the origin.
        cam.transform.rotation = Quaternion.Euler(45, 0, 0);
        camera = Add<Camera>(cam);
        focusFade = Add<FocusFadeImageEffect>(cam);
        focusFade.m_PostProcessMat = new Material(Shader.Find("Hidden/FocusFade"));

        // canvas: creature icons, popup centre, shop tab + catalogue, storage UI
        var cv = Root("Canvas", Vector3.zero);
        Add<RectTransform>(cv);
        canvas = Add<Canvas>(cv);
        canvasVar.value = canvas;
        currentCreaturesUI = UI(cv, "CurrentCreatures");
        // The tag is set here, but the code shown never looks it up.
        currentCreaturesUI.tag = "CurrentCreaturesUI";
        popupCenter = UI(cv, "PopupCenter");
        shopTab = UI(cv, "ShopTab", "ShopTab");
        var flash = Add<FlashImageColor>(shopTab);
        flash.m_Color1 = new Color(1, 0.85f, 0.2f, 1); flash.m_Color2 = Color.white;
        catalogue = UI(cv, "Catalogue", "CataloguePanel");
        // One text per sold item: the child is named after the asset and shows objname. Cake is
        // left out.
        foreach (var it in new[] { banana, ball, coffee }) Text(catalogue, it.name, it.objname);
        // Hidden until GameManager.ToggleCatalogue is called through the shop tab's button.
        catalogue.SetActive(false);
        inventoryTab.value = shopTab;
        storageUI = UI(cv, "StorageUI", "StoragePanel");
        storageDisplayParent = UI(storageUI, "Items");
        // The layout group lives on the Items child, and ForceUpdateCanvas on the panel gets a
        // reference to it.
        Add<ForceUpdateCanvas>(storageUI).m_LayoutGroup = Add<VerticalLayoutGroup>(storageDisplayParent);

        // UI prefabs
        taskUIPrefab = UI(null, "TaskUI", "TaskIcon");
        // Both result sprites are set here. The Dim and Timer children below complete the
        // template.
        var taskUI = Add<TaskUI>(taskUIPrefab);
        taskUI.m_SuccessSprite = Sp("TaskSuccess"); taskUI.m_FailedSprite = Sp("TaskFailed");
        UI(taskUIPrefab, "Dim", "TaskIcon");
        Text(taskUIPrefab, "Timer", "");
        iconPrefab = UI(null, "CreatureIcon", "Icon");
        // The leaving marker starts hidden inside the icon template.
        UI(iconPrefab, "Leaving", "LeavingMarker").SetActive(false);
        UI(iconPrefab, "Arrow", "Arrow");
        // These three templates are shared by every creature type, going to MoodSummary,
        // MoodChangeUI and MoodUI respectively.
        var face = UI(null, "MoodFace", "Neutral");
        var change = UI(null, "MoodChange", "MoodUp");
        var bars = UI(null, "MoodBars");
        // One bar per mood, in the same hunger, boredom, energy order as the item effects.
        foreach (var n in new[] { "Hunger", "Boredom", "Energy" }) UI(bars, n, n + "Bar");
        var halo = Prefab("LeavingHalo");
        Add<ParticleSystem>(halo);
        // The pointer carries its own Canvas, and FollowWorldInScreen moves its Arrow child to 1.5
        // units above the followed world point.
        pointerPrefab = Prefab("Pointer");
        Add<Canvas>(pointerPrefab);
        var follow = Add<FollowWorldInScreen>(pointerPrefab);
        follow.m_PointerObject = UI(pointerPrefab, "Arrow", "PointerArrow").transform;
        follow.m_WorldOffset = new Vector3(0, 1.5f, 0);
        storageDisplayPrefab = UI(null, "StoredItem", "None");
        Add<Button>(storageDisplayPrefab);
        var display = Add<StorageItemDisplay>(storageDisplayPrefab);
        display.m_NameField = Text(storageDisplayPrefab, "Name", "");
        display.m_Effects = Text(storageDisplayPrefab, "Effects", "");

        // creature types: each prefab's Creature.monsterType is its own type
        var controller = new RuntimeAnimatorController { animationClips = new[] { new AnimationClip { name = "Eat" } } };
        // The value modifiers are 1, 1.5 and 3. All three types share one animator controller that
        // holds a single Eat clip.
        bart = Creature("Bart", Personality.Happy, 1, controller, halo, face, change, bars, false);
        grumpo = Creature("Grumpo", Personality.Grumpy, 1.5f, controller, halo, face, change, bars, false);
        // Only the boss passes true, which gives it the 40–50 lifespan range and the Boss
        // component.
        boss = Creature("Boss", Personality.Drowsy, 3, controller, halo, face, change, bars, true);
        types = new[] { bart, grumpo, boss };

        // the room: ground, low walls, the door by the parents' drop-off point
        ground = Root("Ground", new Vector3(0, -0.5f, 0), "Ground");
        // A 1-unit-thick box centred at y -0.5, so the floor's top is at y 0 and spans 20 by 16.
        Box(ground, new Vector3(20, 1, 16));
        // Each entry is {x, z, width, depth}. For example, {-9, 0, 1, 14} makes a wall at x -9
        // that is 1 wide and 14 deep. Its 1.5 height, centred at y 0.75, sits on the floor top.
        // Walls are on IgnoreRaycast.
        foreach (var w in new[] { new[] { -9f, 0, 1, 14 }, new[] { 9f, 0, 1, 14 }, new[] { 0, -7f, 18, 1 }, new[] { 0, 7f, 18, 1 } })
            Box(Root("Wall", new Vector3(w[0], 0.75f, w[1]), null, IgnoreRaycast), new Vector3(w[2], 1.5f, w[3]));
        // At x -8, just inside the left wall at -9 and near the ParentManager drop-off at x -6.
        // Its trigger box is what CarryToDoor walks into.
        door = Root("Door", new Vector3(-8, 1, 0), "Door", IgnoreRaycast);
        Box(door, new Vector3(1, 2, 2), true);

        // player: Interaction (its nearby sphere takes the player's layer, so IgnoreRaycast), Vacuum, direction hint
        player = Root("Player", new Vector3(0, 0, -4), "Player", IgnoreRaycast);
        // A 2-high box centred at y 1 spans the player from the floor to y 2.
        Add<BoxCollider>(player).center = new Vector3(0, 1, 0);
        player.GetComponent<BoxCollider>().size = new Vector3(0.6f, 2, 0.6f);
        interaction = Add<Interaction>(player);
        interaction.m_InteractSphereRadius = 2;
        // Shifting 1 by Interactable gives 256, a mask that selects layer 8 only.
        interaction.m_InteractLayerMask = 1 << Interactable;
        vacuum = Add<Vacuum>(player);
        // The same pickedUp and thrown variables are handed to the tutorial, so it sees every
        // pick-up and throw.
        vacuum.m_PickedUp.SetAsset(pickedUp);
        vacuum.m_Thrown.SetAsset(thrown);
        var hintGo = Child(player, "DirectionHint", new Vector3(0, 0.05f, 0));
        Add<MeshRenderer>(hintGo).sharedMaterial = new Material(Shader.Find("HintArrow"));
        hint = Add<DirectionHint>(hintGo);
        hint.m_PulseColor = new Color(1, 0.8f, 0.2f, 1);
        // The pulse goes 0.2 → 1 → 0.2 over one unit of time and loops.
        hint.m_PulseCurve = new AnimationCurve(new Keyframe(0, 0.2f), new Keyframe(0.5f, 1), new Keyframe(1, 0.2f)) { postWrapMode = WrapMode.Loop };
        // Each relay on hintTarget repoints the hint. A null or destroyed object clears it,
        // because Unity objects test false in that case.
        hintTarget.relay.AddListener(go => hint.m_Target = go ? go.transform : null);
        playerVar.value = player;

        // GameManager: day cycle, sounds, popups, day hints
        var gm = Root("GameManager", Vector3.zero);
        gameManager = Add<GameManager>(gm);
        gameManager.m_DayLength = 20;
        gameManager.m_DisableDayCycle.SetAsset(disableDayCycle);
        gameManager.m_CataloguePanel = catalogue;
        gameManager.m_DisableInventory.SetAsset(disableInventory);
        // The shop tab's button is what opens and closes the catalogue. ClickShopTab clicks it.
        Add<Button>(shopTab).onClick.AddListener(gameManager.ToggleCatalogue);
        Add<AudioSource>(gm);
        soundManager = Add<SoundManager>(gm);
        soundManager.m_Clips = new[] { storageClip, successClip, failClip };
        popupManager = Add<PopupManager>(gm);
        popupManager.m_Center = popupCenter.transform;
        hints = Add<GameHintsConductor>(gm);
        // Hint popups pass false, so each gets its own Canvas and no stop-tutorial dismissal.
        hints.m_DayEndTutorial_Prefab = PopupPrefab("DayEndPopup", "The day is ending: take every creature to the door", false);
        Add<FirstDayEndPopup>(hints.m_DayEndTutorial_Prefab);
        hints.m_SecondDayReadyPopup = PopupPrefab("SecondDayReadyPopup", "Everyone went home. Ready for the second day!", false);
        hints.m_SecondDayStartStoragePopup = PopupPrefab("StorageHintPopup", "Throw spare items into the chest to store them", false);
        hints.m_DisableParents.SetAsset(disableParents);

        // Placed at x -6 with its drop-off child 0.6 above, between the room and the door.
        var pm = Root("ParentManager", new Vector3(-6, 0, 0), "ParentManager");
        parentManager = Add<ParentManager>(pm);
        // A copy, so changes to ParentManager's list leave types untouched.
        parentManager.m_MonsterTypes = new List<MonsterType>(types);
        parentManager.m_DropOffPoint = Child(pm, "DropOff", new Vector3(0, 0.6f, 0)).transform;
        parentManager.m_DropOffInterval = 5;
        parentManager.m_DisableParents.SetAsset(disableParents);
        parentManager.m_LeavingCreature.SetAsset(leavingCreature);
        parentManagerVar.value = pm;

        personalityMap = Add<PersonalityMap>(Root("PersonalityMap", Vector3.zero));
        // Creatures' Behavior reads the personality map through this variable.
        behaviorMap.value = personalityMap;

        // All three stand at z 5, spaced at x -4, 0 and 4. The ball dispenser starts unbuilt,
        // which the tutorial's second task relies on.
        bananaDispenser = Dispenser(banana, -4, true);
        ballDispenser = Dispenser(ball, 0, false);
        coffeeDispenser = Dispenser(coffee, 4, true);
        dispensers = new[] { bananaDispenser, ballDispenser, coffeeDispenser };

        hammer = Root("Hammer", new Vector3(2, 0.15f, -2));
        Add<Rigidbody>(hammer).mass = 0.5f;
        Box(hammer, new Vector3(0.8f, 0.3f, 0.3f));
        // Carries Obj like the item prefabs, without an item assigned.
        Add<Obj>(hammer);
        buildModeHammer = Add<BuildModeHammer>(hammer);
        buildModeHammer.m_BuildMode.SetAsset(buildMode);

        var couch = Root("Couch", new Vector3(-3, 0.25f, -3), "PermanentInstallment");
        Box(couch, new Vector3(2, 0.5f, 1));
        installment = Add<PermanentInstallment>(couch);
        installment.m_Spots = new[] { new Vector3(-0.6f, 0.15f, -0.95f), new Vector3(0.6f, 0.15f, -0.95f) };
        installment.m_FacePoint = new Vector3(0, 0.15f, -3);
        // Effects in the hunger, boredom, energy order: nothing for hunger, 6 for boredom, 3 for
        // energy.
        installment.effects = new float[] { 0, 6, 3 };
        installment.personalityBias = Personality.Drowsy;

        // storage chest: thrown items are stored, the UI shows while the player is near
        var ch = Root("Chest", new Vector3(6, 0.75f, -3));
        // A 1.5-unit box centred at y 0.75, so it stands on the floor. ThrowIntoChest throws at it
        // from 3 units away.
        Box(ch, new Vector3(1.5f, 1.5f, 1));
        var label = Child(ch, "Label", new Vector3(0, 1.2f, 0));
        Add<TMP_Text>(label).text = "Storage";
        // The label is shown on hover through DisplayNameEffectOnHover, not always visible.
        Add<DisplayNameEffectOnHover>(ch).m_InfoGameObject = label;
        chest = Add<StorageChest>(ch);
        chest.m_StorageUI = storageUI.transform;
        chest.m_StorageDisplayPrefab = storageDisplayPrefab;
        chest.m_StorageDisplayParent = storageDisplayParent.transform;
        chest.m_Player.SetAsset(playerVar);
        chest.m_TakeOutPoint = new Vector3(0, 1, -1.2f);
        chest.m_GlobalItemStoredEvent.SetAsset(itemStored);
        chest.m_LidTransform = Child(ch, "Lid", new Vector3(0, 0.75f, 0)).transform;
        // The lid swings between identity (closed) and -70 degrees about x (open).
        chest.m_LidOpenAngle = Quaternion.Euler(-70, 0, 0);
        chest.m_LidCloseAngle = Quaternion.identity;

        // attendance book: an entry per creature type
        var att = Root("NewAttendanceCanvas", Vector3.zero);
        Add<Canvas>(att);
        attendance = Add<AttendanceController>(att);
        attendance.m_DetailText = Text(att, "DetailName", "");
        attendance.m_DetailImage = Add<Image>(UI(att, "DetailImage"));
        // Each type gets a button entry named "Entry " plus its known name, with a name text and
        // an EntryDataRef pointing back at the type.
        entries = System.Array.ConvertAll(types, t =>
        {
            var e = UI(att, "Entry " + t.KnownName, t.KnownName + "Icon");
            Add<Button>(e);
            Text(e, "Name", t.KnownName);
            var r = Add<EntryDataRef>(e);
            r.myMonsterType = t;
            return r;
        });

        var amb = Root("Ambience", new Vector3(0, 3, 8));
        Add<AudioSource>(amb);
        ambience = Add<RandomSFX>(amb);
        // Set assigns the clip by member name, as it does for the creature's landingClip.
        Set(ambience, "audioClip", new AudioClip { name = "Birds" });

        tutorial = Add<Tutorial01>(Root("Tutorial", Vector3.zero));
        // Runs after every dispenser, item, creature type and variable exists, because it refers
        // to all of them.
        WireTutorial();

        // Activation runs in creation order: camera, canvas, room, player, managers, dispensers,
        // hammer, couch, chest, attendance, ambience, then tutorial.
        foreach (var r in roots) r.SetActive(true);
    }

    /// <summary>
    /// Makes the item asset and a template prefab for it. The prefab is tagged "Object", and Buy
    /// finds newly spawned items by that tag.
    /// </summary>
    ShopItem Item(string name, ShopItem.Category category, float hunger, float boredom, float energy)
    {
        var it = Asset<ShopItem>(name);
        it.itemCategory = category;
        // Effects follow the hunger, boredom, energy order used throughout. For example, Banana
        // becomes {20, 0, 5}.
        it.effects = new[] { hunger, boredom, energy };
        it.interactAnim = new AnimationClip { name = "Eat" + name };
        it.UISprite = Sp(name);
        it.objname = name;
        it.Prefab = Prefab(name, "Object");
        Add<Rigidbody>(it.Prefab).mass = 0.3f;
        Add<SphereCollider>(it.Prefab).radius = 0.25f;
        Add<Obj>(it.Prefab).item = it;
        return it;
    }

    ShopDispenser Dispenser(ShopItem item, float x, bool built)
    {
        // Placed on the Interactable layer so Interaction's mask and sphere include it. The 2-high
        // box centred at y 1 stands on the floor.
        var go = Root(item.name + "Dispenser", new Vector3(x, 1, 5), null, Interactable);
        Box(go, new Vector3(1, 2, 1));
        var label = Child(go, "Label", new Vector3(0, 1.4f, 0));
        Add<TMP_Text>(label).text = item.objname;
        // The name label is shown through EnableOnInteraction rather than always.
        Add<EnableOnInteraction>(go).m_Target = label;
        var d = Add<ShopDispenser>(go);
        d.m_Item = item;
        // The outlet is 0.5 down and 1 toward -z, the side facing the room and the player.
        d.m_Outlet = Child(go, "Outlet", new Vector3(0, -0.5f, -1)).transform;
        d.m_BuildMode.SetAsset(buildMode);
        d.m_PurchasedItem.SetAsset(purchased);
        // An unbuilt dispenser is what BuildDispenser changes by clicking it in build mode.
        d.m_DispenserBuilt = built;
        return d;
    }

    /// <summary>
    /// Creates the type asset and its prefab on the Interactable layer at half scale. It adds
    /// physics, the task trigger, the face rig, the model and every creature component, all wired
    /// to the shared variables.
    /// </summary>
    MonsterType Creature(string name, Personality personality, float value, RuntimeAnimatorController controller,
        GameObject halo, GameObject face, GameObject change, GameObject bars, bool isBoss)
    {
        var t = Asset<MonsterType>(name);
        t.personality = personality; t.KnownName = name; t.KnownSprite = Sp(name); t.ValueModifier = value; t.UiIconPrefab = iconPrefab;
        var go = t.Prefab = Prefab(name, "Monster", Interactable);
        go.transform.localScale = Vector3.one * 0.5f;
        Add<Rigidbody>(go);
        // Unity scales the radius with the transform, so this 0.8 becomes 0.4 in the world at half
        // scale.
        Add<SphereCollider>(go).radius = 0.8f;
        // The task trigger is put on IgnoreRaycast explicitly so mouse rays skip it. The Rig and
        // Model children keep the creature's layer.
        var trigger = Add<SphereCollider>(Child(go, "TaskTrigger", default(Vector3), IgnoreRaycast));
        trigger.isTrigger = true;
        trigger.radius = 2;
        var rig = Child(go, "Rig");
        Child(rig, "CTRL_Eyes", new Vector3(0.05f, 0.02f, 0));
        Child(rig, "CTRL_Mouth", new Vector3(0.1f, 0.04f, 0));
        var model = Child(go, "Model");
        // Each part's material uses a shader found by type name plus part name.
        foreach (var n in new[] { "Body", "Eyes", "Mouth" }) Add<MeshRenderer>(Child(model, n)).sharedMaterial = new Material(Shader.Find(name + n));
        Add<Animator>(go).runtimeAnimatorController = controller;
        Add<AudioSource>(go);

        var c = Add<Creature>(go);
        c.monsterType = t;
        c.paused.SetAsset(paused);
        c.m_DisableLifedraining.SetAsset(disableLifedraining);
        c.isLeavingHaloPrefab = halo;
        c.m_LeavingCreature.SetAsset(leavingCreature);
        // The boss lives 40–50, the others 12–16.
        c.lifespanMin = isBoss ? 40 : 12;
        c.lifespanMax = isBoss ? 50 : 16;
        Set(c, "landingClip", landingClip);
        var moods = Add<Moods>(go);
        // These two are assigned as plain references, not through SetAsset like the other
        // variables.
        moods.paused = paused;
        moods.DisableMoods = disableMoods;
        var b = Add<Behavior>(go);
        b.behaviorMap.SetAsset(behaviorMap);
        b.m_OnGamePausedListener.SetAsset(gamePaused);
        var task = Add<CreatureTask>(go);
        task.canvas.SetAsset(canvasVar);
        task.m_TaskUIPrefab = taskUIPrefab;
        // Equal weights for the three categories.
        task.m_CategoryWeight = new float[] { 1, 1, 1 };
        task.m_TaskCooldown = 3;
        task.m_AvailibleDuration = 15;
        // Audio is referred to by clip name, matching the clips given to SoundManager.
        task.m_SuccessAudioName = successClip.name;
        task.m_FailedAudioName = failClip.name;
        Add<CreatureScore>(go);
        var ms = Add<MoodSummary>(go);
        ms.canvas.SetAsset(canvasVar);
        ms.UIprefab = face;
        ms.happy = Sp("Happy"); ms.neutral = Sp("Neutral"); ms.sad = Sp("Sad");
        var mc = Add<MoodChangeUI>(go);
        mc.prefab = change;
        mc.increaseSprite = Sp("MoodUp"); mc.decreaseSprite = Sp("MoodDown");
        mc.canvas.SetAsset(canvasVar);
        mc.m_OnGamePausedListener.SetAsset(gamePaused);
        var mu = Add<MoodUI>(go);
        mu.canvas.SetAsset(canvasVar);
        mu.m_BarsPrefab = bars;
        Add<TextureAnimator>(go);
        if (isBoss)
        {
            var bs = Add<Boss>(go);
            // The boss asks for Hunger, Boredom and Energy in that order, with scores 10, 20 and
            // 30.
            bs.m_TaskOrder = new List<ShopItem.Category> { ShopItem.Category.Hunger, ShopItem.Category.Boredom, ShopItem.Category.Energy };
            bs.m_ScoreOrder = new List<int> { 10, 20, 30 };
        }
        return t;
    }

    /// <summary>A popup: panel Image, text, Popup. Tutorial popups are also dismissed by the stop-tutorial event;
    /// hint popups (instantiated without a parent) carry their own Canvas.</summary>
    GameObject PopupPrefab(string name, string text, bool tutorialPopup = true)
    {
        // Always a template, because UI gets a null parent here.
        var go = UI(null, name, "PopupPanel");
        if (!tutorialPopup) Add<Canvas>(go);
        Text(go, "Text", text);
        Add<Popup>(go);
        // Only tutorial popups listen for stopTutorial.
        if (tutorialPopup) Add<DismissOnEvent>(go).OnEvent.SetAsset(stopTutorial);
        return go;
    }

    void WireTutorial()
    {
        var t = tutorial;
        t.m_IsPaused.SetAsset(paused); t.m_DisableWASD.SetAsset(disableWASD); t.m_DisablePickingUp.SetAsset(disablePickingUp);
        t.m_DisableMoods.SetAsset(disableMoods); t.m_DisableParents.SetAsset(disableParents);
        t.m_DisableInventory.SetAsset(disableInventory); t.m_DisableMoodDraining.SetAsset(disableLifedraining);
        t.m_DisableDayCycle.SetAsset(disableDayCycle);
        t.m_Player.SetAsset(playerVar); t.m_ParentManager.SetAsset(parentManagerVar); t.m_LeavingCreature.SetAsset(leavingCreature);
        t.m_PickedUpTarget.SetAsset(pickedUp); t.m_ThrownTarget.SetAsset(thrown); t.m_ActiveBart.SetAsset(activeBart);
        t.m_InventoryTab.SetAsset(inventoryTab); t.m_PlacedItem.SetAsset(placedItem); t.m_TutorialHintTarget.SetAsset(hintTarget);
        t.stopTutorial.SetAsset(stopTutorial);
        t.m_TutorialBart = bart;
        t.m_FirstTask = banana; t.m_SecondUnbuiltTask = ball; t.m_ThirdExpensiveTask = cake;
        t.m_FirstTaskDispenser = bananaDispenser.gameObject;
        t.m_FirstDesireDispenser = bananaDispenser;
        t.m_SecondUnbuiltDispenser = ballDispenser;
        // The ball and coffee dispensers form the second step's disable list.
        t.m_SecondUnbuiltDisableDispensers = new List<ShopDispenser> { ballDispenser, coffeeDispenser };
        t.m_PointerPrefab = pointerPrefab;

        t.m_WalkWASDAndPickupBart = PopupPrefab("WalkPopup", "Walk over to Bart with WASD");
        // This popup is dismissed when the player stands beside the active Bart, through the
        // playerVar and activeBart variables.
        var beside = Add<DismissWhenPlayerBesideBart>(t.m_WalkWASDAndPickupBart);
        beside.m_Player.SetAsset(playerVar);
        beside.m_Bart.SetAsset(activeBart);
        t.m_FirstBartAppears = PopupPrefab("BartAppearsPopup", "Bart is here! Vacuum him up");
        t.m_LeftClickThrowBart = PopupPrefab("ThrowPopup", "Left click to throw Bart into the room");
        t.m_OpenCatelogueTutorial = PopupPrefab("CataloguePopup", "Open the catalogue");
        Add<DismissOnClickShop>(t.m_OpenCatelogueTutorial).m_ShopTab.SetAsset(inventoryTab);
        t.m_FirstDesireBananaPopup = PopupPrefab("BananaPopup", "Bart is hungry: buy a banana at the dispenser");
        // Despite its name, this component is set to the banana and dismisses the banana popup
        // when it shows up as the purchased item.
        var pizza = Add<DismissOnPurchasePizza>(t.m_FirstDesireBananaPopup);
        pizza.m_OnPurchasedPizza.SetAsset(purchased);
        pizza.m_TargetShopItem = banana;
        t.m_FirstDesireFeedPopup = PopupPrefab("FeedPopup", "Drop the banana on Bart");
        t.m_UnbuiltDesire = PopupPrefab("BuildPopup", "Pick up the hammer and build the ball dispenser");
        // Built as a hint popup with its own Canvas, then given the stop-tutorial dismissal by
        // hand on the next lines.
        t.m_TaskReminderPopup = PopupPrefab("TaskReminderPopup", "Bart wants a ball", false);
        Add<DismissOnEvent>(t.m_TaskReminderPopup).OnEvent.SetAsset(stopTutorial);
        t.m_ThirdExpensiveTaskPopup = PopupPrefab("CakePopup", "Bart wants cake! Any hunger item will do");
        t.m_ParentsPickup = PopupPrefab("ParentsPopup", "Bart's parents are here: carry him to the door");
    }

    // ================= the player's input, from the host side =================
    static Vector3 Flat(Vector3 v) { v.y = 0; return v; }

    /// <summary>Turns the player toward a point (about the vertical axis).</summary>
    public void Face(Vector3 point)
    {
        // Only the horizontal direction counts. When the point is within 0.001 units horizontally,
        // the rotation is left alone, since LookRotation needs a non-zero direction.
        var d = Flat(point - player.transform.position);
        if (d.sqrMagnitude > 1e-6f) player.transform.rotation = Quaternion.LookRotation(d.normalized);
    }

    /// <summary>Walks (moves) the player to a ground point.</summary>
    public void WalkTo(Vector3 point) => player.transform.position = Flat(point);

    /// <summary>Walks the player to `distance` from the target on the side it stands, facing the target.</summary>
    public void WalkTo(GameObject target, float distance)
    {
        // Example: player at (0,0,-4), target at (4,1,5), distance 2. d = (4,0,9)/9.85 ≈
        // (0.406,0,0.914), so the player ends at about (3.19, 0, 3.17), facing d.
        var t = target.transform.position;
        var d = Flat(t - player.transform.position);
        // When the player already stands on the target, its current forward is used as the
        // direction.
        d = d.sqrMagnitude < 1e-6f ? player.transform.forward : d.normalized;
        player.transform.position = Flat(t - d * distance);
        player.transform.rotation = Quaternion.LookRotation(d);
    }

    /// <summary>Vacuums the object up (Vacuum.target + VacuumUp) and runs a frame.</summary>
    public void PickUp(GameObject go)
    {
        // Only sets the target and calls VacuumUp, then runs one frame so the pick-up takes
        // effect.
        vacuum.target = go;
        vacuum.VacuumUp();
        Host.Step();
    }

    /// <summary>Runs a frame (the held object follows the player's hold), throws it (forward and a little up at
    /// m_ThrowSpeed) and runs a frame.</summary>
    public void Throw()
    {
        // The first frame lets the held object settle at the hold, and the last lets the throw
        // take effect.
        Host.Step();
        vacuum.Throw();
        Host.Step();
    }

    public void ThrowAt(GameObject target)
    {
        // Turns first, so the throw goes along the line from player to target.
        Face(target.transform.position);
        Throw();
    }

    /// <summary>As Throw, at speed 0: lets go of what is held where it hangs.</summary>
    public void Drop()
    {
        Host.Step();
        // The speed is restored right after the call, so later throws use the configured value.
        float speed = vacuum.m_ThrowSpeed;
        vacuum.m_ThrowSpeed = 0;
        vacuum.Throw();
        vacuum.m_ThrowSpeed = speed;
        Host.Step();
    }

    /// <summary>Walks so that the held object hangs over the target and drops it there.</summary>
    public void DropOn(GameObject target)
    {
        // Walking to the hold offset's z distance facing the target brings the hold point over it.
        WalkTo(target, vacuum.m_HoldOffset.z);
        Drop();
    }

    /// <summary>Puts the mouse on the object's screen point.</summary>
    public void MouseOver(GameObject go) => Input.mousePosition = Camera.main.WorldToScreenPoint(go.transform.position);

    /// <summary>Mouse over the object, then Interaction's hover (mood bars on creatures).</summary>
    public void Hover(GameObject go)
    {
        // The mouse must be placed first, because the hover works from the current mouse position.
        MouseOver(go);
        interaction.InteractMouseHover();
    }

    /// <summary>Walks up to the dispenser, clicks its top through Interaction (build in build mode, else buy); runs a frame.</summary>
    public void ClickDispenser(ShopDispenser d)
    {
        // Walks to 2 units away first. The aim point 0.8 above the centre is near the top of the
        // 2-high box, which spans y 0 to 2.
        WalkTo(d.gameObject, 2);
        Input.mousePosition = Camera.main.WorldToScreenPoint(d.transform.position + Vector3.up * 0.8f);
        interaction.InteractMouseClick();
        Host.Step();
    }

    /// <summary>Buys one item at the dispenser; returns the spawned item, or null if nothing was sold.</summary>
    public GameObject Buy(ShopDispenser d)
    {
        // Items are found by the "Object" tag from a before-and-after snapshot. If several new
        // items appear, only the first one found is returned.
        var before = new HashSet<GameObject>(GameObject.FindGameObjectsWithTag("Object"));
        ClickDispenser(d);
        foreach (var go in GameObject.FindGameObjectsWithTag("Object")) if (!before.Contains(go)) return go;
        return null;
    }

    /// <summary>Picks up the hammer (build mode on), clicks the dispenser, drops the hammer.</summary>
    public void BuildDispenser(ShopDispenser d)
    {
        // Holding the hammer is what turns build mode on, so the click builds instead of buying.
        // The hammer is dropped afterwards.
        PickUp(hammer);
        ClickDispenser(d);
        Drop();
    }

    /// <summary>
    /// Returns null when no dispenser sells exactly this item, as for cake.
    /// </summary>
    public ShopDispenser DispenserFor(ShopItem item) => System.Array.Find(dispensers, d => d.m_Item == item);

    /// <summary>Buys the item (or, if none sells it, one of its category), carries it over the creature and drops it.
    /// Returns the item dropped, or null when no usable dispenser sold anything.</summary>
    public GameObject Feed(GameObject creature, ShopItem item)
    {
        // Cake has no dispenser, so the Hunger category match picks the banana dispenser, the
        // first Hunger one in the array.
        var d = DispenserFor(item) ?? System.Array.Find(dispensers, x => x.m_Item.itemCategory == item.itemCategory);
        // Buy returns null when the click spawns nothing, and Feed then returns null without
        // picking anything up.
        var go = d != null ? Buy(d) : null;
        if (go == null) return null;
        PickUp(go);
        DropOn(creature);
        return go;
    }

    /// <summary>Picks the creature up and carries it into the door trigger; runs 0.1 s.</summary>
    public void CarryToDoor(GameObject creature)
    {
        // Holding the creature at the hold offset's distance from the door puts it into the door's
        // trigger. Then 0.1 s runs so the trigger can react.
        PickUp(creature);
        WalkTo(door, vacuum.m_HoldOffset.z);
        Host.Run(0.1f);
    }

    /// <summary>Picks the item up, walks to 3 units before the chest and throws it at it; runs 0.5 s.</summary>
    public void ThrowIntoChest(GameObject item)
    {
        // Throwing from 3 units, then running 0.5 s gives the item time to fly into the chest and
        // be stored.
        PickUp(item);
        WalkTo(chest.gameObject, 3);
        Throw();
        Host.Run(0.5f);
    }

    /// <summary>Walks beside the chest (its storage UI shows) and clicks the index-th stored item's button: the item
    /// comes out into the vacuum. Returns what is held afterwards.</summary>
    public GameObject TakeOutOfChest(int index = 0)
    {
        // Standing 1.5 units away for 0.1 s lets the chest show its storage UI before the click.
        // GetChild throws when index is outside the displayed items.
        WalkTo(chest.gameObject, 1.5f);
        Host.Run(0.1f);
        Host.Click(storageDisplayParent.transform.GetChild(index).gameObject, PointerEventData.InputButton.Left);
        Host.Step();
        return vacuum.held;
    }

    /// <summary>
    /// Clicks the button added to the shop tab, which toggles the catalogue.
    /// </summary>
    public void ClickShopTab() => Host.Click(shopTab, PointerEventData.InputButton.Left);

    /// <summary>
    /// Looks up the first entry whose EntryDataRef holds this type and clicks it with the left
    /// button.
    /// </summary>
    public void ClickEntry(MonsterType type) =>
        Host.Click(System.Array.Find(entries, e => e.myMonsterType == type).gameObject, PointerEventData.InputButton.Left);

    /// <summary>The creatures in the scene.</summary>
    public Creature[] Creatures() => Object.FindObjectsOfType<Creature>();
}
