/// <summary>
/// Constants shared by the scene scripts.
/// </summary>
public static class A00_Constants
{
    /// <summary>
    /// Conversation level numbers, as MAUSL.Conv_SetNextLevel takes them.
    /// </summary>
    public static class ConversationLevel
    {
        public const int One = 1;
    }
}
