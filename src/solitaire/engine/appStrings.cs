/*
 * Maps string ids to text lines and caches them. Each APP_STR_ id is a zero-based position,
 * assigned by counting up in declaration order. getString uses that position as the line to fetch
 * from a text reader built over the myFile passed to the constructor. A fetched line stays in
 * theStrings until dispose, so each line is read at most once per object. newStringWithMerge then
 * fills a '^' placeholder in a fetched string with text known only at run time.
 */
using tools.common;
using tools.platform;

namespace solitaire.engine
{
    class appStrings
    {
		//******************************************************************
		// Global Class Vars
		//******************************************************************
		private static int myEnum = -1;
		//
		public static int APP_STR_ICON_RESPONSE_UNDO   = ++myEnum;
		/// <summary>
		/// Static fields initialize in textual order, so myEnum starting at -1 makes
		/// APP_STR_ICON_RESPONSE_UNDO 0, this one 1, and every later id one more than the one above
		/// it. Adding, removing or moving a line shifts every id after it, and with it the text
		/// line each one reads. They are mutable statics rather than const, so they cannot serve as
		/// case labels.
		/// </summary>
		public static int APP_STR_ICON_RESPONSE_REDO   = ++myEnum;
		public static int APP_STR_ICON_RESPONSE_PEEK   = ++myEnum;
		public static int APP_STR_ICON_RESPONSE_FAN    = ++myEnum;
		public static int APP_STR_ICON_RESPONSE_MAGNIFY= ++myEnum;
		//
		public static int APP_STR_ALERT_CLOSE = ++myEnum;
		public static int APP_STR_ALERT_YES   = ++myEnum;
		public static int APP_STR_ALERT_NO    = ++myEnum;
		//
		public static int APP_STR_LICENSE_FAILED  = ++myEnum;
		public static int APP_STR_LICENSE_EXPIRED = ++myEnum;
		/// <summary>
		/// Because the ids have no gaps, a block's values follow from its position: after five icon
		/// ids and three alert ids, these licence ids are 8, 9 and 10.
		/// </summary>
		public static int APP_STR_LICENSE_KLONDIKE= ++myEnum;
		//
		public static int APP_STR_REG_TIME_OUT           = ++myEnum;
		public static int APP_STR_REG_PART_COMPLETED     = ++myEnum;
		public static int APP_STR_REG_ACCEPTED_CODE_1    = ++myEnum;
		public static int APP_STR_REG_ACCEPTED_CODE_2    = ++myEnum;
		public static int APP_STR_REG_ILLEGAL_CODE       = ++myEnum;
		public static int APP_STR_REG_INVALID_CODE_1     = ++myEnum;
		public static int APP_STR_REG_INVALID_CODE_2     = ++myEnum;
		//
		public static int APP_STR_OPTS_NOVICE_MODE        = ++myEnum;
		public static int APP_STR_OPTS_RECENT_RELAX_RULES = ++myEnum;
		public static int APP_STR_OPTS_RELAX_RULES        = ++myEnum;
		public static int APP_STR_OPTS_AUTO_PLAY          = ++myEnum;
		public static int APP_STR_OPTS_PLAY_FROM_FOUN     = ++myEnum;
		public static int APP_STR_OPTS_FLIP_ANIMATION     = ++myEnum;
		public static int APP_STR_OPTS_TWO_STEP           = ++myEnum;
		public static int APP_STR_OPTS_AUTO_FLIP          = ++myEnum;
		public static int APP_STR_OPTS_SHOW_ALL_MOVES     = ++myEnum;
		public static int APP_STR_OPTS_FRAME_CARDS        = ++myEnum;
		public static int APP_STR_OPTS_MUTE_AUDIO         = ++myEnum;
		public static int APP_STR_OPTS_TOUCH_UI           = ++myEnum;
		//
		public static int APP_STR_OPTS_SHORT_RELAX_RULES  = ++myEnum;
		public static int APP_STR_OPTS_SHORT_AUTO_PLAY    = ++myEnum;
		public static int APP_STR_OPTS_SHORT_PLAY_FROM_FOUN= ++myEnum;
		public static int APP_STR_OPTS_SHORT_FLIP_ANIMATION= ++myEnum;
		public static int APP_STR_OPTS_SHORT_TWO_STEP     = ++myEnum;
		public static int APP_STR_OPTS_SHORT_AUTO_FLIP    = ++myEnum;
		public static int APP_STR_OPTS_SHORT_SHOW_ALL_MOVES= ++myEnum;
        public static int APP_STR_OPTS_SHORT_FRAME_CARDS  = ++myEnum;
		public static int APP_STR_OPTS_SHORT_MUTE_AUDIO   = ++myEnum;
		public static int APP_STR_OPTS_SHORT_TOUCH_UI     = ++myEnum;
		//
		public static int APP_STR_ANIM_HEADING      = ++myEnum;
		public static int APP_STR_ANIM_BACKGROUND   = ++myEnum;
		public static int APP_STR_ANIM_CARD_BACK    = ++myEnum;
		public static int APP_STR_ANIM_FOUNDATIONS  = ++myEnum;
		public static int APP_STR_ANIM_FIRE_FLIES   = ++myEnum;
		//
		public static int APP_STR_FULL_SCREEN_OFF = ++myEnum;
		public static int APP_STR_FULL_SCREEN_ON  = ++myEnum;
		//
		public static int APP_STR_HELP_ENTER_KEY  = ++myEnum;
		public static int APP_STR_HELP_RIGHT_CLICK= ++myEnum;
		public static int APP_STR_HELP_SHIFT_KEY  = ++myEnum;
		public static int APP_STR_HELP_HILITE_RANK= ++myEnum;
		public static int APP_STR_HELP_FACE_DOWN  = ++myEnum;
		public static int APP_STR_HELP_RANK_KEYS  = ++myEnum;
		//
		public static int APP_STR_STATS_CUR_SCORE    = ++myEnum;
		public static int APP_STR_STATS_AVE_SCORE    = ++myEnum;
		public static int APP_STR_STATS_OPP_CUR_SCORE= ++myEnum;
		public static int APP_STR_STATS_OPP_AVE_SCORE= ++myEnum;
		public static int APP_STR_STATS_GAMES_PLAYED = ++myEnum;
		public static int APP_STR_STATS_GAMES_WON    = ++myEnum;
		public static int APP_STR_STATS_GAMES_LOST   = ++myEnum;
		public static int APP_STR_STATS_CLEAR        = ++myEnum;
		//
		public static int APP_STR_MISC_AKA           = ++myEnum;
		public static int APP_STR_MISC_FREE          = ++myEnum;
		public static int APP_STR_MISC_COPYRIGHT     = ++myEnum;
		//
		public static int APP_STR_KF_REDEAL_HEADING  = ++myEnum;
		public static int APP_STR_KF_REDEAL_0        = ++myEnum;
		public static int APP_STR_KF_REDEAL_1        = ++myEnum;
		public static int APP_STR_KF_REDEAL_2        = ++myEnum;
		public static int APP_STR_KF_REDEAL_3        = ++myEnum;
		public static int APP_STR_KF_REDEAL_INFINITE = ++myEnum;
		//
		public static int APP_STR_KF_STOCK_HEADING   = ++myEnum;
		public static int APP_STR_KF_STOCK_1         = ++myEnum;
		public static int APP_STR_KF_STOCK_2         = ++myEnum;
		public static int APP_STR_KF_STOCK_3         = ++myEnum;
		//
		public static int APP_STR_KF_BUILD_HEADING   = ++myEnum;
		public static int APP_STR_KF_BUILD_ALT_SUIT  = ++myEnum;
		public static int APP_STR_KF_BUILD_SAME_SUIT = ++myEnum;
		//
		public static int APP_STR_GAME_END_QUERY     = ++myEnum;
		//
		public static int APP_STR_GEN_NO_STOCK_1     = ++myEnum;
		public static int APP_STR_GEN_NO_STOCK_2     = ++myEnum;
		public static int APP_STR_GEN_NO_STOCK_3     = ++myEnum;
		public static int APP_STR_GEN_NO_STOCK_4     = ++myEnum;
		public static int APP_STR_GEN_NO_STOCK_5     = ++myEnum;
		public static int APP_STR_GEN_NO_STOCK_6     = ++myEnum;
		public static int APP_STR_GEN_NO_STOCK_7     = ++myEnum;
		//
		public static int APP_STR_GEN_NO_REDEAL_1    = ++myEnum;
		public static int APP_STR_GEN_NO_REDEAL_2    = ++myEnum;
		public static int APP_STR_GEN_NO_REDEAL_3    = ++myEnum;
		public static int APP_STR_GEN_NO_REDEAL_4    = ++myEnum;
		//
		public static int APP_STR_CRIB_SCORE_01      = ++myEnum;
		/// <summary>
		/// The sixteen crib score ids are consecutive, so _01 through _16 occupy one unbroken range
		/// of values.
		/// </summary>
		public static int APP_STR_CRIB_SCORE_02      = ++myEnum;
		public static int APP_STR_CRIB_SCORE_03      = ++myEnum;
		public static int APP_STR_CRIB_SCORE_04      = ++myEnum;
		public static int APP_STR_CRIB_SCORE_05      = ++myEnum;
		public static int APP_STR_CRIB_SCORE_06      = ++myEnum;
		public static int APP_STR_CRIB_SCORE_07      = ++myEnum;
		public static int APP_STR_CRIB_SCORE_08      = ++myEnum;
		public static int APP_STR_CRIB_SCORE_09      = ++myEnum;
		public static int APP_STR_CRIB_SCORE_10      = ++myEnum;
		public static int APP_STR_CRIB_SCORE_11      = ++myEnum;
		public static int APP_STR_CRIB_SCORE_12      = ++myEnum;
		public static int APP_STR_CRIB_SCORE_13      = ++myEnum;
		public static int APP_STR_CRIB_SCORE_14      = ++myEnum;
		public static int APP_STR_CRIB_SCORE_15      = ++myEnum;
		public static int APP_STR_CRIB_SCORE_16      = ++myEnum;
		public static int APP_STR_CRIB_HAND_TOTAL    = ++myEnum;
		public static int APP_STR_CRIB_YOUR_HAND     = ++myEnum;
		public static int APP_STR_CRIB_OPP_HAND      = ++myEnum;
		public static int APP_STR_CRIB_YOUR_CRIB     = ++myEnum;
		public static int APP_STR_CRIB_OPP_CRIB      = ++myEnum;
		public static int APP_STR_CRIB_CHOOSE_2_CARDS= ++myEnum;
		public static int APP_STR_CRIB_OPP_SAYS_GO   = ++myEnum;
		public static int APP_STR_CRIB_YOU_SAY_GO    = ++myEnum;
		public static int APP_STR_CRIB_YOU_WIN       = ++myEnum;
		public static int APP_STR_CRIB_YOU_LOSE      = ++myEnum;
		public static int APP_STR_CRIB_YOUR_SCORE    = ++myEnum;
		public static int APP_STR_CRIB_OPP_SCORE     = ++myEnum;
		public static int APP_STR_CRIB_TOTAL         = ++myEnum;
		public static int APP_STR_CRIB_ALERT_31      = ++myEnum;
		//
		public static int APP_STR_EUC_1_OPP_PASS     = ++myEnum;
		public static int APP_STR_EUC_1_SWAP_OR      = ++myEnum;
		public static int APP_STR_EUC_1_PASS_BUTTON  = ++myEnum;
		public static int APP_STR_EUC_1_OPP_ORDER_UP = ++myEnum;
		public static int APP_STR_EUC_1_CHOOSE_SWAP  = ++myEnum;
		public static int APP_STR_EUC_1_X            = ++myEnum;
		//
		public static int APP_STR_EUC_2_TOUCH_TO     = ++myEnum;
		public static int APP_STR_EUC_2_ORDER_UP     = ++myEnum;
		public static int APP_STR_EUC_2_PASS_BUTTON  = ++myEnum;
		public static int APP_STR_EUC_2_OPP_PICK_UP  = ++myEnum;
		public static int APP_STR_EUC_2_X            = ++myEnum;
		//
		public static int APP_STR_EUC_3_CONTINUE     = ++myEnum;
		public static int APP_STR_EUC_3_OPP_CALL_TRUMP= ++myEnum;
		public static int APP_STR_EUC_3_X            = ++myEnum;
		//
		public static int APP_STR_EUC_4_CONTINUE     = ++myEnum;
		public static int APP_STR_EUC_4_TOUCH_TO     = ++myEnum;
		public static int APP_STR_EUC_4_CALL_IT      = ++myEnum;
		public static int APP_STR_EUC_4_REDEAL_BUTTON= ++myEnum;
		public static int APP_STR_EUC_4_OPP_PASS     = ++myEnum;
		public static int APP_STR_EUC_4_X            = ++myEnum;
		//
		public static int APP_STR_EUC_5_REDEAL_BUTTON= ++myEnum;
		public static int APP_STR_EUC_5_OPP_PASS     = ++myEnum;
		public static int APP_STR_EUC_5_CALL_OR      = ++myEnum;
		public static int APP_STR_EUC_5_PASS_BUTTON  = ++myEnum;
		//
		public static int APP_STR_EUC_OPP_EUCHRED    = ++myEnum;
		public static int APP_STR_EUC_OPP_SCORE_2    = ++myEnum;
		public static int APP_STR_EUC_CONTINUE_1     = ++myEnum;
		public static int APP_STR_EUC_OPP_MARCH      = ++myEnum;
		public static int APP_STR_EUC_OPP_5_TRICKS   = ++myEnum;
		public static int APP_STR_EUC_CONTINUE_2     = ++myEnum;
		public static int APP_STR_EUC_OPP_WIN_HAND   = ++myEnum;
		public static int APP_STR_EUC_OPP_SCORE_1    = ++myEnum;
		public static int APP_STR_EUC_CONTINUE_3     = ++myEnum;
		//
		public static int APP_STR_EUC_YOU_EUCHRED    = ++myEnum;
		public static int APP_STR_EUC_YOU_SCORE_2    = ++myEnum;
		public static int APP_STR_EUC_CONTINUE_4     = ++myEnum;
		public static int APP_STR_EUC_YOU_MARCH      = ++myEnum;
		public static int APP_STR_EUC_YOU_5_TRICKS   = ++myEnum;
		public static int APP_STR_EUC_CONTINUE_5     = ++myEnum;
		public static int APP_STR_EUC_YOU_WIN_HAND   = ++myEnum;
		public static int APP_STR_EUC_YOU_SCORE_1    = ++myEnum;
		public static int APP_STR_EUC_CONTINUE_6     = ++myEnum;
		//
		public static int APP_STR_EUC_YOU_WIN        = ++myEnum;
		public static int APP_STR_EUC_X1             = ++myEnum;
		public static int APP_STR_EUC_CONTINUE_7     = ++myEnum;
		public static int APP_STR_EUC_YOU_LOSE       = ++myEnum;
		public static int APP_STR_EUC_X2             = ++myEnum;
		public static int APP_STR_EUC_CONTINUE_8     = ++myEnum;
		public static int APP_STR_EUC_YOUR_SCORE     = ++myEnum;
		public static int APP_STR_EUC_OPP_SCORE      = ++myEnum;
		//
		public static int APP_STR_EUC_ALERT_SUIT     = ++myEnum;
		/// <summary>
		/// APP_STR_NUM is declared after every id, so it equals their count and sizes theStrings; a
		/// new id must go above it to get a cache slot.
		/// </summary>
		public static int APP_STR_EUC_ALERT_RENEG    = ++myEnum;
		//
		public static int APP_STR_NUM                = ++myEnum;
		//
		private static tools.common.text theText;
		//
		//******************************************************************
		// Public Class Vars
		//******************************************************************
		private string[] theStrings = new string[APP_STR_NUM];
		//******************************************************************
		//
		//******************************************************************
		// Class Constructors
		//******************************************************************
		public appStrings(myFile file)
		{
			// theText is static, so each new appStrings replaces the reader for every instance,
			// and dispose on any instance clears it for all of them.
			theText= new tools.common.text (file, true, true);

			// A null slot is what getString takes to mean not yet fetched, so every slot starts
			// that way.
			for (int i=0; i<APP_STR_NUM; i++)
			{
				theStrings[i] = null;
			}
		}
		//******************************************************************
		//******************************************************************
		// Class Destructor
		//******************************************************************
		public void dispose()
		{
			// Once the array is dropped, any later getString call on this object throws a
			// NullReferenceException, so dispose belongs after the last lookup.
			if (theStrings != null)
			{
				for (int i=0; i<APP_STR_NUM; i++)
				{
					if (theStrings[i] != null)
					{
						theStrings[i] = null;
					}
				}
				theStrings = null;
			}
			// The null check means the shared reader is disposed once, even when several instances
			// call dispose.
			if (theText != null)
			{
				theText.dispose();
				theText = null;
			}
		}
		//******************************************************************
		//
		//******************************************************************
		// Public Class Methods
		//******************************************************************
		// find the string that corresponds to a given index (once we find one
		// let it remain in memory forever)
		//******************************************************************
		public string getString (int index)
		{
			// An index outside 0 to APP_STR_NUM-1 throws IndexOutOfRangeException before any
			// reading happens.
			if (theStrings[index] == null)
			{
				// The id doubles as the line number given to the text reader, so the order of
				// lines in the text source must match the order of the ids above.
				theStrings[index] = theText.newTextOfLine(index);

				if (theStrings[index] ==  null)
				{
					// A missing line is stored as an empty string rather than left null, so it is
					// not fetched again and callers never receive null.
					theStrings[index] = "";
				}
			}
			// Repeat calls for the same id return the same cached string object.
			return theStrings[index];
		}
		//******************************************************************
		// Replace a character in a string
		//******************************************************************
		public string newStringWithMerge(string mainStr, string insertedStr)
		{
			// Only the first '^' is replaced and later ones stay as they are: "Score: ^ of ^"
			// merged with "12" gives "Score: 12 of ^".
			string returnStr;
			//
			int i;
			// The loop leaves i at the caret's position, or at mainStr.Length when there is none;
			// a null mainStr throws here.
			for (i=0; i<mainStr.Length; i++)
			{
				if (mainStr[i] == '^')
				{
					break;
				}
			}
			//
			if (i >= mainStr.Length)
			{
				// Without a caret the input string itself comes back unchanged.
				returnStr = mainStr;
				return returnStr;
			}

			// The caret is dropped and insertedStr takes its place. A null insertedStr
			// concatenates as empty, so the caret simply vanishes, and Substring(i+1) is empty
			// when the caret is the last character.
			returnStr = mainStr.Substring(0, i) + insertedStr +
				mainStr.Substring (i+1);

			return returnStr;
		}
		//******************************************************************
	}
}
