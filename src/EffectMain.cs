/*
 * On Start, moves a spawned effect under the world's temporary-objects parent while keeping its
 * world position.
 */
using UnityEngine;

public class EffectMain : MonoBehaviour
{
	void Start ()
    {
        transform.SetParent(World.instance.TemporaryObjectsParent, true);
    }
}
