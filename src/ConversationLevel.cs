/// <summary>
/// Conversation level numbers, as MAUSL.Conv_SetNextLevel takes them.
/// </summary>
public static class ConversationLevel
{
    public const int Three = 3;
}
