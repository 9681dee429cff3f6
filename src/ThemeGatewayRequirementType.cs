/// <summary>
/// Gateway requirement kinds for themes; only a star count exists.
/// </summary>
public enum ThemeGatewayRequirementType
{
    starsRequired
}
