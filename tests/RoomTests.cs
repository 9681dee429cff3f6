// A run from the quest screen's confirm into the room, play, shake, special, the
// exit to the next room, the end of the run with its results, and the level quests.
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Random = UnityEngine.Random;

/// <summary>
/// Plays whole runs as a player would, and checks the world, the ball, the UI texts and the saved
/// progress. EnterRoom starts a fresh game and taps through a level button and Confirm into the
/// room. WaitFor then steps engine frames until the room reaches a given state. EnterRoom seeds
/// UnityEngine.Random just before the taps, and SpecialNearCrates reseeds it just before the
/// special press, so the room, the crates and their loot repeat. Changes to prefabs or level assets
/// go in through the before action, so they are in place before the room is built.
/// </summary>
public class RoomTests
{
    // A fresh game (seeded, so the room plays the same each time) in the room of the given level,
    // which may be given another theme's look; before, if given, changes the content first.
    static string EnterRoom(int levelNr = 1, Themes? look = null, Action before = null)
    {
        // A new temp folder means no saved data yet, so only level 1 is unlocked.
        string folder = Play.Start();
        if (levelNr > 1)
        {
            // Progress from earlier play: the levels up to this one are unlocked.
            for (int i = 1; i < levelNr; i++)
            {
                // The loop marks indices 1 to levelNr-1. Index 0 is open from the start, so for
                // levelNr 3 levels 1 to 3 are unlocked.
                ProgressStateController.PersistentData._themeProgresses[0]._levelProgress[i]._unlocked = true;
            }
            // The zero-based index of the highest unlocked level: 2 for level 3.
            ProgressStateController.PersistentData._highestLevel = levelNr - 1;
            // The progress reaches the game only through the saved file. It is written here, then
            // the game is restarted in the same folder and loads it as earlier play would.
            UI.instance.SaveData();
            Play.Start(folder);
        }
        if (look != null)
        {
            // The look is set after the restart, on Levels[levelNr - 1] of the current theme
            // (Levels[2] for level 3), so loading cannot replace it.
            Host.Set(ProgressStateController.CurrentTheme.Levels[levelNr - 1], "_ThemeForLevel", look.Value);
        }
        before?.Invoke();
        // Seeding after before has run keeps the room's random draws the same, whatever before
        // itself draws.
        Random.InitState(7);
        Play.Tap("LevelButton" + levelNr + "/Button", "Evt_Clicked");
        Play.Tap("Confirm");
        // Five seconds let the ball be shot in and the room settle before the test looks.
        Host.Wait(5f);
        return folder;
    }

    // The special, pressed when charged and the ball is beside a crate's pieces (seeded, so the
    // crates it breaks drop the same loot each time: with 63 one shake, with 13 two diamonds).
    static void SpecialNearCrates(int seed = 63)
    {
        // Checked every frame for up to 20 s. The special must be charged, and at least two crate
        // pieces worth 20 or more points must lie within 2 units of the ball. The press comes as
        // soon as both hold.
        Assert.True(Play.WaitFor(() => UI.instance.ExploReady && Array.FindAll(UnityEngine.Object.FindObjectsOfType<DestructibleMain>(),
            d => d.Points >= 20 && Vector3.Distance(d.transform.position, PlayerBall.instance.transform.position) < 2f).Length >= 2, 20f));
        // Reseeding after the wait makes the loot independent of how many frames the wait took.
        Random.InitState(seed);
        Play.Tap("Special");
    }

    [Fact]
    public void Job06_ConfirmBuildsTheChosenLevelsRoomAndShootsTheBallIn()
    {
        // Level 3 looks like Egypt: level 1's room would look like the first theme's.
        EnterRoom(3, Themes.egypt);

        // RngThemeChosen holds the Themes value as an int, so it shows that the level's look
        // decided the room's theme.
        Assert.Equal((int)Themes.egypt, World.instance.CurrentRoom.RngThemeChosen);
        Assert.True(PlayerBall.instance.IsInsideRoom);
        Vector3 ball = PlayerBall.instance.transform.position;
        // The ball is inside the room's floor area: x from 0 to 12, z from -5 to 5.
        Assert.InRange(ball.x, 0f, 12f);
        Assert.InRange(ball.z, -5f, 5f);
        Assert.False(Play.Shown("Start"));
        // Debug.errors collects the errors logged so far; none may occur while the room is built.
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void Job07_HitsScoreWithHitTextsAndCombosTheFlipperKnocksTheBallAndABrokenCrateDropsAShake()
    {
        EnterRoom();

        // The ball has already hit something during the 5 s of entry.
        Assert.True(World.instance.TrueScore > 0);
        Assert.Equal(World.instance.TrueScore.ToString(), Play.Text("Game/Score"));
        Assert.True(Play.WaitFor(() => Play.Shown("HitScore"), 5f));

        // The flipper is pressed only once the ball rests near the floor (speed under 1, height
        // under 0.3). A speed above 5 afterwards can then come only from the knock.
        Assert.True(Play.WaitFor(() => PlayerBall.instance.BallVelocity.magnitude < 1f && PlayerBall.instance.transform.position.y < 0.3f, 20f));
        Play.Tap("UI", "Evt_GameScreen_Flipper_PointerDown", 0.3f);
        Assert.True(PlayerBall.instance.BallVelocity.magnitude > 5f);
        Play.Tap("UI", "Evt_GameScreen_Flipper_PointerUp");

        // Counted before the special so the picked-up shake shows as exactly one more.
        int shakes = PlayerMain.instance.ShakeCount;
        SpecialNearCrates();
        Assert.Single(UnityEngine.Object.FindObjectsOfType<ShakeInRoom>());
        // The pieces broken and the next hit make a combo: its hit text is bold.
        Assert.True(Play.WaitFor(() => Array.Exists(UnityEngine.Object.FindObjectsOfType<Text>(), t => t.name.StartsWith("HitScore") && t.fontStyle == FontStyle.Bold), 2f));
        // The shake counts only once it reaches the player, which can take up to 10 s.
        Assert.True(Play.WaitFor(() => PlayerMain.instance.ShakeCount == shakes + 1, 10f));
    }

    [Fact]
    public void RotatingFlipper_RestsUntilPressedThenTurnsToItsMax()
    {
        // A 30 degree turn around z is the flipper's end pose for this test.
        Quaternion max = Quaternion.Euler(0f, 0f, 30f);
        EnterRoom(before: () =>
        {
            // The prefab in the first pattern's walls is changed, including inactive children, so
            // the flipper copied into the room rotates.
            RoomFlipper prefab = PrefabController.Patterns[0].WallPattern.GetComponentsInChildren<RoomFlipper>(true)[0];
            prefab.rotationType = true;
            prefab.maxRot = max;
        });
        RoomFlipper flipper = UnityEngine.Object.FindObjectsOfType<RoomFlipper>()[0];

        // At rest the flipper keeps its identity rotation and its collider is off.
        Assert.True(flipper.transform.localRotation == Quaternion.identity);
        Assert.False(flipper.GetComponent<BoxCollider>().enabled);
        // Held for 0.5 s, the flipper reaches maxRot. Unity's quaternion == allows a tiny
        // tolerance.
        Play.Tap("UI", "Evt_GameScreen_Flipper_PointerDown", 0.5f);
        Assert.True(flipper.transform.localRotation == max);
    }

    [Fact]
    public void Job08_ShakePushesTheBallAndTakesOneShake()
    {
        EnterRoom();
        int shakes = PlayerMain.instance.ShakeCount;
        // The ball must be nearly still, so the speed after the press is the shake's push.
        Assert.True(Play.WaitFor(() => PlayerBall.instance.BallVelocity.magnitude < 1f, 20f));

        // Only 0.05 s passes, so the push is measured before the ball slows.
        Play.Tap("Shake", wait: 0.05f);

        Assert.Equal(shakes - 1, PlayerMain.instance.ShakeCount);
        Assert.True(PlayerBall.instance.BallVelocity.magnitude > 5f);
    }

    [Fact]
    public void Job09_ChargedSpecialBreaksCratesRestartsTheChargeAndCountsForTheQuest()
    {
        // Level 4's first quest counts specials used.
        EnterRoom(4);
        Assert.Equal(LevelQuestType.useXExplosions, PlayerQuestsController.CurrentQuest(0).QuestType);

        SpecialNearCrates();

        Assert.False(UI.instance.ExploReady);
        // Game/Goal reads "broken / needed", so a first number other than 0 shows the broken
        // crates were counted.
        Assert.NotEqual("0", Play.Text("Game/Goal").Split(' ')[0]);
        // Index 3 is level 4: its quest status holds the one special used.
        Assert.Equal(1, ProgressStateController.PersistentData._themeProgresses[0]._levelProgress[3]._questStatus[0]);
        // That one use meets the quest and unlocks level 5 (index 4).
        Assert.True(ProgressStateController.PersistentData._themeProgresses[0]._levelProgress[4]._unlocked);
        // The charge refills within 6 s.
        Assert.True(Play.WaitFor(() => UI.instance.ExploReady, 6f));
    }

    [Fact]
    public void Job10_EnoughBrokenOpensTheExitAndContinueBringsTheNextRoomWhichTheRoomQuestCounts()
    {
        EnterRoom(3);
        // Kept to check later that the first room is destroyed; Unity's == null is true for a
        // destroyed object.
        Room first = World.instance.CurrentRoom;
        Assert.Equal(LevelQuestType.goThroughXRooms, PlayerQuestsController.CurrentQuest(0).QuestType);
        // Level 3's room quest already counts the room just entered.
        Assert.Equal(1, PlayerQuestsController.CurrentQuestStatus(0));

        SpecialNearCrates();
        // IsBetweenRooms turns true once enough crates are broken, the exit opens and the ball
        // goes through it.
        Assert.True(Play.WaitFor(() => UI.instance.IsBetweenRooms, 30f));
        Vector3 exitOut = Host.Find("Out").transform.position;
        Host.Wait(0.6f);
        // Within 0.6 s the ball is carried to the exit's Out point, inside 0.5 units.
        Assert.True(Vector3.Distance(exitOut, PlayerBall.instance.transform.position) < 0.5f);
        Assert.True(Play.WaitFor(() => Play.Shown("Summary/Continue"), 30f));

        // Three seconds for the next room to be built and the ball shot in.
        Play.Tap("Summary/Continue", wait: 3f);

        Assert.True(first == null);
        Assert.NotNull(World.instance.CurrentRoom);
        Assert.False(UI.instance.IsBetweenRooms);
        // The new room's goal starts at 0 of 3.
        Assert.Equal("0 / 3", Play.Text("Game/Goal"));
        // The second room raises level 3's room quest to 2, which meets it and unlocks level 4.
        Assert.Equal(2, ProgressStateController.PersistentData._themeProgresses[0]._levelProgress[2]._questStatus[0]);
        Assert.True(ProgressStateController.PersistentData._themeProgresses[0]._levelProgress[3]._unlocked);
    }

    [Fact]
    public void Job11_AStoppedBallEndsTheRunTheChestPaysAndTapPlaysAgain()
    {
        string folder = EnterRoom(3);
        // Kept because the results screen runs on a fresh World, and the ended run's score is read
        // from this one.
        World run = World.instance;
        // A shake picked up above the normal amount and left at the end is kept for the next run.
        PlayerMain.instance.AddShake(1);

        // With no more input the ball stops and the run ends; the results' tap target appears
        // within 40 s.
        Assert.True(Play.WaitFor(() => Play.Shown("Results/Tap"), 40f));
        // The extra shake is written to the save at the run's end.
        Assert.Equal(1, (int)Play.Saved(folder)["_nextGameAdditionalShakes"]);
        Assert.True(Play.WaitFor(() => UI.instance.CoinCount > 0, 10f));
        // The count is back to the normal maximum plus the one kept.
        Assert.Equal(UI.instance.MaxShakeAmount + 1, PlayerMain.instance.ShakeCount);
        Host.Wait(2f);
        Assert.Equal(run.TrueScore.ToString(), Play.Text("Results/Score"));
        Assert.Equal(UI.instance.CoinCount.ToString(), Play.Text("Results/Diamonds"));
        // The chest's diamonds are saved as well as shown.
        Assert.Equal(UI.instance.CoinCount, (int)Play.Saved(folder)["_coinCount"]);
        // The fresh World behind the results counts no room; the ball's arrival after the tap does.
        Assert.Equal("1 / 2", Play.Text("Game/Quest"));

        // The tap starts a new run; 3 s let the ball enter.
        Play.Tap("Results/Tap", wait: 3f);

        Assert.NotSame(run, World.instance);
        Assert.False(Play.Shown("Results/Tap"));
        Assert.True(PlayerBall.instance.BallVelocity.magnitude > 0f);
        Assert.Equal("2 / 2", Play.Text("Game/Quest"));
    }

    [Fact]
    public void DiamondQuest_CountsEachDiamondLootThatReachesTheCounter()
    {
        EnterRoom(before: () =>
        {
            // The first level's quest type is changed on the asset, then SetLevel loads it again
            // so the quest controller uses the new type.
            LevelScriptable level = ProgressStateController.CurrentTheme.Levels[0];
            Host.Set(level.Quests[0], "_PlayerQuestType", LevelQuestType.gatherXDiamonds);
            PlayerQuestsController.SetLevel(0, 0, level);
        });

        SpecialNearCrates(13);

        // CoinCount reaches 2 only after both diamonds arrive.
        Assert.True(Play.WaitFor(() => UI.instance.CoinCount == 2, 10f));
        Assert.Equal(2, PlayerQuestsController.CurrentQuestStatus(0));
        // The goal of 1000 keeps the quest open.
        Assert.Equal("2 / 1000", Play.Text("Game/Quest"));
    }

    [Fact]
    public void Job12_ShakeQuestShowsPopupsAtHalfAndFullAndUnlocksTheNextLevel()
    {
        // Level 2's quest counts shakes used, with a goal of 2.
        string folder = EnterRoom(2);
        Assert.Equal(LevelQuestType.useShakeXTimes, PlayerQuestsController.CurrentQuest(0).QuestType);

        Play.Tap("Shake");
        // One shake is half the goal, so the popup shows at once.
        Assert.True(Play.Shown("QuestPopup"));
        // The status text ends in a space; the goal follows in its own field.
        Assert.Equal("1 ", Play.Text("QuestPopup/QuestStatus"));
        Assert.Equal("1 / 2", Play.Text("Game/Quest"));
        // Two seconds for the popup to close before the next shake.
        Play.Tap("QuestPopup/Dismiss", wait: 2f);

        Play.Tap("Shake");
        Assert.True(Play.WaitFor(() => Play.Shown("QuestPopup"), 2f));
        // The second shake meets the quest and unlocks level 3 (index 2).
        Assert.True(ProgressStateController.PersistentData._themeProgresses[0]._levelProgress[2]._unlocked);
        // The unlock is written to the save file at once, not only at the run's end.
        Assert.True((bool)Play.Saved(folder)["_progressState"]["_themeProgresses"][0]["_levelProgress"][2]["_unlocked"]);
    }
}
