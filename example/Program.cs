// The start: dotnet run --project example -- <scene> [seconds]. Builds the scene, runs its frames
// (the Debug lines print as they happen), then prints what the screen would show. In `main` the host
// plays the first day as a player would: the tutorial, then looking after whoever the parents bring.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;

public static class Program
{
    public static int Main(string[] args)
    {
        string scene = args.Length > 0 ? args[0] : "main";
        float seconds = args.Length > 1 ? float.Parse(args[1], CultureInfo.InvariantCulture) : 30;
        switch (scene)
        {
            case "main": PlayMain(MainScene.Build(), seconds); break;
            case "menu": PlayMenu(MenuScene.Build(), seconds); break;
            case "demo": PlayDemo(DemoScene.Build(), seconds); break;
            default: Console.Error.WriteLine("usage: <main|menu|demo> [seconds]"); return 2;
        }
        Console.WriteLine($"---- screen at {Time.time.ToString("0.00", CultureInfo.InvariantCulture)} s ----");
        Console.Write(Host.Screen());
        return 0;
    }

    static void Say(string what) => Console.WriteLine($"[{Time.time.ToString("0.00", CultureInfo.InvariantCulture)} s] > {what}");

    /// <summary>Runs the title screen, saying where each creature is and what it does every 5 s.</summary>
    static void PlayMenu(MenuScene s, float seconds)
    {
        while (Time.time < seconds)
        {
            Host.Run(Math.Min(5, seconds - Time.time));
            foreach (var c in s.Creatures)
                Say($"{c.name} at {c.transform.position} does {MenuScene.ActionOf(c)}");
        }
    }

    /// <summary>Clicks the demo's button as a player would: focus, pause, print; deletes the creatures at the end.</summary>
    static void PlayDemo(DemoScene s, float seconds)
    {
        s.MouseOnClickable();
        foreach (var (what, button) in new[] { ("left click: focus", PointerEventData.InputButton.Left),
            ("right click: pause", PointerEventData.InputButton.Right), ("middle click: print the creatures", PointerEventData.InputButton.Middle) })
        {
            Host.Run(Math.Min(1, Math.Max(0, seconds - Time.time)));
            Say(what);
            Host.Click(button);
        }
        Host.Run(Math.Max(0, seconds - 1 - Time.time));
        Say($"character at {s.Character.transform.position}, fade {s.FocusMaterial.GetFloat("_Fade")}; delete all creatures");
        s.DeleteAll.DeleteAll();
        Host.Run(Math.Max(0, seconds - Time.time));
    }

    /// <summary>The tutorial step by step while time is left, then the rest of the day.</summary>
    static void PlayMain(MainScene s, float seconds)
    {
        bool Do(string what, Action act, float wait)
        {
            if (Time.time >= seconds) return false;
            Say(what);
            act();
            Host.Run(Math.Min(wait, Math.Max(0, seconds - Time.time)));
            return true;
        }
        bool Until(Func<bool> cond, float max) { Host.RunUntil(cond, Math.Min(max, seconds - Time.time)); return Time.time < seconds; }
        GameObject bart = null, item = null;
        CreatureTask Task() => bart.GetComponent<CreatureTask>();
        bool played = 
            Do("start", () => { }, 1)
            && Do("walk over to Bart", () => { bart = s.activeBart.value; s.WalkTo(bart, 0.7f); }, 1.5f)
            && Do("vacuum Bart up", () => s.PickUp(bart), 0.5f)
            && Do("throw Bart into the room", () => { s.Face(Vector3.zero); s.Throw(); }, 1.5f)
            && Do("open the catalogue", s.ClickShopTab, 0.5f)
            && Do("close the catalogue", s.ClickShopTab, 0.5f)
            && Do("buy a banana, drop it on Bart", () => item = s.Feed(bart, s.banana), 0)
            && Until(() => Task().m_TaskedItem == null, 2)
            && Do("throw the leftover banana into the chest", () => s.ThrowIntoChest(item), 0.5f)
            && Do("build the ball dispenser with the hammer", () => s.BuildDispenser(s.ballDispenser), 0.2f)
            && Do("buy a ball, drop it on Bart", () => item = s.Feed(bart, s.ball), 0)
            && Until(() => Task().m_TaskedItem == null, 2)
            && Do("throw the ball into the chest", () => s.ThrowIntoChest(item), 1)
            && Do("Bart wants cake: drop a banana on him", () => s.Feed(bart, Task().m_TaskedItem ?? s.cake), 0)
            && Until(() => Task().m_TaskedItem == null, 2)
            && Do("wait", () => { }, 1.2f)
            && Do("carry Bart to his parents at the door", () => s.CarryToDoor(bart), 0.5f)
            && Do("look up Bart in the attendance book", () => s.ClickEntry(s.bart), 0.2f)
            && Do("take the ball out of the chest, drop it in the room", () => { s.TakeOutOfChest(); s.WalkTo(Vector3.zero); s.Drop(); }, 0.2f);
        // The rest of the day: take arriving creatures in, meet their tasks, carry leaving ones to the door.
        while (played && Time.time < seconds)
        {
            foreach (var c in s.Creatures())
            {
                if (!c || c.IsDead()) continue;
                var task = c.GetComponent<CreatureTask>();
                if (c.isArriving())
                {
                    Say($"take {c.name} in");
                    s.PickUp(c.gameObject);
                    s.WalkTo(new Vector3(UnityEngine.Random.Range(-4f, 4f), 0, UnityEngine.Random.Range(-3f, 1f)));
                    s.Drop();
                }
                else if (c.isLeaving())
                {
                    Say($"carry {c.name} to the door");
                    s.CarryToDoor(c.gameObject);
                }
                else if (task.m_TaskedItem != null && task.HasActiveTask())
                {
                    Say($"{c.name} wants {task.m_TaskedItem.objname}: feed it");
                    s.Feed(c.gameObject, task.m_TaskedItem);
                }
            }
            Host.Run(Math.Min(0.5f, Math.Max(0.02f, seconds - Time.time)));
        }
    }
}
