// The `demo` scene: the Zalnezo demo components over shared SmartData assets, and a ClickableObject (the one
// piece no other scene holds). The direction hint, highlight pointer, face rig, random sound, layout rebuild
// and hover labels are in the `main` scene.
using System.Collections.Generic;
using FlyingWormConsole3;
using SmartData.SmartEvent.Data;
using SmartData.SmartGameObject;
using SmartData.SmartGameObject.Data;
using SmartData.SmartInt.Data;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class DemoScene
{
    public GameObject Root, Camera, Canvas;
    public EventVar GamePaused;           // ZalnezoDemoEvents dispatches it; the events object and the character listen
    public IntVar Volume;                 // ZalnezoDemoHealth writes it; ZalnezoDemoHealthDisplay shows it
    public GameObjectSet CreatureSet;     // the three creatures (each registers itself while enabled)
    public Material FocusMaterial;        // FocusFadeImageEffect's material; DemoFocus tweens its "_Fade"
    public DemoScriptableObjectLifeTime LifeTime;
    public ZalnezoDemoEvents Events;      // PauseGame()
    public ZalnezoDemoCharacter Character;
    public ZalnezoDemoHealthDisplay VolumeDisplay;
    public ZalnezoDemoActiveCreatureList CreatureList; // PrintActiveCreatures()
    public ZalnezoDemoDeleteAllCreature DeleteAll;     // DeleteAll()
    public ZalnezoDemoFocusCenter Focus;               // DemoFocus()
    public readonly List<GameObject> Creatures = new List<GameObject>();
    /// <summary>Left click: DemoFocus, right: PauseGame, middle: PrintActiveCreatures.</summary>
    public ClickableObject Clickable;

    /// <summary>Puts the mouse over the clickable object (Host.Click(button) then clicks it).</summary>
    public void MouseOnClickable() => Input.mousePosition = UnityEngine.Camera.main.WorldToScreenPoint(Clickable.transform.position);
    public void MouseAway() => Input.mousePosition = Vector3.zero;

    public static DemoScene Build(int seed = 1)
    {
        Host.Reset();
        Random.InitState(seed);
        var s = new DemoScene();
        s.Root = new GameObject("Demo");
        s.Root.SetActive(false);
        var root = s.Root.transform;
        s.GamePaused = ExampleKit.Asset<EventVar>("On Game Paused");
        s.Volume = ExampleKit.Asset<IntVar>("Game Volume");
        s.CreatureSet = ExampleKit.Asset<GameObjectSet>("Active Creatures");
        s.LifeTime = ExampleKit.Asset<DemoScriptableObjectLifeTime>("Demo Lifetime");

        s.Camera = ExampleKit.Obj("Main Camera", root, new Vector3(0, 2, -10), typeof(Camera), typeof(FocusFadeImageEffect));
        s.Camera.tag = "MainCamera";
        s.FocusMaterial = new Material((Shader)null) { name = "FocusFade" };
        s.FocusMaterial.SetFloat("_Fade", 0);
        s.Camera.GetComponent<FocusFadeImageEffect>().m_PostProcessMat = s.FocusMaterial;
        ExampleKit.Obj("EventSystem", root, Vector3.zero, typeof(EventSystem));
        ExampleKit.Obj("Console Pro", root, Vector3.zero, typeof(ConsoleProRemoteServer));

        s.Events = ExampleKit.Obj("Events", root, Vector3.zero, typeof(ZalnezoDemoEvents)).GetComponent<ZalnezoDemoEvents>();
        s.Events.m_OnGamePausedListener.SetAsset(s.GamePaused);
        s.Events.m_OnGamePausedDispatcher.SetAsset(s.GamePaused);
        s.Character = ExampleKit.Obj("Character", root, new Vector3(-4, 0, 0), typeof(ZalnezoDemoCharacter)).GetComponent<ZalnezoDemoCharacter>();
        s.Character.m_OnGamePaused.SetAsset(s.GamePaused);
        ExampleKit.Obj("Health", root, Vector3.zero, typeof(ZalnezoDemoHealth)).GetComponent<ZalnezoDemoHealth>().m_GameVolume.SetAsset(s.Volume);
        s.DeleteAll = ExampleKit.Obj("Delete All", root, Vector3.zero, typeof(ZalnezoDemoDeleteAllCreature)).GetComponent<ZalnezoDemoDeleteAllCreature>();
        s.DeleteAll.m_CreatureList.SetAsset(s.CreatureSet);
        s.Focus = ExampleKit.Obj("Focus Center", root, Vector3.zero, typeof(ZalnezoDemoFocusCenter)).GetComponent<ZalnezoDemoFocusCenter>();

        // UI
        s.Canvas = ExampleKit.Obj("Canvas", root, Vector3.zero, typeof(RectTransform), typeof(Canvas));
        var ct = s.Canvas.transform;
        s.VolumeDisplay = ExampleKit.Obj("VolumeDisplay", ct, Vector3.zero, typeof(TMP_Text), typeof(ZalnezoDemoHealthDisplay)).GetComponent<ZalnezoDemoHealthDisplay>();
        s.VolumeDisplay.m_Health.SetAsset(s.Volume);
        s.CreatureList = ExampleKit.Obj("CreatureList", ct, Vector3.zero, typeof(TMP_Text), typeof(ZalnezoDemoActiveCreatureList)).GetComponent<ZalnezoDemoActiveCreatureList>();
        s.CreatureList.m_CreatureList.SetAsset(s.CreatureSet);

        // Three creatures, each in the set while enabled.
        string[] names = { "Bart", "Zed", "Momo" };
        for (int i = 0; i < names.Length; i++)
        {
            var c = ExampleKit.Obj(names[i], root, new Vector3(2 + 2 * i, 0, 0), typeof(SphereCollider), typeof(SetMember));
            c.tag = "Monster";
            c.GetComponent<SetMember>().m_Set.SetAsset(s.CreatureSet);
            s.Creatures.Add(c);
        }

        var click = ExampleKit.Obj("Focus Button", root, new Vector3(0, 2, 0), typeof(BoxCollider), typeof(ClickableObject));
        s.Clickable = click.GetComponent<ClickableObject>();
        s.Clickable.OnClick.AddListener(s.Focus.DemoFocus);
        s.Clickable.OnRightClick.AddListener(s.Events.PauseGame);
        s.Clickable.OnMiddleClick.AddListener(s.CreatureList.PrintActiveCreatures);
        s.Root.SetActive(true);
        return s;
    }

    /// <summary>Keeps its object in a GameObject set while enabled (the demo's creatures register this way).</summary>
    public class SetMember : MonoBehaviour
    {
        public GameObjectSetWriter m_Set;
        void OnEnable() { m_Set.Add(gameObject); }
        void OnDisable() { m_Set.Remove(gameObject); }
    }
}
