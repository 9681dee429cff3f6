/*
 * Quest row with a claim button. Setup fills the text, reward icon and progress, then sets the
 * button, glow and claimed label from the claimed flag and EligibleForReward. Claiming runs in
 * steps. Evt_ClickedClaim takes the shared UILevelQuestScreen lock and fires the "Claim" animator
 * trigger. The remaining public Evt_ methods spawn sparks, pay the reward and record the claim,
 * and release the lock.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPlayerQuestField : MonoBehaviour
{
    [SerializeField] private Animator _MainAnimator = null;
    [SerializeField] private UILevelQuestScreen _UIQuestScreen = null;

    [SerializeField] private Image _QuestIcon = null;
    [SerializeField] private Text _QuestDescription = null;
    [SerializeField] private Image _QuestProgress = null;

    [SerializeField] private Text _QuestStatus = null;
    [SerializeField] private Text _QuestGoal = null;
    [SerializeField] private Text _DiamondAmount = null;

    [SerializeField] private Button _ClaimButton = null;

    [SerializeField] private GameObject _Glow = null;
    [SerializeField] private GameObject _Glow2 = null;

    [SerializeField] private GameObject _ClaimAnimationDiamondSpark = null;
    [SerializeField] private Transform[] _ClaimAnimationDiamonds = null;

    [SerializeField] private Image _DiamondIcon = null;
    [SerializeField] private Image _StarIcon = null;

    [SerializeField] private GameObject _ClaimedText = null;

    private LevelQuestScriptable _scriptable = null;
    private int _status = 0;
    private int _questNr = -1;

    private bool _claimed = false;

    /// <summary>
    /// The _status and _scriptable stored here are what EligibleForReward and Evt_AddDiamonds read
    /// later, so Setup must run before any claim.
    /// </summary>
    public void Setup(LevelQuestScriptable scriptable, int status, int questNr, bool claimed = false)
    {
        _scriptable = scriptable;
        _status = status;
        _questNr = questNr;

        _claimed = claimed;

        _QuestIcon.sprite = scriptable.IconInQuestScreen;

        _QuestDescription.text = scriptable.ToString();

        if (status >= 10000)
        {
            _QuestStatus.text = (Mathf.FloorToInt((float)status / 1000f)).ToString() + " K ";
        }
        else
        {
            _QuestStatus.text = status.ToString() + " ";
        }

        // Uses the status test as the status text does, so a goal above 10000 is printed in full
        // while the status is below 10000.
        if (status >= 10000)
        {
            _QuestGoal.text = "/ " + (Mathf.FloorToInt((float)scriptable.Goal / 1000f)).ToString() + " K";
        }
        else
        {
            _QuestGoal.text = "/ " + scriptable.Goal.ToString();
        }

        // The amount label is filled for either reward type; only the icon changes.
        _DiamondAmount.text = scriptable.RewardAmount.ToString();

        // Any reward type other than diamond shows the star icon.
        if(scriptable.RewardType == LevelQuestRewardType.diamond)
        {
            _DiamondIcon.enabled = true;
            _StarIcon.enabled = false;
        }
        else
        {
            _DiamondIcon.enabled = false;
            _StarIcon.enabled = true;
        }

        _QuestProgress.fillAmount = (float)status / (float)scriptable.Goal;

        gameObject.SetActive(true);

        // Three states: claimed (button off, label on, no glow), eligible (button on, glow on), or
        // in progress (button, label and glow all off).
        if (_claimed)
        {
            _ClaimButton.interactable = false;
            _ClaimedText.SetActive(true);

            _Glow.SetActive(false);
            _Glow2.SetActive(false);
        }
        else
        {
            if (EligibleForReward())
            {
                _ClaimButton.interactable = true;
                _ClaimedText.SetActive(false);

                _Glow.SetActive(true);
                _Glow2.SetActive(true);
            }
            else
            {
                _ClaimButton.interactable = false;
                _ClaimedText.SetActive(false);

                _Glow.SetActive(false);
                _Glow2.SetActive(false);
            }
        }
    }

    public void TurnOff()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Claims only when the status has reached the goal and no other field holds the screen's lock.
    /// The button is disabled at once so it cannot be pressed again. A claim on an ineligible quest
    /// only logs an error.
    /// </summary>
    public void Evt_ClickedClaim()
    {
        if (EligibleForReward())
        {
            if(_UIQuestScreen.IsSwitching == false)
            {
                _UIQuestScreen.Switching();
                _ClaimButton.interactable = false;
                _MainAnimator.SetTrigger("Claim");
            }
        }
        else
        {
            Debug.LogError("Trying to claim reward from not eligible quest!");
        }
    }

    /// <summary>
    /// Only a diamond reward goes through UI.instance.RewardCoin, with a 0.5 s animation. For any
    /// reward type, the quest at _questNr is then marked claimed in PlayerQuestsController.
    /// </summary>
    public void Evt_AddDiamonds()
    {
        if(_scriptable.RewardType == LevelQuestRewardType.diamond)
        {
            UI.instance.RewardCoin(_scriptable.RewardAmount, 0.5f, false);
        }

        PlayerQuestsController.CurrentQuestClaim(_questNr);
    }

    public void Evt_Update()
    {
        
    }

    /// <summary>
    /// Releases the lock taken in Evt_ClickedClaim; until then no field can start another claim.
    /// </summary>
    public void Evt_Claimed()
    {
        _UIQuestScreen.Switched();
    }

    /// <summary>
    /// diamondNr must be a valid index into _ClaimAnimationDiamonds. The spark keeps its world
    /// position under this row, and its scale is reset to one.
    /// </summary>
    public void Evt_RespawnPopOnDiamondNr(int diamondNr)
    {
        GameObject tmp = Instantiate(_ClaimAnimationDiamondSpark, _ClaimAnimationDiamonds[diamondNr].position, _ClaimAnimationDiamonds[diamondNr].rotation);
        tmp.transform.SetParent(transform, true);
        tmp.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Eligible once the status is at least the goal: 100 of 100 qualifies, 99 does not.
    /// </summary>
    public bool EligibleForReward()
    {
        if(_status >= _scriptable.Goal)
        {
            return true;
        }else{
            return false;
        }
    }
}
