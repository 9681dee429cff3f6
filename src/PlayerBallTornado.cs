/*
 * Each frame, finds Destructible-tagged colliders inside a box around the tornado, destroys their
 * DestructibleMain and pushes it sideways along the tornado's right axis.
 */
using UnityEngine;

public class PlayerBallTornado : MonoBehaviour 
{
    [SerializeField] private LayerMask _DestructiblesMask;
    [SerializeField] private Vector3 _Size = Vector3.one * 0.675F;
    [SerializeField] private float _Force = 2.5f;

    void Update()
    {
        // OverlapBox takes half-extents, so the default 0.675 gives a 1.35-unit box; the identity
        // rotation keeps it world-aligned, and the layer mask filters before the tag check.
        Collider[] colls = Physics.OverlapBox(transform.position, _Size, Quaternion.identity, _DestructiblesMask);

        foreach (Collider col in colls)
        {
            if (col.CompareTag("Destructible"))
            {
                DestructibleMain destructibleMain = col.GetComponent<DestructibleMain>();

                if (destructibleMain == null)
                    destructibleMain = col.transform.parent.gameObject.GetComponent<DestructibleMain>();

                // This runs every frame while an object stays inside the box, so the force is
                // applied again each frame.
                destructibleMain.DestructibleDestroyed(0, Vector3.zero, 0);
                destructibleMain.SendForce(transform.right * _Force);
            }
        }
    }
}
