/*
 * Sends the game's Firebase Analytics events and user properties from one static class, with every
 * event name and parameter key kept as a constant. Each public method checks _isAnalyticsEnabled
 * and returns without logging when it is false. The four ad methods log only for the GETREWARD
 * reward type. StartFirebase must run first: it either enables collection at once, or, when
 * Firebase reports missing dependencies, tries to fix them asynchronously and enables collection
 * from the continuation only if the recheck succeeds.
 */
using UnityEngine;
using Firebase;
using Firebase.Analytics;

/// <summary>
/// The class that wraps all the analytics code and (free) frontend.
/// Used so all events are known from one place, and handles sending all of them.
/// </summary>

public static class AnalyticsWrapper {
    //Events
    #region eventList
    const string AD_REWARD_START = "AD_Reward_Started";
    const string AD_REWARD_FINISHED = "AD_Reward_Watched";
    const string AD_REWARD_REWARDED = "AD_Reward_Granted";
    const string AD_REWARD_QUIT = "AD_Reward_Quit";
    const string GAME_ENDED_SUCCESS = "Game_ended_success";
    const string GAME_ENDED_FAILURE = "Game_ended_failure";
    /// <summary>
    /// Keys named GAME_ENDED_PARAMETER_ are also used by the quit, level-completed and room-failed
    /// events, so changing one renames the key in all of them.
    /// </summary>
    const string GAME_ENDED_PARAMETER_FINISHTIME = "finishtime";
    const string GAME_ENDED_PARAMETER_ROOMSFINISHED = "roomsfinished";
    const string GAME_ENDED_PARAMETER_EXPLOSIONSUSED = "explosionsused";
    const string GAME_ENDED_PARAMETER_SHAKESUSED = "shakesused";
    const string GAME_ENDED_PARAMETER_LEVELNAME = "levelname";
    const string GAME_ENDED_PARAMETER_ROOMNAME = "roomname";
    const string GAME_ENDED_PARAMETER_DIAMONDSGATHERED = "diamonds";
    const string GAME_ENDED_PARAMETER_USEDBALL = "ballused";
    const string GAME_ENDED_PARAMETER_SUCCESS = "success";
    const string GAME_LEVEL_COMPLETE = "Level_completed";
    const string GAME_ROOM_FAILED = "Room_failed";
    const string BALL_BOUGHT = "Ball_bought";
    const string BALL_UPGRADED = "Ball_upgrade";
    const string GLOBAL_UPGRADE = "Global_upgrade";
    const string GAME_QUIT = "Game_quit";
    const string BALL_NAME = "BallName";
    const string UPGRADE = "Upgrade";
    const string USERPROPERTY_BALL_USED = "BallUsed";
    const string USERPROPERTY_LEVELS_UNLOCKED = "LevelsUnlocked";
    const string USERPROPERTY_NROFBALLS_OWNED = "BallsOwned";
    #endregion

    private static AdRewardType _currentAdRewardType;
    /// <summary>
    /// Starts true; EnableAnalytics only flips this flag and does not touch Firebase's own
    /// collection setting.
    /// </summary>
    private static bool _isAnalyticsEnabled = true; //Set to false to disable all analytics
    

    /// <summary>
    /// Starts the firebase instance, resolving its dependencies first when needed.<br/>
    /// Call BEFORE all events
    /// </summary>
    public static void StartFirebase() {
        if (_isAnalyticsEnabled) {
            Debug.Log("Initializing firebase...");

            // Stored in the static field so the continuation below can overwrite it with the
            // result of the recheck.
            dependencyStatus = FirebaseApp.CheckDependencies();
            if (dependencyStatus != DependencyStatus.Available)
            {
                // ContinueWith runs its callback after FixDependenciesAsync finishes, possibly on
                // another thread, so on this path StartFirebase returns before InitializeFirebase
                // runs.
                FirebaseApp.FixDependenciesAsync().ContinueWith(task => {
                    dependencyStatus = FirebaseApp.CheckDependencies();
                    if (dependencyStatus == DependencyStatus.Available)
                    {
                        InitializeFirebase();
                    }
                    else
                    {
                        Debug.LogError(
                          "Could not resolve all Firebase dependencies: " + dependencyStatus);
                    }
                });
            }
            else
            {
                InitializeFirebase();
            }
        }
    }

    //EVENT FUNCTIONS
    public static void Event_AdClicked(AdRewardType rewardType) {
        // Each ad event carries FirebaseAnalytics.ParameterValue set to 1, so every occurrence
        // adds one unit.
        if (_isAnalyticsEnabled) {
            if (rewardType == AdRewardType.GETREWARD) {
                FirebaseAnalytics.LogEvent(AD_REWARD_START, FirebaseAnalytics.ParameterValue, 1);
            }
        }
    }

    public static void Event_AdFinished(AdRewardType rewardType)
    {
        if (_isAnalyticsEnabled)
        {
            if (rewardType == AdRewardType.GETREWARD)
            {
                FirebaseAnalytics.LogEvent(AD_REWARD_FINISHED, FirebaseAnalytics.ParameterValue, 1);
            }
        }
    }

    public static void Event_AdRewarded(AdRewardType rewardType)
    {
        if (_isAnalyticsEnabled)
        {
            if (rewardType == AdRewardType.GETREWARD)
            {
                FirebaseAnalytics.LogEvent(AD_REWARD_REWARDED, FirebaseAnalytics.ParameterValue, 1);
            }
        }
    }

    public static void Event_AdQuit(AdRewardType rewardType)
    {
        if (_isAnalyticsEnabled)
        {
            if (rewardType == AdRewardType.GETREWARD)
            {
                FirebaseAnalytics.LogEvent(AD_REWARD_QUIT, FirebaseAnalytics.ParameterValue, 1);
            }
        }
    }

    public static void Event_GameEnded(double finishTime, int roomsFinished, int explosionsUsed, int shakesUsed,
        int levelNr, string roomName, int diamondsAcquired, string ballUsed, string finishedLevel)
    {
        if (_isAnalyticsEnabled)
        {
            // The level number is zero-padded to five digits, so levelNr 42 becomes "Level_00042";
            // numbers above 99999 keep all their digits.
            Parameter[] GAME_END_PARAM =
            {
                new Parameter(GAME_ENDED_PARAMETER_FINISHTIME, finishTime),
                new Parameter(GAME_ENDED_PARAMETER_ROOMSFINISHED, roomsFinished),
                new Parameter(GAME_ENDED_PARAMETER_EXPLOSIONSUSED, explosionsUsed),
                new Parameter(GAME_ENDED_PARAMETER_SHAKESUSED, shakesUsed),
                new Parameter(GAME_ENDED_PARAMETER_LEVELNAME, "Level_" + string.Format("{0:00000}",levelNr)),
                new Parameter(GAME_ENDED_PARAMETER_ROOMNAME, roomName),
                new Parameter(GAME_ENDED_PARAMETER_DIAMONDSGATHERED, diamondsAcquired),
                new Parameter(GAME_ENDED_PARAMETER_USEDBALL, ballUsed),
                new Parameter(GAME_ENDED_PARAMETER_SUCCESS, finishedLevel)
            };
            // Only the exact string "yes" selects the success event; any other value, such as
            // "Yes", logs the failure event with the same parameters.
            if (finishedLevel == "yes")
            {
                FirebaseAnalytics.LogEvent(GAME_ENDED_SUCCESS, GAME_END_PARAM);
            }
            else
            {
                FirebaseAnalytics.LogEvent(GAME_ENDED_FAILURE, GAME_END_PARAM);
            }
        }

    }

    public static void Event_GameQuit(string levelName, string roomName) {
        if (_isAnalyticsEnabled) {
            // The level name is sent as given, unlike the zero-padded form built by
            // Event_GameEnded and Event_LevelCompleted.
            Parameter[] GAME_QUIT_PARAM ={
                new Parameter(GAME_ENDED_PARAMETER_LEVELNAME, levelName),
                new Parameter(GAME_ENDED_PARAMETER_ROOMNAME, roomName)
            };
            FirebaseAnalytics.LogEvent(GAME_QUIT, GAME_QUIT_PARAM);
        }

    }

    public static void Event_LevelCompleted(int levelNr) {
        if (_isAnalyticsEnabled) {
            Parameter[] GAME_LEVEL_COMPLETED_PARAM ={
                new Parameter(GAME_ENDED_PARAMETER_LEVELNAME, "Level_" + string.Format("{0:00000}", levelNr))
            };

            FirebaseAnalytics.LogEvent(GAME_LEVEL_COMPLETE, GAME_LEVEL_COMPLETED_PARAM);
        }

    }

    public static void Event_RoomFailed (string roomName) {
        if (_isAnalyticsEnabled) {
            Parameter[] GAME_ROOM_FAILED_PARAM ={
                new Parameter(GAME_ENDED_PARAMETER_ROOMNAME, roomName)
            };

            FirebaseAnalytics.LogEvent(GAME_ROOM_FAILED, GAME_ROOM_FAILED_PARAM);
        }

    }

    /// <summary>
    /// Ball events share the BALL_NAME key, and Event_BallUpgrade and Event_GlobalUpgrade share the
    /// UPGRADE key.
    /// </summary>
    public static void Event_BallBought (string ballName) {
        if (_isAnalyticsEnabled) {
            Parameter[] BALL_BOUGHT_PARAM ={
                new Parameter(BALL_NAME, ballName)
            };
            FirebaseAnalytics.LogEvent(BALL_BOUGHT, BALL_BOUGHT_PARAM);
        }

    }

    public static void Event_BallUpgrade (string ballName, string upgradeName) {
        if (_isAnalyticsEnabled) {
            Parameter[] BALL_UPGRADED_PARAM ={
                new Parameter(BALL_NAME, ballName),
                new Parameter(UPGRADE, upgradeName)
            };

            FirebaseAnalytics.LogEvent(BALL_UPGRADED, BALL_UPGRADED_PARAM);
        }

    }

    internal static void Event_GlobalUpgrade(string upgradeName)
    {
        if (_isAnalyticsEnabled)
        {
            Parameter[] GLOBAL_UPGRADE_PARAM ={
                new Parameter(UPGRADE, upgradeName)
            };

            FirebaseAnalytics.LogEvent(GLOBAL_UPGRADE, GLOBAL_UPGRADE_PARAM);
        }
    }

    //User properties
    public static void Event_SelectedBallUserProperty (string selectedBall) {
        // A user property holds one value per user, so each call replaces the previously sent one.
        if (_isAnalyticsEnabled) {
            FirebaseAnalytics.SetUserProperty(USERPROPERTY_BALL_USED, selectedBall);
        }

    }

    public static void Event_UnlockedLevelsUserProperty (int levelsUnlockedCount) {
        if (_isAnalyticsEnabled) {
            // User property values are strings, so counts are converted with ToString before
            // sending.
            FirebaseAnalytics.SetUserProperty(USERPROPERTY_LEVELS_UNLOCKED, levelsUnlockedCount.ToString());
        }

    }

    public static void Event_NumberOfBallsOwnedProperty (int numberOfOwnedBalls) {
        if (_isAnalyticsEnabled) {
            FirebaseAnalytics.SetUserProperty(USERPROPERTY_NROFBALLS_OWNED, numberOfOwnedBalls.ToString());
        }

    }

    public static void Event_PlaceholderEvent () {
        if (_isAnalyticsEnabled) {
        }
    }

    /// <summary>
    /// Initializes firebase instance
    /// </summary>
    static void InitializeFirebase()
    {
        // Turns collection on and tags the user's sign-up method as "Google".
        FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);
        FirebaseAnalytics.SetUserProperty(FirebaseAnalytics.UserPropertySignUpMethod, "Google");
    }

    /// <summary>
    /// Change the analytics gathering feature
    /// </summary>
    public static void EnableAnalytics (bool bValue) {
        if (bValue == true)
        {
            _isAnalyticsEnabled = true;
        }
        else {
            _isAnalyticsEnabled = false;
        }
    }
    /// <summary>
    /// Last result of CheckDependencies, shared by StartFirebase and its continuation.
    /// </summary>
    private static Firebase.DependencyStatus dependencyStatus;
    private static System.Action<System.Threading.Tasks.Task> ux;
}
