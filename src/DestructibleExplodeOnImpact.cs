/*
 * On the first hit, reports to quests, sets off a ball explosion of _Range here, and destroys the
 * whole object.
 */
using UnityEngine;

public class DestructibleExplodeOnImpact : MonoBehaviour
{
    [SerializeField]
    private float _Range = 1f;

	public void OnHitEvent()
    {
        PlayerQuestsController.DestructibleExplodeOnImpact();

        PlayerBall.instance.StandardExplosion(_Range, transform.position, true);
        Destroy(gameObject, 0.001f);
        Destroy(this);
    }
}
