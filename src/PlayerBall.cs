/*
 * Runs the player's ball and its artificial copies: movement safeguards, a game-over countdown,
 * collisions with walls and destructibles, the ball's special ability and the moves between rooms.
 * One non-artificial ball becomes the static instance, while artificial balls register with
 * PlayerMain instead. Update runs the countdown whenever the ball is nearly still and resets it
 * when the ball moves. FixedUpdate sphere-casts from the last physics position so the ball cannot
 * pass through walls. Special() dispatches on the special type that ResetBall reads from
 * PrefabController.Balls[UI.instance.CurrentBall]; many specials freeze the rigidbody for a while
 * through StopInPlaceAndShootCoroutine and then shoot it off again. Room changes flow from Shoot
 * or NextRoomForcedMovement, through ArrivedInsideTheRoom and NewRoom, with _tearThroughRooms
 * chaining extra rooms.
 */
using UnityEngine;
using System.Collections;

public class PlayerBall : MonoBehaviour {

	/// <summary>
	/// Set in Awake by the first non-artificial ball; any later non-artificial ball destroys its
	/// own game object.
	/// </summary>
	public static PlayerBall instance = null;

	/// <summary>
	/// Seconds the ball may stay nearly still before the game ends. Update shows the UI end-game
	/// timer once 3 seconds or less remain.
	/// </summary>
	public const float TIMER_UNTIL_NEXT_HIT_MAX = 5f;

	/// <summary>
	/// Speed rule used while the player has shakes left or the special is ready: at or below this
	/// overall speed, the ball counts as stopped.
	/// </summary>
	public const float VELOCITY_MINIMUM_MAGNITUDE = 0.9f;
	/// <summary>
	/// Rule used otherwise: the ball counts as stopped when its x and z speeds are both at or below
	/// this value. Vertical speed is ignored here.
	/// </summary>
	public const float VELOCITY_MINIMUM_AXIS = 0.05f;

	/// <summary>
	/// Impulse size for the random kicks given after explosions, forced moves and boss release.
	/// BasicSpecial also uses it as the speed below which it adds a random kick.
	/// </summary>
	public const float STANDARD_EXPLOSION_VELOCITY_MODIFIER = 25f;
	/// <summary>
	/// Interval between storm lightnings. The storm keeps the ball frozen for this interval times
	/// the lightning count, for example 0.15 * 3 = 0.45 s with no upgrade.
	/// </summary>
	public const float STORM_LIGHTNING_ONE_LENGTH = 0.15f;
	/// <summary>
	/// Used only as the camera shake length in Special.
	/// </summary>
	public const float HAIL_WHOLE_LENGTH = 0.3f;
	/// <summary>
	/// BlackHoleCoroutine freezes the ball for this value plus 0.2 s, so 2.2 s in total.
	/// </summary>
	public const float BLACKHOLE_WHOLE_LENGTH = 2f;
	public const float TENTACLE_WHOLE_LENGTH = 2f;
	/// <summary>
	/// Base lifetime of each inferno flame, lengthened by the special-length upgrade.
	/// </summary>
	public const float INFERNO_WHOLE_LENGTH = 3f;
	/// <summary>
	/// Interval between spawned waves. It is also the freeze time per wave.
	/// </summary>
	public const float WAVE_TIME_LENGTH = 1f;
	/// <summary>
	/// How long the flipper particles keep playing after the most recent flipper hit.
	/// </summary>
	public const float HIT_BY_FLIPPER_EFFECT_TIME = 5f;
	/// <summary>
	/// Shadow projector settings applied each time the ball arrives inside a room.
	/// </summary>
	public const float SHADOW_ORTOGRAPHIC_SIZE = 0.15f;
	public const float SHADOW_NEAR_CLIP_PLANE = 0.127f;

	/// <summary>
	/// Scale restored by ResetBall and used as the base for the grow special. Radius reads
	/// localScale.x, so this value also sets the reported radius.
	/// </summary>
	[SerializeField]
	private Vector3 _StartScale = new Vector3(0.3f, 0.3f, 0.3f);

	/// <summary>
	/// Artificial balls are the extra balls spawned by clone and cluster specials. Their countdown
	/// never ends the game, their destructible hits pass false as AddScore's second argument, and
	/// they register with PlayerMain instead of the singleton.
	/// </summary>
	[SerializeField]
	private bool _IsArtificial = false;

	[SerializeField]
	private Rigidbody _BallRigidbody = null;
	[SerializeField]
	private SphereCollider _BallCollider = null;

	[SerializeField]
	private LockRotation _BallShadowRotation = null;

	[SerializeField]
	private LayerMask _WallLayermask = new LayerMask();
	[SerializeField]
	private LayerMask _DestructiblesMask = new LayerMask();

	[SerializeField]
	private ParticleSystem _HitByFlipperParticles = null;

	/// <summary>
	/// Returns the local x scale alone. The sphere-cast in FixedUpdate multiplies the scale by the
	/// collider radius instead.
	/// </summary>
	public float Radius {
		get {
			return transform.localScale.x;
		}
	}

	/// <summary>
	/// True while the ball is in play in a room. Shoot and NextRoomForcedMovement clear it, and
	/// ArrivedInsideTheRoom sets it again. Artificial balls set it in Awake.
	/// </summary>
	private bool _isInsideRoom = false;
	public bool IsInsideRoom {
		get {
			return _isInsideRoom;
		}
	}

	/// <summary>
	/// Game-over countdown. It goes back to the maximum when the ball moves enough, hits a
	/// destructible, uses a special or is moved kinematically. AddToTimer can raise it above the
	/// maximum, and ResetTimer keeps that extra time.
	/// </summary>
	private float _timerUntilNextHit = 0f;
	public float TimeLeft {
		get {
			return _timerUntilNextHit;
		}
	}

	/// <summary>
	/// Distance to the target when a forced move starts. Update moves the ball at 2 * this distance
	/// per second, so every forced move takes about half a second: at a distance of 3 the speed is
	/// 6 units/s, giving 0.5 s.
	/// </summary>
	private float _forcedMovementStep = 1f;
	private Transform _forcedMovementTarget = null;
	/// <summary>
	/// Set by ForcedMovement and used by StopForcedMovement. A zero end velocity means a random
	/// kick of STANDARD_EXPLOSION_VELOCITY_MODIFIER. NextRoomForcedMovementCoroutine also reads the
	/// end velocity when it arrives.
	/// </summary>
	private bool _addVelocityInTheEndOfForcedMovement = false;
	private Vector3 _velocityInTheEndOfForcedMovement = Vector3.zero;

	/// <summary>
	/// While true, Update skips the countdown and Start builds a random mesh that differs from the
	/// current ball. ActivateFromPartOfDestructible clears it.
	/// </summary>
	[SerializeField]
	private bool _StuckInLaboratory = false;
	/// <summary>
	/// Holds the previous mesh after ChangeBall moves it aside. ReadyForShootStartScreen and
	/// ResetBall destroy that mesh.
	/// </summary>
	[SerializeField]
	private Transform _BallInstanceTransformParentAddon = null;
	/// <summary>
	/// Parent that receives the new mesh built by ChangeBall.
	/// </summary>
	[SerializeField]
	private Transform _BallInstanceTransformParentMain = null;
	/// <summary>
	/// Fire effect rebuilt by ResetBall for the main ball only, and shown only while moving between
	/// rooms.
	/// </summary>
	private GameObject _nextRoomParticle = null;
	[SerializeField]
	private GameObject _DummyAppearance = null;

	[SerializeField]
	private Projector _ShadowProjector = null;

	/// <summary>
	/// Ball position at the previous physics step, used as the sphere-cast origin. Every teleport
	/// or kinematic move must reset it; otherwise the next cast spans the whole jump and can snap
	/// the ball back against a wall.
	/// </summary>
	private Vector3 _previousFixedDeltaPosition = Vector3.zero;

	/// <summary>
	/// Current visual mesh, replaced by ResetBall and ChangeBall. FixedUpdate reads whether it is
	/// active, so Start must build it through ResetBall before physics runs.
	/// </summary>
	private PlayerBallMesh _ballMesh = null;
	private BallSpecialType _ballSpecialType = BallSpecialType.standard;

	public Vector3 BallVelocity {
		get {
			return _BallRigidbody.velocity;
		}
	}

	public bool IsMainBall {
		get {
			return !_IsArtificial;
		}
	}

	public BallSpecialType MainBallSpecialType {
		get {
			return _ballSpecialType;
		}
	}

	/// <summary>
	/// While true, hitting a destructible destroys it instead of bouncing off and speeding up. The
	/// grow and tentacle specials turn it on for their duration.
	/// </summary>
	private bool _destroyDestructiblesWhenColliding = false;
	/// <summary>
	/// FixedUpdate runs its wall sphere-cast only while this is true.
	/// </summary>
	private bool _notTeleported = true;

	private float _startMass = 1f;

	/// <summary>
	/// Kept so that a new grow special can stop the one already running before restarting it.
	/// </summary>
	private IEnumerator _GrowSpecialCoroutine;
	/// <summary>
	/// Number of extra rooms still to tear through. StartTear sets it to 5, and each
	/// ArrivedInsideTheRoom or NewRoom call uses one by calling World.NextRoom(true).
	/// </summary>
	private int _tearThroughRooms = 0;
	/// <summary>
	/// Collects frame time inside a room. Every full second calls World.AddToExploSecond, and
	/// subtracting 1 keeps the remainder: 1.02 becomes 0.02.
	/// </summary>
	private float _exploSecondTimer = 0f;
	
	//Initialize variables.
	void Awake () {
		// Only a non-artificial ball can become the singleton. A second one destroys itself, but
		// the rest of Awake still runs for it.
		if (!_IsArtificial) {
			if (instance == null) {
				instance = this;
				// These checks only log the problem; Awake carries on without the component.
				if (_BallRigidbody == null) {
					Debug.LogError ("No rigidbody on ball!");
				} else if (_BallCollider == null) {
					Debug.LogError ("No collider on ball!");
				}
				// The countdown starts full.
				_timerUntilNextHit = TIMER_UNTIL_NEXT_HIT_MAX;
			} else if (instance != this) {
				Destroy (gameObject);
			}
		} else {
			// An artificial ball is spawned into play already, so it starts as inside the room,
			// with its shadow lined up with the world light.
			PlayerMain.instance.AddArtificialBall(this);
			_isInsideRoom = true;
			_BallShadowRotation.SetRotation (World.instance.Light.transform.rotation);
		}
		// Only creates the enumerator, without starting it. This gives Special's StopCoroutine a
		// value even before any grow special has run.
		_GrowSpecialCoroutine = GrowSpecialCoroutine (2f, 3f);
	}

	void Start () {
		// Seeds the sphere-cast origin so the first cast does not start from the world origin.
		_previousFixedDeltaPosition = transform.position;
		if (_DummyAppearance != null) {
			Destroy (_DummyAppearance);
		}
		// A ball stuck in the laboratory shows a random other ball; any other ball shows the
		// current one.
		if (!_StuckInLaboratory) {
			ResetBall (false);
		} else {
			ResetBall (true);
		}
		// Limits how fast the physics engine pushes the ball out of overlaps.
		_BallRigidbody.maxDepenetrationVelocity = 1f;
		// Created here for the same reason as the grow enumerator: HitByFlipper stops the stored
		// one before it starts a new one.
		_hitByFlipperCoroutine = HitByFlipperCoroutine ();
	}
	
	void Update () {
		// The countdown runs only while the ball is in a room and not stuck in the laboratory.
		if (!_StuckInLaboratory && _isInsideRoom) {
			_exploSecondTimer += Time.deltaTime;
			if (_exploSecondTimer >= 1f) {
				_exploSecondTimer -= 1f;
				World.instance.AddToExploSecond ();
			}
			// Two different stop rules apply. With a shake or the special available, a ball counts
			// as stopped at a speed of 0.9 or less. Without them, only near-zero x and z speeds
			// count, so a ball moving at (0, 2, 0) is stopped under the second rule but not under
			// the first.
			if (PlayerMain.instance.ShakeCount > 0 || UI.instance.ExploReady) {
				if (_BallRigidbody.velocity.magnitude <= VELOCITY_MINIMUM_MAGNITUDE) {
					if (_timerUntilNextHit > 0) {
						_timerUntilNextHit -= Time.deltaTime;
						// Artificial balls count down too, but they never show the timer or end
						// the game.
						if (!_IsArtificial) {
							// Shows the UI warning once 3 seconds or less remain.
							if (_timerUntilNextHit <= 3f) {
								UI.instance.EndGameTimer (true);
							}
							if (_timerUntilNextHit <= 0) {
								// The outer check for a positive timer means this runs only in the
								// frame when the timer crosses zero.
								World.instance.EndGame (false);
							}
						}
					}
				} else {
					ResetTimer ();
				}
			} else {
				if (Mathf.Abs (_BallRigidbody.velocity.x) <= VELOCITY_MINIMUM_AXIS
					&& Mathf.Abs (_BallRigidbody.velocity.z) <= VELOCITY_MINIMUM_AXIS) {
					if (_timerUntilNextHit > 0) {
						_timerUntilNextHit -= Time.deltaTime;
						if (!_IsArtificial) {
							if (_timerUntilNextHit <= 3f) {
								UI.instance.EndGameTimer (true);
							}
							if (_timerUntilNextHit <= 0) {
								World.instance.EndGame (false);
								UI.instance.EndGameTimer (false);
							}
						}
					}
				} else {
					ResetTimer ();
				}
			}
			// Forced movement moves the ball kinematically toward its target at the speed fixed in
			// ForcedMovement, and keeps the countdown full all the way. It finishes within 0.01
			// units of the target.
			if (_forcedMovementTarget != null) {
				ResetTimer ();
				transform.position = Vector3.MoveTowards (transform.position, _forcedMovementTarget.position, 2f * Time.deltaTime * _forcedMovementStep);
				if (Vector3.Distance (transform.position, _forcedMovementTarget.position) < 0.01f) {
					StopForcedMovement ();
				}
			}
			// A ball frozen by a special, a boss or a transition never runs out of time.
			if (_BallRigidbody.isKinematic) {
				ResetTimer ();
			}
		}
		// Limits speed to 50 even outside rooms. For example, a velocity of (60, 0, 80), with
		// magnitude 100, becomes (30, 0, 40).
		if (!_BallRigidbody.isKinematic) {
			if (_BallRigidbody.velocity.magnitude > 50f) {
				_BallRigidbody.velocity = _BallRigidbody.velocity.normalized * 50f;
			}
		}
	}

	void FixedUpdate () {
		// Skipped while hidden (mesh inactive) or out of a room. In that case the origin is not
		// updated, so code that moves the ball sets _previousFixedDeltaPosition itself.
		if (_isInsideRoom && _notTeleported && _ballMesh.gameObject.activeInHierarchy) {
			if (!_BallRigidbody.isKinematic) {
				RaycastHit hit;
				// Casts a sphere the size of the ball along the path from the last step to now,
				// against wall layers only. If a wall lies in the way, the ball is placed one
				// world radius from the hit point, on the side of its current position.
				if (Physics.SphereCast (_previousFixedDeltaPosition, transform.localScale.x * _BallCollider.radius, transform.position - _previousFixedDeltaPosition, 
					out hit, Vector3.Distance (transform.position, _previousFixedDeltaPosition), _WallLayermask)) {
					transform.position = hit.point + (transform.position - hit.point).normalized * transform.localScale.x * _BallCollider.radius;
				}
				if (_BallRigidbody.velocity.magnitude > 50f) {
					_BallRigidbody.velocity = _BallRigidbody.velocity.normalized * 50f;
				}
			}
			// Updated even while kinematic, so a ball released after a kinematic move does not
			// cast across the distance it was carried.
			_previousFixedDeltaPosition = transform.position;
		} else {
			_notTeleported = true;
		}
	}

	void OnCollisionEnter (Collision collision) {
		// Wall and wall-fragment hits show a hit effect nudged 0.01 along the collider's negative
		// right axis and play a random bounce sound. They do not reset the countdown.
		if (collision.collider.CompareTag ("Wall")) {
			PoolingController.instance.ShowStandardBallParticleSystemHit (collision.contacts [0].point + collision.collider.gameObject.transform.right * -0.01f, transform.rotation);
			UI.instance.PlaySound (AudioClipsSingleton.WallBounceSounds [Random.Range (0, AudioClipsSingleton.WallBounceSounds.Length)]);
			return;
		} else if (collision.collider.CompareTag ("WallFragment")) {
			PoolingController.instance.ShowStandardBallParticleSystemHit (collision.contacts [0].point + collision.collider.gameObject.transform.right * -0.01f, transform.rotation);
			UI.instance.PlaySound (AudioClipsSingleton.WallBounceSounds [Random.Range (0, AudioClipsSingleton.WallBounceSounds.Length)]);
			return;
		} else if (collision.collider.CompareTag ("Destructible")) {
			// Only destructible hits keep the ball alive here: they run the bounce tutorial and
			// refill the countdown.
			PlayerTutorial.BounceTutorial (transform);
			ResetTimer ();

			// The DestructibleMain component may sit on the hit collider's object or on its
			// parent; the parent is checked second.
			DestructibleMain destr = collision.collider.gameObject.GetComponent<DestructibleMain> ();
			if (destr == null) {
				destr = collision.collider.gameObject.transform.parent.gameObject.GetComponent<DestructibleMain> ();
			}
			// In destroy mode the target is destroyed and scored with false as the second
			// argument. Otherwise the score passes true only for the main ball, and the ball
			// speeds up by 10%, for example from 10 to 11.
			if (_destroyDestructiblesWhenColliding) {
				World.instance.AddScore (destr.Points, false, destr.transform.position, true, false);
				destr.DestructibleDestroyed (500f, transform.position, 5f);
				// A destructible's own bounce sounds take priority over the default set.
				if (destr.NonDefaultDestructibleBounceSounds.Length > 0) {
					UI.instance.PlaySound (destr.NonDefaultDestructibleBounceSounds [Random.Range (0, destr.NonDefaultDestructibleBounceSounds.Length)]);
				} else {
					UI.instance.PlaySound (AudioClipsSingleton.DestructibleDefaultBounceSounds [Random.Range (0, AudioClipsSingleton.DestructibleDefaultBounceSounds.Length)]);
				}
			} else {
				World.instance.AddScore (destr.Points, !_IsArtificial, destr.transform.position, true, false);
				_BallRigidbody.velocity *= 1.1f;
				if (destr.NonDefaultDestructibleBounceSounds.Length > 0) {
					UI.instance.PlaySound (destr.NonDefaultDestructibleBounceSounds [Random.Range (0, destr.NonDefaultDestructibleBounceSounds.Length)]);
				} else {
					UI.instance.PlaySound (AudioClipsSingleton.DestructibleDefaultBounceSounds [Random.Range (0, AudioClipsSingleton.DestructibleDefaultBounceSounds.Length)]);
				}
			}
			return;
		}
	}

	public void ResetTimer () {
		// Only raises the timer to the maximum, so time added through AddToTimer is kept. The UI
		// warning is hidden in every case.
		if (_timerUntilNextHit < TIMER_UNTIL_NEXT_HIT_MAX) {
			_timerUntilNextHit = TIMER_UNTIL_NEXT_HIT_MAX;
		}
		UI.instance.EndGameTimer (false);
	}

	public void AddToTimer (float amount) {
		// No clamp is applied; a negative amount shortens the countdown.
		_timerUntilNextHit += amount;
	}

	public void ArrivedInsideTheRoom () {
		// Acts only on the first call after the ball left a room, so repeated arrival calls do
		// nothing.
		if (!_isInsideRoom) {
			// Rebuilds the mesh and restores scale, mass and constraints before play starts.
			ResetBall (false);
			_ShadowProjector.orthographicSize = SHADOW_ORTOGRAPHIC_SIZE;
			_ShadowProjector.nearClipPlane = SHADOW_NEAR_CLIP_PLANE;
			_isInsideRoom = true;
			_BallCollider.isTrigger = false;
			_BallShadowRotation.SetRotation (World.instance.Light.transform.rotation);
			_BallShadowRotation.gameObject.SetActive (true);

			// Tutorial and quest hooks for the new room; then one tear-through room is used up if
			// any remain.
			PlayerTutorial.FlipperTutorial ();
			PlayerQuestsController.NewRoom ();
			if (_tearThroughRooms > 0) {
				World.instance.NextRoom (true);
				_tearThroughRooms--;
			}
			_ballMesh.ArrivedInsideTheRoom ();
			// A ball that carries a rider shows the guard bonus on every room arrival.
			if (_rider != null) {
				UI.instance.ShowGuardBonus ();
			}
			// The entry velocity does not depend on the previous velocity. With mass 1, which
			// ResetBall has just restored, an impulse of 50 gives exactly 50 units/s along +x, the
			// same as the speed cap.
			_BallRigidbody.velocity = Vector3.zero;
			_BallRigidbody.AddForce (Vector3.right * 50f, ForceMode.Impulse);
			// Reseeds the cast origin after the kinematic arrival.
			_previousFixedDeltaPosition = transform.position;
		}
	}

	public void Shoot (float power) {
		// Launches the ball into the current room from outside: it is detached, kept across scene
		// loads, placed 5 units left of and 0.5 above the entry point, and given a velocity of
		// power along +x. ArrivedInsideTheRoom later treats it as having entered.
		_isInsideRoom = false;
		_BallCollider.enabled = true;
		transform.SetParent (null, true);
		DontDestroyOnLoad (gameObject);
		_BallRigidbody.isKinematic = false;
		transform.position = World.instance.CurrentRoom.RoomEntryDestination.position + Vector3.left * 5f + Vector3.up * 0.5f;
		Instantiate (PrefabController.FlyingInDoor, World.instance.CurrentRoom.RoomEntryDestination.position, Quaternion.identity);
		_BallRigidbody.velocity = Vector3.right * power;
		ResetBall (false);
	}

	public bool Special () {
		// A kinematic ball (frozen, held or in transition) cannot use its special. The false
		// result tells the caller that nothing was spent.
		if (_BallRigidbody.isKinematic) {
			return false;
		}
		PlayerMain.instance.PlayerCamera.ShakeForTime (HAIL_WHOLE_LENGTH);
		_ballMesh.Special ();
		ResetTimer ();
		// Dispatches on the type ResetBall took from the current ball. Radii and durations add the
		// matching upgrade amounts to base values.
		if (_ballSpecialType == BallSpecialType.standard) {
			BasicSpecial (2f + PlayerUpgradesController.Current_ExplosionRangeModifier ().UpgradeAmountFloat);
		} else if (_ballSpecialType == BallSpecialType.clone) {
			BasicSpecial (2f + PlayerUpgradesController.Current_ExplosionRangeModifier ().UpgradeAmountFloat);
			// The clone special kicks this ball by 25 * 1.5 = 37.5 in a random direction before
			// copying its velocity, so the clones start with the kicked velocity. It spawns 1 +
			// AdditionalClones artificial balls, and each explodes with radius 0.5 after 4 s.
			Vector3 rng = new Vector3 (Random.Range (-1f, 1f), Random.Range (-1f, 1f), Random.Range (-1f, 1f));
			rng = rng.normalized * STANDARD_EXPLOSION_VELOCITY_MODIFIER * 1.5f;
			_BallRigidbody.AddForce (rng, ForceMode.Impulse);
			GameObject tmp = Instantiate (PrefabController.ArtificialBall, transform.position, transform.rotation);
			PlayerBall tmpBall = tmp.GetComponent<PlayerBall> ();
			tmpBall.CopyVelocityFrom (this);
			tmpBall.ClusterBomb (4f, 0.5f, true);
			for (int i = 0; i < PlayerUpgradesController.Current_Clone_AdditionalClones ().UpgradeAmountInt; i++) {
				tmp = Instantiate (PrefabController.ArtificialBall, transform.position, transform.rotation);
				tmpBall = tmp.GetComponent<PlayerBall> ();
				tmpBall.CopyVelocityFrom (this);
				tmpBall.ClusterBomb (4f, 0.5f, true);
			}
		} else if (_ballSpecialType == BallSpecialType.cluster) {
			// The cluster special spawns the same number of balls as the clone special. The first
			// bomb explodes after 2 s, the extra ones after 3 s, and all use the default radius of
			// 2.
			GameObject tmpMesh = Instantiate (PrefabController.Balls [UI.instance.CurrentBall].VisualEffects [1], transform.position, transform.rotation);
			Vector3 rng = new Vector3 (Random.Range (-1f, 1f), Random.Range (-1f, 1f), Random.Range (-1f, 1f));
			rng = rng.normalized * STANDARD_EXPLOSION_VELOCITY_MODIFIER * 1.5f;
			_BallRigidbody.AddForce (rng, ForceMode.Impulse);
			GameObject tmp = Instantiate (PrefabController.ArtificialBall, transform.position, transform.rotation);
			PlayerBall tmpBall = tmp.GetComponent<PlayerBall> ();
			tmpBall.CopyVelocityFrom (this);
			tmpBall.ClusterBomb (2f);
			for (int i = 0; i < PlayerUpgradesController.Current_Clone_AdditionalClones ().UpgradeAmountInt; i++) {
				tmp = Instantiate (PrefabController.ArtificialBall, transform.position, transform.rotation);
				tmpBall = tmp.GetComponent<PlayerBall> ();
				tmpBall.CopyVelocityFrom (this);
				tmpBall.ClusterBomb (3f, 2f);
			}
		} else if (_ballSpecialType == BallSpecialType.storm) {
			// The ball stays frozen for 0.15 * (3 + n) seconds while the same number of lightnings
			// fire 0.15 s apart, so both coroutines finish together. The velocity from before the
			// freeze comes back as an impulse.
			StartCoroutine (StopInPlaceAndShootCoroutine (STORM_LIGHTNING_ONE_LENGTH * (3 + PlayerUpgradesController.Current_Lightning_AdditionalLightnings ().UpgradeAmountInt), 
				_BallRigidbody.velocity));
			StartCoroutine (StormCoroutine (3 + PlayerUpgradesController.Current_Lightning_AdditionalLightnings ().UpgradeAmountInt, STORM_LIGHTNING_ONE_LENGTH));
		} else if (_ballSpecialType == BallSpecialType.tornado) {
			// Tornado length is 5 s plus the special-length upgrade.
			StartCoroutine (TornadoCoroutine (5f + PlayerUpgradesController.Current_SpecialLengthModifier ().UpgradeAmountFloat));
		} else if (_ballSpecialType == BallSpecialType.wave) {
			// The ball freezes for 1 + n seconds while the waves spawn one per second, then leaves
			// with a random 37.5 impulse.
			Vector3 rng = new Vector3 (Random.Range (-1f, 1f), Random.Range (-1f, 1f), Random.Range (-1f, 1f));
			rng = rng.normalized * STANDARD_EXPLOSION_VELOCITY_MODIFIER * 1.5f;
			StartCoroutine (StopInPlaceAndShootCoroutine (WAVE_TIME_LENGTH * (1 + PlayerUpgradesController.Current_Wave_AdditionalWaves ().UpgradeAmountInt), rng));
			StartCoroutine (SpawnWaveCoroutine (1 + PlayerUpgradesController.Current_Wave_AdditionalWaves ().UpgradeAmountInt, WAVE_TIME_LENGTH));
		} else if (_ballSpecialType == BallSpecialType.pulse) {
			// The pulse special gives 3 + n explosions of radius 1.4, one second apart.
			StartCoroutine (PulseCoroutine (1f, 3 + PlayerUpgradesController.Current_Pulse_AdditionalPulses ().UpgradeAmountInt));
		} else if (_ballSpecialType == BallSpecialType.grow) {
			// Stops a running grow special first, so the two do not fight over scale and mass. The
			// new one grows from whatever scale the ball has now.
			StopCoroutine (_GrowSpecialCoroutine);
			_GrowSpecialCoroutine = GrowSpecialCoroutine (2f + PlayerUpgradesController.Current_Grow_AdditionalGrowth ().UpgradeAmountFloat, 
				3f + PlayerUpgradesController.Current_SpecialLengthModifier ().UpgradeAmountFloat);
			StartCoroutine (_GrowSpecialCoroutine);
		} else if (_ballSpecialType == BallSpecialType.inferno) {
			// Inferno: an impulse of 50 along forward, then a 1.5x speed boost. The first flame is
			// turned 180 degrees about local x, so it points backward; it also gets the ball's
			// effects [0] and [1].
			_BallRigidbody.AddForce (transform.forward * PlayerBall.STANDARD_EXPLOSION_VELOCITY_MODIFIER * 2, ForceMode.Impulse);
			_BallRigidbody.velocity *= 1.5f;
			GameObject tmp = Instantiate (PrefabController.Inferno, transform.position, transform.rotation);
			tmp.transform.SetParent (transform, true);
			tmp.transform.Rotate (new Vector3 (180, 0, 0));
			GameObject tmpMesh = Instantiate (PrefabController.Balls [UI.instance.CurrentBall].VisualEffects [0], tmp.transform.position, tmp.transform.rotation);
			tmpMesh.transform.SetParent (tmp.transform, true);
			tmpMesh = Instantiate (PrefabController.Balls [UI.instance.CurrentBall].VisualEffects [1], tmp.transform.position, tmp.transform.rotation);
			tmpMesh.transform.SetParent (tmp.transform, true);
			Destroy (tmp, INFERNO_WHOLE_LENGTH + PlayerUpgradesController.Current_SpecialLengthModifier ().UpgradeAmountFloat);
			// Extra flame i is turned by 180 + 90 * (i + 1) degrees: 270, then 360 (forward), then
			// 450 (90). The flames fan out in 90 degree steps. All are parented to the ball and
			// destroyed after 3 s plus the length upgrade.
			for (int i = 0; i < PlayerUpgradesController.Current_Inferno_AdditionalFlames ().UpgradeAmountInt; i++) {
				tmp = Instantiate (PrefabController.Inferno, transform.position, transform.rotation);
				tmp.transform.SetParent (transform, true);
				tmp.transform.Rotate (new Vector3 (180 + (90 * (i + 1)), 0, 0));
				tmpMesh = Instantiate (PrefabController.Balls [UI.instance.CurrentBall].VisualEffects [1], tmp.transform.position, tmp.transform.rotation);
				tmpMesh.transform.SetParent (tmp.transform, true);
				Destroy (tmp, INFERNO_WHOLE_LENGTH + PlayerUpgradesController.Current_SpecialLengthModifier ().UpgradeAmountFloat);
			}
		} else if (_ballSpecialType == BallSpecialType.blackHole) {
			// Black hole: range 2, time 2, pull factor 20. No upgrade changes these values.
			StartCoroutine (BlackHoleCoroutine (2f, 2f, 20f));
		} else if (_ballSpecialType == BallSpecialType.tentaclePlant) {
			// Tentacle plant: range 1, time 2 plus the length upgrade, force factor 5.
			StartCoroutine (TentaclePlantCoroutine (1f, 2f + PlayerUpgradesController.Current_SpecialLengthModifier ().UpgradeAmountFloat, 5f));
		}
		// Returns true for every non-kinematic ball, including special types not listed above.
		return true;
	}

	/// <summary>
	/// Runs on the spawned ball itself, so Destroy(gameObject) in the coroutine removes that ball
	/// and not the one that spawned it.
	/// </summary>
	void ClusterBomb (float timeToLast, float radius = 2f, bool isClone = false) {
		StartCoroutine (ClusterBombCoroutine (timeToLast, radius, isClone));
	}

	/// <summary>
	/// Spawns hailCount hail objects at the ball's position and rotation.
	/// </summary>
	void Hail (float timeLasting, int hailCount) {
		for (int i = 0; i < hailCount; i++) {
			Instantiate (PrefabController.Hail, transform.position, transform.rotation);
		}
	}

	/// <summary>
	/// Tornado: a tornado object is parented to the ball for timeToLast seconds. The ball is
	/// stopped, held at its current height and nudged sideways.
	/// </summary>
	private IEnumerator TornadoCoroutine (float timeToLast) {
		GameObject tmp = Instantiate (PrefabController.Tornado, transform.position, Quaternion.identity);
		Destroy (tmp, timeToLast);
		GameObject tmpMesh = Instantiate (PrefabController.Balls [UI.instance.CurrentBall].VisualEffects [1], tmp.transform.position, tmp.transform.rotation);
		tmpMesh.transform.SetParent (tmp.transform, true);
		tmp.transform.SetParent (transform, true);
		_BallRigidbody.velocity = Vector3.zero;
		Vector3 rng = new Vector3 (Random.Range (-1f, 1f), 0, Random.Range (-1f, 1f));
		rng = rng.normalized * 1.5f;
		_BallRigidbody.constraints = RigidbodyConstraints.FreezePositionY;
		_BallRigidbody.AddForce (rng, ForceMode.Impulse);
		// Each frame adds a 0.5 horizontal impulse, plus a second one while the speed is below 10,
		// and refills the countdown. The loop ends once the frame times add up to timeToLast.
		while (timeToLast > 0) {
			rng = new Vector3 (Random.Range (-1f, 1f), 0, Random.Range (-1f, 1f));
			rng = rng.normalized * 0.5f;
			_BallRigidbody.AddForce (rng, ForceMode.Impulse);
			timeToLast -= Time.deltaTime;
			if (_BallRigidbody.velocity.magnitude < 10f) {
				rng = new Vector3 (Random.Range (-1f, 1f), 0, Random.Range (-1f, 1f));
				rng = rng.normalized * 0.5f;
				_BallRigidbody.AddForce (rng, ForceMode.Impulse);
			}
			ResetTimer ();
			yield return new WaitForEndOfFrame ();
		}
		ResetTimer ();
		// Frees the height lock, waits 0.2 s, then throws the ball in a random direction with an
		// impulse of 37.5.
		_BallRigidbody.constraints = RigidbodyConstraints.None;
		yield return new WaitForSeconds (0.2f);
		ResetTimer ();
		rng = new Vector3 (Random.Range (-1f, 1f), Random.Range (-1f, 1f), Random.Range (-1f, 1f));
		rng = rng.normalized * STANDARD_EXPLOSION_VELOCITY_MODIFIER * 1.5f;
		_BallRigidbody.AddForce (rng, ForceMode.Impulse);
	}

	/// <summary>
	/// Explodes with radius 2 at the start and again at the end.
	/// </summary>
	private IEnumerator GrowSpecialCoroutine (float scaleModifier, float timeToLast) {
		BasicSpecial (2f);
		Vector3 targetScale = _StartScale * scaleModifier;
		GameObject tmp = Instantiate (PrefabController.Balls [UI.instance.CurrentBall].VisualEffects [1], transform.position, Quaternion.identity);
		tmp.transform.localScale = targetScale;
		tmp.transform.SetParent (transform, true);
		Destroy (tmp, timeToLast);
		// Growth checks x only and moves at 10 scale units per second. Going from 0.3 to 0.6 on
		// each axis is a vector change of about 0.52, so growth takes roughly 0.05 s.
		while (transform.localScale.x < targetScale.x) {
			transform.localScale = Vector3.MoveTowards (transform.localScale, targetScale, Time.deltaTime * 10);
			yield return new WaitForEndOfFrame ();
		}
		// Only at full size does the ball smash destructibles, with mass multiplied by
		// scaleModifier (2 for the base special). Both revert after timeToLast, and then the ball
		// shrinks back.
		_destroyDestructiblesWhenColliding = true;
		_BallRigidbody.mass = scaleModifier * _startMass;
		yield return new WaitForSeconds (timeToLast);
		_destroyDestructiblesWhenColliding = false;
		_BallRigidbody.mass = _startMass;
		while (transform.localScale.x > _StartScale.x) {
			transform.localScale = Vector3.MoveTowards (transform.localScale, _StartScale, Time.deltaTime * 10);
			yield return new WaitForEndOfFrame ();
		}
		BasicSpecial (2f);
	}

	private IEnumerator BlackHoleCoroutine (float range, float timeToLast, float force) {
		// The rotation is cleared so the effect spawned next is not tilted.
		transform.rotation = Quaternion.identity;
		GameObject tmp = Instantiate (PrefabController.Balls [UI.instance.CurrentBall].VisualEffects [1], transform.position, Quaternion.identity);
		tmp.transform.localScale = Vector3.one * range;
		tmp.transform.SetParent (transform, true);
		Destroy (tmp, timeToLast);
		// The ball stays frozen for 2.2 s and then gets back the velocity it had before.
		StartCoroutine (StopInPlaceAndShootCoroutine (BLACKHOLE_WHOLE_LENGTH + 0.2f, _BallRigidbody.velocity));
		float time = 0;
		while (time < timeToLast) {
			// Each physics step pulls every destructible in range toward the ball by its offset
			// times force. At 1.5 units away with force 20, the pull is 30.
			Collider[] objectsInRange = Physics.OverlapSphere (transform.position, range, _DestructiblesMask);
			foreach (Collider obj in objectsInRange) {
				if (obj.CompareTag ("Destructible")) {
					DestructibleMain tmpDest = obj.GetComponent<DestructibleMain> ();
					if (tmpDest == null) {
						tmpDest = obj.transform.parent.gameObject.GetComponent<DestructibleMain> ();
					}
					tmpDest.SendForce ((transform.position - tmpDest.transform.position) * force);
				}
			}
			// Time advances by the fixed step, matching the WaitForFixedUpdate yield.
			time += Time.fixedDeltaTime;
			yield return new WaitForFixedUpdate ();
		}
		yield return new WaitForFixedUpdate ();
		// One more step after the pull, the hole ends with an explosion of radius range.
		BasicSpecial (range);
	}

	private IEnumerator TentaclePlantCoroutine (float range, float timeToLast, float force) {
		GameObject tmp = Instantiate (PrefabController.Balls [UI.instance.CurrentBall].VisualEffects [1], transform.position, Quaternion.identity);
		tmp.transform.localScale = Vector3.one * range;
		tmp.transform.SetParent (transform, true);
		Destroy (tmp, timeToLast);
		// Throws the ball backward with an impulse of 50 and turns on destroy mode for the whole
		// special.
		_BallRigidbody.AddForce (-1 * transform.forward * PlayerBall.STANDARD_EXPLOSION_VELOCITY_MODIFIER * 2, ForceMode.Impulse);
		_destroyDestructiblesWhenColliding = true;
		float time = 0;
		while (time < timeToLast) {
			// Each physics step pulls in and destroys every destructible within range.
			Collider[] objectsInRange = Physics.OverlapSphere (transform.position, range, _DestructiblesMask);
			foreach (Collider obj in objectsInRange) {
				if (obj.CompareTag ("Destructible")) {
					DestructibleMain tmpDest = obj.GetComponent<DestructibleMain> ();
					if (tmpDest == null) {
						tmpDest = obj.transform.parent.gameObject.GetComponent<DestructibleMain> ();
					}
					tmpDest.SendForce ((transform.position - tmpDest.transform.position) * force);
					tmpDest.DestructibleDestroyed (0f, transform.position, 0f);
				}
			}
			time += Time.fixedDeltaTime;
			yield return new WaitForFixedUpdate ();
		}
		yield return new WaitForFixedUpdate ();
		_destroyDestructiblesWhenColliding = false;
		// At the end, what is left in range is pushed away, using the pull formula in the opposite
		// direction.
		Collider[] push = Physics.OverlapSphere (transform.position, range, _DestructiblesMask);
		foreach (Collider obj in push) {
			if (obj.CompareTag ("Destructible")) {
				DestructibleMain tmpDest = obj.GetComponent<DestructibleMain> ();
				if (tmpDest == null) {
					tmpDest = obj.transform.parent.gameObject.GetComponent<DestructibleMain> ();
				}
				tmpDest.SendForce ((tmpDest.transform.position - transform.position) * force);
			}
		}
	}

	private IEnumerator ClusterBombCoroutine (float timeToLast, float radius, bool isClone) {
		// After the delay a clone explodes with the ball's effect [1] scaled to the radius, and
		// other balls use the default effect. Both then destroy this ball.
		yield return new WaitForSeconds (timeToLast);
		if (isClone) {
			BasicSpecial (radius, PrefabController.Balls [UI.instance.CurrentBall].VisualEffects [1]);
		} else {
			BasicSpecial (radius);
		}
		Destroy (gameObject);
	}

	private IEnumerator SpawnWaveCoroutine (int times, float waveTime) {
		// The first wave keeps identity rotation. Later waves tilt randomly up to 90 degrees on
		// each axis. times counts the first wave, so times = 2 spawns waves at 0 s and 1 s.
		GameObject tmp = Instantiate (PrefabController.Wave, transform.position, transform.rotation);
		tmp.transform.rotation = Quaternion.identity;
		GameObject tmpMesh = Instantiate (PrefabController.Balls [UI.instance.CurrentBall].VisualEffects [1], tmp.transform.position, tmp.transform.rotation);
		tmpMesh.transform.SetParent (tmp.transform, true);
		yield return new WaitForSeconds (waveTime);
		for (int i = 1; i < times; i++) {
			tmp = Instantiate (PrefabController.Wave, transform.position, transform.rotation);
			tmp.transform.Rotate (new Vector3 (Random.Range (-90, 90), Random.Range (-90, 90), Random.Range (-90, 90)));
			tmpMesh = Instantiate (PrefabController.Balls [UI.instance.CurrentBall].VisualEffects [1], tmp.transform.position, tmp.transform.rotation);
			tmpMesh.transform.SetParent (tmp.transform, true);
			yield return new WaitForSeconds (waveTime);
		}
	}

	private IEnumerator PulseCoroutine (float timeBetween, int times) {
		// Explodes first and waits after, so 3 pulses fire at 0, 1 and 2 s.
		for (int i = 0; i < times; i++) {
			BasicSpecial (1.4f);
			yield return new WaitForSeconds (timeBetween);
		}
	}

	private IEnumerator StormCoroutine (int number, float timeBetweenLightnings) {
		for (int i = 0; i < number; i++) {
			// Each lightning gets a random rotation, is scaled by 1 + the size upgrade and lives
			// for twice the interval, so each one overlaps the next.
			GameObject tmp = Instantiate (PrefabController.Lightning, transform.position, transform.rotation);
			tmp.transform.Rotate (new Vector3 (Random.Range (0, 360), Random.Range (0, 360), Random.Range (0, 360)));
			GameObject tmpMesh = Instantiate (PrefabController.Balls [UI.instance.CurrentBall].VisualEffects [1], tmp.transform.position, tmp.transform.rotation);
			tmpMesh.transform.SetParent (tmp.transform, true);
			tmp.transform.localScale *= 1f + PlayerUpgradesController.Current_Lightning_Size ().UpgradeAmountFloat;
			Destroy (tmp, timeBetweenLightnings * 2);
			yield return new WaitForSeconds (timeBetweenLightnings);
		}
		// Ends the storm's freeze from this side as well, then explodes with radius 2.
		_BallCollider.enabled = true;
		_BallRigidbody.isKinematic = false;
		BasicSpecial (2f);
	}

	void BasicSpecial (float explosionRadius, GameObject visualEffect = null) {
		// Picks the visual: an explicit effect, then the ball's effect [0] if present, and
		// otherwise the generic explosion effect through StandardExplosion's flag.
		if (visualEffect != null) {
			GameObject tmp = Instantiate (visualEffect, transform.position, Quaternion.identity);
			tmp.transform.localScale = Vector3.one * explosionRadius; 
			StandardExplosion (explosionRadius, transform.position, false);
		} else if (PrefabController.Balls [UI.instance.CurrentBall].VisualEffects.Length > 0) {
			if (PrefabController.Balls [UI.instance.CurrentBall].VisualEffects [0] != null) {
				GameObject tmp = Instantiate (PrefabController.Balls [UI.instance.CurrentBall].VisualEffects [0], transform.position, Quaternion.identity);
				tmp.transform.localScale = Vector3.one * explosionRadius;
				StandardExplosion (explosionRadius, transform.position, false);
			} else {
				StandardExplosion (explosionRadius, transform.position, true);
			}
		} else {
			StandardExplosion (explosionRadius, transform.position, true);
		}
		// A slow ball first gets a random impulse of 25; then the speed is always multiplied by
		// 1.5. At a speed of 30 there is no kick and the result is 45, which Update later limits
		// to 50.
		if (_BallRigidbody.velocity.magnitude < PlayerBall.STANDARD_EXPLOSION_VELOCITY_MODIFIER) {
			Vector3 randomDirectionForce = new Vector3 (Random.Range (-1f, 1f), Random.Range (-1f, 1f), Random.Range (-1f, 1f));
			randomDirectionForce = randomDirectionForce.normalized;
			_BallRigidbody.AddForce (randomDirectionForce * STANDARD_EXPLOSION_VELOCITY_MODIFIER, ForceMode.Impulse);
		}
		_BallRigidbody.velocity *= 1.5f;
	}

	public void StandardExplosion (float explosionRadius, Vector3 center, bool visualEffect) {
		int tmpEnemyHit = 0;
		// Plays a special sound, optionally shows the generic effect, then calls
		// DestructibleDestroyed(500, center, 2 * radius) on every tagged destructible within the
		// radius, looking on the collider first and then on its parent.
		UI.instance.PlaySound (AudioClipsSingleton.SpecialSounds [Random.Range (0, AudioClipsSingleton.SpecialSounds.Length)]);
		if (visualEffect) {
			GameObject tmp = Instantiate (PrefabController.BallSpecialExplosionVisualEffect, center, Quaternion.identity);
			tmp.transform.localScale = Vector3.one * explosionRadius;
		}
		Collider[] enemiesHit = Physics.OverlapSphere (center, explosionRadius, _DestructiblesMask);
		foreach (Collider obj in enemiesHit) {
			if (obj.tag == "Destructible") {
				DestructibleMain tmpDest = obj.GetComponent<DestructibleMain> ();
				if (tmpDest != null) {
					if (tmpDest.DestructibleDestroyed (500f, center, explosionRadius * 2)) {
						tmpEnemyHit++;
						continue;
					}
				} else {
					tmpDest = obj.transform.parent.gameObject.GetComponent<DestructibleMain> ();
					if (tmpDest.DestructibleDestroyed (500f, center, explosionRadius * 2)) {
						tmpEnemyHit++;
						continue;
					}
				}
			}
		}
	}

	void CopyVelocityFrom (PlayerBall otherOne) {
		// Reads the other ball's private rigidbody directly, which works because both are
		// PlayerBall.
		_BallRigidbody.velocity = otherOne._BallRigidbody.velocity;
	}

	public void Shake () {
		// A shake refills the countdown and gives a random impulse of 18.5.
		ResetTimer ();
		UI.instance.PlaySound (AudioClipsSingleton.ShakeSounds [Random.Range (0, AudioClipsSingleton.ShakeSounds.Length)]);
		Vector3 rng = new Vector3 (Random.Range (-1f, 1f), Random.Range (-1f, 1f), Random.Range (-1f, 1f));
		rng = rng.normalized;
		_BallRigidbody.AddForce (rng * 18.5f, ForceMode.Impulse);
	}

	public void ForcedMovement (Transform forcedMovTarget, bool addRandomVelocityInTheEnd, Vector3 velocityInTheEnd) {
		// Ignored while another forced move is running or while the ball is kinematic, for example
		// frozen by a special. Update carries out the move.
		if (_forcedMovementTarget == null && !_BallRigidbody.isKinematic) {
			gameObject.SetActive (true);
			_BallRigidbody.isKinematic = true;
			_forcedMovementTarget = forcedMovTarget;
			_forcedMovementStep = Vector3.Distance (forcedMovTarget.position, transform.position);
			_addVelocityInTheEndOfForcedMovement = addRandomVelocityInTheEnd;
			_velocityInTheEndOfForcedMovement = velocityInTheEnd;
		}
	}

	public void NextRoomForcedMovement (Transform forcedMovTarget, bool forced, Vector3 halfPos) {
		// Leaves the room with the fire effect on. Setting the target to null directly cancels any
		// ordinary forced move without its end kick.
		_isInsideRoom = false;
		TurnOnFire ();
		_forcedMovementTarget = null;
		gameObject.SetActive (true);
		_BallRigidbody.isKinematic = true;
		// The whole distance fixes the speed for both legs of the trip, at 2 * distance per
		// second.
		float distance = Vector3.Distance (forcedMovTarget.position, transform.position);
		StartCoroutine (NextRoomForcedMovementCoroutine (forcedMovTarget, distance, forced, halfPos));
	}
		
	private bool _continueToNewRoom = false;

	public void KickByCharacter (Character kicker) {
		// Pushes the ball directly away from the kicker with an impulse of 10.
		Vector3 direction = (transform.position - kicker.transform.position).normalized;
		_BallRigidbody.AddForce (direction * 10f, ForceMode.Impulse);
	}
	
	/// <summary>
	/// Each frame: move to halfPos, pause there, then move on to the destination once
	/// _continueToNewRoom is set. When not forced, ChosenReward sets it after the UI summary; when
	/// forced, this coroutine sets it after 0.5 s and moves the camera.
	/// </summary>
	private IEnumerator NextRoomForcedMovementCoroutine (Transform destination, float distance, bool forced, Vector3 halfPos) {
		bool afterPause = false;
		_BallRigidbody.isKinematic = true;
		while (true) {
			ResetTimer ();
			// Cleared every frame so that Update's forced-move branch never moves the ball at the
			// same time.
			_forcedMovementTarget = null;
			if (!afterPause) {
				transform.position = Vector3.MoveTowards (transform.position, halfPos, 2 * Time.deltaTime * distance);
			} else if (_continueToNewRoom) {
				transform.position = Vector3.MoveTowards (transform.position, destination.position, 2 * Time.deltaTime * distance);
			}
			// On arrival the ball is unfrozen and given the stored end velocity, or a random kick
			// when that velocity is zero (StopForcedMovement resets it to zero). NewRoom then runs
			// the room change.
			if (Vector3.Distance (transform.position, destination.position) < 0.01f) {
				_BallRigidbody.isKinematic = false;
				if (_velocityInTheEndOfForcedMovement == Vector3.zero) {
					_BallRigidbody.AddForce ((Vector3.up * Random.Range (-1f, 1f) + Vector3.right * Random.Range (-1f, 1f) + Vector3.forward * Random.Range (-1f, 1f)) *
						STANDARD_EXPLOSION_VELOCITY_MODIFIER, ForceMode.Impulse);
				} else {
					_BallRigidbody.AddForce (_velocityInTheEndOfForcedMovement, ForceMode.Impulse);
				}
				NewRoom ();
				UI.instance.IsBetweenRooms = false;
				break;
			}
			if (Vector3.Distance (transform.position, halfPos) < 0.01f && !afterPause) {
				afterPause = true;
				if (!forced) {
					UI.instance.LastRoomSummaryStart ();
				} else {
					yield return new WaitForSeconds (0.5f);
					_continueToNewRoom = true;
					World.instance.ForceCameraToRoom ();
				}
			}
			yield return new WaitForEndOfFrame ();
		}
	}

	public void ChosenReward () {
		// Releases the transition paused at halfPos.
		_continueToNewRoom = true;
		UI.instance.SetupUICanvas (false);
	}

	public void TurnOnFire () {
		// Needs the fire effect that ResetBall builds for the main ball.
		_nextRoomParticle.SetActive (true);
	}

	public void TurnOffFire () {
		_nextRoomParticle.SetActive (false);
	}

	public void InstantTeleport (Transform forcedMovTarget, float waitFor, Vector3 velocityInTheEnd, bool hideBall) {
		// Clears the end-velocity flag first, so cancelling a forced move here adds no kick.
		_addVelocityInTheEndOfForcedMovement = false;
		StopForcedMovement ();
		transform.position = forcedMovTarget.position;
		_notTeleported = true;
		// With no wait, the velocity is set directly. Otherwise the ball is frozen, hidden or
		// visible, and the velocity is applied as an impulse when the wait ends.
		if (waitFor == 0) {
			_BallRigidbody.velocity = velocityInTheEnd;
		} else {
			if (hideBall) {
				StartCoroutine (HideInPlaceAndShootCoroutine (waitFor, velocityInTheEnd));
			} else {
				StartCoroutine (StopInPlaceAndShootCoroutine (waitFor, velocityInTheEnd));
			}
		}
		_previousFixedDeltaPosition = transform.position;
	}

	void NewRoom () {
		// Resets room score and time, hides the fire and clears _continueToNewRoom for the next
		// transition.
		UI.instance.NewRoomScoreAndTimeReset ();
		TurnOffFire ();
		_continueToNewRoom = false;
		if (_tearThroughRooms > 0) {
			World.instance.NextRoom (true);
			_tearThroughRooms--;
		}
	}

	public void StartTear () {
		// The next 5 room arrivals or room changes each skip ahead one room.
		_tearThroughRooms = 5;
	}

	public void EndGame () {
		// Freezes the ball when the game ends.
		_BallRigidbody.isKinematic = true;
	}

	public void BugPreventionShake () {
		// Moves the ball to the room entry, reseeds the cast origin, throws it with a random
		// impulse of 100 and rebuilds its mesh.
		transform.position = World.instance.CurrentRoom.RoomEntryDestination.position;
		_previousFixedDeltaPosition = transform.position;
		Vector3 rng = new Vector3 (Random.Range (-1f, 1f), Random.Range (-1f, 1f), Random.Range (-1f, 1f));
		rng = rng.normalized;
		_BallRigidbody.isKinematic = false;
		_BallRigidbody.AddForce (rng * 100f, ForceMode.Impulse);
		_BallCollider.enabled = true;
		ResetBall ();
	}

	public void StopForcedMovement () {
		// Does nothing when no forced move is active. Otherwise it unfreezes the ball, applies the
		// end kick if one was requested, then clears the end-velocity state and reseeds the cast
		// origin.
		if (_forcedMovementTarget != null) {
			_forcedMovementTarget = null;
			_BallRigidbody.isKinematic = false;
			if (_addVelocityInTheEndOfForcedMovement) {
				if (_velocityInTheEndOfForcedMovement == Vector3.zero) {
					_BallRigidbody.AddForce ((Vector3.up * Random.Range (-1f, 1f) + Vector3.right * Random.Range (-1f, 1f) + Vector3.forward * Random.Range (-1f, 1f)) * 
						STANDARD_EXPLOSION_VELOCITY_MODIFIER, ForceMode.Impulse);
				} else {
					_BallRigidbody.AddForce (_velocityInTheEndOfForcedMovement, ForceMode.Impulse);
				}
			}
			_addVelocityInTheEndOfForcedMovement = false;
			_velocityInTheEndOfForcedMovement = Vector3.zero;
			_previousFixedDeltaPosition = transform.position;
		}
	}

	public void HideUntilNextRoom () {
		// Deactivating the object also stops its coroutines. NextRoomForcedMovement and
		// ForcedMovement activate it again.
		gameObject.SetActive (false);
		ResetBall (false);
	}

	private IEnumerator HideInPlaceAndShootCoroutine (float timeToWait, Vector3 newVelocity) {
		// The ball is frozen with its collider, shadow and mesh hidden. FixedUpdate skips its cast
		// while the mesh is inactive.
		_BallRigidbody.isKinematic = true;
		_BallCollider.enabled = false;
		_BallShadowRotation.gameObject.SetActive (false);
		_ballMesh.gameObject.SetActive (false);
		yield return new WaitForSeconds (timeToWait);
		_BallCollider.enabled = true;
		_BallShadowRotation.gameObject.SetActive (true);
		_ballMesh.gameObject.SetActive (true);
		_BallRigidbody.isKinematic = false;
		_BallRigidbody.AddForce (newVelocity, ForceMode.Impulse);
	}

	private IEnumerator StopInPlaceAndShootCoroutine (float timeToWait, Vector3 newVelocity) {
		// The same freeze without hiding; the collider is off so nothing hits the frozen ball.
		_BallRigidbody.isKinematic = true;
		_BallCollider.enabled = false;
		yield return new WaitForSeconds (timeToWait);
		_BallCollider.enabled = true;
		_BallRigidbody.isKinematic = false;
		_BallRigidbody.AddForce (newVelocity, ForceMode.Impulse);
	}

	private bool _heldByBoss = false;
	public void HeldByBoss (Transform destination) {
		StartCoroutine (HeldByBossCoroutine (destination));
	}

	private IEnumerator HeldByBossCoroutine (Transform destination) {
		// The ball follows the moving destination at 4 units/s until FreeBallFromBossGrasp is
		// called, then gets a random kick.
		_BallRigidbody.isKinematic = true;
		_BallCollider.enabled = false;
		_heldByBoss = true;
		while (_heldByBoss) {
			transform.position = Vector3.MoveTowards (transform.position, destination.position, 4 * Time.deltaTime);
			yield return new WaitForEndOfFrame ();
		}
		_BallCollider.enabled = true;
		_BallRigidbody.isKinematic = false;
		_BallRigidbody.AddForce ((Vector3.up * Random.Range (-1f, 1f) + Vector3.right * Random.Range (-1f, 1f) + Vector3.forward * Random.Range (-1f,1f)) * 
			STANDARD_EXPLOSION_VELOCITY_MODIFIER, ForceMode.Impulse);
	}

	public void FreeBallFromBossGrasp () {
		_heldByBoss = false;
	}

	private IEnumerator _hitByFlipperCoroutine;
	public void HitByFlipper (Vector3 force) {
		// Each hit restarts the 5 s particle window, so repeated hits keep the particles playing.
		_BallRigidbody.AddForce (force, ForceMode.Impulse);
		StopCoroutine (_hitByFlipperCoroutine);
		_hitByFlipperCoroutine = HitByFlipperCoroutine ();
		StartCoroutine (_hitByFlipperCoroutine);
	}
	private IEnumerator HitByFlipperCoroutine () {
		_HitByFlipperParticles.Play ();
		yield return new WaitForSeconds (HIT_BY_FLIPPER_EFFECT_TIME);
		_HitByFlipperParticles.Stop ();
	}

	private Transform _rider = null;

	public void SetRider (Transform rider, Vector3 localPos = new Vector3 (), Vector3 localScale = new Vector3 ()) {
		// Parents the rider and clears its rotation. The default scale argument is zero, which
		// becomes one.
		rider.SetParent (transform, true);
		rider.localPosition = localPos;
		rider.localRotation = Quaternion.identity;
		if (localScale == Vector3.zero) {
			localScale = Vector3.one;
		}
		rider.localScale = localScale;
		_rider = rider;
	}

	public void KillRider () {
		// Destroys the rider's game object if the ball has one.
		if (_rider != null) {
			Destroy (_rider.gameObject);
		}
	}

	public void SetAsPartOfDestructible () {
		// Turns the ball into a frozen, artificial, collider-less prop and removes its timed
		// destruction so it stays in place.
		_BallRigidbody.isKinematic = true;
		_IsArtificial = true;
		_BallCollider.enabled = false;
		DestroyAfterTime script = GetComponent<DestroyAfterTime> ();
		if (script != null) {
			Destroy (script);
		}
	}

	public void ActivateFromPartOfDestructible () {
		// Puts the prop ball back into play and lets Update run the countdown for it again.
		_BallRigidbody.isKinematic = false;
		transform.SetParent (null, true);
		_BallCollider.enabled = true;
		_StuckInLaboratory = false;
	}

	public void ReadyForShootStartScreen () {
		// Re-centres the mesh parent and removes the old mesh that ChangeBall moved into the addon
		// parent.
		_BallInstanceTransformParentMain.transform.localPosition = Vector3.zero;
		if (_BallInstanceTransformParentAddon.childCount > 0) {
			Destroy (_BallInstanceTransformParentAddon.GetChild (0).gameObject);
		}
	}

	public void ChangeBall () {
		// Moves the current mesh into the addon parent, replacing anything already there, and
		// builds the newly selected ball under the main parent. The selection is also reported to
		// analytics.
		if (_ballMesh != null) {
			if (_BallInstanceTransformParentAddon.childCount > 0) {
				Destroy (_BallInstanceTransformParentAddon.GetChild (0).gameObject);
			}
			_ballMesh.transform.SetParent (_BallInstanceTransformParentAddon, true);
			_ballMesh.transform.localPosition = Vector3.zero;
		}
		GameObject meshObj = Instantiate (PrefabController.Balls [UI.instance.CurrentBall].BallMesh, transform.position, transform.rotation);
		meshObj.transform.SetParent (_BallInstanceTransformParentMain, true);
		meshObj.transform.localPosition = Vector3.zero;
		meshObj.transform.localRotation = Quaternion.identity;
		meshObj.transform.localScale = Vector3.one;
		_ballMesh = meshObj.GetComponent<PlayerBallMesh> ();
		_ballMesh.MainBall (_isInsideRoom);
		AnalyticsWrapper.Event_SelectedBallUserProperty(PrefabController.Balls[UI.instance.CurrentBall].BallName);
	}

	public void ResetBall (bool doRandom = false) {
		// Restores destroy mode, mass, scale and constraints, and reads the special type from the
		// current ball even when doRandom shows another ball's mesh.
		_destroyDestructiblesWhenColliding = false;
		_BallRigidbody.mass = _startMass;
		transform.localScale = _StartScale;
		_BallRigidbody.constraints = RigidbodyConstraints.None;
		_ballSpecialType = PrefabController.Balls [UI.instance.CurrentBall].BallSpecialType;
		if (_ballMesh != null) {
			// Destroy takes effect at the end of the frame, so the mesh can still be re-parented
			// on the next lines before it disappears.
			Destroy (_ballMesh.gameObject);
			if (_BallInstanceTransformParentAddon.childCount > 0) {
				Destroy (_BallInstanceTransformParentAddon.GetChild (0).gameObject);
			}
			_ballMesh.transform.SetParent (_BallInstanceTransformParentAddon);
			_ballMesh.transform.localPosition = Vector3.zero;
		}
		GameObject meshObj;
		if (doRandom) {
			// Chooses a random ball other than the current one by taking the next index when the
			// roll hits the current ball. With 5 balls, current ball 4 and a roll of 4, the result
			// wraps to 0.
			int rng = Random.Range (0, PrefabController.Balls.Length);
			if (rng == UI.instance.CurrentBall) {
				rng++;
				rng %= PrefabController.Balls.Length;
			}
			meshObj = Instantiate (PrefabController.Balls [rng].BallMesh, transform.position, transform.rotation);
		} else {
			meshObj = Instantiate (PrefabController.Balls [UI.instance.CurrentBall].BallMesh, transform.position, transform.rotation);
		}
		meshObj.transform.SetParent (transform, true);
		meshObj.transform.localScale = Vector3.one;
		_ballMesh = meshObj.GetComponent<PlayerBallMesh> ();
		// The main ball gets a fresh, hidden fire effect and the main look; artificial balls get
		// the artificial look.
		if (!_IsArtificial) {
			if (_nextRoomParticle != null) {
				Destroy (_nextRoomParticle.gameObject);
			}
			_nextRoomParticle = Instantiate (PrefabController.NextRoomParticle, transform.position, transform.rotation);
			_nextRoomParticle.transform.SetParent (transform, true);
			_nextRoomParticle.SetActive (false); 
			_ballMesh.MainBall (_isInsideRoom);
		} else {
			_ballMesh.ArtificialBall ();
		}
		// The special's charge cap is the ball's cost plus the faster-charge upgrade. The check
		// skips it when no World exists yet.
		if (World.instance != null) {
			World.instance.ExploChargeMax (PrefabController.Balls [UI.instance.CurrentBall].BallSpecialCost + PlayerUpgradesController.Current_FasterSpecialCharge ().UpgradeAmountInt);
		}
	}
}
