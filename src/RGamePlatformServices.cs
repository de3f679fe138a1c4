/*//////////////////////////////////////////////////////////////////////////////////////////////////
//
// RGame - class for managing game-specific tasks like achievements, analytics,
//         advertisements, etc. Ad platform:  Unity Ads
//
//////////////////////////////////////////////////////////////////////////////////////////////////*/

#define RADIAN_GS

using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;

namespace Ralvelia
{
public partial class RGame
{
    public enum GamePlatform { NONE = 0, IOS, GOOGLE, AMAZON, NUM_GAME_PLATFORMS }

    public static float ARC_SEGMENT = 0.19634955f;
    public static float FRAMETIME_IDEAL = 0.016666668f;
    public static float FRAMETIME_MINIMUM = 0.06666667f;
    public static float FRAMETIME_TOO_SLOW = 0.022222223f;
    public static float FRAMETIME_RATIO = 1.0f;
    public static float FRAMETIME_ACTUAL = 0.016666668f;

    public static Vector2 SCREEN_CENTER = Vector2.zero;
    public static string DIR_SEP = "/";
    public static float UI_TOUCH_BUFFER = 10f;
    public static float UI_SELECT_BUFFER = 10f;

    public void AnalyticsEvent2(string id, string data1_id, object data1, string data2_id, object data2)
    {
        Analytics.CustomEvent(id, new System.Collections.Generic.Dictionary<string, object> { { data1_id, data1 }, { data2_id, data2 } });
    }

    public bool AreAdsReady()
    {
        return Advertisement.IsReady() && !Advertisement.isShowing;
    }

    public void ShowAd(bool rewarded)
    {
        watching_skipped = false;
        watching_complete = false;
        if (Advertisement.IsReady())
        {
            ShowOptions options = new ShowOptions();
            options.resultCallback = HandleShowResult;
            Debug.Log("Showing ad");
            Advertisement.Show(rewarded ? "rewardedVideo" : "video", options);
        }
        else
        {
            watching_skipped = true;
            Debug.Log("Ad not ready, shouldn't have called ShowAd");
        }
    }

    public void HandleShowResult(ShowResult result)
    {
        if (result == ShowResult.Finished)
        {
            Debug.Log("Video completed");
            watching_complete = true;
        }
        else if (result == ShowResult.Skipped)
        {
            Debug.Log("Video skipped, no reward");
            watching_skipped = true;
        }
        else if (result == ShowResult.Failed)
        {
            Debug.Log("Video failed, no reward?");
            watching_skipped = true;
        }
    }

    public void OpenDeveloperList()
    {
        string url = string.Empty;
        switch (platform)
        {
        case GamePlatform.IOS:
            url = "itms-apps://itunes.apple.com/us/developer/example-developer/id000000000";
            break;
        case GamePlatform.GOOGLE:
            url = "http://play.google.com/store/apps/developer?id=ExampleDeveloper";
            break;
        default:
            url = "http://developer.example/";
            break;
        }

        if (url != string.Empty)
            UnityEngine.Application.OpenURL(url);
    }

    public void OpenNewsletter()
    {
        UnityEngine.Application.OpenURL("http://developer.example/newsletter/");
    }

    public void RateTheGame()
    {
        switch (platform)
        {
        case GamePlatform.IOS:
            UnityEngine.Application.OpenURL("itms-apps://itunes.apple.com/us/app/slydris-2/id0000000000");
            break;
        case GamePlatform.GOOGLE:
            EasyMobile.StoreReview.RequestRating();
            break;
        }
    }

    public void InitPlatform()
    {
        platform = GamePlatform.GOOGLE;
    }

    public bool GameServicesActive()
    {
        return game_services_active;
    }

    public void InitGameServices()
    {
#if RADIAN_GS
        GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
        GooglePlayGames.PlayGamesPlatform.Activate();
        InitPlatform();
#endif
    }

    public void DelayedGoogleSignIn()
    {
        if (!sign_in_tried)
        {
            sign_in_tried = true;
#if RADIAN_GS
            UnityEngine.Social.localUser.Authenticate(GSAuthenticate);
#endif
        }
    }

    public void GSAuthenticate(bool success)
    {
        if (success)
        {
            Debug.Log("GS Authenticated, checking achievements");
            game_services_active = true;
        }
        else
        {
            game_services_active = false;
            Debug.Log("Failed to authenticate GS");
        }
    }

    public void ForcePreviousAchievements()
    {
        if (GameServicesActive() && !Application.isEditor)
        {
            for (int i = 0; i < (int)AchieveType.NUM_ACHIEVEMENTS; i++)
            {
                if (achievements.achieve_complete[i])
                {
                    string platform_id = "SLYDRIS2_" + ((AchieveType)i).ToString();
                    UnityEngine.Social.ReportProgress(platform_id, 100.0f, null);
                }
            }
        }
    }

    public void SendGSLeaderboards()
    {
#if RADIAN_GS
        if (GameServicesActive() && !Application.isEditor)
        {
            string platform_id = google_lb[0];
            UnityEngine.Social.ReportScore(best_score_normal, platform_id, null);
            if (best_score_speed > 0)
            {
                platform_id = google_lb[1];
                UnityEngine.Social.ReportScore(best_score_speed, platform_id, null);
            }
        }
#endif
    }

    public void SendGSAchievement(int id)
    {
#if RADIAN_GS
        if (GameServicesActive() && !Application.isEditor)
        {
            UnityEngine.Social.ReportProgress(google_ach[id], 100.0f, null);
        }
#endif
    }

    public void ShowGSLeaderboard()
    {
        if (GameServicesActive())
            UnityEngine.Social.ShowLeaderboardUI();
    }
}
}
