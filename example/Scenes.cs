/*
 * What the game's scene files would hold: the splash scene and "scene_start", their objects with
 * their serialized fields set as the inspector would (Host.Set), the prefabs and assets they name,
 * and blank art. Prefab templates sit under one holder that is never active; each root is built
 * inactive and the roots are activated in an order that lets the singletons wake first.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Batch;
using VoxelBusters.NativePlugins.Demo;
using Object = UnityEngine.Object;

public static class Scenes
{
    public const int WALL_LAYER = 8, DESTRUCTIBLE_LAYER = 9;

    static readonly List<GameObject> _roots = new List<GameObject>();
    static Transform _prefabs;

    public static void BuildSplash()
    {
        _roots.Clear();
        GameObject splash = Root("Splash", typeof(Canvas), typeof(CanvasGroup));
        Txt("Title", splash.transform, "Loading...");
        Set(splash.AddComponent<SplashScreen>(), "_MainCanvasGroup", splash.GetComponent<CanvasGroup>());
        Activate();
    }

    public static void BuildStart()
    {
        _roots.Clear();
        GameObject holder = EngineLoop.Prefab("Prefabs");
        Object.DontDestroyOnLoad(holder);
        _prefabs = holder.transform;

        // ---- assets ----
        Material wallMaterial = new Material((Shader)null) { name = "Walls" };
        ThemeScriptable[] themes = new ThemeScriptable[3];
        string[] themeNames = { "Mob Hideout", "Crazy Hospital", "Egypt" };
        Color[] themeColors = { new Color(0.8f, 0.3f, 0.3f), new Color(0.3f, 0.8f, 0.5f), new Color(0.9f, 0.8f, 0.3f) };
        for (int t = 0; t < themes.Length; t++)
        {
            LevelScriptable[] themeLevels = new LevelScriptable[8];
            for (int l = 0; l < themeLevels.Length; l++)
            {
                themeLevels[l] = Asset<LevelScriptable>("Level " + (t + 1) + "-" + (l + 1),
                    "_Quests", new[] { Quest(t * 8 + l) }, "_WallstypeForLevel", 0, "_ThemeForLevel", (Themes)t);
            }
            themes[t] = Asset<ThemeScriptable>(themeNames[t], "_ThemeName", themeNames[t], "_ThemeDescription", themeNames[t],
                "_ThemeWallColors", new[] { themeColors[t] }, "_DestructiblePattern", new[] { Destructibles(t) },
                "_Levels", themeLevels, "_TowerPrefab", Tower(t), "_RoomButtonsColor", themeColors[t],
                "_ThemeGatewayRequirementType", ThemeGatewayRequirementType.starsRequired);
        }

        PlayerUpgradeScriptable[] globals =
        {
            Upgrade("Score", CurrentUpgradeType.ScoreModifier, "Score +{1:0%}", 0.1f, 0),
            Upgrade("Shakes", CurrentUpgradeType.BaseShakeAmount, "Shakes +{2}", 0f, 1),
            Upgrade("Extra shakes", CurrentUpgradeType.OneTimeShakeAmountMax, "Extra shakes +{2}", 0f, 1),
        };
        PlayerBallScriptable[] balls =
        {
            Ball("Classic", BallSpecialType.standard, 0, Upgrade("Blast", CurrentUpgradeType.ExplosionRangeModifier, "Blast +{1}", 0.5f, 0),
                Upgrade("Length", CurrentUpgradeType.SpecialLengthModifier, "Length +{1} s", 0.5f, 0)),
            Ball("Twin", BallSpecialType.clone, 40, Upgrade("Clones", CurrentUpgradeType.Clone_AdditionalClones, "Clones +{2}", 0f, 1),
                Upgrade("Blast", CurrentUpgradeType.ExplosionRangeModifier, "Blast +{1}", 0.5f, 0)),
            Ball("Cluster", BallSpecialType.cluster, 80, Upgrade("Bombs", CurrentUpgradeType.Clone_AdditionalClones, "Bombs +{2}", 0f, 1),
                Upgrade("Length", CurrentUpgradeType.SpecialLengthModifier, "Length +{1} s", 0.5f, 0)),
        };
        PrefabController.Pattern pattern = new PrefabController.Pattern();
        Set(pattern, "_WallPattern", Walls());
        Set(pattern, "_ShadowTexture", new Texture2D(1, 1));

        // ---- singletons, before the UI and the player ----
        PrefabController prefabController = Root("PrefabController").AddComponent<PrefabController>();
        GameObject world = Prefab("World");
        world.AddComponent<World>();
        Set(prefabController, "_World", world);
        Set(prefabController, "_ArtificialBall", PlayerBallObject(Prefab("ArtificialBall"), true));
        Set(prefabController, "_PlayerBallWallHitVisualEffect", Effect("WallHit", typeof(BallParticleHitController)));
        Set(prefabController, "_ComboLevel", new[] { Effect("Combo1"), Effect("Combo2"), Effect("Combo3") });
        Set(prefabController, "_Exit", Exit(Prefab("Exit")).gameObject);
        Set(prefabController, "_NextRoomParticle", Prefab("NextRoomParticle"));
        foreach (string effect in new[] { "_UIFullyChargedExploVisualEffect", "_BallSpecialExplosionVisualEffect", "_FlyingInDoor", "_SlideParticle", "_SlideWonParticle", "_ExplosionLightningParticle" })
        {
            Set(prefabController, effect, Effect(effect.TrimStart('_')));
        }
        Set(prefabController, "_Balls", balls);
        Set(prefabController, "_Patterns", new[] { pattern });
        Set(prefabController, "_ThemeScriptables", themes);
        Set(prefabController, "_WallsTypeMaterials", new[] { wallMaterial });
        Set(prefabController, "_ShakeInRoom", Loot<ShakeInRoom>("ShakeInRoom"));
        Set(prefabController, "_DiamondsInRoom", Loot<DiamondInRoom>("DiamondInRoom"));
        GameObject hitScore = Prefab("HitScore", typeof(HitScoreController), typeof(Text), typeof(Animator), typeof(DeactivateAfterTime));
        Set(hitScore.GetComponent<HitScoreController>(), "_Text", hitScore.GetComponent<Text>());
        Set(hitScore.GetComponent<HitScoreController>(), "_Animator", hitScore.GetComponent<Animator>());
        Set(hitScore.GetComponent<DeactivateAfterTime>(), "_StartTimer", 0.6f);
        Set(prefabController, "_HitScorePrefab", hitScore);
        Set(prefabController, "_AnimatorControllersArray", Clips.HitScore());

        Set(Root("ProgressStateController").AddComponent<ProgressStateController>(), "_ThemesInProgressOrder", themes);
        Root("PlayerQuestsController").AddComponent<PlayerQuestsController>();
        PlayerUpgradesController upgrades = Root("PlayerUpgradesController").AddComponent<PlayerUpgradesController>();
        Set(upgrades, "_Balls", balls);
        Set(upgrades, "_GlobalUpgrades", globals);
        GameObject globul = Prefab("Globul", typeof(GlobulAnimator), typeof(Animator));
        Set(globul.GetComponent<GlobulAnimator>(), "_MainAnimator", globul.GetComponent<Animator>());
        Set(upgrades, "_GlobalMeshPrefab", globul);
        Root("AudioClipsSingleton").AddComponent<AudioClipsSingleton>();
        Root("AudioManager").AddComponent<AudioManager>();
        Root("PoolingController").AddComponent<PoolingController>();
        Root("EventSystem").AddComponent<EventSystem>();
        PlayerTutorial tutorial = Root("PlayerTutorial").AddComponent<PlayerTutorial>();
        SocialManager social = Root("SocialManager").AddComponent<SocialManager>();
        Root("AdManager").AddComponent<AdManager>();

        // ---- UI ----
        GameObject uiRoot = Root("UI", typeof(Canvas));
        UI ui = uiRoot.AddComponent<UI>();
        Transform uiT = uiRoot.transform;
        Set(ui, "_MainCanvas", uiRoot.GetComponent<Canvas>());
        Set(ui, "_DiamondCountText", Txt("Diamonds", uiT));
        GameObject hint = Obj("Hint", uiT, typeof(Text));
        Set(tutorial, "_Hint", hint);
        Set(tutorial, "_HintText", hint.GetComponent<Text>());

        UIStartScreen start = Obj("Start", uiT).AddComponent<UIStartScreen>();
        UILevelQuestScreen questScreen = Screen<UILevelQuestScreen>("Quest", start.transform);
        UIPlayerLevelQuestField questField = Obj("QuestField", questScreen.transform).AddComponent<UIPlayerLevelQuestField>();
        Set(questField, "_UIQuestScreen", questScreen);
        Set(questScreen, "_QuestFieldDefault", questField);
        Btn("Confirm", questScreen.transform, start.Evt_ConfirmRoom);
        Btn("Cancel", questScreen.transform, start.Evt_CancelRoom);
        UILevelLocked locked = Screen<UILevelLocked>("Locked", start.transform);
        Txt("Message", locked.transform, "This level is locked");
        Btn("Cancel", locked.transform, start.Evt_CancelRoom);
        CanvasGroup levels = Obj("Levels", start.transform, typeof(CanvasGroup)).GetComponent<CanvasGroup>();
        Transform[] slots = new Transform[8];
        for (int i = 0; i < slots.Length; i++)
        {
            slots[i] = Obj("LevelButton" + (i + 1), levels.transform).transform;
        }
        GameObject levelButton = Obj("Button", slots[0], typeof(Image), typeof(PulseScale));
        StartScreenLevelButton levelButtonScript = levelButton.AddComponent<StartScreenLevelButton>();
        Set(levelButtonScript, "_UIStartScreen", start);
        Set(levelButtonScript, "_NrText", Txt("Nr", levelButton.transform));
        Set(levelButtonScript, "_BackgroundImage", levelButton.GetComponent<Image>());
        Set(levelButtonScript, "_Lock", Txt("Lock", levelButton.transform, "locked").gameObject);
        Set(levelButtonScript, "_Check", Txt("Check", levelButton.transform, "done").gameObject);
        Set(start, "_UnlockLevelAnimationClip", Clips.LevelButton(levelButton));
        Set(levelButtonScript, "_Animator", levelButton.GetComponent<Animator>());
        Set(levelButtonScript, "_PulseScale", levelButton.GetComponent<PulseScale>());
        Set(start, "_LevelButtonPrefab", levelButton);
        Set(start, "_UILevelQuestScreen", questScreen);
        Set(start, "_UILockedRoom", locked);
        Set(start, "_LevelsParent", levels);
        Set(start, "_LevelSlots", slots);
        CanvasGroup arrows = Obj("ThemeArrows", start.transform, typeof(CanvasGroup)).GetComponent<CanvasGroup>();
        Set(start, "_ThemeArrowsParent", arrows);
        Set(start, "_LeftThemeButton", Btn("ThemeLeft", arrows.transform, start.Evt_ThemeLeftArrow));
        Set(start, "_RightThemeButton", Btn("ThemeRight", arrows.transform, start.Evt_ThemeRightArrow));
        Set(start, "_InactiveBackgroundColor", new Color(0.5f, 0.5f, 0.5f));
        Btn("BallLeft", start.transform, ui.Evt_StartScreen_LeftArrow);
        Btn("BallRight", start.transform, ui.Evt_StartScreen_RightArrow);
        Set(ui, "_StartScreen", start);

        UIUpgradeScreen upgradeScreen = UpgradeScreen(uiT);
        Set(ui, "_UpgradeScreen", upgradeScreen);
        Set(tutorial, "_UIUpgradeScreen", upgradeScreen);

        UINavigation navigation = Screen<UINavigation>("Navigation", uiT);
        Transform navT = navigation.transform;
        Set(navigation, "_UIUpgradeScreen", upgradeScreen);
        Set(navigation, "_UIStartScreen", start);
        Set(navigation, "_HomeButton", Btn("Home", navT, navigation.Evt_HomeClicked));
        Set(navigation, "_UpgradesButton", Btn("Upgrades", navT, navigation.Evt_UpgradesClicked));
        Set(navigation, "_QuestsButton", Btn("Quests", navT, navigation.Evt_QuestsClicked));
        Set(navigation, "_WatchAdButton", Btn("WatchAd", navT, ui.Evt_WatchAd));
        Set(navigation, "_LeaderboardsButton", Btn("Leaderboard", navT, social.Evt_SocialPlatformAction));
        navigation.transform.Find("Home").GetComponent<Button>().interactable = false;
        Set(navigation, "_DiamondParticlePrefab", Prefab("FlyingDiamond", typeof(MoveTowards)));

        UISettings settings = Obj("Settings", uiT).AddComponent<UISettings>();
        CanvasGroup settingsPanel = Obj("Panel", settings.transform, typeof(CanvasGroup)).GetComponent<CanvasGroup>();
        settingsPanel.gameObject.SetActive(false);
        Set(settings, "_MainCanvasGroup", settingsPanel);
        Set(settings, "_SoundToggle", Toggle("Sound", settingsPanel.transform, settings.Evt_PressSound));
        Set(settings, "_MusicToggle", Toggle("Music", settingsPanel.transform, settings.Evt_PressMusic));
        Btn("Close", settingsPanel.transform, settings.Evt_SettingsExit);
        Btn("Options", navT, settings.Evt_SettingsEnter);

        UIResultsScreen results = Screen<UIResultsScreen>("Results", uiT);
        Clips.Results(results.gameObject);
        Set(results, "_MainAnimator", results.GetComponent<Animator>());
        Set(results, "_MainRectTransform", results.gameObject.AddComponent<RectTransform>());
        Set(results, "_OneTierLevelingTime", 0.5f);
        Set(results, "_BoxTierFilledAnimation", Clips.Clip("TierFilled", 0.5f));
        Set(results, "_LevelingBlocks", Children("Block", 5, results.transform));
        Set(results, "_TierChests", Children("Chest", 6, results.transform));
        Set(results, "_ScoresForBoxTier", new[] { 100, 300, 600, 1000, 1500 });
        Set(results, "_TiersDiamondsMinimum", new[] { 1, 5, 10, 20, 35, 50 });
        Set(results, "_TiersDiamondsMaximum", new[] { 3, 10, 20, 35, 50, 80 });
        Set(results, "_ScoreText", Txt("Score", results.transform));
        Set(results, "_CoinCount", Txt("Diamonds", results.transform));
        Btn("Tap", results.transform, results.Evt_TapResultsScreen);
        Set(ui, "_ResultsScreen", results);

        CanvasGroup game = Obj("Game", uiT, typeof(CanvasGroup)).GetComponent<CanvasGroup>();
        Set(ui, "_GameScreen", game);
        Set(ui, "_ScoreText", Txt("Score", game.transform));
        Set(ui, "_GoalText", Txt("Goal", game.transform));
        Set(ui, "_QuestText", Txt("Quest", game.transform));
        Set(ui, "_EndGameTimerText", Txt("EndGameTimer", game.transform));
        Set(ui, "_GuardBonus", Txt("GuardBonus", game.transform, "Guard bonus!").gameObject);
        Set(ui, "_SpecialButton", Btn("Special", game.transform, ui.Evt_GameScreen_Special));
        Button shake = Btn("Shake", game.transform, ui.Evt_GameScreen_Shake);
        Set(ui, "_ShakeButton", shake);
        Set(ui, "_ShakeButtonAnimator", shake.gameObject.AddComponent<Animator>());
        Btn("Flipper", game.transform, null);
        CanvasGroup summary = Obj("Summary", uiT, typeof(CanvasGroup)).GetComponent<CanvasGroup>();
        Set(ui, "_SummaryScreen", summary);
        Set(ui, "_SummaryText", Txt("RoomSummary", summary.transform));
        Btn("Continue", summary.transform, ui.Evt_Summary_Continue);

        UIPlayerQuestPopup popup = Obj("QuestPopup", uiT).AddComponent<UIPlayerQuestPopup>();
        Clips.QuestPopup(popup.gameObject);
        Set(popup, "_MainAnimator", popup.GetComponent<Animator>());
        Btn("Dismiss", popup.transform, popup.Evt_ClickedPopup);
        popup.gameObject.SetActive(false);
        Set(ui, "_QuestPopup", popup);
        GameObject adLoading = Txt("AdLoading", uiT, "Loading ad...").gameObject;
        adLoading.SetActive(false);
        Set(ui, "_AdLoadingPanel", adLoading);

        // ---- the player, the towers and the rest ----
        BuildPlayer();
        StartScreen towers = Root("StartScreen").AddComponent<StartScreen>();
        Transform pivot = Obj("Pivot", towers.transform).transform;
        Transform[] towerSlots = { Obj("Left", pivot).transform, Obj("Current", pivot).transform, Obj("Right", pivot).transform };
        towerSlots[0].localRotation = Quaternion.Euler(0f, -90f, 0f);
        towerSlots[2].localRotation = Quaternion.Euler(0f, 90f, 0f);
        Set(towers, "_TowersPivot", pivot);
        Set(towers, "_TowerSlots", towerSlots);

        GameObject batch = Root("Batch");
        batch.AddComponent<BatchMainMenu>().BatchPlugin = batch.AddComponent<BatchPlugin>();
        Root("Utility").AddComponent<Utility>();

        Fill(holder);
        Activate();
    }

    // ---- the player ----

    static void BuildPlayer()
    {
        GameObject player = Root("Player", typeof(Animation));
        PlayerMain main = player.AddComponent<PlayerMain>();
        Clips.Player(player.GetComponent<Animation>());
        Set(main, "_PlayerAnimation", player.GetComponent<Animation>());
        PlayerCamera camera = Obj("PlayerCamera", player.transform).AddComponent<PlayerCamera>();
        GameObject mainCamera = Obj("MainCamera", camera.transform, typeof(Camera));
        GameObject startCamera = Obj("StartCamera", camera.transform, typeof(Camera));
        mainCamera.tag = startCamera.tag = "MainCamera";
        Set(camera, "_CameraMain", mainCamera.GetComponent<Camera>());
        Set(camera, "_CameraStartScreen", startCamera.GetComponent<Camera>());
        Set(camera, "_ZoomedZValue", -5f);
        Set(main, "_PlayerCamera", camera);
        GameObject ball = Obj("Ball", player.transform);
        ball.transform.localPosition = new Vector3(0f, 0.5f, 0f);
        Set(main, "_PlayerBall", PlayerBallObject(ball, false).GetComponent<PlayerBall>());
        ball.GetComponent<Rigidbody>().isKinematic = true;
        GameObject backgrounds = Prefab("Backgrounds", typeof(PlayerMainBackgroundForThemes));
        Set(backgrounds.GetComponent<PlayerMainBackgroundForThemes>(), "_ThemeBackgrounds", new[]
        {
            Obj("Theme1", backgrounds.transform).AddComponent<ThemeBackground>(),
            Obj("Theme2", backgrounds.transform).AddComponent<ThemeBackground>(),
            Obj("Theme3", backgrounds.transform).AddComponent<ThemeBackground>(),
        });
        Set(main, "_PlayerMainBackgroundForThemesPrefab", backgrounds);
    }

    // The main ball (child of the player) or the ArtificialBall prefab: tagged Player, a rigidbody
    // and a sphere collider on the ball itself.
    static GameObject PlayerBallObject(GameObject ball, bool artificial)
    {
        ball.tag = "Player";
        PlayerBall script = ball.AddComponent<PlayerBall>();
        Rigidbody body = ball.AddComponent<Rigidbody>();
        body.drag = 0.5f;
        SphereCollider collider = ball.AddComponent<SphereCollider>();
        collider.radius = 0.5f;
        collider.isTrigger = !artificial;
        Set(script, "_IsArtificial", artificial);
        Set(script, "_BallRigidbody", body);
        Set(script, "_BallCollider", collider);
        Set(script, "_BallShadowRotation", Obj("Shadow", ball.transform).AddComponent<LockRotation>());
        Set(script, "_WallLayermask", (LayerMask)(1 << WALL_LAYER));
        Set(script, "_DestructiblesMask", (LayerMask)(1 << DESTRUCTIBLE_LAYER));
        if (artificial)
        {
            Set(ball.AddComponent<DestroyAfterTime>(), "_Time", 6f);
        }
        return ball;
    }

    // ---- the upgrade screen ----

    static UIUpgradeScreen UpgradeScreen(Transform parent)
    {
        UIUpgradeScreen screen = Screen<UIUpgradeScreen>("UpgradeScreen", parent);
        Transform t = screen.transform;
        AnimationClip intro = Clips.Clip("Upgrade_Intro", 0.3f), outro = Clips.Clip("Upgrade_Outro", 0.3f);
        Clips.UpgradeScreen(screen.gameObject, intro, outro);
        Set(screen, "_MainAnimator", screen.GetComponent<Animator>());
        Set(screen, "_Intro", intro);
        Set(screen, "_Outro", outro);
        Set(screen, "_SmallObjectScale", Vector3.one * 0.5f);
        Set(screen, "_MediumObjectScale", Vector3.one * 0.75f);
        Set(screen, "_BigObjectScale", Vector3.one);
        Set(screen, "_DistanceBetweenBalls", 2f);
        Set(screen, "_InactiveUpgradeColor", new Color(0.5f, 0.5f, 0.5f));
        Set(screen, "_InactiveUpgradeButtonTextColor", new Color(0.5f, 0.5f, 0.5f));
        Set(screen, "_UpgradeUpgradingColor", new Color(1f, 0.92f, 0.016f));
        Set(screen, "_BallName", Txt("BallName", t));
        Set(screen, "_BallListLeftArrowButton", Btn("BallPrev", t, screen.Evt_LeftBallArrow));
        Set(screen, "_BallListRightArrowButton", Btn("BallNext", t, screen.Evt_RightBallArrow));
        CanvasGroup unlock = Obj("Unlock", t, typeof(CanvasGroup)).GetComponent<CanvasGroup>();
        Set(screen, "_UnlockButtonCanvasGroup", unlock);
        Btn("BuyBall", unlock.transform, screen.Evt_BuyCurrentBall);
        Set(screen, "_UnlockButtonCostText", Txt("Cost", unlock.transform));

        GameObject bottom = Obj("BottomPanel", t, typeof(UIUpgradeScreenAnimatorTrigger));
        Set(bottom.GetComponent<UIUpgradeScreenAnimatorTrigger>(), "_Target", screen);
        Clips.UpgradeBottomPanel(bottom);
        Set(screen, "_BottomPanelAnimator", bottom.GetComponent<Animator>());
        GameObject buyBall = Obj("BuyBallAnim", t, typeof(UIUpgradeScreenAnimatorTrigger), typeof(AnimatorDisableWhenFinished));
        Set(buyBall.GetComponent<UIUpgradeScreenAnimatorTrigger>(), "_Target", screen);
        Clips.BuyBall(buyBall);
        buyBall.SetActive(false);
        Set(screen, "_BuyBallAnim", buyBall.GetComponent<Animator>());
        GameObject upgradeBall = Obj("UpgradeBallAnim", t, typeof(UIUpgradeScreenAnimatorTrigger), typeof(AnimatorDisableWhenFinished));
        Set(upgradeBall.GetComponent<UIUpgradeScreenAnimatorTrigger>(), "_Target", screen);
        Clips.UpgradeBall(upgradeBall);
        upgradeBall.SetActive(false);
        Set(screen, "_UpgradeBallAnim", upgradeBall.GetComponent<Animator>());
        Set(screen, "_LockPrefab", Prefab("Lock"));
        Set(screen, "_LockOpenPrefab", Prefab("LockOpen"));

        // The first upgrade field; the screen clones it for the longest upgrade list.
        GameObject list = Obj("List", t);
        UIUpgradeField field = Obj("Field", list.transform).AddComponent<UIUpgradeField>();
        Clips.UpgradeField(field.gameObject);
        Set(field, "_UIUpgradeScreen", screen);
        Set(field, "_MainAnimator", field.GetComponent<Animator>());
        Set(field, "_NameText", Txt("Name", field.transform));
        Set(field, "_DescriptionText", Txt("Description", field.transform));
        GameObject buyBackground = Obj("BuyBackground", field.transform);
        Set(field, "_BuyButtonBackground", buyBackground);
        Set(field, "_BuyButton", Btn("Buy", buyBackground.transform, field.Evt_BuyUpgrade));
        Set(field, "_ButtonText", Txt("ButtonText", buyBackground.transform));
        Set(field, "_ButtonCostText", Txt("Cost", buyBackground.transform));
        Set(field, "_MaxedGraphic", Obj("Maxed", field.transform, typeof(Image)).GetComponent<Image>());
        Set(field, "_UpgradeButton", field.transform.Find("BuyBackground/Buy").GetComponent<Button>());
        Set(screen, "_UpgradeFieldBase", field.gameObject);
        return screen;
    }

    // ---- the room: walls, destructibles, exit ----

    // One wall pattern: a 12 x 10 room from x 0 to 12, the entry on the left, walls tagged Wall.
    static GameObject Walls()
    {
        GameObject walls = Prefab("Walls", typeof(Room_Walls));
        Wall(walls.transform, "Floor", new Vector3(6f, -0.5f, 0f), new Vector3(14f, 1f, 12f));
        Wall(walls.transform, "Ceiling", new Vector3(6f, 4.5f, 0f), new Vector3(14f, 1f, 12f));
        // The left wall has the door the ball is shot through (y 0.8 to 1.2, z -0.3 to 0.3).
        Wall(walls.transform, "Left", new Vector3(-0.5f, 2f, 3.15f), new Vector3(1f, 4f, 5.7f));
        Wall(walls.transform, "Left", new Vector3(-0.5f, 2f, -3.15f), new Vector3(1f, 4f, 5.7f));
        Wall(walls.transform, "Left", new Vector3(-0.5f, 0.4f, 0f), new Vector3(1f, 0.8f, 0.6f));
        Wall(walls.transform, "Left", new Vector3(-0.5f, 2.6f, 0f), new Vector3(1f, 2.8f, 0.6f));
        Wall(walls.transform, "Right", new Vector3(12.5f, 2f, 0f), new Vector3(1f, 4f, 12f));
        Wall(walls.transform, "Back", new Vector3(6f, 2f, 5.5f), new Vector3(14f, 4f, 1f));
        Wall(walls.transform, "Front", new Vector3(6f, 2f, -5.5f), new Vector3(14f, 4f, 1f));
        Set(walls.GetComponent<Room_Walls>(), "_RoomLight", Obj("RoomLight", walls.transform, typeof(Light)).GetComponent<Light>());
        GameObject entry = Obj("RoomEntry", walls.transform);
        entry.transform.localPosition = new Vector3(0.5f, 0.5f, 0f);
        Set(walls.GetComponent<Room_Walls>(), "_RoomEntry", entry.transform);
        // The floor is a flipper too: pressed, it grows from the floor and knocks what lies on it.
        GameObject flipper = Obj("Flipper", walls.transform);
        flipper.transform.localPosition = new Vector3(6f, 0f, 0f);
        flipper.transform.localScale = new Vector3(12f, 0.05f, 10f);
        BoxCollider pad = flipper.AddComponent<BoxCollider>();
        pad.center = new Vector3(0f, 0.5f, 0f);
        pad.enabled = false;
        Set(flipper.AddComponent<RoomFlipper>(), "_FlipperCollider", pad);
        BoxCollider inside = Obj("Inside", walls.transform, typeof(RoomInsideTrigger)).AddComponent<BoxCollider>();
        inside.isTrigger = true;
        inside.center = new Vector3(6f, 2f, 0f);
        inside.size = new Vector3(11f, 3.8f, 9.8f);
        return walls;
    }

    static void Wall(Transform parent, string name, Vector3 center, Vector3 size)
    {
        GameObject wall = Obj(name, parent);
        wall.tag = PrefabController.TAG_WALLS;
        wall.layer = WALL_LAYER;
        wall.transform.localPosition = center;
        wall.AddComponent<BoxCollider>().size = size;
    }

    // A theme's destructibles for the pattern: crates (a body with a rigidbody) made of pieces worth
    // 20 each (counted for the exit), and the spot the exit is respawned at.
    static GameObject Destructibles(int theme)
    {
        GameObject room = Prefab("Destructibles" + (theme + 1), typeof(Room_Destructibles));
        Vector3[] places = { new Vector3(6f, 0.5f, 0f), new Vector3(3f, 0.5f, 1f), new Vector3(3f, 0.5f, -1f), new Vector3(9f, 0.5f, 1f), new Vector3(9f, 0.5f, -1f) };
        for (int i = 0; i < places.Length; i++)
        {
            GameObject crate = Obj("Crate" + (i + 1), room.transform);
            crate.transform.localPosition = places[i];
            Rigidbody body = crate.AddComponent<Rigidbody>();
            body.mass = 4f;
            body.drag = 2f;
            Destructible(crate, 10, body).AddComponent<BoxCollider>().size = new Vector3(1.2f, 1f, 1.2f);
            for (int p = 0; p < 2; p++)
            {
                GameObject piece = Obj("Piece" + (p + 1), crate.transform);
                piece.transform.localPosition = new Vector3(0f, p * 0.5f - 0.25f, 0f);
                Destructible(piece, 20, null).AddComponent<BoxCollider>().size = new Vector3(1f, 0.5f, 1f);
            }
        }
        GameObject animal = Obj("Animal", room.transform, typeof(Animator));
        animal.tag = PrefabController.TAG_CHARACTER;
        animal.transform.localPosition = new Vector3(1.5f, 0.5f, 0f);
        BoxCollider animalCollider = animal.AddComponent<BoxCollider>();
        animalCollider.isTrigger = true;
        Character character = animal.AddComponent<Character>();
        Set(character, "_CharacterAnimator", animal.GetComponent<Animator>());
        Set(character, "_CharacterCollider", animalCollider);
        GameObject exitSpot = Obj("ExitSpot", room.transform);
        exitSpot.transform.localPosition = new Vector3(12f, 0.5f, 0f);
        Set(room.GetComponent<Room_Destructibles>(), "_ThemeNr", (Themes)theme);
        Set(room.GetComponent<Room_Destructibles>(), "_PercentageOfObjectsDestroyedNeedeToProceedToNextRoom", 0.3f);
        Set(room.GetComponent<Room_Destructibles>(), "_RoomExit", Exit(exitSpot));
        return room;
    }

    static GameObject Destructible(GameObject go, int points, Rigidbody body)
    {
        go.tag = PrefabController.TAG_DESTRUCTIBLES;
        go.layer = DESTRUCTIBLE_LAYER;
        DestructibleMain destructible = go.AddComponent<DestructibleMain>();
        Set(destructible, "_DestructibleRigidbody", body);
        Set(destructible, "_Points", points);
        Set(destructible, "_HitsToRemove", 1);
        Set(destructible, "_NonDefaultDestructibleBounceSounds", new AudioClip[0]);
        Set(destructible, "_NonDefaultDestructibleDestructionSounds", new AudioClip[0]);
        return go;
    }

    // The exit: three lamps that light with the goal, then the door opens and its forced-movement
    // trigger (off until open) takes the ball out and tells the exit ("Used").
    static Room_Exit Exit(GameObject exit)
    {
        Room_Exit script = exit.AddComponent<Room_Exit>();
        Clips.Exit(exit);
        SkinnedMeshRenderer mesh = Obj("Mesh", exit.transform).AddComponent<SkinnedMeshRenderer>();
        mesh.sharedMaterials = new[] { new Material((Shader)null), new Material((Shader)null), new Material((Shader)null) };
        Set(script, "_Mesh", mesh);
        Set(script, "_Animator", exit.GetComponent<Animator>());
        Set(script, "_MaterialNumbers", new[] { 0, 1, 2 });
        Set(script, "_LampAnimationGameObjects", Children("Lamp", 3, exit.transform));
        Set(script, "_LampLightsAnimator", new[] { Obj("LampLight1", exit.transform).AddComponent<Animator>(), Obj("LampLight2", exit.transform).AddComponent<Animator>(), Obj("LampLight3", exit.transform).AddComponent<Animator>() });
        Set(script, "_ColorToChangeLightsTo", new Color(1f, 0.92f, 0.016f));
        Set(script, "_ColorToChangeLightsToWhenOpen", new Color(0f, 1f, 0f));
        BoxCollider door = Obj("Door", exit.transform).AddComponent<BoxCollider>();
        door.enabled = false;
        Set(script, "_ColliderOut", door);
        SphereCollider drain = Obj("Drain", exit.transform).AddComponent<SphereCollider>();
        drain.isTrigger = true;
        drain.enabled = false;
        Set(script, "_ColliderDestructibleDrain", drain);
        GameObject force = Obj("ForceMovement", exit.transform);
        force.transform.localPosition = new Vector3(-1.5f, 1f, 0f);
        BoxCollider trigger = force.AddComponent<BoxCollider>();
        trigger.isTrigger = true;
        trigger.size = new Vector3(3f, 3f, 10f);
        BallForceMovement forceMovement = force.AddComponent<BallForceMovement>();
        GameObject destination = Obj("Out", exit.transform);
        destination.transform.localPosition = new Vector3(2f, 0f, 0f);
        Set(forceMovement, "_OnlyForMainBall", true);
        Set(forceMovement, "_Destination", destination.transform);
        Set(forceMovement, "_TargetToSendUsedMessageTo", exit);
        force.SetActive(false);
        Set(script, "_ForcedMovementTrigger", trigger);
        return script;
    }

    // ---- scriptable assets ----

    // Quests across the levels: score, shakes, rooms, specials, animals, in turn; goals a run can reach.
    static LevelQuestScriptable Quest(int levelNr)
    {
        switch (levelNr % 5)
        {
            case 0: return Asset<LevelQuestScriptable>("Quest" + levelNr, "_PlayerQuestType", LevelQuestType.getXScore, "_Goal", 1000 + 100 * levelNr, "_Description", "Score {0} points", "_RewardType", LevelQuestRewardType.diamond, "_DiamondReward", 10);
            case 1: return Asset<LevelQuestScriptable>("Quest" + levelNr, "_PlayerQuestType", LevelQuestType.useShakeXTimes, "_Goal", 2, "_Description", "Shake {0} times", "_RewardType", LevelQuestRewardType.diamond, "_DiamondReward", 5);
            case 2: return Asset<LevelQuestScriptable>("Quest" + levelNr, "_PlayerQuestType", LevelQuestType.goThroughXRooms, "_Goal", 2, "_Description", "Go through {0} rooms", "_RewardType", LevelQuestRewardType.diamond, "_DiamondReward", 15);
            case 4: return Asset<LevelQuestScriptable>("Quest" + levelNr, "_PlayerQuestType", LevelQuestType.hitXAnimals, "_Goal", 3, "_Description", "Hit {0} animals", "_RewardType", LevelQuestRewardType.diamond, "_DiamondReward", 10);
            default: return Asset<LevelQuestScriptable>("Quest" + levelNr, "_PlayerQuestType", LevelQuestType.useXExplosions, "_Goal", 1, "_Description", "Use {0} specials", "_RewardType", LevelQuestRewardType.diamond, "_DiamondReward", 10);
        }
    }

    static PlayerUpgradeScriptable Upgrade(string name, CurrentUpgradeType type, string description, float amountFloat, int amountInt)
    {
        List<UpgradeBasicInfo> levels = new List<UpgradeBasicInfo>();
        for (int i = 1; i <= 3; i++)
        {
            UpgradeBasicInfo info = new UpgradeBasicInfo();
            Set(info, "_UpgradeButtonDescription", "Level " + i);
            Set(info, "_DiamondCost", 10 * i);
            Set(info, "_UpgradeAmountFloat", amountFloat * i);
            Set(info, "_UpgradeAmountInt", amountInt * i);
            levels.Add(info);
        }
        return Asset<PlayerUpgradeScriptable>(name, "_UpgradeName", name, "_UpgradeDescription", description, "_CurrentUpgradeType", type, "_UpgradeLevels", levels);
    }

    static PlayerBallScriptable Ball(string name, BallSpecialType type, int cost, params PlayerUpgradeScriptable[] upgrades)
    {
        GameObject mesh = Prefab("BallMesh" + name, typeof(PlayerBallMesh));
        return Asset<PlayerBallScriptable>(name, "_BallName", name, "_BallDescription", name, "_BallMesh", mesh, "_BallSpecialType", type,
            "_BallSkinCost", cost, "_BallSpecialCharge", 4, "_VisualEffects", new[] { Effect(name + "Special"), Effect(name + "Special2") },
            "_BallUpgrades", upgrades, "_BallSpecialScriptable", Asset<PlayerUpgradeSpecialListScriptable>(name + "Special"));
    }

    // A theme's tower for the start screen: one lock button per level.
    static GameObject Tower(int theme)
    {
        GameObject tower = Prefab("Tower" + (theme + 1));
        for (int i = 0; i < 8; i++)
        {
            Obj("Room" + (i + 1), tower.transform).AddComponent<TowerRoomButton>();
        }
        return tower;
    }

    static T Asset<T>(string name, params object[] fields) where T : ScriptableObject
    {
        T asset = ScriptableObject.CreateInstance<T>();
        asset.name = name;
        for (int i = 0; i < fields.Length; i += 2)
        {
            Set(asset, (string)fields[i], fields[i + 1]);
        }
        Fill(asset, null);
        return asset;
    }

    // ---- building blocks ----

    static T Set<T>(T target, string field, object value)
    {
        return Host.Set(target, field, value);
    }

    // Components are added after parenting, so nothing wakes while a root is still being built.
    static GameObject Obj(string name, Transform parent, params Type[] components)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        foreach (Type type in components)
        {
            go.AddComponent(type);
        }
        return go;
    }

    static GameObject Root(string name, params Type[] components)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        _roots.Add(go);
        foreach (Type type in components)
        {
            go.AddComponent(type);
        }
        return go;
    }

    static GameObject Prefab(string name, params Type[] components)
    {
        return Obj(name, _prefabs, components);
    }

    // A visual effect that goes away by itself.
    static GameObject Effect(string name, params Type[] components)
    {
        GameObject effect = Prefab(name, components);
        if (components.Length == 0)
        {
            Set(effect.AddComponent<DestroyAfterTime>(), "_Time", 1f);
        }
        return effect;
    }

    // Loot that falls in the room: its script, a rigidbody and a trigger on the same object.
    static GameObject Loot<T>(string name) where T : Component
    {
        GameObject loot = Prefab(name, typeof(T), typeof(Rigidbody));
        loot.AddComponent<SphereCollider>().isTrigger = true;
        Set(loot.GetComponent<T>(), "_Rigidbody", loot.GetComponent<Rigidbody>());
        return loot;
    }

    // A screen whose canvas group sits on its own object (a fade out deactivates it).
    static T Screen<T>(string name, Transform parent) where T : Component
    {
        GameObject go = Obj(name, parent, typeof(CanvasGroup));
        T screen = go.AddComponent<T>();
        Set(screen, "_MainCanvasGroup", go.GetComponent<CanvasGroup>());
        return screen;
    }

    static Text Txt(string name, Transform parent, string text = "")
    {
        Text t = Obj(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static Button Btn(string name, Transform parent, UnityAction click)
    {
        Button button = Obj(name, parent).AddComponent<Button>();
        if (click != null)
        {
            button.onClick.AddListener(click);
        }
        return button;
    }

    static UIToggleSlide Toggle(string name, Transform parent, UnityAction click)
    {
        UIToggleSlide toggle = Btn(name, parent, click).gameObject.AddComponent<UIToggleSlide>();
        Set(toggle, "_MainAnimator", toggle.gameObject.AddComponent<Animator>());
        return toggle;
    }

    static GameObject[] Children(string name, int count, Transform parent)
    {
        GameObject[] children = new GameObject[count];
        for (int i = 0; i < count; i++)
        {
            children[i] = Obj(name + (i + 1), parent);
        }
        return children;
    }

    // Fills the serialized fields the scene left empty, then wakes the roots in the order built.
    static void Activate()
    {
        foreach (GameObject root in _roots)
        {
            Fill(root);
        }
        foreach (GameObject root in _roots)
        {
            root.SetActive(true);
        }
    }

    // ---- the generic filler: blank engine parts for every serialized field still empty ----

    static readonly Assembly Game = typeof(PlayerMain).Assembly;

    static void Fill(GameObject root)
    {
        foreach (MonoBehaviour script in root.GetComponentsInChildren<MonoBehaviour>(true))
        {
            if (script.GetType().Assembly == Game && !(script is DestructibleMain))
            {
                Fill(script, script.transform);
            }
        }
    }

    // Engine-typed fields only (game-class references are set above): a component or GameObject
    // becomes a child of the owner, an asset a blank one, an array of assets one blank element,
    // any other array an empty one, a curve three keys.
    static void Fill(object target, Transform owner)
    {
        for (Type type = target.GetType(); type != null && type.Assembly == Game; type = type.BaseType)
        {
            foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                object value = f.GetValue(target);
                if (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || (value is Object o ? o != null : value != null))
                {
                    continue;
                }
                object blank = Blank(f.FieldType, f.Name.TrimStart('_'), owner);
                if (blank != null)
                {
                    f.SetValue(target, blank);
                }
            }
        }
    }

    static object Blank(Type type, string name, Transform owner)
    {
        if (type == typeof(string))
        {
            return "";
        }
        if (type.IsArray)
        {
            Type element = type.GetElementType();
            Array array = Array.CreateInstance(element, IsAsset(element) ? 1 : 0);
            if (array.Length > 0)
            {
                array.SetValue(BlankAsset(element, name), 0);
            }
            return array;
        }
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
        {
            return Activator.CreateInstance(type);
        }
        if (type == typeof(AnimationCurve))
        {
            return new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.5f, 1.2f), new Keyframe(1f, 1f));
        }
        if (IsAsset(type))
        {
            return BlankAsset(type, name);
        }
        if (owner == null || !(type.Namespace ?? "").StartsWith("UnityEngine") || !typeof(Object).IsAssignableFrom(type) || type.IsAbstract)
        {
            return null;
        }
        if (type == typeof(GameObject))
        {
            return Obj(name, owner);
        }
        GameObject child = Obj(name, owner);
        return type == typeof(Transform) ? child.transform : child.AddComponent(type);
    }

    static bool IsAsset(Type type)
    {
        return type == typeof(AudioClip) || type == typeof(Sprite) || type == typeof(Material) || type == typeof(Texture2D)
            || type == typeof(AnimationClip) || type == typeof(RuntimeAnimatorController);
    }

    static Object BlankAsset(Type type, string name)
    {
        Object asset;
        if (type == typeof(AudioClip)) asset = AudioClip.Create(name, 1, 1, 44100, false);
        else if (type == typeof(Material)) asset = new Material((Shader)null);
        else if (type == typeof(Texture2D)) asset = new Texture2D(1, 1);
        else if (type == typeof(AnimationClip)) asset = new AnimationClip { length = 0.5f };
        else asset = (Object)Activator.CreateInstance(type, true);
        asset.name = name;
        return asset;
    }
}
