/*
 * Stores, reads and deletes per-user JSON under a "users" node of the Firebase Realtime Database,
 * keyed by user id. DatabaseInit must run first because it sets the databaseReference that
 * WriteUserData and RemoveUserData use. ReadUserData works through the default instance instead
 * and reports its outcome to DataManager.SetUserData on the main thread. Write and remove start
 * async calls whose tasks are never awaited, so their results are not reported.
 */
using Firebase;
using Firebase.Database;
using Firebase.Extensions;
using System;
using UnityEngine;

public class RealtimeDatabase : MonoBehaviour
{
    public DataManager _dM;
    private FirebaseApp firebaseApp;
    private DatabaseReference databaseReference;

    public void DatabaseInit()
    {
        // Setup is skipped entirely when loginState is 4, which leaves databaseReference unset for
        // the write and remove methods.
        if (_dM.loginState != 4)
        {            
            firebaseApp = FirebaseDatabase.DefaultInstance.App;
            Firebase.Unity.Editor.FirebaseEditorExtensions.SetEditorDatabaseUrl(firebaseApp, "https://your-project-id.firebaseio.example/");
            // The root reference is taken only after the editor database URL has been applied to
            // the app.
            databaseReference = FirebaseDatabase.DefaultInstance.RootReference;
            //! 윈도우에서 추가적인 작업을 하기 위한것
            Firebase.Unity.Editor.FirebaseEditorExtensions.SetEditorP12FileName(FirebaseApp.DefaultInstance, "your-service-account.p12");
            Firebase.Unity.Editor.FirebaseEditorExtensions.SetEditorP12Password(FirebaseApp.DefaultInstance, "YOUR_P12_PASSWORD");
        }        
    }

    /// <summary>
    /// Replaces the whole users/&lt;userId&gt; node with the given raw JSON string.
    /// </summary>
    public void WriteUserData(string userId, string json)
    {

        //! 고유해쉬값을 넣는 부분
        databaseReference.Child("users").Child(userId).SetRawJsonValueAsync(json);

    }

    public void ReadUserData(string userId)
    {
        FirebaseDatabase.DefaultInstance
                            .GetReference("users").Child(userId)
                            .GetValueAsync().ContinueWithOnMainThread(task => {
                                // Faulted and canceled are tested before IsCompleted because a
                                // task that ends either way also reports IsCompleted as true.
                                if (task.IsFaulted)
                                {
                                    // Handle the error...                                    
                                    Debug.LogError("Faulted.. ReadUserData");
                                    _dM.SetUserData("failed");
                                }
                                else if(task.IsCanceled)
                                {
                                    Debug.LogError("Cancel.. ReadUserData");
                                    _dM.SetUserData("failed");
                                }
                                else if (task.IsCompleted)
                                {
                                    DataSnapshot snapshot = task.Result;
                                    if(snapshot == null)//! Null값은 신규 가입자라는 뜻임.
                                    {
                                        print("snapshot is null");
                                        // Passes a real null, which SetUserData can tell apart
                                        // from the "failed" and "else" marker strings.
                                        _dM.SetUserData(null);
                                        Debug.Log("snapshot is null2");
                                        return;
                                    }
                                    String rawJsonString = snapshot.GetRawJsonValue();
                                    _dM.SetUserData(rawJsonString);
                                }
                                else 
                                {
                                    Debug.LogError("Else.. ReadUserData");
                                    _dM.SetUserData("else");
                                }
                            });
    }

    public void RemoveUserData(string userId)
    {
        // Removes the user's entire node; the returned task is not awaited.
        databaseReference.Child("users").Child(userId).RemoveValueAsync();
    }
}
