// The leaderboard, analytics events and the push plugin's start.
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ServicesTests
{
    [Fact]
    public void Leaderboard_SignsInAndShowsTheScoreOfAFinishedRun()
    {
        Play.Start();
        Assert.True(SocialManager.instance.IsLoggedIn);
        Play.Tap("LevelButton1/Button", "Evt_Clicked");
        Play.Tap("Confirm");
        World run = World.instance;
        // The ball stops, the run ends, and the navigation comes back when its results have finished.
        Assert.True(Play.WaitFor(() => Play.Shown("Navigation/Leaderboard") && Host.Find("Navigation/Leaderboard").GetComponent<Button>().IsInteractable(), 40f));

        string printed = Play.Console(() => Play.Tap("Navigation/Leaderboard"));

        Assert.Contains("Leaderboard YOUR_LEADERBOARD_ID: local player " + run.TrueScore, printed);
    }

    [Fact]
    public void Analytics_LogsARunEndedByItsScoreQuestWithItsParameters()
    {
        Play.Start();
        // Earlier runs brought the first level's score quest to one point short of its goal.
        ProgressStateController.PersistentData._themeProgresses[0]._levelProgress[0]._questStatus[0] = PlayerQuestsController.CurrentQuestGoal(0) - 1;
        Play.Tap("LevelButton1/Button", "Evt_Clicked");

        string printed = Play.Console(() => Play.Tap("Confirm", wait: 5f));

        Assert.Contains("[UI/Results/Tap]", Host.Screen());
        Assert.Contains("Analytics event Level_completed (levelname=Level_00000)", printed);
        Assert.Matches(@"Analytics event Game_ended_success \(finishtime=.+, roomsfinished=0, explosionsused=0, shakesused=0, "
            + "levelname=Level_00000, roomname=Room_0_0, diamonds=0, ballused=Classic, success=yes\\)", printed);
    }

    [Fact]
    public void Push_SetsUpPushAndStartsThePluginWithItsKey()
    {
        string printed = Play.Console(() => Play.Start());

        Assert.Contains("Batch started with API key YOUR_BATCH_API_KEY, push set up with sender ID YOUR_GCM_SENDER_ID", printed);
    }
}
