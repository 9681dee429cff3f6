/*
 * Keeps one scene-wide pool of ball-hit particle effects and one of floating score texts, so they
 * are reused instead of being created on every hit. The first instance to wake becomes the static
 * singleton and builds both pools, and any later duplicate destroys its own game object. Each Show
 * call hands the next pooled object to its Init and moves a round-robin cursor forward. When all
 * slots are in use, the oldest one is overwritten. Every pooled object is parented under a
 * persistent transform, and HideCritters and RescueCritters deactivate or re-parent the score
 * texts.
 */
using UnityEngine;

public class PoolingController : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake and read by other scripts to reach the pools.
    /// </summary>
    public static PoolingController instance = null;

    #region Serialized data

    /// <summary>
    /// Parent for all pooled objects. They return here through RescueCritters.
    /// </summary>
    [SerializeField]
    private Transform _PersistentObjectTransform = null;

    #endregion

    #region Visual effects

    #region Triggered by  Player Ball
    
    private BallParticleHitController[] _ballParticleSystemsHit = null;
    /// <summary>
    /// Next slot to use in the particle pool. It wraps at the array length.
    /// </summary>
    private int _currentStandardParticleHitCounter = 0;

    #endregion

    #region Signs

    private HitScoreController[] _hitScoreSpriteRendererArray = null;
    private HitScoreController[] _hitScoreTextArray = null;
    /// <summary>
    /// Next slot to use in the score-text pool. It wraps at the array length.
    /// </summary>
    private int _currentScoreHitCounter = 0;

    #endregion

    #endregion

    #region Initialization

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            // Pools are built only by the instance that becomes the singleton, so a duplicate
            // never creates its own.
            StartCritters();
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    private void StartCritters()
    {
        InitParticleHitPulling();
        InitHitScorePulling();
    }

    public void InitParticleHitPulling()
    {
        // Fixed pool of 10 particle effects, each made from the prefab and left inactive until
        // Init is called.
        _ballParticleSystemsHit = new BallParticleHitController[10];
        for (int i = 0; i < _ballParticleSystemsHit.Length; i++)
        {
            GameObject gO = Instantiate(PrefabController.PlayerBallWallHitVisualEffect);
            SetPersistentParent(gO.transform);
            _ballParticleSystemsHit[i] = gO.GetComponent<BallParticleHitController>();
            _ballParticleSystemsHit[i].gameObject.SetActive(false);
        }
    }

    public void InitHitScorePulling()
    {
        // Fixed pool of 15 score texts. If 16 arrive in quick succession, the 16th reuses slot 0
        // even if that text is still showing.
        _hitScoreTextArray = new HitScoreController[15];

        for (int i = 0; i < _hitScoreTextArray.Length; i++)
        {
            GameObject gO = Instantiate(PrefabController.instance.HitScorePrefab);
            SetPersistentParent(gO.transform);
            _hitScoreTextArray[i] = gO.GetComponent<HitScoreController>();
            _hitScoreTextArray[i].gameObject.SetActive(false);
        }
    }

    #endregion

    #region Sign requests

    /// <summary>
    /// Hands the current slot to HitScoreController.Init with the score, animator, position and
    /// font, then moves the cursor forward with wrap-around.
    /// </summary>
    public void ShowScoreHitText(int score, RuntimeAnimatorController animationController, Vector3 position, FontType fontType)
    {
        _hitScoreTextArray[_currentScoreHitCounter].Init(score, animationController, position, fontType);

        _currentScoreHitCounter++;
        if (_currentScoreHitCounter >= _hitScoreTextArray.Length)
            _currentScoreHitCounter = 0;
    }

    #endregion

    #region Particle system requests

    /// <summary>
    /// Same round-robin as ShowScoreHitText, over the 10 particle effects.
    /// </summary>
    public void ShowStandardBallParticleSystemHit(Vector3 position, Quaternion rotation)
    {
        _ballParticleSystemsHit[_currentStandardParticleHitCounter].Init(position, rotation);

        _currentStandardParticleHitCounter++;
        if (_currentStandardParticleHitCounter >= _ballParticleSystemsHit.Length)
            _currentStandardParticleHitCounter = 0;
    }

    #endregion

    #region General

    private void SetPersistentParent(Transform childTransform)
    {
        childTransform.SetParent(_PersistentObjectTransform);
    }

    /// <summary>
    /// Only the InGame type has a case here. It deactivates every score text, and any other value
    /// does nothing.
    /// </summary>
    public void HideCritters(PoolingTypes poolingType)
    {
        switch (poolingType)
        {
            case PoolingTypes.InGame:
                for (int i = 0; i < _hitScoreTextArray.Length; i++)
                {
                    _hitScoreTextArray[i].gameObject.SetActive(false);
                }
                break;
        }
    }

    /// <summary>
    /// Puts every score text back under the persistent parent for the InGame type. Any other value
    /// does nothing.
    /// </summary>
    public void RescueCritters(PoolingTypes poolingType)
    {
        switch (poolingType)
        {
            case PoolingTypes.InGame:
                for (int i = 0; i < _hitScoreTextArray.Length; i++)
                {
                    SetPersistentParent(_hitScoreTextArray[i].gameObject.transform);
                }
                break;
        }
    }

    #endregion
}
