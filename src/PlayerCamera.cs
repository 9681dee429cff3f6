/*
 * Moves the camera rig toward the player ball within clamped bounds while the ball is inside a
 * room, shakes the child main camera and pulls it in closer while countdown timers run. It starts
 * on the start-screen camera and switches to the main camera on request, repointing the UI canvas
 * after each switch. It also fades the two background sprites to new colours, keeping only one
 * fade running at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerCamera : MonoBehaviour 
{
    /// <summary>
    /// The X and Y limits clamp the follow target, and MAX_DIFFERENCE is a dead zone that ignores
    /// small moves of the ball.
    /// </summary>
    public const float X_MIN = -2F, X_MAX = 2F, Y_MIN = -1F, Y_MAX = 3F, BALL_X_MIN = -2.2F, BALL_X_MAX = 2.2F, BALL_Y_MIN = -2F, BALL_Y_MAX = 3f, MAX_DIFFERENCE = 0.1F;
    public const float CHANGE_BACKGROUND_COLOR_MAX = 1F;

    #region Variables

    #region SerializeFields

    [SerializeField] private Camera _CameraMain;
    [SerializeField] private SpriteRenderer _CameraBackgroundBase;
    [SerializeField] private SpriteRenderer _CameraBackgroundGradient;

    [SerializeField] private Camera _CameraStartScreen;

    [SerializeField] private float _ZoomedZValue;

    private float _cameraBackgroundStart;
    private Vector3 _cameraBackgroundPos;

    #endregion

    private Vector3 _startPos = new Vector3(0, 0, -10), _basePos = new Vector3(0, 0, -6.5F), _currentPos = new Vector3(0, 0, -10);

    /// <summary>
    /// Both timers count down in LateUpdate, and Shaking and ZoomIn stay true only while the
    /// matching timer is above zero.
    /// </summary>
    private float _zoomTime, _shakeTime;

    private IEnumerator _changeBackgroundColorsCoroutine;

    #endregion

    #region Properties

    public bool Shaking { get { return _shakeTime > 0; } }

    public bool ZoomIn { get { return _zoomTime > 0; } }

    #endregion

    #region Functions

    void Start()
    {        
        _currentPos = _startPos;
        _CameraStartScreen.enabled = true;

        _CameraMain.enabled = false;

        // The canvas is set up after the cameras are switched, so it binds to the one that is now
        // enabled.
        UI.instance.SetupUICanvasToCorrectCamera();
    }

    void LateUpdate()
    {
        if (_zoomTime > 0)
            _zoomTime -= Time.deltaTime;

        if (_shakeTime > 0)
            _shakeTime -= Time.deltaTime;

        // Each frame picks a new offset of up to 0.03 units along right and up; when not shaking,
        // the offset is reset to zero so no jitter remains.
        if (Shaking)
            _CameraMain.transform.localPosition = transform.right * Random.Range(-0.03F, 0.03F) + transform.up * Random.Range(-0.03F, 0.03F);
        else
            _CameraMain.transform.localPosition = Vector3.zero;

        if (PlayerBall.instance.IsInsideRoom)
            MoveToPosition();
    }

    void MoveToPosition()
    {
        Vector3 targetPos = transform.InverseTransformPoint(PlayerBall.instance.transform.position);

        targetPos.x = Mathf.Clamp(targetPos.x, X_MIN, X_MAX);

        // Keeps the current x when the target is less than 0.1 away; for example, from 1.0 a
        // target of 1.05 leaves x at 1.0.
        if (Mathf.Abs(targetPos.x - transform.localPosition.x) < MAX_DIFFERENCE)
            targetPos.x = transform.localPosition.x;

        targetPos.y = Mathf.Clamp(targetPos.y, Y_MIN, Y_MAX);

        if (Mathf.Abs(targetPos.y - transform.localPosition.y) < MAX_DIFFERENCE)
            targetPos.y = transform.localPosition.y;

        // Depth ignores the ball and is either the base -6.5 or the zoomed value while the zoom
        // timer runs.
        if (!ZoomIn)
            targetPos.z = _basePos.z;
        else
            targetPos.z = _ZoomedZValue;

        // The step is twice the remaining gap times deltaTime, which eases the move: with a gap of
        // 1 at 0.02 s per frame, the rig moves 0.04. MoveTowards never overshoots.
        transform.localPosition = Vector3.MoveTowards(transform.localPosition, targetPos, Vector3.Distance(targetPos, transform.localPosition) * Time.deltaTime * 2);
        _currentPos = transform.localPosition;
    }

    /// <summary>
    /// Replaces the remaining shake time instead of adding to it; ZoomTime does the same.
    /// </summary>
    public void ShakeForTime(float timeToShake)
    {
        _shakeTime = timeToShake;
    }

    public void ResetToBasePosNextFrame()
    {
        _CameraStartScreen.enabled = false;
        _CameraMain.enabled = true;

        UI.instance.SetupUICanvasToCorrectCamera();
        // The reset runs through Invoke, so it happens on a later frame, after the camera switch.
        Invoke("ResetToBasePos", 0.001f);
    }

    void ResetToBasePos()
    {
        transform.localPosition = _basePos;
    }

    public void ChangeBackgroundColors(Color baseColor, Color gradientColor, bool force = false)
    {
        // Stops any running fade, so two coroutines never write the colours at once; the new fade
        // starts from the current, possibly mid-fade, colours.
        if (_changeBackgroundColorsCoroutine != null)
            StopCoroutine(_changeBackgroundColorsCoroutine);
        _changeBackgroundColorsCoroutine = ChangeBackgroundColorsCoroutine(baseColor, gradientColor, force);
        StartCoroutine(_changeBackgroundColorsCoroutine);
    }

    IEnumerator ChangeBackgroundColorsCoroutine(Color baseColorNew, Color gradientColorNew, bool force = false)
    {
        Color baseColorOld = _CameraBackgroundBase.color;
        Color gradientColorOld = _CameraBackgroundGradient.color;

        if (!force)
        {
            float time = 0;

            while (time < CHANGE_BACKGROUND_COLOR_MAX)
            {
                // The elapsed time is used directly as the Lerp factor, which works because
                // CHANGE_BACKGROUND_COLOR_MAX is 1, giving a fade of about one second.
                _CameraBackgroundBase.color = Color.Lerp(baseColorOld, baseColorNew, time);
                _CameraBackgroundGradient.color = Color.Lerp(gradientColorOld, gradientColorNew, time);

                time += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
        }

        // Sets the exact target at the end of the fade; when force is true, this is the only step.
        _CameraBackgroundBase.color = baseColorNew;
        _CameraBackgroundGradient.color = gradientColorNew;
    }

    public void ZoomTime(float time)
    {
        _zoomTime = time;
    }

    #endregion
}
