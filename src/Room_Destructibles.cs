/*
 * Converts scene objects under this group into theme placeholders and back, and manages their
 * editor previews. With ExecuteInEditMode, Start rebuilds every placeholder's preview and
 * OnDestroy removes them, but only outside play mode. EditorSwitchToNestedPrefabs matches each
 * plain child by name against the prefabs of the chosen theme and replaces it with a placeholder
 * that keeps its pose and settings. EditorSwitchFromNestedPrefabs turns placeholders back into
 * plain instances. Room reads the exit and the destroy percentage from here.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Room_Destructibles : MonoBehaviour
{
    public Room_Exit RoomExit
    {
        get { return _RoomExit; }
    }

    public float PercentageToDestroy
    {
        get { return _PercentageOfObjectsDestroyedNeedeToProceedToNextRoom; }
    }

    #region Serialized data

    [SerializeField]
    private Themes _ThemeNr;

    [SerializeField]
    private Room_Exit _RoomExit;

    [SerializeField]
    private float _PercentageOfObjectsDestroyedNeedeToProceedToNextRoom = 0.8f;

    #endregion

    #region Editor oriented functions

    private void Start()
    {
        EditorRespawnEverything();
    }

    void OnDestroy()
    {
        EditorDestroyEverything();
    }

    /// <summary>
    /// Editor-only. Children tagged PermanentObjectsInDestructibles and existing placeholders are
    /// skipped, and any other child whose name matches no prefab of the theme is logged and left as
    /// it is.
    /// </summary>
    public void EditorSwitchToNestedPrefabs()
    {
        if (!Application.isPlaying)
        {
            string name;
            bool foundIt = false;

            // The loop runs backwards because each match appends a new child at the end and
            // destroys the current one. Neither change moves the children that are still to be
            // visited.
            for (int childm = transform.childCount - 1; childm >= 0; childm--)
            {
                if (!transform.GetChild(childm).CompareTag("PermanentObjectsInDestructibles") && transform.GetChild(childm).GetComponent<NestedPrefabThemeObjectScript>() == null)
                {
                    foundIt = false;

                    for (int objectTypeNr = 0; objectTypeNr < PrefabController.GetThemes[(int)_ThemeNr].ObjectCount; objectTypeNr++)
                    {
                        name = transform.GetChild(childm).name;

                        // Removes a trailing duplicate suffix so the name can match the prefab.
                        // For example, "Crate (3)" and "Crate(3)" both become "Crate", and the
                        // shortened name is written back to the child.
                        if (name.Substring(name.Length - 1, 1) == ")")
                        {
                            if (name.IndexOf(" (") >= 1)
                            {
                                name = name.Substring(0, name.IndexOf(" ("));
                                transform.GetChild(childm).name = name;
                            }
                            else if (name.IndexOf("(") >= 1)
                            {
                                name = name.Substring(0, name.IndexOf("("));
                                transform.GetChild(childm).name = name;
                            }
                            else
                            {
                                Debug.LogError("Should not happen.");
                            }
                        }

                        if (name.Equals(PrefabController.GetThemes[(int)_ThemeNr].Prefab(objectTypeNr).name))
                        {
                            // The base object must carry NestedPrefabThemeObjectScript. It takes
                            // over the child's position, rotation and scale.
                            GameObject basePrefab = Instantiate(PrefabController.BaseObject, transform.GetChild(childm).position, transform.GetChild(childm).rotation);
                            basePrefab.transform.SetParent(transform);
                            basePrefab.transform.localScale = transform.GetChild(childm).transform.localScale;


                            NestedPrefabThemeObjectScript npto = basePrefab.GetComponent<NestedPrefabThemeObjectScript>();
                            npto.SetTheme(_ThemeNr);
                            npto.SetThemeObjectTypeNr(objectTypeNr);

                            if (transform.GetChild(childm).CompareTag("Destructible"))
                            {
                                DestructibleMain dM = transform.GetChild(childm).gameObject.GetComponent<DestructibleMain>();
                                // Settings are copied into a disabled component on the
                                // placeholder. NestedPrefabThemeObjectScript later copies them
                                // into the preview and into the runtime object.
                                DestructibleMain dMEditor = npto.gameObject.AddComponent<DestructibleMain>();
                                dMEditor.enabled = false;
                                dMEditor.SetFromAnotherDestructible(dM);
                            }
                            else if (transform.GetChild(childm).CompareTag("Character"))
                            {
                                Character character = transform.GetChild(childm).gameObject.GetComponent<Character>();
                                Character characterEditor = npto.gameObject.AddComponent<Character>();
                                characterEditor.enabled = false;
                                characterEditor.SetFromAnotherCharacter(character);
                            }

                            // Builds the preview before the original is destroyed, so the object
                            // stays visible in the scene.
                            npto.RespawnObjectInEditor();

                            DestroyImmediate(transform.GetChild(childm).gameObject);

                            foundIt = true;
                            break;
                        }
                    }
                    if (!foundIt) { Debug.LogError("Didn't find it! " + transform.GetChild(childm).name); }
                }
            }
        }
    }

    /// <summary>
    /// The preview is reused as the plain object. It is re-parented here and renamed, and then the
    /// placeholder is removed.
    /// </summary>
    public void EditorSwitchFromNestedPrefabs()
    {
        if (!Application.isPlaying)
        {
            for (int childm = transform.childCount - 1; childm >= 0; childm--)
            {
                NestedPrefabThemeObjectScript npto = transform.GetChild(childm).GetComponent<NestedPrefabThemeObjectScript>();

                if (npto != null)
                {
                    GameObject respawnedObject = npto.RespawnObjectInEditor();
                    respawnedObject.transform.SetParent(transform, true);
                    // The placeholder was just renamed to the prefab's name by
                    // RespawnObjectInEditor, so the new object gets that name.
                    respawnedObject.name = npto.name;

                    DestroyImmediate(npto.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// A forward loop works here because previews are created with no parent and do not change this
    /// object's children.
    /// </summary>
    public void EditorRespawnEverything()
    {
        if (!Application.isPlaying)
        {
            for (int childm = 0; childm < transform.childCount; childm++)
            {
                NestedPrefabThemeObjectScript npto = transform.GetChild(childm).GetComponent<NestedPrefabThemeObjectScript>();

                if (npto != null)
                {
                    npto.RespawnObjectInEditor();
                }
            }
        }
    }

    /// <summary>
    /// Previews are root objects, not children, so they must be destroyed explicitly or they would
    /// stay in the scene.
    /// </summary>
    private void EditorDestroyEverything()
    {
        if (!Application.isPlaying)
        {
            for (int childm = 0; childm < transform.childCount; childm++)
            {
                NestedPrefabThemeObjectScript npto = transform.GetChild(childm).GetComponent<NestedPrefabThemeObjectScript>();

                if (npto != null)
                {
                    DestroyImmediate(npto.EditorMesh);
                }
            }

            GameObject[] allGos = UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects();
        }
    }

    #endregion
}
