/*
 * Declares the integer ids and fixed tables the engine shares: a run of key codes, loading-stage
 * numbers, link labels and link targets for other titles, sound file names, menu ids, and texture
 * rectangles for the first menu ids. Both id runs are built by pre-incrementing a public counter
 * that starts at -1, so each field takes the next integer in the order written, beginning at 0.
 * The menu ids double as row indices into mainTexCoord, which holds one {x,y,width,height} row for
 * each id below MAIN_MENU_ICON_NUM. All fields are public static and not readonly, so they can be
 * reassigned at run time, and the tables are plain arrays keyed only by position.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms.VisualStyles;


namespace solitaire.engine
{
	partial class engine
	{

#region// ------------------------------ SYSTEM KEYS -------------------------------------
/// <summary>
/// Counter for every SYSTEM_KEY field below; starting at -1 makes the first ++myEnum yield 0.
/// Static initializers in one file run top to bottom, so each field gets one more than the field
/// above it. After they all run, myEnum holds 127, the value of SYSTEM_KEY_DELETE.
/// </summary>
public static int myEnum = -1;
/// <summary>
/// The resulting numbers line up with ASCII: SYSTEM_KEY_NONE is 0, SYSTEM_KEY_BACK 8,
/// SYSTEM_KEY_TAB 9, SYSTEM_KEY_RETURN 13. Because each value comes from its position, inserting,
/// deleting or moving any line shifts every key after it.
/// </summary>
public static int SYSTEM_KEY_NONE = ++myEnum;
/// <summary>
/// Being static fields rather than constants, these values cannot serve as case labels in a switch,
/// so matching a key against them needs if-style comparisons.
/// </summary>
public static int SYSTEM_KEY_HOME = ++myEnum;
/// <summary>
/// Filler names such as this one hold a slot so that later keys keep their numbers; the digits in
/// each filler name equal its value, here 2, and likewise 6, 14, 15 and 17 to 26.
/// </summary>
public static int SYSTEM_KEY__002 = ++myEnum;
public static int SYSTEM_KEY_ENTER = ++myEnum;
public static int SYSTEM_KEY_END = ++myEnum;
public static int SYSTEM_KEY_HELP = ++myEnum;
public static int SYSTEM_KEY__006 = ++myEnum;
public static int SYSTEM_KEY_BELL = ++myEnum;
public static int SYSTEM_KEY_BACK = ++myEnum;
public static int SYSTEM_KEY_TAB = ++myEnum;
public static int SYSTEM_KEY_LINE_FEED = ++myEnum;
public static int SYSTEM_KEY_PAGE_UP = ++myEnum;
public static int SYSTEM_KEY_PAGE_DOWN = ++myEnum;
public static int SYSTEM_KEY_RETURN = ++myEnum;
public static int SYSTEM_KEY__014 = ++myEnum;
public static int SYSTEM_KEY__015 = ++myEnum;
public static int SYSTEM_KEY_FUNCTION_KEY = ++myEnum;
public static int SYSTEM_KEY__017 = ++myEnum;
public static int SYSTEM_KEY__018 = ++myEnum;
public static int SYSTEM_KEY__019 = ++myEnum;
public static int SYSTEM_KEY__020 = ++myEnum;
public static int SYSTEM_KEY__021 = ++myEnum;
public static int SYSTEM_KEY__022 = ++myEnum;
public static int SYSTEM_KEY__023 = ++myEnum;
public static int SYSTEM_KEY__024 = ++myEnum;
public static int SYSTEM_KEY__025 = ++myEnum;
public static int SYSTEM_KEY__026 = ++myEnum;
/// <summary>
/// ESCAPE lands on 27 after the filler slots 17 to 26, and the arrow keys then take 28 to 31,
/// ending just below SPACE.
/// </summary>
public static int SYSTEM_KEY_ESCAPE = ++myEnum;
public static int SYSTEM_KEY_LEFT = ++myEnum;
public static int SYSTEM_KEY_RIGHT = ++myEnum;
public static int SYSTEM_KEY_UP = ++myEnum;
public static int SYSTEM_KEY_DOWN = ++myEnum;
/// <summary>
/// SPACE is 32, and from here to DELETE each value is the ASCII code of the character in its name,
/// e.g. SYSTEM_KEY_1_shift is 33 and SYSTEM_KEY_QUOTE 34.
/// </summary>
public static int SYSTEM_KEY_SPACE = ++myEnum;
public static int SYSTEM_KEY_1_shift = ++myEnum;
public static int SYSTEM_KEY_QUOTE = ++myEnum;
public static int SYSTEM_KEY_3_shift = ++myEnum;
public static int SYSTEM_KEY_4_shift = ++myEnum;
public static int SYSTEM_KEY_5_shift = ++myEnum;
public static int SYSTEM_KEY_7_shift = ++myEnum;
public static int SYSTEM_KEY_APOSTROPHE = ++myEnum;
public static int SYSTEM_KEY_9_shift = ++myEnum;
public static int SYSTEM_KEY_0_shift = ++myEnum;
public static int SYSTEM_KEY_8_shift = ++myEnum;
public static int SYSTEM_KEY_PLUS = ++myEnum;
public static int SYSTEM_KEY_COMMA = ++myEnum;
public static int SYSTEM_KEY_MINUS = ++myEnum;
public static int SYSTEM_KEY_PERIOD = ++myEnum;
public static int SYSTEM_KEY_SLASH = ++myEnum;
/// <summary>
/// Digits run 48 to 57, so SYSTEM_KEY_0 + n gives the field for digit n, e.g. SYSTEM_KEY_0 + 7 = 55
/// = SYSTEM_KEY_7.
/// </summary>
public static int SYSTEM_KEY_0 = ++myEnum;
public static int SYSTEM_KEY_1 = ++myEnum;
public static int SYSTEM_KEY_2 = ++myEnum;
public static int SYSTEM_KEY_3 = ++myEnum;
public static int SYSTEM_KEY_4 = ++myEnum;
public static int SYSTEM_KEY_5 = ++myEnum;
public static int SYSTEM_KEY_6 = ++myEnum;
public static int SYSTEM_KEY_7 = ++myEnum;
public static int SYSTEM_KEY_8 = ++myEnum;
public static int SYSTEM_KEY_9 = ++myEnum;
public static int SYSTEM_KEY_COLON = ++myEnum;
public static int SYSTEM_KEY_SEMI_COLON = ++myEnum;
public static int SYSTEM_KEY_LESS_THAN = ++myEnum;
public static int SYSTEM_KEY_EQUAL = ++myEnum;
public static int SYSTEM_KEY_GREATER_THAN = ++myEnum;
public static int SYSTEM_KEY_QUESTION_MARK = ++myEnum;
/// <summary>
/// SYSTEM_KEY_2_shift is 64, sitting after the question mark rather than beside the other _shift
/// keys, because its value follows from its position.
/// </summary>
public static int SYSTEM_KEY_2_shift = ++myEnum;
/// <summary>
/// Upper-case letters run 65 to 90 and lower-case 97 to 122, so SYSTEM_KEY_a - SYSTEM_KEY_A = 32
/// converts a letter between the two cases.
/// </summary>
public static int SYSTEM_KEY_A = ++myEnum;
public static int SYSTEM_KEY_B = ++myEnum;
public static int SYSTEM_KEY_C = ++myEnum;
public static int SYSTEM_KEY_D = ++myEnum;
public static int SYSTEM_KEY_E = ++myEnum;
public static int SYSTEM_KEY_F = ++myEnum;
public static int SYSTEM_KEY_G = ++myEnum;
public static int SYSTEM_KEY_H = ++myEnum;
public static int SYSTEM_KEY_I = ++myEnum;
public static int SYSTEM_KEY_J = ++myEnum;
public static int SYSTEM_KEY_K = ++myEnum;
public static int SYSTEM_KEY_L = ++myEnum;
public static int SYSTEM_KEY_M = ++myEnum;
public static int SYSTEM_KEY_N = ++myEnum;
public static int SYSTEM_KEY_O = ++myEnum;
public static int SYSTEM_KEY_P = ++myEnum;
public static int SYSTEM_KEY_Q = ++myEnum;
public static int SYSTEM_KEY_R = ++myEnum;
public static int SYSTEM_KEY_S = ++myEnum;
public static int SYSTEM_KEY_T = ++myEnum;
public static int SYSTEM_KEY_U = ++myEnum;
public static int SYSTEM_KEY_V = ++myEnum;
public static int SYSTEM_KEY_W = ++myEnum;
public static int SYSTEM_KEY_X = ++myEnum;
public static int SYSTEM_KEY_Y = ++myEnum;
public static int SYSTEM_KEY_Z = ++myEnum;
public static int SYSTEM_KEY_SQUARE_OPEN = ++myEnum;
public static int SYSTEM_KEY_BACK_SLASH = ++myEnum;
public static int SYSTEM_KEY_SQUARE_CLOSE = ++myEnum;
public static int SYSTEM_KEY_6_shift = ++myEnum;
public static int SYSTEM_KEY_UNDER_SCORE = ++myEnum;
/// <summary>
/// SYSTEM_KEY_TILDE is 96, while SYSTEM_KEY_TILDE_shift further down is 126 and SYSTEM_KEY_I_BEAM
/// is 124.
/// </summary>
public static int SYSTEM_KEY_TILDE = ++myEnum;
public static int SYSTEM_KEY_a = ++myEnum;
public static int SYSTEM_KEY_b = ++myEnum;
public static int SYSTEM_KEY_c = ++myEnum;
public static int SYSTEM_KEY_d = ++myEnum;
public static int SYSTEM_KEY_e = ++myEnum;
public static int SYSTEM_KEY_f = ++myEnum;
public static int SYSTEM_KEY_g = ++myEnum;
public static int SYSTEM_KEY_h = ++myEnum;
public static int SYSTEM_KEY_i = ++myEnum;
public static int SYSTEM_KEY_j = ++myEnum;
public static int SYSTEM_KEY_k = ++myEnum;
public static int SYSTEM_KEY_l = ++myEnum;
public static int SYSTEM_KEY_m = ++myEnum;
public static int SYSTEM_KEY_n = ++myEnum;
public static int SYSTEM_KEY_o = ++myEnum;
public static int SYSTEM_KEY_p = ++myEnum;
public static int SYSTEM_KEY_q = ++myEnum;
public static int SYSTEM_KEY_r = ++myEnum;
public static int SYSTEM_KEY_s = ++myEnum;
public static int SYSTEM_KEY_t = ++myEnum;
public static int SYSTEM_KEY_u = ++myEnum;
public static int SYSTEM_KEY_v = ++myEnum;
public static int SYSTEM_KEY_w = ++myEnum;
public static int SYSTEM_KEY_x = ++myEnum;
public static int SYSTEM_KEY_y = ++myEnum;
public static int SYSTEM_KEY_z = ++myEnum;
public static int SYSTEM_KEY_BRACE_OPEN = ++myEnum;
public static int SYSTEM_KEY_I_BEAM = ++myEnum;
public static int SYSTEM_KEY_BRACE_CLOSE = ++myEnum;
public static int SYSTEM_KEY_TILDE_shift = ++myEnum;
/// <summary>
/// DELETE closes the run at 127, the last ASCII code; a key added after it would get 128.
/// </summary>
public static int SYSTEM_KEY_DELETE = ++myEnum;
#endregion
#region// ------------------------------ PROGRESS ----------------------------------------

/// <summary>
/// Unlike the counted runs, these stage numbers are written out and start at 1, so 0 is not one of
/// them; each later stage has a larger number, which lets a stage be compared with &lt; or &gt;.
/// </summary>
public static int PROGRESS_BACKGROUND=1;             // main menu background image
public static int PROGRESS_SOUNDS=2;                 // sound fx
public static int PROGRESS_MENU=3;                   // menu cards,icons,strings
public static int PROGRESS_CARDS=4;                  // all the cards
public static int PROGRESS_DONE=5;                   // starting card animation
#endregion
#region// ------------------------------ OTHER GAMES STRINGS -----------------------------

/// <summary>
/// Five link labels; entry j of each row in mainStrUrls is the target for label j, so both must
/// keep the same order and length.
/// </summary>
public static string[]  mainStrPlugs=
{
	"Go to Mac App Store" ,"Go to home page" ,"Go to Windows Store" ,"Go to iOS App Store" ,"Go to Google Play"
};
/// <summary>
/// A single promotional sentence kept apart from the per-column labels in mainStrPlugs.
/// </summary>
public static string   mainStrPlugMetro="More great games, available in the Windows Store, or visit www.deckhouse.example";
/// <summary>
/// Jagged table of five rows with five link strings each, in the column order of mainStrPlugs; the
/// first row's second entry reads mainUrlHome instead of a literal. Rows carry no index of their
/// own, so code reading them depends on this row order.
/// </summary>
public static string[][] mainStrUrls=
{
	new string[]{	"http://itunes.apple.com/us/app/solitaire/idMAC_APP_ID_PLACEHOLDER?ls=1&mt=12",mainUrlHome,"http://apps.microsoft.com/webpdp/app/solitaire/WINDOWS_APP_ID_PLACEHOLDER","http://itunes.apple.com/us/app/solitaire/idIOS_APP_ID_PLACEHOLDER?mt=8","https://play.google.com/store/apps/details?id=ANDROID_APP_ID_PLACEHOLDER"},
	new string[]{	"http://itunes.apple.com/us/app/cribbage/idMAC_APP_ID_PLACEHOLDER?ls=1&mt=12","http://www.deckhouse.example/cribbage/","http://apps.microsoft.com/webpdp/app/cribbage/WINDOWS_APP_ID_PLACEHOLDER","http://itunes.apple.com/us/app/cribbage/idIOS_APP_ID_PLACEHOLDER?mt=8","https://play.google.com/store/apps/details?id=ANDROID_APP_ID_PLACEHOLDER"},
	new string[]{	"http://itunes.apple.com/us/app/puzzles/idMAC_APP_ID_PLACEHOLDER?ls=1&mt=12","http://www.deckhouse.example/puzzles/","","","" },
	new string[]{	"http://itunes.apple.com/us/app/klondike/idMAC_APP_ID_PLACEHOLDER?ls=1&mt=12","http://www.deckhouse.example/klondike/","http://apps.microsoft.com/webpdp/app/klondike/WINDOWS_APP_ID_PLACEHOLDER","http://itunes.apple.com/us/app/klondike/idIOS_APP_ID_PLACEHOLDER?mt=8","https://play.google.com/store/apps/details?id=ANDROID_APP_ID_PLACEHOLDER"},
	new string[]{	"http://itunes.apple.com/us/app/euchre/idMAC_APP_ID_PLACEHOLDER?ls=1&mt=12","http://www.deckhouse.example/euchre/","http://apps.microsoft.com/webpdp/app/euchre/WINDOWS_APP_ID_PLACEHOLDER","http://itunes.apple.com/us/app/euchre/idIOS_APP_ID_PLACEHOLDER?mt=8","https://play.google.com/store/apps/details?id=ANDROID_APP_ID_PLACEHOLDER"},
};
#endregion
#region// ------------------------------ STRINGS AND BITMAPS -----------------------------

/// <summary>
/// Five WAV file names; position is the only key, so reordering the array changes which file any
/// index yields.
/// </summary>
public static string[] mainStrSounds=
{
	"card_move.wav" , "card_flip.wav" , "game_win.wav" , "game_lose.wav" , "shuffle.wav"
};
/// <summary>
/// Second counter, separate from myEnum, for the menu ids; starting at -1 makes MAIN_MENU_CLOSE 0,
/// and after all initializers it holds 110.
/// </summary>
public static int mainEnum = -1;
/// <summary>
/// Ids 0 to 48 are also row indices into mainTexCoord below, e.g. MAIN_MENU_GAME_PLAY is 20 and its
/// row {768,0,128,128} covers x 768 to 895 and y 0 to 127. Moving any line here breaks that pairing
/// for every id after it.
/// </summary>
public static int MAIN_MENU_CLOSE = ++mainEnum;
public static int MAIN_MENU_OPEN = ++mainEnum;
public static int MAIN_MENU_CHOOSE = ++mainEnum;
public static int MAIN_MENU_CARD_BACKS = ++mainEnum;
public static int MAIN_MENU_PREFS = ++mainEnum;
public static int MAIN_MENU_MONITOR = ++mainEnum;
public static int MAIN_MENU_HELP = ++mainEnum;
public static int MAIN_MENU_KEY = ++mainEnum;
public static int MAIN_MENU_BACK_AIR = ++mainEnum;
public static int MAIN_MENU_BACK_FIRE = ++mainEnum;
public static int MAIN_MENU_BACK_WATER = ++mainEnum;
public static int MAIN_MENU_SCREEN_FULL_OFF = ++mainEnum;
public static int MAIN_MENU_SCREEN_FULL_ON = ++mainEnum;
/// <summary>
/// The three screen-size ids, 13 to 15, have all-zero rows in mainTexCoord, a rectangle of zero
/// width and height; the same holds for MAIN_MENU_AUDIO_MUTE (34) and MAIN_MENU_KLONDIKE_START
/// (48).
/// </summary>
public static int MAIN_MENU_SCREEN_480 = ++mainEnum;
public static int MAIN_MENU_SCREEN_600 = ++mainEnum;
public static int MAIN_MENU_SCREEN_768 = ++mainEnum;
public static int MAIN_MENU_GAME_THUMB = ++mainEnum;
public static int MAIN_MENU_GAME_SCROLL = ++mainEnum;
public static int MAIN_MENU_GAME_UP = ++mainEnum;
public static int MAIN_MENU_GAME_DOWN = ++mainEnum;
public static int MAIN_MENU_GAME_PLAY = ++mainEnum;
public static int MAIN_MENU_GAME_STOP = ++mainEnum;
/// <summary>
/// MAIN_MENU_GAME_LETTERS (22) uses a 512 by 64 strip instead of a square icon, and
/// MAIN_MENU_TEXT_BUTTON (35) uses another strip of that size.
/// </summary>
public static int MAIN_MENU_GAME_LETTERS = ++mainEnum;
public static int MAIN_MENU_UNDO_UNDO = ++mainEnum;
public static int MAIN_MENU_UNDO_REDO = ++mainEnum;
public static int MAIN_MENU_UNDO_THUMB = ++mainEnum;
public static int MAIN_MENU_UNDO_SCROLL = ++mainEnum;
public static int MAIN_MENU_HELP_TEXT = ++mainEnum;
public static int MAIN_MENU_HELP_VIEW = ++mainEnum;
public static int MAIN_MENU_HELP_KEYS = ++mainEnum;
public static int MAIN_MENU_HELP_CHECK_OFF = ++mainEnum;
public static int MAIN_MENU_HELP_CHECK_ON = ++mainEnum;
public static int MAIN_MENU_PREF_CHECK_OFF = ++mainEnum;
public static int MAIN_MENU_PREF_CHECK_ON = ++mainEnum;
public static int MAIN_MENU_AUDIO_MUTE = ++mainEnum;
public static int MAIN_MENU_TEXT_BUTTON = ++mainEnum;
public static int MAIN_MENU_REG_UNLOCK = ++mainEnum;
public static int MAIN_MENU_PREF_RADIO_OFF = ++mainEnum;
public static int MAIN_MENU_PREF_RADIO_ON = ++mainEnum;
public static int MAIN_MENU_UNDO_VERT_UNDO = ++mainEnum;
public static int MAIN_MENU_UNDO_VERT_REDO = ++mainEnum;
public static int MAIN_MENU_PLAY_FAN = ++mainEnum;
public static int MAIN_MENU_PLAY_MAG = ++mainEnum;
public static int MAIN_MENU_FRONT_NORMAL = ++mainEnum;
public static int MAIN_MENU_FRONT_LARGE = ++mainEnum;
public static int MAIN_MENU_FRONT_BIGGER = ++mainEnum;
public static int MAIN_MENU_RATE_ME = ++mainEnum;
public static int MAIN_MENU_GAME_ALT_LETTERS = ++mainEnum;
public static int MAIN_MENU_KLONDIKE_START = ++mainEnum;
/// <summary>
/// MAIN_MENU_ICON_NUM is 49, equal to the number of rows in mainTexCoord, so only ids below it have
/// a texture rectangle; using a later id directly as a row index would throw
/// IndexOutOfRangeException.
/// </summary>
public static int MAIN_MENU_ICON_NUM = ++mainEnum;
/// <summary>
/// Ids from here on have no row in mainTexCoord; SPLASH_1 to SPLASH_7 take 50 to 56.
/// </summary>
public static int MAIN_MENU_SPLASH_1 = ++mainEnum;
public static int MAIN_MENU_SPLASH_2 = ++mainEnum;
public static int MAIN_MENU_SPLASH_3 = ++mainEnum;
public static int MAIN_MENU_SPLASH_4 = ++mainEnum;
public static int MAIN_MENU_SPLASH_5 = ++mainEnum;
public static int MAIN_MENU_SPLASH_6 = ++mainEnum;
public static int MAIN_MENU_SPLASH_7 = ++mainEnum;
public static int MAIN_MENU_FONT = ++mainEnum;
public static int MAIN_MENU_ALERT = ++mainEnum;
public static int MAIN_MENU_CURSOR = ++mainEnum;
public static int MAIN_MENU_FIREFLY = ++mainEnum;
public static int MAIN_MENU_BACKGROUND = ++mainEnum;
public static int MAIN_MENU_HELP_COMMANDS = ++mainEnum;
public static int MAIN_MENU_ABOUT = ++mainEnum;
public static int MAIN_MENU_AUTHOR = ++mainEnum;
/// <summary>
/// PLUG_1 to PLUG_5 take 65 to 69 and LOGO_1 to LOGO_5 take 70 to 74, five of each, the same count
/// as the labels in mainStrPlugs.
/// </summary>
public static int MAIN_MENU_PLUG_1 = ++mainEnum;
public static int MAIN_MENU_PLUG_2 = ++mainEnum;
public static int MAIN_MENU_PLUG_3 = ++mainEnum;
public static int MAIN_MENU_PLUG_4 = ++mainEnum;
public static int MAIN_MENU_PLUG_5 = ++mainEnum;
public static int MAIN_MENU_LOGO_1 = ++mainEnum;
public static int MAIN_MENU_LOGO_2 = ++mainEnum;
public static int MAIN_MENU_LOGO_3 = ++mainEnum;
public static int MAIN_MENU_LOGO_4 = ++mainEnum;
public static int MAIN_MENU_LOGO_5 = ++mainEnum;
public static int MAIN_MENU_SPEECH_BALLOON = ++mainEnum;
/// <summary>
/// MAIN_MENU_NUM is 76, the count of ids 0 to 75 ending at MAIN_MENU_SPEECH_BALLOON; the ids
/// declared after it continue from 77, so it is not the total.
/// </summary>
public static int MAIN_MENU_NUM = ++mainEnum;
public static int MAIN_MENU_PLAY_PEEK = ++mainEnum;
public static int MAIN_MENU_GAME_CONTENT = ++mainEnum;
public static int MAIN_MENU_GAME_STATS = ++mainEnum;
public static int MAIN_MENU_HELP_CONTENT = ++mainEnum;
public static int MAIN_MENU_HELP_SCROLL = ++mainEnum;
public static int MAIN_MENU_HELP_THUMB = ++mainEnum;
public static int MAIN_MENU_AUDIO_SCROLL = ++mainEnum;
public static int MAIN_MENU_AUDIO_THUMB= ++mainEnum;
public static int MAIN_MENU_BACK_ANIMATE = ++mainEnum;
public static int MAIN_MENU_ANIMATE_HEADING= ++mainEnum;
public static int MAIN_MENU_ANIMATE_BACKGROUND = ++mainEnum;
public static int MAIN_MENU_ANIMATE_CARD_BACK = ++mainEnum;
public static int MAIN_MENU_ANIMATE_FOUNDATION = ++mainEnum;
public static int MAIN_MENU_ANIMATE_FIRE_FLIES = ++mainEnum;
/// <summary>
/// The preference ids form a contiguous block from 91 to 99, so a loop from
/// MAIN_MENU_PREF_EASY_MODE to MAIN_MENU_PREF_MUTE_AUDIO inclusive visits all nine.
/// </summary>
public static int MAIN_MENU_PREF_EASY_MODE = ++mainEnum;
public static int MAIN_MENU_PREF_AUTO_PLAY = ++mainEnum;
public static int MAIN_MENU_PREF_PLAY_FROM_FOUN = ++mainEnum;
public static int MAIN_MENU_PREF_FLIP_ANIMATION = ++mainEnum;
public static int MAIN_MENU_PREF_TWO_STEP = ++mainEnum;
public static int MAIN_MENU_PREF_AUTO_FLIP = ++mainEnum;
public static int MAIN_MENU_PREF_SHOW_MOVES = ++mainEnum;
public static int MAIN_MENU_PREF_FRAME_CARDS = ++mainEnum;
public static int MAIN_MENU_PREF_MUTE_AUDIO = ++mainEnum;
/// <summary>
/// Turn ids take 100 to 102 and redeal ids 103 to 107 in order, so MAIN_MENU_GAME_TURN_1 + (n - 1)
/// gives the field named TURN_n, e.g. n = 3 gives 102.
/// </summary>
public static int MAIN_MENU_GAME_TURN_1 = ++mainEnum;
public static int MAIN_MENU_GAME_TURN_2 = ++mainEnum;
public static int MAIN_MENU_GAME_TURN_3 = ++mainEnum;
public static int MAIN_MENU_GAME_REDEAL_0 = ++mainEnum;
public static int MAIN_MENU_GAME_REDEAL_1 = ++mainEnum;
public static int MAIN_MENU_GAME_REDEAL_2 = ++mainEnum;
public static int MAIN_MENU_GAME_REDEAL_3 = ++mainEnum;
public static int MAIN_MENU_GAME_REDEAL_INF = ++mainEnum;
public static int MAIN_MENU_GAME_BUILD_ALT= ++mainEnum;
public static int MAIN_MENU_GAME_BUILD_SUIT= ++mainEnum;
/// <summary>
/// MAIN_MENU_REAL_NUM is 110, one past the last id (BUILD_SUIT at 109), so it equals the total
/// number of menu ids and fits as the length of an array indexed by id. Every {x,y,width,height}
/// row in mainTexCoord below lies within 1024 by 512, e.g. MAIN_MENU_GAME_ALT_LETTERS
/// {512,256,256,256} reaches x 768 and y 512.
/// </summary>
public static int MAIN_MENU_REAL_NUM = ++mainEnum;
// { x,y,width,height } texture coords for png bitmap
public static int[][] mainTexCoord=
{
	new int[]{320,256,64,64},				// 0  MAIN_MENU_CLOSE
	new int[]{384,256,64,64},				// 1  MAIN_MENU_OPEN
	new int[]{0  ,0,128,128},				// 2  MAIN_MENU_CHOOSE
	new int[]{128,0 ,128,128},				// 3  MAIN_MENU_CARD_BACKS
	new int[]{256,0 ,128,128},				// 4  MAIN_MENU_PREFS
	new int[]{384,0 ,128,128},				// 5  MAIN_MENU_MONITOR
	new int[]{512,0 ,128,128},				// 6  MAIN_MENU_HELP
	new int[]{640,0 ,128,128},				// 7  MAIN_MENU_KEY
	new int[]{0  ,128,128,128},				// 8  MAIN_MENU_BACK_AIR
	new int[]{128,128,128,128},				// 9  MAIN_MENU_BACK_FIRE
	new int[]{256,128,128,128},				// 10 MAIN_MENU_BACK_WATER
	new int[]{768,128,128,128},				// 11 MAIN_MENU_SCREEN_FULL_OFF
	new int[]{896,128,128,128},				// 12 MAIN_MENU_SCREEN_FULL_ON
	new int[]{0  ,0,0,0},					// 13 MAIN_MENU_SCREEN_480
	new int[]{0  ,0,0,0},					// 14 MAIN_MENU_SCREEN_600
	new int[]{0  ,0,0,0},					// 15 MAIN_MENU_SCREEN_768
	new int[]{0  ,320,64,64},				// 16 MAIN_MENU_GAME_THUMB
	new int[]{864,258,32,28},				// 17 MAIN_MENU_GAME_SCROLL
	new int[]{128,320,64,64},				// 18 MAIN_MENU_GAME_UP
	new int[]{192,320,64,64},				// 19 MAIN_MENU_GAME_DOWN
	new int[]{768,0 ,128,128},				// 20 MAIN_MENU_GAME_PLAY
	new int[]{896,0 ,128,128},				// 21 MAIN_MENU_GAME_STOP
	new int[]{ 0 ,448,512,64},				// 22 MAIN_MENU_GAME_LETTERS
	new int[]{256,320,64,64},				// 23 MAIN_MENU_UNDO_UNDO
	new int[]{320,320,64,64},				// 24 MAIN_MENU_UNDO_REDO
	new int[]{64 ,320,64,64},				// 25 MAIN_MENU_UNDO_THUMB
	new int[]{866,288,28,32},				// 26 MAIN_MENU_UNDO_SCROLL
	new int[]{ 0 ,256,64,64},				// 27 MAIN_MENU_HELP_TEXT
	new int[]{128,256,64,64},				// 28 MAIN_MENU_HELP_VIEW
	new int[]{64 ,256,64,64},				// 29 MAIN_MENU_HELP_KEYS
	new int[]{864,320,32,32},				// 30 MAIN_MENU_HELP_CHECK_OFF
	new int[]{864,352,32,32},				// 31 MAIN_MENU_HELP_CHECK_ON
	new int[]{896,256,64,64},				// 32 MAIN_MENU_PREF_CHECK_OFF
	new int[]{960,256,64,64},				// 33 MAIN_MENU_PREF_CHECK_ON
	new int[]{0  ,0,0,0},					// 34 MAIN_MENU_AUDIO_MUTE
	new int[]{0  ,384,512,64},				// 35 MAIN_MENU_TEXT_BUTTON
	new int[]{768,256,96,128},				// 36 MAIN_MENU_REG_UNLOCK
	new int[]{896,320,64,64},				// 37 MAIN_MENU_PREF_RADIO_OFF
	new int[]{960,320,64,64},				// 38 MAIN_MENU_PREF_RADIO_ON
	new int[]{384,320,64,64},				// 39 MAIN_MENU_UNDO_VERT_UNDO
	new int[]{448,320,64,64},				// 40 MAIN_MENU_UNDO_VERT_REDO
	new int[]{192,256,64,64},				// 41 MAIN_MENU_PLAY_FAN
	new int[]{256,256,64,64},				// 42 MAIN_MENU_PLAY_MAG
	new int[]{384,128,128,128},				// 43 MAIN_MENU_FRONT_NORMAL
	new int[]{512,128,128,128},				// 44 MAIN_MENU_FRONT_LARGE
	new int[]{640,128,128,128},				// 45 MAIN_MENU_FRONT_BIGGER
	new int[]{768,384,64,64},				// 46 MAIN_MENU_RATE_ME
	new int[]{512,256,256,256},				// 47 MAIN_MENU_GAME_ALT_LETTERS
	new int[]{   0,0,0,0},					// 48 MAIN_MENU_KLONDIKE_START
};
#endregion
	}
}
