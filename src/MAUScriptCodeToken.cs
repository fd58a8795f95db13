/*
 * Holds a named token and its value as a pair; both can be reassigned after construction.
 */
using UnityEngine;

public class MAUScriptCodeToken
{
	public MAUScriptCodeToken(string _strName, string _strValue)
	{
		TokenName = _strName;
		TokenValue = _strValue;
	}
	
	public string TokenName { get; set; }
	public string TokenValue { get; set; }
}
