/*
 * Stands in for a themed object inside a room's destructibles group and turns itself into the real
 * object when play begins. It stores a theme and an object-type index, and looks up the prefab for
 * them through PrefabController.GetThemes. In the editor, RespawnObjectInEditor builds a preview
 * copy of that prefab and keeps it as the editor mesh. At runtime, Start throws the preview away,
 * spawns the real prefab with the same pose, and copies over the settings held on this object's
 * own DestructibleMain or Character. Room_Destructibles fills in the theme and type through the
 * setters before it asks for a preview.
 */
using UnityEngine;

public class NestedPrefabThemeObjectScript : MonoBehaviour
{
    public Themes ThemeNr
    {
        get { return _ThemeNr; }
    }

    public int ThemeObjectTypeNr
    {
        get { return _ThemeObjectTypeNr; }
    }

    public GameObject EditorMesh
    {
        get { return _EditorMesh; }
    }

    #region Serialized data

    /// <summary>
    /// Theme and type index are serialized but hidden in the Inspector, so they are normally set
    /// only through SetTheme and SetThemeObjectTypeNr.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    private Themes _ThemeNr;

    [HideInInspector]
    [SerializeField]
    private int _ThemeObjectTypeNr;

    /// <summary>
    /// Preview instance made by RespawnObjectInEditor. It is instantiated without a parent, so
    /// destroying this object does not remove it.
    /// </summary>
    [SerializeField]
    private GameObject _EditorMesh;

    #endregion

    public void Start()
    {
        // The preview is only for editing, so it is removed before the real object is spawned in
        // its place.
        Destroy(_EditorMesh);

        GameObject themeObject = Instantiate(PrefabController.GetThemes[(int)_ThemeNr].Prefab(_ThemeObjectTypeNr), transform.position, transform.rotation);
        themeObject.transform.localScale = transform.localScale;

        // Only the tag of the spawned prefab decides whether destructible or character settings
        // are copied. This object is expected to carry a matching component, which
        // Room_Destructibles adds and disables when it converts a scene object.
        if (themeObject.CompareTag("Destructible"))
        {
            DestructibleMain dM = themeObject.GetComponent<DestructibleMain>();
            dM.SetFromAnotherDestructible(transform.GetComponent<DestructibleMain>());
        }
        else if (themeObject.CompareTag("Character"))
        {
            Character character = themeObject.GetComponent<Character>();
            character.SetFromAnotherCharacter(transform.GetComponent<Character>());
        }

        // The second argument keeps the world pose, so the object stays where the placeholder
        // stood after it moves under the placeholder's parent.
        themeObject.transform.SetParent(transform.parent, true);
        // The placeholder is destroyed after a 0.1 second delay rather than at once.
        Destroy(gameObject, 0.1f);
    }

    public void SetTheme(Themes newOne)
    {
        _ThemeNr = newOne;
    }

    public void SetEditorMesh(GameObject newOne)
    {
        _EditorMesh = newOne;
    }

    public void SetThemeObjectTypeNr(int nr)
    {
        _ThemeObjectTypeNr = nr;
    }

    /// <summary>
    /// Editor-only rebuild of the preview. It replaces any earlier preview, copies settings from
    /// this object's components when they exist, and renames this object after the prefab. In play
    /// mode it only logs an error and returns the current preview unchanged.
    /// </summary>
    public GameObject RespawnObjectInEditor()
    {
        if (!Application.isPlaying)
        {
            if (_EditorMesh != null)
            {
                DestroyImmediate(_EditorMesh);
            }

            _EditorMesh = Instantiate(PrefabController.GetThemes[(int)_ThemeNr].Prefab(_ThemeObjectTypeNr), transform.position, transform.rotation);
            _EditorMesh.transform.localScale = transform.localScale;

            if (_EditorMesh.CompareTag("Destructible"))
            {
                DestructibleMain dM = gameObject.GetComponent<DestructibleMain>();
                DestructibleMain dMEditor = _EditorMesh.GetComponent<DestructibleMain>();

                // A placeholder may have no component to copy from. In that case the preview keeps
                // the prefab's own settings.
                if (dM != null)
                { dMEditor.SetFromAnotherDestructible(dM); }
            }
            else if (_EditorMesh.CompareTag("Character"))
            {
                Character character = gameObject.GetComponent<Character>();
                Character characterEditor = _EditorMesh.GetComponent<Character>();
                
                if (character != null)
                { characterEditor.SetFromAnotherCharacter(character); }
            }

            // The placeholder takes the prefab's name, which
            // Room_Destructibles.EditorSwitchFromNestedPrefabs later gives to the object it
            // respawns.
            name = PrefabController.GetThemes[(int)_ThemeNr].Prefab(_ThemeObjectTypeNr).name;
        }
        else
        {
            Debug.LogError("Should be executed only from Editor!");
        }

        return _EditorMesh;
    }
}
