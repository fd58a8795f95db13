using System.Collections.Generic;
using UnityEngine;

public class MAUScriptCodeLoop
{
	/// <summary>
	/// Condition must not be null, since Contains throws on null. NOT is only detected with a space
	/// on each side, so a leading "NOT x" is not treated as negated.
	/// </summary>
	public MAUScriptCodeLoop(MAULoopType _type, string _strCondition)
	{
		Type = _type;
		Condition = _strCondition;
		NegativeCondition = _strCondition.Contains(" NOT ");
		Filled = false;
	}

	public MAULoopType Type { get; private set; }
	public bool Filled { get; private set; }
	public string Condition { get; private set; }
	public bool NegativeCondition { get; private set; }

	List<string> m_vCodeLines = new List<string>();
	
	public bool Finished { get; private set; }

	public void Fill(string _strCodeLine)
	{
		m_vCodeLines.Add(_strCodeLine);
	}

	public void EndFill()
	{
		Filled = true;
	}

	/// <summary>
	/// The lines go to the engine as one script, in the order they were filled, passing null
	/// as the second argument.
	/// </summary>
	public void Do()
	{
		MAUScriptEngine.Instance.ExecuteScript(string.Join("\n", m_vCodeLines), null);
	}

	/// <summary>
	/// This only marks the loop as finished and keeps its collected lines.
	/// </summary>
	public void Dispose()
	{
		Finished = true;
	}
}
