/*
 * Pulls destructibles into the opened exit. When a collider tagged Destructible enters, it finds
 * the DestructibleMain on that object or its parent, moves the object and its direct children to
 * layer 8, and calls ExitDrain with the drain target.
 */
using UnityEngine;

public class Room_ExitDestructibleDrain : MonoBehaviour
{
    #region Serialized data

    [SerializeField]
    private Transform _DrainTarget = null;

    #endregion

    private void OnTriggerEnter(Collider col)
    {
        if (col.CompareTag("Destructible"))
        {
            DestructibleMain dM = col.gameObject.GetComponent<DestructibleMain>();

            if (dM == null)
            {
                dM = col.transform.parent.GetComponent<DestructibleMain>();
            }

            if (dM != null)
            {
                dM.gameObject.layer = 8;

                // Only direct children are changed. Deeper descendants keep their layer.
                for (int i = 0; i < dM.transform.childCount; i++)
                {
                    dM.transform.GetChild(i).gameObject.layer = 8;
                }

                dM.ExitDrain(_DrainTarget);
            }
        }
    }
}
