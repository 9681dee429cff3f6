/*
 * Level data asset whose quests, walls type and theme are set in the editor and serialized. The
 * four index fields are runtime-only and keep -1 until the setters assign them.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Level", menuName = "Destroball/Levels", order = 105)]
public class LevelScriptable : ScriptableObject {
    #region Fields
    [SerializeField] private LevelQuestScriptable[] _Quests;

    [SerializeField] private int _WallstypeForLevel;

    [SerializeField] private Themes _ThemeForLevel;

    /// <summary>
    /// Without SerializeField these private indexes are not saved with the asset; -1 marks "not yet
    /// assigned".
    /// </summary>
    private int _IDInPrefabController = -1;
    private int _IDInProgressStateController = -1;
    private int _levelInThemeNr = -1;
    private int _themeInProgressState = -1;
    #endregion

    #region Getter
    public LevelQuestScriptable[] Quests            { get { return _Quests; } }

    public int WallsTypeForLevel                    { get { return _WallstypeForLevel; } }
    public Themes ThemeForLevel                     { get { return _ThemeForLevel; } }

    /// <summary>
    /// Casts the enum to its underlying integer, e.g. the first declared theme with no explicit
    /// value gives 0.
    /// </summary>
    public int ThemeForLevelInt                     { get { return (int)_ThemeForLevel; } }

    public int LevelInThemeNr                       { get { return _levelInThemeNr; } }
    public int ThemeInProgressState                 { get { return _themeInProgressState; } }

    public int IDInProgressStateController         { get { return _IDInProgressStateController; } }
    #endregion

    #region Setter
    public void SetIDInPrefabController(int newID) { _IDInPrefabController = newID; }

    /// <summary>
    /// Assigns the ID, the level's position within its theme and the theme index in one call, so
    /// the three getters stay consistent.
    /// </summary>
    public void SetIDInProgressStateController(int newID, int levelInThemeNr, int themeInProgressState)
    {
        _IDInProgressStateController = newID;
        _levelInThemeNr = levelInThemeNr;
        _themeInProgressState = themeInProgressState;
    }
    #endregion
}
