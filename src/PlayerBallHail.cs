/*
 * Launches a hail ball in a random direction and, when it hits a solid collider not tagged Player,
 * triggers an explosion of radius RANGE at its position and destroys itself. The selected ball's
 * first visual effect is spawned there when one is assigned.
 */
using UnityEngine;

public class PlayerBallHail : MonoBehaviour
{
    public const float RANGE = 1.5f;

    [SerializeField] private Rigidbody _BallRigidbody;

    void Start()
    {
        // The integer overload of Random.Range excludes its upper bound, so each axis gets a whole
        // angle from 0 to 359, which randomises the forward direction used below.
        transform.Rotate(new Vector3(Random.Range(0, 360), Random.Range(0, 360), Random.Range(0, 360)));

        _BallRigidbody.AddForce(transform.forward * 25, ForceMode.Impulse);
    }

    void OnTriggerEnter(Collider col)
    {
        if (!col.isTrigger && col.tag != "Player")
        {
            if (PrefabController.Balls[UI.instance.CurrentBall].VisualEffects.Length > 0)
            {
                if (PrefabController.Balls[UI.instance.CurrentBall].VisualEffects[0] != null)
                {                    
                    GameObject obj = Instantiate(PrefabController.Balls[UI.instance.CurrentBall].VisualEffects[0], transform.position, Quaternion.identity);
                    obj.transform.localScale = Vector3.one * RANGE;
                    // The last argument is false only on this branch, where the effect prefab was
                    // spawned here.
                    PlayerBall.instance.StandardExplosion(RANGE, transform.position, false);
                }
                else
                    PlayerBall.instance.StandardExplosion(RANGE, transform.position, true);
            }
            else
                PlayerBall.instance.StandardExplosion(RANGE, transform.position, true);
            Destroy(gameObject);
        }
    }
}
