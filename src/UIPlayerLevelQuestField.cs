/*
 * Fills one quest row with the quest's description, progress text, goal text and fill bar, then
 * shows the row; TurnOff hides it. UILevelQuestScreen supplies the quest and its status.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPlayerLevelQuestField : MonoBehaviour
{
    [SerializeField] private UILevelQuestScreen _UIQuestScreen = null;

    [SerializeField] private Text _QuestDescription = null;
    [SerializeField] private Image _QuestProgress = null;

    [SerializeField] private Text _QuestStatus = null;
    [SerializeField] private Text _QuestGoal = null;

    private LevelQuestScriptable _scriptable = null;
    private int _status = 0;

    public void Setup(LevelQuestScriptable scriptable, int status)
    {
        _scriptable = scriptable;
        _status = status;

        _QuestDescription.text = scriptable.ToString();

        // A status of 10000 or more is shown in whole thousands, rounded down: 12345 shows as "12
        // K ".
        if(status >= 10000)
        {
            _QuestStatus.text = (Mathf.FloorToInt((float)status / 1000f)).ToString() + " K ";
        }
        else
        {
            _QuestStatus.text = status.ToString() + " ";
        }

        // The goal uses the status test, not its own size, so status 500 with goal 20000 shows "/
        // 20000".
        if (status >= 10000)
        {
            _QuestGoal.text = "/ " + (Mathf.FloorToInt((float)scriptable.Goal / 1000f)).ToString() + " K";
        }
        else
        {
            _QuestGoal.text = "/ " + scriptable.Goal.ToString();
        }

        // Fill is status divided by goal: 250 of 1000 gives 0.25.
        _QuestProgress.fillAmount = (float)status / (float)scriptable.Goal;

        gameObject.SetActive(true);
    }

    public void TurnOff()
    {
        gameObject.SetActive(false);
    }

}
