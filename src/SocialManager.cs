/*
 * Connects the game to Google Play Games. Start configures and activates the platform and tries a
 * silent sign-in. Later, a player action either signs in with UI or opens the leaderboard. Scores
 * go to one leaderboard only while the social platform is enabled, and achievements are reported
 * as fully complete.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;


using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi.Multiplayer;

public class SocialManager : MonoBehaviour
{
    public static SocialManager instance;

    private const string LeaderboardId = "YOUR_LEADERBOARD_ID";

    private bool _loggedIn;
    public bool IsLoggedIn { get { return _loggedIn; } }

    /// <summary>
    /// When true, Start attempts sign-in without showing any UI.
    /// </summary>
    private bool mAuthOnStart = true;

    /// <summary>
    /// Stays true until the player triggers a social action; ProcessAuthorization reads it to
    /// decide whether to open the leaderboard.
    /// </summary>
    private bool _isSilentAuth = true;
    private bool _isSocialPlatformEnabled = true;

    void Awake()
    {
        // A second copy removes only this component, not its GameObject.
        if(instance == null) { instance = this; }
        else { Destroy(this); }
    }

    void Start()
    {
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
        PlayGamesPlatform.InitializeInstance(config);


        PlayGamesPlatform.Activate();
        if (mAuthOnStart)
        {
            // The second argument true asks for a silent sign-in.
            PlayGamesPlatform.Instance.Authenticate(ProcessAuthorization, true);
        }
    }

    /// <summary>
    /// A failed sign-in leaves _loggedIn as it was.
    /// </summary>
    private void ProcessAuthorization(bool success)
    {
        if (success)
        {
            _loggedIn = true;

            // Only a sign-in requested by the player opens the leaderboard, not the silent one.
            if(!_isSilentAuth)
            {
                OpenLeaderBoard();
            }
        }
    }

    /// <summary>
    /// Refreshes the login state from Social.localUser, then, only with a network connection, opens
    /// the leaderboard or starts a visible sign-in whose callback opens it.
    /// </summary>
    public void Evt_SocialPlatformAction()
    {
        _isSilentAuth = false;

        if (Social.localUser.authenticated == true)
        {
            _loggedIn = true;
        }
        else
        {
            _loggedIn = false;
        }

        if (UI.instance.CheckNetworkConnection())
        {
            if (_loggedIn == false)
            {
                if (Social.localUser.authenticated == false)
                {
                    PlayGamesPlatform.Instance.Authenticate(ProcessAuthorization, false);
                }
            }
            else
            {
                OpenLeaderBoard();
            }
        }
    }

    /// <summary>
    /// Sends World's TrueScore; a failure is only logged.
    /// </summary>
    public void PostScoreToLeaderBoard()
    {
        if (_isSocialPlatformEnabled)
        {
            Social.ReportScore(World.instance.TrueScore, LeaderboardId, (bool success) =>
            {
                if (!success)
                {
                    Debug.Log("Error when posting score to leaderboards");
                }
            });
        }
    }

    private void OpenLeaderBoard()
    {
        PlayGamesPlatform.Instance.ShowLeaderboardUI(LeaderboardId);
    }

    /// <summary>
    /// Progress 100 marks the achievement unlocked; the result is ignored.
    /// </summary>
    public void UnlockAchievement(string id)
    {
        Social.ReportProgress(id, 100.0f, (bool success) =>
        {
        });
    }

    public void EnableSocialPlatform(bool bValue)
    {
        if(bValue)
        {
            _isSocialPlatformEnabled = true;
        }
        else
        {
            _isSocialPlatformEnabled = false;
        }
    }
}
