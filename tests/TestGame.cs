// The one helper the tests share: each test begins from a fresh start of the game on an empty save
// folder, as a player's first launch. The game keeps its state in static singletons, so the helper
// forgets the engine's scene and sets every static field of the game back to its first value.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using AnyThinkAds.Api;
using PrivaTix;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class TestGame
{
    public static string SaveFolder { get; private set; }

    // A fresh start on an empty save folder; the first frames run, so Home is open.
    public static void Start()
    {
        SaveFolder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Launch();
    }

    // Quits the game as the player would, then starts it again on the same save folder.
    public static void Restart()
    {
        Engine.SendApplicationQuit();
        Launch();
    }

    private static void Launch()
    {
        Engine.Reset();
        ResetGameStatics();
        ATAdNetwork.Fill = true;
        ATAdNetwork.WatchToEnd = true;
        Engine.PersistentDataPath = SaveFolder;
        Engine.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
        TTGameScene.Load();
        Run(1f);
    }

    public static void Run(float seconds) => Engine.Run(seconds);

    // The open view of that name (TTViewNameConst), or null.
    public static GameObject View(string viewName) => TTWindowController.GetView(viewName);

    public static string Text(GameObject root, string path) => root.transform.Find(path).GetComponent<TextMeshProUGUI>().text;

    public static void Press(GameObject root, string path) => root.transform.Find(path).GetComponent<Button>().onClick.Invoke();

    // The message of the toast on screen, or null.
    public static string ToastText()
    {
        var toast = View(TTViewNameConst.TT_TOAST);
        return toast ? Text(toast, "mMessageTxt") : null;
    }

    // What the game writes to its log (Debug.Log: reports, ads shown, URLs opened) while the action runs.
    public static string Logged(Action action)
    {
        var screen = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try { action(); }
        finally { Console.SetOut(screen); }
        return log.ToString();
    }

    public static T Get<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();

    // Runs a type's static initializer again (reflection alone won't call it a second time).
    private static void RunInitializer(Type t)
    {
        var method = new DynamicMethod("Init" + t.Name, null, Type.EmptyTypes, t.Module, true);
        var il = method.GetILGenerator();
        il.Emit(OpCodes.Call, t.TypeInitializer);
        il.Emit(OpCodes.Ret);
        method.Invoke(null, null);
    }

    private static void ResetGameStatics()
    {
        var game = typeof(TTGameScene).Assembly;
        var types = game.GetTypes().Where(t => !t.IsGenericTypeDefinition).ToList();
        foreach (var t in game.GetTypes())
        {
            for (var b = t.BaseType; b != null; b = b.BaseType)
                if (b.IsGenericType && b.Assembly == game) types.Add(b);
        }
        foreach (var t in types.Distinct())
        {
            var fields = t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                .Where(f => !f.IsLiteral).ToList();
            if (fields.Count == 0) continue;
            // Read-only collections are emptied in place; the rest start over from their initializers.
            foreach (var f in fields.Where(f => f.IsInitOnly))
                (f.GetValue(null) as System.Collections.ICollection)?.GetType().GetMethod("Clear")?.Invoke(f.GetValue(null), null);
            if (fields.Any(f => f.IsInitOnly) && !t.IsGenericType) continue;
            foreach (var f in fields.Where(f => !f.IsInitOnly))
                f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
            if (!t.IsGenericType && t.TypeInitializer != null) RunInitializer(t);
        }
    }
}
