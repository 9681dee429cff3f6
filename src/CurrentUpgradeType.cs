/// <summary>
/// Upgrade kinds grouped as parameters, special features and buttons. Values are implicit, 0 to 14
/// in declaration order, so inserting a member renumbers every later one.
/// </summary>
public enum CurrentUpgradeType
{
    //parametrs
    ExplosionRangeModifier,
    SpecialLengthModifier,
    Clone_AdditionalClones,
    Inferno_AdditionalFlames,
    Grow_AdditionalGrowth,

    BaseShakeAmount,
    OneTimeShakeAmountMax,
    //special features
    FasterSpecialCharge,
    DiamondFromDestructibleChanceModifier,
    ShakeFromDestructibleChanceModifier,
    ScoreModifier,
    //buttons
    Wave_AdditionalWaves,
    Lightning_AdditionalLightnings,
    Lightning_Size,
    Pulse_AdditionalPulses,
}
