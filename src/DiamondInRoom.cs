/*
 * Handles a dropped diamond. It tumbles for three seconds, then loses gravity and gains drag until
 * nearly still, and is then collected. Collecting counts it for the run, parents it to the player
 * camera and flies it toward the counter target. On arrival it adds one coin and one quest diamond
 * and destroys itself.
 */
using UnityEngine;

public class DiamondInRoom : MonoBehaviour
{
    [SerializeField]
    private Rigidbody _Rigidbody;

    private bool _stopping;
    private bool _shootToCamera;
    private bool _straightToCounter;
    void Start ()
    {
        Invoke("StartStopping", 3);
    }

	void Update ()
    {
        if (_straightToCounter)
        {
            transform.position = Vector3.Lerp(transform.position, PlayerMain.DiamondInRoomTarget.position,Time.deltaTime * 5);
            if (Vector3.Distance(transform.position, PlayerMain.DiamondInRoomTarget.position) < 0.1f)
            {
                UI.instance.AddCoin(1);
                PlayerQuestsController.AddDiamonds(1);
                Destroy(gameObject);
            }
        }
        else if (_shootToCamera)
        {
            // Local z is measured relative to the camera after Collect. Until the diamond is
            // within 3.5 units it drifts slowly, and after that it switches to the faster homing
            // mode.
            if (transform.localPosition.z <= 3.5f)
            {
                transform.position = Vector3.Lerp(transform.position, PlayerMain.DiamondInRoomTarget.position, Time.deltaTime * 5);
                if (Vector3.Distance(transform.position, PlayerMain.DiamondInRoomTarget.position) < 0.1f)
                {
                    UI.instance.AddCoin(1);
                    PlayerQuestsController.AddDiamonds(1);
                    Destroy(gameObject);
                }
                // Switching here means the next frames use the straight-to-counter branch. The
                // award above can fire in this same frame only if the diamond was already within
                // 0.1 units.
                _straightToCounter = true;
                _shootToCamera = false;
            }
            else
            {
                Vector3 point = transform.localPosition;
                // Pulls the diamond toward the camera origin by 2 × frame time of the remaining
                // gap each frame, while also easing it slightly toward the target.
                point = Vector3.Lerp(point, Vector3.zero, Time.deltaTime * 2);

                transform.localPosition = point;
                transform.position = Vector3.Lerp(transform.position, PlayerMain.DiamondInRoomTarget.position, Time.deltaTime * 0.1f);
            }
        }
	}

    void FixedUpdate()
    {
        if (_stopping)
        {
            // Drag rises by 1 per second of physics time until the speed drops below 0.01, which
            // triggers collection.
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

    /// <summary>
    /// Lets name-based callers collect the diamond early, without waiting for it to settle.
    /// </summary>
    void Evt_Collect()
    {
        Collect();
    }

    void Collect()
    {
        UI.instance.AddCurrentRunDiamonds(1);
        // Going kinematic hands movement entirely to Update's Lerp calls. Clearing _stopping keeps
        // FixedUpdate from collecting the diamond a second time.
        _Rigidbody.useGravity = false;

        _Rigidbody.isKinematic = true;
        _shootToCamera = true;
        transform.SetParent(PlayerMain.instance.PlayerCamera.transform, true);
        _stopping = false;
    }
}
