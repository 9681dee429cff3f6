/*
 * Destroys any Destructible-tagged object the inferno ball's trigger touches, passing the ball's
 * position to DestructibleMain.DestructibleDestroyed.
 */
using UnityEngine;

public class PlayerBallInferno : MonoBehaviour 
{
    private void OnTriggerEnter(Collider col)
    {
        if (col.CompareTag("Destructible"))
        {
            DestructibleMain destructibleMain = col.GetComponent<DestructibleMain>();

            if (destructibleMain != null)
                destructibleMain.DestructibleDestroyed(500, transform.position, 4);
            else
            {
                // When the tagged collider carries no DestructibleMain, the one on its parent
                // object is used instead.
                destructibleMain = col.transform.parent.gameObject.GetComponent<DestructibleMain>();
                destructibleMain.DestructibleDestroyed(500, transform.position, 4);
            }
        }
    }
}
