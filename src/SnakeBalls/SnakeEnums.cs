namespace SnakeBalls
{
    public enum ESnakeOrientationMode
    {
        // The player snake tests Up where the AI snake tests Static: both are the default.
        Up = 0,
        Static = Up,
        LookNextBall,
        FollowTangent
    }

    public enum EBallSpeedMode
    {
        ByScore,
        ByDistance,
        ByBallCount
    }
}
