/// <summary>
/// Gathers Google Play Games leaderboard and achievement IDs as compile-time string constants, so
/// every call that reports a score or unlocks an achievement uses one spelling. Each value must
/// equal the ID registered for the game in Google Play Games.
/// </summary>
public static class GPGDestroball
{
    //LEADERBOARDS
    //Destroball
    public const string leaderboard_destroball = "LEADERBOARD_DESTROBALL_ID";

    //ACHIEVEMENTS
    //General
    public const string achievement_room_redecorator = "ACHIEVEMENT_ROOM_REDECORATOR_ID";
    
    //Ball Related
    public const string achievement_balls_of_ruin = "ACHIEVEMENT_BALLS_OF_RUIN_ID";
    public const string achievement_the_ball_rolls = "ACHIEVEMENT_THE_BALL_ROLLS_ID";
    public const string achievement_destructor = "ACHIEVEMENT_DESTRUCTOR_ID";

    //Level Related
    public const string achievement_enter_with_a_bang = "ACHIEVEMENT_ENTER_WITH_A_BANG_ID";
}
