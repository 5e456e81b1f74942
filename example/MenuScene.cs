// The `menu` scene: MenuBehavior creatures (tag Monster) hopping and wandering among items (tag Object)
// on a ground (tag Ground), seen by the main camera.
using System.Collections.Generic;
using SmartData.SmartBehaviorMap.Data;
using SmartData.SmartEvent.Data;
using UnityEngine;

public class MenuScene
{
    public GameObject Root, Camera, Ground;
    public readonly List<MenuBehavior> Creatures = new List<MenuBehavior>();
    public readonly List<GameObject> Items = new List<GameObject>();
    /// <summary>The creatures' behaviorMap writers point here; its value is the scene's PersonalityMap.</summary>
    public BehaviorMapVar BehaviorMap;
    /// <summary>The creatures' m_OnGamePausedListener points here (MenuBehavior does not react to it).</summary>
    public EventVar GamePaused;

    /// <summary>The action a creature is in (MenuBehavior.Action: 0 Default, 2 MoveToTarget, 3 InteractItem,
    /// 4 InteractCreature), as MenuBehavior sets it on the Animator each frame.</summary>
    public static MenuBehavior.Action ActionOf(MenuBehavior c) => (MenuBehavior.Action)c.GetComponent<Animator>().GetInteger("Behavior");

    public static MenuScene Build(int seed = 1)
    {
        Host.Reset();
        Random.InitState(seed);
        var s = new MenuScene();
        s.Root = new GameObject("Menu");
        s.Root.SetActive(false);
        var root = s.Root.transform;

        s.Camera = ExampleKit.Obj("Main Camera", root, new Vector3(0, 9, -13), typeof(Camera));
        s.Camera.tag = "MainCamera";
        s.Camera.transform.rotation = Quaternion.LookRotation(-s.Camera.transform.position);

        s.Ground = ExampleKit.Obj("Ground", root, new Vector3(0, -0.5f, 0), typeof(BoxCollider));
        s.Ground.tag = "Ground";
        s.Ground.GetComponent<BoxCollider>().size = new Vector3(30, 1, 30);

        s.BehaviorMap = ExampleKit.Asset<BehaviorMapVar>("Behavior Map");
        s.BehaviorMap.value = ExampleKit.Obj("PersonalityMap", root, Vector3.zero, typeof(PersonalityMap)).GetComponent<PersonalityMap>();
        s.GamePaused = ExampleKit.Asset<EventVar>("On Game Paused");

        string[] names = { "Bart", "Zed", "Momo", "Pip" };
        for (int i = 0; i < names.Length; i++)
        {
            var c = ExampleKit.Obj(names[i], root, new Vector3(-4.5f + 3 * i, 0.5f, i % 2 == 0 ? 1 : -1),
                typeof(Animator), typeof(Rigidbody), typeof(SphereCollider), typeof(MenuBehavior));
            c.tag = "Monster";
            c.GetComponent<SphereCollider>().radius = 0.5f;
            var mb = c.GetComponent<MenuBehavior>();
            mb.behaviorMap.SetAsset(s.BehaviorMap);
            mb.m_OnGamePausedListener.SetAsset(s.GamePaused);
            s.Creatures.Add(mb);
        }
        string[] items = { "Banana", "Ball", "Pizza", "Teddy", "Cake" };
        for (int i = 0; i < items.Length; i++)
        {
            // Some sit within 1 m of a creature (it goes there at once), the rest farther off.
            var it = ExampleKit.Obj(items[i], root, new Vector3(-4.5f + 2.5f * i, 0.2f, i % 2 == 0 ? 2.2f : -3f),
                typeof(Rigidbody), typeof(BoxCollider));
            it.tag = "Object";
            it.GetComponent<BoxCollider>().size = new Vector3(0.4f, 0.4f, 0.4f);
            it.GetComponent<Rigidbody>().mass = 0.5f;
            s.Items.Add(it);
        }
        s.Root.SetActive(true);
        return s;
    }
}

/// <summary>Small building helpers shared by the example's scenes.</summary>
public static class ExampleKit
{
    public static GameObject Obj(string name, Transform parent, Vector3 localPos, params System.Type[] comps)
    {
        // Parented first, so under an inactive root the components wake only when the root is activated.
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = localPos;
        foreach (var t in comps) go.AddComponent(t);
        return go;
    }

    public static T Asset<T>(string name) where T : ScriptableObject
    {
        var a = ScriptableObject.CreateInstance<T>();
        a.name = name;
        return a;
    }

    /// <summary>Sets a [SerializeField] private field, as the inspector would.</summary>
    public static void Set(object target, string field, object value)
        => target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic
            | System.Reflection.BindingFlags.Public).SetValue(target, value);
}
