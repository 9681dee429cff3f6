/*
 * Fades a quest panel in and out, and on each Open fills its one default field with quest 0 from
 * PlayerQuestsController. Quest fields share the _switching flag: they read IsSwitching, call
 * Switching when a claim animation starts and call Switched when it ends, so only one claim runs
 * at a time.
 */
using UnityEngine;

public class UILevelQuestScreen : MonoBehaviour
{
    [SerializeField] private CanvasGroup _MainCanvasGroup = null;
    [SerializeField] private UIPlayerLevelQuestField _QuestFieldDefault = null;

    private UIPlayerLevelQuestField _questFields = null;

    private bool _switching = false;

    public bool IsSwitching{
        get{return _switching;}
    }

    public void Open()
    {
        UI.FadeIn_Transparency_CanvasGroup(_MainCanvasGroup, 0.1f);
        _switching = false;

        //set current quests
        UpdateQuests();
    }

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

    /// <summary>
    /// Passes quest slot 0 and its current status to the default field, which formats and shows
    /// itself.
    /// </summary>
    private void UpdateQuests(int nr = -1)
    {
        _QuestFieldDefault.Setup(PlayerQuestsController.CurrentQuest(0), PlayerQuestsController.CurrentQuestStatus(0));
    }

    /// <summary>
    /// While this flag is set, Close does nothing and no field can start a claim.
    /// </summary>
    public void Switching()
    {
        _switching = true;
    }

    public void Switched()
    {
        _switching = false;
    }
}
