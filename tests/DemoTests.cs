// The demo scene's components, the Console Pro shims and the game's SmartData types.
using System;
using System.Collections.Generic;
using System.Linq;
using SmartData.Abstract;
using SmartData.SmartBehaviorMap; using SmartData.SmartBehaviorMap.Components; using SmartData.SmartBehaviorMap.Data;
using SmartData.SmartCanvas; using SmartData.SmartCanvas.Components; using SmartData.SmartCanvas.Data;
using SmartData.SmartCreature; using SmartData.SmartCreature.Components; using SmartData.SmartCreature.Data;
using SmartData.SmartGameObject; using SmartData.SmartGameObject.Components; using SmartData.SmartGameObject.Data;
using SmartData.SmartShopItem; using SmartData.SmartShopItem.Components; using SmartData.SmartShopItem.Data;
using UnityEngine;
using UnityEngine.Events;
using Xunit;
using Btn = UnityEngine.EventSystems.PointerEventData.InputButton;

/// <summary>
/// Each test builds its own DemoScene, and most end with TestKit.NoException, so any logged
/// exception fails them.
/// </summary>
public class DemoTests
{
    /// <summary>
    /// The focus material's _Fade value; the tests expect 0 when out of focus and .95 at full
    /// focus.
    /// </summary>
    static float Fade(DemoScene s) => s.FocusMaterial.GetFloat("_Fade");

    [Fact]
    public void Click_routes_left_to_focus_right_to_pause_middle_to_print()
    {
        var s = DemoScene.Build();
        Host.Step();
        s.MouseOnClickable();
        // The middle click prints the active-creature list to the log.
        Host.Click(Btn.Middle);
        Assert.Contains("Log: Active Creatures\n---------------\nBart\nZed\nMomo\n", Host.Log);
        Host.Run(0.5f);
        Assert.False(s.Character.Paused);
        Assert.Equal(0f, Fade(s));
        // The right click pauses the character but leaves _Fade at 0.
        Host.Click(Btn.Right);
        Assert.True(s.Character.Paused);
        Host.Run(0.5f);
        Assert.Equal(0f, Fade(s));
        // Only one list line was logged, so neither the right click nor the half second after it
        // printed the list again.
        Assert.Single(Host.Log, l => l.StartsWith("Log: Active Creatures"));
        Host.Click(Btn.Left);
        Host.Run(1.1f);
        // The left click starts the focus, which reaches .95 within 1.1 s. Exactly one Paused!
        // line, from the right click, is in the log.
        Assert.Equal(.95f, Fade(s), 3);
        Assert.Single(Host.Log, l => l == "Log: Paused!");
        TestKit.NoException();
    }

    [Fact]
    public void Focus_effect_blits_its_material_and_DemoFocus_fades_up_holds_and_back()
    {
        var s = DemoScene.Build();
        Host.Step();
        // After one frame, the last blit the camera effect made used the focus material.
        Assert.Same(s.FocusMaterial, Graphics.LastBlitMaterial);
        s.Focus.DemoFocus();
        // The fade traced over time: at 0.5 s it lies between .1 and .95, at 1.1 s it is full, at
        // 3.9 s it is still full, and by 5.1 s it is back to 0.
        Host.Run(0.5f);
        Assert.InRange(Fade(s), .1f, .95f);
        Host.Run(0.6f);
        Assert.Equal(.95f, Fade(s), 3);
        Host.Run(2.8f);
        Assert.Equal(.95f, Fade(s), 3);
        Host.Run(1.2f);
        Assert.Equal(0f, Fade(s), 3);
        TestKit.NoException();
    }

    [Fact] // a second DemoFocus kills the running sequence (else its fade-down fights the new one)
    public void Focus_restart_kills_the_running_sequence_and_without_material_the_effect_turns_off()
    {
        var s = DemoScene.Build();
        s.Focus.DemoFocus();
        Host.Run(2f);
        var first = s.Focus.m_Sequence;
        s.Focus.DemoFocus();
        // The restart deactivates the earlier sequence at once.
        Assert.False(first.IsActive());
        Host.Run(3.5f);
        // The check at 3.5 s after the restart falls in the new sequence's hold. The first
        // sequence, started 2 s earlier, would have reached 0 by 3.1 s after the restart.
        Assert.Equal(.95f, Fade(s), 3);
        var fx = s.Camera.GetComponent<FocusFadeImageEffect>();
        // The material is cleared while the effect is disabled, then the effect is enabled again.
        fx.enabled = false;
        fx.m_PostProcessMat = null;
        fx.enabled = true;
        int blits = Graphics.BlitCount;
        Host.Step();
        Assert.False(fx.enabled);
        // After one frame the effect has turned itself off, and the blit count is unchanged.
        Assert.Equal(blits, Graphics.BlitCount);
        TestKit.NoException();
    }

    [Fact]
    public void LifeTime_asset_logs_awake_enable_disable_destroy_unless_silenced()
    {
        var s = DemoScene.Build();
        // The copy is named with the (Clone) suffix, and its Awake and OnEnabled lines come first.
        // The original's OnDisable and OnDestroy follow once the frame steps.
        var copy = UnityEngine.Object.Instantiate(s.LifeTime);
        UnityEngine.Object.Destroy(s.LifeTime);
        Host.Step();
        var lines = Host.Log.Where(l => l.Contains("for Demo Lifetime")).ToArray();
        Assert.Equal(new[] { "Log: Awake for Demo Lifetime(Clone)", "Log: OnEnabled for Demo Lifetime(Clone)",
            "Log: OnDisable for Demo Lifetime", "Log: OnDestroy for Demo Lifetime" }, lines);
        // With m_DisableMessages set, destroying the copy adds no lines, so the count stays at 4.
        copy.m_DisableMessages = true;
        UnityEngine.Object.Destroy(copy);
        Host.Step();
        Assert.Equal(4, Host.Log.Count(l => l.Contains("for Demo Lifetime")));
        TestKit.NoException();
    }

    [Fact]
    public void Pause_event_stops_the_demo_character()
    {
        var s = DemoScene.Build();
        Host.Run(1f);
        float x = s.Character.transform.position.x;
        // After one second the character stands at x = -3, to one decimal.
        Assert.Equal(-3f, x, 1);
        s.Events.PauseGame();
        Host.Run(1f);
        // Exact equality: the character did not move at all in the paused second.
        Assert.Equal(x, s.Character.transform.position.x);
        Assert.Contains("Log: Game Paused!", Host.Log);
        Assert.Contains("Log: Paused!", Host.Log);
        TestKit.NoException();
    }

    [Fact] // OnDisable drops the binding, OnEnable binds again
    public void Disabled_character_ignores_the_pause_and_hears_it_once_enabled_again()
    {
        var s = DemoScene.Build();
        Host.Step();
        s.Character.enabled = false;
        s.Events.PauseGame();
        Assert.False(s.Character.Paused);
        s.Character.enabled = true;
        s.Events.PauseGame();
        Assert.True(s.Character.Paused);
        // Only the second PauseGame reached the character, so exactly one Paused! line is logged.
        Assert.Single(Host.Log, l => l == "Log: Paused!");
        TestKit.NoException();
    }

    [Fact]
    public void Volume_follows_the_sine_of_time_and_is_shown()
    {
        var s = DemoScene.Build();
        Host.Run(1.5f);
        // Expected at 1.48 s: sin(1.48) is about 0.996, so (0.996 + 1) / 2 * 100 is about 99.8,
        // which truncates to 99.
        int v = (int)((Mathf.Sin(1.48f) + 1) / 2 * 100);
        Assert.Equal(v, s.Volume.value);
        Assert.Contains("VolumeDisplay \"Volume: " + v + "\"", Host.Screen());
        TestKit.NoException();
    }

    [Fact]
    public void Creature_list_shows_the_set_and_DeleteAll_empties_it()
    {
        var s = DemoScene.Build();
        Host.Step();
        Assert.Contains("Active Creatures\n---------------\nBart\nZed\nMomo\n", Host.Screen());
        s.DeleteAll.DeleteAll();
        Host.Step();
        // Every deleted creature compares equal to null under Unity's ==, and the set count drops
        // to 0.
        Assert.All(s.Creatures, c => Assert.True(c == null));
        Assert.Equal(0, s.CreatureSet.count);
        Assert.Contains("CreatureList \"Active Creatures\n---------------\n\"", Host.Screen());
        s.CreatureList.PrintActiveCreatures();
        // Printing after DeleteAll logs only the header and its dashed line.
        Assert.Equal("Log: Active Creatures\n---------------\n", Host.Log.Last());
        TestKit.NoException();
    }

    [Fact]
    public void ConsolePro_shims_log_in_their_format()
    {
        DemoScene.Build();
        // Building the scene logs that the Console Pro remote server is disabled.
        Assert.Contains(Host.Log, l => l.StartsWith("Log: Console Pro Remote Server is disabled"));
        ConsoleProDebug.LogToFilter("hi", "Net");
        ConsoleProDebug.Watch("hp", "3");
        // Each call logs its text plus a CPAPI line with the command and name. Watch("hp", "3"),
        // for example, logs "hp : 3" followed by the Watch command. Only the last two log lines
        // are compared.
        Assert.Equal(new[] { "Log: hi\nCPAPI:{\"cmd\":\"Filter\" \"name\":\"Net\"}", "Log: hp : 3\nCPAPI:{\"cmd\":\"Watch\" \"name\":\"hp\"}" },
            Host.Log.Skip(Host.Log.Count - 2));
    }

    // ---- the game's generated SmartData types, wired as the inspector would (private UnityEvents) ----
    static List<T> Heard<T>(object r, string f) { var l = new List<T>(); TestKit.Priv<UnityEvent<T>>(r, f).AddListener(l.Add); return l; }
    /// <summary>
    /// Each call makes a new GameObject named smart; the tests never destroy them.
    /// </summary>
    static GameObject Go() => new GameObject("smart");

    /// <summary>Var through the write and read components, const through a reader, multi element through a writer.</summary>
    static void Values<T, TVar, TConst, TMulti, TR, TW, TWC>(T a, T b) where TVar : SmartVar<T> where TConst : SmartConst<T>
        where TMulti : SmartMulti<T, TVar> where TR : SmartDataRefBase<T, TVar, TConst, TMulti>, new()
        where TW : SmartDataRefWriter<T, TVar, TConst, TMulti>, new() where TWC : WriteSmartBase<T, TW>
    {
        var v = ScriptableObject.CreateInstance<TVar>();
        // The writer is taken from the write component's reference field, while the reader is
        // created directly.
        var w = Go().AddComponent<TWC>().reference;
        w.SetAsset(v);
        // Listens on the writer's private _onUpdate, the event the inspector would wire.
        var wrote = Heard<T>(w, "_onUpdate");
        var r = new TR();
        r.SetAsset(v);
        w.value = a;
        // One write raises exactly one update, carrying a, and the reader bound to the same var
        // reads a.
        Assert.Equal(new[] { a }, wrote);
        Assert.Equal(a, r.value);
        var k = ScriptableObject.CreateInstance<TConst>();
        k.SetValue(b);
        // Pointing the reader at a const asset holding b shows that a read follows the asset it is
        // bound to.
        r.SetAsset(k);
        Assert.Equal(b, r.value);
        var m = ScriptableObject.CreateInstance<TMulti>();
        // Binding with an index ties the writer to element 1 of the multi, so writing b lands in
        // m[1].
        w.SetAsset(m, 1);
        w.value = b;
        Assert.Equal(b, m[1].value);
    }

    static void Reads<T, TVar, TR, TRC>(TVar v, T a) where TVar : SmartVar<T> where TR : SmartRefBase, new() where TRC : ReadSmartBase<TR>
    {
        var rc = Go().AddComponent<TRC>();
        rc.reference.SetAsset(v);
        var got = Heard<T>(rc.reference, "_onUpdate");
        // The var is set directly, not through a writer, and the read component still reports
        // exactly one update with a.
        v.value = a;
        Assert.Equal(new[] { a }, got);
    }

    static void MultiRefs<T, TVar, TMulti, TMR, TMW>(T a, Func<TMR, T> conv) where TVar : SmartVar<T> where TMulti : SmartMulti<T, TVar>
        where TMR : SmartDataMultiRef<TMulti, T, TVar>, new() where TMW : SmartDataMultiRefWriter<TMulti, T, TVar>, new()
    {
        var m = ScriptableObject.CreateInstance<TMulti>();
        TMW w = new TMW(); TMR r = new TMR();
        // Writer and reader are both bound to element 2. Element 0 keeps its default, so a write
        // touches only the bound index.
        w.SetAsset(m, 2); r.SetAsset(m, 2);
        var wrote = Heard<T>(w, "_onUpdate");
        w.value = a;
        Assert.Equal(new[] { a }, wrote);
        // conv turns the multi reader into a T. The tests pass r => r, which compiles only through
        // a conversion from the reader type to T.
        Assert.Equal(a, conv(r));
        Assert.Equal(default(T), m[0].value);
    }

    /// <summary>Set through the write-set component (its add/remove events) and, when given, the read-set component.</summary>
    static void Sets<T, TSet, TSW, TSWC>(T a, Type readComp = null) where TSet : SmartSet<T> where TSW : SmartSetRefWriterBase<T, TSet>, new()
        where TSWC : WriteSetBase<T, TSW>
    {
        var set = ScriptableObject.CreateInstance<TSet>();
        var w = Go().AddComponent<TSWC>().reference;
        w.SetAsset(set);
        List<T> added = Heard<T>(w, "_onAdd"), removed = Heard<T>(w, "_onRemove");
        List<T> rAdded = null, rRemoved = null;
        if (readComp != null)
        {
            // The read component is known only as a Type, so its public reference field is read by
            // reflection.
            var rr = (SmartRefBase)readComp.GetField("reference").GetValue(Go().AddComponent(readComp));
            rr.SetAsset(set);
            rAdded = Heard<T>(rr, "_onAdd"); rRemoved = Heard<T>(rr, "_onRemove");
        }
        // Add and Remove each return true here. Each fires its event once with a, on the writer
        // and, when a read component is given, on the reader too.
        Assert.True(w.Add(a));
        Assert.Equal(1, set.count);
        Assert.Equal((1, 0), (added.Count, removed.Count));
        if (readComp != null) Assert.Equal((1, 0), (rAdded.Count, rRemoved.Count));
        Assert.True(w.Remove(a));
        Assert.Equal(0, set.count);
        Assert.Equal(new[] { a }, added);
        Assert.Equal(new[] { a }, removed);
        if (readComp != null) { Assert.Equal(new[] { a }, rAdded); Assert.Equal(new[] { a }, rRemoved); }
    }

    [Fact]
    public void Smart_BehaviorMap_var_const_multi_set()
    {
        DemoScene.Build();
        PersonalityMap a = Go().AddComponent<PersonalityMap>(), b = Go().AddComponent<PersonalityMap>();
        Values<PersonalityMap, BehaviorMapVar, BehaviorMapConst, BehaviorMapMulti, BehaviorMapReader, BehaviorMapWriter, WriteSmartBehaviorMap>(a, b);
        Reads<PersonalityMap, BehaviorMapVar, BehaviorMapReader, ReadSmartBehaviorMap>(ScriptableObject.CreateInstance<BehaviorMapVar>(), a);
        MultiRefs<PersonalityMap, BehaviorMapVar, BehaviorMapMulti, BehaviorMapMultiReader, BehaviorMapMultiWriter>(a, r => r);
        Sets<PersonalityMap, BehaviorMapSet, BehaviorMapSetWriter, WriteSmartBehaviorMapSet>(a, typeof(ReadSmartBehaviorMapSet));
        TestKit.NoException();
    }

    [Fact]
    public void Smart_Canvas_var_const_multi_set()
    {
        DemoScene.Build();
        Canvas a = Go().AddComponent<Canvas>(), b = Go().AddComponent<Canvas>();
        Values<Canvas, CanvasVar, CanvasConst, CanvasMulti, CanvasReader, CanvasWriter, WriteSmartCanvas>(a, b);
        Reads<Canvas, CanvasVar, CanvasReader, ReadSmartCanvas>(ScriptableObject.CreateInstance<CanvasVar>(), a);
        MultiRefs<Canvas, CanvasVar, CanvasMulti, CanvasMultiReader, CanvasMultiWriter>(a, r => r);
        Sets<Canvas, CanvasSet, CanvasSetWriter, WriteSmartCanvasSet>(a, typeof(ReadSmartCanvasSet));
        TestKit.NoException();
    }

    [Fact]
    public void Smart_Creature_var_const_multi_set()
    {
        DemoScene.Build();
        var holder = Go();
        holder.SetActive(false); // creatures as values only: no lifecycle
        Creature a = holder.AddComponent<Creature>(), b = holder.AddComponent<Creature>();
        Values<Creature, CreatureVar, CreatureConst, CreatureMulti, CreatureReader, CreatureWriter, WriteSmartCreature>(a, b);
        Reads<Creature, CreatureVar, CreatureReader, ReadSmartCreature>(ScriptableObject.CreateInstance<CreatureVar>(), a);
        MultiRefs<Creature, CreatureVar, CreatureMulti, CreatureMultiReader, CreatureMultiWriter>(a, r => r);
        Sets<Creature, CreatureSet, CreatureSetWriter, WriteSmartCreatureSet>(a, typeof(ReadSmartCreatureSet));
        TestKit.NoException();
    }

    [Fact]
    public void Smart_GameObject_var_const_multi_set()
    {
        DemoScene.Build();
        GameObject a = Go(), b = Go();
        Values<GameObject, GameObjectVar, GameObjectConst, GameObjectMulti, GameObjectReader, GameObjectWriter, WriteSmartGameObject>(a, b);
        Reads<GameObject, GameObjectVar, GameObjectReader, ReadSmartGameObject>(ScriptableObject.CreateInstance<GameObjectVar>(), a);
        MultiRefs<GameObject, GameObjectVar, GameObjectMulti, GameObjectMultiReader, GameObjectMultiWriter>(a, r => r);
        Sets<GameObject, GameObjectSet, GameObjectSetWriter, WriteSmartGameObjectSet>(a, typeof(ReadSmartGameObjectSet));
        TestKit.NoException();
    }

    [Fact]
    public void Smart_ShopItem_var_const_multi_set()
    {
        DemoScene.Build();
        ShopItem a = ScriptableObject.CreateInstance<ShopItem>(), b = ScriptableObject.CreateInstance<ShopItem>();
        Values<ShopItem, ShopItemVar, ShopItemConst, ShopItemMulti, ShopItemReader, ShopItemWriter, WriteSmartShopItem>(a, b);
        // ShopItem runs only the value and set helpers, and its set test has no read component.
        Sets<ShopItem, ShopItemSet, ShopItemSetWriter, WriteSmartShopItemSet>(a);
        TestKit.NoException();
    }
}
