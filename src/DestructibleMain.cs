/*
 * Makes an object part of a breakable hierarchy. A root with its own Rigidbody holds child pieces
 * that have none, and each child registers with its parent on Start. Player collisions play on-hit
 * reactions, forward OnHitEvent to sibling components, and count down hits once the piece has been
 * marked destroyable. Explosions call DestructibleDestroyed, which gives a piece physics,
 * reparents it under the world's destructibles parent and tells its parent through RemovePart.
 * RemovePart broadcasts OnPieceBrokenEvent and OnBrokenEvent to listener components and rolls once
 * for loot. Collisions are ignored for the first second after Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DestructibleMain : MonoBehaviour
{
    [SerializeField]
    private Rigidbody _DestructibleRigidbody;
    [SerializeField]
    private float _DestructibleRigidbodyWeight = 1f;
    [SerializeField]
    private int _Points = 10;
    public int Points
    {
        get
        {
            return _Points;
        }
    }
    [SerializeField]
    private int _HitsToRemove = 2;
    [SerializeField]
    private bool _Immovable;
    public bool Immovable
    {
        get
        {
            return _Immovable;
        }
    }
    [SerializeField]
    private bool _Hanging;
    public bool Hanging
    {
        get
        {
            return _Hanging;
        }
    }
    [SerializeField]
    private Animation _OnHitAnimation;
    [SerializeField]
    private bool _OnHitAnimationDoOnce;
    [SerializeField]
    private bool _OnHitSpecialEventOnlyOnce = true;
    [SerializeField]
    private GameObject _OnHitSpecialEventTarget;
    private bool _onHitAnimationDone;
    private bool _onHitSpecialEventDone;
    /// <summary>
    /// Player hits only count down _HitsToRemove after this is set. It is set by an explosion, by
    /// the last child being removed, or by DestructibleDestroyed on a movable, non-hanging leaf.
    /// </summary>
    private bool _canBeDestroyed;
    private bool _dropdownDone;
    /// <summary>
    /// Blocks OnCollisionEnter until LiftStartCollisionLock runs one second after Start.
    /// </summary>
    private bool _startCollisionLock = true;
    [SerializeField]
    private AudioClip[] _NonDefaultDestructibleBounceSounds;
    public AudioClip[] NonDefaultDestructibleBounceSounds
    {
        get
        {
            return _NonDefaultDestructibleBounceSounds;
        }
    }
    [SerializeField]
    private AudioClip[] _NonDefaultDestructibleDestructionSounds;
    [SerializeField]
    private bool _HangingQuest;

    private DestructibleMain _parentDestructible;
    /// <summary>
    /// Makes the shake and diamond rolls happen only on the first piece removal.
    /// </summary>
    private bool _wasExplodedOnce;
    /// <summary>
    /// Child pieces registered through AddChildDestructible. When it becomes empty, the parent
    /// counts as fully broken.
    /// </summary>
    private List<DestructibleMain> _childDestructibles = new List<DestructibleMain>();

    void Start()
    {
        Invoke("LiftStartCollisionLock", 1f);
        // Without its own Rigidbody the object is treated as a child piece, so its transform
        // parent must carry a DestructibleMain. Pieces worth 20 points or more are also registered
        // with the current room.
        if (_DestructibleRigidbody == null)
        {
            _parentDestructible = transform.parent.GetComponent<DestructibleMain>();
            _parentDestructible.AddChildDestructible(this);

            if (_Points >= 20)
            {
                World.instance.CurrentRoom.AddDestructible(this);
            }
        }
        else
        {
            if (_Hanging)
            {
                // A hanging root stays kinematic until something knocks it loose.
                _DestructibleRigidbody.isKinematic = true;
            }
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if(_startCollisionLock)
        {
            return;
        }

        // Any collision, not only with the player, releases a hanging body unless it is immovable.
        if (_Hanging && !_Immovable && _DestructibleRigidbody != null)
        {
            _DestructibleRigidbody.isKinematic = false;
            _DestructibleRigidbody.useGravity = true;
            _Hanging = false;
        }

        if (collision.collider.CompareTag("Player"))
        {
            if (_OnHitAnimation != null)
            {
                // The animation replays on every hit unless DoOnce is set, in which case it plays
                // on the first only. Stop before Play restarts it from the beginning.
                if (!_OnHitAnimationDoOnce || !_onHitAnimationDone)
                {
                    _onHitAnimationDone = true;
                    _OnHitAnimation.Stop();
                    _OnHitAnimation.Play();
                }
            }
            if (_OnHitSpecialEventTarget != null)
            {
                if (!_OnHitSpecialEventOnlyOnce || !_onHitSpecialEventDone)
                {
                    _onHitSpecialEventDone = true;
                    _OnHitSpecialEventTarget.SendMessage("OnHitEvent");
                }
            }
            gameObject.SendMessage("OnHitEvent", SendMessageOptions.DontRequireReceiver);
            if (_canBeDestroyed)
            {
                // Example with _HitsToRemove 2: the first counted hit leaves 1, the second reaches
                // 0. OnDisappearEvent is then sent and the object is destroyed 0.01 s later.
                _HitsToRemove--;
                if (_HitsToRemove <= 0)
                {
                    gameObject.SendMessage("OnDisappearEvent", SendMessageOptions.DontRequireReceiver);
                    Destroy(gameObject, 0.01f);
                }
            }
        }

        // The hanging quest is reported once, on the first collision after the lock with any
        // collider.
        if (_HangingQuest)
        {
            _HangingQuest = false;
            PlayerQuestsController.HitHanging();
        }
    }

    /// <summary>
    /// Returns true only when a piece with a parent is broken off, so the caller can count it.
    /// Being parented under World.instance.DestructiblesParent marks a piece as already detached.
    /// Later explosions then skip the detaching branch and only unhang and push it.
    /// </summary>
    public bool DestructibleDestroyed(float forceAmount, Vector3 explosionPosition, float explosionRadius)
    {
        bool bCount = false;
        if (transform.parent != World.instance.DestructiblesParent)
        {
            if (_NonDefaultDestructibleDestructionSounds.Length > 0)
            {
                UI.instance.PlaySound(_NonDefaultDestructibleDestructionSounds[Random.Range(0, _NonDefaultDestructibleDestructionSounds.Length)]);
            }
            else
            {
                UI.instance.PlaySound(AudioClipsSingleton.DestructibleDefaultDestructionSounds[Random.Range(0, AudioClipsSingleton.DestructibleDefaultDestructionSounds.Length)]);
            }

            // Child pieces get a Rigidbody on demand so they can fly off.
            if (_DestructibleRigidbody == null)
            {
                _DestructibleRigidbody = gameObject.AddComponent<Rigidbody>();
            }
            if (_DestructibleRigidbody)
            {
                _DestructibleRigidbody.mass = _DestructibleRigidbodyWeight;
                _DestructibleRigidbody.drag = 0.1f;
                _DestructibleRigidbody.useGravity = true;
                _DestructibleRigidbody.isKinematic = false;
            }

            World.instance.CurrentRoom.DestructibleDestroyedByExplosion(this);
            _canBeDestroyed = true;

            if (_parentDestructible != null)
            {
                _parentDestructible.RemovePart(this);
                World.instance.ComboUp();
                bCount = true;
            }
            transform.SetParent(World.instance.DestructiblesParent, true);
        }
        else
        {
            if (_Hanging && _DestructibleRigidbody != null)
            {
                _DestructibleRigidbody.isKinematic = false;
                _DestructibleRigidbody.useGravity = true;
                _Hanging = false;
            }
        }
        gameObject.SendMessage("OnHitWithExplosion", SendMessageOptions.DontRequireReceiver);

        // A movable, non-hanging leaf becomes destroyable by player hits even if it was already
        // detached.
        if (_childDestructibles.Count <= 0 && !_Immovable && !_Hanging)
        {
            _canBeDestroyed = true;
        }

        // The radius is doubled. DestructibleBreakOnImpact passes force 10 and radius 2, so the
        // force acts within 4 units.
        _DestructibleRigidbody.AddExplosionForce(forceAmount, explosionPosition, explosionRadius * 2f);
        return bCount;
    }

    /// <summary>
    /// Applies an impulse to the nearest Rigidbody by walking up through parent DestructibleMain
    /// components. It stops silently if a parent has none.
    /// </summary>
    public void SendForce(Vector3 force)
    {
        if (_DestructibleRigidbody != null)
        {
            _DestructibleRigidbody.AddForce(force, ForceMode.Impulse);
        }
        else
        {
            DestructibleMain parentDestructible;
            parentDestructible = transform.parent.gameObject.GetComponent<DestructibleMain>();

            if (parentDestructible != null)
            {
                parentDestructible.SendForce(force);
            }
        }
    }

    public void Freed()
    {
        if (_NonDefaultDestructibleDestructionSounds.Length > 0)
        {
            UI.instance.PlaySound(_NonDefaultDestructibleDestructionSounds[Random.Range(0, _NonDefaultDestructibleDestructionSounds.Length)]);
        }
        else
        {
            UI.instance.PlaySound(AudioClipsSingleton.DestructibleDefaultDestructionSounds[Random.Range(0, AudioClipsSingleton.DestructibleDefaultDestructionSounds.Length)]);
        }

        transform.SetParent(World.instance.DestructiblesParent, true);
        _DestructibleRigidbody.isKinematic = false;
        _DestructibleRigidbody.useGravity = true;
    }

    public void ExitDrain(Transform forcedMovTarget)
    {
        if (!_Immovable && _DestructibleRigidbody != null)
        {
            StartCoroutine(ExitDrainCoroutine(forcedMovTarget));
        }
    }

    /// <summary>
    /// Holds the body kinematic and moves it for at most 10 physics steps. Each step is 10 ×
    /// fixedDeltaTime × the starting distance. With a 0.02 s step that is one fifth of the
    /// distance, so about five steps arrive. It breaks early within 0.2 units, then hands the body
    /// back to physics.
    /// </summary>
    IEnumerator ExitDrainCoroutine(Transform forcedMovTarget)
    {
        gameObject.SetActive(true);
        _DestructibleRigidbody.isKinematic = true;
        float forcedMovementStep = Vector3.Distance(forcedMovTarget.position, transform.position);
        for (int i = 0; i < 10; i++)
        {
            yield return new WaitForFixedUpdate();
            transform.position = Vector3.MoveTowards(transform.position, forcedMovTarget.position, 10f * Time.fixedDeltaTime * forcedMovementStep);
            if (Vector3.Distance(transform.position, forcedMovTarget.position) < 0.2f)
            {
                break;
            }
        }
        _DestructibleRigidbody.isKinematic = false;
    }

    void LiftStartCollisionLock()
    {
        _startCollisionLock = false;
    }

    /// <summary>
    /// Immovable objects are always kinematic. Movable ones are kinematic only while hanging.
    /// </summary>
    void Setup()
    {
        if (_DestructibleRigidbody != null)
        {
            _DestructibleRigidbody.mass = _DestructibleRigidbodyWeight;
            if (!_Immovable)
            {
                _DestructibleRigidbody.isKinematic = _Hanging;
            }
            else
            {
                _DestructibleRigidbody.isKinematic = true;
            }
        }
    }

    public void EndGame()
    {
        _DestructibleRigidbody.isKinematic = true;
    }

    #region For copying
    /// <summary>
    /// Copies the movement flags and special-event target from another destructible. It then
    /// reapplies the Rigidbody state through Setup. A null source changes nothing.
    /// </summary>
    public void SetFromAnotherDestructible(DestructibleMain oneToCopyFrom)
    {
        if (oneToCopyFrom != null)
        {
            _Immovable = oneToCopyFrom.Immovable;
            _Hanging = oneToCopyFrom.Hanging;
            _OnHitSpecialEventTarget = oneToCopyFrom._OnHitSpecialEventTarget;
            Setup();
        }
    }
    #endregion

    #region For parents
    public void AddChildDestructible(DestructibleMain newChild)
    {
        _childDestructibles.Add(newChild);
    }

    /// <summary>
    /// Sends OnPieceBrokenEvent for every removed child. Removing the last child also sends
    /// OnBrokenEvent and, unless immovable, lets player hits destroy this parent.
    /// </summary>
    public void RemovePart(DestructibleMain removedChild)
    {
        _childDestructibles.Remove(removedChild);
        if (_childDestructibles.Count <= 0)
        {
            if (!_Immovable)
            {
                _canBeDestroyed = true;
            }
            gameObject.SendMessage("OnBrokenEvent", SendMessageOptions.DontRequireReceiver);
        }

        gameObject.SendMessage("OnPieceBrokenEvent", SendMessageOptions.DontRequireReceiver);

        if (!_wasExplodedOnce)
        {
            RollForShake();
            RollForDiamonds();
            _wasExplodedOnce = true;
        }
    }

    public void SetImmovable(bool newImm)
    {
        _Immovable = newImm;
    }
    #endregion

    #region Rewards
    /// <summary>
    /// Skips the roll once the player holds the maximum shakes. The roll is 0..99999, against 1000
    /// plus the upgrade percentage scaled to 100000. With a zero modifier, 1001 of 100000 rolls
    /// succeed, about 1%.
    /// </summary>
    void RollForShake()
    {
        if(PlayerMain.instance.ShakeCount >= UI.instance.MaxShakeAmount + UI.instance.OneTimeShakesMaxAmount)
        {
            return;
        }

        int Roll = UnityEngine.Random.Range(0, 100000);
        if (Roll <= 1000 + (100000 * (PlayerUpgradesController.Current_ShakeFromDestructibleChanceModifier.UpgradeAmountFloat / 100)))
        {
            PlayerMain.instance.AddRoomLoot(Instantiate(PrefabController.ShakeInRoom, transform.position, transform.rotation));
        }
    }

    /// <summary>
    /// Same scheme with a base of 10000. With a zero modifier that is about a 10% chance to drop
    /// diamonds.
    /// </summary>
    void RollForDiamonds()
    {
        int Roll = UnityEngine.Random.Range(0, 100000);
        if (Roll <= 10000 + (100000 * (PlayerUpgradesController.Current_DiamondFromDestructibleChanceModifier.UpgradeAmountFloat / 100)))
        {
            PlayerMain.instance.AddRoomLoot(Instantiate(PrefabController.DiamondsInRoom, transform.position, transform.rotation));
        }
    }
    #endregion
}
