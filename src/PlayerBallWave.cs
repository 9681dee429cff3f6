/*
 * Widens the wave along x and z at a fixed rate per second and destroys any Destructible-tagged
 * object its growing trigger touches.
 */
using UnityEngine;

public class PlayerBallWave : MonoBehaviour
{
    [SerializeField] private DestroyAfterTime _DestroyAfterTime;
    [SerializeField] private float _ScalingAmountPerOneSecond = 1;

    void Update () 
	{
        // The growth is scaled by Time.deltaTime, so it does not depend on frame rate, and y stays
        // unchanged; with a rate of 1 and a starting scale of 1, x and z reach 3 after two
        // seconds.
        transform.localScale = new Vector3(transform.localScale.x + (_ScalingAmountPerOneSecond * Time.deltaTime), transform.localScale.y, transform.localScale.z + (_ScalingAmountPerOneSecond * Time.deltaTime));
	}

    void OnTriggerEnter(Collider col)
    {
        if (col.CompareTag("Destructible"))
        {
            DestructibleMain destructibleMain = col.GetComponent<DestructibleMain>();

            if (destructibleMain != null)
                destructibleMain.DestructibleDestroyed(500, transform.position, 4);
            else
            {
                destructibleMain = col.transform.parent.gameObject.GetComponent<DestructibleMain>();
                destructibleMain.DestructibleDestroyed(500, transform.position, 4);
            }            
        }
    }
}
