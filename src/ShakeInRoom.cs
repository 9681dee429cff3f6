/*
 * The shake loot a broken destructible may drop. Like DiamondInRoom it falls, slows to a stop and
 * is then collected (or at once on "Evt_Collect", when the room is left): it flies to the player's
 * shake counter and adds one shake.
 */
using UnityEngine;

public class ShakeInRoom : MonoBehaviour
{
    [SerializeField]
    private Rigidbody _Rigidbody;

    private bool _stopping;
    private bool _flying;

    void Start()
    {
        Invoke("StartStopping", 3);
    }

    void Update()
    {
        if (_flying)
        {
            transform.position = Vector3.Lerp(transform.position, PlayerMain.ShakeInRoomTarget.position, Time.deltaTime * 5);

            if (Vector3.Distance(transform.position, PlayerMain.ShakeInRoomTarget.position) < 0.1f)
            {
                PlayerMain.instance.AddShake(1);
                Destroy(gameObject);
            }
        }
    }

    void FixedUpdate()
    {
        if (_stopping)
        {
            _Rigidbody.drag += Time.fixedDeltaTime;

            if (_Rigidbody.velocity.magnitude < 0.01f)
            {
                Collect();
            }
        }
    }

    void StartStopping()
    {
        _Rigidbody.useGravity = false;
        _stopping = true;
    }

    void Evt_Collect()
    {
        Collect();
    }

    void Collect()
    {
        _Rigidbody.useGravity = false;
        _Rigidbody.isKinematic = true;
        _stopping = false;
        _flying = true;

        transform.SetParent(PlayerMain.instance.PlayerCamera.transform, true);
    }
}
