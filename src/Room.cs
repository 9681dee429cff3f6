/*
 * Holds the runtime state of one generated room. Setup takes the walls and destructibles objects,
 * parents them under this room, reads the light, entry point and required destroy percentage from
 * them, and swaps the exit for a freshly spawned one. Destructibles register through
 * AddDestructible and leave through DestructibleDestroyedByExplosion. Each call pushes the
 * destroyed count and the goal to UI.instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class Room : MonoBehaviour
{
    #region Getters

    public Transform DestructiblesParent
    {
        get { return _destructiblesParent; }
    }

    public Light RoomLight
    {
        get { return _roomLight; }
    }

    public Transform RoomEntryDestination
    {
        get { return _roomEntryDestination; }
    }

    public int RngThemeChosen
    {
        get { return _rngThemeChosen; }
    }

    public int PatternChosen
    {
        get { return _patternChosen; }
    }

    public float InversePercentageToDestroy
    {
        // Share of destructibles that may survive. For example, 1 - 0.8 gives 0.2.
        get { return 1.0f - _percentageToDestroy; }
    }

    public int DestructiblesToDestroy
    {
        // Goal rounded up. For example, 7 destructibles × 0.8 = 5.6 becomes 6.
        get { return Mathf.CeilToInt(_destructiblesLimit * _percentageToDestroy); }
    }

    public Room_Exit RoomExit
    {
        get { return _roomExit; }
    }

    #endregion

    public const float BASE_PERCENTAGE_TO_DESTROY = 0.8f;

    private Transform _wallsParent = null;
    private Transform _destructiblesParent = null;

    private Transform _roomEffectsParent = null;
    private Light _roomLight = null;

    private Transform _roomEntryDestination = null;
    private Room_Exit _roomExit = null;

    private List<DestructibleMain> _destructiblesToDestroyList = new List<DestructibleMain>();
    /// <summary>
    /// Total number ever registered. It is not reduced on removal, so limit minus the list size
    /// gives the count destroyed.
    /// </summary>
    private int _destructiblesLimit = 0;
    /// <summary>
    /// Replaced in Setup by the value from Room_Destructibles. It starts at 0.8.
    /// </summary>
    private float _percentageToDestroy = BASE_PERCENTAGE_TO_DESTROY;

    private int _rngThemeChosen = 0;
    private int _patternChosen = 0;

    /// <summary>
    /// Both objects must carry Room_Walls and Room_Destructibles respectively. The true argument
    /// keeps their world poses when they are re-parented.
    /// </summary>
    public void Setup(GameObject walls, GameObject destructibles, int themeNr, int patternNr)
    {
        _wallsParent = walls.transform;
        _wallsParent.SetParent (transform, true);
        _wallsParent.name = "Walls  (" + _wallsParent.name + ")";

        Room_Walls roomWalls = _wallsParent.GetComponent<Room_Walls>();
        _roomLight = roomWalls.RoomLight;

        _roomEntryDestination = roomWalls.RoomEntry.transform;

        _destructiblesParent = destructibles.transform;
        _destructiblesParent.SetParent(transform, true);
        _destructiblesParent.name = "Destructibles  (" + _destructiblesParent.name + ")";

        Room_Destructibles roomDestructibles = _destructiblesParent.GetComponent<Room_Destructibles>();
        _percentageToDestroy = roomDestructibles.PercentageToDestroy;

        // Room_Exit.Respawn replaces the exit placed in the destructibles group with a new exit
        // prefab instance, and the room keeps the new one.
        _roomExit = roomDestructibles.RoomExit.Respawn();

        _rngThemeChosen = themeNr;
        _patternChosen = patternNr;
    }

    public void AddDestructible(DestructibleMain newOne)
    {
        _destructiblesToDestroyList.Add(newOne);
        _destructiblesLimit++;
        // Progress is sent as 0 while registering, and the goal grows with each added
        // destructible.
        UI.instance.SetGoalCount(0, DestructiblesToDestroy);
    }

    /// <summary>
    /// List.Remove does nothing for an object that is not in the list, so a repeated call leaves
    /// the reported count the same.
    /// </summary>
    public void DestructibleDestroyedByExplosion(DestructibleMain removedOne)
    {
        _destructiblesToDestroyList.Remove(removedOne);   
        UI.instance.SetGoalCount(_destructiblesLimit - _destructiblesToDestroyList.Count, DestructiblesToDestroy);
    }
}
