/// <summary>
/// Shared enumerations for language, dialog identifiers, shop labels and game content such as
/// characters, items, enemies, obstacles, skills, gifts and quests. Most start at 0 with explicit
/// values, so renumbering or reordering members changes the integer each one converts to. Language
/// uses -1 for no choice, and Vietnamese is 1 implicitly.
/// </summary>
public enum Language
{
    None = -1,
    English = 0,
    Vietnamese,
}

public enum LabelState
{
    None = 0,
    New = 1,
    Hot = 2,
    Sale = 3,
    Gift = 4,
    Quest = 5,
}

/// <summary>
/// Sample dialogs take negative values and 0 is reserved; MessageDialog sits at int.MinValue, below
/// every other member.
/// </summary>
public enum UIDialogName : int
{
    MessageDialog = int.MinValue,   // For message dialog
    SampleFade = -4,
    SampleDraggable = -3,
    Sample = -2,
    SampleAlt = -1,
    None = 0,                       // Reserved
}

public enum RoadType
{
    Forest = 0,
    Village = 1,
}

public enum CharacterType
{
    Laku = 0,
    Merry = 1,
    Teemo = 2,
    Daisy = 3,
    Kkosom = 4,
    Yor = 5,
    Crin = 6,
    Tibel = 7,
}

public enum ItemType
{
    Magnet = 0,
    Shield = 1,
    God = 2,
    DoubleStar = 3,
    SkillCharge = 4,
    BigStar = 5,
    SuperSpeed = 6,
    Boom = 7,
    Mask = 8,
    Candy = 9,
}

public enum EnemyType
{
    Bird = 0,
    BubbleCar = 1,
    PumpkinWagon = 2,
    ComeFromBehind = 3,
}

public enum ObstructionType
{
    SunFlower = 0,
    FlowerGate = 1,
    ChocoFence = 2,
    /// <summary>
    /// None is 3 rather than 0, so the default ObstructionType value is SunFlower, not None.
    /// </summary>
    None = 3,
    FallingTree = 4,
    PopUpBook = 5,
    FallingFromTheSky = 6,
    CandyLampFall = 7,
}

public enum MiscType
{
    SpeedGate = 0,
    PoisonGas = 1,
    JumpGate = 2,
}

public enum SkillType
{
    Armor = 0,
    Boom = 1,
    SuperSpeed = 2,
    God = 3,
    DoubleCoin = 4,
    ItemCreate = 5,
    Double = 6,
}

public enum GiftType
{
    FacebookLogin = 0,
    FanpageLike = 1,
    RateApp = 2,
    SubYoutube = 3,
    FollowTwitter = 4,
}

public enum QuestType
{
    Star = 0,
    /// <summary>
    /// Members after Star are numbered implicitly, from Candy = 1 up to ActiveSkill = 14, so
    /// inserting a member shifts every later value.
    /// </summary>
    Candy,
    Magnet,
    Shield,
    God,
    DoubleStar,
    SkillCharge,
    BigStar,
    SuperSpeed,
    Fly,
    SpeedGate,
    Score,
    FLyWithoutStar,
    SaveMe,
    ActiveSkill,
}
