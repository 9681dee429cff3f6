/*
 * Holds one ball type's editor-assigned data as an asset created from the Destroball/Ball menu,
 * exposed through read-only properties. Its two runtime indices start at -1 and are filled in
 * through the setters; Unlocked reads availability from UI using the prefab index.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Ball", menuName = "Destroball/Ball", order = 101)]
public class PlayerBallScriptable : ScriptableObject 
{
    #region Variables

    #region SerializeFields

    [SerializeField] private string _BallName;
    [SerializeField] private GameObject _BallMesh;
    [SerializeField] private string _BallDescription;
    [SerializeField] private BallSpecialType _BallSpecialType;
    [SerializeField] private int _BallSkinCost;
    [SerializeField] private int _BallSpecialCharge = 25;

    [SerializeField] private GameObject[] _VisualEffects;

    [SerializeField] private PlayerUpgradeScriptable[] _BallUpgrades;
    [SerializeField] private AudioClip[] _SpecialSounds;
    [SerializeField] private PlayerUpgradeSpecialListScriptable _BallSpecialScriptable;

    #endregion


    /// <summary>
    /// These are not marked SerializeField, so they are kept only at runtime and stay -1 until the
    /// matching setter is called.
    /// </summary>
    private int _IDInPrefabController = -1, _IDInUpgradeController = -1;

    #endregion

    #region Properties

    public string BallName { get { return _BallName; } }

    public GameObject BallMesh { get { return _BallMesh; } }

    public BallSpecialType BallSpecialType { get { return _BallSpecialType; } }

    /// <summary>
    /// Exposes _BallSkinCost under a diamond-cost name, just as BallSpecialCost exposes
    /// _BallSpecialCharge, which defaults to 25.
    /// </summary>
    public int BallSkinDiamondCost { get { return _BallSkinCost; } }

    public int BallSpecialCost { get { return _BallSpecialCharge; } }

    public GameObject[] VisualEffects { get { return _VisualEffects; } }

    public int IDInPrefabController { get { return _IDInPrefabController; } }

    public int IDInUpgradeController { get { return _IDInUpgradeController; } }

    public PlayerUpgradeScriptable[] BallUpgrades { get { return _BallUpgrades; } }

    public AudioClip[] SpecialSounds { get { return _SpecialSounds; } }

    public PlayerUpgradeSpecialListScriptable BallSpecialScriptable { get { return _BallSpecialScriptable; } }

    /// <summary>
    /// SetIDInPrefabController must run before this is read, because -1 is not a valid index into
    /// BallAvailability.
    /// </summary>
    public bool Unlocked { get { return UI.instance.BallAvailability[_IDInPrefabController]; } }

    #endregion

    public void SetIDInPrefabController(int _newID)
    {
        _IDInPrefabController = _newID;
    }

    public void SetIDInUpgradeController(int _newID)
    {
        _IDInUpgradeController = _newID;
    }
}
