/*
 * Holds one scene-wide set of inspector-assigned prefabs, effects, materials, sprites and
 * scriptable assets, and exposes them through static properties that read the single registered
 * instance. OnEnable registers the first enabled copy and removes any later one. Because the class
 * also runs in edit mode, the copy registers in the editor too, but only in play mode does it
 * survive scene loads and number the balls and themes by array index. On registration,
 * ArrayLengthsCheck reports any theme whose array sizes disagree with the shared wall-material and
 * pattern arrays. It also numbers every level across all themes.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PrefabController : MonoBehaviour
{
    /// <summary>
    /// Set by the first copy to run OnEnable. Every static property below dereferences it, so
    /// reading one before any copy is enabled throws a NullReferenceException.
    /// </summary>
    public static PrefabController instance = null;

    public const string TAG_WALLS = "Wall";
    public const string TAG_WALLFRAGMENT = "WallFragment";
    public const string TAG_DESTRUCTIBLES = "Destructible";
    public const string TAG_CHARACTER = "Character";
    public const string TAG_PERMAOBJECTS = "PermanentObjectsInDestructibles";

    [SerializeField] private GameObject _Player;
    [SerializeField] private GameObject _World;
    [SerializeField] private GameObject _Sound;
    [SerializeField] private GameObject _ArtificialBall;
    [SerializeField] private GameObject _PlayerBallWallHitVisualEffect;
    [SerializeField] private GameObject _UIFullyChargedExploVisualEffect;
    [SerializeField] private GameObject _BallSpecialExplosionVisualEffect;
    [SerializeField] private GameObject[] _ComboLevel;
    [SerializeField] private GameObject _ZeroRoomPrefab;
    [SerializeField] private GameObject _BaseObject;
    [SerializeField] private GameObject _Exit;
    [SerializeField] private GameObject _NextRoomParticle;
    [SerializeField] private GameObject _Lightning;
    [SerializeField] private GameObject _Tornado;
    [SerializeField] private GameObject _Wave;
    [SerializeField] private GameObject _Hail;
    [SerializeField] private GameObject _Inferno;
    [SerializeField] private GameObject _FlyingInDoor;
    [SerializeField] private GameObject _SlideParticle;
    [SerializeField] private GameObject _SlideWonParticle;
    [SerializeField] private GameObject _ExplosionLightningParticle;

    /// <summary>
    /// In play mode each ball's ID becomes its index in this array, so reordering the array changes
    /// ball IDs.
    /// </summary>
    [SerializeField] private PlayerBallScriptable[] _Balls;
    [SerializeField] private Pattern[] _Patterns;

    /// <summary>
    /// Each theme's wall colour count must match _WallsTypeMaterials and its destructible pattern
    /// count must match _Patterns, or ArrayLengthsCheck logs an error. Array order also sets theme
    /// IDs and the running level IDs.
    /// </summary>
    [SerializeField] private ThemeScriptable[] _ThemeScriptables;
    [SerializeField] private Material[] _WallsTypeMaterials;
    [SerializeField] private GameObject _ShakeInRoom;
    [SerializeField] private GameObject _DiamondsInRoom;
    [SerializeField] private Material _DeactivatedBallMaterial;

    [SerializeField] private GameObject _HitScorePrefab;
    [SerializeField] private Sprite[] _Score10SpritesArray;
    [SerializeField] private Sprite[] _Score20SpritesArray;
    [SerializeField] private Sprite[] _Score50SpritesArray;
    [SerializeField] private Sprite[] _Score100SpritesArray;
    [SerializeField] private Sprite[] _Score1000SpritesArray;

    [SerializeField] private RuntimeAnimatorController[] _AnimatorControllersArray;

    [SerializeField] private float _TestVariable = 1f;

    public static float TestVariable { get { return instance._TestVariable; } }
    public static GameObject Player { get { return instance._Player; } } //player manager object in scene
    public static GameObject World { get { return instance._World; } } //new rooms are attached here

    public static GameObject Sound { get { return instance._Sound; } }
    public static GameObject ArtificialBall { get { return instance._ArtificialBall; } }
    public static GameObject PlayerBallWallHitVisualEffect { get { return instance._PlayerBallWallHitVisualEffect; } }

    public static GameObject[] ComboLevel { get { return instance._ComboLevel; } } //Visual effect for combos
    public static GameObject UIFullyChargedExploVisualEffect { get { return instance._UIFullyChargedExploVisualEffect; } }
    public static GameObject BallSpecialExplosionVisualEffect { get { return instance._BallSpecialExplosionVisualEffect; } }
    public static GameObject ZeroRoomPrefab { get { return instance._ZeroRoomPrefab; } } //Room, where player must go back after dying
    public static GameObject BaseObject { get { return instance._BaseObject; } } //Destination for attaching new pieces of scene (Bottom Left corner)
    public static GameObject Exit { get { return instance._Exit; } } //Transition wall between room You left and new one
    public static GameObject NextRoomParticle { get { return instance._NextRoomParticle; } } //particle for next room sign

    public static GameObject Lightning { get { return instance._Lightning; } }
    public static GameObject Tornado { get { return instance._Tornado; } }
    public static GameObject Wave { get { return instance._Wave; } }
    public static GameObject Hail { get { return instance._Hail; } }
    public static GameObject Inferno { get { return instance._Inferno; } }

    public static GameObject FlyingInDoor { get { return instance._FlyingInDoor; } }

    public static GameObject SlideParticle { get { return instance._SlideParticle; } }
    public static GameObject SlideWonParticle { get { return instance._SlideWonParticle; } }
    public static GameObject ExplosionLightningParticle { get { return instance._ExplosionLightningParticle; } }

    public static PlayerBallScriptable[] Balls { get { return instance._Balls; } }
    public static Pattern[] Patterns { get { return instance._Patterns; } }

    public static ThemeScriptable[] GetThemes { get { return instance._ThemeScriptables; } }

    /// <summary>
    /// Counts themes through GetThemes, so like the other static properties it needs a registered
    /// instance.
    /// </summary>
    public static int ThemesLength { get { return GetThemes.Length; } }

    public static Material[] WallsTypeMaterials { get { return instance._WallsTypeMaterials; } }
    public static GameObject ShakeInRoom { get { return instance._ShakeInRoom; } }
    public static GameObject DiamondsInRoom { get { return instance._DiamondsInRoom; } }

    public static Material DeactivatedBallMaterial { get { return instance._DeactivatedBallMaterial; } }

    /// <summary>
    /// Unlike the members above, these score sprites and animator controllers are instance
    /// properties, reached through PrefabController.instance.
    /// </summary>
    public GameObject HitScorePrefab { get { return _HitScorePrefab; } }
    public Sprite[] Score10SpritesArray { get { return _Score10SpritesArray; } }
    public Sprite[] Score20SpritesArray { get { return _Score20SpritesArray; } }
    public Sprite[] Score50SpritesArray { get { return _Score50SpritesArray; } }
    public Sprite[] Score100SpritesArray { get { return _Score100SpritesArray; } }
    public Sprite[] Score1000SpritesArray { get { return _Score1000SpritesArray; } }

    public RuntimeAnimatorController[] AnimatorControllersArray { get { return _AnimatorControllersArray; } }

    private void OnEnable()
    {
        // Only the first copy to enable registers. A copy that is re-enabled while already
        // registered falls through both branches and changes nothing.
        if (instance == null)
        {
            instance = this;
            // The length check and level numbering run in the editor as well as in play mode,
            // since the class executes in edit mode.
            ArrayLengthsCheck();
            // DontDestroyOnLoad only works while playing, so persistence and ball and theme
            // numbering are kept to play mode.
            if (Application.isPlaying)
            {
                DontDestroyOnLoad(gameObject);
                // IDs follow array index: with three balls they get 0, 1 and 2, the same positions
                // Balls returns.
                for (int i = 0; i < Balls.Length; i++)
                {
                    Balls[i].SetIDInPrefabController(i);
                }
                for (int i = 0; i < _ThemeScriptables.Length; i++)
                {
                    _ThemeScriptables[i].SetIDInPrefabController(i);
                }
            }
        }
        else if(instance != this)
        {
            // A second PrefabController, such as one in a reloaded scene, destroys its whole game
            // object, so the persistent original stays the only source.
            Destroy(gameObject);
        }

    }

    /// <summary>
    /// Logs each mismatch but keeps looping, so every theme is still checked and its levels
    /// numbered even when one theme is misconfigured.
    /// </summary>
    private void ArrayLengthsCheck()
    {
        int totalLevelsLength = 0;

        for (int i = 0; i < _ThemeScriptables.Length; i++)
        {
            if (_ThemeScriptables[i].ThemeWallColors.Length != WallsTypeMaterials.Length)
            {
                Debug.LogError("Theme " + i + " has not enough colors for walls.");
            }
            if (_ThemeScriptables[i].DestructiblePattern.Length != _Patterns.Length)
            {
                Debug.LogError("Theme " + i + " has not enough patterns for destructibles.");
            }
            // Level IDs run on across themes rather than restarting. If theme 0 has 3 levels and
            // theme 1 has 2, they get 0 to 2 and then 3 to 4.
            for (int j = 0; j < _ThemeScriptables[i].Levels.Length; j++)
            {
                _ThemeScriptables[i].Levels[j].SetIDInPrefabController(totalLevelsLength);
                totalLevelsLength++;
            }
        }
    }

    /// <summary>
    /// Pairs a wall pattern prefab with its shadow texture; Serializable so arrays of them are
    /// editable in the inspector.
    /// </summary>
    [System.Serializable]
    public class Pattern
    {
        [SerializeField] private GameObject _WallPattern;

        [SerializeField] private Texture2D _ShadowTexture;

        public GameObject WallPattern { get { return _WallPattern; } }

        public Texture2D ShadowTexture { get { return _ShadowTexture; } }
    }

    /// <summary>
    /// Serializable wrapper so an array of destructible prefabs can be edited as one inspector
    /// element.
    /// </summary>
    [System.Serializable]
    public class ThemePattern
    {
        [SerializeField] private GameObject[] _DestructiblePattern;

        public GameObject[] DestructiblePattern { get { return _DestructiblePattern; } }
    }
}
