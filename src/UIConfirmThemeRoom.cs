/*
 * Shows a panel with the number of stars required, fading its canvas group in on Open and out on
 * Close. A flag blocks repeated closing until the next Open.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIConfirmThemeRoom : MonoBehaviour
{
    [SerializeField] private CanvasGroup _MainCanvasGroup = null;

    [SerializeField] private Text _StarAmount = null;

    private bool _switching = false;

    public void Open(int amountStarsRequired)
    {
        UI.FadeIn_Transparency_CanvasGroup(_MainCanvasGroup, 0.1f);
        _switching = false;

        _StarAmount.text = amountStarsRequired.ToString();
    }

    public bool CanClose(){
        if(_switching == false){
            return true;
        }else{
            return false;
        }
    }

    /// <summary>
    /// Starts the fade-out and returns true only while _switching is false. Further calls return
    /// false until Open clears the flag, so the caller can tell whether this call closed the panel.
    /// </summary>
    public bool Close()
    {
        if (_switching == false)
        {
            _switching = true;
            UI.FadeOut_Transparency_CanvasGroup(_MainCanvasGroup, 0.1f);
            return true;
        }
        else
        {
            return false;
        }
    }
}
