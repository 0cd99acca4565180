// The host's commands (click, type, slide, key, pause, wait, show, quit), shared by the console start and the tests.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

public class HostCommands
{
    private readonly TextWriter output;

    public HostCommands(TextWriter output)
    {
        this.output = output;
    }

    public bool Finished { get; private set; }

    // Loads scene 0 and runs its first frame.
    public void Start()
    {
        EngineLoop.LoadScene(0);
        EngineLoop.Frame();
    }

    // Runs one command; every command but wait is followed by one frame.
    public void Execute(string line)
    {
        line = line.Trim();
        if (line.Length == 0 || line.StartsWith("#")) return;
        string[] words = line.Split(new[] { ' ' }, 2);
        string arg = words.Length > 1 ? words[1].Trim() : string.Empty;
        switch (words[0])
        {
            case "click": Click(arg); break;
            case "type": Type(arg); break;
            case "slide": Slide(arg); break;
            case "key": if (arg == "escape") EngineLoop.PressKey(KeyCode.Escape); else output.WriteLine("unknown key " + arg); break;
            case "pause": EngineLoop.SendToAll("OnApplicationPause", true); break;
            case "wait": EngineLoop.Wait(float.Parse(arg, CultureInfo.InvariantCulture)); break;
            case "show": Show(); break;
            case "quit": Finished = true; return;
            default: output.WriteLine("unknown command " + words[0]); return;
        }
        if (words[0] != "wait") EngineLoop.Frame();
        if (EngineLoop.QuitRequested) Finished = true;
    }

    private void Click(string path)
    {
        GameObject go = Find(path);
        if (go == null) return;
        string front = WindowInFront(go);
        if (front != null)
        {
            output.WriteLine(path + " is behind " + front);
            return;
        }
        UIButton button = go.GetComponent<UIButton>();
        if (button != null && !button.isEnabled)
        {
            output.WriteLine(path + " is disabled");
            return;
        }
        go.SendMessage("OnClick");
    }

    // A window's full-screen collider takes the taps on everything drawn before it: the window in front of the object, or null.
    private static string WindowInFront(GameObject target)
    {
        string front = null;
        foreach (GameObject go in EngineLoop.ActiveObjects())
        {
            if (go == target) front = null;
            else if (go.GetComponent<BoxCollider>() != null) front = go.transform.parent.name;
        }
        return front;
    }

    private void Type(string arg)
    {
        string[] words = arg.Split(new[] { ' ' }, 2);
        GameObject go = Find(words[0]);
        if (go != null) go.GetComponent<UIInput>().value = words.Length > 1 ? words[1] : string.Empty;
    }

    private void Slide(string arg)
    {
        string[] words = arg.Split(' ');
        GameObject go = Find(words[0]);
        if (go != null) go.GetComponent<UISlider>().value = float.Parse(words[1], CultureInfo.InvariantCulture);
    }

    // The active object whose path ends with the given path; several matches are refused with their list.
    public GameObject Find(string path)
    {
        List<GameObject> found = new List<GameObject>();
        foreach (GameObject go in EngineLoop.ActiveObjects())
        {
            string full = EngineLoop.PathOf(go);
            if (full == path || full.EndsWith("/" + path)) found.Add(go);
        }
        if (found.Count == 1) return found[0];
        if (found.Count == 0) output.WriteLine("no active object " + path);
        else
        {
            output.WriteLine(path + " matches several:");
            foreach (GameObject go in found) output.WriteLine("  " + EngineLoop.PathOf(go));
        }
        return null;
    }

    // Every active object under "UI Root" that has a label text or takes clicks.
    private void Show()
    {
        foreach (GameObject go in EngineLoop.ActiveObjects())
        {
            string path = EngineLoop.PathOf(go);
            if (!path.StartsWith("UI Root/")) continue;
            UILabel label = go.GetComponent<UILabel>();
            UIEventListener listener = go.GetComponent<UIEventListener>();
            UIButton button = go.GetComponent<UIButton>();
            string text = label != null && label.text.Length > 0 && label.alpha > 0 ? ": " + label.text.Replace("\n", "\\n") : string.Empty;
            string click = listener != null && listener.onClick != null ? (button != null && !button.isEnabled ? " [disabled]" : " [button]") : string.Empty;
            if (text.Length > 0 || click.Length > 0) output.WriteLine(path.Substring("UI Root/".Length) + click + text);
        }
    }
}
