/*
 * Runs the end-of-run results screen. StartEndScreen prepares the panel and captures the score.
 * WaitForSceneLoad then waits for LoadingDone, turns the score into a chest-fill percentage, a box
 * tier and a random diamond reward, and starts LevelChestCoroutine. That coroutine fills the chest
 * bar slice by slice while the score counts up, then fires the animator's "Open" trigger.
 * Evt_IntroDone releases the fill, Evt_ShowTieredChest and Evt_ChestOpened read the tier and
 * diamonds chosen earlier, and Evt_Finished enables the tap that starts another run. The chest's
 * two scale curves grow per tier and are restored from snapshots taken in Awake.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Tilemaps;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using System.Linq;

public class UIResultsScreen : MonoBehaviour
{
    /// <summary>
    /// Seconds spent filling one 0.2 slice of the chest bar; CountScoreTo also uses it to set the
    /// length of the score count-up.
    /// </summary>
    [SerializeField]
    private float _OneTierLevelingTime = 1.5f;

    [SerializeField]
    private RectTransform _MainRectTransform;
    [SerializeField]
    private Animator _MainAnimator;
    [SerializeField]
    private CanvasGroup _MainCanvasGroup;
    [SerializeField]
    private Image _ResultsScreenBackground;
    [SerializeField]
    private Image _ChestLevelUpBase;
    [SerializeField]
    private Image _ChestLevelUpDone;
    [SerializeField]
    private AnimationClip _BoxTierFilledAnimation;
    [SerializeField]
    private GameObject[] _LevelingBlocks;

    [SerializeField]
    private Text _ScoreText;

    [SerializeField]
    private GameObject _RewardChest;
    [SerializeField]
    private AnimationCurve _RewardChestAnimationCurveXZ;
    [SerializeField]
    private AnimationCurve _RewardChestAnimationCurveY;

    /// <summary>
    /// Tier picked by CalculateNumberOfDiamondsWon and read later by Evt_ShowTieredChest, so it
    /// holds the previous run's tier until WaitForSceneLoad recomputes it.
    /// </summary>
    private CurrentBoxTier _currentAcquiredBoxTier;

    /// <summary>
    /// Score thresholds for the five tiers; CalculatePercentage relies on them being ascending, and
    /// Awake logs an error unless there are exactly five.
    /// </summary>
    [SerializeField]
    private int[] _ScoresForBoxTier;
    /// <summary>
    /// Inclusive diamond ranges indexed by the tier cast to int; Awake expects six entries in each,
    /// one for no tier plus five tiers.
    /// </summary>
    [SerializeField]
    private int[] _TiersDiamondsMinimum;
    [SerializeField]
    private int[] _TiersDiamondsMaximum;

    /// <summary>
    /// Chests indexed 0 for no tier through 5 for the top tier, matching ShowChest.
    /// </summary>
    [SerializeField]
    private GameObject[] _TierChests;

    [SerializeField]
    private Text _CoinCount;

    private int _score;
    private int _diamondsAcquired;

    [SerializeField]
    private GameObject _StarsParticles;

    [SerializeField]
    private GameObject _TutorialHand;
    [SerializeField]
    private float _TutorialHandDelay;

    [SerializeField]
    private Image _LevelCompletedImage;
    [SerializeField]
    private Image _DontGiveUpImage;

    /// <summary>
    /// Set by LoadingDone; WaitForSceneLoad clears it before waiting on it and again afterwards.
    /// </summary>
    private bool _loadingLevelDone;
    /// <summary>
    /// Set by Evt_IntroDone. WaitForSceneLoad clears it before starting the fill so that an earlier
    /// intro cannot release LevelChestCoroutine early, and the coroutine clears it again once
    /// released.
    /// </summary>
    private bool _introDone;

    /// <summary>
    /// Snapshots of the first three keys of each chest curve, used to undo the per-tier growth
    /// before each new results screen.
    /// </summary>
    private Keyframe[] _startChestKeyframesXZ;
    private Keyframe[] _startChestKeyframesY;

    private Vector2 _startPosScreen;
    /// <summary>
    /// Gate for Evt_TapResultsScreen; it is true only after Evt_Finished.
    /// </summary>
    private bool _finished;

    public CanvasGroup MainCanvasGroup { get { return _MainCanvasGroup; } }

    /// <summary>
    /// Keyframe is a struct, so filling fresh arrays keeps copies that are unaffected when the
    /// curves' keys are replaced later. Only value and time are stored, and each curve must have at
    /// least three keys. The size checks only log an error; execution continues with mismatched
    /// arrays.
    /// </summary>
    private void Awake()
    {
        _startChestKeyframesXZ = new Keyframe[3];
        for (int i = 0; i < 3; i++)
        {
            _startChestKeyframesXZ[i].value = _RewardChestAnimationCurveXZ.keys[i].value;
            _startChestKeyframesXZ[i].time = _RewardChestAnimationCurveXZ.keys[i].time;
        }
        _startChestKeyframesY = new Keyframe[3];
        for (int i = 0; i < 3; i++)
        {
            _startChestKeyframesY[i].value = _RewardChestAnimationCurveY.keys[i].value;
            _startChestKeyframesY[i].time = _RewardChestAnimationCurveY.keys[i].time;
        }

        if (_ScoresForBoxTier.Length != 5)
        {
            Debug.LogError("Incorrect number of scores for box tier!");
        }
        if (_TiersDiamondsMinimum.Length != _TiersDiamondsMaximum.Length ||
            _TiersDiamondsMinimum.Length != 6)
        {
            Debug.LogError("Incorrect number of minimums/maximums for box tier!");
        }
    }

    void Start()
    {
    }

    /// <summary>
    /// Captures the resting position that ShakeResultScreen offsets from and restores; until this
    /// runs it is the zero vector.
    /// </summary>
    public void StartPositions()
    {
        _startPosScreen = _MainRectTransform.anchoredPosition;
    }

    /// <summary>
    /// Hides the panel, zeroes the score text and both chest fill bars, and blocks taps until
    /// Evt_Finished runs again.
    /// </summary>
    public void Reset()
    {
        _MainCanvasGroup.alpha = 0.0f;
        _ScoreText.text = "0";

        _ChestLevelUpBase.fillAmount = 0.0f;
        _ChestLevelUpDone.fillAmount = 0.0f;

        _finished = false;
    }

    /// <summary>
    /// Assigning keys replaces the whole key set, which undoes the +0.2 added per filled slice in
    /// LevelChestCoroutine.
    /// </summary>
    private void ResetAnimationCurve()
    {
        _RewardChestAnimationCurveXZ.keys = _startChestKeyframesXZ;
        _RewardChestAnimationCurveY.keys = _startChestKeyframesY;
    }

    /// <summary>
    /// Chooses the headline image by viaScoreQuest and restarts the animator at normal speed.
    /// Captures the run's score for the count-up and the percentage, and returns the chest, tier
    /// chests, coin count and tutorial hand to their starting state.
    /// </summary>
    public void StartEndScreen(bool doneOnce, bool viaScoreQuest)
    {
        if (viaScoreQuest)
        {
            _LevelCompletedImage.gameObject.SetActive(true);
            _DontGiveUpImage.gameObject.SetActive(false);
        }
        else
        {
            _LevelCompletedImage.gameObject.SetActive(false);
            _DontGiveUpImage.gameObject.SetActive(true);
        }

        gameObject.SetActive(true);
        _MainAnimator.SetFloat("Speed", 1.0f);

        _score = World.instance.TrueScore;

        _ScoreText.text = "0";

        _RewardChest.transform.localScale = Vector3.one;
        _RewardChest.SetActive(true);
        ResetAnimationCurve();

        for (int i = 0; i < _TierChests.Length; i++)
        {
            _TierChests[i].SetActive(false);
        }

        SetCoinCount(0);

        _finished = false;

        _TutorialHand.SetActive(false);
    }

    /// <summary>
    /// Releases the wait loop in WaitForSceneLoad and ends the run in PlayerQuestsController.
    /// </summary>
    public void LoadingDone()
    {
        _loadingLevelDone = true;
        PlayerQuestsController.EndRun();
    }

    public void Evt_TurnOnStars()
    {
        _StarsParticles.SetActive(true);
    }

    public void LevelChest(float scorePercentage)
    {
        StartCoroutine(LevelChestCoroutine(scorePercentage));
    }

    /// <summary>
    /// Credits the diamonds chosen by CalculateNumberOfDiamondsWon and counts the on-screen number
    /// up over the same duration, so it must run after WaitForSceneLoad has picked them.
    /// </summary>
    public void Evt_ChestOpened(float countDuration = 0.5f)
    {
        UI.instance.RewardCoin(_diamondsAcquired, countDuration, false);
        StartCoroutine(CountCoinFromReward(_diamondsAcquired, countDuration));
    }

    /// <summary>
    /// Moves at amount/duration per second, capped at amount by MoveTowards; for example, 50
    /// diamonds over 0.5 s climb 100 per second. The final assignment shows the exact amount even
    /// if frame timing leaves the count short, and with zero duration the loop is skipped.
    /// </summary>
    private IEnumerator CountCoinFromReward(int amount, float duration)
    {
        float coin = 0;
        float stepPerSec = (1f * amount) / duration;

        while(duration > 0f)
        {
            coin = Mathf.MoveTowards(coin, amount, Time.deltaTime * stepPerSec);
            SetCoinCount((int)coin);
            duration -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        SetCoinCount(amount);
    }

    private void SetCoinCount(int count)
    {
        _CoinCount.text = count.ToString();
    }

    /// <summary>
    /// Finds the highest threshold reached, then interpolates inside that 0.2 slice. With
    /// thresholds 100, 200, 300, 400, 500: 50 points give 50/100*0.2 = 0.1, and 250 points give
    /// index 1, so (250-200)/(300-200)*0.2 + 0.4 = 0.5. 500 or more give 1.0, and reaching
    /// threshold i exactly yields 0.2*(i+1).
    /// </summary>
    public float CalculatePercentage(int points) // 0.0-1.0, evaluates to 0, 20, 40, 60, 80, 100%
    {
        float percentage = -1f;
        int filledTierIndex = -1;

        // Keeps the last match, so it lands on the highest threshold reached only when thresholds
        // are ascending.
        for (int i = 0; i < _ScoresForBoxTier.Length; i++)
        {
            if (points >= _ScoresForBoxTier[i])
            {
                filledTierIndex = i;
            }
        }

        if (filledTierIndex == -1) // Score under first tier
        {
            percentage = (1f * points) / _ScoresForBoxTier[0] * 0.2f;
        } else if (filledTierIndex == _ScoresForBoxTier.Length - 1) // Extra points over max
        {
            percentage = 1.0f;
        } else // Somewhere between two tiers, regular
        {
            percentage = ((1f * points - _ScoresForBoxTier[filledTierIndex]) / (1f * _ScoresForBoxTier[filledTierIndex + 1] - _ScoresForBoxTier[filledTierIndex])) 
                * 0.2f + (0.2f * (filledTierIndex + 1));
        }

        return percentage;

    }

    public void Evt_IntroFadeIn()
    {
        UI.FadeIn_Transparency_CanvasGroup(_MainCanvasGroup, 0.1f, 0.0f);
    }

    /// <summary>
    /// Buckets the percentage into 0.2-wide tiers, for example 0.5 gives tier2 and 0.19 gives none,
    /// then draws the diamond reward for that tier.
    /// </summary>
    private void CalculateNumberOfDiamondsWon(float percentage)
    {
        if(percentage >= 1f)
        {
            _currentAcquiredBoxTier = CurrentBoxTier.tier5;
        } else if(percentage >= 0.8f)
        {
            _currentAcquiredBoxTier = CurrentBoxTier.tier4;
        }
        else if(percentage >= 0.6f)
        {
            _currentAcquiredBoxTier = CurrentBoxTier.tier3;
        }
        else if(percentage >= 0.4f)
        {
            _currentAcquiredBoxTier = CurrentBoxTier.tier2;
        }
        else if(percentage >= 0.2f)
        {
            _currentAcquiredBoxTier = CurrentBoxTier.tier1;
        } else
        {
            _currentAcquiredBoxTier = CurrentBoxTier.none;
        }

        // Random.Range with ints excludes its maximum, so the +1 makes the tier maximum reachable.
        _diamondsAcquired = UnityEngine.Random.Range(_TiersDiamondsMinimum[(int)_currentAcquiredBoxTier], _TiersDiamondsMaximum[(int)_currentAcquiredBoxTier] + 1);
    }

    public void Evt_WaitForSceneLoad()
    {
        StartCoroutine(WaitForSceneLoad());
    }
    /// <summary>
    /// Shows the panel with the animator paused while UI.instance.SetupNewRun runs, and polls until
    /// LoadingDone sets the flag. Afterwards the animator resumes, and the tier and diamonds are
    /// chosen before LevelChest starts, because the later chest events read them.
    /// </summary>
    private IEnumerator WaitForSceneLoad()
    {
        _loadingLevelDone = false;
        _MainCanvasGroup.alpha = 1.0f;
        _MainAnimator.SetFloat("Speed", 0f);
        yield return new WaitForEndOfFrame();

        _MainCanvasGroup.alpha = 1.0f;
         
        UI.instance.SetupNewRun(false);
        while(!_loadingLevelDone)
        {
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForEndOfFrame();

        _introDone = false;
        UI.instance.SetScore(PlayerQuestsController.CurrentQuestStatus(0), 0);
        _MainAnimator.SetFloat("Speed", 1.0f);
        _loadingLevelDone = false;
        UI.instance.SetupUICanvas(false);
        float percentage;
        // While PlayerTutorial.ResultsScreen is false the chest fills completely regardless of
        // score.
        if (PlayerTutorial.ResultsScreen == false)
        {            
            
                percentage = 1.0f;
        }
        else
        {
            percentage = CalculatePercentage(_score);

        }
        CalculateNumberOfDiamondsWon(percentage);
        LevelChest(percentage);
    }

    /// <summary>
    /// Duration scales with the slices filled: 0.5 is 2.5 slices, and at 1.5 s per slice that gives
    /// 3.75 s. A zero percentage skips the loop and shows the score at once.
    /// </summary>
    private IEnumerator CountScoreTo(float scorePercentage)
    {
        int target = _score;
        int start = 0;        
        // Start timer and store total estimated time from class member.
        float duration = scorePercentage / 0.2f * _OneTierLevelingTime;
        float timer = 0;

        while (timer < duration)
        {
            // Determine how far along we are from a normalized perspective.
            float progress = timer / duration;
            // Lerp using that value and round to int for proper increments.
            _ScoreText.text = ((int)Mathf.Lerp(start, target, progress)).ToString();
            // Skip to the next frame.
            yield return null;

            timer += Time.deltaTime;
        }
        _ScoreText.text = target.ToString();
    }

    public void Evt_IntroDone()
    {
        _introDone = true;
    }

    /// <summary>
    /// Waits for Evt_IntroDone, then steps through 0.2 slices starting at 0 while the current value
    /// does not exceed the target. Each pass animates the base bar from the slice start by up to
    /// 0.2 over _OneTierLevelingTime. Every pass after the first marks the previous slice done,
    /// lights one leveling block and grows the chest. For 0.5, passes at 0, 0.2 and 0.4 fill to
    /// 0.2, 0.4 and 0.5, lighting two blocks.
    /// </summary>
    private IEnumerator LevelChestCoroutine(float scorePercentage)
    {
        while (_introDone == false)
        {
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForEndOfFrame();

        _introDone = false;

        StartCoroutine(CountScoreTo(scorePercentage));

        float scorePercentageCurrent = 0f;

        float currentBlock = 0.2f;
        int countBlocks = 0;

        PlayerTutorial.ResultsTutorial();

        while (scorePercentageCurrent <= scorePercentage)
        {
            // On the first pass nothing is completed yet, so no block lights and the chest does
            // not grow.
            if(scorePercentageCurrent != 0)
            {
                _LevelingBlocks[countBlocks].SetActive(true);
                _ChestLevelUpDone.fillAmount = scorePercentageCurrent;
                countBlocks++;

                // The rebuilt keys copy value and time only and raise every key by 0.2, so each
                // completed slice scales the chest larger than the last.
                Keyframe[] keyframesXZ = new Keyframe[3];
                for (int i = 0; i < 3; i++)
                {
                    keyframesXZ[i].value = _RewardChestAnimationCurveXZ.keys[i].value + 0.2f;
                    keyframesXZ[i].time = _RewardChestAnimationCurveXZ.keys[i].time;
                }
                _RewardChestAnimationCurveXZ.keys = keyframesXZ;
                Keyframe[] keyframesY = new Keyframe[3];
                for (int i = 0; i < 3; i++)
                {
                    keyframesY[i].value = _RewardChestAnimationCurveY.keys[i].value + 0.2f;
                    keyframesY[i].time = _RewardChestAnimationCurveY.keys[i].time;
                }
                _RewardChestAnimationCurveY.keys = keyframesY;
                StartCoroutine(EnlargeRewardBox());
            }

            float time = _OneTierLevelingTime;
            // The last slice is clamped to what remains, for example 0.1 when filling to 0.5 from
            // 0.4.
            currentBlock = Mathf.Clamp(scorePercentage - scorePercentageCurrent, 0f, 0.2f);
            while (time > 0)
            {
                _ChestLevelUpBase.fillAmount = scorePercentageCurrent + (1 - (time / _OneTierLevelingTime)) * currentBlock;

                time -= Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

            scorePercentageCurrent += 0.2f;
        }
        // A full bar waits for the tier-filled clip's length before marking the done bar complete.
        if (scorePercentage >= 1f)
        {
            yield return new WaitForSeconds(_BoxTierFilledAnimation.length);
            _ChestLevelUpDone.fillAmount = 1f;
        }
        _MainAnimator.SetTrigger("Open");
    }

    /// <summary>
    /// Plays the current curves as scale over 0.2 s, with X and Z from the XZ curve and Y from the
    /// Y curve, and ends on their values at time 1.
    /// </summary>
    private IEnumerator EnlargeRewardBox()
    {
        float duration = 0.2f;

        float timer = 0;

        while (timer < duration)
        {
            // Determine how far along we are from a normalized perspective.
            float progress = timer / duration;

            _RewardChest.transform.localScale = new Vector3(_RewardChestAnimationCurveXZ.Evaluate(progress), _RewardChestAnimationCurveY.Evaluate(progress), _RewardChestAnimationCurveXZ.Evaluate(progress));

            // Skip to the next frame.
            yield return null;

            timer += Time.deltaTime;
        }
        _RewardChest.transform.localScale = new Vector3(_RewardChestAnimationCurveXZ.Evaluate(1f), _RewardChestAnimationCurveY.Evaluate(1f), _RewardChestAnimationCurveXZ.Evaluate(1f));
    }

    public void Evt_ShakeResultsScreen(float duration)
    {
        StartCoroutine(ShakeResultScreen(duration));
    }

    public void Evt_ShowTieredChest()
    {
        ShowChest(_currentAcquiredBoxTier);
    }

    /// <summary>
    /// Allows the tap that restarts play, starts the delayed tutorial hand, runs the
    /// diamond-spending tutorial and re-enables navigation.
    /// </summary>
    public void Evt_Finished()
    {
        _finished = true;
        StartCoroutine(TutorialHandIn(5f));
        PlayerTutorial.LetsSpendThoseDiamondsTutorial();
        UINavigation.TurnOn();
    }

    private IEnumerator TutorialHandIn(float delay)
    {
        yield return new WaitForSeconds(_TutorialHandDelay);
        _TutorialHand.SetActive(true);
    }

    /// <summary>
    /// Ignored until Evt_Finished; after that it hides the hand and asks UI to start another run.
    /// </summary>
    public void Evt_TapResultsScreen()
    {
        if (_finished)
        {
            _TutorialHand.SetActive(false);
            UI.instance.Evt_ResultsScreen_PlayAgain();
        }
    }

    /// <summary>
    /// Activates only the chest for the given tier; StartEndScreen hides every tier chest
    /// beforehand.
    /// </summary>
    private void ShowChest(CurrentBoxTier chest)
    {
        switch(chest)
        {
            case CurrentBoxTier.none:
                _TierChests[0].SetActive(true);
                break;
            case CurrentBoxTier.tier1:
                _TierChests[1].SetActive(true);
                break;
            case CurrentBoxTier.tier2:
                _TierChests[2].SetActive(true);
                break;
            case CurrentBoxTier.tier3:
                _TierChests[3].SetActive(true);
                break;
            case CurrentBoxTier.tier4:
                _TierChests[4].SetActive(true);
                break;
            case CurrentBoxTier.tier5:
                _TierChests[5].SetActive(true);
                break;
            default:
                Debug.LogError("Wrong chest tier!");
                break;
        }
    }

    /// <summary>
    /// Each frame moves the panel from _startPosScreen by -1, 0 or 1 on each axis, since the int
    /// RandomRange excludes its maximum, and puts it back at the resting position when the time is
    /// up.
    /// </summary>
    private IEnumerator ShakeResultScreen(float duration)
    {
        Vector2 modifiedPos = _MainRectTransform.anchoredPosition;
        float timer = 0;
        while (timer < duration)
        {
            modifiedPos = _startPosScreen;

            modifiedPos.x += UnityEngine.Random.RandomRange(-1, 2);
            modifiedPos.y += UnityEngine.Random.RandomRange(-1, 2);

            _MainRectTransform.anchoredPosition = modifiedPos;

            // Skip to the next frame.
            yield return null;

            timer += Time.deltaTime;
        }
        _MainRectTransform.anchoredPosition = _startPosScreen;
    }
}
