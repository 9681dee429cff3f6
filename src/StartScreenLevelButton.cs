/*
 * One level button of the start screen. It shows the level's number, a lock while the level is
 * locked (background in UIStartScreen.InactiveBackgroundColor, else the theme's button colour), a
 * check on unlocked levels that are done, and pulses on the level to play next. The animated unlock
 * is the Animator's "Unlock" trigger; its clip calls Evt_UnlockInstant halfway.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class StartScreenLevelButton : MonoBehaviour
{
    [SerializeField] private UIStartScreen _UIStartScreen;
    [SerializeField] private Text _NrText;
    [SerializeField] private Image _BackgroundImage;
    [SerializeField] private GameObject _Lock;
    [SerializeField] private GameObject _Check;
    [SerializeField] private Animator _Animator;
    [SerializeField] private PulseScale _PulseScale;

    private int _nr;
    private bool _unlocked;
    private Color _color = Color.white;

    public void Setup(int nr, bool unlocked, int shownNr)
    {
        _nr = nr;
        _NrText.text = shownNr.ToString();

        if (unlocked)
        {
            Evt_UnlockInstant();
        }
        else
        {
            Lock();
        }
    }

    public void UpdateButtonNrAndColor(int shownNr, Color color)
    {
        _NrText.text = shownNr.ToString();
        _color = color;

        if (_unlocked)
        {
            _BackgroundImage.color = _color;
        }
    }

    public void Evt_UnlockInstant()
    {
        _unlocked = true;
        _Lock.SetActive(false);
        _BackgroundImage.color = _color;
    }

    public void Lock()
    {
        _unlocked = false;
        _Lock.SetActive(true);
        _Check.SetActive(false);
        _BackgroundImage.color = UIStartScreen.InactiveBackgroundColor;
    }

    // The pulsing level is the one to play next, so it shows no check.
    public void PulseOn()
    {
        _Check.SetActive(false);
        _PulseScale.enabled = true;
    }

    public void PulseOff()
    {
        _PulseScale.enabled = false;
        _PulseScale.transform.localScale = Vector3.one;
        _Check.SetActive(_unlocked);
    }

    public void RemoveCheck()
    {
        _Check.SetActive(false);
    }

    public void UnlockLater(float delay)
    {
        StartCoroutine(UnlockLaterCoroutine(delay));
    }

    private IEnumerator UnlockLaterCoroutine(float delay)
    {
        yield return new WaitForSeconds(delay);

        _Animator.SetTrigger("Unlock");
    }

    public void CheckLater(float delay)
    {
        StartCoroutine(CheckLaterCoroutine(delay));
    }

    private IEnumerator CheckLaterCoroutine(float delay)
    {
        yield return new WaitForSeconds(delay);

        _Check.SetActive(true);
    }

    public void Evt_Clicked()
    {
        _UIStartScreen.RoomClicked(_nr, _unlocked);
    }
}
