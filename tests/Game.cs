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

    /// <summary>
    /// The guide as a new player plays it, step by step: watering, water all, the guide food, the
    /// sickle over the nine weeds, a fishing round (bite, reel), the cat, feeding, achievements and
    /// the reward.
    /// </summary>
    public static readonly string[][] GuideSteps =
    {
        new[] { "GuideManager.hideWelcome", "GuideManager.guideAction 0", "wait 1", "GuideManager.guideAction 1", "wait 4" },
        new[] { "tap 2 3", "wait 3" },
        new[] { "GuideManager.guideAction 3", "drag -5 -2 5 -2", "wait 2" },
        new[] { "GuideManager.guideAction 4", "wait 5", "FishingManager.OnPointerDown null" }
            .Concat(Enumerable.Repeat("FishingManager.OnPointerDown null", 20)).Concat(new[] { "wait 5" }).ToArray(),
        new[] { "FishingManager.OnPointerDown null", "wait 2" },
        new[] { "GuideManager.guideAction 5", "wait 1", "GuideManager.guideAction 6", "wait 1" },
        new[] { "GuideManager.guideAction 7", "wait 4" },
        new[] { "GuideManager.guideAction 8", "wait 1" },
        new[] { "GuideManager.guideAction 9", "wait 1" },
    };

    /// <summary>A new player who played the guide to its end, with the first-visit panel closed.</summary>
    public static Game Playing()
    {
        Game g = NewPlayer();
        foreach (string[] step in GuideSteps)
            g.Run(step);
        g.Run("NewAnimalPanel.SetActive false");
        return g;
    }

    public void Run(params string[] lines)
    {
        foreach (string line in lines)
            Commands.Run(line);
    }

    /// <summary>Taps an object once no bubble floats over it, as a player waits for it to pass.</summary>
    public void Tap(Transform t)
    {
        for (Collider2D c; (c = Physics2D.OverlapPoint(t.position)) != null && c.GetComponent<Bubble>() != null; )
            Run("wait 0.5");
        Run("tap " + t.position.x + " " + t.position.y);
    }

    /// <summary>The gold expected, give or take the few coins of bubbles that pop meanwhile.</summary>
    public void GoldIs(int expected) { Assert.InRange(Gold, expected, expected + 20); }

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
