/*
 * Holds the single player rig that ties together the ball, the camera, the start-screen platform
 * and the shake budget. Awake registers the static instance and spawns the theme backgrounds.
 * Start records the ball's start pose, loads the shake counts from the UI and changes the ball.
 * While the ball is outside a room, Update eases the start-screen camera and platform toward
 * target heights that other calls move. Shake spends shakes and AddShake refills them, and
 * SetShakes pushes each change to the UI, while extra balls and room loot sit in lists that room
 * and game transitions empty.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerMain : MonoBehaviour
{
	/// <summary>
	/// Set by the first Awake; later copies destroy themselves, so the static properties below all
	/// read from this one object.
	/// </summary>
	public static PlayerMain instance = null;

	public const float MAXPOWER = 85f;
	public const float MINPOWER = 85f; // this value is mainly obsolete so don't change it. It's in because I didn't want to mess with the code behind it to get one ball shoots
	public const float POWERMODIFIER = 50f;

	public const float SHAKERANDOMRANGE = 0.03f;
	public const float ONE_ROOM_HEIGHT = 0f;

	[SerializeField] private PlayerCamera _PlayerCamera;
	/// <summary>
	/// Goes through the static instance, so every copy answers with the registered rig's camera.
	/// </summary>
	public PlayerCamera PlayerCamera => instance._PlayerCamera;

	[SerializeField] private PlayerBall _PlayerBall;
	[SerializeField] private Transform _ChargeFullExplosionPlace;
	public Vector3 ChargeFullExplosionPosition => instance._ChargeFullExplosionPlace.position;

	[SerializeField] private Animation _PlayerAnimation;

	[SerializeField] private GameObject _StartScreenPlatform;
	[SerializeField] private GameObject _StartScreenBackground;
	[SerializeField] private Animator _ExitAnimator;
	[SerializeField] private ParticleSystem _ExitParticle;

	[SerializeField] private Transform _ShakeInRoomTarget;
	[SerializeField] private Transform _DiamondInRoomTarget;
	public static Transform ShakeInRoomTarget => instance._ShakeInRoomTarget;
	public static Transform DiamondInRoomTarget => instance._DiamondInRoomTarget;

	private PlayerMainBackgroundForThemes _PlayerMainBackgroundForThemes;
	[SerializeField] private GameObject _PlayerMainBackgroundForThemesPrefab;

	/// <summary>
	/// Extra balls added through AddArtificialBall; destroyed entries stay here until
	/// NonExistentBallsCleanup drops them.
	/// </summary>
	private List<PlayerBall> _playerBalls = new List<PlayerBall>();

	private float _playerBallMaxPowerZPosition;
	private float _playerBallMinPowerZPosition;
	private Vector3 _playerBallStartLocalPosition;
	private Vector3 _playerBallMaxPowerStartPositionToShake;

	private IEnumerator _forceCameraMovementCoroutine;
	private Vector3 _forceCameraMovementDestination;

	private float _forcedCameraMovementStep;

	[SerializeField] private Transform _WholePlatformTransform;
	[SerializeField] private Transform _StartScreenCameraTransform;

	private Vector3 _startShakeAnimPos = Vector3.zero;

	private Vector3 _startScreenPlatformAndCameraGroundLevel = Vector3.zero;

	private Vector3 _startScreenCameraTargetHeight = Vector3.zero;
	private Vector3 _startScreenPlatformTargetHeight = Vector3.zero;

	private float _maxHeight = 4.321584f;

	[SerializeField] private Animator _LeftArrowAnimator;
	[SerializeField] private Animator _RightArrowAnimator;

	private int _shakeCount;
	/// <summary>
	/// Default cap until LoadUpgradeInfo or CheckShake replaces it with the UI's MaxShakeAmount; it
	/// is also the divisor in SetShakes.
	/// </summary>
	private int _shakeCountMax = 4;

	/// <summary>
	/// Loot registered for the current room; CollectAllLoot and EndGame both empty it.
	/// </summary>
	private List<GameObject> _lootInRoom = new List<GameObject>();

	[SerializeField] private Transform _StartScreenTransform;

	public int ShakeCount => _shakeCount;

	private void Awake()
	{
		if (instance == null)
		{
			instance = this;

			if (_PlayerCamera == null)
			{
				Debug.LogError("No script to control camera!");
			}
			else if(_PlayerBall == null)
			{
				Debug.LogError("No script to control the ball!");
			}

			// The background holder is created as a child so it follows this rig, placed 85 units
			// ahead on local z with no rotation.
			_PlayerMainBackgroundForThemes = Instantiate(_PlayerMainBackgroundForThemesPrefab, transform).GetComponent<PlayerMainBackgroundForThemes>();
			_PlayerMainBackgroundForThemes.transform.localPosition = new Vector3(0, 0, 85f);
			_PlayerMainBackgroundForThemes.transform.localRotation = Quaternion.identity;
		}
		else if (instance != this)
		{
			// A second rig removes its whole GameObject, keeping the static instance pointing at
			// the first.
			Destroy(gameObject);
		}
	}

	private void Start()
	{
		// The ball's z as placed in the scene becomes the minimum-power position, and the
		// maximum-power z is 1.04 plus half the radius, so a radius of 0.2 gives 1.14.
		_playerBallMinPowerZPosition = _PlayerBall.transform.localPosition.z;
		_playerBallMaxPowerZPosition = 1.04f + (_PlayerBall.Radius * 0.5f);
		_playerBallMaxPowerStartPositionToShake = new Vector3(_PlayerBall.transform.localPosition.x, _PlayerBall.transform.localPosition.y, _playerBallMaxPowerZPosition);

		_playerBallStartLocalPosition = _PlayerBall.transform.localPosition;

		// Created but not started, so the first ForceCameraMovement has an enumerator to hand to
		// StopCoroutine.
		_forceCameraMovementCoroutine = ForceCameraMovementCoroutine();

		// Ground level of the platform, recorded before any easing moves it.
		_startScreenPlatformAndCameraGroundLevel = _WholePlatformTransform.localPosition;

		// Must run after Awake has set instance, since LoadUpgradeInfo reads through it;
		// UI.instance must exist by now too.
		LoadUpgradeInfo();

		PlayerBall.instance.ChangeBall();
	}

	private void Update()
	{
		// Camera and platform easing pauses while the ball is inside a room, so the start-screen
		// targets only act outside.
		if (PlayerBall.instance.IsInsideRoom == false)
		{
			MoveCamera();
			MovePlatform();
		}
	}

	public static void LoadUpgradeInfo()
	{
		// Base shakes come from the upgrade level and one-off shakes bought for the next game are
		// added on top, so a max of 4 plus 2 extra gives 6.
		instance._shakeCountMax = UI.instance.MaxShakeAmount;
		instance._shakeCount = instance._shakeCountMax + UI.instance.NextGameAdditionalShakes;
	}

	public void ShootAfterDelay(float delay)
	{
		// Invoke finds the method by name, so Shoot must keep this exact name.
		Invoke("Shoot", delay);
	}

	private void Shoot()
	{
		_PlayerBall.Shoot(MINPOWER);
	}

	public void EndGame()
	{
		_PlayerBall.EndGame();

		// Destroyed balls are pruned first so the loop below meets live ones.
		NonExistentBallsCleanup();

		// Loot is dropped here without being collected, unlike in CollectAllLoot.
		_lootInRoom.Clear();

		for (int i = 0; i < _playerBalls.Count; i++)
		{
			if (_playerBalls[i] != null)
			{
				_playerBalls[i].EndGame();
			}
		}
	}

	private void MoveCamera()
	{
		// Lerping by deltaTime*5 gives an ease-out: at 60 fps each frame closes about 8% of the
		// remaining gap, so the motion slows near the target.
		_StartScreenCameraTransform.localPosition = Vector3.Lerp(_StartScreenCameraTransform.localPosition, _startScreenCameraTargetHeight,	        Time.deltaTime * 5f);
	}

	public void AddCameraVelocity(Vector2 velocity)
	{
		// played with this, but decided not to go with it for now. Might change in future
	}

	private void MovePlatform()
	{
		// Same ease-out as MoveCamera, toward the platform target whose y the two methods below
		// set.
		_WholePlatformTransform.localPosition = Vector3.Lerp(_WholePlatformTransform.localPosition, _startScreenPlatformTargetHeight, Time.deltaTime * 5f);
	}

	public void MovePlatformBelowCamera(bool teleport = false)
	{
		// Each call lowers the target by another 0.3, so drops add up; without teleport, Update
		// eases the platform down.
		_startScreenPlatformTargetHeight.y -= 0.3f;

		if(teleport == true)
		{
			_WholePlatformTransform.localPosition = _startScreenPlatformTargetHeight;
		}
	}

	public void MovePlatformToCamera()
	{
		// Only y is set; the target's x and z keep whatever they held.
		_startScreenPlatformTargetHeight.y = _startScreenCameraTargetHeight.y;

		// The platform is snapped 0.3 below where the camera is now, and Update then eases it up
		// to the camera's target height.
		_WholePlatformTransform.localPosition = _StartScreenCameraTransform.localPosition + (Vector3.down * 0.3f);
	}

	public void TurnOnArrows()
	{
		_PlayerAnimation.Play("Player_AfterIntroIdle_ani");
	}

	public void ShakeArrows()
	{
		_LeftArrowAnimator.SetTrigger("Shake");
		_RightArrowAnimator.SetTrigger("Shake");
	}

	public void PressLeftArrow(bool change = true)
	{
		// The ball is changed whether or not change is true; the flag only picks the success or
		// failed clip.
		PlayerBall.instance.ChangeBall();

		_LeftArrowAnimator.SetTrigger("ArrowPressed");

		// Stops whatever clip was running before the arrow clip starts.
		_PlayerAnimation.Stop();

		if(change == true)
		{
			_PlayerAnimation.Play("Player_ChangeBallLeftArrow");
		}
		else
		{
			_PlayerAnimation.Play("Player_ChangeBallLeftFailed");
		}
	}

	public void PressRightArrow(bool change = true)
	{
		// Same flow as PressLeftArrow, with the right arrow's animator and clips.
		PlayerBall.instance.ChangeBall();

		_RightArrowAnimator.SetTrigger("ArrowPressed");
		
		_PlayerAnimation.Stop();
		
		if (change == true)
		{
			_PlayerAnimation.Play("Player_ChangeBallRightArrow");
		}
		else
		{
			_PlayerAnimation.Play("Player_ChangeBallRightFailed");
		}
	}

	private void NonExistentBallsCleanup()
	{
		// Walks backward so RemoveAt does not shift entries still to be checked; Unity's == null
		// is also true for destroyed objects, which is what removes them.
		for (int i = _playerBalls.Count - 1; i >= 0; i--)
		{
			if(_playerBalls[i] == null)
			{
				_playerBalls.RemoveAt(i);
			}
		}
	}

	public void ReadyBallForShoot()
	{
		_PlayerAnimation.Stop();

		_PlayerBall.ReadyForShootStartScreen();
	}

	public void ShootButton_StartAnimation()
	{
		_PlayerAnimation.Play("Player_ShootBallToDoor_ani");
	}

	public void Shake()
	{
		// With no shakes left the call does nothing, so there is no camera shake and no quest
		// count.
		if (_shakeCount > 0)
		{
            instance.PlayerCamera.ShakeForTime(0.3f);

            _PlayerBall.Shake();

			NonExistentBallsCleanup();

			for (int i = 0; i < _playerBalls.Count; i++)
			{
				if(_playerBalls[i] != null)
				{
					_playerBalls[i].Shake();
				}
			}

			// After the spend the bars are redrawn while shakes remain; at zero they are emptied
			// and the button is turned off.
			_shakeCount--;

			if(_shakeCount > 0)
			{
				SetShakes();
			}
			else
			{
				UI.instance.SetShakeAmount(0f, 0f);
				UI.instance.TurnOffShake();
			}

			// Counted for quests only when a shake was actually spent.
			PlayerQuestsController.TiltUsed();
		}
	}

    public void AddShake(int amount)
    {
        // Zero or negative amounts return before any UI or count change.
        if (amount <= 0)
        {
            return;
        }

        if(_shakeCount <= 0)
        {
            UI.instance.TurnOnShake();
        }

        // The cap is tested before adding, so the whole amount is added whenever the count is
        // below MaxShakeAmount plus OneTimeShakesMaxAmount; at or above it nothing is added, but
        // the UI feedback and the World counter still run.
        if (_shakeCount < UI.instance.MaxShakeAmount + UI.instance.OneTimeShakesMaxAmount)
        {
            _shakeCount += amount;
        }

        UI.instance.ShakeShakeButton();
        // World's counter rises by one per call, not by amount.
        World.instance.AdditionalShakeCountUp(1);

        SetShakes();
    }

    public void ZeroShake()
	{
        _shakeCount = 0;

        if (_shakeCount > 0)
		{
			SetShakes();
		}
		else
		{
			UI.instance.SetShakeAmount(0f, 0f);
		}
	}

	public void SetShakes()
	{
		// The first value is the base fraction and the second the share of the one-off pool above
		// the base: with a max of 4, a pool of 2 and a count of 5 they are 1.25 and 0.5, and with
		// a count of 3 they are 0.75 and -0.25.
		UI.instance.SetShakeAmount(1f * _shakeCount / _shakeCountMax, 1f * (_shakeCount - _shakeCountMax) / UI.instance.OneTimeShakesMaxAmount);
	}

	public void ForceCameraMovement(Vector3 destination)
	{
		_forceCameraMovementDestination = destination;

		// The speed is twice the starting distance per second, so MoveTowards covers any distance
		// in about half a second of real time.
		_forcedCameraMovementStep = Vector3.Distance(destination, transform.position);

		// A spent enumerator cannot restart, so the old one is stopped and a fresh one started,
		// which also keeps two moves from pulling at once.
		StopCoroutine(_forceCameraMovementCoroutine);
		_forceCameraMovementCoroutine = ForceCameraMovementCoroutine();
		StartCoroutine(_forceCameraMovementCoroutine);
	}

	public void AddArtificialBall(PlayerBall newBall)
	{
		_playerBalls.Add(newBall);
	}

	public void NewRoom()
	{
		// Destroy is deferred to the end of the frame, so these entries stay listed until a later
		// cleanup prunes them.
		NonExistentBallsCleanup();

		for (int i = 0; i < _playerBalls.Count; i++)
		{
			if (_playerBalls[i] != null)
			{
				Destroy(_playerBalls[i].gameObject);
			}
		}
	}

	public void TriggerIntro()
	{
		_PlayerAnimation.Play("Player_MoveBallIntro_ani");
	}

	private IEnumerator ForceCameraMovementCoroutine()
	{
		while (true)
		{
			// Unscaled time and a realtime wait keep the move going when Time.timeScale is zero or
			// slowed.
			transform.position = Vector3.MoveTowards(transform.position, _forceCameraMovementDestination, 2f * Time.unscaledDeltaTime * _forcedCameraMovementStep);

			// MoveTowards does not overshoot, so the loop ends on the destination once it is
			// within 0.01 units.
			if (Vector3.Distance(transform.position, _forceCameraMovementDestination) < 0.01f)
			{
				yield break;
			}

			yield return new WaitForSecondsRealtime(0.0001f);
		}
	}

	public void DoorDestroyed(float timeToPlayCameraAnimation)
	{
		_PlayerAnimation.Stop();

		// The ball is parked far to the left at height 0.5 rather than disabled.
		_PlayerBall.transform.position = (Vector3.left * 1000f) + (Vector3.up * 0.5f);

		// Called by name after the delay, so StartScreenPlayCameraAnimation must keep its name.
		Invoke("StartScreenPlayCameraAnimation", timeToPlayCameraAnimation);
	}

	public void StartScreenPlayCameraAnimation()
	{
		_PlayerAnimation.Play("Player_MoveCameraToStartScreen_ani");
	}

	public void Evt_StartScreenPlayCameraAnimationFinished()
	{
		UI.instance.HideEverything(0f, 0f, 0.25f);
		PlayerQuestsController.StartRun();

		// The start-screen objects are destroyed, not hidden, so they are gone for the rest of
		// this scene.
		Destroy(_StartScreenPlatform);
		Destroy(_StartScreenBackground);

		StartScreen.LoadRoom();
		PlayerBall.instance.ResetBall(false);

		// The rig returns to the world origin before the room's background and camera are reset.
		transform.position = Vector3.zero;

		// The current theme's index picks both the background shown and its two colours; force is
		// passed on to the camera.
		ChangeBackgroundTo(ProgressStateController.CurrentTheme.IDInPrefabController,
			PrefabController.GetThemes[ProgressStateController.CurrentTheme.IDInPrefabController].BackgroundBaseColor,
			PrefabController.GetThemes[ProgressStateController.CurrentTheme.IDInPrefabController].BackgroundGradientColor,
			true);

		PlayerCamera.ResetToBasePosNextFrame();
	}

	public void Evt_StartScreenShakeArrowsAnimation()
	{
		_LeftArrowAnimator.SetTrigger("Shake");
		_RightArrowAnimator.SetTrigger("Shake");
	}

	public void CheckShake()
	{
		_shakeCountMax = UI.instance.MaxShakeAmount;
		// Same reload as LoadUpgradeInfo, then the new counts are pushed to the UI.
		_shakeCount = _shakeCountMax + UI.instance.NextGameAdditionalShakes;

		SetShakes();
	}

	public void TurnOffBackgroundStuff()
	{
		for (int i = 0; i < _PlayerMainBackgroundForThemes.ThemeBackgrounds.Length; i++)
		{
			_PlayerMainBackgroundForThemes.ThemeBackgrounds[i].TurnOff();
		}
	}

	public void TurnOnBackgroundStuff(int themeNr)
	{
		for (int i = 0; i < _PlayerMainBackgroundForThemes.ThemeBackgrounds.Length; i++)
		{
			// Only themeNr is turned on; an index outside the array leaves every background off.
			if (i != themeNr)
			{
				_PlayerMainBackgroundForThemes.ThemeBackgrounds[i].TurnOff();
			}
			else
			{
				_PlayerMainBackgroundForThemes.ThemeBackgrounds[themeNr].TurnOn();
			}
		}
	}

	public void ChangeBackgroundTo(int themeNr, Color baseColor, Color gradientColor, bool force = false)
	{
		for (int i = 0; i < _PlayerMainBackgroundForThemes.ThemeBackgrounds.Length; i++)
		{
			if (i != themeNr)
			{
				_PlayerMainBackgroundForThemes.ThemeBackgrounds[i].TurnOff();
			}
			else
			{
				_PlayerMainBackgroundForThemes.ThemeBackgrounds[themeNr].TurnOn();
			}
		}

		// Same selection as TurnOnBackgroundStuff, then the camera receives the colours.
		_PlayerCamera.ChangeBackgroundColors(baseColor, gradientColor, force);
	}

	public void Evt_OpenLock()
	{
		_ExitAnimator.SetTrigger("Open");

		_ExitParticle.Play();
	}

	public void Evt_CloseLock()
	{
		_ExitAnimator.SetTrigger("Close");

		_ExitParticle.Stop();
	}

	public void AddRoomLoot(GameObject newOne)
	{
		_lootInRoom.Add(newOne);
	}

	public void CollectAllLoot()
	{
		for (int i = 0; i < _lootInRoom.Count; i++)
		{
			if (_lootInRoom[i] != null)
			{
				// SendMessage calls Evt_Collect on any component of each live loot object; with
				// the default options, an object lacking it logs an error.
				_lootInRoom[i].SendMessage("Evt_Collect");
			}
		}
		// Cleared after the loop so each item is collected once.
		_lootInRoom.Clear();
	}
}
