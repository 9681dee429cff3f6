/*
 * Breaks the sibling DestructibleMain loose on the first hit, then removes itself.
 */
using UnityEngine;

public class DestructibleBreakOnImpact : MonoBehaviour
{
    public void OnHitEvent()
    {
        GetComponent<DestructibleMain>().DestructibleDestroyed(10f, transform.position, 2f);
        Destroy(this);
    }
}
