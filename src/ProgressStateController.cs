/*
 * Holds the player's saved progress and the theme and level currently shown, as one
 * scene-surviving object whose static members other code calls. Awake numbers every theme and
 * level and puts all levels into one flat list, so that a single saved index, the highest level,
 * picks out a level across all themes. ResetData or LoadData must run before the progress queries,
 * because they create the persistent data and set the current theme and level from it.
 * AdvanceMainQuest moves that index forward and informs the quest controller and the start screen,
 * while the theme and level stepping methods read the per-theme unlocked flags.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Serializable progress record: one ThemeProgress per theme in ThemesInProgressOrder order, plus
/// _highestLevel, an index into LevelsInOrder.
/// </summary>
[System.Serializable]
public class ProgressStatePersistentData
{
    public ThemeProgress[] _themeProgresses;
    public int _highestLevel;

    /// <summary>
    /// Leaves _themeProgresses null; Reset or the copy constructor fills it.
    /// </summary>
    public ProgressStatePersistentData()
    {
    } 

    /// <summary>
    /// The array is sized to the configured themes, not the saved ones, so older data gains locked
    /// entries. For example, 3 saved and 5 configured gives copies for 0 to 2 and new locked themes
    /// 3 and 4. Saved entries past the configured count are dropped. ThemesInProgressOrder reads
    /// Instance, so the controller must already exist.
    /// </summary>
    public ProgressStatePersistentData(ProgressStatePersistentData source)
    {
        this._highestLevel = source._highestLevel;

        _themeProgresses = new ThemeProgress[ProgressStateController.ThemesInProgressOrder.Length];

        for(int i = 0; i < _themeProgresses.Length; i++)
        {
            if(i < source._themeProgresses.Length)
            {
                _themeProgresses[i] = new ThemeProgress(source._themeProgresses[i]);
            }
            else
            {
                _themeProgresses[i] = new ThemeProgress(ProgressStateController.ThemesInProgressOrder[i], false);
            }
        }
    }

    /// <summary>
    /// Rebuilds only the theme entries; _highestLevel is not touched here.
    /// </summary>
    public void Reset()
    {
        this._themeProgresses = new ThemeProgress[ProgressStateController.ThemesInProgressOrder.Length];

        for (int i = 0; i < this._themeProgresses.Length; i++)
        {
            _themeProgresses[i] = new ThemeProgress();
        }

        // Theme 0 is the starting theme and the only one unlocked after a reset.
        _themeProgresses[0] = new ThemeProgress(ProgressStateController.ThemesInProgressOrder[0], true);

        for (int i = 1; i < this._themeProgresses.Length; i++)
        {
            _themeProgresses[i] = new ThemeProgress(ProgressStateController.ThemesInProgressOrder[i], false);
        }     
    }
}

public class ProgressStateController : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake; the static accessors below dereference it and so need that Awake to
    /// have run.
    /// </summary>
    public static ProgressStateController Instance = null;

    /// <summary>
    /// Themes in the order the player progresses; an index here is the theme number used by
    /// _currentTheme and by the saved ThemeProgress array.
    /// </summary>
    [SerializeField] private ThemeScriptable[] _ThemesInProgressOrder;

    private ProgressStatePersistentData _persistentData;

    /// <summary>
    /// Every level of every theme in progress order, built in SetIDsForThemes; a level's index here
    /// is its global ID, which _highestLevel points into.
    /// </summary>
    private static List<LevelScriptable> _LevelsInOrder;

    /// <summary>
    /// Theme and in-theme level being shown; they change while the player browses and are separate
    /// from the highest level reached.
    /// </summary>
    private static int _currentTheme = 0;
    private static int _currentLevelInTheme = 0;

    private static bool _persistentDataLoaded = false;


    public static ProgressStatePersistentData PersistentData { get { return Instance._persistentData; } }

    public static ThemeScriptable[] ThemesInProgressOrder { get { return Instance._ThemesInProgressOrder; } }
    public static List<LevelScriptable> LevelsInOrder { get { return _LevelsInOrder; } }

    /// <summary>
    /// Themes of 10 and 8 levels with _highestLevel 12 give the third level of the second theme.
    /// </summary>
    public static LevelScriptable HighestLevel { get { return _LevelsInOrder[Instance._persistentData._highestLevel]; } }

    public static ThemeScriptable CurrentTheme { get { return Instance._ThemesInProgressOrder[_currentTheme]; } }

    public static int CurrentThemeNr { get { return _currentTheme; } }

    public static bool PersistentDataLoaded { get { return _persistentDataLoaded; } }

    void Awake()
    {
        // Only the first instance numbers the themes; later copies destroy themselves.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);

            SetIDsForThemes();
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
            return;
        }


       
    }

    /// <summary>
    /// Returns the largest Quests length over all levels of all themes, or 0 when there are none.
    /// </summary>
    public int CheckForMaxNumberOfQuestsInLevel()
    {
        int maxQuests = 0;

        for (int i = 0; i < _ThemesInProgressOrder.Length; i++)
        {
            for (int j = 0; j < _ThemesInProgressOrder[i].Levels.Length; j++)
            {
                if(_ThemesInProgressOrder[i].Levels[j].Quests.Length > maxQuests)
                {
                    maxQuests = _ThemesInProgressOrder[i].Levels[j].Quests.Length;
                }
            }
        }

        return maxQuests;
    }

    /// <summary>
    /// Gives each theme its index and each level a running global ID, its index within the theme
    /// and its theme index, adding it to the list so list index equals global ID. For example, with
    /// themes of 3 and 2 levels, the second theme's levels get IDs 3 and 4 and in-theme numbers 0
    /// and 1.
    /// </summary>
    private void SetIDsForThemes()
    {
        _LevelsInOrder = new List<LevelScriptable>();

        int levelID = 0;

        for(int i = 0; i < _ThemesInProgressOrder.Length; i++)
        {
            _ThemesInProgressOrder[i].SetIDInProgressStateController(i);

            for(int j = 0; j < _ThemesInProgressOrder[i].Levels.Length; j++)
            {
                _ThemesInProgressOrder[i].Levels[j].SetIDInProgressStateController(levelID, j, i);
                _LevelsInOrder.Add(_ThemesInProgressOrder[i].Levels[j]);
                levelID++;
            }
        }
    }

    /// <summary>
    /// Starts a fresh game: makes the data if none exists, resets the themes and the highest level,
    /// puts quests on the first level of the first theme and marks the data loaded.
    /// </summary>
    public static void ResetData()
    {
        if (Instance._persistentData == null)
        {
            Instance._persistentData = new ProgressStatePersistentData();
        }

        Instance._persistentData.Reset();
        Instance._persistentData._highestLevel = 0;

        PlayerQuestsController.SetLevel(0, 0, ProgressStateController.ThemesInProgressOrder[0].Levels[0], true);

        _currentTheme = 0;
        _currentLevelInTheme = 0;

        _persistentDataLoaded = true;
    }

    /// <summary>
    /// Copies the saved data through the copy constructor, then sets the quest level and the
    /// current theme and level from the highest level, so play opens at the furthest level reached.
    /// </summary>
    public static void LoadData(ProgressStatePersistentData savedData)
    {
        Instance._persistentData = new ProgressStatePersistentData(savedData);

        PlayerQuestsController.SetLevel(HighestLevel.ThemeInProgressState, HighestLevel.LevelInThemeNr, HighestLevel, true);

        _currentTheme = HighestLevel.ThemeInProgressState;
        _currentLevelInTheme = HighestLevel.LevelInThemeNr;

        _persistentDataLoaded = true;
    }

    /// <summary>
    /// Global IDs run across themes, so stepping past a theme's last level lands on the next
    /// theme's first level. Unlike load and reset, the quest controller gets false as its last
    /// argument here.
    /// </summary>
    public static void AdvanceMainQuest()
    {
        Instance._persistentData._highestLevel++;

        PlayerQuestsController.SetLevel(HighestLevel.ThemeInProgressState, HighestLevel.LevelInThemeNr, HighestLevel, false);

        _currentTheme = HighestLevel.ThemeInProgressState;
        _currentLevelInTheme = HighestLevel.LevelInThemeNr;

        UIStartScreen.AdvanceMainQuest();
    }

    public static int GetThisLevelTheme_PrefabID()
    {
        return Instance._ThemesInProgressOrder[_currentTheme].Levels[_currentLevelInTheme].ThemeForLevelInt;
    }

    public static int GetThisLevelPattern_PrefabID()
    {
        return Instance._ThemesInProgressOrder[_currentTheme].Levels[_currentLevelInTheme].WallsTypeForLevel;
    }

    /// <summary>
    /// Predicts the level NextLevel will move to without changing state: the next level in this
    /// theme, or level 0 when the next one is past the end or still locked. For example, at level 4
    /// of a 5-level theme it returns level 0's value. This rule matches NextLevel and
    /// GetNextLevelPattern_PrefabID, so the three must change together.
    /// </summary>
    public static int GetNextLevelTheme_PrefabID()
    {
        int nextLevelInTheme = _currentLevelInTheme + 1;

        if (nextLevelInTheme >= Instance._ThemesInProgressOrder[_currentTheme].Levels.Length)
        {
            nextLevelInTheme = 0;
        }
        else if(!Instance._persistentData._themeProgresses[_currentTheme]._levelProgress[nextLevelInTheme]._unlocked)
        {
            nextLevelInTheme = 0;
        }

        return Instance._ThemesInProgressOrder[_currentTheme].Levels[nextLevelInTheme].ThemeForLevelInt;
    }

    /// <summary>
    /// Same choice of level as GetNextLevelTheme_PrefabID, returning the walls type instead.
    /// </summary>
    public static int GetNextLevelPattern_PrefabID()
    {
        int nextLevelInTheme = _currentLevelInTheme + 1;

        if (nextLevelInTheme >= Instance._ThemesInProgressOrder[_currentTheme].Levels.Length)
        {
            nextLevelInTheme = 0;
        }
        else if (!Instance._persistentData._themeProgresses[_currentTheme]._levelProgress[nextLevelInTheme]._unlocked)
        {
            nextLevelInTheme = 0;
        }

        return Instance._ThemesInProgressOrder[_currentTheme].Levels[nextLevelInTheme].WallsTypeForLevel;
    }

    /// <summary>
    /// Wraps within the current theme and never changes _currentTheme; a locked next level sends
    /// the player back to level 0, not onward.
    /// </summary>
    public static void NextLevel()
    {
        _currentLevelInTheme++;

        if (_currentLevelInTheme >= Instance._ThemesInProgressOrder[_currentTheme].Levels.Length)
        {
            _currentLevelInTheme = 0;
        }
        else if(!Instance._persistentData._themeProgresses[_currentTheme]._levelProgress[_currentLevelInTheme]._unlocked)
        {
            _currentLevelInTheme = 0;
        }
    }

    /// <summary>
    /// Destroys the old World and clears its static reference before spawning a new one kept across
    /// scene loads, so only one World exists.
    /// </summary>
    public static void ResetWorldToCurrent()
    {
        if (World.instance != null)
        {
            Destroy(World.instance.gameObject);
            World.instance = null;
        }

        DontDestroyOnLoad(Instantiate(PrefabController.World)); 
    }

    /// <summary>
    /// Sets the in-theme level directly, with no range or unlock check.
    /// </summary>
    public static void ConfirmStartingRoom(int levelInTheme)
    {
        _currentLevelInTheme = levelInTheme;
    }

    /// <summary>
    /// True unless the current theme is the last one in the saved array.
    /// </summary>
    public static bool NextThemeExists()
    {
        if(_currentTheme >= (Instance._persistentData._themeProgresses.Length - 1))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// False when there is no next theme or when it is still locked.
    /// </summary>
    public static bool NextThemeUnlocked()
    {
        if (_currentTheme >= (Instance._persistentData._themeProgresses.Length - 1))
        {
            return false;
        }

        return Instance._persistentData._themeProgresses[_currentTheme + 1]._unlocked;
    }

    public static bool PreviousThemeExists()
    {
        if (_currentTheme <= 0)
        {
            return false;
        }

        return true;
    }

    public static bool PreviousThemeUnlocked()
    {
        if (_currentTheme <= 0)
        {
            return false;
        }

        return Instance._persistentData._themeProgresses[_currentTheme - 1]._unlocked;
    }

    /// <summary>
    /// Stepping stops at both ends and ignores unlock state; the Unlocked queries answer that.
    /// </summary>
    public static void CurrentThemeDown()
    {
        if(_currentTheme > 0)
        {
            _currentTheme--;
        }
    }

    public static void CurrentThemeUp()
    {
        if (_currentTheme < (Instance._ThemesInProgressOrder.Length - 1))
        {
            _currentTheme++;
        }
    }

    /// <summary>
    /// Jumps straight to theme index 2 regardless of unlock state, respawns the start screen's
    /// current tower for it and ends the switching UI. Needs at least three themes.
    /// </summary>
    public static void ThirdThemeTutorial()
    {
        _currentTheme = 2;

        StartScreen.Instance.RespawnTower(CurrentThemeNr, StartScreen.TowerSlot.current);
        UIStartScreen.FinishSwitching();
    }
}
