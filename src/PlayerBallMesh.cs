/*
 * Switches a ball prefab between its main look, its artificial look and an optional start-game
 * idle object, and drives its Animator with instant CrossFade calls (duration 0). PlayerBall calls
 * MainBall or ArtificialBall after building the mesh, ArrivedInsideTheRoom when play starts and
 * Special on each special. Before entering a room, MainBall and UpgradeScreenMesh add an
 * AutoMoveAndRotate component that spins the mesh 60 degrees per second about its local y axis.
 * The upgrade screen uses LookDeactivated and the timed scale and move coroutines, each of which
 * stops its earlier run before restarting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerBallMesh : MonoBehaviour
{
    [SerializeField] private GameObject _MainBall, _ArtificialBall, _StartGameIdle;
    [SerializeField] private Animator _Animator;

    [SerializeField] private Animator[] _MainAnimators;
    [SerializeField] private MeshRenderer[] _MainMeshRenderers;
    [SerializeField] private ParticleSystem[] _MainParticleSystems;
    [SerializeField] private SkinnedMeshRenderer[] _MainSkinnedMeshRenderers;

    /// <summary>
    /// Set by UpgradeScreenMesh; OnEnable then replays the StartIdle state each time the object is
    /// enabled again.
    /// </summary>
    private bool _inUpgradeScreen;
    private UnityStandardAssets.Utility.AutoMoveAndRotate _forStartAutoMoveAndRotate;

    private IEnumerator _scaleCoroutine;
    private IEnumerator _moveToCoroutine;

    private void OnEnable()
    {
        if (_inUpgradeScreen)
        {
            if (_Animator != null)
                _Animator.CrossFade("StartIdle", 0, 0, 0);
        }
    }

    #region UpgradeScreenAnimateFunctions

    /// <summary>
    /// Greys out the ball by destroying its animators, stopping its particles and filling every
    /// material slot with the shared deactivated material, keeping the slot count of each renderer.
    /// </summary>
    public void LookDeactivated()
    {
        for (int i = 0; i < _MainAnimators.Length; i++)
            Destroy(_MainAnimators[i]);

        for(int i = 0; i < _MainMeshRenderers.Length; i++)
        {
            Material[] materials = new Material[_MainMeshRenderers[i].sharedMaterials.Length];

            for (int j = 0; j < materials.Length; j++)
                materials[j] = PrefabController.DeactivatedBallMaterial;

            _MainMeshRenderers[i].materials = materials;
        }

        for (int i = 0; i < _MainParticleSystems.Length; i++)
            _MainParticleSystems[i].Stop();

        for(int i = 0; i < _MainSkinnedMeshRenderers.Length; i++)
        {
            Material[] materials = new Material[_MainSkinnedMeshRenderers[i].sharedMaterials.Length];

            for (int j = 0; j < materials.Length; j++)
                materials[j] = PrefabController.DeactivatedBallMaterial;

            _MainSkinnedMeshRenderers[i].materials = materials;
        }
    }

    public void UpgradeScreenScaleTo(Vector3 targetScale, float duration, float delay = 0)
    {
        // Stops the earlier scale so two runs do not fight. On an inactive object the new
        // enumerator is stored but not started.
        if (_scaleCoroutine != null)
            StopCoroutine(_scaleCoroutine);

        _scaleCoroutine = ScaleToCoroutine(targetScale, duration, delay);

        if (this.gameObject.activeInHierarchy)
            StartCoroutine(_scaleCoroutine);
    }

    public void UpgradeScreenMoveTo(Vector3 targetLocalPos, float duration, float delay = 0)
    {
        if (_moveToCoroutine != null)
            StopCoroutine(_moveToCoroutine);

        _moveToCoroutine = MoveToCoroutine(targetLocalPos, duration, delay);

        if (this.gameObject.activeInHierarchy)
            StartCoroutine(_moveToCoroutine);
    }

    IEnumerator ScaleToCoroutine(Vector3 targetScale, float duration, float delay = 0)
    {
        // Linear scale from the value at the end of the delay. Each step waits a frame first, so
        // the last step can overshoot: with duration 0.5 and 0.1 s frames, time can go from 0.45
        // to 0.55, which is 110%. The final line then snaps to the target; a duration of 0 or less
        // jumps there at once.
        if (delay > 0)
            yield return new WaitForSeconds(delay);

        Vector3 startScale = transform.localScale;
        Vector3 road = targetScale - startScale;
        
        float time = 0;

        while (time < duration)
        {
            yield return new WaitForEndOfFrame();
            time += Time.deltaTime;
            transform.localScale = startScale + (road * (time / duration));
        }

        transform.localScale = targetScale;
    }

    IEnumerator MoveToCoroutine(Vector3 targetLocalPos, float duration, float delay = 0)
    {
        if (delay > 0)
            yield return new WaitForSeconds(delay);

        // Same interpolation as the scale coroutine, applied to local position.
        Vector3 startPos = transform.localPosition;
        Vector3 road = targetLocalPos - transform.localPosition;

        float time = 0;

        while (time < duration)
        {
            yield return new WaitForEndOfFrame();
            time += Time.deltaTime;
            transform.localPosition = startPos + (road * (time / duration));
        }

        transform.localPosition = targetLocalPos;
    }

    #endregion

    #region BallShape

    private void AddRotation()
    {
        // Zero movement and a 60 degree per second turn about local y, both in self space.
        _forStartAutoMoveAndRotate = gameObject.AddComponent<UnityStandardAssets.Utility.AutoMoveAndRotate>();

        _forStartAutoMoveAndRotate.moveUnitsPerSecond = new UnityStandardAssets.Utility.AutoMoveAndRotate.Vector3andSpace();
        _forStartAutoMoveAndRotate.moveUnitsPerSecond.space = Space.Self;
        _forStartAutoMoveAndRotate.moveUnitsPerSecond.value = Vector3.zero;

        _forStartAutoMoveAndRotate.rotateDegreesPerSecond = new UnityStandardAssets.Utility.AutoMoveAndRotate.Vector3andSpace();
        _forStartAutoMoveAndRotate.rotateDegreesPerSecond.space = Space.Self;
        _forStartAutoMoveAndRotate.rotateDegreesPerSecond.value = new Vector3(0, 60, 0);
    }

    public void MainBall(bool insideRoom)
    {
        _MainBall.SetActive(true);
        _ArtificialBall.SetActive(false);

        // Outside a room, the main ball spins and shows the idle object and animation; inside a
        // room, the idle object is removed.
        if (!insideRoom)
        {
            AddRotation();

            if (_StartGameIdle != null)
                _StartGameIdle.SetActive(true);

            if (_Animator != null)
                _Animator.CrossFade("StartIdle", 0, 0, 0);
        }
        else
        {
            if (_StartGameIdle != null)
                Destroy(_StartGameIdle);
        }
            
    }

    public void UpgradeScreenMesh()
    {
        // Upgrade screen: main look, spinning, StartIdle animation and no idle object.
        _inUpgradeScreen = true;
        _MainBall.SetActive(true);
        _ArtificialBall.SetActive(false);
        AddRotation();

        if (_StartGameIdle != null)
            Destroy(_StartGameIdle);

        if (_Animator != null)
            _Animator.CrossFade("StartIdle", 0, 0, 0);
    }

    public void ArtificialBall()
    {
        // Artificial look without the idle object, playing the Base state.
        _MainBall.SetActive(false);
        _ArtificialBall.SetActive(true);
        TurnOffParticle();

        if (_StartGameIdle != null)
            Destroy(_StartGameIdle);

        if (_Animator != null)
            _Animator.CrossFade("Base", 0, 0, 0);
    }

    public void ArrivedInsideTheRoom()
    {
        // Stops the spin, removes the idle object and switches to the Base state.
        Destroy(_forStartAutoMoveAndRotate);

        if (_StartGameIdle != null)
            Destroy(_StartGameIdle);

        if (_Animator != null)
            _Animator.CrossFade("Base", 0, 0, 0);
    }

    public void Special()
    {
        if (_Animator != null)
            _Animator.CrossFade("Special", 0, 0, 0);
    }

    #endregion

    public void TurnOffParticle()
    {
        // The idle object is the only particle this removes.
        if (_StartGameIdle != null)
            Destroy(_StartGameIdle);
    }
}
