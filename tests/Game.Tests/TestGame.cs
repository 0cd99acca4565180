using System;
using System.IO;
using System.Reflection;
using TinyFrameWork;
using UnityEngine;
using Xunit;

[CollectionDefinition("game", DisableParallelization = true)]
public class GameCollection
{
}

// Drives the game in-process through the host's commands, on a fresh save file and fresh statics.
public class TestGame : IDisposable
{
    public readonly StringWriter Output = new StringWriter();
    public readonly StringWriter Errors = new StringWriter();
    public readonly HostCommands Host;
    public readonly string PrefsFile = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");

    public TestGame(string lang = "C", string prefs = null, int seed = 1)
    {
        Environment.SetEnvironmentVariable("LANG", lang);
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", PrefsFile);
        if (prefs != null) File.WriteAllText(PrefsFile, prefs);
        foreach (Type type in new[] { typeof(PlayerData), typeof(GlobalData), typeof(TableManager), typeof(GameDevPool), typeof(GameSellPool), typeof(UIManager), typeof(admob.Admob) })
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.NonPublic))
                if (field.FieldType == type) field.SetValue(null, null);
        }
        UnityEngine.Random.rng = new System.Random(seed);
        Console.SetOut(Output);
        Console.SetError(Errors);
        Host = new HostCommands(Output);
        Host.Start();
    }

    public void Run(params string[] lines)
    {
        foreach (string line in lines) Host.Execute(line);
    }

    public GameObject Find(string path) { return Host.Find(path); }

    public string Label(string path) { return Find(path).GetComponent<UILabel>().text; }

    public bool Shown(WindowID id) { return UIManager.GetInstance().shownWindows.ContainsKey(id); }

    // Starts a company through the first run: name, ranking, first box, menu.
    public void FirstRun(string name = "Acme Games")
    {
        Run("type content/name " + name, "click content/OKBtn", "wait 2.5", "click content/OKBtn", "click centerBtn");
    }

    public void Dispose()
    {
        Assert.DoesNotContain("Exception", Errors.ToString());
        File.Delete(PrefsFile);
    }
}
