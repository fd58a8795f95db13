/*
 * Holds the handlers for the E02_Toribio conversation, one public method per conversation node,
 * level, choice and phrase number, grouped by levels 1 to 5. Almost every handler has an empty
 * body, so calling it changes nothing. Two handlers do something. The level 1 phrase 2 handler
 * asks MAUSL whether phrase 2 should be skipped on repeat visits, and the level 2 choice 4 phrase
 * 14 handler calls MAUSL.ShowUI. The class keeps no fields, so the handlers share no state and can
 * run in any order; every count they test comes from MAUSL.
 */
using UnityEngine;

/// <summary>
/// A MonoBehaviour with no fields and no Unity lifecycle methods; its handlers act only through
/// static MAUSL calls, so every instance behaves the same.
/// </summary>
public class E02_Toribio : MonoBehaviour
{
	// ----------------------------------------------------------------------------------------------------
	// Conv_E02_Toribio
	// ----------------------------------------------------------------------------------------------------
	public 		void		Conv_E02_Toribio		() {}
	
	// ----------------------------------------------------------------------------------------------------
	// Conv_E02_Toribio_OnOpen
	// ----------------------------------------------------------------------------------------------------
	public 		void		Conv_E02_Toribio_OnOpen						() {}
	
	// ----------------------------------------------------------------------------------------------------
	// Conv_E02_Toribio_Lv1
	// ----------------------------------------------------------------------------------------------------
	public 		void		Conv_E02_Toribio_Lv1						() {}

	/// <summary>
	/// The check runs each time this handler is called and can only skip, never restore, so phrase
	/// 2 plays only while both counters still describe a first encounter.
	/// </summary>
	public 		void		Conv_E02_Toribio_Lv1_Enable_2				()
	{
		// Skips when the conversation has been activated more than once or level 1 has been chosen
		// at least once. Example: a first activation with level 1 never picked gives 1 and 0, both
		// tests fail and phrase 2 plays; a second activation gives 2 > 1 and phrase 2 is skipped,
		// as it is on a first activation where level 1 already shows one pick.
		if(MAUSL.Conv_GetActivatedTimes("E02_Toribio") > 1 || MAUSL.Conv_Level_GetChosenTimes("E02_Toribio", 1) > 0)
		{
			// The array form accepts several phrase numbers at once; here it holds only 2.
			MAUSL.SkipDialogPhrase(new int[]{2});
		}
	}
	
	/// <summary>
	/// Choice handlers for level 1. The phrase numbers after each Ch index are sparse (1, 2, 4, 6,
	/// then 8, 10 or 14 for some choices), and every body is empty.
	/// </summary>
	public 		void		Conv_E02_Toribio_Lv1_Ch1_1					() {}
	public 		void		Conv_E02_Toribio_Lv1_Ch1_2					() {}
	public 		void		Conv_E02_Toribio_Lv1_Ch1_4					() {}
	public 		void		Conv_E02_Toribio_Lv1_Ch1_6					() {}
	public 		void		Conv_E02_Toribio_Lv1_Ch2_1					() {}
	public 		void		Conv_E02_Toribio_Lv1_Ch2_2					() {}
	public 		void		Conv_E02_Toribio_Lv1_Ch2_4					() {}
	public 		void		Conv_E02_Toribio_Lv1_Ch2_6					() {}
	public 		void		Conv_E02_Toribio_Lv1_Ch3_1					() {}
	public 		void		Conv_E02_Toribio_Lv1_Ch3_2					() {}
	public 		void		Conv_E02_Toribio_Lv1_Ch3_4					() {}
	public 		void		Conv_E02_Toribio_Lv1_Ch3_6					() {}
	public 		void		Conv_E02_Toribio_Lv1_Ch3_10					() {}
	public 		void		Conv_E02_Toribio_Lv1_Ch3_14					() {}
	public 		void		Conv_E02_Toribio_Lv1_Ch4_1					() {}
	public 		void		Conv_E02_Toribio_Lv1_Ch4_2					() {}
	public 		void		Conv_E02_Toribio_Lv1_Ch4_4					() {}
	public 		void		Conv_E02_Toribio_Lv1_Ch4_6					() {}
	public 		void		Conv_E02_Toribio_Lv1_Ch4_10					() {}
	public 		void		Conv_E02_Toribio_Lv1_Ch5_1					() {}
	public 		void		Conv_E02_Toribio_Lv1_Ch5_2					() {}
	public 		void		Conv_E02_Toribio_Lv1_Ch5_4					() {}
	public 		void		Conv_E02_Toribio_Lv1_Ch5_6					() {}
	public 		void		Conv_E02_Toribio_Lv1_Ch6_1					() {}
	public 		void		Conv_E02_Toribio_Lv1_Ch6_2					() {}
	public 		void		Conv_E02_Toribio_Lv1_Ch6_4					() {}
	public 		void		Conv_E02_Toribio_Lv1_Ch6_6					() {}
	public 		void		Conv_E02_Toribio_Lv1_Ch6_8					() {}
	public 		void		Conv_E02_Toribio_Lv1_Ch7_1					() {}
	public 		void		Conv_E02_Toribio_Lv1_Ch7_2					() {}
	public 		void		Conv_E02_Toribio_Lv1_Ch7_4					() {}
	public 		void		Conv_E02_Toribio_Lv1_Ch7_6					() {}
	
	// ----------------------------------------------------------------------------------------------------
	// Conv_E02_Toribio_Lv2
	// ----------------------------------------------------------------------------------------------------
	public 		void		Conv_E02_Toribio_Lv2						() {}
	/// <summary>
	/// Level 2 handlers use the same numbering, with choices 2, 4 and 5 running to phrase 14; only
	/// Ch4_14 below has a body.
	/// </summary>
	public 		void		Conv_E02_Toribio_Lv2_Ch1_1					() {}
	public 		void		Conv_E02_Toribio_Lv2_Ch1_2					() {}
	public 		void		Conv_E02_Toribio_Lv2_Ch1_4					() {}
	public 		void		Conv_E02_Toribio_Lv2_Ch1_6					() {}
	public 		void		Conv_E02_Toribio_Lv2_Ch2_1					() {}
	public 		void		Conv_E02_Toribio_Lv2_Ch2_2					() {}
	public 		void		Conv_E02_Toribio_Lv2_Ch2_4					() {}
	public 		void		Conv_E02_Toribio_Lv2_Ch2_6					() {}
	public 		void		Conv_E02_Toribio_Lv2_Ch2_8					() {}
	public 		void		Conv_E02_Toribio_Lv2_Ch2_10					() {}
	public 		void		Conv_E02_Toribio_Lv2_Ch2_12					() {}
	public 		void		Conv_E02_Toribio_Lv2_Ch2_14					() {}
	public 		void		Conv_E02_Toribio_Lv2_Ch3_1					() {}
	public 		void		Conv_E02_Toribio_Lv2_Ch3_2					() {}
	public 		void		Conv_E02_Toribio_Lv2_Ch3_4					() {}
	public 		void		Conv_E02_Toribio_Lv2_Ch3_6					() {}
	public 		void		Conv_E02_Toribio_Lv2_Ch3_8					() {}
	public 		void		Conv_E02_Toribio_Lv2_Ch3_10					() {}
	public 		void		Conv_E02_Toribio_Lv2_Ch4_1					() {}
	public 		void		Conv_E02_Toribio_Lv2_Ch4_2					() {}
	public 		void		Conv_E02_Toribio_Lv2_Ch4_4					() {}
	public 		void		Conv_E02_Toribio_Lv2_Ch4_6					() {}
	public 		void		Conv_E02_Toribio_Lv2_Ch4_8					() {}
	public 		void		Conv_E02_Toribio_Lv2_Ch4_10					() {}
	public 		void		Conv_E02_Toribio_Lv2_Ch4_12					() {}
	/// <summary>
	/// The only handler outside level 1 that does anything: reaching this phrase calls
	/// MAUSL.ShowUI, which no other handler in this class calls.
	/// </summary>
	public 		void		Conv_E02_Toribio_Lv2_Ch4_14					() { MAUSL.ShowUI(); }
	public 		void		Conv_E02_Toribio_Lv2_Ch5_1					() {}
	public 		void		Conv_E02_Toribio_Lv2_Ch5_2					() {}
	public 		void		Conv_E02_Toribio_Lv2_Ch5_4					() {}
	public 		void		Conv_E02_Toribio_Lv2_Ch5_6					() {}
	public 		void		Conv_E02_Toribio_Lv2_Ch5_8					() {}
	public 		void		Conv_E02_Toribio_Lv2_Ch5_10					() {}
	public 		void		Conv_E02_Toribio_Lv2_Ch5_12					() {}
	public 		void		Conv_E02_Toribio_Lv2_Ch5_14					() {}
	
	// ----------------------------------------------------------------------------------------------------
	// Conv_E02_Toribio_Lv3
	// ----------------------------------------------------------------------------------------------------
	public 		void		Conv_E02_Toribio_Lv3						() {}
	/// <summary>
	/// Level 3 has two choices that end at phrase 10, and neither has a phrase 8 handler.
	/// </summary>
	public 		void		Conv_E02_Toribio_Lv3_Ch1_1					() {}
	public 		void		Conv_E02_Toribio_Lv3_Ch1_2					() {}
	public 		void		Conv_E02_Toribio_Lv3_Ch1_4					() {}
	public 		void		Conv_E02_Toribio_Lv3_Ch1_6					() {}
	public 		void		Conv_E02_Toribio_Lv3_Ch1_10					() {}
	public 		void		Conv_E02_Toribio_Lv3_Ch2_1					() {}
	public 		void		Conv_E02_Toribio_Lv3_Ch2_2					() {}
	public 		void		Conv_E02_Toribio_Lv3_Ch2_4					() {}
	public 		void		Conv_E02_Toribio_Lv3_Ch2_6					() {}
	public 		void		Conv_E02_Toribio_Lv3_Ch2_10					() {}

	// ----------------------------------------------------------------------------------------------------
	// Conv_E02_Toribio_Lv4
	// ----------------------------------------------------------------------------------------------------
	public 		void		Conv_E02_Toribio_Lv4						() {}
	/// <summary>
	/// Level 4 choice 2 jumps from phrase 4 to phrase 8 and has no phrase 6 handler.
	/// </summary>
	public 		void		Conv_E02_Toribio_Lv4_Ch1_1					() {}
	public 		void		Conv_E02_Toribio_Lv4_Ch1_2					() {}
	public 		void		Conv_E02_Toribio_Lv4_Ch1_4					() {}
	public 		void		Conv_E02_Toribio_Lv4_Ch1_6					() {}
	public 		void		Conv_E02_Toribio_Lv4_Ch2_1					() {}
	public 		void		Conv_E02_Toribio_Lv4_Ch2_2					() {}
	public 		void		Conv_E02_Toribio_Lv4_Ch2_4					() {}
	public 		void		Conv_E02_Toribio_Lv4_Ch2_8					() {}
	public 		void		Conv_E02_Toribio_Lv4_Ch2_10					() {}
	
	// ----------------------------------------------------------------------------------------------------
	// Conv_E02_Toribio_Lv5
	// ----------------------------------------------------------------------------------------------------
	public 		void		Conv_E02_Toribio_Lv5						() {}
	/// <summary>
	/// Level 5 handlers are empty like the rest; choice 1 runs to phrase 8 and choice 2 to phrase
	/// 6.
	/// </summary>
	public 		void		Conv_E02_Toribio_Lv5_Ch1_1					() {}
	public 		void		Conv_E02_Toribio_Lv5_Ch1_2					() {}
	public 		void		Conv_E02_Toribio_Lv5_Ch1_4					() {}
	public 		void		Conv_E02_Toribio_Lv5_Ch1_6					() {}
	public 		void		Conv_E02_Toribio_Lv5_Ch1_8					() {}
	public 		void		Conv_E02_Toribio_Lv5_Ch2_1					() {}
	public 		void		Conv_E02_Toribio_Lv5_Ch2_2					() {}
	public 		void		Conv_E02_Toribio_Lv5_Ch2_4					() {}
	public 		void		Conv_E02_Toribio_Lv5_Ch2_6					() {}
}
