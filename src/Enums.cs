// Game-wide enums. Where a value is cast from or to an int (tables, saved data, requests,
// array indexes), the order and numbers below are what the callers rely on.

public enum DATATYPE
{
    // (DATATYPE)0 is an empty map cell.
    NONE = 0,
    BLOCK,
    WALL,
    FOOD,
    WALLFOOD,
    BLOCKWALL,
    STARBLOCK,
    MAGNETBLOCK,
    BOMBBLOCK,
    DEATHBLOCK
}

public enum GameMode
{
    Single,
    Multiple
}

public enum SceneMode
{
    DARK,
    LIGHT
}

public enum GameRebornType
{
    SINGLE_MODE,
    MULTI_MODE
}

public enum CameraType
{
    // GameManager's camera type is never assigned, so the default must be NORMAL.
    NORMAL = 0,
    SKIN
}

public enum AdSource
{
    NONE,
    Nothing,
    RELIVE,
    SKIN
}

public enum GetSkinSource
{
    Buy,
    DailyReward
}

public enum RewardState
{
    CAN_TAKE,
    HAS_TAKEN,
    CANNOT_TAKE
}

public enum EFFECTTYPE
{
    HIT,
    BROKEN,
    DEATH,
    EAT,
    GETFURY,
    STARTFURY,
    GAMESTART,
    COIN,
    CHALLENGE_COMPLETE,
    GET_SKIN,
    ROLL
}

public enum SkinClass
{
    // Column 4 of /Tables/skin.txt.
    PURE = 0,
    GRADUAL = 1,
    TEXTURE = 2
}

public enum GUIDETYPE
{
    // Index of NoviceGuideAnimation.Guides.
    CONTROL = 0,
    TOUCHFOOD,
    TOUCHBLOCK,
    TOUCHSTARBLOCK
}

public enum TOUCHTYPE
{
    FINGER,
    MOUSE
}

public enum PerformanceQuality
{
    Low,
    Medium,
    High
}

public enum DrawShadowMode
{
    Camera,
    CommandBuffer,
    Graphics,
    SRP
}

public enum PhaseState
{
    Unknown,
    Running,
    Done,
}

public enum BeginnerGuideUIMode
{
    Tip,
    ClickContinue,
    HighLight,
    Arrow,
    Hand,
    GuideDone,
    GuideSkip,
    DestroySelf
}

public enum ClickContinueTipPosition
{
    None,
    Bottom,
    Middel
}

public enum BeginnerGuideEventStep
{
    Welcome,
    SnakeLength,
    FoodValue,
    SnakeLengthChange,
    MoveFirstTip,
    MoveSecondTip,
    SeeBlock,
    BlocFirstkTip,
    BlockSecondTip,
    SeeStarBlock,
    Reborn,
    Invincible,
    Done,
    Skip
}
