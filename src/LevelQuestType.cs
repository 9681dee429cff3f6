/// <summary>
/// Quest goals valued 0 to 6, with gatherXDiamonds fixed at 9.
/// </summary>
public enum LevelQuestType
{
    getXScore,
    hitXAnimals,
    hitXExplodingStuff,
    hitXHangingStuff,
    useXExplosions,
    goThroughXRooms,
    useShakeXTimes,
    gatherXDiamonds = 9
}
