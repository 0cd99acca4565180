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

    // A save of a company past the tutorial, as the game writes it, edited by the test.
    public static string Save(Action<PlayerData> edit = null)
    {
        PlayerData p = new PlayerData { name = "Acme Games", isTutorial = false, day = 10, timeDay = 2 };
        if (edit != null) edit(p);
        return "{\"language\":\"English\",\"player1.2\":" + System.Text.Json.JsonSerializer.Serialize(JsonUtility.ToJson(p)) + "}";
    }

    // A game rated by its theme and dev-stage fit, published the way the publish window does.
    public GameInfo Publish(string name = "G", float fitTheme = 1f, float fitSetting = 0f)
    {
        GameInfo info = new GameInfo { mGameName = name, mGameTheme = "Sci-Fi", mGameType = "RPG", mGamePlatform = "PC", devcost = 15000 };
        GameDevPool.Instance.CreateGame(info);
        info.fitThemeAndType = fitTheme;
        info.fitDevSetting = fitSetting;
        info.bubble[0] = 0;
        GameLogic.Instance.PublishGame();
        return info;
    }

    public void Run(params string[] lines)
    {
        foreach (string line in lines) Host.Execute(line);
    }

    // Runs the commands and gives back what they printed.
    public string RunAndRead(params string[] lines)
    {
        int from = Output.ToString().Length;
        Run(lines);
        return Output.ToString().Substring(from);
    }

    public GameObject Find(string path) { return Host.Find(path); }

    public PlayerData Player { get { return PlayerData.Instance; } }

    // Runs game time until the condition holds, at most the given seconds.
    public bool WaitFor(Func<bool> condition, float seconds)
    {
        for (float t = 0; t < seconds && !condition(); t += 0.1f) Run("wait 0.1");
        return condition();
    }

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
