/*
 * Runs a small line-based scripting language for the game: ExecuteScript splits text into lines,
 * ParseCodeLine strips comments, tracks IF/ELSE/ENDIF blocks on a stack and collects WHILE bodies,
 * and DoFunc evaluates a NAME(args) call by recursively evaluating its arguments and dispatching
 * on the upper-cased name, mostly into MAUSL. Values pass as strings, with booleans as
 * "True"/"False" or "TRUE"/"FALSE" text. Update runs each frame to advance script timers, fire
 * delayed code when its time runs out or its video ends, and re-test each filled WHILE loop.
 * Variables, timers, delayed code and loops live on the single engine instance across scripts,
 * while the IF stack is reset by every ExecuteScript call. A second path, ExecuteInternalScript,
 * calls a public method by reflection on a component of the "Scene" object.
 */
using UnityEngine;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Reflection;

public class MAUScriptEngine : MonoBehaviour
{
	/// <summary>
	/// Set by the first engine to wake; it stays null until then, which is what isLoaded reports.
	/// </summary>
	private static MAUScriptEngine instance = null;
	public static bool isLoaded {
		get { return instance != null; }
	}
	/// <summary>
	/// Can be null when read before any engine's Awake has run.
	/// </summary>
	public static MAUScriptEngine Instance {
		get { return instance; }
	}

	/**********************************************************************************************
	 * INTERNAL CLASSES
	 **********************************************************************************************/	
	private class DelayedCode
	{
		/// <summary>
		/// Caller that was active when DELAY_CODE ran; it is passed back to ExecuteScript so this.*
		/// replacement and caller checks behave as in the scheduling script.
		/// </summary>
		public object caller;
		/// <summary>
		/// Seconds left before the code runs; Update subtracts deltaTime each frame and runs the
		/// entry at zero or below. It holds float.MaxValue while waiting for a video, where
		/// subtracting a frame's deltaTime leaves the value unchanged at float precision, so only
		/// OnVideoEnds zeroing it releases the entry.
		/// </summary>
		public float fTime;
		/// <summary>
		/// A single script call taken from DELAY_CODE's second parameter and run later through
		/// ExecuteScript.
		/// </summary>
		public string strCode = string.Empty;
		/// <summary>
		/// Name of the video to wait for, set when the DELAY_CODE delay evaluates to text starting
		/// with "V"; empty for timed entries.
		/// </summary>
		public string waitForVideo = string.Empty;
	}

	/// <summary>
	/// State of one open IF block on m_vIfLevels.
	/// </summary>
	private struct IFLevel
	{
		/// <summary>
		/// True from the IF line until an ELSE switches the block to its else part.
		/// </summary>
		public bool bInsideIF;
		public bool bInsideELSE;
		/// <summary>
		/// Parsed condition; stays false when the condition was not evaluated or failed to parse.
		/// </summary>
		public bool bIFResult;
		/// <summary>
		/// Set when the whole block is inactive: the IF sat inside a skipped or untaken enclosing
		/// part, or this is the ELSE of a true IF. Skipped blocks still push and pop levels, so
		/// ENDIFs stay paired with their IFs.
		/// </summary>
		public bool bSkip;
	}


	/**********************************************************************************************
	 * PRIVATE ATTRIBUTES
	 **********************************************************************************************/
	private bool m_bBreakCode = false;
	/// <summary>
	/// Turns on Debug.Log tracing of executed code and parsed calls; SetLog changes it.
	/// </summary>
	private bool m_bLogEnabled = false;
	/// <summary>
	/// Script variables for SETVAR, GETVAR, HASVAR and REMOVEVAR, stored as text and kept across
	/// scripts until removed.
	/// </summary>
	private Dictionary<string, string> vVariablesDictionary = new Dictionary<string, string> ();
	/// <summary>
	/// Script timers holding seconds since ADDTIMER, advanced in Update.
	/// </summary>
	private Dictionary<string, float> vTimersDictionary = new Dictionary<string, float> ();
	/// <summary>
	/// Calls whose parameters reach the handler as raw text, with no recursive evaluation and no
	/// this.* replacement, so conditions and delayed code are not run early.
	/// </summary>
	private string[] DO_NOT_PROCESS = new string[] {"IF", "IFOR", "IFAND", "DELAY_CODE", "WHILE"};
	/// <summary>
	/// Pending DELAY_CODE entries in scheduling order.
	/// </summary>
	private List<DelayedCode> m_vDelayedCode = new List<DelayedCode> ();
	/// <summary>
	/// Open IF blocks of the running script, innermost on top.
	/// </summary>
	private Stack<IFLevel> m_vIfLevels = new Stack<IFLevel> ();
	/// <summary>
	/// WHILE loops in creation order; only the last one can still be collecting its body.
	/// </summary>
	private List<MAUScriptCodeLoop> m_vLoops = new List<MAUScriptCodeLoop>();
	/// <summary>
	/// Caller passed to the running ExecuteScript; read by this.* replacement, WAITFORSECONDS and
	/// DELAY_CODE, and overwritten by every ExecuteScript call, including delayed code run from
	/// Update.
	/// </summary>
	private object m_Caller;

	// Indicates wether we should avoid executing any scripting code (for debugging purposes)
	public bool AvoidExecuteScript = false;


	/**********************************************************************************************
	 * PUBLIC METHODS
	 **********************************************************************************************/
	private void Awake()
	{
		// The first engine becomes Instance and survives scene loads; a later one is not
		// registered as Instance and is not destroyed here.
		if (instance == null) 
        {
			instance = this;
			DontDestroyOnLoad (this);
		}
	}

	/// <summary>
	/// Subscribes OnVideoEnds so delayed code waiting for a video can be released.
	/// </summary>
	private void Start()
	{
		// Add listeners
		MAUMessaging.AddListener (GameEvent.VideoStateChange, OnVideoEnds, false);	
	}
	
	void OnDestroy()
	{
		// Remove listeners
		MAUMessaging.RemoveListener (GameEvent.VideoStateChange, OnVideoEnds);
	}

	/// <summary>
	/// Per frame the order is: advance timers, run delayed code that has come due, then test loops.
	/// </summary>
	private void Update()
	{
		// Update user timers
		if (vTimersDictionary.Count > 0) {
			// Iterates a copy of the keys because the loop writes to the dictionary while going
			// through it.
			foreach (string key in new List<string>(vTimersDictionary.Keys)) {
				if (vTimersDictionary[key] < float.MaxValue) 
					vTimersDictionary[key] += Time.deltaTime;
			}
		}

		//Update Delayed code
		if(m_vDelayedCode.Count > 0)
		{
			// Due entries are collected and removed after the pass, so indices stay valid while
			// ExecuteScript runs each one.
			List<DelayedCode> vRemove = new List<DelayedCode>();

			// Count is read on every pass, so an entry that a running delayed script adds through
			// DELAY_CODE is also counted down in this frame; with a delay of 0 it runs in this
			// frame too.
			for(int i=0; i<m_vDelayedCode.Count; ++i)
			{
				m_vDelayedCode[i].fTime -= Time.deltaTime;
				if(m_vDelayedCode[i].fTime <= 0.0f)
				{
					// Runs with the stored caller, which replaces m_Caller and resets the IF stack
					// for this run.
					ExecuteScript(m_vDelayedCode[i].strCode, m_vDelayedCode[i].caller);
					vRemove.Add(m_vDelayedCode[i]);
				}
			}

			for(int i=0; i<vRemove.Count; ++i)
			{
				m_vDelayedCode.Remove(vRemove[i]);
			}
		}

		//Updpate loops
		if (m_vLoops.Count > 0)
		{
			// Each filled loop is tested once per frame, so Do is called at most once per loop per
			// frame from here. The lines after ENDWHILE in the creating script have already run
			// before the first test.
			for (int i = 0; i < m_vLoops.Count; ++i)
			{
				MAUScriptCodeLoop loop = m_vLoops[i];
				if (loop.Filled)
				{
					// A condition that is not "True"/"False" is logged and ends the loop.
					bool result;
					// bool.TryParse ignores case, so both "True" from comparisons and "TRUE" from
					// ISNULL are accepted.
					if (!bool.TryParse(DoFunc(loop.Condition), out result))
					{
						Debug.LogError("[MAUScriptEngine] CRITICAL ERROR! - Check the following WHILE: " + loop.Condition);
						loop.Dispose();
						continue;
					}
				
					// if condition is normal and result is true OR happens to be something like NOT condition and the result is false, then enter the loop
					if ( (!loop.NegativeCondition && result) ||  (loop.NegativeCondition && !result) ) 
					{
						loop.Do();
					}
					else
					{
						loop.Dispose();
					}
				}
			}

			// Removal happens after the pass so indices stay valid; a loop leaves the list only
			// once its Finished flag is set.
			m_vLoops.RemoveAll(loop => loop.Finished);
		}
	}
	
	
	/// <summary>
	/// Runs script text line by line with the given caller. Returns false when scripting is
	/// disabled or the text is null or empty, and true otherwise, because splitting non-empty text
	/// yields at least one line. Stops early after EXIT() sets the break flag.
	/// </summary>
	public bool ExecuteScript(string _strCode, object _caller = null)
	{
        if (AvoidExecuteScript)
        {
            return false;
        }

		if(string.IsNullOrEmpty(_strCode))
			return false;

		// Stored before parsing so every DoFunc call in this run sees the caller for this.*
		// keywords.
		m_Caller = _caller;

	    // Each call starts with an empty IF stack and clears the break flag. An IF left open in
	    // one script does not leak into the next. Delayed code and each pass of a loop's body run
	    // through here, so their IF blocks are scoped the same way.
	    m_vIfLevels.Clear();
		m_bBreakCode = false;

	    if(m_bLogEnabled)
	    {
	        Debug.Log("[MAUScriptEngine] Execute code: " + _strCode);
	    }

		// Lines are split on '\n' only; the Trim below also removes a '\r' left by Windows line
		// endings.
		string [] _vScript = _strCode.Split('\n');
        
		for (int i = 0; i < _vScript.Length; i++)
		{
			ParseCodeLine(_vScript[i].Trim());

			// If during execution we decided to stop execution, do it!
			if(m_bBreakCode)
				break;
		}

		return _vScript.Length > 0;
	}

	//--------------------
	private void ParseCodeLine(string _strCode)
	{
		// While the newest loop is still collecting, every line goes into it raw. Comment
		// stripping and IF handling wait until the loop runs the body as one script. ENDWHILE is
		// matched before the fill check, so it always closes the newest loop.
		if (m_vLoops.Count > 0)
		{
			// Only the newest loop receives lines, so a nested WHILE line is stored in the body as
			// text, and the first ENDWHILE after it closes this outer loop, not the nested one.
			MAUScriptCodeLoop loop = m_vLoops[m_vLoops.Count - 1];

			if (_strCode.ToUpper().Equals("ENDWHILE")) 
			{
				//ending condition
				loop.EndFill();
				return;
			}
			if (loop != null && !loop.Filled)
			{
				loop.Fill(_strCode);
				return;
			}
		}

        // Remove comments (text after ; char)
	    string strCode = string.Empty;
	    // Keeps only the characters before the first ';', e.g. "SUM(1,2) ; add" becomes "SUM(1,2)
	    // " with its trailing space.
	    for (int i = 0; i < _strCode.Length; ++i)
	    {
	        if (_strCode[i] == ';')
	            break;
	        else
	            strCode += _strCode[i];
	    }

        // Only lines starting with "//" are ignored; a "//" later in a line is not treated as a
        // comment.
        if (strCode.StartsWith("//"))
	        return;

        //0. Check if we are in a conditional when parsing...
		IFLevel ifLevel;
		// ifLevel is the innermost open block, or a default all-false level when none is open;
		// bHaveIfLevel tells the two apart.
		bool bHaveIfLevel = false;
		if(m_vIfLevels.Count > 0) 
		{ 
			ifLevel = m_vIfLevels.Peek(); 
			bHaveIfLevel = true;
		}
		else
		{
			ifLevel = new IFLevel();
		}


		//1. Peek if we are in a conditional...
		//     but first, is command is another IF?
		if(strCode.ToUpper().StartsWith("IF NOT "))
		{
			// IF NOT must be tested before IF, since "IF NOT ..." also starts with "IF ".
			IFLevel newIfLevel = new IFLevel();
			newIfLevel.bInsideIF = true;
			// The condition is evaluated only when no block is open, or when the enclosing block
			// is not skipped and sits in its taken part: the IF part with a true result or the
			// ELSE part with a false one. Otherwise the new level is pushed with bSkip set and its
			// condition never runs.
			newIfLevel.bInsideELSE = false;
			// No we are not in a conditional code block
			if(!bHaveIfLevel || 
				// If we are in a conditional, is this one false and comand is not an else or if or we are in a skip mode then process this conditional
				(
					bHaveIfLevel && !ifLevel.bSkip && ((ifLevel.bInsideIF && ifLevel.bIFResult) || (ifLevel.bInsideELSE && !ifLevel.bIFResult))
				)
			)
			{
				// The NOT form inverts the parsed result. As in the plain IF branch, a result
				// that is not "True"/"False" is logged and the block is treated as false.
				try
				{
					// DoFunc finds the first NAME(...) call in the line, so the leading IF NOT
					// words are passed over: "IF NOT HASVAR(a)" evaluates HASVAR(a), and a "False"
					// result makes the block run.
					newIfLevel.bIFResult = !bool.Parse(DoFunc(strCode));
				}
				catch(System.Exception e)
				{
					Debug.LogError("[MAUScriptEngine] CRITICAL ERROR! - Check the following IF: " + strCode + " -> Error given is: " + e.Message);
				}
			}
			else
			{
				// A level is still pushed for a skipped IF so its ELSE and ENDIF match it rather
				// than the enclosing block.
				newIfLevel.bSkip = true;
			}

			//keep in stack
			m_vIfLevels.Push(newIfLevel);
		}
		else if(strCode.ToUpper().StartsWith("IF "))
		{
			// Statement form only; "IF(" with no space falls through to DoFunc as the one-line IF
			// function.
			IFLevel newIfLevel = new IFLevel();
			newIfLevel.bInsideIF = true;
			newIfLevel.bInsideELSE = false;
			// No we are not in a conditional code block
			if(!bHaveIfLevel || 
				// If we are in a conditional, is this one false and comand is not an else or if or we are in a skip mode then process this conditional
				(
					bHaveIfLevel && !ifLevel.bSkip && ((ifLevel.bInsideIF && ifLevel.bIFResult) || (ifLevel.bInsideELSE && !ifLevel.bIFResult))
				)
			)
			{
				try
				{
					// Example: "IF ISEQUAL(GETVAR(n),3)" evaluates ISEQUAL with GETVAR(n) already
					// replaced by its value and yields "True" or "False". If parsing throws,
					// bIFResult stays false, so the IF part is skipped and an ELSE part runs.
					newIfLevel.bIFResult = bool.Parse(DoFunc(strCode));
				}
				catch(System.Exception e)
				{
					Debug.LogError("[MAUScriptEngine] CRITICAL ERROR! - Check the following IF: " + strCode + " -> Error given is: " + e.Message);
				}

			}
			else
			{
				newIfLevel.bSkip = true;
			}

			//keep in stack
			m_vIfLevels.Push(newIfLevel);
		}
		else if(strCode.ToUpper().StartsWith("ELSE"))
		{
			// ELSE only changes an active block; in a skipped block or with no open block the line
			// is ignored and the current state carries on.
			if(bHaveIfLevel && !ifLevel.bSkip)
			{
				// We are in an else when the condition result was False
				IFLevel newIfLevel = m_vIfLevels.Pop();
				// Pops the level just peeked and pushes it back changed, because a Stack of
				// structs returns copies that would not update in place.
				newIfLevel.bInsideIF = false;
				newIfLevel.bInsideELSE = true;

				// If if LevelResult was true, then we have to skip this else code
				if(ifLevel.bIFResult)
				{
					newIfLevel.bSkip = true;
				}
				else
				{
					// With a false condition the ELSE level ends with bInsideIF false, bIFResult
					// false and bSkip false, which the line check below treats as runnable.
					newIfLevel.bSkip = false;
				}

				//keep in stack
				m_vIfLevels.Push(newIfLevel);

			}
		}
		else if(strCode.ToUpper().StartsWith("ENDIF"))
		{
            // ENDIF pops skipped levels too, keeping every IF paired with its ENDIF.
            if (m_vIfLevels.Count > 0)
            {
                m_vIfLevels.Pop();
            }
            else
            {
                Debug.LogError("[MAUScriptEngine] CRITICAL ERROR! - ENDIF called WITHOUT IF!!");
            }
		}
		else
		{
			//3. Do we skip line?
            bool bDoNotExecute = false;
            // A line runs when its innermost block is not skipped and is either in the IF part
            // with a true result or in the ELSE part with a false one. Outer levels need no check,
            // because a level opened inside an untaken part is already pushed as skipped.
            if (bHaveIfLevel)
			{
				// If we are in a conditional, is this one false and comand is not an else or if or we are in a skip mode then process this conditional
                if ((!ifLevel.bSkip && (ifLevel.bInsideIF && ifLevel.bIFResult)) ||
                    (!ifLevel.bSkip && !ifLevel.bInsideIF && !ifLevel.bIFResult))
                {
                    bDoNotExecute = false;
                }
				else
                {
                    bDoNotExecute = true;
                }
            }

            // A WHILE line outside any skipped part starts a new loop; the lines that follow are
            // collected into it by the check at the top of this method until ENDWHILE, and its
            // condition is tested from Update, not here. In a skipped part no loop is made and its
            // body lines are skipped like the rest of the block.
            if (!bDoNotExecute && strCode.ToUpper().StartsWith("WHILE"))
            {
                MAUScriptCodeLoop loop = new MAUScriptCodeLoop(MAULoopType.WHILE, strCode);
                m_vLoops.Add(loop);
                //we already did it on Update method! stop executing
                bDoNotExecute = true;
            }
		
			if(!bDoNotExecute)
			{
				// Top-level results are discarded; a line with no NAME(...) call, such as a bare
				// EXIT or an ENDWHILE with no open loop, does nothing.
				DoFunc(strCode);
			}
		}

	}

	//--------------------
	private string DoFunc(string _strCode)
	{
		// Evaluates one call and returns its result as text. Text with no NAME(...) call is
		// returned unchanged, which is how literal arguments such as 5 or this.hotspot pass
		// through. Otherwise the arguments are split, evaluated recursively unless the name is in
		// DO_NOT_PROCESS, and dispatched on the upper-cased name; an exception in those steps is
		// logged and yields an empty string, as does an unknown name.
		MAUScriptCodeToken token = IdentifyToken(_strCode);

		if(token != null)
		{
			string strName = token.TokenName;
			string strValue = token.TokenValue;

			// The value from IdentifyToken includes the outer parentheses, and both are dropped:
			// "(a,SUM(1,2))" becomes "a,SUM(1,2)".
			if(strValue.StartsWith("("))
				strValue = strValue.Substring(1);
			if(strValue.EndsWith(")"))
				strValue = strValue.Substring(0, strValue.Length-1);

			try
			{   
                if (UnityEngine.Debug.isDebugBuild && m_bLogEnabled)
                {
                    Debug.Log("[MAUScriptEngine] ParseFunc: " + strName + "(" + strValue + ")");
                }

				// Here we have list of params values delimited by ,
				List<string> vParams = new List<string>();
                
				// Commas split only at depth 0, so nested calls stay whole: "a,SUM(1,2)" gives "a"
				// and "SUM(1,2)". A comma met while the current piece is empty is kept as text, so
				// no empty parameter is produced: "a,,b" gives "a" and ",b".
				int iParentesisLevel = 0;
				string strParam = string.Empty;

				foreach(char c in strValue)
				{
					if(c == '(')
						iParentesisLevel++;
					else if(c == ')')
						iParentesisLevel--;

					if(c == ',' && iParentesisLevel == 0 && !string.IsNullOrEmpty(strParam))
					{
						vParams.Add(strParam);
						strParam = string.Empty;
					}
					else
						strParam += c;
				}
				// NAME() leaves the list empty; a handler that reads vParams[0] then ends in the
				// catch below with an empty result.
				if(!string.IsNullOrEmpty(strParam))
					vParams.Add(strParam);

				// Before getting parameter processed, we have to check if we should execute it
				// Conditionals, WHILE and DELAY_CODE never can be processed!.

				// If the current script method is one of DO_NOT_PROCESS, parameters DO NOT HAVE to be processed.
				bool bDoNotProcessParameters = true;
				// bDoNotProcessParameters starts true, meaning parameters are evaluated, and is
				// set false when the name matches a DO_NOT_PROCESS entry in any case.
				foreach(string func in DO_NOT_PROCESS)
				{
					if(strName.ToUpper().Equals(func))
					{
						bDoNotProcessParameters = false;
						break;
					}
				}

		        // Quotes are removed after splitting, so they do not group text: a comma inside
		        // quotes still separates parameters, and "Hello" arrives as Hello.
		        for (int i = 0; i < vParams.Count; ++i)
		        {
		            // Keyword replacement needs a caller. With a null caller, "this.hotspot" and
		            // similar tokens stay as literal text.
                    // Before this, remove any "s
                    vParams[i] = vParams[i].Replace("\"", string.Empty);
                    // Remove Blank Spaces at star and end.
                    vParams[i] = vParams[i].Trim();

		            // Replacement only matches a whole, case-sensitive parameter for the caller
		            // types below; any other value or caller leaves the text alone. It runs before
		            // recursive evaluation, and because this.* text has no parentheses DoFunc then
		            // returns it as is.
		            if (bDoNotProcessParameters && m_Caller != null)
		            {
                        if (m_bLogEnabled)
                        {
                            Debug.Log("m_Caller is " + m_Caller.GetType().ToString());
                        }

                        // Replace specific parameters if the caller is a MAUHotspot
                        // keywords which can be used: (this.hotspot OR this.subhotspot)
                        if (vParams[i].Equals("this.hotspot") && m_Caller is MAUHotspot && !((MAUHotspot) m_Caller).IsSubHotspot)
                        {
                            // this.hotspot is replaced only for a hotspot that is not a sub
                            // hotspot and this.subhotspot only for a sub hotspot; the other
                            // pairing leaves the keyword text.
                            vParams[i] = ((MAUHotspot) m_Caller).FullName;
                        }
                        else if (vParams[i].Equals("this.subhotspot") && m_Caller is MAUHotspot && ((MAUHotspot)m_Caller).IsSubHotspot)
                        {
                            vParams[i] = ((MAUHotspot) m_Caller).FullName;
                        }

                        // Replace specific parameters if the caller is a MAUDialogManager
                        // (this.hotspot OR this.subhotspot)
                        else if (vParams[i].Equals("this.hotspot") && m_Caller is MAUDialogManager)
                        {
                            // For a dialog manager caller the row comes from
                            // MAUDialogManager.Instance, not from the caller object. A screen name
                            // containing "00" appends "_Item", e.g. hotspot "Door" on screen "S00"
                            // gives "Door_Item".
                            MAUScriptRow curRow = MAUDialogManager.Instance.GetCurrentRow();
                            vParams[i] = curRow.Hotspot + (curRow.Screen.Contains("00") ? "_Item" : string.Empty);

                        }
                        else if (vParams[i].Equals("this.subhotspot") && m_Caller is MAUDialogManager)
                        {
                            MAUScriptRow curRow = MAUDialogManager.Instance.GetCurrentRow();
                            // The hotspot and sub hotspot are joined with '_', e.g. "Door" and
                            // "Lock" give "Door_Lock", plus "_Item" under the same screen rule.
                            vParams[i] = curRow.Hotspot + "_" + curRow.SubHotspot + (curRow.Screen.Contains("00") ? "_Item" : string.Empty);
                        }

                        // Replace specific parameters if the caller is a MAUScriptRow
                        // keywords which can be used: (row.key OR row.phraseid OR row.screen OR row.hotspot OR row.subhotspot)
                        else if (vParams[i].Equals("this.row.key") && m_Caller is MAUScriptRow)
                        {
                            vParams[i] = ((MAUScriptRow) m_Caller).Key;
                        }
                        else if (vParams[i].Equals("this.row.phraseid") && m_Caller is MAUScriptRow)
                        {
                            vParams[i] = ((MAUScriptRow)m_Caller).PharseID.ToString();
                        }
                        else if (vParams[i].Equals("this.row.screen") && m_Caller is MAUScriptRow)
                        {
                            vParams[i] = ((MAUScriptRow)m_Caller).Screen;
                        }
                        else if (vParams[i].Equals("this.row.hotspot") && m_Caller is MAUScriptRow)
                        {
                            vParams[i] = ((MAUScriptRow)m_Caller).Hotspot;
                        }
                        else if (vParams[i].Equals("this.row.subhotspot") && m_Caller is MAUScriptRow)
                        {

                            vParams[i] = ((MAUScriptRow)m_Caller).Hotspot + "_" + ((MAUScriptRow)m_Caller).SubHotspot;
                        }
                    }
					
					// Unless told, process each parameter
					if(bDoNotProcessParameters)
					{
						// Each parameter is replaced by its result, so inner calls finish before
						// the outer handler runs: with a set to 3, SUM(GETVAR(a),2) becomes SUM
						// with "3" and "2" and returns "5".
						vParams[i] = DoFunc(vParams[i]);
					}

                    if (UnityEngine.Debug.isDebugBuild && m_bLogEnabled)
                    {
                        Debug.Log("[MAUScriptEngine]   " + strName + " -> Param[" + i.ToString() + "]:" + vParams[i]);
                    }
				}

                // Names match in any case through ToUpper. Handlers return numbers via ToString,
                // comparisons as "True"/"False" from bool.ToString or as "TRUE"/"FALSE" literals,
                // and actions as an empty string.
                switch (strName.ToUpper())
                {
                    //--- Conditionals
                    case "EXIT":
                        // Stops the current ExecuteScript after this line finishes; pending
                        // delayed code and loops are not affected.
                        m_bBreakCode = true;
                        return string.Empty;
                    // One-line IF(value,a,b): parameters are not evaluated, so the first must
                    // already be the literal TRUE, in any case, to pick a; any other text picks b.
                    // The chosen text is returned as it is.
                    case "IF":
                        // This function should call DoFunc with the right param! or retur and empty string if no function found.
                        if (vParams.Count > 1)
                        {
                            if (vParams[0].ToUpper().CompareTo("TRUE") == 0)
                                return vParams[1];
                            else
                                return vParams[2];
                        }
                        Debug.LogError(
                            "[MAUScriptEngine] IF() doesn't exist. Use IF <func> to make a condition or IF(<value_to_check>,<if_true>,<if_false>); for one line.");
                        return string.Empty;
                    // Parameters are raw text here too: IFOR(FALSE,TRUE,x,y) returns "x" and
                    // IFAND(TRUE,FALSE,x,y) returns "y".
                    case "IFOR":
                        if (vParams[0].ToUpper().Equals("TRUE") || (vParams[1].ToUpper().Equals("TRUE")))
                            return (vParams[2]);
                        else
                            return (vParams[3]);
                    case "IFAND":
                        if (vParams[0].ToUpper().Equals("TRUE") && (vParams[1].ToUpper().Equals("TRUE")))
                            return (vParams[2]);
                        else
                            return (vParams[3]);
                    //--- Basic operations
                    case "SUM":
                        // Integer arithmetic with current-culture int.Parse; non-numeric input
                        // throws and is caught, giving an empty result.
                        int _iResult = int.Parse(vParams[0]) + int.Parse(vParams[1]);
                        return _iResult.ToString();
                    case "SUBSTRACT":
                        int iA = int.Parse(vParams[0]);
                        int iB = int.Parse(vParams[1]);
                        return (iA - iB).ToString();
                    case "ISGREATER":
                        int iAG = int.Parse(vParams[0]);
                        int iBG = int.Parse(vParams[1]);
                        return (iAG > iBG).ToString();
                    case "ISLOWER":
                        int iAL = int.Parse(vParams[0]);
                        int iBL = int.Parse(vParams[1]);
                        return (iAL < iBL).ToString();
                    case "ISEQUAL":
                        int iAE, iBE;
                        // Compares as integers when both parse, so ISEQUAL(01,1) is True;
                        // otherwise as exact, case-sensitive text, so ISEQUAL(a,A) is False.
                        if (int.TryParse(vParams[0], out iAE) && int.TryParse(vParams[1], out iBE))
                            return (iAE == iBE).ToString();
                        else
                            return (vParams[0].Equals(vParams[1])).ToString();
                    case "ISNULL":
                        // Matches the "NULL" text GETVAR returns for a missing variable, so
                        // ISNULL(GETVAR(x)) is TRUE when x was never set.
                        if (vParams[0].ToUpper().CompareTo("NULL") == 0)
                            return "TRUE";
                        else
                            return "FALSE";
                    case "COMPARESTRINGS":
                        // Compared after ToUpper, so COMPARESTRINGS(door,DOOR) is TRUE.
                        if (vParams[0].ToUpper().CompareTo(vParams[1].ToUpper()) == 0)
                            return "TRUE";
                        else
                            return "FALSE";
                    //--- Game specific functions
                    //Progres Functions
                    case "GETACTIVATEDTIMES":
                        return MAUSL.GetActivatedTimes(vParams[0]).ToString();
                    case "ITEM_GETUSEDTIMESWITH":
                        bool bCheckActivatedRows = false;
                        // The third parameter is optional; when absent or not bool text it stays
                        // false.
                        if (vParams.Count > 2)
                        {
                            bool.TryParse(vParams[2], out bCheckActivatedRows);
                        }
                        return MAUSL.Item_GetUsedTimesWith(vParams[0], vParams[1], bCheckActivatedRows).ToString();
                    //Conversation script functions
                    case "CONV_OPTION_GETCHOSENTIMES":
                        // Argument-count errors return "0" so a surrounding comparison still
                        // receives a number.
                        if (vParams.Count != 3)
                        {
                            Debug.LogError(
                                "[MAUScriptEngine] CONV_OPTION_GETCHOSENTIMES must be used with 3 parameters");
                            return "0";
                        }
                        else
                            return MAUSL.Conv_Option_GetChosenTimes(vParams[0], int.Parse(vParams[1]), int.Parse(vParams[2]))
                                .ToString();
                    case "CONV_LEVEL_GETCHOSENTIMES":
                        if (vParams.Count != 2)
                        {
                            Debug.LogError(
                                "[MAUScriptEngine] CONV_LEVEL_GETCHOSENTIMES must be used with 2 parameters");
                            return "0";
                        }
                        else
                            return MAUSL.Conv_Level_GetChosenTimes(vParams[0], int.Parse(vParams[1])).ToString();
                    case "CONV_GETACTIVATEDTIMES":
                        if (vParams.Count != 1)
                        {
                            Debug.LogError(
                                "[MAUScriptEngine] CONV_GETACTIVATEDTIMES must be used with 1 parameter");
                            return "0";

                        }
                        else
                            return MAUSL.Conv_GetActivatedTimes(vParams[0]).ToString();
                    //---- DYNAMIC DATA ---
                    case "SETVAR":
                        // Adds or overwrites; the value is already evaluated, so
                        // SETVAR(b,GETVAR(a)) copies a's current text.
                        if (!vVariablesDictionary.ContainsKey(vParams[0]))
                        {
                            vVariablesDictionary.Add(vParams[0], vParams[1]);
                        }
                        else
                        {
                            vVariablesDictionary[vParams[0]] = vParams[1];
                        }
                        return string.Empty;
                    case "GETVAR":
                        // A missing variable logs and returns "NULL" text, unlike the public
                        // GetVar, which returns null.
                        if (vVariablesDictionary.ContainsKey(vParams[0]))
                        {
                            return vVariablesDictionary[vParams[0]];
                        }
                        else
                        {
                            Debug.LogError("[MAUScriptEngine] Variable " + vParams[0] +
                                           " doesn't exist!. Call first SETVAR");
                            return "NULL";
                        }
                    case "HASVAR":
                        return vVariablesDictionary.ContainsKey(vParams[0]).ToString();
                    case "REMOVEVAR":
                        if (vVariablesDictionary.ContainsKey(vParams[0]))
                        {
                            vVariablesDictionary.Remove(vParams[0]);
                        }
                        return string.Empty;
                    //--- Dialog manipulation
                    case "REMOVEROW":
                        // The third parameter is parsed as an int; the row is removed through the
                        // current screen of MAUWorld's script.
                        MAUWorld.Instance.Script.CurrentScreen.RemoveRowFromHotspot(vParams[0], vParams[1],
                            int.Parse(vParams[2]));
                        return string.Empty;
                    //--- DEBUG function
                    case "WRITELOG":
                        Debug.Log("MAUSL LOG - " + vParams[0]);
                        return string.Empty;
                    case "WRITELOGERROR":
                        Debug.LogError("MAUSL ERROR - " + vParams[0]);
                        return string.Empty;
                    case "WRITELOGWARNING":
                        Debug.LogWarning("MAUSL WARNING - " + vParams[0]);
                        return string.Empty;
                    // True only for text int.TryParse accepts, so "2.5" gives False.
                    case "ISNUMERIC":
                        int iAux;
                        return (int.TryParse(vParams[0], out iAux)).ToString();
                    // VIEWPORT FUNCTIONS
                    case "OPENVIEWPORT":
                        bool bInstant = false;
                        // The optional second parameter sets bInstant; missing or unparsable text
                        // leaves it false.
                        if (vParams.Count > 1) bool.TryParse(vParams[1], out bInstant);
                        MAUSL.OpenViewport(vParams[0], bInstant, false, true);
                        return string.Empty;
                    case "CLOSEVIEWPORT":
                        MAUSL.CloseViewport(vParams[0], true);
                        return string.Empty;
                    case "CLOSEALLVIEWPORTS":
                        MAUSL.CloseAllViewports();
                        return string.Empty;
                    case "CLOSELASTVIEWPORT":
                        MAUSL.CloseLastViewport();
                        return string.Empty;
                    // HOTSPOTS
                    case "OPENHOTSPOT":
                        MAUSL.OpenHotspot(vParams[0], true);
                        return string.Empty;
                    case "REMOVEHOTSPOT":
                        MAUSL.RemoveHotspot(vParams[0]);
                        return string.Empty;
                    case "DISABLEHOTSPOT":
                        MAUSL.DisableHotspot(vParams[0]);
                        return string.Empty;
                    case "ENABLEHOTSPOT":
                        MAUSL.EnableHotspot(vParams[0]);
                        return string.Empty;
                    case "FADE":
                        // Floats use the invariant culture, so a decimal point is expected
                        // whatever the system locale: a parameter of 0.5 parses as one half.
                        MAUSL.Fade(vParams[0],
                            float.Parse(vParams[1], CultureInfo.InvariantCulture),
                            float.Parse(vParams[2], CultureInfo.InvariantCulture),
                            float.Parse(vParams[3], CultureInfo.InvariantCulture),
                            float.Parse(vParams[4], CultureInfo.InvariantCulture),
                            float.Parse(vParams[5], CultureInfo.InvariantCulture));
                        return string.Empty;
                    case "FADEIN":
                        // Passes Color.white's components, all 1, with "ALL" as the first FADE
                        // argument and this call's own parameter in the sixth position.
                        MAUSL.Fade("ALL", Color.white.r, Color.white.g, Color.white.b, Color.white.a,
                            float.Parse(vParams[0], CultureInfo.InvariantCulture));
                        return string.Empty;
                    //INCIDENTS
                    case "REGISTERINCIDENT":
                        // The second parameter is wrapped in a one-element array; any other count
                        // only logs.
                        if (vParams.Count != 2) Debug.LogError("[MAUScriptEngine] REGISTERINCIDENT needs 2 parameters");
                        else
                            MAUSL.RegisterIncident(vParams[0], new string[] {vParams[1]});
                        return string.Empty;
                    case "HASINCIDENT":
                        return MAUSL.HasIncident(vParams[0]).ToString();
                    case "SETINCIDENT":
                        MAUSL.SetIncident(vParams[0], vParams[1], false);
                        return string.Empty;
                    case "GETCURRENTINCIDENTSTATE":
                        return MAUSL.GetCurrentIncidentState(vParams[0]);
                    case "GETSTRING":
                        return "Test";
                    // TIMERS (calified as UI but they're pretty more important than that!
                    case "ADDTIMER":
                        // A new timer starts at 0 and Update adds each frame's deltaTime; ADDTIMER
                        // on an existing name logs and leaves that timer running rather than
                        // restarting it.
                        if (!vTimersDictionary.ContainsKey(vParams[0]))
                        {
                            vTimersDictionary.Add(vParams[0], 0.0f);
                        }
                        else
                        {
                            Debug.LogError("[MAUScriptEngine] Timer " + vParams[0] +
                                           " already created!. Call first REMOVETIMER");
                        }
                            return string.Empty;
                    case "HASTIMER":
                        return vTimersDictionary.ContainsKey(vParams[0]).ToString();
                    case "GETTIMER":
                        if (vTimersDictionary.ContainsKey(vParams[0]))
                        {
                            // Returns elapsed seconds as float text, roughly 1.5 after a second
                            // and a half of frames.
                            return vTimersDictionary[vParams[0]].ToString();
                        }
                        else
                        {
                            Debug.LogError("[MAUScriptEngine] Timer " + vParams[0] +
                                           " doesn't exist!. Call first ADDTIMER");
                            return "0";
                        }
                    case "REMOVETIMER":
                        if (vTimersDictionary.ContainsKey(vParams[0]))
                        {
                            vTimersDictionary.Remove(vParams[0]);
                        }
                        return string.Empty;
                    case "WAITFORSECONDS":
                        // A parameter beginning with "V" makes the dialog manager wait for its
                        // current video whatever the caller. Otherwise the text is parsed as
                        // seconds and the wait happens only when the caller is a MAUDialogManager,
                        // though a non-number still throws and is logged for any caller.
                        if (vParams[0].StartsWith("V"))
                        {
                            MAUDialogManager.Instance.WaitForCurrentVideo();
                        }
                        else
                        {
                            float fWaitTime = float.Parse(vParams[0], CultureInfo.InvariantCulture);
                            if (m_Caller != null && m_Caller is MAUDialogManager)
                            {
                                MAUDialogManager.Instance.Wait(fWaitTime);

                            }
                        }
                        return string.Empty;
                    //GAME OBJECTS
                    case "CACHEGAMEOBJECT":
                        MAUSL.CacheGameObject(vParams[0]);
                        return string.Empty;
                    case "ENABLEGAMEOBJECT":
                        MAUSL.EnableGameObject(vParams[0]);
                        return string.Empty;
                    case "DISABLEGAMEOBJECT":
                        MAUSL.DisableGameObject(vParams[0], false);
                        return string.Empty;
                    case "SKIPDIALOGPHRASE":
                        // Split on '|': "3|7|12" gives rows 3, 7 and 12; any non-integer piece
                        // throws, so no row is skipped.
                        string[] vRows = vParams[0].Split('|');
                        // Convert to array of int
                        int[] vIntRows = new int[vRows.Length];
                        for (int i = 0; i < vRows.Length; ++i)
                        {
                            vIntRows[i] = int.Parse(vRows[i]);
                        }
                        MAUSL.SkipDialogPhrase(vIntRows);
                        return string.Empty;
                    case "RAND":
                    case "RANDOM":
                        // Unity's integer Random.Range excludes the maximum: RANDOM(1,4) gives 1,
                        // 2 or 3. RAND is the same call.
                        return Random.Range(int.Parse(vParams[0]), int.Parse(vParams[1])).ToString();
                    case "RANDOMFLOAT":
                        // The float overload of Random.Range includes both ends.
                        return
                            Random.Range(float.Parse(vParams[0], CultureInfo.InvariantCulture),
                                float.Parse(vParams[1], CultureInfo.InvariantCulture)).ToString();
                    case "SETANIMSTATE":
                        MAUSL.SetAnimState(vParams[0], vParams[1], int.Parse(vParams[2]),
                            float.Parse(vParams[3], CultureInfo.InvariantCulture));
                        return string.Empty;
                    case "SETANIMPARAMETER_BOOL":
                    case "SETANIMPARAMETER_INT":
                    case "SETANIMPARAMETER_FLOAT":
                        if (strName.ToUpper().Equals("SETANIMPARAMETER_BOOL"))
                        {
                            MAUSL.SetAnimParameter(vParams[0], vParams[1], "B", vParams[2]);
                        }
                        else if (strName.ToUpper().Equals("SETANIMPARAMETER_INT"))
                        {
                            MAUSL.SetAnimParameter(vParams[0], vParams[1], "I", vParams[2]);
                        }
                        else if (strName.ToUpper().Equals("SETANIMPARAMETER_FLOAT"))
                        {
                            MAUSL.SetAnimParameter(vParams[0], vParams[1], "F", vParams[2]);
                        }
                        return string.Empty;
                    // CONVERSTATION SCRIPTS
                    case "CONV_LOAD":
                        MAUSL.Conv_Load(vParams[0]);
                        return string.Empty;
                    case "CONV_SETNEXTLEVEL":
                        MAUSL.Conv_SetNextLevel(int.Parse(vParams[0]));
                        return string.Empty;
                    case "CONV_SETENABLEGOBACK":
                        if (vParams.Count > 1)
                        {
                            // With only one parameter the second argument defaults to -1.
                            MAUSL.Conv_SetEnableGoBack(bool.Parse(vParams[0]), int.Parse(vParams[1]));
                        }
                        else
                        {
                            MAUSL.Conv_SetEnableGoBack(bool.Parse(vParams[0]), -1);
                        }
                        return string.Empty;
                    case "CONV_SETENABLEEXIT":
                        MAUSL.Conv_SetEnableExit(bool.Parse(vParams[0]));
                        return string.Empty;
                    case "CONV_REMOVEOPTION":
                        MAUSL.Conv_RemoveOption(vParams[0]);
                        return string.Empty;
                    case "CONV_EXIT":
                        MAUSL.Conv_Exit();
                        return string.Empty;
                    case "DELAY_CODE":
                        DelayedCode dcDelayed = new DelayedCode();
                        // Depending on what we got, get time or wait for video
                        if (!float.TryParse(vParams[0], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dcDelayed.fTime))
                        {
                            // Preset so a video wait never counts down on its own.
                            dcDelayed.fTime = float.MaxValue;
                            // Something needs processing or is a video
                            string strResult = DoFunc(vParams[0]);
                            if (strResult.StartsWith("V"))
                            {
                                dcDelayed.waitForVideo = strResult;
                            }
                            else
                            {
                                // A result that is not a number throws to the catch, so the entry
                                // is never added.
                                dcDelayed.fTime = float.Parse(strResult, CultureInfo.InvariantCulture);
                            }
                        }
                        // Only the second parameter is stored, unevaluated; delayed code must be
                        // one call whose commas sit inside parentheses, e.g. SETVAR(a,1). Its
                        // this.* keywords are replaced when it runs, using the stored caller.
                        dcDelayed.strCode = vParams[1];
                        dcDelayed.caller = m_Caller;
                        m_vDelayedCode.Add(dcDelayed);
                        return string.Empty;
                    case "FORCEGODBALLOONPOSITION":
                        // No longer supported.
                        return string.Empty;
                    case "GETITEM":
                        MAUSL.GetItem(vParams[0]);
                        return string.Empty;
                    case "ADDROW":
                        MAUSL.AddRow(vParams[0]);
                        return string.Empty;
                    case "PLAYDIALOG":
                        MAUSL.PlayDialog();
                        return string.Empty;
                    case "STOPDIALOG":
                        MAUSL.StopDialog();
                        return string.Empty;
                    case "GOTONEXTDIALOGROW":
                        MAUSL.GoToNextDialogRow();
                        return string.Empty;
                    case "GODDIALOGHIDE":
                        MAUSL.GodDialogHide();
                        return string.Empty;
                    case "SETDIALOGPOSITION":
                        if (vParams.Count != 2)
                        {
                            Debug.LogError("[MAUScriptEngine] ERROR! SETDIALOGPOSITION needs two FLOAT parameters. ");
                        }
                        else
                        {
                            MAUSL.SetDialogPosition(float.Parse(vParams[0], CultureInfo.InvariantCulture),
                                float.Parse(vParams[1], CultureInfo.InvariantCulture));
                        }
                        return string.Empty;
                    case "SHOWFORBIDDEN":
                        MAUSL.ShowForbidden(vParams[0]);
                        return string.Empty;
                    case "SHOWVIDEOFULLSCREEN":
                        MAUSL.ShowVideoFullScreen(vParams[0], null, string.Empty, string.Empty, string.Empty);
                        return string.Empty;
                    case "SHOWITEM":
                        MAUSL.ShowItem(vParams[0]);
                        return string.Empty;
                    case "OPENSCENE":
                        // With no second parameter an error is logged but the scene still opens
                        // with reset true; an unparsable second parameter sets reset false,
                        // because TryParse writes false on failure.
                        bool bReset = true;
                        if (vParams.Count > 1)
                        {
                            bool.TryParse(vParams[1], out bReset);
                        }
                        else
                        {
                            Debug.LogError(
                                "[MAUScriptEngine] ERROR! OPENSCENE needs a second BOOL parameter telling if all must be reset. ");
                        }
                        MAUSL.OpenScene(vParams[0], bReset);
                        return string.Empty;
                    case "SETFULLSCREENCINEMATICMODE":
                        MAUSL.SetFullScreenCinematicMode(vParams[0]);
                        return string.Empty;
                    //CHARACTER
                    case "SHOWUI":
                        MAUSL.ShowUI();
                        return string.Empty;
                    case "HIDEUI":
                        MAUSL.HideUI();
                        return string.Empty;
                    // Videos
                    case "GETVIDEOLENGTH":
                        // Returns its argument unchanged; used as a DELAY_CODE delay, a name
                        // starting with "V" therefore makes the code wait for that video to end.
                        string _strFile = vParams[0];
                        return (_strFile);
                    case "CHARACTER_GOTO":
                        // Fewer than two parameters logs and does nothing; extra parameters are
                        // ignored.
                        if (vParams.Count < 2)
                        {
                            Debug.LogError("[MAUScriptEngine] ERROR! CHARACTER_GOTO needs 2 params!");
                            return string.Empty;
                        }

                        MAUSL.Character_Goto(vParams[0], vParams[1], null);
                        return string.Empty;
                    case "CHARACTER_GOTOHOTSPOT":
                        if (vParams.Count < 2)
                        {
                            Debug.LogError("[MAUScriptEngine] ERROR! CHARACTER_GOTOHOTSPOT needs 2 params!");
                            return string.Empty;
                        }

                        MAUSL.Character_GotoHotspot(vParams[0], vParams[1], null);
                        return string.Empty;
                    case "CHARACTER_ROTATETOWARDS":
                        if (vParams.Count < 2)
                        {
                            Debug.LogError("[MAUScriptEngine] ERROR! CHARACTER_ROTATETOWARDS needs 2 params!");
                            return string.Empty;
                        }

                        MAUSL.Character_RotateTowards(vParams[0], vParams[1]);
                        return string.Empty;
                    case "PLAYROWS":
                        // The first four parameters are passed as text, and every later one that
                        // parses as an int becomes a row ID while others are dropped:
                        // PLAYROWS(a,b,c,d,3,x,5) plays rows 3 and 5. With exactly four the ID
                        // array is empty. INSERTROWS and INSERTROWS_TEXTONLY build their lists the
                        // same way.
                        if (vParams.Count < 4)
                        {
                            Debug.LogError("[MAUScriptEngine] ERROR! PLAYROWS needs 4 params o más!");
                            return string.Empty;
                        }
                        else
                        {
                            List<int> vRowsIDs = new List<int>();
                            int iParsed = 0;
                            for (int i = 4; i < vParams.Count; ++i)
                            {
                                if (int.TryParse(vParams[i], out iParsed))
                                {
                                    vRowsIDs.Add(iParsed);
                                }
                            }

                            MAUSL.PlayRows(vParams[0], vParams[1], vParams[2], vParams[3], vRowsIDs.ToArray());
                            return string.Empty;
                        }
                    case "INSERTROWS":
                        if (vParams.Count < 4)
                        {
                            Debug.LogError("[MAUScriptEngine] ERROR! INSERTROWS needs 4 params o más!");
                            return string.Empty;
                        }
                        else
                        {
                            List<int> vRowsIDs = new List<int>();
                            int iParsed = 0;
                            for (int i = 4; i < vParams.Count; ++i)
                            {
                                if (int.TryParse(vParams[i], out iParsed))
                                {
                                    vRowsIDs.Add(iParsed);
                                }
                            }

                            MAUSL.InsertRows(vParams[0], vParams[1], vParams[2], vParams[3], vRowsIDs.ToArray());
                            return string.Empty;
                        }
                    case "INSERTROWS_TEXTONLY":
                        if (vParams.Count < 4)
                        {
                            Debug.LogError("[MAUScriptEngine] ERROR! INSERTROWS_TEXTONLY needs 4 params o más!");
                            return string.Empty;
                        }
                        else
                        {
                            List<int> vRowsIDs = new List<int>();
                            int iParsed = 0;
                            for (int i = 4; i < vParams.Count; ++i)
                            {
                                if (int.TryParse(vParams[i], out iParsed))
                                {
                                    vRowsIDs.Add(iParsed);
                                }
                            }

                            MAUSL.InsertRowsTextOnly(vParams[0], vParams[1], vParams[2], vParams[3], vRowsIDs.ToArray());
                            return string.Empty;
                        }
                }

            }
            catch (System.Exception ex)
            {
                // Any exception in argument handling or in a handler, such as a missing parameter
                // or a bad number, ends here with an empty result, and the script goes on with its
                // next line.
                Debug.LogError("[MAUScriptEngine] SCRIPT ERROR - Error en código: " + strName + " -> " + ex.Message);
                return string.Empty;
            }
		    

			// Reached only when no case matched the name.
			Debug.LogError("[MAUScriptEngine] " + strName.ToUpper() + " not recognized!") ;
			return string.Empty;
		} 

		// Don't process strings without func
		return _strCode;
	}

	//------------------------------
	private MAUScriptCodeToken IdentifyToken(string _strCode)
	{
        // A name is a letter followed by letters, digits or '_', in any case, and must be followed
        // directly by '('; the greedy .* runs to the last ')' in the text.
        string strNameRegExPattern = @"((?:[a-z][a-z0-9_]*))";
        string strValueRegExPattern = @"(\(.*\))";

		Regex r = new Regex(strNameRegExPattern + strValueRegExPattern, RegexOptions.IgnoreCase | RegexOptions.Singleline);
		// Match takes the first place the pattern fits, so leading words without '(' are skipped:
		// "IF NOT HASVAR(a)" yields HASVAR and "(a)", "SETVAR(a,SUM(1,2))" yields SETVAR and
		// "(a,SUM(1,2))", and "A(1) B(2)" yields A and "(1) B(2)".
		Match m = r.Match (_strCode);
		if(m.Success) 
		{
            string strName = m.Groups[1].ToString();
            string strValue = m.Groups[2].ToString();
            
            MAUScriptCodeToken token = new MAUScriptCodeToken(strName, strValue);
			return token;
		}

		// No call found; DoFunc then returns the text unchanged.
		return null;
	}

	//--------------
	// Returns variable value or null
	public string GetVar(string _strName)
	{
		// Script-side GETVAR returns "NULL" text for a missing name; this method returns a real
		// null instead.
		if(vVariablesDictionary.ContainsKey(_strName))
		{
			return vVariablesDictionary[_strName];
		}
		
		return null;
	}

	//---
	public void ForceExecuteDelayedCode()
	{
		// Runs every pending entry now, in order, whatever its remaining time or video, then
		// clears the list. Count is re-read each pass, so entries added by these scripts also run
		// in this call before the clear.
		for(int i=0; i<m_vDelayedCode.Count; ++i)
		{
			ExecuteScript(m_vDelayedCode[i].strCode, m_vDelayedCode[i].caller);
		}
		m_vDelayedCode.Clear();
	}

    //---
    public void Reset()
    {
        // Only pending delayed code, open IF levels and the caller are dropped; variables, timers
        // and WHILE loops stay in place.
        m_vDelayedCode.Clear();
        m_vIfLevels.Clear();
        m_Caller = null;
    }

	//---
	public void SetLog(bool _bEnable)
	{
		// The ParseFunc and per-parameter traces also need a debug build; the executed-code trace
		// does not.
		m_bLogEnabled = _bEnable;

	}

	private bool OnVideoEnds(GameEvent gameEvent, object[] param)
	{
		// param[0] is cast to MAUViewportVideo, so a VideoStateChange message must carry one
		// there.
		MAUViewportVideo vp = (MAUViewportVideo) param[0];
		foreach(DelayedCode code in m_vDelayedCode)
		{
			// Each waiting entry whose name equals the ended video has its time zeroed and runs on
			// the next Update; several entries can wait on the same video.
			if(vp.VideoState == VideoState.End && code.waitForVideo == vp.VideoName)
				code.fTime = 0.0f;
		}

		return false;
	}




    // INTERNAL SCRIPTS


    GameObject sceneGameObject = null;

    /// <summary>
    /// Screen component for each screen name, valid only for the current scene.
    /// </summary>
    Dictionary<string, Component> screenCodeCache = new Dictionary<string, Component>();
    //called after scene load via LoadLevel
    // When loading a level, or the level has been completed or skipped, refresh sceneGameObject
    void OnLevelWasLoaded(int _iLevel)
    {
        // Unity calls this after a scene load; the cache is cleared because cached components
        // belong to the previous scene.
        sceneGameObject = GameObject.Find("Scene");

        screenCodeCache.Clear();
    }

   

    // Get's Scene/desired_screen gameObject and returns component called script only once per screen to avoid gettingComponents back and forth.
    Component GetScreenCodeComponent(string screen)
    {
        Component ret = null;

        // On a miss the component is looked up by type name on the Scene object and cached only
        // when found, so a failed lookup is tried again on the next call.
        if (!screenCodeCache.ContainsKey(screen))
        {
            if (sceneGameObject == null)
            {
                sceneGameObject = GameObject.Find("Scene");
            }

            if (sceneGameObject != null)
            {
                ret = sceneGameObject.GetComponent(screen);
                if (ret != null)
                {
                    screenCodeCache.Add(screen, ret);
                }
                else
                {
                    Debug.LogError("[MAUScriptEngine] El objeto Scene no contiene un componente del tipo " + screen);
                }
            }
            else
            {
                Debug.LogError("[MAUScriptEngine] No existe el objeto Scene");
            }

        }
        else if (screenCodeCache[screen] != null)
        {
            ret = screenCodeCache[screen];
        }
        else
        {
            // A cached component that Unity has since destroyed compares equal to null; the entry
            // is dropped, this call returns null, and the next call looks it up again.
            Debug.LogError("[MAUScriptEngine] Se ha eliminado el objeto " + screen + " del game object Scene");
            screenCodeCache.Remove(screen);
        }

        return ret;
    }

    /// <summary>
    /// Calls a public, parameterless instance method by name on the screen's component of the Scene
    /// object, returning true only when it was found and invoked. A missing component is logged; a
    /// missing method returns false without a log.
    /// </summary>
    public bool ExecuteInternalScript(string screen, string methodName)
    {
        if (AvoidExecuteScript)
        {
            return false;
        }

        Component scriptComponent = GetScreenCodeComponent(screen);
        if (scriptComponent != null)
        {
            System.Type t = scriptComponent.GetType();
            if (t != null)
            {
                // Decoration characters are stripped first, e.g. "[Open-Door]" becomes "OpenDoor".
                methodName = TrimFuncName(methodName);

                MethodInfo methodInfo =
                    t.GetMethod(methodName, BindingFlags.Public | BindingFlags.Instance);
                if (methodInfo != null)
                {
                    // Invoked with no arguments, so the target method must take none.
                    methodInfo.Invoke(scriptComponent, null);
                    return true;
                }
            }
        }
        else
        {
            Debug.LogError("[MAUScriptEngine] Error intentando ejecutar: " + methodName + " de la pantalla " + screen);
        }

        return false;
    }

    //---------------
    public static string TrimFuncName(string str)
    {
        // Removes every '|', '*', '&', '-', '[' and ']' and keeps all other characters: "*Run|Me&"
        // becomes "RunMe".
        return str.Replace("|", string.Empty).Replace("*", string.Empty).Replace("&", string.Empty).Replace(
            "-", string.Empty).Replace("[", string.Empty).Replace("]", string.Empty);
    }
}
