/*
 * Saved upgrade levels: one per global upgrade and, per ball, one per upgrade of that ball, in
 * the order of PlayerUpgradesController's arrays. Saved with PlayerData, so the fields are public
 * and each class has a parameterless constructor for loading.
 */
using System;

[Serializable]
public class PlayerUpgradesControllerPersistentData
{
    public int[] _globalUpgradeLevels;
    public BallUpgradeLevels[] _ballUpgradeLevels;

    /// <summary>
    /// Leaves the arrays null; loading or Reset fills them.
    /// </summary>
    public PlayerUpgradesControllerPersistentData()
    {
    }

    /// <summary>
    /// Every upgrade at level 0, sized from PlayerUpgradesController, which must already exist.
    /// </summary>
    public void Reset()
    {
        _globalUpgradeLevels = new int[PlayerUpgradesController.GlobalUpgrades.Length];
        _ballUpgradeLevels = new BallUpgradeLevels[PlayerUpgradesController.Balls.Length];

        for (int i = 0; i < _ballUpgradeLevels.Length; i++)
        {
            _ballUpgradeLevels[i] = new BallUpgradeLevels(PlayerUpgradesController.Balls[i]);
        }
    }
}

[Serializable]
public class BallUpgradeLevels
{
    public int[] _upgradeLevels;

    public BallUpgradeLevels()
    {
    }

    public BallUpgradeLevels(PlayerBallScriptable ball)
    {
        _upgradeLevels = new int[ball.BallUpgrades.Length];
    }
}
