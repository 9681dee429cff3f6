/*
 * Editor-made asset describing one upgrade, global or of one ball: its icon, name and description,
 * the upgrade type whose values it changes, and its buyable levels in order. Level 0 means nothing
 * bought; level n gives the values of entry n - 1, so an upgrade with 3 entries is maxed at 3.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerUpgradeScriptable : ScriptableObject
{
    [SerializeField] private Sprite _UpgradeIcon;
    [SerializeField] private string _UpgradeName;

    /// <summary>
    /// Format text: {0} is the level, {1} and {2} the float and int amounts at that level.
    /// </summary>
    [SerializeField] private string _UpgradeDescription;
    [SerializeField] private CurrentUpgradeType _CurrentUpgradeType;
    [SerializeField] private List<UpgradeBasicInfo> _UpgradeLevels;

    public Sprite UpgradeIcon { get { return _UpgradeIcon; } }
    public string UpgradeName { get { return _UpgradeName; } }
    public CurrentUpgradeType CurrentUpgradeType { get { return _CurrentUpgradeType; } }
    public List<UpgradeBasicInfo> UpgradeLevels { get { return _UpgradeLevels; } }

    public string UpgradeDescription(int level)
    {
        UpgradeBasicInfo current = UpgradeBasedOnLevel(level);

        return string.Format(_UpgradeDescription, level, current.UpgradeAmountFloat, current.UpgradeAmountInt);
    }

    /// <summary>
    /// The values the upgrade gives at this level; all zero at level 0.
    /// </summary>
    public UpgradeBasicInfo UpgradeBasedOnLevel(int level)
    {
        if (level == 0)
        {
            return new UpgradeBasicInfo();
        }

        return _UpgradeLevels[level - 1];
    }

    /// <summary>
    /// The level that buying would give, or null when maxed.
    /// </summary>
    public UpgradeBasicInfo NextUpgradeBasedOnLevel(int level)
    {
        if (level >= _UpgradeLevels.Count)
        {
            return null;
        }

        return _UpgradeLevels[level];
    }
}
