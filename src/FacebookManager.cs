using UnityEngine;
using Facebook.Unity;
using System;

public class FacebookManager : MonoBehaviour
{
    public static FacebookManager Instance;

    public const string GOOGLE_PLAY_URL = "http://store-link.example/play-now";
    public const string APP_STORE_URL = "http://store-link.example/play-now";

    public void ShareUrl()
    {
        string url = string.Empty;
#if UNITY_ANDROID 
        url = GOOGLE_PLAY_URL;
        #elif UNITY_IOS
        url = APP_STORE_URL; 
#else
        url = GOOGLE_PLAY_URL;
#endif 
        FB.ShareLink(new System.Uri(url), contentTitle: string.Empty, contentDescription: string.Empty);
    }

    public void OpenPage()
    {
        Application.OpenURL("fb://page/FACEBOOK_PAGE_ID");
    }

    void Awake()
    {
        Instance = this;

        if(!FB.IsInitialized)
        {
            // Init
            FB.Init(InitCallback, OnHideUnity);
        }
        else
        {
            // Already init
            FB.ActivateApp();
            FB.Mobile.ShareDialogMode = ShareDialogMode.AUTOMATIC;
        }
    }

    void InitCallback()
    {
        if(FB.IsInitialized)
        {
            // Signal an app activation app event
            FB.ActivateApp();
        }
        else
        {
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }

    void OnHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {
            // Pause the game - we will need to hide
            Time.timeScale = 0;
        }
        else
        {
            // Resume the game - we're getting focus again
            Time.timeScale = 1;
        }
    }

}
