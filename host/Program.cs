// The example host: it does the engine's part. It points the engine stand-in at the game's
// Resources and at a save folder, loads the game's scene, runs the player loop for the seconds given
// (3 by default), sends OnApplicationQuit, and prints the open views with the texts they show.
//   dotnet run --project host [seconds] [save folder]
using System;
using System.Globalization;
using System.IO;
using PrivaTix;
using TMPro;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 3f;
        Engine.PersistentDataPath = args.Length > 1 ? args[1] : Path.Combine(Environment.CurrentDirectory, "save");
        Engine.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");

        TTGameScene.Load();
        Engine.Run(seconds);
        Engine.SendApplicationQuit();

        Console.WriteLine("== The screen after " + seconds + " s ==");
        foreach (var canvas in UnityEngine.Object.FindObjectsOfType<Canvas>())
        {
            // The view canvases (WindowManager's "Window(…)") hold one view a child; the game canvas is one screen.
            bool views = canvas.name.StartsWith("Window");
            foreach (Transform view in views ? canvas.transform : canvas.transform.parent)
            {
                if (!view.gameObject.activeInHierarchy) continue;
                Console.WriteLine("[" + canvas.name + "] " + view.name);
                foreach (var text in view.GetComponentsInChildren<TextMeshProUGUI>())
                    if (text.text.Length > 0) Console.WriteLine("    " + text.name + ": " + text.text);
            }
        }
        Console.WriteLine(Engine.Errors.Count + " errors");
        return Engine.Errors.Count == 0 ? 0 : 1;
    }
}
