/*
 * Plays a slap animation and moves this object's local scale and local position in a straight line
 * over time. Each request stops the previous tween of the same kind before storing the new one, so
 * at most one scale tween and one move tween run at a time. A tween starts only while the object
 * is active, and each one ends exactly on its target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GlobulAnimator : MonoBehaviour
{
    #region Fields

    [SerializeField] private Animator _MainAnimator = null;
    private IEnumerator _scaleCoroutine = null;
    private IEnumerator _moveToCoroutine = null;

    #endregion

    #region Methods

    public void Slap()
    {
        // The trigger name must match a parameter in the assigned controller.
        _MainAnimator.SetTrigger("Slapissimo");
    }

    public void UpgradeScreenScaleTo(Vector3 targetScale, float duration, float delay = 0f)
    {
        if (_scaleCoroutine != null)
        {
            StopCoroutine(_scaleCoroutine);
        }
        _scaleCoroutine = ScaleToCoroutine(targetScale, duration, delay);

        // Unity cannot start coroutines on an inactive object, so the new tween is stored but
        // never runs.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(_scaleCoroutine);
        }
    }

    public void UpgradeScreenMoveTo(Vector3 targetLocalPos, float duration, float delay = 0f)
    {
        if (_moveToCoroutine != null)
        {
            StopCoroutine(_moveToCoroutine);
        }
        _moveToCoroutine = MoveToCoroutine(targetLocalPos, duration, delay);

        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(_moveToCoroutine);
        }
    }

    IEnumerator ScaleToCoroutine(Vector3 targetScale, float duration, float delay = 0)
    {
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }

        Vector3 startScale = transform.localScale;
        // This is the offset at full progress. For example, a scale of 1 moving to 1.5 gives 0.5,
        // so at half the duration the scale is 1.25.
        Vector3 road = targetScale - startScale;

        float time = 0;

        // A zero or negative duration skips the loop and jumps straight to the target.
        while (time < duration)
        {
            yield return new WaitForEndOfFrame();

            time += Time.deltaTime;
            // The last step can overshoot once time passes duration. The assignment after the loop
            // corrects it in the same frame.
            transform.localScale = startScale + road * (time / duration);
        }

        transform.localScale = targetScale;
    }

    IEnumerator MoveToCoroutine(Vector3 targetLocalPos, float duration, float delay = 0)
    {
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }

        Vector3 startPos = transform.localPosition;
        // The start is read after the delay, so moves made during the delay still count.
        Vector3 road = targetLocalPos - transform.localPosition;

        float time = 0;

        while (time < duration)
        {
            yield return new WaitForEndOfFrame();

            time += Time.deltaTime;
            transform.localPosition = startPos + road * (time / duration);
        }

        transform.localPosition = targetLocalPos;
    }

    #endregion
}
