// Jobs 16-18: the leaderboard, analytics events and the push plugin's start.
using UnityEngine;
using Xunit;

public class ServicesTests
{
    [Fact]
    public void Leaderboard_SignsInAndShowsThePostedScore()
    {
        Play.Start();
        Assert.True(Social.localUser.authenticated);
        Assert.True(SocialManager.instance.IsLoggedIn);

        ProgressStateController.ResetWorldToCurrent();
        Host.Wait(0.1f);
        World.instance.AddScore(120, false, Vector3.zero, false, true);
        SocialManager.instance.PostScoreToLeaderBoard();
        string printed = Play.Console(() => Play.Tap("Navigation/Leaderboard"));

        Assert.Contains("Leaderboard YOUR_LEADERBOARD_ID: local player 120", printed);
    }

    [Fact]
    public void Analytics_LogsEventsWithTheirParameters()
    {
        Play.Start();
        UI.instance.AddCoin(PlayerUpgradesController.Balls[1].BallSkinDiamondCost);
        Play.Tap("Navigation/Upgrades", wait: 0.5f);
        Play.Tap("UpgradeScreen/BallNext", wait: 0.4f);
        Play.Tap("UpgradeScreen/BallNext", wait: 0.4f);

        string printed = Play.Console(() => Play.Tap("UpgradeScreen/Unlock/BuyBall"));

        Assert.Contains("Analytics event Ball_bought (BallName=" + PlayerUpgradesController.Balls[1].BallName + ")", printed);
        Assert.Contains("Analytics user property BallsOwned = 2", printed);
    }

    [Fact]
    public void Push_StartsThePluginWithItsKey()
    {
        string printed = Play.Console(() => Play.Start());

        Assert.Contains("Batch started with API key YOUR_BATCH_API_KEY", printed);
    }
}
