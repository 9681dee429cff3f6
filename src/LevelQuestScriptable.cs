/*
 * Stores one quest's settings as an asset created from the editor and exposes them read-only. The
 * description doubles as a format template that is filled with the goal.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Quest", menuName = "Destroball/Quest", order = 104)]
public class LevelQuestScriptable : ScriptableObject
{
    #region Fields

    [SerializeField] private LevelQuestType _PlayerQuestType;
    [SerializeField] private int _Goal = 0;
    [SerializeField] private LevelQuestRewardType _RewardType;
    [SerializeField] private int _DiamondReward;
    [SerializeField] private Sprite _IconInGame = null;
    [SerializeField] private Sprite _IconInQuestScreen = null;
    [SerializeField] private string _Description;

    #endregion

    #region Proprities

    public LevelQuestType QuestType { get => _PlayerQuestType; }
    public int Goal { get => _Goal; }
    public Sprite IconInGame { get => _IconInGame; }
    public Sprite IconInQuestScreen { get => _IconInQuestScreen; }
    public LevelQuestRewardType RewardType { get => _RewardType; }
    /// <summary>
    /// Returns the diamond amount whatever RewardType is set to.
    /// </summary>
    public int RewardAmount { get => _DiamondReward; }

    #endregion

    #region Methods

    override public string ToString()
    {
        // Goal fills {0}. For example, "Break {0} blocks" with goal 20 gives "Break 20 blocks";
        // {1} or higher throws FormatException.
        return string.Format(_Description, _Goal);
    }

    #endregion
}
