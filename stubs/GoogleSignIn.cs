// Stand-in for the Google Sign-In Unity plug-in (namespace Google).
// A plain stand-in with no network: SignIn answers on the frame loop with one local account, or is cancelled or
// fails as GoogleSignIn.StubOutcome says ("ok" | "cancel" | "fail"; env GARDEN_GOOGLE, read on first use).
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Google
{
    public class GoogleSignInConfiguration
    {
        public bool UseGameSignIn;
        public string WebClientId;
        public bool RequestIdToken;
    }

    public enum GoogleSignInStatusCode { Error = 13 }

    public class GoogleSignInUser
    {
        public string DisplayName { get; internal set; }
        public string IdToken { get; internal set; }
    }

    public class GoogleSignIn
    {
        static readonly GoogleSignIn instance = new GoogleSignIn();
        static string outcome;

        public static GoogleSignInConfiguration Configuration { get; set; }
        public static GoogleSignIn DefaultInstance { get { return instance; } }

        public static string StubOutcome
        {
            get { return outcome ?? (outcome = Environment.GetEnvironmentVariable("GARDEN_GOOGLE") ?? "ok"); }
            set { outcome = value; }
        }

        public class SignInException : Exception
        {
            public GoogleSignInStatusCode Status { get; private set; }
            public SignInException(GoogleSignInStatusCode status, string message) : base(message) { Status = status; }
        }

        public Task<GoogleSignInUser> SignIn()
        {
            var source = new TaskCompletionSource<GoogleSignInUser>();
            string answer = StubOutcome;
            Engine.Post(() =>
            {
                if (answer == "cancel") source.SetCanceled();
                else if (answer == "fail")
                    source.SetException(new SignInException(GoogleSignInStatusCode.Error, "Sign-in failed (stand-in)"));
                else source.SetResult(new GoogleSignInUser { DisplayName = "Local Player", IdToken = "local-google-id-token" });
            });
            return source.Task;
        }
    }
}
