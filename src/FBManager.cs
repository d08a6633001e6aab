/*
 * Wraps Facebook in a single kept instance. FBInit initializes the SDK if needed and, when nobody
 * is signed in, asks for public_profile and user_friends. Either path records a signed-in user as
 * PlayerPrefs "log_facebook" = 1, and FBLogout sets it back to 0. Share and Invite only log the
 * result or error the SDK returns.
 */
using Facebook.Unity;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Facebook sign-in, sharing and invites. One instance is kept across scene loads.
/// </summary>
public class FBManager : MonoBehaviour {

    public static FBManager Instance = null;

    void Awake()
    {
        // A copy built by a later scene load gives way to the kept one.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void FBInit()
    {
        if (!FB.IsInitialized)
        {
            // Both branches end in OnInitComplete, so calling FBInit again after initialization
            // goes straight to the sign-in check.
            FB.Init(OnInitComplete);
        }
        else
        {
            OnInitComplete();
        }
    }

    void OnInitComplete()
    {
        if (FB.IsLoggedIn)
        {
            PlayerPrefs.SetInt("log_facebook", 1);
        }
        else
        {
            FB.LogInWithReadPermissions(new List<string>() { "public_profile", "user_friends" }, AuthCallback);
        }
    }

    void AuthCallback(ILoginResult result)
    {
        if (FB.IsLoggedIn)
        {
            PlayerPrefs.SetInt("log_facebook", 1);
        }
        else
        {
            // A failed or cancelled login leaves log_facebook unchanged.
            Debug.Log("Facebook login failed: " + result.Error);
        }
    }

    public void Share()
    {
        FB.ShareLink(new System.Uri("https://play.google.com/store/apps/details?id=YOUR_PACKAGE_NAME"), callback: result => {
            Debug.Log(string.IsNullOrEmpty(result.Error) ? "Shared: " + result.PostId : "Share error: " + result.Error);
        });
    }

    public void Invite()
    {
        FB.AppRequest("Come and play with me!", callback: result => {
            Debug.Log(string.IsNullOrEmpty(result.Error) ? "Invited: " + result.RequestID : "Invite error: " + result.Error);
        });
    }

    public void FBLogout()
    {
        FB.LogOut();
        PlayerPrefs.SetInt("log_facebook", 0);
    }
}
