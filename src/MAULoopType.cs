/// <summary>
/// Kind of loop of the script language (MAUScriptCodeLoop).
/// </summary>
public enum MAULoopType
{
    WHILE,
}
