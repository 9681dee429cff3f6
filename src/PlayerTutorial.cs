/*
 * The first-time hints. Each shows once: its flag in PlayerTutorialPersistentData is set and saved
 * the first time it is asked for, and the hint (one GameObject with a Text) shows for a while, at
 * the given Transform if there is one. The upgrade hints follow one another: spend the diamonds,
 * open the upgrade screen, the free score upgrade, back home, then the towers show the third
 * theme. UI hands in the loaded data and reads it back to save through PersistentData.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PlayerTutorial : MonoBehaviour
{
    public static PlayerTutorial instance = null;

    [SerializeField] private GameObject _Hint;
    [SerializeField] private Text _HintText;
    [SerializeField] private float _HintTime = 3f;
    [SerializeField] private UIUpgradeScreen _UIUpgradeScreen;

    private static PlayerTutorialPersistentData _persistentData = new PlayerTutorialPersistentData();

    private IEnumerator _hideHintCoroutine;

    /// <summary>
    /// Set copies the loaded data (none yet: all hints still to show).
    /// </summary>
    public static PlayerTutorialPersistentData PersistentData
    {
        get { return _persistentData; }
        set { _persistentData = value == null ? new PlayerTutorialPersistentData() : new PlayerTutorialPersistentData(value); }
    }

    public static bool ShowTowers { get { return _persistentData._showTowers; } }
    public static bool ResultsScreen { get { return _persistentData._resultsScreen; } }
    public static bool ScoreMultUpgrade { get { return _persistentData._scoreMultUpgrade; } }

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
            return;
        }

        _Hint.SetActive(false);
    }

    public static void BounceTutorial(Transform ball)
    {
        ShowOnce(ref _persistentData._bounce, "Bounce into things to break them!", ball);
    }

    public static void FlipperTutorial()
    {
        ShowOnce(ref _persistentData._flippers, "Tap to push the flippers!", null);
    }

    public static void Exit1Tutorial(Transform exit)
    {
        ShowOnce(ref _persistentData._exit1, "The exit is open!", exit);
    }

    public static void Exit2Tutorial(Transform exit)
    {
        ShowOnce(ref _persistentData._exit2, "On to the next room!", exit);
    }

    public static void ResultsTutorial()
    {
        ShowOnce(ref _persistentData._resultsScreen, "Score more to fill the chest!", null);
    }

    public static void LetsSpendThoseDiamondsTutorial()
    {
        ShowOnce(ref _persistentData._letsSpendThoseDiamonds, "Let's spend those diamonds!", null);
    }

    public static void UpgradeScreenTutorial()
    {
        if (_persistentData._letsSpendThoseDiamonds)
        {
            ShowOnce(ref _persistentData._upgradeScreen, "Open the upgrades!", null);
        }
    }

    public static void ScoreMultUpgradeTutorial()
    {
        if (_persistentData._upgradeScreen && !_persistentData._scoreMultUpgrade)
        {
            instance._UIUpgradeScreen.BuyFirstUpgradeFromTutorial();
            ShowOnce(ref _persistentData._scoreMultUpgrade, "Your first upgrade is on us!", null);
        }
    }

    public static void HomeTutorial()
    {
        if (_persistentData._scoreMultUpgrade)
        {
            ShowOnce(ref _persistentData._homeScreen, "Back home to play!", null);
        }
    }

    /// <summary>
    /// After the delay (the upgrade screen's outro) the towers show, turned to the third theme.
    /// </summary>
    public static void ShowTowersTutorial(float delay)
    {
        if (!_persistentData._showTowers)
        {
            _persistentData._showTowers = true;
            UI.instance.SaveData();

            instance.StartCoroutine(instance.ShowTowersCoroutine(delay));
        }
    }

    private IEnumerator ShowTowersCoroutine(float delay)
    {
        yield return new WaitForSeconds(delay);

        ProgressStateController.ThirdThemeTutorial();

        ShowHint("New worlds to break!", null);
    }

    private static void ShowOnce(ref bool done, string text, Transform target)
    {
        if (!done)
        {
            done = true;
            UI.instance.SaveData();

            instance.ShowHint(text, target);
        }
    }

    private void ShowHint(string text, Transform target)
    {
        _HintText.text = text;
        if (target != null)
        {
            _Hint.transform.position = target.position;
        }
        _Hint.SetActive(true);

        if (_hideHintCoroutine != null)
        {
            StopCoroutine(_hideHintCoroutine);
        }
        _hideHintCoroutine = HideHintCoroutine();
        StartCoroutine(_hideHintCoroutine);
    }

    private IEnumerator HideHintCoroutine()
    {
        yield return new WaitForSeconds(_HintTime);

        _Hint.SetActive(false);
    }
}
