/*
 * Keeps the sound and music flags in static fields, readable through SoundOn and MusicOn. LoadData
 * sets them from stored ints and pushes them to AudioManager. The settings panel copies them onto
 * its toggles when entered, flips flag, toggle and mute together on each press, and saves through
 * UI when exited.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Tilemaps;

public class UISettings : MonoBehaviour
{
    public const string PlayerPrefSoundOn = "soundOn";
    public const string PlayerPrefMusicOn = "musicOn";

    private static bool _soundOn = true;
    public static bool SoundOn { get { return _soundOn; } }

    private static bool _musicOn = true;
    public static bool MusicOn { get { return _musicOn; } }

    [SerializeField]
    private CanvasGroup _MainCanvasGroup;

    [SerializeField]
    private UIToggleSlide _SoundToggle;
    [SerializeField]
    private UIToggleSlide _MusicToggle;

    /// <summary>
    /// Only 1 means on; any other stored value, including 0, turns the setting off.
    /// </summary>
    public static void LoadData(int soundOn, int musicOn)
    {
        if(soundOn == 1)
        {
            _soundOn = true;
        } else
        {
            _soundOn = false;
        }
        if(musicOn == 1)
        {
            _musicOn = true;
        } else
        {
            _musicOn = false;
        }

        AudioManager.instance.ToggleSoundMute(_soundOn);
        AudioManager.instance.ToggleMusicMute(_musicOn);
    }

    public void Evt_SettingsEnter()
    {
        UI.FadeIn_Transparency_CanvasGroup(_MainCanvasGroup, 0.2f, 0.0f);
        UpdateStatus();
    }

    /// <summary>
    /// Besides syncing the toggles, turns the UI canvas off; Evt_SettingsExit turns it back on only
    /// on the upgrade screen.
    /// </summary>
    public void UpdateStatus()
    {
        if (_soundOn)
        {
            _SoundToggle.Turn_On();
        }
        else
        {
            _SoundToggle.Turn_Off();
        }
        if (_musicOn)
        {
            _MusicToggle.Turn_On();
        }
        else
        {
            _MusicToggle.Turn_Off();
        }
        UI.instance.SetupUICanvas(false);
    }

    public void Evt_SettingsExit()
    {
        UI.FadeOut_Transparency_CanvasGroup(_MainCanvasGroup, 0.2f, 0.0f);
        UI.instance.SaveData();
        if(UINavigation.CurrentScreen == UINavigation.Navigation_CurrentlyOpen.upgradeScreen)
        {
            UI.instance.SetupUICanvas(true);
        }
    }

    /// <summary>
    /// The toggle is driven from the old value before the flag flips, so the visual and the flag
    /// stay in step.
    /// </summary>
    public void Evt_PressSound()
    {
        if(_soundOn)
        {
            _SoundToggle.Turn_Off();
        } else
        {
            _SoundToggle.Turn_On();
        }
        _soundOn = !_soundOn;
        AudioManager.instance.ToggleSoundMute(_soundOn);
    }

    public void Evt_PressMusic()
    {
        if (_musicOn)
        {
            _MusicToggle.Turn_Off();
        }
        else
        {
            _MusicToggle.Turn_On();
        }
        _musicOn = !_musicOn;
        AudioManager.instance.ToggleMusicMute(_musicOn);
    }


}
