/*
 * On OnBrokenEvent, sent when the last child piece is removed, spawns each listed prefab at this
 * object's position and rotation under the current room's destructibles parent. It then removes
 * itself so this happens once.
 */
using UnityEngine;

public class DestructibleSpawnOtherDestructibleOnAllPiecesBroken : MonoBehaviour
{
    [SerializeField]
    private GameObject[] _ObjectsToRespawn;

	public void OnBrokenEvent()
    {
        if (_ObjectsToRespawn.Length > 0)
        {
            for (int i = 0; i < _ObjectsToRespawn.Length; i++)
            {
                GameObject spawned = Instantiate(_ObjectsToRespawn[i], transform.position, transform.rotation);
                spawned.transform.SetParent(World.instance.CurrentRoom.DestructiblesParent, true);
            }
        }
        Destroy(this);
	}
}
