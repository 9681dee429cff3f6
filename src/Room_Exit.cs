/*
 * Controls a room exit that lights up as the room is cleared, opens when fully lit, and sends the
 * ball to the next room. SetPercentageComplete sets how many lamps should be lit, and Update
 * lights them one at a time with a cooldown. Once all are lit, OpenCoroutine fires the lamp
 * animators one after another, triggers the door animation partway through, and enables the exit
 * colliders and particles. Shoot then runs NextRoom, which hides the ball and asks World for the
 * next room. Respawn replaces a placed exit with a fresh exit prefab instance.
 */
using UnityEngine;
using System.Collections;

public class Room_Exit : MonoBehaviour
{
    #region Serialized data

    [SerializeField]
    private SkinnedMeshRenderer _Mesh = null;

    [SerializeField]
    private BoxCollider _ForcedMovementTrigger = null;

    [SerializeField]
    private BoxCollider _ColliderOut = null;

    [SerializeField]
    private SphereCollider _ColliderDestructibleDrain = null;

    [SerializeField]
    private Animator _Animator = null;

    [SerializeField]
    private Color _ColorToChangeLightsTo;

    [SerializeField]
    private Color _ColorToChangeLightsToWhenOpen;

    /// <summary>
    /// Material slots of _Mesh, one per lamp. _LampAnimationGameObjects and _LampLightsAnimator are
    /// indexed in the same order and need at least as many entries.
    /// </summary>
    [SerializeField]
    private int[] _MaterialNumbers = null;

    [SerializeField]
    private GameObject[] _LampAnimationGameObjects = null;

    [SerializeField]
    private Animator[] _LampLightsAnimator = null;

    [SerializeField]
    private GameObject _OpenParticlesGameObject = null;

    #endregion

    #region Positioning

    [SerializeField]
    private float _CooldownBetweenLights = 0.3f;

    [SerializeField]
    private float _CooldownBetweenLightsWhenOpening = 0.2f;

    /// <summary>
    /// Share of completion that each lamp stands for, set to 1 / lamp count in Start.
    /// </summary>
    private float _lightsStep = 1.0f;

    #endregion

    private int _amountLit = 0;
    private int _amountToLight = 0;

    /// <summary>
    /// Seconds until the next lamp may light. Update counts it down.
    /// </summary>
    private float _cooldownForLights = 0;

    public bool OnCooldown
    {
        get { return _cooldownForLights > 0; }
    }

    private void Start()
    {
        if (_MaterialNumbers.Length <= 0)
        {
            Debug.LogError("Not enough Material Numbers added.");
        }

        // Example: 4 lamps give a step of 0.25.
        _lightsStep = 1.0f / _MaterialNumbers.Length;

        for (int i = 0; i < _LampAnimationGameObjects.Length; i++)
        {
            _LampAnimationGameObjects[i].SetActive(false);
        }
    }

    private void Update()
    {
        if (!OnCooldown)
        {
            if (_amountLit < _amountToLight)
            {
                // Lights the next lamp in order, shows its animation object and starts the
                // cooldown. Lamps light one at a time even if the target jumps by more than one.
                _Mesh.materials[_MaterialNumbers[_amountLit]].color = _ColorToChangeLightsTo;

                _LampAnimationGameObjects[_amountLit].SetActive(true);

                _amountLit++;
                _cooldownForLights = _CooldownBetweenLights;

                if (_amountLit >= _MaterialNumbers.Length)
                {
                    // Started when the count of lit lamps reaches the lamp count.
                    StartCoroutine(OpenCoroutine());
                }
            }
        }
        else
        {
            _cooldownForLights -= Time.deltaTime;
        }
    }

    public void SetPercentageComplete(float percentage)
    {
        // Example: with 4 lamps, 0.6 / 0.25 = 2.4, which floors to 2 lamps, and 1.0 gives all 4.
        _amountToLight = (int)Mathf.Floor(percentage / _lightsStep);
    }

    private IEnumerator OpenCoroutine()
    {
        PlayerTutorial.Exit1Tutorial(transform);
        
        int lightsLit = 0;
        float lightCooldown = 0;

        // The door animation is started halfway through the lamp sequence. For example, 4 lamps ×
        // 0.5 × 0.2 s = 0.4 s.
        Invoke("OpenAnimator", _MaterialNumbers.Length * (1.0f / 2.0f) * _CooldownBetweenLightsWhenOpening);

        while (lightsLit < _MaterialNumbers.Length)
        {
            while (lightCooldown > 0)
            {
                lightCooldown -= Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

            // The first lamp fires at once because the cooldown starts at 0, and the rest follow
            // every 0.2 s by default.
            _LampLightsAnimator[lightsLit].SetTrigger("Open");

            lightCooldown = _CooldownBetweenLightsWhenOpening;
            lightsLit++;
        }

        // The exit becomes usable only after every lamp animator has fired.
        _ColliderOut.enabled = true;
        _ForcedMovementTrigger.gameObject.SetActive(true);
        _ColliderDestructibleDrain.enabled = true;
        _OpenParticlesGameObject.SetActive(true);
    }

    private void OpenAnimator()
    {
        _Animator.SetTrigger("Open");
    }

    // The exit's forced-movement trigger sends "Used" when the ball enters it.
    private void Used()
    {
        Shoot();
    }

    public void Shoot()
    {
        PlayerTutorial.Exit2Tutorial(transform);
        StartCoroutine(NextRoom());
    }

    /// <summary>
    /// The out collider and the trigger component are disabled first so the exit cannot be used
    /// twice. The 0.7 s wait lets the shoot animation play before World.NextRoom is called.
    /// </summary>
    private IEnumerator NextRoom()
    {
        UI.instance.IsBetweenRooms = true;
        _ColliderOut.enabled = false;
        _ForcedMovementTrigger.enabled = false;
        _Animator.SetTrigger("Shoot");
        PlayerBall.instance.HideUntilNextRoom();
        yield return new WaitForSeconds(0.7f);
        
        PlayerBall.instance.StopForcedMovement();
        World.instance.NextRoom(false);
    }

    public Room_Exit Respawn()
    {
        // The old exit is kept for one frame plus 0.01 s before it is destroyed.
        float destroyDelay = Time.deltaTime + 0.01f;
        GameObject newExit = Instantiate(PrefabController.Exit, transform.position, transform.rotation);
        newExit.transform.localScale = transform.localScale;
        // The new exit is placed under the old one's parent with the same world pose.
        newExit.transform.SetParent(transform.parent, true);
        Destroy(gameObject, destroyDelay);

        return newExit.GetComponent<Room_Exit>();
    }
}
