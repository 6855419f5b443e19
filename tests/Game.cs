using System;
using System.IO;
using System.Linq;
using System.Reflection;
using GardenPlayer;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds PlayScene through the player's scene set-up, in a data folder of its own, and drives it
/// with the player's commands.
/// </summary>
public sealed class Game
{
    public readonly string Dir;

    public Game(string dir = null, string scene = "PlayScene", Action beforeStart = null)
    {
        Dir = dir ?? Path.Combine(Path.GetTempPath(), "garden-tests", Guid.NewGuid().ToString("N"));
        Engine.Reset();
        Engine.FrameTime = 0.05f;
        Engine.DataPath = Dir;
        Firebase.Auth.FirebaseAuth.StubReset();
        Facebook.Unity.FB.StubReset();
        Facebook.Unity.FB.StubOutcome = "ok";
        Google.GoogleSignIn.StubOutcome = "ok";
        GoogleMobileAds.Api.RewardBasedVideoAd.StubReset();
        UnityEngine.Purchasing.UnityPurchasing.StubReset();
        Assets.UTime.UTime.Offline = false;
        foreach (FieldInfo f in typeof(Purchaser).GetFields(BindingFlags.NonPublic | BindingFlags.Static))
            f.SetValue(null, null);
        if (beforeStart != null)
            beforeStart();
        Scenes.Register();
        Engine.LoadScene(scene);
        Engine.Step();
    }

    /// <summary>A new guest who picked a preset; the guide is on.</summary>
    public static Game NewPlayer(int preset = 0, string dir = null)
    {
        Game g = new Game(dir);
        g.Run("MyLittleTManager.TapToStart", "MyLittleTManager.GuestLogin", "wait 1");
        for (int i = 0; i < preset; i++)
            g.Run("SelectPreset.RightEvent");
        g.Run("SelectPreset.ConfirmPresetEvent", "wait 2");
        return g;
    }

    /// <summary>A new player past the guide, with the first-visit panel closed.</summary>
    public static Game Playing()
    {
        Game g = NewPlayer();
        g.Run("GuideManager.guideEnd", "NewAnimalPanel.SetActive false");
        return g;
    }

    public void Run(params string[] lines)
    {
        foreach (string line in lines)
            Commands.Run(line);
    }

    public string Screen { get { return Commands.Screen(); } }
    public static T Get<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(true); }
    public MyLittleTManager M { get { return Get<MyLittleTManager>(); } }
    public DataManager D { get { return M._dM; } }
    public PlayerData P { get { return D.myPlayerData; } }
    public int Gold { get { return P.gold; } }
    public string Notice { get { return M.noticeText.text; } }
    public string Cloud { get { return File.ReadAllText(Path.Combine(Dir, "firebase_database.json")); } }

    /// <summary>Moves a saved time back, as if that many minutes had passed.</summary>
    public string Ago(int minutes) { return D.serverTime.Now.AddMinutes(-minutes).ToString(); }

    public SavedPlant Plant(int index) { return P.savedPlants[index]; }

    /// <summary>The colour iTween tints: the sprite where there is one, else the material.</summary>
    public static Color Tint(Component c)
    {
        SpriteRenderer sr;
        return c.TryGetComponent(out sr) ? sr.color : c.GetComponent<MeshRenderer>().material.color;
    }
}

/// <summary>Each test fails as well when game code threw on the loop.</summary>
public abstract class GameTest : IDisposable
{
    public void Dispose()
    {
        Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
    }
}
