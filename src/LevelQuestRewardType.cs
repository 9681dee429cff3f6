/// <summary>
/// Reward kinds for level quests: diamond is 0, stars is 1.
/// </summary>
public enum LevelQuestRewardType
{
    diamond, stars
}
