/*
 * One run of the game. ProgressStateController.ResetWorldToCurrent makes it from the
 * PrefabController.World prefab (kept across scene loads) after destroying the one before. Awake
 * builds the room of the current level; the World then keeps the run's score and combo, the
 * special's charge, the room's flippers and the counts the end-of-run analytics report. NextRoom
 * builds the next level's room in place of the old one and sends the ball there; EndGame stops the
 * run and opens the results screen.
 */
using System.Collections.Generic;
using UnityEngine;

public class World : MonoBehaviour
{
    public static World instance = null;

    public const float COMBO_TIME = 2f;
    public const int COMBO_HITS_PER_LEVEL = 5;
    public const int COMBO_LEVEL_MAX = 2;

    #region Serialized data

    /// <summary>
    /// The light the balls' shadows turn with (read while a room's objects wake, so it is the
    /// World's own, not the room's).
    /// </summary>
    [SerializeField] private Light _Light;

    /// <summary>
    /// Pieces broken off the destructibles are moved here (DestructibleMain compares parents with
    /// it); cleared with each new room.
    /// </summary>
    [SerializeField] private Transform _DestructiblesParent;

    /// <summary>
    /// Effects and the hit-score texts shown in the room are parented here.
    /// </summary>
    [SerializeField] private Transform _TemporaryObjectsParent;

    #endregion

    private Room _currentRoom;

    private List<RoomFlipper> _flippers = new List<RoomFlipper>();

    private int _trueScore;

    private int _combo;
    private float _comboTimer;

    private int _exploSecond;
    private int _exploChargeMax = 1;
    private bool _exploReadyGiven;

    private bool _gameEnded;

    private float _startTime;
    private int _roomsFinished;
    private int _explosionsUsed;
    private int _startShakeCount;
    private int _additionalShakes;

    #region Getters

    public Room CurrentRoom { get { return _currentRoom; } }

    public Light Light { get { return _Light; } }

    public Transform DestructiblesParent { get { return _DestructiblesParent; } }

    public Transform TemporaryObjectsParent { get { return _TemporaryObjectsParent; } }

    public int TrueScore { get { return _trueScore; } }

    /// <summary>
    /// 0 to COMBO_LEVEL_MAX: one level per COMBO_HITS_PER_LEVEL hits in a row.
    /// </summary>
    private int ComboLevel { get { return Mathf.Min(_combo / COMBO_HITS_PER_LEVEL, COMBO_LEVEL_MAX); } }

    #endregion

    void Awake()
    {
        if (instance == null)
        {
            instance = this;

            _currentRoom = BuildRoom(ProgressStateController.GetThisLevelTheme_PrefabID(), ProgressStateController.GetThisLevelPattern_PrefabID(), transform.position);

            PlayerMain.instance.CheckShake();
            _startShakeCount = PlayerMain.instance.ShakeCount;
            _startTime = Time.time;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    void Update()
    {
        if (_comboTimer > 0)
        {
            _comboTimer -= Time.deltaTime;

            if (_comboTimer <= 0)
            {
                _combo = 0;
            }
        }
    }

    /// <summary>
    /// A Room under the World at the given position, joined by Room.Setup to the pattern's walls and
    /// the theme's destructibles for that pattern; the shared wall materials take the theme's colors.
    /// </summary>
    private Room BuildRoom(int themeNr, int patternNr, Vector3 position)
    {
        GameObject wallsPrefab = PrefabController.Patterns[patternNr].WallPattern;
        GameObject destructiblesPrefab = PrefabController.GetThemes[themeNr].DestructiblePattern[patternNr];

        Room room = new GameObject("Room").AddComponent<Room>();
        room.transform.SetParent(transform, false);
        room.transform.position = position;

        GameObject walls = Instantiate(wallsPrefab, position, wallsPrefab.transform.rotation);
        GameObject destructibles = Instantiate(destructiblesPrefab, position, destructiblesPrefab.transform.rotation);

        room.Setup(walls, destructibles, themeNr, patternNr);

        for (int i = 0; i < PrefabController.WallsTypeMaterials.Length; i++)
        {
            PrefabController.WallsTypeMaterials[i].color = PrefabController.GetThemes[themeNr].ThemeWallColors[i];
        }

        return room;
    }

    #region Score

    /// <summary>
    /// Adds points for a hit at a position. A hit that counts for the combo raises it first; the
    /// points are multiplied by combo level + 1 and by 1 + the score upgrade unless baseScoreOnly.
    /// </summary>
    public void AddScore(int amount, bool countsForCombo, Vector3 position, bool showHitText, bool baseScoreOnly)
    {
        if (countsForCombo)
        {
            ComboUp();
        }

        int level = ComboLevel;
        int score = amount;

        if (!baseScoreOnly)
        {
            score = Mathf.RoundToInt(amount * (level + 1) * (1f + PlayerUpgradesController.Current_ScoreModifier().UpgradeAmountFloat));
        }

        _trueScore += score;

        if (showHitText)
        {
            RuntimeAnimatorController[] controllers = PrefabController.instance.AnimatorControllersArray;
            PoolingController.instance.ShowScoreHitText(score, controllers[Mathf.Min(level, controllers.Length - 1)], position, (FontType)level);
        }

        UI.instance.SetScore(_trueScore, score);

        // Last: a score quest met here ends the run.
        PlayerQuestsController.AddScore(score);
    }

    public void ComboUp()
    {
        _combo++;
        _comboTimer = COMBO_TIME;
    }

    #endregion

    #region Special charge

    /// <summary>
    /// The ball calls this each second it spends in the room. Until the run ends and while the
    /// special is not ready the charge grows; full, it restarts and the UI's special becomes ready
    /// (using it clears that, and the charge grows again).
    /// </summary>
    public void AddToExploSecond()
    {
        if (_gameEnded || UI.instance.ExploReady)
        {
            return;
        }

        CountUsedSpecial();

        _exploSecond++;

        if (_exploSecond >= _exploChargeMax)
        {
            _exploSecond = 0;
            _exploReadyGiven = true;
            UI.instance.ExploReady = true;
        }
    }

    /// <summary>
    /// The special this World made ready is no longer ready: it was used.
    /// </summary>
    private void CountUsedSpecial()
    {
        if (_exploReadyGiven && !UI.instance.ExploReady)
        {
            _exploReadyGiven = false;
            _explosionsUsed++;
        }
    }

    /// <summary>
    /// Seconds in the room the special needs (the ball's cost with the charge upgrade).
    /// </summary>
    public void ExploChargeMax(int seconds)
    {
        _exploChargeMax = seconds;
    }

    #endregion

    public void AdditionalShakeCountUp(int amount)
    {
        _additionalShakes += amount;
    }

    #region Flippers

    public void AddFlipper(RoomFlipper flipper)
    {
        _flippers.Add(flipper);
    }

    public void RemoveFlipper(RoomFlipper flipper)
    {
        _flippers.Remove(flipper);
    }

    /// <summary>
    /// The flipper button: pressed pushes every flipper of the room, released pulls them back.
    /// </summary>
    public void PushFlippers(bool pressed)
    {
        for (int i = 0; i < _flippers.Count; i++)
        {
            if (pressed)
            {
                _flippers[i].Push();
            }
            else
            {
                _flippers[i].Pull();
            }
        }
    }

    #endregion

    #region Rooms

    /// <summary>
    /// Leaves the room: its loot is collected, extra balls go, and the next level's room is built in
    /// the old one's place (PlayerMain.ONE_ROOM_HEIGHT above it). The ball then flies to the new
    /// entry, pausing half way for the summary unless forced.
    /// </summary>
    public void NextRoom(bool forced)
    {
        PlayerMain.instance.CollectAllLoot();
        PlayerMain.instance.NewRoom();

        _roomsFinished++;
        _combo = 0;
        _comboTimer = 0;

        int themeNr = ProgressStateController.GetNextLevelTheme_PrefabID();
        int patternNr = ProgressStateController.GetNextLevelPattern_PrefabID();
        ProgressStateController.NextLevel();

        Vector3 position = _currentRoom.transform.position + Vector3.up * PlayerMain.ONE_ROOM_HEIGHT;

        Destroy(_currentRoom.gameObject);

        for (int i = 0; i < _DestructiblesParent.childCount; i++)
        {
            Destroy(_DestructiblesParent.GetChild(i).gameObject);
        }

        _currentRoom = BuildRoom(themeNr, patternNr, position);

        Transform entry = _currentRoom.RoomEntryDestination;
        Vector3 halfPos = Vector3.Lerp(PlayerBall.instance.transform.position, entry.position, 0.5f);

        PlayerBall.instance.NextRoomForcedMovement(entry, forced, halfPos);
    }

    public void ForceCameraToRoom()
    {
        PlayerMain.instance.ForceCameraMovement(_currentRoom.transform.position);
    }

    #endregion

    /// <summary>
    /// Ends the run once: the balls stop, shakes go to zero (the one-time shakes left above the
    /// normal amount are kept for the next run), the pooled hit texts are hidden and taken back from
    /// the World, the run is reported (a level completed when the score quest was met, a failed room
    /// otherwise), the score is posted, the data saved, and the results screen starts.
    /// </summary>
    public void EndGame(bool viaScoreQuest)
    {
        if (_gameEnded)
        {
            return;
        }
        _gameEnded = true;

        CountUsedSpecial();

        PlayerMain.instance.EndGame();
        int shakesLeft = PlayerMain.instance.ShakeCount;
        PlayerMain.instance.ZeroShake();
        UI.instance.NextGameAdditionalShakes = Mathf.Max(0, shakesLeft - UI.instance.MaxShakeAmount);

        PoolingController.instance.HideCritters(PoolingTypes.InGame);
        PoolingController.instance.RescueCritters(PoolingTypes.InGame);

        int levelNr = PlayerQuestsController.CurrentLevelScriptable.IDInProgressStateController;
        string roomName = "Room_" + _currentRoom.RngThemeChosen + "_" + _currentRoom.PatternChosen;

        if (viaScoreQuest)
        {
            AnalyticsWrapper.Event_LevelCompleted(levelNr);
        }
        else
        {
            AnalyticsWrapper.Event_RoomFailed(roomName);
        }

        AnalyticsWrapper.Event_GameEnded(Time.time - _startTime, _roomsFinished, _explosionsUsed, _startShakeCount + _additionalShakes - shakesLeft,
            levelNr, roomName, UI.instance.CurrentRunDiamonds, PrefabController.Balls[UI.instance.CurrentBall].BallName, viaScoreQuest ? "yes" : "no");

        SocialManager.instance.PostScoreToLeaderBoard();

        UI.instance.SaveData();

        UI.instance.ResultsScreen.StartEndScreen(true, viaScoreQuest);
    }
}
