/*
 * Signs the player in through Firebase Auth with Google, Facebook or an anonymous account, and
 * posts screenshots to Facebook. InitAuth must run first: it subscribes to auth state changes,
 * initialises the realtime database, builds the Google sign-in configuration and starts the
 * Facebook SDK. Every successful login stores a provider code in PlayerPrefs under Login and in
 * DataManager.loginState, copies the Firebase user id into the player data, and calls
 * loginSuccess. Cancels and failures call inLoginingEnd instead. A Facebook login while a Firebase
 * user exists links to that user rather than signing in anew.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Facebook.Unity;
using Google;
using Firebase;
using Firebase.Auth;
using Firebase.Extensions;
using System;
using System.Threading.Tasks;

public class Firebase1N1Manager : MonoBehaviour
{
    public MyLittleTManager _myLittleM;
    public RealtimeDatabase _rtDB;
    public DataManager _dM;
    private FirebaseAuth auth;
    public FirebaseUser user;
    private string displayName;
    private string emailAddress;

    public Text txtPrint;

    public string webClientId = "<your client id here>";
    public string webclientId_android = "";

    private GoogleSignInConfiguration configuration;
    private WWWForm shareForm; // the screenshot waiting for the Facebook login

    /// <summary>
    /// Re-reads the default auth instance and, when no user is known, re-runs InitFireBaseAuth to
    /// refresh user. It returns null only if there is still none.
    /// </summary>
    public string getUserID()
    {
        auth = FirebaseAuth.DefaultInstance;
        if(auth == null)
        {
            Debug.Log("auth is null..");
            InitFireBaseAuth();
        }
        
        user = auth.CurrentUser;
        if (user == null)
        {
            Debug.Log("user is null..");
            InitFireBaseAuth();
        }
        if (user == null)
        {
            return null;
        }
        return user.UserId;
    }

    void AuthStateChanged(object sender, System.EventArgs eventArgs)
    {
        // user holds the last account seen, so comparing it with CurrentUser detects both sign-in
        // and sign-out and keeps user in step.
        if (auth.CurrentUser != user)
        {
            // True only when a different, non-null user appeared; a change to null from an earlier
            // user is logged as a sign-out.
            bool signedIn = user != auth.CurrentUser && auth.CurrentUser != null;
            if (!signedIn && user != null)
            {
                Debug.Log("Signed out ");
            }
            user = auth.CurrentUser;
            if (signedIn)
            {
                Debug.Log("Signed in ");
            }
        }
    }
    void OnDestroy()
    {
        if (auth != null)
        {
            // Unsubscribing stops the shared auth instance from calling back into a destroyed
            // component.
            auth.StateChanged -= AuthStateChanged;
            auth = null;
        }
    }

    public void InitAuth()
    {
        InitFireBaseAuth();
        _rtDB.DatabaseInit();

        // 구글로그인
        if(Application.platform== RuntimePlatform.Android)
        {
            // Android builds use the Android client id. The configuration asks for an ID token,
            // which registerGoogleAccountToFirebase turns into the Firebase credential.
            webClientId = webclientId_android;
        }
        configuration = new GoogleSignInConfiguration { WebClientId = webClientId, RequestIdToken = true };
        // 페북
        if (!FB.IsInitialized)
        {
            FB.Init(FacebookInitCallBack, OnHideUnity);
        }

    }

    /// <summary>
    /// Subscribes AuthStateChanged once however often it is called; the immediate call syncs user.
    /// </summary>
    public void InitFireBaseAuth()
    {
        Debug.Log("Setting up Firebase Auth");
        auth = FirebaseAuth.DefaultInstance;
        auth.StateChanged -= AuthStateChanged;
        auth.StateChanged += AuthStateChanged;
        AuthStateChanged(this, null);

        user = auth.CurrentUser;
    }

    
    void FacebookInitCallBack()
    {
        // Called by FB.Init; ActivateApp is sent only after a successful init.
        if (FB.IsInitialized)
        {
            Debug.Log("Successed to Initalize the Facebook SDK");
            FB.ActivateApp();
        }
        else
        {
            Debug.Log("Failed to Initalize the Facebook SDK");
        }
    }

    public void LoginToFB()
    {
        // The login result leads into LoginResult, which posts the form stored by ShareScreenShot.
        FB.LogInWithPublishPermissions(
            new List<string>()
            {
                "publish_actions"
            }, LoginResult// Handler
            );
    }
    void LoginResult(IResult result)
    {
        if (result.Error != null || result.Cancelled)
        {
            Debug.Log("Facebook login cancelled or failed, the screenshot is not shared: " + result);
            return;
        }
        // Posts shareForm, so ShareScreenShot must have stored it before the login started.
        FB.API("me/photos",
            HttpMethod.POST,
            ShareScreenShotCallback,
            shareForm
            );
    }

    /// <summary>
    /// Keeps the picture and starts the Facebook login; LoginResult posts it once the login succeeded.
    /// </summary>
    public void ShareScreenShot(Texture2D screenShot)
    {
        WWWForm wwWForm = new WWWForm();
        byte[] screenShotPng = screenShot.EncodeToPNG();
        // Adding Time.time to the name keeps shares made in one session apart.
        string fileName = "Teldavo_" + Time.time.ToString() + ".png";
        wwWForm.AddBinaryData("image", screenShotPng, fileName);
        shareForm = wwWForm;
        LoginToFB();
    }
    void ShareScreenShotCallback(IResult result)
    {
        Debug.Log(result);
    }


    void OnHideUnity(bool isGameShown)
    {

    }



    public void facebookLogin()
    {
        // Needs InitAuth's FB.Init to have finished; before that it only logs and returns.
        if (!FB.IsInitialized)
        {
            Debug.Log("Not Init...FB...");
            return;
        }
        FB.LogInWithReadPermissions(new List<string>()
        {
            "public_profile",
            "email"
        }, FacebookAuthCallback);
    }
    
    void FacebookAuthCallback(ILoginResult result)
    {
        if(result.Error != null)
        {
            _myLittleM.inLoginingEnd();
            Debug.Log(string.Format("Facebook Auth Error: {0}", result.Error));
            return;
        }
        // A result without error can still be a cancel; FB.IsLoggedIn separates the two.
        if (FB.IsLoggedIn)
        {
            AccessToken accessToken = AccessToken.CurrentAccessToken;
            Debug.Log("Facebook access token received");
            // An existing Firebase user gets the Facebook credential linked, so its user id stays;
            // otherwise a new Firebase sign-in is made with it.
            if (auth.CurrentUser != null)
            {
                linkFacebookAccount(accessToken);
            }
            else
            {
                registerFacebookAccountToFirebase(accessToken);
            }

        }
        else
        {
            _myLittleM.inLoginingEnd();
            Debug.Log("User cancelled login");
        }
    }

    void registerFacebookAccountToFirebase(AccessToken accessToken)
    {
        Credential credential = FacebookAuthProvider.GetCredential(accessToken.TokenString);
        // ContinueWithOnMainThread runs the callback on Unity's main thread, so it can touch
        // PlayerPrefs and game objects.
        auth.SignInWithCredentialAsync(credential).ContinueWithOnMainThread(task =>
        {
            if (task.IsCanceled)
            {
                _myLittleM.inLoginingEnd();
                Debug.Log("SignInWithCredentialAsync was canceled.");
                return;
            }
            if (task.IsFaulted)
            {
                _myLittleM.inLoginingEnd();
                Debug.Log("SignInWithCredentialAsync encountered an error: " + task.Exception);
                return;
            }

            // task.Result is the signed-in Firebase user, whose id replaces the one in player
            // data.
            user = task.Result;
            Debug.Log(String.Format("User signed in successfully: {0} ({1})",
                user.DisplayName, user.UserId));

            PlayerPrefs.SetInt("Login", 2);  // 0=guest, 1=google, 2=facebook, X=fail
            _dM.loginState = 2;

            _dM.myPlayerData.user_id = user.UserId;
            _myLittleM.loginSuccess();
        });
    }

    void linkFacebookAccount(AccessToken accessToken)
    {
        Credential credential = FacebookAuthProvider.GetCredential(accessToken.TokenString);
        // Linking keeps the current user's id, which is then written to player data as in a fresh
        // sign-in.
        auth.CurrentUser.LinkWithCredentialAsync(credential).ContinueWithOnMainThread(task =>
        {
            if (task.IsCanceled)
            {
                _myLittleM.inLoginingEnd();
                Debug.Log("LinkWithCredentialAsync was canceled.");
                return;
            }
            if (task.IsFaulted)
            {
                _myLittleM.inLoginingEnd();
                Debug.Log("LinkWithCredentialAsync encountered an error: " + task.Exception);
                return;
            }

            user = task.Result;
            Debug.Log(String.Format("Credentials successfully linked to Firebase user: {0} ({1})",
                user.DisplayName, user.UserId));

            PlayerPrefs.SetInt("Login", 2);  // 0=guest, 1=google, 2=facebook, X=fail
            _dM.loginState = 2;

            _dM.myPlayerData.user_id = user.UserId;

            _myLittleM.loginSuccess();
        });
    }





    public void googleLogin()
    {
        // The configuration is reapplied on every call, with game sign-in off and an ID token
        // requested.
        GoogleSignIn.Configuration = configuration;
        GoogleSignIn.Configuration.UseGameSignIn = false;
        GoogleSignIn.Configuration.RequestIdToken = true;

        GoogleSignIn.DefaultInstance.SignIn().ContinueWithOnMainThread(OnAuthenticationFinished);
    }


    internal void OnAuthenticationFinished(Task<GoogleSignInUser> task)
    {
        if (task.IsFaulted)
        {
            _myLittleM.inLoginingEnd();
            using (IEnumerator<System.Exception> enumerator =
                    task.Exception.InnerExceptions.GetEnumerator())
            {
                // Only the first inner exception is logged, cast to SignInException for its
                // status.
                if (enumerator.MoveNext())
                {
                    GoogleSignIn.SignInException error =
                            (GoogleSignIn.SignInException)enumerator.Current;
                    Debug.Log("Got Error: " + error.Status + " " + error.Message);
                }
                else
                {
                    Debug.Log("Got Unexpected Exception?!?" + task.Exception);
                }
            }
        }
        else if (task.IsCanceled)
        {
            _myLittleM.inLoginingEnd();
            Debug.Log("Canceled");
        }
        else
        {
            Debug.Log("Welcome: " + task.Result.DisplayName + "!");
            // A successful Google sign-in continues straight to the Firebase sign-in with its ID
            // token.
            registerGoogleAccountToFirebase(task.Result.IdToken);
        }
    }

    void registerGoogleAccountToFirebase(string idToken)
    {
        // Only the ID token is given; the access token argument is null.
        Credential credential = GoogleAuthProvider.GetCredential(idToken, null);

        auth.SignInWithCredentialAsync(credential).ContinueWithOnMainThread(task => {
            if (task.IsCanceled)
            {
                _myLittleM.inLoginingEnd();
                Debug.Log("SignInWithCredentialAsync was canceled.");
                return;
            }
            if (task.IsFaulted)
            {
                _myLittleM.inLoginingEnd();
                Debug.Log("SignInWithCredentialAsync encountered an error: " + task.Exception);
                return;
            }
            user = task.Result;
            Debug.Log(String.Format("User signed in successfully: {0} ({1})",
                user.DisplayName, user.UserId));

            PlayerPrefs.SetInt("Login", 1); // 0=guest, 1=google, 2=facebook, X=fail
            _dM.loginState = 1;

            _dM.myPlayerData.user_id = user.UserId;
            _myLittleM.loginSuccess();
        });

    }


    public void anounymousLogin()
    {
        // Requires auth to have been set by InitFireBaseAuth. Cancel or failure logs and ends the
        // login screen.
        auth.SignInAnonymouslyAsync().ContinueWithOnMainThread(task => {
            if (task.IsCanceled)
            {
                _myLittleM.inLoginingEnd();
                Debug.LogError("SignInAnonymouslyAsync was canceled.");
                return;
            }
            if (task.IsFaulted)
            {
                _myLittleM.inLoginingEnd();
                Debug.LogError("SignInAnonymouslyAsync encountered an error: " + task.Exception);
                return;
            }

            // Unlike the other paths, this one also saves the player data right after
            // loginSuccess, and a null user leaves user_id unchanged.
            user = task.Result;

            PlayerPrefs.SetInt("Login", 0);  // 0=guest, 1=google, 2=facebook, X=fail
            _dM.loginState = 0;

            if(user == null)
            {
                Debug.Log("!!!!!!!!!!UserNull!!!");
            }
            else
            {
                _dM.myPlayerData.user_id = user.UserId;
            }

            _myLittleM.loginSuccess();
            _dM.SaveJson();
        });
    }



    public void RemoveAuth()
    {
        // Sign out from Firebase.
        auth.SignOut();
    }
}
