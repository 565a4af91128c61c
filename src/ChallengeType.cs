/// <summary>
/// The challenge types.
/// </summary>
/// <remarks>The values are the type column of challenge.txt and the server's achievement type.</remarks>
public enum ChallengeType
{
    CompleteGame = 1,
    BreakCube,
    ReachSnakeLength,
    EatFood,
    LiveTime,
    GetScore,
    GetScoreInInvincible,
    DieInStarCube,
    GetScoreNoStarCubeBroken,
    GetInvincible,
}
