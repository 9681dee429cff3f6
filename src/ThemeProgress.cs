/*
 * Saved progress of one theme and of each of its levels: whether the theme and each level are
 * unlocked, and per level each quest's progress and whether it was claimed. Kept inside
 * ProgressStatePersistentData and saved with PlayerData, so the fields are public and every class
 * has a parameterless constructor for loading.
 */
using System;

[Serializable]
public class LevelProgress
{
    public bool _unlocked;
    public int[] _questStatus;
    public bool[] _questClaimed;

    /// <summary>
    /// Leaves the arrays null; loading fills them.
    /// </summary>
    public LevelProgress()
    {
    }

    public LevelProgress(LevelProgress source)
    {
        _unlocked = source._unlocked;
        _questStatus = (int[])source._questStatus.Clone();
        _questClaimed = (bool[])source._questClaimed.Clone();
    }

    /// <summary>
    /// One status and one claimed flag per quest of the level, all at zero.
    /// </summary>
    public LevelProgress(LevelScriptable level, bool unlocked)
    {
        _unlocked = unlocked;
        _questStatus = new int[level.Quests.Length];
        _questClaimed = new bool[level.Quests.Length];
    }
}

[Serializable]
public class ThemeProgress
{
    public bool _unlocked;
    public LevelProgress[] _levelProgress;

    /// <summary>
    /// Leaves _levelProgress null; loading fills it.
    /// </summary>
    public ThemeProgress()
    {
    }

    public ThemeProgress(ThemeProgress source)
    {
        _unlocked = source._unlocked;
        _levelProgress = new LevelProgress[source._levelProgress.Length];

        for (int i = 0; i < _levelProgress.Length; i++)
        {
            _levelProgress[i] = new LevelProgress(source._levelProgress[i]);
        }
    }

    /// <summary>
    /// One entry per level of the theme; the first level is unlocked together with the theme.
    /// </summary>
    public ThemeProgress(ThemeScriptable theme, bool unlocked)
    {
        _unlocked = unlocked;
        _levelProgress = new LevelProgress[theme.Levels.Length];

        for (int i = 0; i < _levelProgress.Length; i++)
        {
            _levelProgress[i] = new LevelProgress(theme.Levels[i], unlocked && i == 0);
        }
    }
}
