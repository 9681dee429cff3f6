/*
 * A room button whose image works as a lock overlay: opaque white while locked and fully
 * transparent when unlocked, with a one-second fade on unlock.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TowerRoomButton : MonoBehaviour
{
    [SerializeField] private Image _ButtonImage;

    /// <summary>
    /// -1 means unset; Setup keeps the first number it gets and ignores later ones.
    /// </summary>
    private int _ID = -1;

    public void Setup(int nr, bool locked)
    {
        if(_ID == -1)
        {
            _ID = nr;
        }

        if (locked)
        {
            _ButtonImage.color = Color.white;
        }
        else
        {
            _ButtonImage.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        }
    }

    public void Lock()
    {
        _ButtonImage.color = Color.white;
    }

    /// <summary>
    /// Coroutines cannot start on an inactive object, so an inactive button keeps showing the lock.
    /// </summary>
    public void Unlock()
    {
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(RemoveLockOverTime(1.0f));
        }
    }

    /// <summary>
    /// Alpha falls linearly from 1 to 0; for example, 0.5 seconds into 1 second gives 0.5. The last
    /// frame can overshoot, so the final assignment makes it exactly 0.
    /// </summary>
    private IEnumerator RemoveLockOverTime(float durationTime)
    {
        transform.localScale = Vector3.one;
        _ButtonImage.color = Color.white;

        float time = 0.0f;
        Color color = _ButtonImage.color;

        while(time < durationTime)
        {
            yield return 0;
            time += Time.deltaTime;

            color.a = 1.0f - time / durationTime;
            _ButtonImage.color = color;    
        }

        color.a = 0.0f;
        _ButtonImage.color = color;
    }


    //Event regarding the clicks on the room buttons
    public void Evt_Clicked()
    {
    }

    public void Evt_PointerUp()
    {
    }
}
