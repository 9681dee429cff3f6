/*
 * Drives the level-select screen for the current theme: a set of room buttons, the theme arrows,
 * and the quest or locked panel that opens when a room is picked. A single static instance builds
 * the buttons once and offers static hooks for theme switching and main-quest progress.
 * _isSwitching and _currentlyChosenRoom together block further clicks while a room panel is open
 * or a theme rotation runs. ProgressStateController supplies the unlock state read when the screen
 * is enabled or a switch finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Tilemaps;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class UIStartScreen : MonoBehaviour
{
    private static UIStartScreen Instance = null;

    [SerializeField]
    private GameObject _LevelButtonPrefab;
    [SerializeField]
    private UILevelQuestScreen _UILevelQuestScreen;
    [SerializeField]
    private UILevelLocked _UILockedRoom;
    [SerializeField]
    private CanvasGroup _LevelsParent;
    [SerializeField]
    private Transform[] _LevelSlots;

    [SerializeField]
    private CanvasGroup _ThemeArrowsParent;
    [SerializeField]
    private Button _LeftThemeButton;
    [SerializeField]
    private Button _RightThemeButton;

    private StartScreenLevelButton[] _buttons;

    /// <summary>
    /// -1 means no room is picked; set by RoomClicked and cleared by a successful cancel or by
    /// OnEnable.
    /// </summary>
    private int _currentlyChosenRoom = -1;
    /// <summary>
    /// Highest unlocked room in the current theme. It is -1 when no room is unlocked or the next
    /// theme is already open, and it is the target of the unlock animation.
    /// </summary>
    private int _lastUnlockedRoom = -1;

    [SerializeField]
    private Color _InactiveBackgroundColor;

    [SerializeField]
    private GameObject _TutorialHandStartGameButton;
    private IEnumerator _tutorialHandStartGameCoroutine;

    /// <summary>
    /// Blocks room clicks and theme arrows while a panel is open or a theme rotation is in
    /// progress.
    /// </summary>
    private bool _isSwitching;

    /// <summary>
    /// Static, so the request survives until a refresh where PlayerTutorial.ShowTowers lets the
    /// animation play.
    /// </summary>
    private static bool _playUnlockAnimationNextTime;
    [SerializeField]
    private AnimationClip _UnlockLevelAnimationClip;

    /// <summary>
    /// Needs Awake to have set Instance first.
    /// </summary>
    public static Color InactiveBackgroundColor { get { return Instance._InactiveBackgroundColor; } }

    /// <summary>
    /// Only the first instance builds buttons. Slot 0 uses the referenced prefab object itself, and
    /// every other slot gets an instantiated copy placed at the slot's origin. The object then
    /// deactivates itself until shown.
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;

            _buttons = new StartScreenLevelButton[_LevelSlots.Length];
            _buttons[0] = _LevelButtonPrefab.GetComponent<StartScreenLevelButton>();
            _buttons[0].Setup(0, true, 1);

            for (int i = 1; i < _LevelSlots.Length; i++)
            {
                GameObject newButton = Instantiate(_LevelButtonPrefab, _LevelSlots[i]);
                newButton.transform.localPosition = Vector3.zero;
                _buttons[i] = newButton.GetComponent<StartScreenLevelButton>();
                _buttons[i].Setup(i, false, i + 1);
            }

            gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Clears any previous choice. Buttons and arrows are refreshed only when they exist and saved
    /// progress is loaded, since both refreshes read ProgressStateController.
    /// </summary>
    public void OnEnable()
    {
        _UILevelQuestScreen.gameObject.SetActive(false);
        _UILockedRoom.gameObject.SetActive(false);
        _currentlyChosenRoom = -1;

        if (_buttons != null && ProgressStateController.PersistentDataLoaded)
        {
            CheckThemeForUnlockedRooms();
            CheckThemesForUnlockedPreviousAndNext();
        }

        _isSwitching = false;

        UI.FadeIn_Transparency_CanvasGroup(_LevelsParent, 0f, 0f);
        UI.FadeIn_Transparency_CanvasGroup(_ThemeArrowsParent, 0f, 0f);

        _TutorialHandStartGameButton.SetActive(false);
    }

    /// <summary>
    /// Accepted only while idle with no room chosen. An unlocked room opens the quest panel, fades
    /// out the level buttons and arrows, moves the platform and restarts the 3.5 s tutorial-hand
    /// timer; a locked room opens the locked panel.
    /// </summary>
    public void RoomClicked(int nr, bool unlocked)
    {
        if (!_isSwitching && _currentlyChosenRoom == -1)
        {
            _currentlyChosenRoom = nr;
            _isSwitching = true;

            if (unlocked)
            {
                _UILevelQuestScreen.Open();

                UI.FadeOut_Transparency_CanvasGroup(_LevelsParent, 0.1f, 0.0f);
                UI.FadeOut_Transparency_CanvasGroup(_ThemeArrowsParent, 0.1f, 0.0f);

                PlayerMain.instance.MovePlatformToCamera();

                if(_tutorialHandStartGameCoroutine != null)
                {
                    StopCoroutine(_tutorialHandStartGameCoroutine);
                }
                _tutorialHandStartGameCoroutine = TutorialHand_Coroutine(3.5f);
                StartCoroutine(_tutorialHandStartGameCoroutine);
                _TutorialHandStartGameButton.SetActive(false);
            }
            else
            {
                _UILockedRoom.Open();
            }

        }
    }

    /// <summary>
    /// Short-circuit order means Close is attempted only with a chosen room and the quest panel
    /// showing, and the game starts only if Close succeeds.
    /// </summary>
    public void Evt_ConfirmRoom()
    {
        if (_currentlyChosenRoom != -1 && _UILevelQuestScreen.gameObject.activeSelf && _UILevelQuestScreen.Close())
        {
            UI.instance.Evt_GameScreen_StartButton_PointerDown(false);
            ProgressStateController.ConfirmStartingRoom(_currentlyChosenRoom);
            ProgressStateController.ResetWorldToCurrent();

            if(_tutorialHandStartGameCoroutine != null)
            {
                StopCoroutine(_tutorialHandStartGameCoroutine);
            }
            _TutorialHandStartGameButton.SetActive(false);
        }
    }

    /// <summary>
    /// State resets only when the active panel's Close returns true, so a refused close keeps the
    /// room chosen and clicks blocked.
    /// </summary>
    public void Evt_CancelRoom()
    {
        if (_currentlyChosenRoom != -1)
        {
            if (_UILevelQuestScreen.gameObject.activeSelf)
            {
                if (_UILevelQuestScreen.Close())
                {
                    _currentlyChosenRoom = -1;
                    _isSwitching = false;

                    UI.FadeIn_Transparency_CanvasGroup(_LevelsParent, 0.1f, 0.0f);
                    UI.FadeIn_Transparency_CanvasGroup(_ThemeArrowsParent, 0.1f, 0.0f);

                    PlayerMain.instance.MovePlatformBelowCamera(false);

                    if(_tutorialHandStartGameCoroutine != null)
                    {
                        StopCoroutine(_tutorialHandStartGameCoroutine);
                    }
                    _TutorialHandStartGameButton.SetActive(false);
                }
            }
            else
            {
                if (_UILockedRoom.Close())
                {
                    _currentlyChosenRoom = -1;
                    _isSwitching = false;
                }
            }
        }
    }

    /// <summary>
    /// Example: rooms 0 to 2 unlocked and room 3 locked give _lastUnlockedRoom 2 and pulse room 2,
    /// the last playable room before the first locked one.
    /// </summary>
    private void CheckThemeForUnlockedRooms()
    {
        _lastUnlockedRoom = -1;
        int roomToPlayNext = -1;
        for(int i = 0; i < _buttons.Length; i++)
        {
            _buttons[i].UpdateButtonNrAndColor(ProgressStateController.CurrentTheme.Levels[i].IDInProgressStateController + 1, ProgressStateController.CurrentTheme.RoomButtonsColor);

            if (ProgressStateController.PersistentData._themeProgresses[ProgressStateController.CurrentThemeNr]._levelProgress[i]._unlocked)
            {
                _buttons[i].Evt_UnlockInstant();
                _lastUnlockedRoom = i;
                // Once the following theme is open, nothing here counts as newly unlocked, so
                // there is no unlock-animation target.
                if (ProgressStateController.NextThemeUnlocked())
                {
                    _lastUnlockedRoom = -1;
                }
            } else
            {
                _buttons[i].Lock();
                if(roomToPlayNext == -1)
                {
                    // If room 0 is locked this is -1 and nothing pulses.
                    roomToPlayNext = i - 1;
                }
            }
            _buttons[i].PulseOff();
        }

        //Prepare and play unlock animation on the game
        if(_playUnlockAnimationNextTime && _lastUnlockedRoom != -1)
        {
            // The newest room is shown locked and the previous one unchecked so that the delayed
            // calls can animate them. Without ShowTowers the flag stays set and the animation
            // waits for a later refresh.
            _buttons[_lastUnlockedRoom].Lock();
            if (_lastUnlockedRoom != 0)
            {
                _buttons[_lastUnlockedRoom - 1].RemoveCheck();
            }
            if (PlayerTutorial.ShowTowers)
            {
                _playUnlockAnimationNextTime = false;
                _buttons[_lastUnlockedRoom].UnlockLater(0.5f);
                if (_lastUnlockedRoom != 0)
                {
                    _buttons[_lastUnlockedRoom - 1].CheckLater(0.5f + _UnlockLevelAnimationClip.length / 2f);
                }
            } 
        }

        // With every room unlocked there is no locked room to derive a target from, so room 7
        // pulses while the next theme is still closed; this indexes level 7 and button 7.
        if(!ProgressStateController.NextThemeUnlocked() && 
            ProgressStateController.PersistentData._themeProgresses[ProgressStateController.CurrentThemeNr]._levelProgress[7]._unlocked)
        {
            roomToPlayNext = 7;
        }
        if(roomToPlayNext > -1)
        {
            _buttons[roomToPlayNext].PulseOn();
        }
    }

    /// <summary>
    /// Requires an existing instance; the flag makes the next CheckThemeForUnlockedRooms replay the
    /// unlock.
    /// </summary>
    public static void AdvanceMainQuest()
    {
        Instance._lastUnlockedRoom = -1;
        _playUnlockAnimationNextTime = true;
    }

    /// <summary>
    /// Each arrow's interactability follows whether an adjacent theme exists, and the setter runs
    /// only when the value changes.
    /// </summary>
    private void CheckThemesForUnlockedPreviousAndNext()
    {
        if (ProgressStateController.PreviousThemeExists())
        {
            if (!_LeftThemeButton.interactable)
            {
                _LeftThemeButton.interactable = true;
            }
        }
        else
        {
            if (_LeftThemeButton.interactable)
            {
                _LeftThemeButton.interactable = false;
            }
        }

        if (ProgressStateController.NextThemeExists())
        {
            if (!_RightThemeButton.interactable)
            {
                _RightThemeButton.interactable = true;
            }
        }
        else
        {
            if (_RightThemeButton.interactable)
            {
                _RightThemeButton.interactable = false;
            }
        }
    }

    private IEnumerator TutorialHand_Coroutine(float delay)
    {
        yield return new WaitForSeconds(delay);

        _TutorialHandStartGameButton.SetActive(true);
    }

    #region themes
    /// <summary>
    /// The theme-index bounds check plus _isSwitching prevent overlapping rotations; _isSwitching
    /// stays set until FinishSwitching clears it.
    /// </summary>
    public void Evt_ThemeLeftArrow()
    {
        if (!_isSwitching && ProgressStateController.CurrentThemeNr > 0)
        {
            _isSwitching = true;
            StartScreen.RotateThemeLeft();
        }
    }

    public void Evt_ThemeRightArrow()
    {
        if (!_isSwitching && ProgressStateController.CurrentThemeNr < ProgressStateController.ThemesInProgressOrder.Length - 1)
        {
            _isSwitching = true;
            StartScreen.RotateThemeRight();
        }
    }

    /// <summary>
    /// Steps the current theme down before refreshing, because the refresh reads the current theme.
    /// </summary>
    public static void SwitchedLeft()
    {
        ProgressStateController.CurrentThemeDown();
        FinishSwitching();
    }

    public static void SwitchedRight()
    {
        ProgressStateController.CurrentThemeUp();
        FinishSwitching();
    }

    public static void FinishSwitching()
    {
        Instance.CheckThemeForUnlockedRooms();
        Instance.CheckThemesForUnlockedPreviousAndNext();
        Instance._isSwitching = false;
    }

    /// <summary>
    /// Restarts the 3.5 s hand timer from zero and hides the hand meanwhile.
    /// </summary>
    public static void ResetTutorialHandOnUIStartScreen()
    {
        if (Instance._tutorialHandStartGameCoroutine != null)
        {
            Instance.StopCoroutine(Instance._tutorialHandStartGameCoroutine);
        }
        Instance._tutorialHandStartGameCoroutine = Instance.TutorialHand_Coroutine(3.5f);
        Instance.StartCoroutine(Instance._tutorialHandStartGameCoroutine);
        Instance._TutorialHandStartGameButton.SetActive(false);
    }

    #endregion
}
