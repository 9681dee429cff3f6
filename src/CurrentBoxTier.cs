/// <summary>
/// Box tiers; none is 0, so tier1 through tier5 equal 1 to 5.
/// </summary>
public enum CurrentBoxTier
{
    none, tier1, tier2, tier3, tier4, tier5
}
