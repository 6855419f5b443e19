// Stand-in for the Firebase Unity SDK (Firebase App, Firebase.Auth, Firebase.Database and the editor extensions).
// A plain stand-in with no network: the signed-in user is kept in Engine.DataPath/firebase_auth.json and the
// database is one JSON tree in Engine.DataPath/firebase_database.json, so a second launch finds both again.
// Every task completes on the frame loop (inside Engine.Post); ContinueWithOnMainThread continuations run on the loop.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Firebase
{
    public class FirebaseApp
    {
        static readonly FirebaseApp instance = new FirebaseApp();
        public static FirebaseApp DefaultInstance { get { return instance; } }
    }

    public class FirebaseException : Exception
    {
        public FirebaseException(string message) : base(message) { }
    }

    // Shared by the Firebase stand-in: tasks answered on the loop and the files in Engine.DataPath.
    internal static class StubFirebase
    {
        internal static Task<T> OnLoop<T>(Func<T> work)
        {
            var source = new TaskCompletionSource<T>();
            Engine.Post(() =>
            {
                try { source.SetResult(work()); }
                catch (Exception e) { source.SetException(e); }
            });
            return source.Task;
        }

        internal static JObject Load(string name)
        {
            string path = Path.Combine(Engine.DataPath, name);
            return File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject();
        }

        internal static void Save(string name, JObject tree)
        {
            File.WriteAllText(Path.Combine(Engine.DataPath, name), tree.ToString(Formatting.Indented));
        }
    }
}

namespace Firebase.Extensions
{
    public static class TaskExtension
    {
        public static Task ContinueWithOnMainThread<T>(this Task<T> task, Action<Task<T>> continuation)
        {
            return task.ContinueWith(continuation, Engine.MainThreadScheduler);
        }
    }
}

namespace Firebase.Unity.Editor
{
    // The settings change nothing here (no network).
    public static class FirebaseEditorExtensions
    {
        public static void SetEditorDatabaseUrl(this FirebaseApp app, string url) { }
        public static void SetEditorP12FileName(this FirebaseApp app, string fileName) { }
        public static void SetEditorP12Password(this FirebaseApp app, string password) { }
    }
}

namespace Firebase.Auth
{
    public class Credential
    {
        // The same credential always names the same account.
        internal readonly string Key;
        internal Credential(string provider, string token) { Key = provider + ":" + token; }
    }

    public static class GoogleAuthProvider
    {
        /// <summary>
        /// The accessToken argument is ignored in this stub, unlike the Firebase SDK, which builds
        /// the credential from both tokens.
        /// </summary>
        public static Credential GetCredential(string idToken, string accessToken)
        {
            return new Credential("google.com", idToken);
        }
    }

    public static class FacebookAuthProvider
    {
        public static Credential GetCredential(string accessToken) { return new Credential("facebook.com", accessToken); }
    }

    public class FirebaseUser
    {
        internal FirebaseUser(string userId, string displayName) { UserId = userId; DisplayName = displayName; }
        public string UserId { get; private set; }
        public string DisplayName { get; internal set; }

        // Links the credential to this account; fails when it already belongs to another account.
        public Task<FirebaseUser> LinkWithCredentialAsync(Credential credential)
        {
            return StubFirebase.OnLoop(() =>
            {
                JObject file = StubFirebase.Load(FirebaseAuth.FileName);
                JObject accounts = FirebaseAuth.Accounts(file);
                string owner = (string)accounts[credential.Key];
                if (owner != null && owner != UserId)
                    throw new FirebaseException("This credential is already associated with a different user account.");
                accounts[credential.Key] = UserId;
                StubFirebase.Save(FirebaseAuth.FileName, file);
                return this;
            });
        }
    }

    // The session: { "user": { "uid", "displayName" } or absent, "accounts": { "<provider>:<token>": uid } }.
    // StateChanged is raised on the loop (a frame after the change) after each sign-in and sign-out.
    public class FirebaseAuth
    {
        internal const string FileName = "firebase_auth.json";
        static readonly FirebaseAuth instance = new FirebaseAuth();
        public static FirebaseAuth DefaultInstance { get { return instance; } }

        public event EventHandler StateChanged;
        FirebaseUser cached;   // the same object is handed out while the same user is signed in

        public FirebaseUser CurrentUser
        {
            get
            {
                JToken user = StubFirebase.Load(FileName)["user"];
                if (user == null) return null;
                string uid = (string)user["uid"];
                string name = (string)user["displayName"] ?? "";
                if (cached == null || cached.UserId != uid) cached = new FirebaseUser(uid, name);
                cached.DisplayName = name;
                return cached;
            }
        }

        public Task<FirebaseUser> SignInAnonymouslyAsync()
        {
            return StubFirebase.OnLoop(() => SignIn(Guid.NewGuid().ToString("N").Substring(0, 28), "", null));
        }

        public Task<FirebaseUser> SignInWithCredentialAsync(Credential credential)
        {
            return StubFirebase.OnLoop(() =>
            {
                string owner = (string)Accounts(StubFirebase.Load(FileName))[credential.Key];
                // Every credential sign-in gets the fixed display name "Local Player", unlike the
                // Firebase SDK, which takes the name from the provider's profile.
                return SignIn(owner ?? DerivedId(credential), "Local Player", credential);
            });
        }

        public void SignOut()
        {
            JObject file = StubFirebase.Load(FileName);
            if (file["user"] == null) return;
            file.Remove("user");
            StubFirebase.Save(FileName, file);
            RaiseStateChanged();
        }

        // Drops the StateChanged subscribers (for tests that build the scene again in one process).
        public static void StubReset() { instance.StateChanged = null; instance.cached = null; }

        FirebaseUser SignIn(string uid, string displayName, Credential credential)
        {
            JObject file = StubFirebase.Load(FileName);
            if (credential != null) Accounts(file)[credential.Key] = uid;
            file["user"] = new JObject { { "uid", uid }, { "displayName", displayName } };
            StubFirebase.Save(FileName, file);
            RaiseStateChanged();
            return CurrentUser;
        }

        void RaiseStateChanged()
        {
            Engine.Post(() =>
            {
                var handler = StateChanged;
                if (handler != null) handler(this, EventArgs.Empty);
            });
        }

        internal static JObject Accounts(JObject file)
        {
            var accounts = file["accounts"] as JObject;
            if (accounts == null) { accounts = new JObject(); file["accounts"] = accounts; }
            return accounts;
        }

        static string DerivedId(Credential credential)
        {
            byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(credential.Key));
            return Convert.ToHexString(hash).ToLowerInvariant().Substring(0, 28);
        }
    }
}

namespace Firebase.Database
{
    public class FirebaseDatabase
    {
        internal const string FileName = "firebase_database.json";
        static readonly FirebaseDatabase instance = new FirebaseDatabase();
        public static FirebaseDatabase DefaultInstance { get { return instance; } }

        public FirebaseApp App { get { return FirebaseApp.DefaultInstance; } }
        public DatabaseReference RootReference { get { return new DatabaseReference(new string[0]); } }
        public DatabaseReference GetReference(string path) { return RootReference.Child(path); }
    }

    public class DatabaseReference
    {
        readonly string[] path;
        internal DatabaseReference(string[] path) { this.path = path; }

        /// <summary>
        /// The whole string becomes one key, so Child("a/b") names a key called "a/b". The Firebase
        /// SDK instead splits the string on slashes into nested children.
        /// </summary>
        public DatabaseReference Child(string pathString)
        {
            var parts = new List<string>(path);
            if (!string.IsNullOrEmpty(pathString)) parts.Add(pathString);
            return new DatabaseReference(parts.ToArray());
        }

        // Writes happen at once (like the SDK's local cache); the task completes on the loop.
        public Task SetRawJsonValueAsync(string jsonValue)
        {
            Write(JToken.Parse(jsonValue));
            return StubFirebase.OnLoop(() => true);
        }

        public Task RemoveValueAsync()
        {
            Write(null);
            return StubFirebase.OnLoop(() => true);
        }

        public Task<DataSnapshot> GetValueAsync()
        {
            JToken node = StubFirebase.Load(FirebaseDatabase.FileName);
            foreach (string key in path)
            {
                node = node is JObject ? node[key] : null;
                if (node == null) break;
            }
            var snapshot = new DataSnapshot(node == null ? null : node.DeepClone());
            return StubFirebase.OnLoop(() => snapshot);
        }

        void Write(JToken value)
        {
            JObject root = StubFirebase.Load(FirebaseDatabase.FileName);
            JObject parent = root;
            for (int i = 0; i < path.Length - 1; i++)
            {
                var next = parent[path[i]] as JObject;
                if (next == null)
                {
                    if (value == null) { parent = null; break; }
                    next = new JObject();
                    parent[path[i]] = next;
                }
                parent = next;
            }
            if (parent != null)
            {
                if (value == null) parent.Remove(path[path.Length - 1]);
                else parent[path[path.Length - 1]] = value;
            }
            StubFirebase.Save(FirebaseDatabase.FileName, root);
        }
    }

    public class DataSnapshot
    {
        readonly JToken value;
        internal DataSnapshot(JToken value) { this.value = value; }
        // Null where nothing is stored.
        public string GetRawJsonValue() { return value == null ? null : value.ToString(Formatting.None); }
    }
}
