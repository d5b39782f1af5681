/*
 * Runs the Title scene from a console. Options pick the device language and the PlayerPrefs file.
 * After one second of frames, each typed line becomes a tap, a key press, more frames or a
 * printout, all through EngineHost. The loop stops once Application.Quit is seen, the active scene
 * is no longer Title, or input ends, and PlayerPrefs are then saved.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The example start: does the engine's part for the Title scene and runs it from typed lines.
/// Options: --lang LANGUAGE (the device's language, e.g. German), --prefs FILE (default: beside the program).
/// Commands: tap [OBJECT], escape, wait SECONDS, scene, texts, prefs.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        SystemLanguage language = SystemLanguage.English;
        string prefsFile = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json");
        // Options are read in pairs, so a lone last word is ignored; Enum.Parse ignores case here,
        // and an unknown language name throws.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--lang") language = Enum.Parse<SystemLanguage>(args[i + 1], true);
            else if (args[i] == "--prefs") prefsFile = args[i + 1];
        }

        EngineHost.Reset(prefsFile);
        Application.systemLanguage = language;
        TitleScene.Register();
        SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("Loaded scene: " + scene.name);
        EngineHost.StartScene("Title");
        // The camera's fade square starts opaque and levelFadeIn lowers its alpha by deltaTime /
        // 0.5, so one second of frames leaves it clear.
        EngineHost.Run(1f);

        string line;
        // The scene is checked before each read, so a command that loads another scene ends the
        // loop at once.
        while (!Application.quitCalled && SceneManager.GetActiveScene().name == "Title" && (line = Console.ReadLine()) != null)
        {
            if (Console.IsInputRedirected) Console.WriteLine("> " + line);
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Rejoining with single spaces lets names contain spaces: "tap  Main   Camera" finds
            // "Main Camera".
            string rest = string.Join(" ", words.Skip(1));
            switch (words.FirstOrDefault())
            {
                case null: break;
                case "tap":
                    GameObject target = rest == "" ? null : GameObject.Find(rest);
                    if (rest != "" && !target) { Console.WriteLine("No active object named " + rest); break; }
                    if (target) EngineHost.Tap(target); else EngineHost.Tap(new Vector2(Screen.width / 2f, Screen.height / 2f));
                    break;
                case "escape": EngineHost.PressKey(KeyCode.Escape); break;
                // A missing or malformed number makes float.Parse throw.
                case "wait": EngineHost.Run(float.Parse(rest, CultureInfo.InvariantCulture)); break;
                case "scene": Console.WriteLine("Scene: " + SceneManager.GetActiveScene().name); break;
                case "texts": PrintTexts(); break;
                case "prefs":
                    foreach (var entry in PlayerPrefs.Entries.OrderBy(e => e.Key, StringComparer.Ordinal)) Console.WriteLine(entry.Key + " = " + entry.Value);
                    break;
                default: Console.WriteLine("Commands: tap [OBJECT], escape, wait SECONDS, scene, texts, prefs"); break;
            }
        }
        if (Application.quitCalled) Console.WriteLine("Application.Quit called");
        else if (SceneManager.GetActiveScene().name != "Title") Console.WriteLine("Only the Title scene is built here; the start ends.");
        PlayerPrefs.Save(); // the engine writes PlayerPrefs when the application quits
    }

    // The active texts within the camera's view, as the screen shows them.
    static void PrintTexts()
    {
        // Half the view is orthographicSize tall and that times aspect wide: size 5 at aspect 0.5
        // keeps texts within 2.5 of the camera in x and 5 in y.
        Camera cam = Camera.main;
        float height = cam.orthographicSize, width = height * cam.aspect;
        foreach (Component text in UnityEngine.Object.FindObjectsOfType<TextMesh>().Cast<Component>().Concat(UnityEngine.Object.FindObjectsOfType<TextMeshPro>()))
        {
            Vector3 p = text.transform.position - cam.transform.position;
            string value = text is TextMesh mesh ? mesh.text : ((TextMeshPro)text).text;
            // Depth is not compared; empty texts are skipped and line breaks print as " / ".
            if (Mathf.Abs(p.x) <= width && Mathf.Abs(p.y) <= height && value != "")
                Console.WriteLine(text.name + ": " + value.Replace("\n", " / "));
        }
    }
}
