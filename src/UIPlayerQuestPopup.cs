/*
 * In-game popup showing one quest's progress and reward. Setup fills it and shows it. A tap fires
 * the "ForceExit" animator trigger. Evt_FinishedPopup clears that trigger, tells
 * PlayerQuestsController the popup is done and hides the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPlayerQuestPopup : MonoBehaviour
{
    [SerializeField] private Animator _MainAnimator = null;

    [SerializeField] private Image _QuestIcon = null;
    [SerializeField] private Text _QuestDescription = null;
    [SerializeField] private Image _QuestProgress = null;

    [SerializeField] private Text _QuestStatus = null;
    [SerializeField] private Text _QuestGoal = null;
    [SerializeField] private Text _DiamondAmount = null;

    [SerializeField] private Image _DiamondIcon = null;
    [SerializeField] private Image _StarIcon = null;


    public void Setup(LevelQuestScriptable scriptable, int status)
    {
        _QuestIcon.sprite = scriptable.IconInGame;
        _QuestDescription.text = scriptable.ToString();

        // Same thousands rule as the quest rows: status 15000 becomes "15 K ".
        if (status >= 10000)
        {
            _QuestStatus.text = (Mathf.FloorToInt((float)status / 1000f)).ToString() + " K ";
        }
        else
        {
            _QuestStatus.text = status.ToString() + " ";
        }

        // The goal switches to thousands on the status test, not on its own value.
        if (status >= 10000)
        {
            _QuestGoal.text = "/ " + (Mathf.FloorToInt((float)scriptable.Goal / 1000f)).ToString() + " K";
        }
        else
        {
            _QuestGoal.text = "/ " + scriptable.Goal.ToString();
        }

        // The amount is shown for both reward types; the icon below marks which one it is.
        _DiamondAmount.text = scriptable.RewardAmount.ToString();

        if (scriptable.RewardType == LevelQuestRewardType.diamond)
        {
            _DiamondIcon.enabled = true;
            _StarIcon.enabled = false;
        }
        else
        {
            _DiamondIcon.enabled = false;
            _StarIcon.enabled = true;
        }

        // Fill is status over goal: 3 of 4 gives 0.75.
        _QuestProgress.fillAmount = (float)status / (float)scriptable.Goal;

        gameObject.SetActive(true);

        // Clears any ForceExit left over from an earlier tap so a reused popup does not leave at
        // once.
        _MainAnimator.ResetTrigger("ForceExit");
    }

    public void Evt_ClickedPopup()
    {
        _MainAnimator.SetTrigger("ForceExit");
    }

    /// <summary>
    /// The trigger is reset and the controller told before the object is deactivated.
    /// </summary>
    public void Evt_FinishedPopup()
    {
        _MainAnimator.ResetTrigger("ForceExit");
        PlayerQuestsController.FinishedPopup();
        gameObject.SetActive(false);
    }
}
