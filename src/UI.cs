/*
 * The game's central UI object. It loads and saves PlayerData (LitJson, a file in the persistent
 * data folder) and hands its parts to ProgressStateController, PlayerUpgradesController,
 * PlayerTutorial and UISettings (sound and music in PlayerPrefs); it keeps the diamonds, the chosen
 * ball and the balls owned; it shows the in-game screen (score, goal, shakes, special, the stalled
 * ball's countdown, the summary between rooms) and takes its buttons; it starts and replays runs,
 * shows the quest popups, plays sounds, shows rewarded ads, and fades canvas groups for the other
 * screens. A fade out ends with the faded object inactive and a fade in activates it, so screens
 * tell whether they are open by their activeSelf.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class UI : MonoBehaviour
{
    public static UI instance = null;

    private const string SAVE_FILE_NAME = "playerData.json";

    /// <summary>
    /// Shakes and one-time shakes with no upgrade bought (the upgrades' level 0 gives 0).
    /// </summary>
    private const int BASE_SHAKE_AMOUNT = 4;
    private const int BASE_ONE_TIME_SHAKES_MAX_AMOUNT = 2;

    private const int AD_REWARD_DIAMONDS = 10;

    [SerializeField] private Canvas _MainCanvas;

    [Header("Screens")]
    [SerializeField] private UIStartScreen _StartScreen;
    [SerializeField] private UIUpgradeScreen _UpgradeScreen;
    [SerializeField] private UIResultsScreen _ResultsScreen;
    [SerializeField] private CanvasGroup _GameScreen;
    [SerializeField] private CanvasGroup _SummaryScreen;
    [SerializeField] private UIPlayerQuestPopup _QuestPopup;
    [SerializeField] private GameObject _AdLoadingPanel;

    [Header("Game screen")]
    [SerializeField] private Text _ScoreText;
    [SerializeField] private Text _GoalText;
    [SerializeField] private Text _QuestText;
    [SerializeField] private Text _DiamondCountText;
    [SerializeField] private Text _EndGameTimerText;
    [SerializeField] private Text _SummaryText;
    [SerializeField] private GameObject _GuardBonus;
    [SerializeField] private Button _SpecialButton;
    [SerializeField] private Button _ShakeButton;
    [SerializeField] private Animator _ShakeButtonAnimator;
    [SerializeField] private Image _ShakeFill;
    [SerializeField] private Image _ShakeExtraFill;

    private PlayerData _playerData;

    private int _currentRunDiamonds;
    private bool _exploReady;
    private bool _isBetweenRooms;

    private int _roomScore;
    private float _roomStartTime;

    private IEnumerator _diamondCountCoroutine;
    private Dictionary<Object, IEnumerator> _fades = new Dictionary<Object, IEnumerator>();

    #region Getters

    public int CoinCount { get { return _playerData._coinCount; } }

    public int CurrentBall { get { return _playerData._currentBall; } }

    /// <summary>
    /// Indexed by the ball's place in PrefabController.Balls; true when owned.
    /// </summary>
    public bool[] BallAvailability { get { return _playerData._ballAvailability; } }

    public int CurrentRunDiamonds { get { return _currentRunDiamonds; } }

    public int NextGameAdditionalShakes
    {
        get { return _playerData._nextGameAdditionalShakes; }
        set { _playerData._nextGameAdditionalShakes = value; }
    }

    public int MaxShakeAmount { get { return BASE_SHAKE_AMOUNT + PlayerUpgradesController.Current_BaseShakeAmount().UpgradeAmountInt; } }

    public int OneTimeShakesMaxAmount { get { return BASE_ONE_TIME_SHAKES_MAX_AMOUNT + PlayerUpgradesController.Current_OneTimeShakeAmountMax().UpgradeAmountInt; } }

    public UIResultsScreen ResultsScreen { get { return _ResultsScreen; } }

    /// <summary>
    /// World sets it when the special is charged; using the special clears it, which restarts the
    /// charge.
    /// </summary>
    public bool ExploReady
    {
        get { return _exploReady; }
        set
        {
            _exploReady = value;
            _SpecialButton.interactable = value;
        }
    }

    /// <summary>
    /// True from the exit's shot until the ball reaches the next room; the special and shake
    /// buttons do nothing meanwhile.
    /// </summary>
    public bool IsBetweenRooms
    {
        get { return _isBetweenRooms; }
        set { _isBetweenRooms = value; }
    }

    private string SaveFilePath { get { return Path.Combine(Application.persistentDataPath, SAVE_FILE_NAME); } }

    #endregion

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Needs every singleton's Awake done, and runs before the Starts that read the loaded data
    /// (PlayerMain, PlayerBall, StartScreen).
    /// </summary>
    private void Start()
    {
        LoadData();

        UINavigation.TurnOn();
        _UpgradeScreen.ReadyCollection();
        _ResultsScreen.StartPositions();
        _ResultsScreen.gameObject.SetActive(false);
        _GameScreen.gameObject.SetActive(false);
        _SummaryScreen.gameObject.SetActive(false);

        AnalyticsWrapper.StartFirebase();
        AdManager.instance.ActivateIncrementalAdType();
        AdManager.GrantRewardEvent += GrantAdReward;

        PlayerMain.instance.TriggerIntro();

        _StartScreen.gameObject.SetActive(true);
    }

    private void OnDestroy()
    {
        AdManager.GrantRewardEvent -= GrantAdReward;
    }

    #region Save and load

    /// <summary>
    /// A first start (no file) resets the progress to theme 1 level 1 and the upgrades to level 0,
    /// with only the first ball owned.
    /// </summary>
    private void LoadData()
    {
        if (File.Exists(SaveFilePath))
        {
            _playerData = JsonMapper.ToObject<PlayerData>(File.ReadAllText(SaveFilePath));
        }
        else
        {
            _playerData = new PlayerData();
        }

        if (_playerData._progressState == null)
        {
            ProgressStateController.ResetData();
        }
        else
        {
            ProgressStateController.LoadData(_playerData._progressState);
        }

        if (_playerData._playerUpgrades == null)
        {
            _playerData._playerUpgrades = new PlayerUpgradesControllerPersistentData();
            _playerData._playerUpgrades.Reset();
        }
        PlayerUpgradesController.PersistentData = _playerData._playerUpgrades;

        PlayerTutorial.PersistentData = _playerData._tutorialOn;

        if (_playerData._ballAvailability == null)
        {
            _playerData._ballAvailability = new bool[PrefabController.Balls.Length];
            _playerData._ballAvailability[0] = true;
        }
        else if (_playerData._ballAvailability.Length < PrefabController.Balls.Length)
        {
            System.Array.Resize(ref _playerData._ballAvailability, PrefabController.Balls.Length);
        }

        UISettings.LoadData(PlayerPrefs.GetInt(UISettings.PlayerPrefSoundOn, 1), PlayerPrefs.GetInt(UISettings.PlayerPrefMusicOn, 1));

        _DiamondCountText.text = _playerData._coinCount.ToString();
    }

    public void SaveData()
    {
        _playerData._progressState = ProgressStateController.PersistentData;
        _playerData._playerUpgrades = PlayerUpgradesController.PersistentData;
        _playerData._tutorialOn = PlayerTutorial.PersistentData;

        File.WriteAllText(SaveFilePath, JsonMapper.ToJson(_playerData));

        PlayerPrefs.SetInt(UISettings.PlayerPrefSoundOn, UISettings.SoundOn ? 1 : 0);
        PlayerPrefs.SetInt(UISettings.PlayerPrefMusicOn, UISettings.MusicOn ? 1 : 0);
        PlayerPrefs.Save();
    }

    #endregion

    #region Diamonds and balls

    /// <summary>
    /// Adds (or, negative, takes) diamonds; the caller saves.
    /// </summary>
    public void AddCoin(int amount)
    {
        _playerData._coinCount += amount;

        if (_diamondCountCoroutine != null)
        {
            StopCoroutine(_diamondCountCoroutine);
        }
        _DiamondCountText.text = _playerData._coinCount.ToString();
    }

    /// <summary>
    /// A reward: the diamonds are added and saved at once; with countUp the counter counts up to
    /// the new total over the duration (while the ad's diamonds fly to it), otherwise it jumps.
    /// </summary>
    public void RewardCoin(int amount, float duration, bool countUp)
    {
        int from = _playerData._coinCount;

        AddCoin(amount);
        SaveData();

        if (countUp)
        {
            _diamondCountCoroutine = CountDiamondsCoroutine(from, _playerData._coinCount, duration);
            StartCoroutine(_diamondCountCoroutine);
        }
    }

    private IEnumerator CountDiamondsCoroutine(int from, int to, float duration)
    {
        for (float time = 0f; time < duration; time += Time.deltaTime)
        {
            _DiamondCountText.text = ((int)Mathf.Lerp(from, to, time / duration)).ToString();
            yield return null;
        }
        _DiamondCountText.text = to.ToString();
    }

    /// <summary>
    /// Diamonds picked up in this run (they reach the counter through AddCoin when they arrive).
    /// </summary>
    public void AddCurrentRunDiamonds(int amount)
    {
        _currentRunDiamonds += amount;
    }

    /// <summary>
    /// Buys the ball (its PrefabController index) for its diamond cost; false when too few.
    /// </summary>
    public static bool BuySkin(int ballNr)
    {
        int cost = PrefabController.Balls[ballNr].BallSkinDiamondCost;

        if (instance._playerData._coinCount < cost)
        {
            return false;
        }

        instance.AddCoin(-cost);
        PlayerQuestsController.UseDiamonds(cost);
        instance._playerData._ballAvailability[ballNr] = true;
        instance.SaveData();

        return true;
    }

    /// <summary>
    /// The ball (PrefabController index) played from now on; the start-screen arrows show it
    /// (PlayerMain's press) and the next ResetBall plays it.
    /// </summary>
    public void SetBall(int ballNr)
    {
        _playerData._currentBall = ballNr;
        SaveData();
    }

    public void Evt_StartScreen_LeftArrow()
    {
        int ballNr = CurrentBall - 1;
        while (ballNr >= 0 && !BallAvailability[ballNr])
        {
            ballNr--;
        }

        if (ballNr >= 0)
        {
            SetBall(ballNr);
        }
        PlayerMain.instance.PressLeftArrow(ballNr >= 0);
    }

    public void Evt_StartScreen_RightArrow()
    {
        int ballNr = CurrentBall + 1;
        while (ballNr < BallAvailability.Length && !BallAvailability[ballNr])
        {
            ballNr++;
        }

        if (ballNr < BallAvailability.Length)
        {
            SetBall(ballNr);
        }
        PlayerMain.instance.PressRightArrow(ballNr < BallAvailability.Length);
    }

    #endregion

    #region Shakes and special

    /// <summary>
    /// Fill of the shake bar: the share of the normal shakes left and of the one-time extras.
    /// </summary>
    public void SetShakeAmount(float amount, float oneTimeAmount)
    {
        _ShakeFill.fillAmount = amount;
        _ShakeExtraFill.fillAmount = oneTimeAmount;
    }

    public void TurnOnShake()
    {
        _ShakeButton.interactable = true;
    }

    public void TurnOffShake()
    {
        _ShakeButton.interactable = false;
    }

    public void ShakeShakeButton()
    {
        _ShakeButtonAnimator.SetTrigger("Shake");
    }

    public void Evt_GameScreen_Shake()
    {
        if (!_isBetweenRooms)
        {
            PlayerMain.instance.Shake();
        }
    }

    public void Evt_GameScreen_Special()
    {
        if (_exploReady && !_isBetweenRooms && PlayerBall.instance.Special())
        {
            PlayerQuestsController.UseExplosion();
            ExploReady = false;
        }
    }

    public void Evt_GameScreen_Flipper_PointerDown()
    {
        World.instance.PushFlippers(true);
    }

    public void Evt_GameScreen_Flipper_PointerUp()
    {
        World.instance.PushFlippers(false);
    }

    #endregion

    #region Game screen

    /// <summary>
    /// Shows the score; the added points count toward this room's score for the summary.
    /// </summary>
    public void SetScore(int score, int addedScore)
    {
        _ScoreText.text = score.ToString();
        _roomScore += addedScore;
    }

    /// <summary>
    /// Destructibles broken of those the exit needs; the exit lights up that share of its lamps.
    /// </summary>
    public void SetGoalCount(int destroyed, int toDestroy)
    {
        _GoalText.text = destroyed + " / " + toDestroy;
        World.instance.CurrentRoom.RoomExit.SetPercentageComplete(Mathf.Clamp01(1f * destroyed / toDestroy));
    }

    /// <summary>
    /// The countdown of a ball that has stopped, shown in its last seconds.
    /// </summary>
    public void EndGameTimer(bool show)
    {
        _EndGameTimerText.gameObject.SetActive(show);

        if (show)
        {
            _EndGameTimerText.text = Mathf.FloorToInt(PlayerBall.instance.TimeLeft).ToString();
        }
    }

    public void NewRoomScoreAndTimeReset()
    {
        _roomScore = 0;
        _roomStartTime = Time.time;
        _GuardBonus.SetActive(false);
    }

    public void ShowGuardBonus()
    {
        _GuardBonus.SetActive(true);
    }

    /// <summary>
    /// The ball has stopped half way to the next room: the summary of the room left shows until
    /// its continue button.
    /// </summary>
    public void LastRoomSummaryStart()
    {
        _SummaryText.text = _roomScore + "\n" + Mathf.FloorToInt(Time.time - _roomStartTime) + " s";
        FadeIn_Transparency_CanvasGroup(_SummaryScreen, 0.2f);
        SetupUICanvas(true);
    }

    public void Evt_Summary_Continue()
    {
        FadeOut_Transparency_CanvasGroup(_SummaryScreen, 0.2f);
        PlayerBall.instance.ChosenReward();
        World.instance.ForceCameraToRoom();
    }

    /// <summary>
    /// The first quest's status, up to its goal, of the level the quests are at.
    /// </summary>
    public static void SetQuestProgressInGame()
    {
        instance._QuestText.text = Mathf.Min(PlayerQuestsController.CurrentQuestStatus(0), PlayerQuestsController.CurrentQuestGoal(0)) + " / " + PlayerQuestsController.CurrentQuestGoal(0);
    }

    public void StartQuestPopup(LevelQuestScriptable scriptable, int status)
    {
        _QuestPopup.Setup(scriptable, status);
    }

    public void HideQuestPopup()
    {
        _QuestPopup.gameObject.SetActive(false);
    }

    #endregion

    #region Screens

    /// <summary>
    /// With the 3D objects on (upgrade screen, summary) the canvas is drawn by the camera, so the
    /// meshes in it show; otherwise it lies over everything.
    /// </summary>
    public void SetupUICanvas(bool thirdDimensionObjectsStatus)
    {
        _MainCanvas.renderMode = thirdDimensionObjectsStatus ? RenderMode.ScreenSpaceCamera : RenderMode.ScreenSpaceOverlay;
    }

    public void SetupUICanvasToCorrectCamera()
    {
        _MainCanvas.worldCamera = Camera.main;
    }

    /// <summary>
    /// The menus go (navigation faded out after the delay, start screen off) and the game screen
    /// fades in.
    /// </summary>
    public void HideEverything(float fadeTime, float delay, float gameScreenFadeTime)
    {
        FadeOut_Transparency_CanvasGroup(UINavigation.Instance.MainCanvasGroup, fadeTime, delay);
        _StartScreen.gameObject.SetActive(false);
        FadeIn_Transparency_CanvasGroup(_GameScreen, gameScreenFadeTime, delay);
    }

    /// <summary>
    /// The confirmed level starts: the ball is readied and its shot into the door plays (whose clip
    /// leads on to the room); the menus close.
    /// </summary>
    public void Evt_GameScreen_StartButton_PointerDown(bool tutorial)
    {
        UINavigation.TurnOff();

        ResetRun();

        PlayerMain.instance.ReadyBallForShoot();
        PlayerMain.instance.ShootButton_StartAnimation();
    }

    /// <summary>
    /// Behind the results screen: a fresh World of the current level, then the screen goes on.
    /// </summary>
    public void SetupNewRun(bool tutorial)
    {
        ProgressStateController.ResetWorldToCurrent();

        ResetRun();

        if (PlayerMain.instance.ShakeCount > 0)
        {
            TurnOnShake();
        }
        else
        {
            TurnOffShake();
        }

        _ResultsScreen.LoadingDone();
    }

    private void ResetRun()
    {
        _currentRunDiamonds = 0;
        ExploReady = false;
        _isBetweenRooms = false;
        NewRoomScoreAndTimeReset();
        SetQuestProgressInGame();
    }

    /// <summary>
    /// The results screen goes and the ball is shot into the fresh World's room.
    /// </summary>
    public void Evt_ResultsScreen_PlayAgain()
    {
        FadeOut_Transparency_CanvasGroup(_ResultsScreen.MainCanvasGroup, 0.2f);
        UINavigation.TurnOff();

        PlayerQuestsController.StartRun();
        PlayerMain.instance.ShootAfterDelay(0.5f);
    }

    #endregion

    #region Sound and ads

    public void PlaySound(AudioClip clip)
    {
        AudioManager.instance.PlaySound(clip);
    }

    public bool CheckNetworkConnection()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    public void Evt_WatchAd()
    {
        AnalyticsWrapper.Event_AdClicked(AdRewardType.GETREWARD);

        if (CheckNetworkConnection())
        {
            AdManager.instance.ShowVideoAdvert(AdRewardType.GETREWARD);
        }
    }

    public void ToggleAdLoadingPanel()
    {
        _AdLoadingPanel.SetActive(!_AdLoadingPanel.activeSelf);
    }

    private void GrantAdReward()
    {
        _AdLoadingPanel.SetActive(false);
        UINavigation.AddDiamondsForAd(AD_REWARD_DIAMONDS);
    }

    public void AdWatchedFailed()
    {
        _AdLoadingPanel.SetActive(false);
        AnalyticsWrapper.Event_AdQuit(AdRewardType.GETREWARD);
    }

    #endregion

    #region Fades

    /// <summary>
    /// After the delay the group (activated, from alpha 0 if it was inactive) fades to alpha 1
    /// over the time and becomes interactable.
    /// </summary>
    public static void FadeIn_Transparency_CanvasGroup(CanvasGroup canvasGroup, float time, float delay = 0f)
    {
        instance.StartFade(canvasGroup, instance.FadeCanvasGroupCoroutine(canvasGroup, 1f, time, delay));
    }

    /// <summary>
    /// After the delay the group stops being interactable, fades to alpha 0 over the time and is
    /// deactivated.
    /// </summary>
    public static void FadeOut_Transparency_CanvasGroup(CanvasGroup canvasGroup, float time, float delay = 0f)
    {
        instance.StartFade(canvasGroup, instance.FadeCanvasGroupCoroutine(canvasGroup, 0f, time, delay));
    }

    public static void FadeToAlpha(Image image, float time, float alpha)
    {
        instance.StartFade(image, instance.FadeImageCoroutine(image, alpha, time));
    }

    public static void UnloadUnusedAssets(float delay)
    {
        instance.StartCoroutine(instance.UnloadUnusedAssetsCoroutine(delay));
    }

    /// <summary>
    /// A new fade of an object replaces the one still running on it.
    /// </summary>
    private void StartFade(Object target, IEnumerator fade)
    {
        IEnumerator running;
        if (_fades.TryGetValue(target, out running))
        {
            StopCoroutine(running);
        }
        _fades[target] = fade;
        StartCoroutine(fade);
    }

    private IEnumerator FadeCanvasGroupCoroutine(CanvasGroup canvasGroup, float alpha, float time, float delay)
    {
        if (delay > 0f)
        {
            yield return new WaitForSeconds(delay);
        }

        if (alpha > 0f && !canvasGroup.gameObject.activeSelf)
        {
            canvasGroup.alpha = 0f;
            canvasGroup.gameObject.SetActive(true);
        }
        canvasGroup.interactable = alpha > 0f;

        float startAlpha = canvasGroup.alpha;
        for (float t = 0f; t < time; t += Time.deltaTime)
        {
            canvasGroup.alpha = Mathf.Lerp(startAlpha, alpha, t / time);
            yield return null;
        }
        canvasGroup.alpha = alpha;

        if (alpha <= 0f)
        {
            canvasGroup.gameObject.SetActive(false);
        }
        _fades.Remove(canvasGroup);
    }

    private IEnumerator FadeImageCoroutine(Image image, float alpha, float time)
    {
        Color color = image.color;
        float startAlpha = color.a;

        for (float t = 0f; t < time; t += Time.deltaTime)
        {
            color.a = Mathf.Lerp(startAlpha, alpha, t / time);
            image.color = color;
            yield return null;
        }
        color.a = alpha;
        image.color = color;

        _fades.Remove(image);
    }

    private IEnumerator UnloadUnusedAssetsCoroutine(float delay)
    {
        yield return new WaitForSeconds(delay);

        Resources.UnloadUnusedAssets();
    }

    #endregion
}
