/// <summary>
/// Hero's input state from Hero.getState: idle, walking, or jump held.
/// </summary>
public enum HeroState
{
    Stand,
    Walk,
    Up
}
