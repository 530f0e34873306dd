/*
 * The host's part of the combat scene, which the engine would load and run. It makes the
 * CombatTransfer as the menu would (mode from the first argument; "tutorial" and "cheat" too),
 * builds the scene objects the scripts link, runs frames, and takes the human's actions from
 * standard input, one a line:
 *   swipe DX DY   a drag from the lower middle of the screen, in pixels (up is +DY)
 *   say TEXT      a phrase typed in the chat
 *   click LABEL   an on-screen button
 *   back          the back key
 *   wait SECONDS  lets the game run
 * After the last line it runs until "menu" is loaded or a time cap passes, and prints the level.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    private const float TimeCap = 600f;

    public static void Main(string[] args)
    {
        BuildScene(args);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Act(line);
        }
        Console.WriteLine("Loaded level: " + (RunUntilMenu(TimeCap) ?? "none"));
    }

    /// <summary>The menu's settings and the scene's objects; the scene starts with the first frame.</summary>
    public static CombatTransfer BuildScene(params string[] args)
    {
        CombatTransfer transfer = new GameObject("CombatTransfer").AddComponent<CombatTransfer>();
        if (args.Length > 0) transfer.mode = (CombatTransfer.Mode)Enum.Parse(typeof(CombatTransfer.Mode), args[0]);
        if (Array.IndexOf(args, "tutorial") >= 0) transfer.tutorialStep = Tutorial.Step.throwFee;
        if (Array.IndexOf(args, "cheat") >= 0) transfer.cheatCounter = 7;

        SandDrawing sand = new GameObject("SandDrawing").AddComponent<SandDrawing>();
        sand.pointPrefab = AddPart<SpriteRenderer>(null, "Point").gameObject;
        sand.rangeFlarePrefab = AddPart<RangeFlare>(null, "RangeFlare");
        sand.windFlarePrefab = AddPart<RangeFlare>(null, "WindFlare");

        // Built inactive, so that Awake finds the texts set.
        GameObject scoresObject = new GameObject("Scores");
        scoresObject.SetActive(false);
        ScoresControll scores = scoresObject.AddComponent<ScoresControll>();
        scores.main = AddPart<Text>(scoresObject, "Scores");
        scores.flyers = new[] { AddPart<Text>(scoresObject, "Flyer0"), AddPart<Text>(scoresObject, "Flyer1") };
        scores.countdown = AddPart<Text>(scoresObject, "Countdown");
        scores.turboFiller = AddPart<Image>(scoresObject, "Turbo");
        scoresObject.SetActive(true);

        SwipeControll swipe = AddPart<SwipeControll>(null, "SwipeControll");
        swipe.swipeFlare = AddPart<SpriteRenderer>(swipe.gameObject, "SwipeFlare").gameObject;
        AddPart<InputField>(null, "Chat");
        AddPart<ChatBot>(null, "ChatBot");
        AddPart<ScenaryCreator>(null, "Scene");
        return transfer;
    }

    private static T AddPart<T>(GameObject parent, string name) where T : Component
    {
        GameObject part = new GameObject(name);
        if (parent != null) part.transform.SetParent(parent.transform);
        return part.AddComponent<T>();
    }

    public static void Act(string line)
    {
        string[] words = line.Trim().Split(' ', 2);
        string rest = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "swipe":
                string[] d = rest.Split(' ');
                Swipe(float.Parse(d[0], CultureInfo.InvariantCulture), float.Parse(d[1], CultureInfo.InvariantCulture));
                break;
            case "say":
                InputField chat = UnityEngine.Object.FindObjectOfType<InputField>();
                chat.text = rest;
                chat.onEndEdit.Invoke(rest);
                PlayerLoop.RunFrame();
                break;
            case "click":
                GUILayout.clicked = rest;
                PlayerLoop.RunFrame();
                break;
            case "back":
                Input.keyDown = KeyCode.Escape;
                PlayerLoop.RunFrame();
                break;
            case "wait":
                for (float end = Time.time + float.Parse(rest, CultureInfo.InvariantCulture); Time.time < end - 1e-4f;)
                {
                    PlayerLoop.RunFrame();
                }
                break;
        }
    }

    /// <summary>Hovers at the start, then presses and drags 30 pixels a frame, then releases.</summary>
    private static void Swipe(float dx, float dy)
    {
        Vector3 start = new Vector3(Screen.width / 2f, Screen.height * .15f);
        Input.mousePosition = start;
        PlayerLoop.RunFrame();
        Input.buttonHeld = true;
        int steps = (int)(Math.Sqrt(dx * dx + dy * dy) / 30) + 1;
        for (int i = 0; i <= steps; i++)
        {
            Input.mousePosition = start + new Vector3(dx, dy) * i / steps;
            PlayerLoop.RunFrame();
        }
        Input.buttonHeld = false;
        PlayerLoop.RunFrame();
    }

    /// <summary>Runs frames until "menu" is loaded or the game's clock passes cap; the loaded level or null.</summary>
    public static string RunUntilMenu(float cap)
    {
        while (Application.loadedLevelName != "menu" && Time.time < cap)
        {
            PlayerLoop.RunFrame();
        }
        return Application.loadedLevelName;
    }
}
