/*
 * Editor-made asset holding what one theme needs: display text and image, the prefabs and colors
 * its rooms are built from, its ordered levels and the requirement for passing into it. Its data
 * is set in the editor and read through getters. Only the two controller IDs change at runtime,
 * and ProgressStateController sets its ID from Awake.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Theme", menuName = "Destroball/Themes", order = 104)]
public class ThemeScriptable : ScriptableObject
{
    [SerializeField] private string _ThemeName;

    [SerializeField] private Sprite _ThemeSample;

    [SerializeField] private string _ThemeDescription;

    [SerializeField]
    private GameObject[]
    _Objects;

    [SerializeField]
    private Color[] _ThemeWallColors;

    [SerializeField]
    private GameObject[] _DestructiblePattern;

    /// <summary>
    /// This order gives each level's in-theme number and its place in the global level order.
    /// </summary>
    [SerializeField]
    private LevelScriptable[] _Levels;

    [SerializeField]
    private ThemeGatewayRequirementType _ThemeGatewayRequirementType;
    [SerializeField]
    private int _GatewayRequirementAmount = 8;

    [SerializeField] private GameObject _TowerPrefab;
    [SerializeField] private Color _RoomButtonsColor;

    /// <summary>
    /// Starting values for new assets; each asset can override them in the editor.
    /// </summary>
    [SerializeField] private Color _BackgroundBaseColor = new Color(0.37f, 0.41f, 0.41f);
    [SerializeField] private Color _BackgroundGradientColor = new Color(0.61f, 0.78f, 0.74f);

    /// <summary>
    /// Private and unserialized, so both start at -1 each run until a controller assigns them.
    /// </summary>
    private int _IDInPrefabController = -1;
    private int _IDInProgressStateController = -1;

    public string ThemeName { get { return _ThemeName; } }
    public Color[] ThemeWallColors { get { return _ThemeWallColors; } }
    public Sprite ThemeSample { get { return _ThemeSample; } }
    public string ThemeDescription { get { return _ThemeDescription; } }

    public ThemeGatewayRequirementType ThemeGatewayRequirementType { get { return  _ThemeGatewayRequirementType; } }

    public int GatewayRequirementAmount { get { return _GatewayRequirementAmount; } }

    public GameObject TowerPrefab { get { return _TowerPrefab; } }

    public Color RoomButtonsColor { get { return _RoomButtonsColor; } }

    /// <summary>
    /// The index must lie from 0 to ObjectCount - 1; it is not checked.
    /// </summary>
    public GameObject Prefab(int index)
    {
        return _Objects[index];
    }

    public string ObjectName(int index)
    {
        return _Objects[index].name;
    }

    public int ObjectCount { get { return _Objects.Length; } }

    public Color BackgroundBaseColor { get { return _BackgroundBaseColor; } }
    public Color BackgroundGradientColor { get { return _BackgroundGradientColor; } }

    public GameObject[] DestructiblePattern { get { return _DestructiblePattern; } }

    public LevelScriptable[] Levels { get { return _Levels; } }

    public int IDInPrefabController { get { return _IDInPrefabController; } }

    public void SetIDInPrefabController(int newID)
    {
        _IDInPrefabController = newID;
    }

    public void SetIDInProgressStateController(int newID)
    {
        _IDInProgressStateController = newID;
    }
}
