// Stand-in for the Facebook SDK for Unity (namespace Facebook.Unity), plus UnityEngine.WWWForm that FB.API takes.
// A plain stand-in with no network: every answer comes on the frame loop (Engine.Post). Logins follow
// FB.StubOutcome ("ok" | "cancel" | "fail"; env GARDEN_FACEBOOK, read on first use); FB.API answers an error
// when no one is logged in, else records what was posted in FB.StubPosted and answers success.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<string> Fields = new List<string>();

        public void AddBinaryData(string fieldName, byte[] contents, string fileName)
        {
            Fields.Add(fieldName + "=" + fileName + " (" + contents.Length + " bytes)");
        }
    }
}

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { POST }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult { }

    public interface IGraphResult : IResult { }

    public class AccessToken
    {
        internal AccessToken(string tokenString) { TokenString = tokenString; }
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string TokenString { get; private set; }
    }

    internal class StubResult : ILoginResult, IGraphResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public string RawResult { get; set; }
        public override string ToString()
        {
            return "Result: Error=" + (Error ?? "null") + " Cancelled=" + Cancelled + " RawResult=" + (RawResult ?? "null");
        }
    }

    public static class FB
    {
        static string outcome;

        public static string StubOutcome
        {
            get { return outcome ?? (outcome = Environment.GetEnvironmentVariable("GARDEN_FACEBOOK") ?? "ok"); }
            set { outcome = value; }
        }

        // One line per FB.API call: "POST me/photos image=Teldavo_1.5.png (1234 bytes)".
        public static readonly List<string> StubPosted = new List<string>();

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        /// <summary>
        /// The onHideUnity delegate is ignored in this stub, unlike the Facebook SDK, which calls
        /// it when its own screens hide or show the game.
        /// </summary>
        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
        {
            Engine.Post(() =>
            {
                IsInitialized = true;
                onInitComplete();
            });
        }

        /// <summary>
        /// This has an empty body, unlike the Facebook SDK, which logs an app activation event.
        /// </summary>
        public static void ActivateApp() { }

        /// <summary>
        /// The permissions are ignored in this stub, unlike the Facebook SDK, which asks the user
        /// to grant them before it answers.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            LogIn(callback);
        }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            LogIn(callback);
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, WWWForm formData)
        {
            var result = new StubResult();
            if (!IsLoggedIn)
                result.Error = "An active access token must be used to query information about the current user.";
            else
            {
                string fields = formData == null ? "" : " " + string.Join(" ", formData.Fields.ToArray());
                StubPosted.Add(method + " " + query + fields);
                result.RawResult = "{\"id\":\"" + (StubPosted.Count + 100000) + "\"}";
            }
            Engine.Post(() => callback(result));
        }

        // Logs out, forgets the posts and the outcome (read from the environment again), back to uninitialized.
        public static void StubReset()
        {
            AccessToken.CurrentAccessToken = null;
            IsInitialized = false;
            StubPosted.Clear();
            outcome = null;
        }

        static void LogIn(FacebookDelegate<ILoginResult> callback)
        {
            string answer = StubOutcome;
            Engine.Post(() =>
            {
                var result = new StubResult();
                if (answer == "cancel") { result.Cancelled = true; result.RawResult = "{\"cancelled\":true}"; }
                else if (answer == "fail") result.Error = "Login failed (stand-in)";
                else
                {
                    AccessToken.CurrentAccessToken = new AccessToken("local-facebook-token");
                    result.RawResult = "{\"user_id\":\"100000000000001\"}";
                }
                callback(result);
            });
        }
    }
}
