/*
 * Singleton navigation bar that switches between the home view and the upgrade screen, swapping
 * which button is interactable and locking input while a transition plays. Awake registers the
 * first instance and hides its object. TurnOn and TurnOff fade the bar and set the lock, and
 * TurnOn also queues the upgrade tutorial. The click handlers call into the upgrade and start
 * screens, then start a timed coroutine that holds _isSwitching for the upgrade screen's outro
 * length before calling SetupUICanvas. An ad reward plays a burst of diamond particles toward a
 * target while the coin counter updates.
 */
using UnityEngine;
using UnityEngine.UI;

public class UINavigation : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake. The static members read it without a null check, so they need Awake
    /// to have run first.
    /// </summary>
    public static UINavigation Instance;

    public enum Navigation_CurrentlyOpen
    {
        home,
        upgradeScreen,
        questScreen
    }

    [Header("Main canvas")]
    [SerializeField] private CanvasGroup _MainCanvasGroup = null;
    [SerializeField] private UIUpgradeScreen _UIUpgradeScreen = null;
    [SerializeField] private UIStartScreen _UIStartScreen = null;

    [Header("Buttons")]
    [SerializeField] private Button _HomeButton = null;
    [SerializeField] private Button _UpgradesButton = null;
    [SerializeField] private Button _QuestsButton = null;
    [SerializeField] private Button _WatchAdButton = null;
    [SerializeField] private Button _LeaderboardsButton = null;

    [Header("Watch Ad")]
    [SerializeField] private GameObject _DiamondParticlePrefab = null;
    [SerializeField] private Transform _DiamondStartLocationWatchAd = null;
    [SerializeField] private Transform _DiamondEndLocation = null;

    /// <summary>
    /// Click handlers act only on two moves: home to upgrade screen and upgrade screen to home.
    /// </summary>
    private Navigation_CurrentlyOpen _currentScreen = Navigation_CurrentlyOpen.home;

    /// <summary>
    /// Both click handlers ignore input while this is true, whether a transition is running or the
    /// bar is turned off.
    /// </summary>
    private bool _isSwitching = false;

    public CanvasGroup MainCanvasGroup
    {
        get { return _MainCanvasGroup; }
    }

    public static Navigation_CurrentlyOpen CurrentScreen
    {
        get { return Instance._currentScreen; }
    }

    /// <summary>
    /// Keeps the running transition coroutine so that a new transition can stop it before starting
    /// its own.
    /// </summary>
    private System.Collections.IEnumerator _isSwitchingCoroutine = null;

    /// <summary>
    /// The first instance keeps itself and deactivates its object, so the bar starts hidden. Any
    /// later copy destroys its own object.
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            gameObject.SetActive(false);
        }
        else
        if (Instance != this)
        {
            Destroy(gameObject);
            return;
        }
    }

    /// <summary>
    /// Leaves the upgrade screen only when both this bar and the upgrade screen are idle. It then
    /// marks home, swaps the button states and locks input for the upgrade screen's outro length
    /// before passing false to SetupUICanvas.
    /// </summary>
    public void Evt_HomeClicked()
    {
        if (_isSwitching == false)
        {
            if (_currentScreen == Navigation_CurrentlyOpen.home)
            {
                //Do nothing
            }
            else
            if (_currentScreen == Navigation_CurrentlyOpen.upgradeScreen)
            {
                if (_UIUpgradeScreen.IsSwitching == false)
                {
                    _UIUpgradeScreen.ExitButton();
                    _currentScreen = Navigation_CurrentlyOpen.home;

                    //Manage button interaction
                    _HomeButton.interactable = false;
                    _UpgradesButton.interactable = true;

                    // The towers tutorial starts only when the score multiplier flag is set and
                    // the towers flag is not. It uses the same outro length, so it lines up with
                    // the screen leaving.
                    if(PlayerTutorial.ScoreMultUpgrade && !PlayerTutorial.ShowTowers)
                    {
                        //player bought the scoremult for the first time, activate 3D
                        PlayerTutorial.ShowTowersTutorial(_UIUpgradeScreen.OutroLength);
                    }

                    IsSwitchingTrue(_UIUpgradeScreen.OutroLength, false);
                }
            }
            else
            if (_currentScreen == Navigation_CurrentlyOpen.questScreen)
            {
            }
        }
    }

    /// <summary>
    /// From home, opens the upgrade screen, swaps the button states, calls SetupUICanvas(true) at
    /// once and cancels any room choice on the start screen. The lock lasts the outro length, and
    /// SetupUICanvas(true) is applied again when it ends.
    /// </summary>
    public void Evt_UpgradesClicked()
    {
        if (_isSwitching == false)
        {
            if (_currentScreen == Navigation_CurrentlyOpen.home)
            {
                //Switch to upgrade screen
                _UIUpgradeScreen.EnterButton();
                _currentScreen = Navigation_CurrentlyOpen.upgradeScreen;

                //Manage button interaction
                _UpgradesButton.interactable = false;
                _HomeButton.interactable = true;

                UI.instance.SetupUICanvas(true);

                _UIStartScreen.Evt_CancelRoom();

                IsSwitchingTrue(_UIUpgradeScreen.OutroLength, true);
            }
            else
            if (_currentScreen == Navigation_CurrentlyOpen.upgradeScreen)
            {

            }
            else
            if (_currentScreen == Navigation_CurrentlyOpen.questScreen)
            {
            }
        }
    }

    public void Evt_QuestsClicked()
    {
        Debug.Log("No quest screen exists yet");
    }

    /// <summary>
    /// Clears the lock first so clicks work once the bar shows. The tutorial runs 0.25 s later,
    /// just after the 0.2 s fade. Invoke finds the method by its name string, so renaming
    /// UpgradeScreenTutorial breaks the call without a compile error.
    /// </summary>
    public static void TurnOn()
    {
        Instance._isSwitching = false;
        UI.FadeIn_Transparency_CanvasGroup(Instance._MainCanvasGroup, 0.2f);
        Instance.Invoke("UpgradeScreenTutorial",0.25f);
    }

    /// <summary>
    /// Target of the delayed Invoke in TurnOn.
    /// </summary>
    public void UpgradeScreenTutorial()
    {
        PlayerTutorial.UpgradeScreenTutorial();
    }

    /// <summary>
    /// Sets the lock so no click acts while the bar is hidden. A transition coroutine still running
    /// will clear it when its time is up.
    /// </summary>
    public static void TurnOff()
    {
        Instance._isSwitching = true;
        UI.FadeOut_Transparency_CanvasGroup(Instance._MainCanvasGroup, 0.2f);

    }

    /// <summary>
    /// The ad is over and the player need to be rewarded with diamonds
    /// </summary>
    /// <param name="amount"></param>
    public static void AddDiamondsForAd(int amount)
    {
        Instance.InstanceAddDiamondsForAd(amount);
    }

    /// <summary>
    /// Travel time is 0.5 s, so the coin counter animation runs 0.9 s (0.5 × 1.8).
    /// </summary>
    private void InstanceAddDiamondsForAd(int amount)
    {

        StartCoroutine(RewardGoldCoroutine(_DiamondParticlePrefab, amount, _DiamondStartLocationWatchAd, _DiamondEndLocation, transform, 0.5f));
    }

    /// <summary>
    /// Starts the coin reward once. Then, on every frame for the travel time, it spawns 1 to 4
    /// diamonds at start (the int upper bound of Random.Range is excluded). Each diamond is
    /// parented without keeping its world position and set to fly to target over the full original
    /// duration. At 60 fps, 0.5 s is about 30 frames, which makes roughly 30 to 120 diamonds.
    /// </summary>
    System.Collections.IEnumerator RewardGoldCoroutine(GameObject travelingDiamond, int amount, Transform start, Transform  target, Transform parent, float timeToTravel = 0.5f)
    {

        // Keeps each diamond's flight time fixed while timeToTravel counts down.
        float originalDuration   = timeToTravel;
        UI.instance.RewardCoin(amount, timeToTravel * 1.8f, true);

        while (timeToTravel > 0)
        {
            for(int a = 0, count = Random.Range(1, 5); a < count; a++)
            {
                GameObject tmp = Instantiate(travelingDiamond, start.position, Quaternion.identity);
                tmp.transform.SetParent(parent, false);
                MoveTowards mover = tmp.GetComponent<MoveTowards>();

                mover.Setup(start, target, originalDuration, -3, -1);
            }

            // Subtracts each frame's delta time after waiting, so the loop ends after about the
            // travel time in seconds.
            yield return new WaitForEndOfFrame();
            timeToTravel -= Time.deltaTime;
        }
    }

    //Is switching
    System.Collections.IEnumerator IsSwitchingTrueCoroutine(float time, bool thirdDimensionObjectsStatus)
    {
        // Holds the lock for the given time, then applies the 3D objects state and releases the
        // lock.
        _isSwitching = true;
        yield return new WaitForSeconds(time);
        UI.instance.SetupUICanvas(thirdDimensionObjectsStatus);
        _isSwitching = false;
    }

    /// <summary>
    /// Stopping the previous coroutine keeps an older one from releasing the lock or applying its
    /// canvas state in the middle of a newer transition.
    /// </summary>
    private void IsSwitchingTrue(float time, bool thirdDimensionObjectsStatus)
    {
        if (_isSwitchingCoroutine != null)
        {
            StopCoroutine(_isSwitchingCoroutine);
        }

        _isSwitchingCoroutine = IsSwitchingTrueCoroutine(time, thirdDimensionObjectsStatus);

        StartCoroutine(_isSwitchingCoroutine);
    }
}
