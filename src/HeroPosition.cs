/// <summary>
/// Side of the screen where the hero stands in a conversation.
/// </summary>
public enum HeroPosition
{
    Left,
    Right,
}
