// Upgrades and balls bought with diamonds, the chosen ball, diamonds for an ad.
using UnityEngine;
using Xunit;

/// <summary>
/// Buys through the upgrade screen as a player. Diamonds are given with UI.instance.AddCoin, then
/// the Buy and ball buttons are tapped with time for their effects. The tests then check the
/// diamond count, the levels in PlayerUpgradesController, and what a later run or restart makes of
/// the purchase. Buy is the path of the first upgrade field's button; Buy + "#2" is used for the
/// second field with the same path.
/// </summary>
public class ShopTests
{
    const string Buy = "UpgradeScreen/List/Field/BuyBackground/Buy";

    [Fact]
    public void UpgradeScreen_BuysAnUpgradeOnlyWithEnoughDiamonds()
    {
        Play.Start();
        // Level 1 of the first global upgrade, which changes the hit score.
        UpgradeBasicInfo first = PlayerUpgradesController.GlobalUpgrades[0].UpgradeLevels[0];
        // One diamond short of the price.
        UI.instance.AddCoin(first.DiamondCost - 1);
        Play.Tap("Navigation/Upgrades", wait: 0.5f);

        Play.Tap(Buy, wait: 1.5f);
        // A refused buy leaves the level at 0 and takes no diamonds.
        Assert.Equal(0, PlayerUpgradesController.CurrentUpgradeLevel(-1, 0));
        Assert.Equal(first.DiamondCost - 1, UI.instance.CoinCount);

        // The one diamond missing makes the price exact, so the count ends at 0.
        UI.instance.AddCoin(1);
        Play.Tap(Buy, wait: 1.5f);
        Assert.Equal(1, PlayerUpgradesController.CurrentUpgradeLevel(-1, 0));
        Assert.Equal(0, UI.instance.CoinCount);
        Assert.Equal(first.UpgradeAmountFloat, PlayerUpgradesController.Current_ScoreModifier().UpgradeAmountFloat);
        // The description moves on to level 1's text.
        Assert.Equal(PlayerUpgradesController.GlobalUpgrades[0].UpgradeDescription(1), Play.Text("UpgradeScreen/List/Field/Description"));

        // The hidden ball-buy button takes no tap; the second field, a copy of the first, buys Shakes.
        Play.Tap("UpgradeScreen/Unlock/BuyBall");
        Assert.Empty(Debug.errors);
        // Counted before the shake upgrade is bought, so the next run must start with one more.
        int shakes = PlayerMain.instance.ShakeCount;
        UI.instance.AddCoin(PlayerUpgradesController.GlobalUpgrades[1].UpgradeLevels[0].DiamondCost);
        Play.Tap(Buy + "#2", wait: 1.5f);
        Assert.Equal(1, PlayerUpgradesController.CurrentUpgradeLevel(-1, 1));
        Play.Tap("Navigation/Home", wait: 0.5f);
        Play.Tap("LevelButton1/Button", "Evt_Clicked");
        // Five seconds so the run has started and set its shake count.
        Play.Tap("Confirm", wait: 5f);
        Assert.Equal(shakes + 1, PlayerMain.instance.ShakeCount);
    }

    [Fact]
    public void UpgradeScreen_BuysAnUpgradeUpToMaxedAndTheNextRunsHitsScoreMore()
    {
        Play.Start();
        PlayerUpgradeScriptable score = PlayerUpgradesController.GlobalUpgrades[0];
        foreach (UpgradeBasicInfo level in score.UpgradeLevels)
        {
            // The sum of every level's cost, so buying them all leaves exactly 0.
            UI.instance.AddCoin(level.DiamondCost);
        }
        Play.Tap("Navigation/Upgrades", wait: 0.5f);

        for (int i = 0; i < score.UpgradeLevels.Count; i++)
        {
            // One tap per level takes the upgrade to its maximum.
            Play.Tap(Buy, wait: 1.5f);
        }
        Assert.Equal(0, UI.instance.CoinCount);
        Assert.True(Play.Shown("UpgradeScreen/List/Field/Maxed"));
        Assert.Equal(score.UpgradeDescription(score.UpgradeLevels.Count), Play.Text("UpgradeScreen/List/Field/Description"));

        Play.Tap("Navigation/Home", wait: 0.5f);
        Play.Tap("LevelButton1/Button", "Evt_Clicked");
        Play.Tap("Confirm");
        // A hit is worth 10 or 20 points times the combo level, and 30% more with the upgrade maxed.
        Assert.True(Play.WaitFor(() => Play.Shown("HitScore"), 10f));
        // Traced: 10 or 20 points raised 30% give 13 or 26, and times any combo level the hit
        // stays a multiple of 13.
        Assert.Equal(0, int.Parse(Play.Text("HitScore")) % 13);
    }

    [Fact]
    public void Balls_BoughtWithDiamondsChosenWithArrowsAndPlayedAfterRestart()
    {
        string folder = Play.Start();
        // Balls[1] is the second ball.
        PlayerBallScriptable twin = PlayerUpgradesController.Balls[1];
        // One diamond short of its price.
        UI.instance.AddCoin(twin.BallSkinDiamondCost - 1);
        Play.Tap("Navigation/Upgrades", wait: 0.5f);
        Play.Tap("UpgradeScreen/BallNext", wait: 0.4f);
        Play.Tap("UpgradeScreen/BallNext", wait: 0.4f);
        Assert.Equal(twin.BallName, Play.Text("UpgradeScreen/BallName"));

        // Refused for lack of a diamond, so the ball stays unavailable.
        Play.Tap("UpgradeScreen/Unlock/BuyBall");
        Assert.False(UI.instance.BallAvailability[1]);
        UI.instance.AddCoin(1);
        Play.Tap("UpgradeScreen/Unlock/BuyBall", wait: 1.5f);
        Assert.True(UI.instance.BallAvailability[1]);
        Assert.Equal(0, UI.instance.CoinCount);
        Play.Tap("Navigation/Home", wait: 0.5f);
        // A bought ball becomes the current one.
        Assert.Equal(1, UI.instance.CurrentBall);

        // Left stops at ball 0: a second left tap changes nothing.
        Play.Tap("Start/BallLeft", wait: 0.6f);
        Assert.Equal(0, UI.instance.CurrentBall);
        Play.Tap("Start/BallLeft", wait: 0.6f);
        Assert.Equal(0, UI.instance.CurrentBall);
        Play.Tap("Start/BallRight", wait: 0.6f);
        Play.Tap("Start/BallRight", wait: 0.6f);
        Assert.Equal(1, UI.instance.CurrentBall);
        // The chosen ball's mesh copy is on the player ball, while its special type stays standard
        // until the restart.
        Assert.Equal(twin.BallMesh.name + "(Clone)", ((PlayerBallMesh)Host.Get(PlayerBall.instance, "_ballMesh")).name);
        Assert.Equal(BallSpecialType.standard, PlayerBall.instance.MainBallSpecialType);

        // After the restart the saved choice is loaded with the ball's own special type.
        Play.Start(folder);
        Assert.Equal(1, UI.instance.CurrentBall);
        Assert.Equal(twin.BallSpecialType, PlayerBall.instance.MainBallSpecialType);
    }

    [Fact]
    public void WatchAd_AddsDiamondsAndWithoutNetworkRequestsNone()
    {
        string folder = Play.Start();

        // One ad pays 10 diamonds, shown and saved at once, and the loading overlay is gone.
        Play.Tap("Navigation/WatchAd", wait: 1.5f);
        Assert.Equal(10, UI.instance.CoinCount);
        Assert.Equal("10", Play.Text("UI/Diamonds"));
        Assert.Equal(10, (int)Play.Saved(folder)["_coinCount"]);
        Assert.False(Play.Shown("UI/AdLoading"));

        Host.Wait(0.1f);
        // Without a network the press pays nothing, counts no retry, and a video is still reported
        // loaded.
        Application.internetReachability = NetworkReachability.NotReachable;
        Play.Tap("Navigation/WatchAd", wait: 1.5f);
        Assert.Equal(10, UI.instance.CoinCount);
        Assert.Equal(0, AdManager.instance.RetriesVideoAd);
        Assert.True(AdManager.instance.IsRewardVideoLoaded());
        Assert.False(Play.Shown("UI/AdLoading"));
    }
}
