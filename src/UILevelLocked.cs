/*
 * Fades a locked-level panel in and out through its canvas group. The first Close sets _switching
 * and Open clears it; IsSwitching reports it.
 */
using UnityEngine;

public class UILevelLocked : MonoBehaviour
{
    [SerializeField] private CanvasGroup _MainCanvasGroup = null;

    private UIPlayerQuestField[] _questFields = null;

    private bool _switching = false;

    public bool IsSwitching
    {
        get { return _switching; }
    }

    public void Open()
    {
        UI.FadeIn_Transparency_CanvasGroup(_MainCanvasGroup, 0.1f);
        _switching = false;

    }

    /// <summary>
    /// Returns true and fades out only while _switching is false; repeat calls return false until
    /// Open runs.
    /// </summary>
    public bool Close()
    {
        if(_switching == false){
            _switching = true;
            UI.FadeOut_Transparency_CanvasGroup(_MainCanvasGroup, 0.1f);
            return true;
        }else{
            return false;
        }
    }

}
