// The rules the jobs rest on: level stepping, whether the next theme is unlocked, the last level's
// quest, chest tiers, older saved data and ad retries.
using System.Collections;
using System.IO;
using LitJson;
using UnityEngine;
using Xunit;

/// <summary>
/// Checks the progress, quest, results, saved-data and ad rules by calling the controllers directly
/// instead of playing. Each test starts a fresh game with Play.Start and edits
/// ProgressStateController.PersistentData in memory. It then calls the static controller methods
/// and checks what they return or change. Theme and ReachLevel are shortcuts into that data, so
/// what they set lasts only until the next Play.Start. One test edits the saved JSON and restarts,
/// to see how a file with fewer themes and no upgrades is read.
/// </summary>
public class RulesTests
{
    static ThemeProgress Theme(int nr)
    {
        // nr is zero-based: 0 is theme 1.
        return ProgressStateController.PersistentData._themeProgresses[nr];
    }

    // Makes a level of theme 1 the one reached, as if the quests before it were met.
    static LevelQuestScriptable ReachLevel(int level)
    {
        // level is a zero-based index into the first theme's levels, in progress order.
        LevelScriptable scriptable = ProgressStateController.ThemesInProgressOrder[0].Levels[level];
        Theme(0)._levelProgress[level]._unlocked = true;
        // _highestLevel takes the level's id in the progress controller, not its index within the
        // theme.
        ProgressStateController.PersistentData._highestLevel = scriptable.IDInProgressStateController;
        // SetLevel makes this the quest controller's current level, so AddGoal calls go to its
        // quest.
        PlayerQuestsController.SetLevel(0, level, scriptable);
        Assert.NotEqual(LevelQuestType.getXScore, scriptable.Quests[0].QuestType);
        return scriptable.Quests[0];
    }

    [Fact]
    public void NextLevel_WrapsToTheFirstAtTheEndOrBeforeALockedLevel()
    {
        Play.Start();
        LevelScriptable[] levels = ProgressStateController.CurrentTheme.Levels;
        for (int i = 0; i < levels.Length; i++)
        {
            // Each level's pattern and theme ids are set to its own index, so the ids returned
            // show which level was chosen: level i gives i.
            Host.Set(levels[i], "_WallstypeForLevel", i);
            Host.Set(levels[i], "_ThemeForLevel", (Themes)i);
        }
        // Indices 0 to 2 are unlocked; index 3 is locked.
        Theme(0)._levelProgress[1]._unlocked = Theme(0)._levelProgress[2]._unlocked = true;

        // Traced: from index 1 the next is 2. From 2, index 3 is locked, so it wraps to 0. From 7,
        // the last, it wraps to 0.
        int[] starts = { 1, 2, 7 }, nexts = { 2, 0, 0 };
        for (int i = 0; i < starts.Length; i++)
        {
            ProgressStateController.ConfirmStartingRoom(starts[i]);
            // Before NextLevel the Next getters predict the level that NextLevel will then report
            // through the This getters.
            Assert.Equal(nexts[i], ProgressStateController.GetNextLevelPattern_PrefabID());
            Assert.Equal(nexts[i], ProgressStateController.GetNextLevelTheme_PrefabID());
            ProgressStateController.NextLevel();
            Assert.Equal(nexts[i], ProgressStateController.GetThisLevelPattern_PrefabID());
            Assert.Equal(nexts[i], ProgressStateController.GetThisLevelTheme_PrefabID());
        }
    }

    [Fact]
    public void Themes_TellWhetherTheNextIsUnlockedAndTheLastHasNone()
    {
        Play.Start();
        // Only theme 1 is unlocked at start.
        Assert.False(ProgressStateController.NextThemeUnlocked());
        Theme(1)._unlocked = Theme(2)._unlocked = true;
        Assert.True(ProgressStateController.NextThemeUnlocked());

        // Two steps reach theme 3, the last, which has no next theme even with all three unlocked.
        ProgressStateController.CurrentThemeUp();
        ProgressStateController.CurrentThemeUp();
        Assert.False(ProgressStateController.NextThemeUnlocked());
    }

    [Fact]
    public void QuestGoal_OfTheLastLevelUnlocksTheNextTheme()
    {
        Play.Start();
        // Index 7 is the eighth and last level of theme 1.
        LevelQuestScriptable quest = ReachLevel(7);

        // The whole goal is added in one call, which meets the quest.
        PlayerQuestsController.AddGoal(0, quest.Goal);

        // Meeting the last level's quest unlocks theme 2 and its first level only, and moves both
        // controllers to theme 2, level 0.
        Assert.True(Theme(1)._unlocked);
        Assert.True(Theme(1)._levelProgress[0]._unlocked);
        Assert.False(Theme(2)._unlocked);
        Assert.Equal(1, PlayerQuestsController.CurrentTheme);
        Assert.Equal(0, PlayerQuestsController.CurrentLevel);
        Assert.Equal(1, ProgressStateController.CurrentThemeNr);
    }

    [Fact]
    public void ChestPercentage_UnderBetweenAndAboveTheTiers()
    {
        Play.Start();
        UIResultsScreen results = UI.instance.ResultsScreen;
        // The tier scores are read from the private field so the inputs follow the data.
        int[] tiers = (int[])Host.Get(results, "_ScoresForBoxTier");

        // Traced: half the first tier gives 0.1, the first tier 0.2, midway between the second and
        // third 0.5, and twice the last tier caps at 1; compared to 3 decimals.
        Assert.Equal(0.1f, results.CalculatePercentage(tiers[0] / 2), 3);
        Assert.Equal(0.2f, results.CalculatePercentage(tiers[0]), 3);
        Assert.Equal(0.5f, results.CalculatePercentage((tiers[1] + tiers[2]) / 2), 3);
        Assert.Equal(1f, results.CalculatePercentage(tiers[tiers.Length - 1] * 2), 3);
    }

    [Fact]
    public void OlderSave_WithTwoThemesAndNoUpgradesLoadsTheRestLockedAndAtLevelZero()
    {
        string folder = Play.Start();
        // Saving first makes sure the file exists to edit.
        UI.instance.SaveData();
        JsonData saved = Play.Saved(folder);
        ((IList)saved["_progressState"]["_themeProgresses"]).RemoveAt(2);
        saved["_progressState"]["_themeProgresses"][1]["_unlocked"] = true;
        saved["_progressState"]["_themeProgresses"][1]["_levelProgress"][0]["_unlocked"] = true;
        // 8 is past theme 1's eight levels; after loading the game opens at theme 2.
        saved["_progressState"]["_highestLevel"] = 8;
        ((IDictionary)saved).Remove("_playerUpgrades");
        File.WriteAllText(Path.Combine(folder, "playerData.json"), saved.ToJson());

        // The edited file is loaded as on a normal start.
        Play.Start(folder);

        // Loading puts the missing theme back, locked with every level locked.
        Assert.Equal(3, ProgressStateController.PersistentData._themeProgresses.Length);
        Assert.False(Theme(2)._unlocked);
        Assert.All(Theme(2)._levelProgress, level => Assert.False(level._unlocked));
        Assert.Equal(1, ProgressStateController.CurrentThemeNr);
        // Theme 2's first level button shows no lock.
        Assert.False(Play.Shown("LevelButton1/Button/Lock"));
        // Missing upgrades load as level 0 for every global upgrade.
        Assert.Equal(new int[PlayerUpgradesController.GlobalUpgrades.Length], PlayerUpgradesController.PersistentData._globalUpgradeLevels);
        Assert.Equal(0, PlayerUpgradesController.Current_BaseShakeAmount().UpgradeAmountInt);
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void Ad_ClosedWithoutNetworkIsRequestedAgainByTheNextPressUpToTheRetryLimit()
    {
        Play.Start();
        // No wait, so the network is gone before the requested ad arrives.
        Play.Tap("Navigation/WatchAd", wait: 0f);
        Application.internetReachability = NetworkReachability.NotReachable;
        Host.Wait(0.2f);
        // The failed load counts one retry.
        Assert.Equal(1, AdManager.instance.RetriesVideoAd);
        Assert.False(AdManager.instance.IsRewardVideoLoaded());

        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        // The next press with a network requests the ad again, and it loads.
        Play.Tap("Navigation/WatchAd");
        Assert.True(AdManager.instance.IsRewardVideoLoaded());

        Application.internetReachability = NetworkReachability.NotReachable;
        // Four requests without a network each fail.
        for (int i = 0; i < 4; i++)
        {
            Assert.False(AdManager.instance.RequestVideoAd());
        }
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        // After those failures the retry limit refuses a request even with a network, and nothing
        // is loading.
        Assert.False(AdManager.instance.RequestVideoAd());
        Assert.False(AdManager.instance.IsRewardVideoLoading());
    }
}
