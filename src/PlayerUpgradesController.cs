/*
 * Holds the balls and global upgrades offered on the upgrade screen, as one scene-surviving object
 * whose static members other code calls, and the saved upgrade levels. A ball number of -1 means
 * the global upgrades, otherwise an index into Balls. Buying spends diamonds through UI and raises
 * the level by one; the Current_ members give the values of the current level of one upgrade type,
 * looked up first among the global upgrades and then among the current ball's upgrades, and all
 * zero when neither has that type.
 */
using UnityEngine;

public class PlayerUpgradesController : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake; the static members below dereference it.
    /// </summary>
    public static PlayerUpgradesController instance = null;

    /// <summary>
    /// Same balls in the same order as PrefabController's; each ball's IDInUpgradeController
    /// becomes its index here.
    /// </summary>
    [SerializeField] private PlayerBallScriptable[] _Balls;
    [SerializeField] private PlayerUpgradeScriptable[] _GlobalUpgrades;
    [SerializeField] private GameObject _GlobalMeshPrefab;
    [SerializeField] private Sprite _GlobalIcon;

    /// <summary>
    /// Set by UI from the loaded PlayerData (or a Reset one on a first start) and saved with it.
    /// </summary>
    private static PlayerUpgradesControllerPersistentData _persistentData;

    public static PlayerBallScriptable[] Balls { get { return instance._Balls; } }
    public static PlayerUpgradeScriptable[] GlobalUpgrades { get { return instance._GlobalUpgrades; } }
    public static GameObject GlobalMeshPrefab { get { return instance._GlobalMeshPrefab; } }
    public static Sprite GlobalIcon { get { return instance._GlobalIcon; } }

    public static PlayerUpgradesControllerPersistentData PersistentData
    {
        get { return _persistentData; }
        set { _persistentData = value; }
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);

            for (int i = 0; i < _Balls.Length; i++)
            {
                _Balls[i].SetIDInUpgradeController(i);
            }
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    private static PlayerUpgradeScriptable Upgrade(int ballNr, int upgradeNr)
    {
        if (ballNr == -1)
        {
            return instance._GlobalUpgrades[upgradeNr];
        }

        return instance._Balls[ballNr].BallUpgrades[upgradeNr];
    }

    public static int CurrentUpgradeLevel(int ballNr, int upgradeNr)
    {
        if (ballNr == -1)
        {
            return _persistentData._globalUpgradeLevels[upgradeNr];
        }

        return _persistentData._ballUpgradeLevels[ballNr]._upgradeLevels[upgradeNr];
    }

    /// <summary>
    /// The level buying would give, or null when the upgrade is maxed.
    /// </summary>
    public static UpgradeBasicInfo NextUpgradeBasedOnLevel(int ballNr, int upgradeNr)
    {
        return Upgrade(ballNr, upgradeNr).NextUpgradeBasedOnLevel(CurrentUpgradeLevel(ballNr, upgradeNr));
    }

    /// <summary>
    /// Bought levels over all levels: 2 of 4 gives 0.5.
    /// </summary>
    public static float CurrentUpgradeBasedOnLevelPercentage(int ballNr, int upgradeNr)
    {
        return 1f * CurrentUpgradeLevel(ballNr, upgradeNr) / Upgrade(ballNr, upgradeNr).UpgradeLevels.Count;
    }

    public static int UpgradeCost(int ballNr, int upgradeNr)
    {
        return NextUpgradeBasedOnLevel(ballNr, upgradeNr).DiamondCost;
    }

    /// <summary>
    /// False when maxed or when the diamonds are too few; otherwise spends the cost, raises the
    /// level by one and saves.
    /// </summary>
    public static bool BuyUpgrade(int ballNr, int upgradeNr)
    {
        UpgradeBasicInfo nextUpgrade = NextUpgradeBasedOnLevel(ballNr, upgradeNr);

        if (nextUpgrade == null || UI.instance.CoinCount < nextUpgrade.DiamondCost)
        {
            return false;
        }

        UI.instance.AddCoin(-nextUpgrade.DiamondCost);
        PlayerQuestsController.UseDiamonds(nextUpgrade.DiamondCost);

        if (ballNr == -1)
        {
            _persistentData._globalUpgradeLevels[upgradeNr]++;
        }
        else
        {
            _persistentData._ballUpgradeLevels[ballNr]._upgradeLevels[upgradeNr]++;
        }

        UI.instance.SaveData();

        return true;
    }

    /// <summary>
    /// The current level's values of the first upgrade of this type among the global upgrades,
    /// then among the upgrades of the ball in play (UI.instance.CurrentBall, a PrefabController
    /// index); all zero when there is none.
    /// </summary>
    private static UpgradeBasicInfo CurrentUpgrade(CurrentUpgradeType type)
    {
        for (int i = 0; i < instance._GlobalUpgrades.Length; i++)
        {
            if (instance._GlobalUpgrades[i].CurrentUpgradeType == type)
            {
                return instance._GlobalUpgrades[i].UpgradeBasedOnLevel(_persistentData._globalUpgradeLevels[i]);
            }
        }

        int ballNr = PrefabController.Balls[UI.instance.CurrentBall].IDInUpgradeController;
        PlayerUpgradeScriptable[] ballUpgrades = instance._Balls[ballNr].BallUpgrades;

        for (int i = 0; i < ballUpgrades.Length; i++)
        {
            if (ballUpgrades[i].CurrentUpgradeType == type)
            {
                return ballUpgrades[i].UpgradeBasedOnLevel(_persistentData._ballUpgradeLevels[ballNr]._upgradeLevels[i]);
            }
        }

        return new UpgradeBasicInfo();
    }

    public static UpgradeBasicInfo Current_ExplosionRangeModifier() { return CurrentUpgrade(CurrentUpgradeType.ExplosionRangeModifier); }
    public static UpgradeBasicInfo Current_SpecialLengthModifier() { return CurrentUpgrade(CurrentUpgradeType.SpecialLengthModifier); }
    public static UpgradeBasicInfo Current_Clone_AdditionalClones() { return CurrentUpgrade(CurrentUpgradeType.Clone_AdditionalClones); }
    public static UpgradeBasicInfo Current_Inferno_AdditionalFlames() { return CurrentUpgrade(CurrentUpgradeType.Inferno_AdditionalFlames); }
    public static UpgradeBasicInfo Current_Grow_AdditionalGrowth() { return CurrentUpgrade(CurrentUpgradeType.Grow_AdditionalGrowth); }

    public static UpgradeBasicInfo Current_BaseShakeAmount() { return CurrentUpgrade(CurrentUpgradeType.BaseShakeAmount); }
    public static UpgradeBasicInfo Current_OneTimeShakeAmountMax() { return CurrentUpgrade(CurrentUpgradeType.OneTimeShakeAmountMax); }

    public static UpgradeBasicInfo Current_FasterSpecialCharge() { return CurrentUpgrade(CurrentUpgradeType.FasterSpecialCharge); }
    public static UpgradeBasicInfo Current_DiamondFromDestructibleChanceModifier { get { return CurrentUpgrade(CurrentUpgradeType.DiamondFromDestructibleChanceModifier); } }
    public static UpgradeBasicInfo Current_ShakeFromDestructibleChanceModifier { get { return CurrentUpgrade(CurrentUpgradeType.ShakeFromDestructibleChanceModifier); } }
    public static UpgradeBasicInfo Current_ScoreModifier() { return CurrentUpgrade(CurrentUpgradeType.ScoreModifier); }

    public static UpgradeBasicInfo Current_Wave_AdditionalWaves() { return CurrentUpgrade(CurrentUpgradeType.Wave_AdditionalWaves); }
    public static UpgradeBasicInfo Current_Lightning_AdditionalLightnings() { return CurrentUpgrade(CurrentUpgradeType.Lightning_AdditionalLightnings); }
    public static UpgradeBasicInfo Current_Lightning_Size() { return CurrentUpgrade(CurrentUpgradeType.Lightning_Size); }
    public static UpgradeBasicInfo Current_Pulse_AdditionalPulses() { return CurrentUpgrade(CurrentUpgradeType.Pulse_AdditionalPulses); }
}
