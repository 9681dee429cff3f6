/*
 * Turns gameplay events into progress on the current level's quests and shows progress popups one
 * at a time. Game code calls the static event methods, and each invokes a static delegate that
 * SetLevel fills with one handler per quest, bound to that quest's index. The handlers route into
 * AddGoal. AddGoal writes the status into ProgressStateController's persistent data, queues a
 * popup when a quest crosses half or full, and clamps the status at the goal. It then claims the
 * quest and unlocks the next level or theme. Popups wait in a queue that FinishedPopup advances
 * and EndRun drops.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Snapshot of one queued popup: the quest and the status to display, already capped at the goal by
/// AddGoal.
/// </summary>
public class PlayerQuestInGamePopup
{
	public LevelQuestScriptable _scriptable;
	public int _status;

	public PlayerQuestInGamePopup(LevelQuestScriptable scriptable, int status)
	{
		_scriptable = scriptable;
		_status = status;
	}
}

public class PlayerQuestsController : MonoBehaviour
{
	/// <summary>
	/// Set by the first Awake and kept across scene loads; most static methods read through it, so
	/// it must exist before they run.
	/// </summary>
	public static PlayerQuestsController Instance;

	public delegate void NewRoomDelegate();
	public delegate void TiltUsedDelegate();
	public delegate void AnimalHitDelegate(Character character);
	public delegate void DestructibleExplodeOnImpactDelegate();
	public delegate void HitHangingDelegate();
	public delegate void AddScoreDelegate(int amount);
	public delegate void UseExplosionDelegate();
	public delegate void AddDiamondsDelegate(int amount);
	public delegate void UseDiamondsDelegate(int amount);
	public delegate void EndRunDelegate();
	public delegate void StartRunDelegate();

	/// <summary>
	/// True from when a popup is started until FinishedPopup, which keeps CheckForNextPopup from
	/// starting a second one.
	/// </summary>
	private bool _popupCurrentlyAppearing;
	/// <summary>
	/// The front entry is the popup on screen; only FinishedPopup removes it.
	/// </summary>
	private List<PlayerQuestInGamePopup> _popupsQueue;

	/// <summary>
	/// Static, so the handlers outlive any one instance; ResetQuests nulls them all before SetLevel
	/// subscribes new ones.
	/// </summary>
	private static NewRoomDelegate _onNewRoom;
	private static TiltUsedDelegate _onTiltUsed;
	private static AnimalHitDelegate _onAnimalHit;
	private static DestructibleExplodeOnImpactDelegate _onDestructibleExplodeOnImpact;
	private static HitHangingDelegate _onHitHanging;
	private static AddScoreDelegate _onAddScore;
	private static UseExplosionDelegate _onUseExplosion;
	private static AddDiamondsDelegate _onAddDiamonds;
	private static UseDiamondsDelegate _onUseDiamonds;
	private static EndRunDelegate _onEndRun;
	private static StartRunDelegate _onStartRun;

	/// <summary>
	/// -1 marks that no level is set; ResetQuests returns to it.
	/// </summary>
	private int _currentTheme = -1;
	private int _currentLevel = -1;
    private LevelScriptable _currentLevelScriptable;

	public static int CurrentLevelQuestLength => Instance._currentLevelScriptable.Quests.Length;

	public static int CurrentTheme => Instance._currentTheme;
	public static int CurrentLevel => Instance._currentLevel;

	public static LevelScriptable CurrentLevelScriptable => Instance._currentLevelScriptable;

	private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);

			_popupsQueue = new List<PlayerQuestInGamePopup>();
		}
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
    }

	public static void NewRoom()
	{
		// Null when no current quest listens for this event, so the call then does nothing.
		if (_onNewRoom != null)
		{
			_onNewRoom();
		}
	}

	public static void TiltUsed()
	{
		if (_onTiltUsed != null)
		{
			_onTiltUsed();
		}
	}

	public static void AnimalHit(Character character)
	{
		if (_onAnimalHit != null)
		{
			_onAnimalHit(character);
		}
	}

	public static void DestructibleExplodeOnImpact()
	{
		if (_onDestructibleExplodeOnImpact != null)
		{
			_onDestructibleExplodeOnImpact();
		}
	}

	public static void HitHanging()
	{
		if (_onHitHanging != null)
		{
			_onHitHanging();
		}
	}

	public static void AddScore(int amount)
	{
		if (_onAddScore != null)
		{
			_onAddScore(amount);
		}
	}

	public static void UseExplosion()
	{
		if (_onUseExplosion != null)
		{
			_onUseExplosion();
		}
	}

	public static void AddDiamonds(int amount)
	{
		if (_onAddDiamonds != null)
		{
			_onAddDiamonds(amount);
		}
	}

	public static void UseDiamonds(int amount)
	{
		if (_onUseDiamonds != null)
		{
			_onUseDiamonds(amount);
		}
	}

	public static void EndRun()
	{
		if(_onEndRun != null)
		{
			_onEndRun();
		}

		// After the end-of-run handlers, queued popups are dropped and the popup hidden, so the
		// next run starts with an empty queue.
		Instance._popupsQueue.Clear();
		UI.instance.HideQuestPopup();
		Instance._popupCurrentlyAppearing = false;
	}

	public static void StartRun()
	{
		if(_onStartRun != null)
		{
			_onStartRun();
		}
	}

	public static void SetLevel(int theme, int level, LevelScriptable currentLvl, bool resetProgressBarInUI = true)
	{
		// Clears the old level's handlers first; otherwise earlier levels' handlers would keep
		// feeding AddGoal with stale indexes.
		Instance.ResetQuests();

        Instance._currentTheme = theme;
		Instance._currentLevel = level;
        Instance._currentLevelScriptable = currentLvl;

		// Quests [getXScore, hitXAnimals] give _onAddScore a handler for AddGoal(0, amount) and
		// _onAnimalHit one for quest 1; two quests of one type both hang on the same delegate.
		for (int i = 0; i < Instance._currentLevelScriptable.Quests.Length; i++)
		{
			Instance.AddQuestEvent(i, Instance._currentLevelScriptable.Quests[i].QuestType);
		}

		// update ui quest progress
		if(resetProgressBarInUI == true)
		{
			// Optional so a caller can set the level without resetting the in-game bar.
			UI.SetQuestProgressInGame();
		}
	}

	private void ResetQuests()
	{
		_currentTheme = -1;
		_currentLevel = -1;
		_currentLevelScriptable = null;

		_onNewRoom = null;
		_onTiltUsed = null;
		_onAnimalHit = null;
		_onDestructibleExplodeOnImpact = null;
		_onHitHanging = null;
		_onAddScore = null;
		_onUseExplosion = null;
		_onAddDiamonds = null;
		_onUseDiamonds = null;
		_onEndRun = null;
		_onStartRun = null;
	}

	public static LevelQuestScriptable CurrentQuest(int questNr)
	{
		// Definitions come from ThemesInProgressOrder while status and claim flags come from
		// PersistentData, both indexed by the same theme and level.
		return ProgressStateController.ThemesInProgressOrder[Instance._currentTheme].Levels[Instance._currentLevel].Quests[questNr];
	}

	public static int CurrentQuestStatus(int questNr)
	{
		return ProgressStateController.PersistentData._themeProgresses[Instance._currentTheme]._levelProgress[Instance._currentLevel]._questStatus[questNr];
	}
	public static bool CurrentQuestIsClaimed(int questNr)
	{
		return ProgressStateController.PersistentData._themeProgresses[Instance._currentTheme]._levelProgress[Instance._currentLevel]._questClaimed[questNr];
	}
	public static void CurrentQuestClaim(int questNr)
	{
        ProgressStateController.PersistentData._themeProgresses[Instance._currentTheme]._levelProgress[Instance._currentLevel]._questClaimed[questNr] = true;
    }

	public static int CurrentQuestGoal(int questNr)
	{
		return ProgressStateController.ThemesInProgressOrder[Instance._currentTheme].Levels[Instance._currentLevel].Quests[questNr].Goal;
	}

    public static void AddGoal(int questNr, int amount)
    {
        // Captured before the add so the popup and completion checks can see what changed.
        int previousStatus = CurrentQuestStatus(questNr);

        ProgressStateController.PersistentData._themeProgresses[Instance._currentTheme]._levelProgress[Instance._currentLevel]._questStatus[questNr] += amount;

        // Before a met goal moves the quests on to the next level; the status shown (popup and game
        // screen) stops at the goal.
        if (CurrentQuest(questNr).QuestType != LevelQuestType.getXScore)
        {
            if (CheckGoalForInGamePopup(previousStatus, CurrentQuestStatus(questNr), CurrentQuestGoal(questNr)))
            {
                // The popup shows at most the goal, so a status of 12 with a goal of 10 displays
                // 10.
                Instance.AddQuestPopupToQueue(CurrentQuest(questNr), Mathf.Min(CurrentQuestStatus(questNr), CurrentQuestGoal(questNr)));
            }
        }
        UI.SetQuestProgressInGame();

        // With a goal of 10, a previous status of 9 and an amount of 3, the status is 12: a popup
        // at 10, then the quest is claimed and clamped to 10.
        if (CurrentQuestStatus(questNr) >= CurrentQuestGoal(questNr))
        {
            // Because the status is clamped below, a previous status equal to the goal means the
            // quest was already done, so the claim and the score end of game happen once.
            if(previousStatus != CurrentQuestGoal(questNr))
            {
                if(Instance._currentLevelScriptable.Quests[questNr].QuestType == LevelQuestType.getXScore)
                {
                    UI.instance.SetScore(CurrentQuestGoal(questNr), CurrentQuestGoal(questNr));
                    // Reaching a score goal sets the score display to the goal and ends the game.
                    World.instance.EndGame(true);
                }

                CurrentQuestClaim(questNr);
            }

            // The clamp keeps later events from pushing the stored status past the goal.
            ProgressStateController.PersistentData._themeProgresses[Instance._currentTheme]._levelProgress[Instance._currentLevel]._questStatus[questNr] = CurrentQuestGoal(questNr);

            // also unlock next level if already all unlocked
            if (Instance._currentLevel < ProgressStateController.PersistentData._themeProgresses[Instance._currentTheme]._levelProgress.Length - 1)
            {
                // The _unlocked guard makes the main quest advance and the save happen once per
                // unlock.
                if (ProgressStateController.PersistentData._themeProgresses[Instance._currentTheme]._levelProgress[Instance._currentLevel + 1]._unlocked == false)
                {
                    ProgressStateController.PersistentData._themeProgresses[Instance._currentTheme]._levelProgress[Instance._currentLevel + 1]._unlocked = true;
                    ProgressStateController.AdvanceMainQuest();

					UI.instance.SaveData();
				}
            }
            else
            {
				// also unlock next level here if there is one
				if (Instance._currentTheme < ProgressStateController.PersistentData._themeProgresses.Length - 1 && ProgressStateController.PersistentData._themeProgresses[Instance._currentTheme + 1]._unlocked == false)
				{
					ProgressStateController.PersistentData._themeProgresses[Instance._currentTheme + 1]._unlocked = true;

					ProgressStateController.PersistentData._themeProgresses[Instance._currentTheme + 1]._levelProgress[0]._unlocked = true;

					ProgressStateController.AdvanceMainQuest();

					UI.instance.SaveData();
				}
            }
        }
    }

    // check if half or full filled
    // should only be called EXACTLY when it fills/proceeds up to 50% and 100%
    private static bool CheckGoalForInGamePopup(int oldStatus, int newStatus, int goal)
	{
		// Crossing check: with a goal of 4 going from 1 to 4, the half test passes first and
		// returns, so one step crossing both marks yields one popup.
		if (((float)oldStatus / goal) < 0.5f && ((float)newStatus / goal) >= 0.5f)
		{
			UI.instance.SaveData();
			return true;
		}
		if (((float)oldStatus / goal) < 1f && ((float)newStatus / goal) >= 1f)
		{
			UI.instance.SaveData();
			return true;
		}
		return false;
	}

	private void AddQuestPopupToQueue(LevelQuestScriptable scriptable, int status)
	{
		_popupsQueue.Add(new PlayerQuestInGamePopup(scriptable, status));

		if(_popupCurrentlyAppearing == false)
		{
			// Deferred with Invoke rather than called directly, and CheckForNextPopup rechecks the
			// flag.
			Invoke("CheckForNextPopup", 0f);
		}
	}

	public static void FinishedPopup()
	{
		// With an empty queue this does nothing, the flag included.
		if(Instance._popupsQueue.Count > 0)
		{
			Instance._popupsQueue.RemoveAt(0);

			Instance._popupCurrentlyAppearing = false;

			Instance.Invoke("CheckForNextPopup", 0f);
		}
	}

	private void CheckForNextPopup()
	{
		if(_popupsQueue.Count > 0 && !_popupCurrentlyAppearing)
		{
			_popupCurrentlyAppearing = true;

			UI.instance.StartQuestPopup(_popupsQueue[0]._scriptable, _popupsQueue[0]._status);
		}
	}

	private void AddQuestEvent(int questNr, LevelQuestType questType)
	{
        if (questType == LevelQuestType.getXScore)
        {
            // The lambda captures questNr as this call's own parameter, so each handler keeps its
            // own quest index.
            _onAddScore += (amount) => { AddGoal(questNr, amount); };
        }
		else if (questType == LevelQuestType.hitXAnimals)
		{
			_onAnimalHit += (character) => { HitAnimal(questNr, character); };
		}
		else if (questType == LevelQuestType.hitXExplodingStuff)
		{
			_onDestructibleExplodeOnImpact += () => { AddGoal(questNr, 1); };
		}
		else if (questType == LevelQuestType.hitXHangingStuff)
		{
			_onHitHanging += () => { AddGoal(questNr, 1); };
		}
		else if (questType == LevelQuestType.useXExplosions)
		{
			_onUseExplosion += () => { AddGoal(questNr, 1); };
		}
        else if (questType == LevelQuestType.goThroughXRooms)
		{
            _onNewRoom += () => { AddGoal(questNr, 1); };
        }
		else if (questType == LevelQuestType.useShakeXTimes)
		{
			_onTiltUsed += () => { AddGoal(questNr, 1); };
		}
		else if (questType == LevelQuestType.gatherXDiamonds)
		{
			_onAddDiamonds += (amount) => { AddGoal(questNr, amount); };
		}
	}

	private void HitAnimal(int questNr, Character character)
	{
		// Each hit adds one, whichever character was hit.
		AddGoal(questNr, 1);
	}
}
