/*
 * Each test boots the game to the profile screen, runs script lines through the game's script
 * engine, and checks the results through the engine's variables, the world's incidents and the
 * script data. Run joins its lines into one script and executes it, and Var reads a variable back,
 * so a test sees only what the script stored. Block statements are checked for the branches they
 * skip, for WHILE bodies that run one pass per engine frame, and for conditions that are neither
 * true nor false.
 */
using UnityEngine;
using Xunit;

public class ScriptTests
{
    [Fact]
    public void ScriptLinesSetIncidentsAndBranchOnThem()
    {
        TestGame.BootToProfileScreen();

        // The door is registered Closed and then set Open, so HASINCIDENT is true and the IF
        // branch stores the current state, "Open".
        Run("REGISTERINCIDENT(A01_Door, Closed)",
            "SETINCIDENT(A01_Door, Open)",
            "IF HASINCIDENT(A01_Door)",
            "SETVAR(Door, GETCURRENTINCIDENTSTATE(A01_Door))",
            "ELSE",
            "SETVAR(Door, none)",
            "ENDIF");
        Assert.True(MAUWorld.Instance.CheckIncident("A01_Door", "Open"));
        Assert.Equal("Open", Var("Door"));

        // A01_Window was never registered, so HASINCIDENT is false and only the ELSE line runs.
        Run("IF HASINCIDENT(A01_Window)", "SETVAR(Window, known)", "ELSE", "SETVAR(Window, none)", "ENDIF");
        Assert.Equal("none", Var("Window"));
    }

    [Fact]
    public void NestedBlocksRunOnlyTheBranchesTaken()
    {
        TestGame.BootToProfileScreen();

        // With a = 1 the outer IF fails, so its nested IF must not run even though ISEQUAL(1, 1)
        // is true. In the outer ELSE, ISEQUAL is true and NOT makes it false, so the inner ELSE
        // sets taken. The "after" line follows the inner ENDIF and still belongs to the outer
        // ELSE, so it runs.
        Run("SETVAR(a, 1)",
            "IF ISEQUAL(GETVAR(a), 2)",
            "IF ISEQUAL(1, 1)",
            "SETVAR(skipped, if)",
            "ELSE",
            "SETVAR(skipped, else)",
            "ENDIF",
            "ELSE",
            "IF NOT ISEQUAL(GETVAR(a), 1)",
            "SETVAR(taken, if)",
            "ELSE",
            "SETVAR(taken, else)",
            "ENDIF",
            "SETVAR(after, yes)",
            "ENDIF");
        // Var returns null for a name that no line ever set.
        Assert.Null(Var("skipped"));
        Assert.Equal("else", Var("taken"));
        Assert.Equal("yes", Var("after"));
    }

    [Fact]
    public void CommentsEndTheLineAndExitEndsOnlyItsScript()
    {
        TestGame.BootToProfileScreen();

        // The ";" ends the first line, so c stays 1, and the "//" line does nothing. EXIT stops
        // the script before e becomes 2.
        Run("SETVAR(c, 1) ; SETVAR(c, 2)", "// SETVAR(c, 3)", "SETVAR(e, 1)", "EXIT()", "SETVAR(e, 2)");
        Assert.Equal("1", Var("c"));
        Assert.Equal("1", Var("e"));

        // A later script runs normally after an EXIT in an earlier one.
        Run("SETVAR(e, 3)");
        Assert.Equal("3", Var("e"));
    }

    [Fact]
    public void ArgumentsAreEvaluatedInnermostFirst()
    {
        TestGame.BootToProfileScreen();

        // SUM(1, 2) gives 3 and GETVAR(base) gives 4, so the outer SUM gives 7. The quoted "n"
        // still names the variable n.
        Run("SETVAR(base, 4)", "SETVAR(\"n\", SUM(SUM(1, 2), GETVAR(base)))");
        Assert.Equal("7", Var("n"));
    }

    [Fact]
    public void KeywordsTakeTheCallingRowsValuesWithOrWithoutASpaceAfterTheComma()
    {
        TestGame.BootToProfileScreen();
        MAUScriptRow row = MAUWorld.Instance.Script.GetRow("A01", "OnOpen", "OnOpen", "Enable", 1);

        // this.row.hotspot reads the Hotspot of the row passed to ExecuteScript, whether or not a
        // space follows the comma.
        MAUScriptEngine.Instance.ExecuteScript("SETVAR(k,this.row.hotspot)\nSETVAR(spaced, this.row.hotspot)", row);
        Assert.Equal(row.Hotspot, Var("k"));
        Assert.Equal(row.Hotspot, Var("spaced"));
    }

    [Fact]
    public void DelayedCodeRunsItsRawCodeOnceItsSecondsHavePassed()
    {
        TestGame.BootToProfileScreen();

        // The delayed code is kept unevaluated, so GETVAR(x) reads "after", the value set after
        // DELAY_CODE. At 1.4 s nothing has run yet; at 1.6 s the code has run.
        Run("SETVAR(x, before)", "DELAY_CODE(1.5, SETVAR(late, GETVAR(x)))", "SETVAR(x, after)");
        TestGame.Play("wait 1.4");
        Assert.Null(Var("late"));
        TestGame.Play("wait 0.2");
        Assert.Equal("after", Var("late"));
    }

    [Fact]
    public void WhileRunsItsBodyOncePerFrameUntilTheConditionFails()
    {
        TestGame.BootToProfileScreen();

        Run("SETVAR(i, 0)", "WHILE ISLOWER(GETVAR(i), 3)", "SETVAR(i, SUM(GETVAR(i), 1))", "ENDWHILE", "SETVAR(after, yes)");
        // WHILE does not run its body within ExecuteScript: i is still 0, while the line after
        // ENDWHILE has already run.
        Assert.Equal("0", Var("i"));
        Assert.Equal("yes", Var("after"));
        // One engine step runs one pass, so i reads 1, 2 and then 3.
        for (int frame = 1; frame <= 3; frame++)
        {
            Engine.Step();
            Assert.Equal(frame.ToString(), Var("i"));
        }
        // At 3, ISLOWER(3, 3) fails and the loop ends, so five more frames leave i at 3.
        Engine.Run(5);
        Assert.Equal("3", Var("i"));
    }

    [Fact]
    public void ConditionsThatAreNotTrueOrFalseEndTheirBlockAndTheRestGoesOn()
    {
        TestGame.BootToProfileScreen();

        // "maybe" is neither true nor false, so the IF block is dropped and the line after ENDIF
        // still runs.
        Run("SETVAR(word, maybe)", "IF NOT GETVAR(word)", "SETVAR(inside, yes)", "ENDIF", "SETVAR(after, yes)");
        Assert.Null(Var("inside"));
        Assert.Equal("yes", Var("after"));

        // Such a WHILE is dropped, and a later loop still runs.
        Run("WHILE GETVAR(word)", "SETVAR(bad, ran)", "ENDWHILE");
        // ISLOWER(i, 2) ends this loop at 2 within the five frames.
        Run("SETVAR(i, 0)", "WHILE ISLOWER(GETVAR(i), 2)", "SETVAR(i, SUM(GETVAR(i), 1))", "ENDWHILE");
        Engine.Run(5);
        Assert.Null(Var("bad"));
        Assert.Equal("2", Var("i"));
    }

    [Fact]
    public void AnIfInsideAWhileGuardsItsLinesOnEachPass()
    {
        TestGame.BootToProfileScreen();
        // The listener collects log messages, so the test can check that re-entering the IF on
        // each pass never logs an unmatched ENDIF.
        var logs = new System.Collections.Generic.List<string>();
        Application.LogCallback log = (message, stack, type) => logs.Add(message);
        Application.logMessageReceived += log;

        // The passes run with i at 0, 1 and 2, and only the pass with i at 1 adds to hits.
        Run("SETVAR(i, 0)", "SETVAR(hits, 0)", "WHILE ISLOWER(GETVAR(i),3)", "IF ISEQUAL(GETVAR(i),1)",
            "SETVAR(hits,SUM(GETVAR(hits),1))", "ENDIF", "SETVAR(i,SUM(GETVAR(i),1))", "ENDWHILE");
        Engine.Run(5);
        // The listener is removed before the asserts, so later logs do not reach the list.
        Application.logMessageReceived -= log;
        Assert.Equal("3", Var("i"));
        Assert.Equal("1", Var("hits"));
        Assert.DoesNotContain(logs, message => message.Contains("ENDIF called WITHOUT IF"));
    }

    [Fact]
    public void ScriptDataComesFromTheGameScriptsInTheCurrentLanguage()
    {
        TestGame.BootToProfileScreen();
        MAUScript script = MAUWorld.Instance.Script;
        MAUScriptRow row = script.GetRow("A01", "OnOpen", "OnOpen", "Enable", 1);

        // The English texts come back in upper case. After CurrentLanguage changes to es, the same
        // row object and the same key return the Spanish text.
        Assert.Equal("YOU WAKE UP IN A CELL.", row.GetTranslatedText());
        Assert.Equal("CONTINUE", script.GetGeneralStringText("Continue"));
        MAUWorld.Instance.LanguageManager.CurrentLanguage = "es";
        Assert.Equal("DESPIERTAS EN UNA CELDA.", row.GetTranslatedText());
        Assert.Equal("CONTINUAR", script.GetGeneralStringText("Continue"));

        // A string without text in the language, or without a row, shows its key.
        Assert.Equal("X99_SAVEGAME_1", script.GetGeneralStringText("X99_Savegame_1", "fr"));
        Assert.Equal("MENU_NOTHING", script.GetGeneralStringText("Menu_Nothing"));

        // A screen the game scripts lack (I02 asks for its own benches' rows) has no rows and throws nothing.
        MAUSL.PlayRows("I02", "Bank1", "OnOpen", "Enable", new int[] { 2, 4, 6, 8, 10 });
        Assert.False(script.PlayRows("I02", "Bank1", "OnOpen", "Enable", 2));
        Assert.Null(script.GetRows("I02", "Bank1"));
        Assert.Null(script.GetScreen("I02", true));
    }

    /// <summary>
    /// Run sends all its lines in one ExecuteScript call, so an IF or WHILE block may span several
    /// arguments and an EXIT ends only this call's lines.
    /// </summary>
    private static void Run(params string[] lines)
    {
        MAUScriptEngine.Instance.ExecuteScript(string.Join("\n", lines));
    }

    /// <summary>
    /// Var returns the engine's stored string for the name, or null if the name was never set.
    /// </summary>
    private static string Var(string name)
    {
        return MAUScriptEngine.Instance.GetVar(name);
    }
}
