/*
 * Sets up the card-game engine: the constructor takes the app description, preferences, platform
 * callbacks and renderer, gives the renderer and vector math the same camera range, and loads the
 * string, rules and game-list resources that fit the running app. It then builds the primary game
 * engine from those pieces, runs mainInit, and tries to restore a saved game before telling the
 * platform which game is active. The many fields hold shared state for menus, splash animation,
 * registration, pending clicks, fireflies, setup scaling and drawing colors. Integer helpers scale
 * menu coordinates about an anchor by the ratio mainSetupScaleNum/mainSetupScaleDen with rounding,
 * and matching helpers undo that scaling.
 */
using tools.common;
using tools.platform;

using solitaire.games;

namespace solitaire.engine
{
	partial class engine
	{
		/// <summary>
		/// Public keys for values sent through the platform callbacks; the constructor uses
		/// VALUE_ACTIVE_GAME to report the current game index.
		/// </summary>
		public const int VALUE_IN_BACKGROUND = 0;
		public const int VALUE_MINIMIZED = 1;
		public const int VALUE_RANDOM_SEED = 2;
		public const int VALUE_DATE = 3;
		public const int VALUE_ACTIVE_GAME = 4;
		public const int VALUE_REGISTERED = 5;

		#region Local Constants

		/// <summary>
		/// Preference key names, kept as constants so that reads and writes use the same key text.
		/// </summary>
		private const 	string mainStrPrefRegister 		= "state";
		private const 	string mainStrPrefCardFront 	= "card front";
		private const 	string mainStrPrefCardBack 		= "card back";
		private const 	string mainStrPrefLicenseTime  = "ltime";

		private const 	string mainUrlHome 				= "http://www.cardapps.example/";
		private const 	string mainUrlKagi 				= "http://order.kagi.com/?YOUR_KAGI_ID";
		private const 	string mainUrlMGS 				= "http://www.macgamestore.com/detail.php?ProductID=YOUR_PRODUCT_ID";
		
		/// <summary>
		/// mainGameFree3b is the same title as mainGameFree3 with its leading article moved after a
		/// comma.
		/// </summary>
		private const 	string mainGameFree1 			= "Klondike";
		private const 	string mainGameFree2 			= "Eliminator";
		private const 	string mainGameFree3 			= "The Towers";
		private const 	string mainGameFree3b			= "Towers, The";
		private const 	string mainGameFree4 			= "Yukon";

		/// <summary>
		/// Seven splash entries; each per-entry splash array below (directions, offsets, cycle
		/// arrays and colors) has exactly this many elements.
		/// </summary>
		private const int MAIN_NUM_LOGO_PICS 			= 7;

		private const int MAIN_NUM_PLUGS 				= 5;
		private const int MAIN_NUM_LOGOS 				= 5;
		private const int MAIN_NUM_STRINGS 				= 16;
		/// <summary>
		/// Sizes engineGameImageWater and sets engineGameNumBacks, so valid water image indices run
		/// 0..31.
		/// </summary>
		private const int MAIN_NUM_PIC_WATER 			= 32;
		/// <summary>
		/// Sizes mainFireFlies and every inner array of mainSplashCycleTarget and
		/// mainSplashCycleLoc.
		/// </summary>
		private const int MAIN_FIREFLY_NUM 				= 4;
		private const int MAIN_FIREFLY_TRAIL 			= 20;
		private const int MAIN_FLASH_TIME 				= 40;
		private const int MAIN_RESPONSE_STAY_TIME 		= 20;
		private const int MAIN_RESPONSE_FADE_TIME 		= 90;
		private const int MAIN_RESPONSE_WAIT_TIME 		= int.MaxValue;
		/// <summary>
		/// Card-front size choices and card-back styles; engineGameCurBack starts at
		/// MAIN_BACK_WATER.
		/// </summary>
		private const int MAIN_FRONT_NORMAL 			= 0;
		private const int MAIN_FRONT_LARGE 				= 1;
		private const int MAIN_FRONT_BIGGER 			= 2;
		private const int MAIN_BACK_AIR 				= 0;
		private const int MAIN_BACK_FIRE 				= 1;
		private const int MAIN_BACK_WATER 				= 2;

		#endregion

		#region Local Variables
	
		#region needs_enum

		private vector.vectorCameraDef mainCamera3D;
		private vector.vectorCameraDef mainCameraRestore;

		private polyDef mainPoly = new polyDef();

		/// <summary>
		/// All three bounds start as the same 320 by 320 rectangle at the origin.
		/// </summary>
		private rectDef mainScreenBounds = new rectDef(0, 0, 320, 320);
		private rectDef mainPlayBounds = new rectDef(0, 0, 320, 320);
		private rectDef mainGameBounds = new rectDef(0, 0, 320, 320);
	
		private int main3DAngleY 			= 0;
		private int main3DPosZ 				= 0;
		private bool main3DOn;
		private int mainFlashLocX 			= 0;
		private int mainFlashLocY 			= 0;
		private int mainFlashTime 			= 0;
		private int mainResponseEndTime 	= 0;
		private int mainResponseIndex 		= 0;
		private int mainLicenseTick 		= 0;
		private int mainLicenseTime 		= 0;

		/// <summary>
		/// Colors are RGBA arrays with components from 0 to 1; for example the alpha of
		/// mainColorDimIcon is 182/256, about 0.71.
		/// </summary>
		private float[] mainColorBlack 			= new float[] { 0.0f, 0.0f, 0.0f, 1.0f};
		private float[] mainColorWhite 			= new float[] { 1.0f, 1.0f, 1.0f, 1.0f};
		private float[] mainColorRed 			= new float[] { 1.0f, 0.0f, 0.0f, 1.0f};
		private float[] mainColorInvalid 		= new float[] { 1.0f, 0.1875f, 0.1875f, 1.0f};
		private float[] mainColorShadow50 		= new float[] { 0.0f, 0.0f, 0.0f, 0.5f};
		private float[] mainColorFirefly 		= new float[] { 0.875f, 1.0f, 0.625f, 1.0f};
		private float[] mainColorDimIcon 		= new float[] { 0.8125f, 0.8125f, 0.8125f, 182.0f/256.0f };
		
		//nice dim color
		private float[] mainMenuDimColor2 		= new float[] { 0.28125f, 0.3125f, 0.296875f, 0.8125f};
		//in game side
		private float[] mainMenuDimColorInfo 	= new float[] { 0.0f, 0.1f, 0.05f, 0.9f};
		//all in game
		private float[] mainMenuBackColor 		= new float[] { 0.0f, 0.125f, 0.0625f, 0.55f};
		//dial, etc
		private float[] mainMenuTextColorHi 		= new float[] { 0.9375f, 1.0f, 0.984375f, 1.0f};
		//dial, etc
		private float[] mainMenuTextColorLo 		= new float[] { 0.75f, 0.875f, 0.8125f, 1.0f};
		//green, text
		private float[] mainMenuInfoColor 		= new float[] { 0.875f, 1.0f, 0.9375f, 1.0f};
		//yellow, text
		private float[] mainMenuIndicatorColor 	= new float[] { 1.0f, 0.90625f, 0.625f, 1.0f};
		//salmon
		private float[] mainAlertColor 			= new float[] { 1.0f, 232.0f/256.0f, 208.0f/256.0f, 0.5f };
		private float[] mainAlertTextColor 		= new float[] { 0.25f, 0.0f, 0.0f, 1.0f };
		private float[] mainColorResponseF 		= new float[] { 1.0f, 1.0f, 1.0f, 1.0f };
		private float[] mainColorResponseS 		= new float[] { 0.0f, 0.0f, 0.0f, 1.0f };

		/// <summary>
		/// Collaborators: the constructor either receives them or builds them from resource files,
		/// and any resource-based one is left null when its file cannot be opened.
		/// </summary>
		private engineCallbacks mainSystemProcs;
		private gameEngine.gameCBs mainCardsProcs;
		private appDef mainApp;
		private appStrings mainStrings;
		private myPrefs mainPrefs;
		private render mainGL;
		private vector mainVector;
		private rules mainRules;
		private gameList mainGames;
		private gameEngine mainGameInstance;
		private gameEngine mainGame2Instance;
		/// <summary>
		/// Parallel arrays with one slot for each of five sounds, so the same index chooses a sound
		/// and its time value.
		/// </summary>
		private mySound[] mainSounds = new mySound[5];
		private int[] mainSoundTime = new int[5];
		private int mainProgress;
		private image mainTextureCards;
		private image mainTextureMenu;
		/// <summary>
		/// Parallel arrays of 16 slots: one index chooses a string together with its X and Y
		/// position and font size. MAIN_NUM_STRINGS holds the same count, although the sizes are
		/// written as literals.
		/// </summary>
		private myString[] mainStrArray = new myString[16];
		private int[] mainStrPosX = new int[16];
		private int[] mainStrPosY = new int[16];
		private float[] mainStrFontSize = new float[16];
		/// <summary>
		/// Two matching groups record a mouse-down and a mouse-up: position, count, modifier and
		/// right-button flags. Each group has an On flag that starts false.
		/// </summary>
		private int mainPendClickDownX;
		private int mainPendClickDownY;
		private int mainPendClickDownNum;
		private bool mainPendClickDownOn = false;
		private bool mainPendClickDownMod;
		private bool mainPendClickDownRight;
		private int mainPendClickUpX;
		private int mainPendClickUpY;
		private int mainPendClickUpNum;
		private bool mainPendClickUpOn = false;
		private bool mainPendClickUpMod;
		private bool mainPendClickUpRight;
		private bool mainPendUnload;
		private bool mainPendForReal;
		private int mainPlugPos;
		private bool mainPlugShowLogos;
		private bool mainPlugIsOn;
		/// <summary>
		/// Two-slot arrays in which index 0 describes the plugs (MAIN_NUM_PLUGS starting at
		/// MAIN_MENU_PLUG_1) and index 1 the logos. The other two-slot mainPlug arrays use the same
		/// indexing.
		/// </summary>
		private int[] mainPlugNum = { MAIN_NUM_PLUGS, MAIN_NUM_LOGOS };
		private int[] mainPlugStart = { MAIN_MENU_PLUG_1, MAIN_MENU_LOGO_1 };
		private int[] mainPlugCursor = new int[2];
		private int[] mainPlugArrowXL = new int[2];
		private int[] mainPlugArrowXR = new int[2];
		private int[] mainPlugArrowY = new int[2];
		private int[] mainPlugInFront = new int[2];
		private int[] mainPlugFlipTime = new int[2];
		private bool[] mainPlugFlipForward = { true, true };
		private string mainRegText;
		private int mainRegNumber;
		private int mainRegKey;
		private int mainRegStep;
		private int mainRegUseAlpha = 0;
		private int mainRegMsgTick = 0;
		private bool mainRegAcknowledged = false;
		private int[] mainRegDigits = new int[16];
		private int mainRegBoxSize;
		private int mainRegCursorIndex;
		private int mainRegCountdown;
		private bool mainRegTimerOn = true;
		private bool mainLicensed = true;
		private int mainClickX;
		private int mainClickY;
		private int mainMouseX;
		private int mainMouseY;
		private int mainPrevMouseX;
		private int mainPrevMouseY;
		private int mainMouseWheel;
		private bool mainMouseDragged;
		private bool mainKeyModifier;
		private bool mainEditCameraOn;
		private bool mainCameraZoomed;
		private mainFireflyDef[] mainFireFlies = new mainFireflyDef[MAIN_FIREFLY_NUM];
		/// <summary>
		/// Starts at -1, which lies outside any array index.
		/// </summary>
		private int mainSpringIndex 		= -1;
		private int mainSpringStartTime 	= 0;
		private int mainPulseValue;
		private int mainOnePulseValue;
		private int mainOnePulseStage;
		private int mainMenuTrackIndex 		= -1;
		private int mainMenuTrackOffX;
		private int mainMenuTrackOffY;
		private int mainMenuTrackSpeed;
		private int mainMenuTrackResist;
		private int mainMenuTrackVelocity;
		private int mainMenuTrackRebound;
		private int mainMenuTrackFade;
		/// <summary>
		/// Menu arrays sized by menu constants: one rectangle for each real menu item, and one load
		/// flag and picture slot for each menu entry.
		/// </summary>
		private rectDef[] mainMenuRects = new rectDef[MAIN_MENU_REAL_NUM];
		private rectDef[] mainMenuNameRects = new rectDef[8];
		private int mainMenuSelection 		= -1;
		private int mainMenuMaxHeading 		= MAIN_MENU_KEY;
		private int mainMenuHelpTopic 		= MAIN_MENU_HELP_TEXT;
		private char[] mainMenuGameLetters	= new char[32];
		private bool[] mainDidLoadOnDemand 	= new bool[MAIN_MENU_NUM];
		private image[] mainMenuPics 		= new image[MAIN_MENU_NUM];
		private image[] engineGameImageWater	= new image[MAIN_NUM_PIC_WATER];
		private bool mainFlashDragOn;
		private int mainRuleIndex;
		private int mainRuleFontSize;
		private int mainRuleWidth;
		private int mainRuleHeight;
		private int mainRuleScrollRange;
		private int mainRuleScrollPos;
		private int mainFrameIndex;
		/// <summary>
		/// Holds up to 2048 frame times; mainFrameIndex must stay within 0..2047 when used as an
		/// index here.
		/// </summary>
		private int[] mainFrameTime =  new int[2048];
		private int mainFPS;
		private myString mainStringFPS;
		private int mainCurTick;
		private int mainPrevTick;
		private int mainOffsetTick;
		private int mainAuthorTick;
		private int mainScreenSaverTick;
		private int mainDPI;
		private int mainSplashTick;
		private int mainSplashMode;
		private int[] splashAnimDir = { 3, 3, 1, 4, 2, 4, 2};
		private int[] mainSplashOffsetX = { 0, 0, 0, 64, 341, 619, 896};
		private int[] mainSplashOffsetY = { 18, 18, 117, 182, 182, 182, 182};
		/// <summary>
		/// Jagged arrays with seven rows, one for each splash entry, each row holding
		/// MAIN_FIREFLY_NUM floats.
		/// </summary>
		private float[][] mainSplashCycleTarget = { new float[MAIN_FIREFLY_NUM], new float[MAIN_FIREFLY_NUM], new float[MAIN_FIREFLY_NUM], new float[MAIN_FIREFLY_NUM], new float[MAIN_FIREFLY_NUM], new float[MAIN_FIREFLY_NUM], new float[MAIN_FIREFLY_NUM] };
		private float[][] mainSplashCycleLoc = { new float[MAIN_FIREFLY_NUM], new float[MAIN_FIREFLY_NUM], new float[MAIN_FIREFLY_NUM], new float[MAIN_FIREFLY_NUM], new float[MAIN_FIREFLY_NUM], new float[MAIN_FIREFLY_NUM], new float[MAIN_FIREFLY_NUM] };
		private float[][] mainSplashColor =
		{
			new float[] { 0.625f, 0.0625f, 0.0625f, 1.0f },
			new float[] { 0.6875f, 0.125f, 0.125f, 0.3125f },
			new float[] { 0.625f, 0.625f, 0.625f, 1.0f },
			new float[] { 1.0f, 0.0f, 0.0f, 1.0f },
			new float[] { 0.0f, 0.0f, 0.0f, 1.0f },
			new float[] { 1.0f, 0.0f, 0.0f, 1.0f },
			new float[] { 0.0f, 0.0f, 0.0f, 1.0f },

		};
		private rectDef mainSetupRect = new rectDef();
		private int mainSetUpTextureID = 10050;
		private bool mainCursorOn = true;

		private int mainAnchorX;
		private int mainAnchorY;

		private bool mainUse2DCursor;
		private bool mainCursorLinkOn;

		private bool mainMacGameStore;

		private rectDef mainAlertRect = new rectDef();
		private rectDef mainAlertYRect = new rectDef();
		private rectDef mainAlertNRect = new rectDef();

		private bool mainInSplash;
		private bool mainMuteSound;
		private bool mainAboutIsOn;
		private bool mainInfoIsOn;
		private bool mainRefreshNeeded;
		private bool mainAppInitted = false;
		private bool mainPaused;
		private bool mainDoingPolyArray;

		private bool mainMenuOpen;
		private bool mainMenuKeyIsOpen;
		private int mainMenuTapCount;
		private string mainMenuGameName;
		private int mainMenuGameCur;
		private int mainMenuGameScroll;
		private int mainMenuGameLetterTick;
		private int mainMenuGameLetterIndex;
		private int mainMenuHideTime;
		private bool mainMenuHideOn;
		private bool mainMenuHelpEasyBox;
		private int mainStrMenuIndex;
		private int engineGameCurFront;
		private string mainMenuStrWWWW = "WWWW";

		/// <summary>
		/// The New front and back values start at -1, while the Cur values start with real
		/// defaults.
		/// </summary>
		private int engineGameNewFront = -1;
		private int engineGameCurBack = MAIN_BACK_WATER;
		private int engineGameNewBack = -1;
		private int engineGameNumBacks = MAIN_NUM_PIC_WATER;

		private myString mainGLStringScratch;
		private myString mainGLStringRules;
		private myString mainGLStringMessage;
		private myString mainGLStringAlert;
		private myString mainGLStringResponse;
		private myString mainGLStringAKA;
		private myString mainGLStringStats;
		private myString mainGLStringInfo;
		private myString mainGLStringSharpDX;
		private myString mainGLStringCopyright;
		private myString mainGLStringVersion;
		private myString mainStringTime;

		private int mainSetupWidth;
		private int mainSetupHeight;
		private int mainSetupScaleNum;
		private int mainSetupScaleDen;

		//icon sizes without scaling
		private int mainSetupSizeSmallIcon;
		private int mainSetupSizeTouchIcon;
		private int mainSetupSizeBigIcon;

		//some margins without scaling
		private int mainSetupSizeTinyMargin;
		private int mainSetupSizeSmallMargin;
		private int mainSetupSizeBigMargin;

		private bool mainSetupNoScaling;
		private bool mainSetupMicro;
		private bool mainSetupSmall;
		private bool mainSetupPortrait;
		private bool mainSetupSuper;
		private bool mainSetupTouchUI;
		private byte mainSetupAddUndoSlider;
		private bool mainSetupAddAspenIcons;
		private bool mainSetupAddPeekIcon;
		private bool mainSetupOmitCardBacks;
		private bool mainSetupOmitFullScreen;
		private bool mainSetupOmitRegister;
		private bool mainSetupOmitHelpModes;
		private bool mainSetupOmitScrollbar;
		private bool mainSetupGameScrollOn;
		private bool mainSetupLimitedOptions;

		private string mainAlertText;
		private bool mainAlertIsQuery;
		private byte mainAutoSave 			= 1;

		#endregion //local_variables

		#endregion

		/// <summary>
		/// Binds the supplied collaborators, then builds everything else in dependency order:
		/// strings, rules and the game list must exist before the gameEngine is created, because
		/// that constructor receives them. mainInit runs before any saved state is loaded, and
		/// mainAppInitted is set only as the last step.
		/// </summary>
		public engine(appDef app, myPrefs prefs, engineCallbacks callBackProcs, render renderEngine)
		{
			mainApp = app;
			mainPrefs = prefs;
			mainSystemProcs = callBackProcs;
			mainGL = renderEngine;

			// The renderer and mainVector get the same near and far range, 1200 to 80000, so their
			// camera calculations agree.
			mainGL.renderPrep();
			mainGL.renderSetCameraRange(1200, 80000);

			mainVector = new vector();
			mainVector.vectorCameraSetRange(1200, 80000);

			// Each resource file is disposed right after it is parsed. A missing file leaves the
			// matching field null, so mainStrings, mainRules and mainGames may be null after
			// construction.
			myFile sfile = mainSystemProcs.newFileFromResource("Data", "app_strings.txt");
			if (sfile != null)
			{
				mainStrings = new appStrings(sfile);
				sfile.dispose();
			}
			else
			{
				mainStrings = null;
			}

			// Only the two Forever solitaire apps load a rules file; every other app gets null
			// rules.
			if (mainApp.app == appDef.APP_KLONDIKE_FOREVER || mainApp.app == appDef.APP_SOLITAIRE_FOREVER)
			{
				sfile = mainSystemProcs.newFileFromResource("Data", "rules.txt");
				if (sfile != null)
				{
					mainRules = new rules(sfile);
					sfile.dispose();
				}
				else
				{
					mainRules = null;
				}
			}
			else
			{
				mainRules = null;
			}

			// The two solitaire apps read the game list from different data files and pass
			// different flag values. Cribbage, euchre and any other app build the list from the
			// integers 1, 2 and 0, with no file involved.
			if (mainApp.app == appDef.APP_KLONDIKE_FOREVER)
			{
				sfile = mainSystemProcs.newFileFromResource("Data", "games_data_kf");
				if (sfile != null)
				{
					mainGames = new gameList(sfile, false);
					sfile.dispose();
				}
				else
				{
					mainGames = null;
				}
			}
			else if (mainApp.app == appDef.APP_SOLITAIRE_FOREVER)
			{
				sfile = mainSystemProcs.newFileFromResource("Data", "games_data");
				if (sfile != null)
				{
					mainGames = new gameList(sfile, true);
					sfile.dispose();
				}
				else
				{
					mainGames = null;
				}
			}
			else if (mainApp.app == appDef.APP_CRIBBAGE_FOREVER)
			{
				mainGames = new gameList(1);
			}
			else if (mainApp.app == appDef.APP_EUCHRE_FOREVER)
			{
				mainGames = new gameList(2);
			}
			else
			{
				mainGames = new gameList(0);
			}

			// The callback object receives this engine, so the game engine can call back into it
			// through mainCardsProcs.
			mainCardsProcs = new mainCardsCallbacks(this);
			mainGameInstance = new gameEngine(mainApp, mainStrings, mainCardsProcs, mainGL, mainVector, mainGames, mainRules);

			mainInit();

			// If a saved game loads, the splash is skipped: the camera goes to the live eye,
			// mainSplashMode is set to 0 and mainInSplash to false. Otherwise those fields keep
			// whatever values they had before this point.
			if (mainGameInstance.gameStateLoad(mainPrefs))
			{
				mainGameInstance.gameSetCamera(gameEngine.GMEYE_LIVE);
				mainSplashMode = 0;
				mainInSplash = false;
			}

			// If a second game instance exists by this point, it is cleared with a null game and
			// indices of -1.
			if (mainGame2Instance != null)
			{
				mainGame2Instance.gameSetGame(null, -1, -1);
			}

			// Reports the game index after any saved state has been restored, so the platform sees
			// the game that was actually loaded.
			mainSystemProcs.procSetValue(VALUE_ACTIVE_GAME, mainGameInstance.gameGetGameIndex());
			mainAppInitted = true;
		}

		/// <summary>
		/// Multiplies by num/den and rounds to the nearest integer by adding half the denominator
		/// before dividing. Example with num 3 and den 2: val 5 gives (15+1)/2 = 8. Because integer
		/// division truncates toward zero, negative input rounds the other way: -5 gives (-15+1)/2
		/// = -7. A zero denominator throws DivideByZeroException.
		/// </summary>
		int MENU_SCALE_SIZE(int val)
		{
			return ((((val) * (mainSetupScaleNum)) + ((mainSetupScaleDen) / 2)) / (mainSetupScaleDen));
		}

		/// <summary>
		/// Scales the distance from the anchor, not the raw coordinate, so the anchor point stays
		/// fixed. Example with anchor 100, num 3 and den 2: val 140 gives 100 + scale(40) = 160.
		/// </summary>
		int MENU_SCALE_X(int val)
		{
			return (mainAnchorX + MENU_SCALE_SIZE((val) - mainAnchorX));
		}

		int MENU_SCALE_Y(int val)
		{
			return (mainAnchorY + MENU_SCALE_SIZE((val) - mainAnchorY));
		}

		/// <summary>
		/// Writes all four edges of newRect in place. Each edge is computed only from the same edge
		/// of iconRect, so passing one rectangle as both arguments still gives the right result.
		/// </summary>
		void MENU_SCALE_RECT(rectDef newRect, rectDef iconRect)
		{
			(newRect).top = MENU_SCALE_Y((iconRect).top);
			(newRect).left = MENU_SCALE_X((iconRect).left);
			(newRect).bottom = MENU_SCALE_Y((iconRect).bottom);
			(newRect).right = MENU_SCALE_X((iconRect).right);
		}

		/// <summary>
		/// Inverse of MENU_SCALE_SIZE, with the same rounding. With num 3 and den 2, val 60 gives
		/// (120+1)/3 = 40, and the value 8 scaled from 5 comes back as (16+1)/3 = 5. Round trips
		/// are not always exact. A zero mainSetupScaleNum throws.
		/// </summary>
		int MENU_UNSCALE_SIZE(int val)
		{
			return ((((val) * (mainSetupScaleDen)) + ((mainSetupScaleNum) / 2)) / (mainSetupScaleNum));
		}

		int MENU_UNSCALE_X(int val)
		{
			return (mainAnchorX + MENU_UNSCALE_SIZE((val) - mainAnchorX));
		}

		int MENU_UNSCALE_Y(int val)
		{
			return (mainAnchorY + MENU_UNSCALE_SIZE((val) - mainAnchorY));
		}

		/// <summary>
		/// Converts the rectangle in place from scaled coordinates back to unscaled ones, using the
		/// anchor-relative inverse for each edge.
		/// </summary>
		void MENU_UNSCALE_RECT(rectDef rec)
		{
			(rec).top = MENU_UNSCALE_Y((rec).top);
			(rec).left = MENU_UNSCALE_X((rec).left);
			(rec).bottom = MENU_UNSCALE_Y((rec).bottom);
			(rec).right = MENU_UNSCALE_X((rec).right);
		}

		/// <summary>
		/// Integer power by repeated multiplication. Any exponent below 1, including negatives,
		/// returns 1, and exponent 1 returns val. Example: (3, 4) multiplies 3 three more times to
		/// give 81. The multiplication is not checked here, so large results wrap unless the build
		/// turns on overflow checking.
		/// </summary>
		private int mainExp(int val, int expon)
        {
			if (expon < 1)
				return 1;
			int result = val;
			while (--expon != 0)
				result *= val;
			return result;
		}

		/// <summary>
		/// Scales procRandom by the inclusive range size, truncates, then adds min. If procRandom
		/// gives a value in [0,1), the result lies in min..max: for min 2 and max 5 the range is 4,
		/// and 0.99 gives 3.96, truncated to 3, plus 2 = 5.
		/// </summary>
		private int mainSmartRandom(int min, int max)
		{
			return ((int) ((mainSystemProcs.procRandom() * ((max) - (min) + 1))) + (min));
		}

		/// <summary>
		/// Only IMAGE_WATER is served, and every other type returns null. imageIndex must be 0..31
		/// (MAIN_NUM_PIC_WATER), or the array access throws.
		/// </summary>
		private image mainGetGameImage(int imageType, int imageIndex)
		{
			if (imageType == gameEngine.IMAGE_WATER)
			{
				// Each water image is created on its first request and then cached, so later calls
				// return the same object. Each index loads a different texture id, found by adding
				// the index to a fixed base.
				if (engineGameImageWater[imageIndex] == null)
				{
					engineGameImageWater[imageIndex] = new image(mainGL.renderGL, "Textures/Water", 
						29100 + imageIndex, true, true);
				}
				return engineGameImageWater[imageIndex];
			}
			else
			{
				return null;
			}
		}
	}
}
