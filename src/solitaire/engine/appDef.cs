/*
 * Holds the numeric identifiers the engine shares: which product is running, which platform hosts
 * it, command codes and item-state flags. An appDef instance carries the settings for one launch:
 * the version text, product id, platform id and the touch and high-resolution switches. Its single
 * constructor sets all of them together, and app and platform take values from the APP_ and PLAT_
 * lists below.
 */
using tools.common;
using tools.platform;

namespace solitaire.engine
{
	class appDef
	{
	    //************************************
	    // Global Vars
	    //************************************
		public const int APP_SOLITAIRE_FOREVER   = 0;
		/// <summary>
		/// Product ids run from 0 to 6 with no gaps, and the app field is meant to hold one of
		/// them.
		/// </summary>
		public const int APP_KLONDIKE_FOREVER    = 1;
		public const int APP_CRIBBAGE_FOREVER    = 2;
        public const int APP_EUCHRE_FOREVER      = 3;
        public const int APP_PUZZLES_FOREVER     = 4;
        public const int APP_XOLITAIRE           = 5;
        public const int APP_XOLITAIRE_XTREME    = 6;
		//

		//
		public const int PLAT_JAVA   = 0;
		/// <summary>
		/// Platform ids run from 0 to 11 and belong in the platform field; they overlap the product
		/// ids numerically, so the same integer means a product or a platform depending only on
		/// which field holds it.
		/// </summary>
		public const int PLAT_DROID  = 1;
		public const int PLAT_UNIX   = 2;
		public const int PLAT_WIN    = 3;
		public const int PLAT_METRO  = 4;
		public const int PLAT_MAC    = 5;
		public const int PLAT_MAS    = 6;
		public const int PLAT_IOS    = 7;
		public const int PLAT_BLACK  = 8;
		public const int PLAT_WEBOS  = 9;
		public const int PLAT_SYMBIAN=10;
		public const int PLAT_UBUNTU =11;

		//************************************
		// Commands USED BY APPLICATION
		//************************************
		public const int CMD_SYS_LICENSE_GOOD  = 257;
		/// <summary>
		/// Command codes keep the menu group in the high byte and number items from 1 in the low
		/// byte. 257 is 0x101, group 1 item 1, and the later groups start at 513 (0x201), 769
		/// (0x301), 1025, 1281, 1537 and 1793.
		/// </summary>
		public const int CMD_SYS_LICENSE_BAD   = 258;
		public const int CMD_SYS_LICENSE_ERROR = 259;		
		
		//  
		public const int CMD_FILE_ABOUT    = 513;
		/// <summary>
		/// File commands are group 2, so CMD_FILE_NEW at 514 is 0x202, the second item of that
		/// group.
		/// </summary>
		public const int CMD_FILE_NEW      = 514;
		public const int CMD_FILE_ABORT    = 515;
		public const int CMD_FILE_OPEN     = 516;
		public const int CMD_FILE_CLOSE    = 517;
		public const int CMD_FILE_SAVE     = 518;
		public const int CMD_FILE_SAVE_AS  = 519;
		public const int CMD_FILE_SETUP    = 520;
		public const int CMD_FILE_PRINT    = 521;		
		public const int CMD_FILE_QUIT     = 522;	
		//  
		public const int CMD_EDIT_UNDO     = 769;
		public const int CMD_EDIT_UNDO_ALL = 770;
		public const int CMD_EDIT_REDO     = 771;
		public const int CMD_EDIT_REDO_ALL = 772;
		public const int CMD_EDIT_COPY     = 773;
		public const int CMD_EDIT_CUT      = 774;
		public const int CMD_EDIT_PASTE    = 775;
		public const int CMD_EDIT_CLEAR    = 776;
		public const int CMD_EDIT_PREFS    = 777;
		//  
		public const int CMD_OPT_TOUCH_UI         = 1025;
		/// <summary>
		/// These option codes pair by meaning with the APP_STR_OPTS_ string ids, but the two
		/// numberings differ and cannot be swapped for each other.
		/// </summary>
		public const int CMD_OPT_RELAX_RULES      = 1026;
		public const int CMD_OPT_AUTO_PLAY        = 1027;
		public const int CMD_OPT_PLAY_FROM_FOUN   = 1028;
		public const int CMD_OPT_FLIP_ANIMATION   = 1029;
		public const int CMD_OPT_TWO_STEP         = 1030;
		public const int CMD_OPT_AUTO_FLIP        = 1031;
		public const int CMD_OPT_SHOW_ALL_MOVES   = 1032;
		public const int CMD_OPT_FRAME_CARDS      = 1033;
		public const int CMD_OPT_MUTE_AUDIO       = 1034;
		public const int CMD_OPT_ANIMATE_BACKGROUND=1035;
		public const int CMD_OPT_ANIMATE_CARD_BACK= 1036;
		public const int CMD_OPT_ANIMATE_FOUNDATION= 1037;
		public const int CMD_OPT_ANIMATE_FIRE_FLIES= 1038;
		//
		public const int CMD_SIZE_STANDARD_1      = 1281;
		/// <summary>
		/// Size choices fill group 5 from 0x501 to 0x50A, ten items in all.
		/// </summary>
		public const int CMD_SIZE_STANDARD_2      = 1282;
		public const int CMD_SIZE_STANDARD_3      = 1283;
		public const int CMD_SIZE_STANDARD_4      = 1284;
		public const int CMD_SIZE_WIDE_1          = 1285;
		public const int CMD_SIZE_WIDE_2          = 1286;
		public const int CMD_SIZE_WIDE_3          = 1287;
		public const int CMD_SIZE_WIDE_4          = 1288;
        public const int CMD_SIZE_MOBILE_TALL     = 1289;
        public const int CMD_SIZE_MOBILE_WIDE     = 1290;
		//  
		public const int CMD_VIEW_FULL_SCREEN_MODE  = 1537;
		public const int CMD_VIEW_CHOOSE_GAME       = 1538;
		public const int CMD_VIEW_CARD_BACK         = 1539;
		public const int CMD_VIEW_OPTIONS           = 1540;
		public const int CMD_VIEW_FULL_SCREEN       = 1541; 
		public const int CMD_VIEW_HELP              = 1542;
		public const int CMD_VIEW_HELP_TEXT         = 1543;
		public const int CMD_VIEW_HELP_VIEW         = 1544;
		public const int CMD_VIEW_HELP_INFO         = 1545;
		public const int CMD_VIEW_REGISTER          = 1546;
		public const int CMD_GAMES_LIST             = 1793;
		//
		public const int STATE_NORMAL            = 0x0000;
		/// <summary>
		/// State values are distinct bits so they can be OR-ed together; STATE_NORMAL, zero, means
		/// no bit is set.
		/// </summary>
		public const int STATE_ACTIVE            = 0x0001;
		public const int STATE_DISABLED          = 0x0002;		
		public const int STATE_UNSUPPORTED       = 0x0004;
		//
		public int app=APP_KLONDIKE_FOREVER;
		/// <summary>
		/// The initial values on these fields never survive construction, because the only
		/// constructor assigns all five.
		/// </summary>
		public int platform;
		public string version="v1.0";
		public bool touchUI=false;
		public bool highRes=false;
	    //************************************************
	    // Constructor
	    //************************************************
	    public appDef (string version, int app, int platform, bool touchUI, bool highRes)
	    {
			// The arguments are not checked, so an app or platform outside the listed ids is
			// stored as given.
			this.version   = version;
		    this.app       = app;
		    this.platform  = platform;
			this.touchUI   = touchUI;
			this.highRes   = highRes;
		} // constructor
	    //************************************************
	} // appDef
} // namespace solitaire.engine
