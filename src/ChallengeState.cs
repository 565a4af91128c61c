/// <summary>
/// The state of a challenge.
/// </summary>
/// <remarks>Saved as its int value, and 0 stands for "nothing saved", so the order must stay.</remarks>
public enum ChallengeState
{
    Init = 0,
    Processing,
    Completed,
    Rewarded,
}
