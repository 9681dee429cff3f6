/*
 * Sits on the root of a wall pattern prefab and names the parts Room.Setup takes from it: the
 * room's light and the point the ball enters the room through.
 */
using UnityEngine;

public class Room_Walls : MonoBehaviour
{
    [SerializeField] private Light _RoomLight;

    [SerializeField] private Transform _RoomEntry;

    public Light RoomLight { get { return _RoomLight; } }

    public Transform RoomEntry { get { return _RoomEntry; } }
}
