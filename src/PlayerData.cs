using System;
using UnityEngine;
using UnityEngine.Assertions;
using LitJson;

[Serializable]
class PlayerData
{
    public int _coinCount;
    public int _starCount;

    public PlayerTutorialPersistentData _tutorialOn = null;
    public int _currentBall = 0;

    public int _wholeScore = 0;
    public int _highScore = 0;

    /// <summary>
    /// Every time player gets used his shakes for the gameboard, we store these additional shakes here untill they are needed on the next game
    /// </summary>
    public int _nextGameAdditionalShakes = 0;

    /// <summary>
    /// Store which ball is available in boolean format (if is not available = locked)
    /// </summary>
    public bool[] _ballAvailability = null;

    /// <summary>
    /// Store player progress data
    /// </summary>
    public ProgressStatePersistentData _progressState = null;

    /// <summary>
    /// Store player upgrade data
    /// Contains information about the upgrade spread over three upgrades: added shakes, new Ball, score mult
    /// </summary>
    public PlayerUpgradesControllerPersistentData _playerUpgrades = null;
}
