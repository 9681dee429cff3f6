// The start screen, kept progress, settings, themes, levels, hints, screenshot.
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Checks the start screen and what survives a restart. Each test starts a game in a fresh folder
/// and taps the navigation, level buttons, settings and theme arrows. Several then call Play.Start
/// again on the same folder and check that diamonds, upgrades, quest status, sound settings and
/// hints come back from the save file or PlayerPrefs. Levels is a path prefix that takes a level
/// number, as in LevelButton3.
/// </summary>
public class StartAndProgressTests
{
    const string Levels = "UI/Start/Levels/LevelButton";

    [Fact]
    public void Start_ShowsThemeOneLevelButtonsWithLocks()
    {
        Play.Start();

        Assert.Null(Host.Find("Splash"));
        Assert.Equal(0, ProgressStateController.CurrentThemeNr);
        // Theme 1 shows eight buttons numbered 1 to 8, and each but the first carries a lock.
        for (int i = 1; i <= 8; i++)
        {
            Assert.Equal(i.ToString(), Play.Text(Levels + i + "/Button/Nr"));
            Assert.Equal(i > 1, Play.Shown(Levels + i + "/Button/Lock"));
        }
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void Progress_ComesBackAfterRestart()
    {
        string folder = Play.Start();
        Assert.Equal(0, PlayerQuestsController.CurrentTheme);
        Assert.Equal(0, PlayerQuestsController.CurrentLevel);

        // The ad's diamonds pay for the first upgrade before the run.
        Play.Tap("Navigation/WatchAd", wait: 1.5f);
        Play.Tap("Navigation/Upgrades", wait: 0.5f);
        Play.Tap("UpgradeScreen/List/Field/BuyBackground/Buy", wait: 1.5f);
        Play.Tap("Navigation/Home", wait: 0.5f);
        Play.Tap(Levels + "1/Button", "Evt_Clicked");
        Play.Tap("Confirm");
        // The run ends by itself when the ball stops, within 40 s.
        Assert.True(Play.WaitFor(() => Host.Screen().Contains("[UI/Results/Tap]"), 40f));
        Assert.True(Play.WaitFor(() => UI.instance.CoinCount > 0, 10f));
        int diamonds = UI.instance.CoinCount;
        int questStatus = PlayerQuestsController.CurrentQuestStatus(0);
        // The run advanced the level's quest, so the value checked after the restart is not the
        // default 0.
        Assert.NotEqual(0, questStatus);
        Play.Start(folder);

        Assert.Equal(diamonds.ToString(), Play.Text("UI/Diamonds"));
        Assert.Equal(1, PlayerUpgradesController.CurrentUpgradeLevel(-1, 0));
        // The tutorial's results step is remembered after the restart.
        Assert.True(PlayerTutorial.ResultsScreen);
        Play.Tap(Levels + "1/Button", "Evt_Clicked");
        // The quest screen shows the saved status, followed by a space.
        Assert.Equal(questStatus + " ", Play.Text("Quest/QuestField/QuestStatus"));
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void Settings_TogglesMuteAndAreSaved()
    {
        string folder = Play.Start();
        AudioSource sound = (AudioSource)Host.Get(AudioManager.instance, "_SoundSource");
        AudioSource music = (AudioSource)Host.Get(AudioManager.instance, "_MusicSource");
        // Sound is on at start.
        Assert.False(sound.mute);

        Play.Tap("Navigation/Options", wait: 0.3f);
        Play.Tap("Settings/Panel/Sound");
        Play.Tap("Settings/Panel/Music");
        Assert.True(sound.mute);
        Assert.True(music.mute);
        // A second tap turns music back on, so the two settings end up different.
        Play.Tap("Settings/Panel/Music");
        Assert.False(music.mute);
        Play.Tap("Settings/Panel/Close", wait: 0.3f);

        Assert.False(Play.Shown("Settings/Panel"));
        // The defaults passed are the opposite of the expected values, so a key that was never
        // saved would fail the check.
        Assert.Equal(0, PlayerPrefs.GetInt(UISettings.PlayerPrefSoundOn, 1));
        Assert.Equal(1, PlayerPrefs.GetInt(UISettings.PlayerPrefMusicOn, 0));
        // The restart applies the saved mutes to the new audio sources.
        Play.Start(folder);
        Assert.True(((AudioSource)Host.Get(AudioManager.instance, "_SoundSource")).mute);
        Assert.False(((AudioSource)Host.Get(AudioManager.instance, "_MusicSource")).mute);
    }

    [Fact]
    public void ThemeArrows_TurnToNextThemesAndStopAtTheEnds()
    {
        Play.Start();

        // 0.7 s lets the theme change finish before the checks.
        Play.Tap("ThemeArrows/ThemeRight", wait: 0.7f);
        Assert.Equal(1, ProgressStateController.CurrentThemeNr);
        Assert.True(Play.Shown("Backgrounds/Theme2"));
        Assert.False(Play.Shown("Backgrounds/Theme1"));
        // Theme 2 numbers its buttons from 9; its first level is locked.
        Assert.Equal("9", Play.Text(Levels + "1/Button/Nr"));
        Assert.True(Play.Shown(Levels + "1/Button/Lock"));

        Play.Tap("ThemeArrows/ThemeRight", wait: 0.7f);
        Assert.Equal(2, ProgressStateController.CurrentThemeNr);
        // Theme 3's eighth button reads 24, three themes of eight.
        Assert.Equal("24", Play.Text(Levels + "8/Button/Nr"));
        // At the last theme the right arrow cannot be pressed, and calling its handler directly
        // still leaves theme 3.
        Assert.False(Host.Find("ThemeArrows/ThemeRight").GetComponent<UnityEngine.UI.Button>().interactable);
        Play.Tap("UI/Start", "Evt_ThemeRightArrow", 0.7f);
        Assert.Equal(2, ProgressStateController.CurrentThemeNr);

        Play.Tap("ThemeArrows/ThemeLeft", wait: 0.7f);
        Play.Tap("ThemeArrows/ThemeLeft", wait: 0.7f);
        Assert.Equal(0, ProgressStateController.CurrentThemeNr);
        Assert.Equal("1", Play.Text(Levels + "1/Button/Nr"));
        Assert.False(Play.Shown(Levels + "1/Button/Lock"));
        // At theme 1 the left arrow is likewise disabled and its handler keeps theme 1.
        Assert.False(Host.Find("ThemeArrows/ThemeLeft").GetComponent<UnityEngine.UI.Button>().interactable);
        Play.Tap("UI/Start", "Evt_ThemeLeftArrow", 0.7f);
        Assert.Equal(0, ProgressStateController.CurrentThemeNr);
    }

    [Fact]
    public void LevelButtons_OpenQuestOrLockedScreenAndCancelGoesBack()
    {
        Play.Start();

        Play.Tap(Levels + "1/Button", "Evt_Clicked");
        Assert.True(Play.Shown("Start/Quest"));
        LevelQuestScriptable quest = ProgressStateController.CurrentTheme.Levels[0].Quests[0];
        // The quest field is split into the description, the status with a trailing space, and "/
        // " plus the goal.
        Assert.Equal(quest.ToString(), Play.Text("Quest/QuestField/QuestDescription"));
        Assert.Equal("0 ", Play.Text("Quest/QuestField/QuestStatus"));
        Assert.Equal("/ " + quest.Goal, Play.Text("Quest/QuestField/QuestGoal"));
        Play.Tap("Quest/Cancel");
        Assert.False(Play.Shown("Start/Quest"));
        // Cancel restores the level buttons to full opacity.
        Assert.Equal(1f, Host.Find("Start/Levels").GetComponent<CanvasGroup>().alpha);

        // A locked level opens the locked screen instead of the quest.
        Play.Tap(Levels + "2/Button", "Evt_Clicked");
        Assert.True(Play.Shown("Start/Locked"));
        Assert.False(Play.Shown("Start/Quest"));
        Play.Tap("Locked/Cancel");
        Assert.False(Play.Shown("Start/Locked"));

        // After the locked screen is closed, an open level still brings up its quest.
        Play.Tap(Levels + "1/Button", "Evt_Clicked");
        Assert.True(Play.Shown("Start/Quest"));
    }

    [Fact]
    public void UpgradeHints_FollowTheFirstResultsOnceEachAndAreRemembered()
    {
        string folder = Play.Start();
        Play.Tap(Levels + "1/Button", "Evt_Clicked");
        // Quest/Confirm starts the run directly.
        Play.Tap("Quest/Confirm");

        // Polls for up to 600 × 0.1 s = 60 s for the first hint after the results.
        for (int i = 0; i < 600 && Play.Text("UI/Hint") != "Let's spend those diamonds!"; i++)
        {
            Host.Wait(0.1f);
        }
        Assert.Equal("Let's spend those diamonds!", Play.Text("UI/Hint"));
        // The next hint follows within 0.3 s.
        Host.Wait(0.3f);
        Assert.Equal("Open the upgrades!", Play.Text("UI/Hint"));

        int diamonds = UI.instance.CoinCount;
        Play.Tap("Navigation/Upgrades", wait: 2f);
        // With the hints on, opening the upgrades leaves upgrade 0 at level 1 and the diamond
        // count unchanged.
        Assert.Equal(1, PlayerUpgradesController.CurrentUpgradeLevel(-1, 0));
        Assert.Equal(diamonds, UI.instance.CoinCount);
        Play.Tap("Navigation/Home", wait: 1f);
        // Back home, the hint turns to the themes and theme 3 is shown.
        Assert.Equal("New worlds to break!", Play.Text("UI/Hint"));
        Assert.Equal(2, ProgressStateController.CurrentThemeNr);

        Play.Start(folder);
        Host.Wait(0.5f);
        // Each hint shows once: none appears after the restart.
        Assert.False(Play.Shown("UI/Hint"));
        // The saved tutorial state marks the step as done.
        Assert.True((bool)Play.Saved(folder)["_tutorialOn"]["_showTowers"]);
    }

    [Fact]
    public void Screenshot_LandsWhereGetScreenshotPathNamesIt()
    {
        string folder = Play.Start();

        // The screenshot path lies directly in the game's data folder, and the file written there
        // is not empty.
        string path = VoxelBusters.NativePlugins.Demo.Utility.GetScreenshotPath();
        Assert.Equal(folder, Path.GetDirectoryName(path));
        Assert.True(new FileInfo(path).Length > 0);
    }
}
