// The Unity player's part: loads the scenes' layouts, runs frames, passes on the commands.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Start hooks scene loading and asks for MainScene; then each line read from standard input runs
// as one command until input ends.
Host.Start();
for (string line; (line = Console.ReadLine()) != null;) Host.Command(line);

public static class Host
{
    static bool hooked;

    public static void Start()
    {
        // The flag stops a second Start from adding the handler again, which would build every
        // layout twice; a scene named MainScene maps to Scenes/MainScene.prefab.
        if (!hooked) SceneManager.sceneLoaded += (scene, mode) => Engine.BuildScene("Scenes/" + scene.name + ".prefab");
        hooked = true;
        SceneManager.LoadScene("MainScene");
        // LoadScene only records the name; this frame performs the load and raises sceneLoaded,
        // which builds the layout.
        Engine.Frame();
    }

    public static void Command(string line)
    {
        line = line.Trim();
        if (line == "") return;
        Console.WriteLine("> " + line);
        // At most two parts, so in "click Canvas/Button A" the whole rest, spaces included, is the
        // argument.
        string[] p = line.Split(' ', 2);
        string arg = p.Length > 1 ? p[1].Trim() : "";
        switch (p[0])
        {
            // Runs whole frames at 60 per second, rounded up: wait 0.5 gives 30 frames, and wait
            // 0.51 gives 31.
            case "wait": Engine.Run(float.Parse(arg, CultureInfo.InvariantCulture)); break;
            case "show": foreach (GameObject go in Engine.Roots) Show(go.transform, ""); break;
            case "click": case "down": case "up":
                GameObject target = GameObject.Find(arg);
                if (target == null) Console.WriteLine("not found: " + arg);
                else Engine.Pointer(target, p[0]);
                break;
            // Going to the background and back, as a phone tells the app: focus and pause.
            case "pause": Engine.ApplicationFocus(false); Engine.ApplicationPause(true); break;
            case "resume": Engine.ApplicationPause(false); Engine.ApplicationFocus(true); break;
            default: Console.WriteLine("unknown command: " + line); break;
        }
    }

    /// <summary>
    /// An inactive object is skipped together with its whole subtree; each level adds two spaces of
    /// indent.
    /// </summary>
    static void Show(Transform t, string indent)
    {
        if (!t.gameObject.activeSelf) return;
        Text text = t.GetComponent<Text>();
        Console.WriteLine(indent + t.name + (text != null ? ": " + text.text : ""));
        foreach (Transform child in t) Show(child, indent + "  ");
    }
}
