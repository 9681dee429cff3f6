using UnityEngine;

[System.Serializable]
public class PlayerTutorialPersistentData
{
	// Levels and themes things are too intertwined already to
	//		easily be able to add/remove levels/worlds so this
	//		will be a data structure that will grow forever
	public bool _flippers;
	public bool _bounce;
	public bool _explosion;
	public bool _exit1;
	public bool _exit2;
	public bool _shake;
	public bool _resultsScreen;

	public bool _startScreen;
	public bool _letsSpendThoseDiamonds;
	
	public bool _upgradeScreen;
	public bool _scoreMultUpgrade;
	
	public bool _homeScreen;
	public bool _showTowers;

	public PlayerTutorialPersistentData()
	{
	}

	public PlayerTutorialPersistentData(PlayerTutorialPersistentData copyFrom)
	{
		_flippers = copyFrom._flippers;
		_bounce = copyFrom._bounce;
		_explosion = copyFrom._explosion;
		_exit1 = copyFrom._exit1;
		_exit2 = copyFrom._exit2;
		_shake = copyFrom._shake;
		_resultsScreen = copyFrom._resultsScreen;
		_startScreen = copyFrom._startScreen;
		_letsSpendThoseDiamonds = copyFrom._letsSpendThoseDiamonds;
		_upgradeScreen = copyFrom._upgradeScreen;
		_scoreMultUpgrade = copyFrom._scoreMultUpgrade;
		_homeScreen = copyFrom._homeScreen;
		_showTowers = copyFrom._showTowers;
	}
}
