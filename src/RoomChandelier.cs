/*
 * When Broken is called, it releases the chandelier's destructible, destroys the listed joints so
 * the parts are no longer held, and then removes this component.
 */
using UnityEngine;

public class RoomChandelier : MonoBehaviour
{
    #region Serialized data

    [SerializeField]
    private DestructibleMain _ChandelierDestructible = null;

    [SerializeField]
    private Joint[] _JointToRemove = null;
    #endregion

    public void Broken()
    {
        _ChandelierDestructible.Freed();

        for (int i = 0; i < _JointToRemove.Length; i++)
        {
            Destroy(_JointToRemove[i]);
        }

        // Only this component is removed, so Broken cannot run twice. The game object stays.
        Destroy(this);
    }
}
