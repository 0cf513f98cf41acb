/// <summary>
/// Declares the shared enums for attacks, conditions, effects, stats, grid positions, targeting and
/// object tags.
/// </summary>
public enum AttackType
{
    TRAP,
    ITEM,
    OTHER
}

public enum ConditionStatus
{
    NONE,
    DEAD,
    CLOUDY,
    ZAPPY,
    VAMPIRE,
    BURNING
}

enum ControlField
{
    Horizontal,
    Vertical
}

public enum EffectType
{
    ONTURN,
    ONATTACK,
    NEITHER
}

public enum Gender
{
    THEM,
    IT,
    HIM,
    HER
}

public enum HorizontalGrid
{
    LEFT,
    CENTER,
    RIGHT
}

public enum LimbType
{
    CORE,
    CRITICAL,
    STAT
}

public enum Stat
{
    SPEED,
    DEFENSE,
    ATTACK,
    LUCK,
    CRITICAL,
    RANDOM
}

/// <summary>
/// HUDManager parses a button's Unity tag into this enum to choose its wiring, so the names must
/// match the tags exactly.
/// </summary>
enum TagField
{
    Enemy,
    Player,
    ActionButton,
    LimbButton,
    GunButton,
    MenuButton,
    GoBackButton,
    SelectPlayerButton,
    MenuShadow,
    BackpackButton,
    SubMenu,
    ConditionEffect,
    HeadShot
}

public enum TargetType
{
    LIMB,
    CORE,
    GRID,
    ALLY,
    NONE
}

public enum VerticalGrid
{
    TOP,
    MIDDLE,
    BOTTOM
}

enum characterType
{
    period,
    comma,
    alphanumeric,
    speedText
}
