/*
 * Exposes the game's serialized sound clip arrays through static properties, so other code can
 * fetch clips without holding a reference. Each property reads from the one instance kept in
 * Instance. That instance is set in Awake and kept across scene loads, so the properties may only
 * be read after that Awake has run.
 */
using UnityEngine;

public class AudioClipsSingleton : MonoBehaviour {
    [SerializeField]
    AudioClip[] _Slide_StepSounds;
    /// <summary>
    /// The getters return the array itself, so changing its elements changes the clips seen by
    /// every caller.
    /// </summary>
    public static AudioClip[] Slide_StepSounds
    {
        get
        {
            return Instance._Slide_StepSounds;
        }
    }

    [SerializeField]
    AudioClip[] _WallBounceSounds;
    public static AudioClip[] WallBounceSounds
    {
        get
        {
            return Instance._WallBounceSounds;
        }
    }

    [SerializeField]
    AudioClip[] _ShakeSounds;
    public static AudioClip[] ShakeSounds
    {
        get
        {
            return Instance._ShakeSounds;
        }
    }

    /// <summary>
    /// Unlike the others, this is not stored here. It returns the special sounds of the ball prefab
    /// chosen by UI.instance.CurrentBall, so it follows whichever ball is selected.
    /// </summary>
    public static AudioClip[] SpecialSounds
    {
        get
        {
            return PrefabController.Balls[UI.instance.CurrentBall].SpecialSounds;
        }
    }

    [SerializeField]
    AudioClip[] _SpecialChargedSounds;
    public static AudioClip[] SpecialChargedSounds
    {
        get
        {
            return Instance._SpecialChargedSounds;
        }
    }

    [SerializeField]
    AudioClip[] _ResultsScreenOpenSounds;
    public static AudioClip[] ResultsScreenOpenSounds
    {
        get
        {
            return Instance._ResultsScreenOpenSounds;
        }
    }

    [SerializeField]
    AudioClip[] _DestructibleDefaultBounceSounds;

    public static AudioClip[] DestructibleDefaultBounceSounds
    {
        get
        {
            return Instance._DestructibleDefaultBounceSounds;
        }
    }

    [SerializeField]
    AudioClip[] _DestructibleDefaultDestructionSounds;

    public static AudioClip[] DestructibleDefaultDestructionSounds
    {
        get
        {
            return Instance._DestructibleDefaultDestructionSounds;
        }
    }

    [SerializeField]
    AudioClip[] _FlipperSounds;

    public static AudioClip[] FlipperSounds
    {
        get
        {
            return Instance._FlipperSounds;
        }
    }

    [SerializeField]
    AudioClip[] _StartForcedMovementDefaultSounds;

    public static AudioClip[] StartForcedMovementDefaultSounds
    {
        get
        {
            return Instance._StartForcedMovementDefaultSounds;
        }
    }

    [SerializeField]
    AudioClip[] _OutOfPortalDefaultSounds;

    public static AudioClip[] OutOfPortalDefaultSounds
    {
        get
        {
            return Instance._OutOfPortalDefaultSounds;
        }
    }   

    [SerializeField]
    AudioClip[] _CharacterDefaultHitSounds;

    public static AudioClip[] CharacterDefaultHitSounds
    {
        get
        {
            return Instance._CharacterDefaultHitSounds;
        }
    }
    
    [SerializeField]
    AudioClip[] _BackgroundMusic;
    public static AudioClip[] BackgroundMusic
    {
        get
        {
            return Instance._BackgroundMusic;
        }
    }

    public static AudioClipsSingleton Instance = null;

    /// <summary>
    /// The first instance claims Instance and is marked DontDestroyOnLoad. A copy placed in a later
    /// scene destroys its own GameObject, so the first instance's inspector arrays stay in use.
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
        {
            // if not, set instance to this
            Instance = this;

            DontDestroyOnLoad(gameObject);
        }
        // If instance already exists and it's not this:
        else if (Instance != this)
        {
            // Then destroy this. This enforces our singleton pattern, meaning there can only ever be one instance of this class.
            Destroy(gameObject);
        }
    }
}
