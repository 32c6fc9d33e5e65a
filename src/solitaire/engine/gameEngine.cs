/*
 * Coordinates a multi-game card program: it picks the active game from a game list and routes
 * every command, click, idle tick, alert answer and animation end to the one rules engine that
 * game uses. It also keeps the shared cards object, statistics, preferences and save state in
 * step. Commands travel as gameProc records through gameExecuteCommand, which chooses the engine
 * from the active game index; most public methods fill one record and read its result fields back.
 * The host supplies time, random numbers, preferences, files, sound and alerts through the gameCBs
 * callbacks. A 3D camera is fitted to the play bounds, moved between poses on each render, and
 * used to map screen clicks onto the table plane. Saving waits for a tick deadline that each
 * change pushes back, and two completion flags stop an interrupted save or load from being trusted
 * at the next start.
 */
using System;
using tools.common;
using tools.platform;
using solitaire.games;

namespace solitaire.engine {
	/// <summary>
	/// Creates one instance of every rules engine in the constructor and keeps them all; switching
	/// games only changes which one gameExecuteCommand calls, after the old game has been sent
	/// ACTION_EXIT.
	/// </summary>
	internal class gameEngine {
	#region utility def'ns and data

		/// <summary>
		/// Keys for the host's procGetValue and procSetValue. Within this class REQUEST_RANDOM_SEED
		/// fetches or stores the deal seed, and REQUEST_REGISTERED, when it reads 0, selects
		/// variation 1 and a notice in the cribbage and euchre apps.
		/// </summary>
		public const int		REQUEST_CURRENT_TIME							= 0;
		public const int		REQUEST_RANDOM_SEED								= 1;
		public const int		REQUEST_NUM_WATER								= 2;
		public const int		REQUEST_NUM_CARD_BACKS							= 3;
		public const int		REQUEST_NUM_BACK_BLENDS							= 4;
		public const int		REQUEST_CUR_CARD_BACK							= 5;
		public const int		REQUEST_TRUMP									= 6;
		public const int		REQUEST_REGISTERED								= 7;

		/// <summary>
		/// Image kinds for the imageType argument of procGetImage.
		/// </summary>
		public const int		IMAGE_NONE										= 0;
		public const int		IMAGE_PLACE										= 1;
		public const int		IMAGE_FRONT										= 2;
		public const int		IMAGE_BACK										= 3;
		public const int		IMAGE_WATER										= 4;
		public const int		IMAGE_HELP										= 5;
		public const int		IMAGE_SUIT										= 6;
		public const int		IMAGE_BALLOON									= 7;
		public const int		IMAGE_HAND										= 8;
		public const int		IMAGE_FIREFLY									= 9;

		/// <summary>
		/// Sound codes for procPlaySound; gameEndGame plays SOUND_GAME_WIN or SOUND_GAME_LOSE.
		/// SOUND_NUM_SOUNDS counts only the non-negative codes, so the two negative mute codes lie
		/// outside that count.
		/// </summary>
		public const int		SOUND_MUTE_ON									= -2;
		public const int		SOUND_MUTE_OFF									= -1;
		public const int		SOUND_CARD_MOVE									= 0;
		public const int		SOUND_CARD_FLIP									= 1;
		public const int		SOUND_GAME_WIN									= 2;
		public const int		SOUND_GAME_LOSE									= 3;
		public const int		SOUND_SHUFFLE									= 4;
		public const int		SOUND_NUM_SOUNDS								= 5;

		/// <summary>
		/// Bit flags OR'd together in gameIdle's return value, so one idle call can report a
		/// redraw, a 2D cursor change and a win or loss at once; a winning frame that also redrew
		/// returns 0x1 | 0x2 = 3.
		/// </summary>
		public const int		GAME_FLAG_REFRESH								= 0x1;
		public const int		GAME_FLAG_GAME_WON								= 0x2;
		public const int		GAME_FLAG_GAME_LOST								= 0x4;
		public const int		GAME_FLAG_2D_CURSOR								= 0x8;

		/// <summary>
		/// gameSetCamera actions: the live camera, and the animating one of menus and splash.
		/// </summary>
		public const int		GMEYE_LIVE										= 1;
		public const int		GMEYE_ANIMATE									= 2;

		/// <summary>
		/// Indices into gameAnimationOn and, in the same order, into gameStrPrefAnim; GAME_ANIM_NUM
		/// sizes both.
		/// </summary>
		public const byte		GAME_ANIM_BACKGROUND							= 0;
		public const byte		GAME_ANIM_CARD_BACK								= 1;
		public const byte		GAME_ANIM_FOUNDATION							= 2;
		public const byte		GAME_ANIM_FIRE_FLIES							= 3;
		public const byte		GAME_ANIM_NUM									= 4;

		/// <summary>
		/// Indices into gamePrefs and into gameStrPrefOpts, whose ten names sit in the same order;
		/// reordering one list without the other would store a preference under another's key. Only
		/// the first four are forwarded to engines through ACTION_PREFS.
		/// </summary>
		public const byte		GAME_PREF_EASY									= 0;
		public const byte		GAME_PREF_PLAY_FROM_FOUN						= 1;
		public const byte		GAME_PREF_AUTO_PLAY								= 2;
		public const byte		GAME_PREF_AUTO_FLIP								= 3;
		public const byte		GAME_PREF_SHOW_MOVES							= 4;
		public const byte		GAME_PREF_FRAME_CARDS							= 5;
		public const byte		GAME_PREF_FLIP_ANIMATION						= 6;
		public const byte		GAME_PREF_TWO_STEP								= 7;
		public const byte		GAME_PREF_TOUCH_UI								= 8;
		public const byte		GAME_PREF_MUTE_ON								= 9;
		public const byte		GAME_PREF_NUM									= 10;
		
		/// <summary>
		/// Host services the engine calls back into: value exchange, random numbers, the preference
		/// store, text files, images, sounds and alerts. procGetPrefs is fetched again at each use
		/// rather than held in a field.
		/// </summary>
		public interface gameCBs {
			int procGetValue(
				int							whatValue);
			void procSetValue(
				int							whatValue,
				int							theValue);
			int procRandom(
				int							min,
				int							max);
			myPrefs procGetPrefs();
			string newTextFromFile(
				string						fileName);
			image procGetImage(
                int                         imageType,
                int                         imageIndex,
                int[]                       bounds);
			void procPlaySound(
                int							whichSound);
			/// <summary>
			/// With queryUser true the host asks a yes/no question; gameClearStats relies on the
			/// answer arriving through gameAlertProc.
			/// </summary>
			void procAlert(
				string						message,
				bool						queryUser);
		};

		/// <summary>
		/// Name used when the list gives none for the chosen index; the default name is looked up
		/// when the app has no stored or fixed game.
		/// </summary>
		private const string				gameUndefinedGameName		= "Undefined";
		private const string				gameDefaultGameName			= "Klondike";

		/// <summary>
		/// Preference keys: the active game name (solitaire app only), the binary saved-game block,
		/// and two completion flags that are set false before and true after a save or load.
		/// </summary>
		private const string				gameStrPrefGame				= "active game";
		private const string				gameStrPrefState			= "game state";
		private const string				gameStrPrefSaveGood			= "auto-save finished";
		private const string				gameStrPrefLoadGood			= "auto-load finished";

		/// <summary>
		/// Preference key names for each GAME_PREF_ index, in that order.
		/// </summary>
		private static string[]				gameStrPrefOpts				= {
												"relaxed",
												"from foundation",
												"autoplay",
												"autoflip",
												"show moves",
												"frame cards",
												"flip animation",
												"two steps",
												"touch controls",
												"mute",
											};

		private static string[]				gameStrPrefAnim				= {
												"animate background",
												"animate card back",
												"animate foundation",
												"animate fireflies",
											};

		/// <summary>
		/// Klondike rule keys for waste count, deal count and suit sequence, read once at startup
		/// in the Klondike app and written by gameSetKlondikeRules.
		/// </summary>
		private static string[]				gameStrPrefKlondike			= {
												"rule - waste num",
												"rule - num deals",
												"rule - suit sequence",
											};

		/// <summary>
		/// Statistics are stored under the game name plus one of these suffixes, so the played
		/// count of a game named X lives under "X - num"; the opponent total is kept only for
		/// cribbage and euchre engines.
		/// </summary>
		private const string				gameStrPrefStatNum			= " - num";
		private const string				gameStrPrefStatWon			= " - won";
		private const string				gameStrPrefStatTotal		= " - total";
		private const string				gameStrPrefStatOpp			= " - opponent";

		private const string					gameStrCribbage			= "Cribbage";
		private const string					gameStrEuchre			= "Euchre";

		/// <summary>
		/// Rules text files, one per non-generic engine, loaded by newRulesForGame; generic games
		/// get rules built from their game definition instead.
		/// </summary>
		private const string				gameStrRulesCribbage		= "rules_cribbage.txt";
		private const string				gameStrRulesDecade			= "rules_decade.txt";
		private const string				gameStrRulesEuchre			= "rules_euchre.txt";
		private const string				gameStrRulesFifteens		= "rules_fifteens.txt";
		private const string				gameStrRulesFifteensV2		= "rules_fifteens_v2.txt";
		private const string				gameStrRulesGaps			= "rules_gaps.txt";
		private const string				gameStrRulesLeapfrog		= "rules_leapfrog.txt";
		private const string				gameStrRulesMontana			= "rules_montana.txt";
		private const string				gameStrRulesMonteCarlo		= "rules_monte_carlo.txt";
		private const string				gameStrRulesOpenDecade		= "rules_open_decade.txt";
		private const string				gameStrRulesPyramid			= "rules_pyramid.txt";
		private const string				gameStrRulesTripeaks		= "rules_tripeaks.txt";

		/// <summary>
		/// Pieces of the statistics text: the score/max separator, the percent brackets, and the
		/// placeholder for a value that does not apply.
		/// </summary>
		private const string				gameStrSlash				= " / ";
		private const string				gameStrPercent1				= " (";
		private const string				gameStrPercent2				= "%)";
		private const string				gameStrDoesntApply			= "---";

		private appDef						gameApp;
		private gameCBs						gameCardsProcs;
		private appStrings					gameStrings;
		private render						gameRender;
		private vector						gameVector;

		/// <summary>
		/// gameCards is created here and handed to every rules engine, so moves, undo history and
		/// card rendering all go through one cards object.
		/// </summary>
		private cards						gameCards;
		private gameList					gameGames;
		private rules						gameRules;

		private generic						gameGeneric;
		private cribbage					gameCribbage;
		private euchre						gameEuchre;
		private	pyramid						gamePyramid;
		private	montana						gameMontana;
		private	decade						gameDecade;
		private fifteens					gameFifteens;
		private monte						gameMonte;
		private leapfrog					gameLeapfrog;
		private tripeaks					gameTripeaks;

		private string						gameGameName;
		/// <summary>
		/// Starts at -2 so the first gameSetGameCore call never matches it and always loads a game;
		/// negative indices passed to most methods mean the active game.
		/// </summary>
		private int							gameGameIndex			= -2;
		/// <summary>
		/// -2 means no stats-clear question is open; gameClearStats stores the asked-about game
		/// index here until gameAlertProc consumes it.
		/// </summary>
		private int							gameAlertIndex			= -2;
		private int							gameRandomSeed;
		/// <summary>
		/// Tick at which the current game's clock started; gameGetTimePlayed and gameStateSave
		/// measure elapsed time from it.
		/// </summary>
		private int							gameGameStartTick;
		private int							gameElapsedTime;
		/// <summary>
		/// Elapsed ticks frozen at the first paused call of gameGetTimePlayed, 0 while the clock
		/// runs.
		/// </summary>
		private int							gamePauseTick;
		/// <summary>
		/// False until idle processing finds undo or redo history; the clock and the elapsed time
		/// written by gameStateSave only count once it is true.
		/// </summary>
		private bool						gameGameHasBegun;
		/// <summary>
		/// True only while gameStateLoad resets the game, so that reset neither saves at once nor
		/// shows the registration notice.
		/// </summary>
		private bool						gameDoingLoad;

		private bool[]						gamePrefs				= new bool[GAME_PREF_NUM];
		/// <summary>
		/// Whether the active engine uses each of the four engine preferences, copied from the
		/// usesX fields it returns for ACTION_INIT_GAME.
		/// </summary>
		private bool						gameCanDoEasy			= true;
		private bool						gameCanDoAutoPlay		= true;
		private bool						gameCanDoPlayFromFoun	= true;
		private bool						gameCanDoAutoFlip		= true;

		/// <summary>
		/// Scores from the last ACTION_IDLE, plus running totals loaded from and written back to
		/// the statistics preferences.
		/// </summary>
		private int							gameMaxScore;
		private int							gameCurScore;
		private int							gameCurOppScore;
		private int							gameTotalScore;
		private int							gameTotalOppScore;
		private int							gameGamesPlayed;
		private int							gameGamesWon;

		/// <summary>
		/// The 2D values are the raw screen point; the 3D values are that point after
		/// gameCameraTransformPoint maps it onto the table plane, and engines and the cursor use
		/// the 3D ones.
		/// </summary>
		private int							gameClick3DX;	// where the last click was
		private int							gameClick3DY;	// where the last click was
		private int							gameClick2DX;	// where the last click was
		private int							gameClick2DY;	// where the last click was

		/// <summary>
		/// gameCameraMem holds the vector camera while gameCameraDefineBest experiments;
		/// gameCameraBest is the fitted view; gameCamera1 and gameCamera2 are the start and end
		/// poses gameCameraIdle moves between; the two zoom cameras are created on the first zoom.
		/// </summary>
		private vector.vectorCameraDef		gameCameraMem;
		private vector.vectorCameraDef		gameCurCamera;
		private vector.vectorCameraDef		gameCameraBest;
		private vector.vectorCameraDef		gameCamera1;
		private vector.vectorCameraDef		gameCamera2;
		private vector.vectorCameraDef		gameZoomCamera1;
		private vector.vectorCameraDef		gameZoomCamera2;
		/// <summary>
		/// Near and far view rectangles of the live camera, refreshed whenever it moves and read by
		/// gameCameraTransformPoint; gameRect3D is scratch space for that method.
		/// </summary>
		private vector.vector3DRectDef		gameCameraNearRect;
		private vector.vector3DRectDef		gameCameraFarRect;
		private vector.vector3DRectDef		gameRect3D;

		/// <summary>
		/// gameCameraTime is the tick the current camera move began, 0 to request a fresh start and
		/// 1 once a non-demo move has settled; gameCameraPrevTime is the last tick gameCameraIdle
		/// saw.
		/// </summary>
		private int							gameCameraTime;
		private int							gameCameraPrevTime;
		/// <summary>
		/// Screen pixels kept clear at the top-right corner when fitting the camera, set by
		/// gameSetCornerRealEstate.
		/// </summary>
		private int							gameCameraCornerSize;
		private bool						gameCameraDemoOn;

		/// <summary>
		/// A zoom animation runs while the start tick is below the end tick; gameCameraZoomed gives
		/// its direction and whether the zoomed view is held afterwards.
		/// </summary>
		private int							gameCameraZoomStartTime;
		private int							gameCameraZoomEndTime;
		private bool						gameCameraZoomed;

		/// <summary>
		/// Cached alias and statistics text together with the inputs they were built from; a
		/// different index, current score or column mode rebuilds them.
		/// </summary>
		private string						gameStrAKA;
		private int							gameAKAPrevIndex		= -1;
		private string						gameStrStats;
		private int							gameStatsPrevIndex		= -1;
		private int							gameStatsPrevScore;
		private bool						gameStatsPrevColumns;

		/// <summary>
		/// Scratch buffers reused across many methods; gamePoint is overwritten by camera fitting,
		/// background size queries and click mapping, so its contents do not survive a call into
		/// another method.
		/// </summary>
		private polyDef						gamePoly				= new polyDef();
		private int[]						gamePoint				= new int[3];

		/// <summary>
		/// Screen area the camera is fitted to, 320 by 320 until gameSetBounds supplies one;
		/// gameViewRect is the vector engine's 2D view bounds.
		/// </summary>
		private rectDef						gamePlayBounds			= new rectDef(0, 0, 320, 320);
		private rectDef						gameViewRect			= new rectDef();

		private bool[]						gameAnimationOn			= new bool[GAME_ANIM_NUM];

		/// <summary>
		/// gameSaveTick is the tick after which a pending auto-save runs, 0 when none is pending;
		/// the schedulers leave a value of -1 alone. gameIdlingCount is the last tick an auto-move
		/// ran or the cards asked for a redraw.
		/// </summary>
		private int							gameCurTick;
		private int							gameSaveTick;
		private int							gameIdlingCount;
		/// <summary>
		/// Ticks to wait after the latest state change before auto-saving; chosen per platform in
		/// the constructor.
		/// </summary>
		private int							gameSaveWaitTime;

		private bool						gameRefreshNeeded;
		private bool						gameCursorOn;

	#endregion

	#region public engine functions

		/// <summary>
		/// Order matters here: preferences and animation switches are read first, camera objects
		/// and gameCards are made before any rules engine, and only then is the first game chosen,
		/// because gameSetGameCore reaches into the engines and the preference store.
		/// </summary>
		public gameEngine(appDef app, appStrings theStrings, gameCBs callBackProcs, render renderEngine, vector vectorEngine, gameList theGames, rules theRules) {
			int							i;

			gameApp = app;
			gameStrings = theStrings;
			gameCardsProcs = callBackProcs;
			gameRender = renderEngine;
			gameVector = vectorEngine;
			gameGames = theGames;
			gameRules = theRules;

			// Save delay by platform: 90 ticks on Android and iOS, 120 on Windows, 300 elsewhere.
			if (gameApp.platform == appDef.PLAT_DROID) {
				gameSaveWaitTime = 18 * 5;
			}
			else if (gameApp.platform == appDef.PLAT_IOS) {
				gameSaveWaitTime = 18 * 5;
			}
			else if (gameApp.platform == appDef.PLAT_WIN) {
				gameSaveWaitTime = 20 * 6;
			}
			else {
				gameSaveWaitTime = 60 * 5;
			}

			// Each preference starts from a built-in default (auto-play and flip animation on, the
			// rest off) and is then replaced by any value stored under the matching
			// gameStrPrefOpts key.
			for (i = 0;
					i < GAME_PREF_NUM;
					i++) {
				if (i == GAME_PREF_AUTO_PLAY ||
						i == GAME_PREF_FLIP_ANIMATION) {
					gamePrefs[i] = true;
				}
				else {
					gamePrefs[i] = false;
				}

				gamePrefs[i] = gameCardsProcs.procGetPrefs().readBoolean(gameStrPrefOpts[i], gamePrefs[i]);
			}

			for (i = 0;
					i < GAME_ANIM_NUM;
					i++) {
				// Fireflies default to off on Android, Windows and iOS and every other animation
				// defaults to on; a stored value still wins.
				if (i == GAME_ANIM_FIRE_FLIES &&
						(gameApp.platform == appDef.PLAT_DROID ||
						gameApp.platform == appDef.PLAT_WIN ||
						gameApp.platform == appDef.PLAT_IOS)) {
					gameAnimationOn[i] = false;
				}
				else {
					gameAnimationOn[i] = true;
				}

				gameAnimationOn[i] = gameCardsProcs.procGetPrefs().readBoolean(gameStrPrefAnim[i], gameAnimationOn[i]);
			}

			gameCameraMem = new vector.vectorCameraDef();
			gameCameraBest = new vector.vectorCameraDef();
			gameCamera1 = new vector.vectorCameraDef();
			gameCamera2 = new vector.vectorCameraDef();
			// No current camera exists until the first full 3D render creates one.
			gameCurCamera = null;
			gameCameraNearRect = new vector.vector3DRectDef();
			gameCameraFarRect = new vector.vector3DRectDef();
			gameRect3D = new vector.vector3DRectDef();

			// gameCards receives this engine so it can call back into it.
			gameCards = new cards(app, callBackProcs, vectorEngine, this);

			gameGeneric = new generic(gameApp, theStrings, gameCards);
			gameCribbage = new cribbage(theStrings, gameCards);
			gameEuchre = new euchre(theStrings, gameCards);
			gamePyramid = new pyramid(theStrings, gameCards);
			gameMontana = new montana(theStrings, gameCards);
			gameDecade = new decade(theStrings, gameCards);
			gameFifteens = new fifteens(theStrings, gameCards);
			gameMonte = new monte(theStrings, gameCards);
			gameLeapfrog = new leapfrog(theStrings, gameCards);
			gameTripeaks = new tripeaks(theStrings, gameCards);

			// The solitaire app restores the last game played, falling back to the default name;
			// the euchre and cribbage apps are fixed to their own game.
			if (gameApp.app == appDef.APP_SOLITAIRE_FOREVER) {
				gameSetGameCore(gameCardsProcs.procGetPrefs().newReadString(gameStrPrefGame, gameDefaultGameName));
			}
			else if (gameApp.app == appDef.APP_EUCHRE_FOREVER) {
				gameSetGameCore(gameStrEuchre);
			}
			else if (gameApp.app == appDef.APP_CRIBBAGE_FOREVER) {
				gameSetGameCore(gameStrCribbage);
			}
			else {
				gameSetGameCore(gameDefaultGameName);
			}

			// set game rules if not default - only once on app startup
			if (gameApp.app == appDef.APP_KLONDIKE_FOREVER) {
				// A rule that was never saved reads as -1, the same value gameSetKlondikeRules
				// passes for "leave this rule as it is".
				int				wasteNum = gameCardsProcs.procGetPrefs().readInt32(gameStrPrefKlondike[0], -1);
				int				numDeals = gameCardsProcs.procGetPrefs().readInt32(gameStrPrefKlondike[1], -1);
				int				suitSeq = gameCardsProcs.procGetPrefs().readInt32(gameStrPrefKlondike[2], -1);

				gameGeneric.genericApplyRules(gameGames.listGetGameData(gameGameIndex), wasteNum, numDeals, suitSeq);
			}
		}

		/// <summary>
		/// Disposes every rules engine before gameCards, which they all share, then drops camera
		/// objects, buffers, caches and collaborator references; afterwards these fields are null.
		/// </summary>
		public void dispose() {
			if (gameGeneric != null) {
				gameGeneric.dispose();
				gameGeneric = null;
			}

			if (gameCribbage != null) {
				gameCribbage.dispose();
				gameCribbage = null;
			}

			if (gameEuchre != null) {
				gameEuchre.dispose();
				gameEuchre = null;
			}

			if (gamePyramid != null) {
				gamePyramid.dispose();
				gamePyramid = null;
			}

			if (gameMontana != null) {
				gameMontana.dispose();
				gameMontana = null;
			}

			if (gameDecade != null) {
				gameDecade.dispose();
				gameDecade = null;
			}

			if (gameFifteens != null) {
				gameFifteens.dispose();
				gameFifteens = null;
			}

			if (gameMonte != null) {
				gameMonte.dispose();
				gameMonte = null;
			}

			if (gameLeapfrog != null) {
				gameLeapfrog.dispose();
				gameLeapfrog = null;
			}

			if (gameTripeaks != null) {
				gameTripeaks.dispose();
				gameTripeaks = null;
			}

			if (gameCards != null) {
				gameCards.dispose();
				gameCards = null;
			}

			if (gameCameraMem != null) {
				gameCameraMem = null;
			}

			if (gameCameraBest != null) {
				gameCameraBest = null;
			}

			if (gameCamera1 != null) {
				gameCamera1 = null;
			}

			if (gameCamera2 != null) {
				gameCamera2 = null;
			}

			if (gameCurCamera != null) {
				gameCurCamera = null;
			}

			if (gameCameraNearRect != null) {
				gameCameraNearRect = null;
			}

			if (gameCameraFarRect != null) {
				gameCameraFarRect = null;
			}

			if (gameRect3D != null) {
				gameRect3D = null;
			}

			if (gamePlayBounds != null) {
				gamePlayBounds = null;
			}

			if (gameViewRect != null) {
				gameViewRect = null;
			}

			if (gamePoly != null) {
				gamePoly = null;
			}

			if (gameStrAKA != null) {
				gameStrAKA = null;
			}

			if (gameStrStats != null) {
				gameStrStats = null;
			}

			if (gameAnimationOn != null) {
				gameAnimationOn = null;
			}

			if (gamePoint != null) {
				gamePoint = null;
			}

			gameApp = null;
			gameCardsProcs = null;
			gameStrings = null;
			gameVector = null;
			gameGames = null;
			gameRules = null;
		}

		/// <summary>
		/// Only cribbage, euchre, decade and fifteens have an unload step; the other engines and
		/// gameCards are untouched.
		/// </summary>
		public void unload() {
			if (gameCribbage != null) {
				gameCribbage.unload();
			}
			if (gameEuchre != null) {
				gameEuchre.unload();
			}
			if (gameDecade != null) {
				gameDecade.unload();
			}
			if (gameFifteens != null) {
				gameFifteens.unload();
			}
		}

		/// <summary>
		/// Writes the in-play game on exit only while an auto-save is still pending, that is, when
		/// something changed after the last save.
		/// </summary>
		public void gameExit(
				myPrefs						prefs) {
			if (gameSaveTick != 0) {
				gameStateSave(prefs, true);
				gameSaveTick = 0;
			}
		}

		public void gameSetBounds(
			rectDef							destRect) {
			if (destRect != null) {
				gamePlayBounds.copyRect(destRect);
				// The view bounds are refreshed before fitting because gameSetCornerRealEstate,
				// reached from gameCameraDefineBest, and gameCameraTransformPoint both read
				// gameViewRect.
				gameVector.vectorViewGet2DBounds(null, gameViewRect);
			}

			// The best camera is fitted and made live first so the near/far rectangles captured
			// next describe it; gameSetCamera(0) then puts the current camera back if one exists.
			gameCameraDefineBest(gameCameraBest);
			gameVector.vectorCameraSetCamera(gameCameraBest);
			gameVector.vectorCameraGet3DViewBounds(gameCameraNearRect, gameCameraFarRect);

			gameSetCamera(0);
		}

		/// <summary>
		/// Action 99 takes the vector camera as both best and current, and 98 refits the best
		/// camera. GMEYE_LIVE, GMEYE_ANIMATE and 3 clear, set and toggle the demo. Any other value
		/// keeps the demo state and reapplies the current camera.
		/// </summary>
		public void gameSetCamera(
			int								action) {
			bool							on;

			if (action == 99) {
				gameVector.vectorCameraGetCamera(gameCameraBest);
				gameVector.vectorCameraGetCamera(gameCurCamera);
				return;
			}
			else if (action == 98) {
				gameCameraDefineBest(gameCameraBest);
				gameVector.vectorCameraSetCamera(gameCameraBest);
				gameVector.vectorCameraGetCamera(gameCurCamera);
				return;
			}
			else if (action == GMEYE_LIVE) {
				on = false;
			}
			else if (action == GMEYE_ANIMATE) {
				on = true;
			}
			else if (action == 3) {
				on = !gameCameraDemoOn;
			}
			else {
				on = gameCameraDemoOn;
			}

			// Only a change of demo state starts a new camera move: the live vector camera becomes
			// the start pose, the end pose is random for the demo or the best fit otherwise, and
			// the start tick resets so gameCameraIdle moves from now.
			if (on != gameCameraDemoOn) {
				gameCameraDemoOn = on;
				gameRefreshNeeded = true;

				gameVector.vectorCameraGetCamera(gameCamera1);
				if (on) {
					gameCameraDefineRandom(gameCamera2);
				}
				else {
					gameCamera2.cameraCopy(gameCameraBest);
				}
				gameCameraTime = gameCurTick;
			}

			if (gameCurCamera != null) {
				gameVector.vectorCameraSetCamera(gameCurCamera);
			}
		}

		/// <summary>
		/// Selects a game by name or list index and deals it: seed, engine initialisation, engine
		/// preferences, camera refit and an immediate save, in that order. gameSetGame(null, -1,
		/// -1) keeps the current game and only redeals.
		/// </summary>
		public void gameSetGame(
				string							fileName,
				int								index,
				int								randomSeed) {
			gameProc						procData;
			int								i;
			string							wasName = null;
			bool							notNewUser;

			// -99 picks the remembered or app-fixed game as at startup and marks the call as not
			// from a new user, which suppresses the registration notice.
			if (index == -99) {
				index = 0;
				notNewUser = true;

				if (gameApp.app == appDef.APP_SOLITAIRE_FOREVER) {
					wasName = gameCardsProcs.procGetPrefs().newReadString(gameStrPrefGame, gameDefaultGameName);

					fileName = wasName;
				}
				else if (gameApp.app == appDef.APP_EUCHRE_FOREVER) {
					fileName = gameStrEuchre;
				}
				else if (gameApp.app == appDef.APP_CRIBBAGE_FOREVER) {
					fileName = gameStrCribbage;
				}
				else {
					fileName = gameDefaultGameName;
				}
			}
			else {
				notNewUser = false;
			}

			// With no name, a non-negative index is turned into a name from the list; an index
			// with no name returns before anything changes.
			if (fileName == null &&
					index >= 0) {
				fileName = gameGetGameName(index, true, false);
				if (fileName == null) {
					if (wasName != null) {
						wasName = null;
					}

					return;
				}
			}
			// Switching the game also drops the cached statistics text, which belonged to the old
			// game.
			if (fileName != null) {
				gameSetGameCore(fileName);
				if (gameStrStats != null) {
					gameStrStats = null;
				}
			}

			if (wasName != null) {
				wasName = null;
			}

			// set seed
			if (randomSeed < 0) {
				gameRandomSeed = gameCardsProcs.procGetValue(REQUEST_RANDOM_SEED);
			}
			else {
				gameRandomSeed = randomSeed;
				gameCardsProcs.procSetValue(REQUEST_RANDOM_SEED, gameRandomSeed);
			}

			// define rules
			procData = new gameProc();
			procData.action = gameProc.ACTION_INIT_GAME;
			i = gameGetGameEngine(gameGameIndex);
			if (gameGameIndex >= 0 &&
					i == gameList.MAIN_ENGINE_MONTANA_GAPS) {
				procData.variation = 1;
			}
			else if (gameGameIndex >= 0 &&
					i == gameList.MAIN_ENGINE_DECADE_OPEN) {
				procData.variation = 1;
			}
			else if (gameGameIndex >= 0 &&
					i == gameList.MAIN_ENGINE_FIFTEENS_V2) {
				procData.variation = 1;
			}
			else {
				procData.variation = 0;
			}
			// Every usesX flag starts true and the engine may clear those it does not support
			// during ACTION_INIT_GAME; the results feed gameCanDoPreference.
			procData.usesEasy = true;
			procData.usesAutoPlay = true;
			procData.canEditGame = false;
			procData.usesPlayFromFoun = true;
			procData.usesAutoFlip = true;
			if (gameApp.app == appDef.APP_CRIBBAGE_FOREVER ||
					gameApp.app == appDef.APP_EUCHRE_FOREVER) {
				if (gameCardsProcs.procGetValue(REQUEST_REGISTERED) == 0) {
					procData.variation = 1;
				}
			}

			gameExecuteCommand(procData, -1);
			gameCanDoEasy = procData.usesEasy;
			gameCanDoAutoPlay = procData.usesAutoPlay;
			gameCanDoPlayFromFoun = procData.usesPlayFromFoun;
			gameCanDoAutoFlip = procData.usesAutoFlip;
			gameGameStartTick = gameCurTick;

			// The same record is reused to send the user's four engine preferences right after
			// initialisation, so the engine starts the deal with them.
			procData.action = gameProc.ACTION_PREFS;
			procData.easy = gamePrefs[GAME_PREF_EASY];
			procData.autoPlay = gamePrefs[GAME_PREF_AUTO_PLAY];
			procData.playFromFoun = gamePrefs[GAME_PREF_PLAY_FROM_FOUN];
			procData.autoFlip = gamePrefs[GAME_PREF_AUTO_FLIP];
			gameExecuteCommand(procData, -1);

			// Refits the camera for the new game's layout before the state is saved.
			gameSetBounds(null);

			// Saves at once (skipped during gameStateLoad) so the new deal replaces any older
			// saved game.
			gameStateChangeNotify(true);

			gameGameHasBegun = false;

			// The registration notice is shown only on a real new game: not during a load, not on
			// the -99 startup path, and only while REQUEST_REGISTERED reads 0.
			if (gameApp.app == appDef.APP_CRIBBAGE_FOREVER ||
					gameApp.app == appDef.APP_EUCHRE_FOREVER) {
				if (!gameDoingLoad &&
						!notNewUser &&
						gameCardsProcs.procGetValue(REQUEST_REGISTERED) == 0) {
					gameCardsProcs.procAlert(gameStrings.getString(appStrings.APP_STR_REG_PART_COMPLETED), false);
				}
			}
		}

		public int gameGetGameIndex() {
			return gameGameIndex;
		}

		/// <summary>
		/// A negative index means the active game, and with no game set the cached name, possibly
		/// null, is returned. The active game's formatted, alias-free name comes from the cache;
		/// every other combination asks the list.
		/// </summary>
		public string gameGetGameName(
				int							gameIndex,
				bool						formatted,
				bool						showAlias) {
			if (gameIndex < 0) {
				gameIndex = gameGameIndex;
			}
			if (gameIndex < 0) {
				return gameGameName;
			}
			if (gameIndex == gameGameIndex) {
				if (formatted && !showAlias) {
					return gameGameName;
				}
			}

			return gameGames.listGetName(gameIndex, formatted, showAlias);
		}

		/// <summary>
		/// A negative index means the active game.
		/// </summary>
		public int gameGetGameEngine(
				int							gameIndex) {
			if (gameIndex < 0) {
				gameIndex = gameGameIndex;
			}
			return gameGames.listGetEngine(gameIndex);
		}

		/// <summary>
		/// Statistics change only when undo or redo history exists, so a game ended before any move
		/// is not counted as played.
		/// </summary>
		public void gameEndGame(
			bool							gameWasWon,
			bool							playSound) {
			int								gameEngine;

			gameEngine = gameGetGameEngine(gameGameIndex);
			if (gameCards.cardsCanUndo() ||
					gameCards.cardsCanRedo()) {
				gameGamesPlayed += 1;
				gameTotalScore += gameCurScore;
				gameTotalOppScore += gameCurOppScore;
				if (gameWasWon) {
					gameGamesWon += 1;
				}
				// Totals are written to preferences at once under the game-name keys; the opponent
				// total only for the cribbage and euchre engines.
				gameCardsProcs.procGetPrefs().writeInt32(gameGameName + gameStrPrefStatNum, gameGamesPlayed);
				gameCardsProcs.procGetPrefs().writeInt32(gameGameName + gameStrPrefStatWon, gameGamesWon);
				gameCardsProcs.procGetPrefs().writeInt32(gameGameName + gameStrPrefStatTotal, gameTotalScore);
				if (gameEngine == gameList.MAIN_ENGINE_CRIBBAGE ||
						gameEngine == gameList.MAIN_ENGINE_EUCHRE) {
					gameCardsProcs.procGetPrefs().writeInt32(gameGameName + gameStrPrefStatOpp, gameTotalOppScore);
				}
			}

			if (gameStrStats != null) {
				gameStrStats = null;
			}

			if (playSound) {
				if (gameWasWon) {
					gameCardsProcs.procPlaySound(SOUND_GAME_WIN);
				}
				else {
					gameCardsProcs.procPlaySound(SOUND_GAME_LOSE);
				}
			}

			gameGameHasBegun = false;
			// Switches the camera to the animating demo and deletes the in-play save, so a
			// finished game is not restored at the next start.
			gameSetCamera(GMEYE_ANIMATE);

			gameStateSave(gameCardsProcs.procGetPrefs(), false);
		}

		/// <summary>
		/// Returns true in the Klondike app and false in every app other than the solitaire app. In
		/// the solitaire app it returns true when no game is set or when the active name fits one
		/// of five patterns, each checked by exact length and a few fixed character positions; any
		/// other name gives false.
		/// </summary>
		public bool gameIsFree() {
			int								count;
			char							chr_0 = '\0';
			char							chr_1 = '\0';

			if (gameApp.app == appDef.APP_KLONDIKE_FOREVER) {
				return true;
			}
			if (gameApp.app != appDef.APP_SOLITAIRE_FOREVER) {
				return false;
			}
			if (gameGameName == null) {
				return true;
			}

			// The first two characters are read only when present, so short names compare against
			// '\0' instead of indexing past the end; the later fixed positions are read only after
			// the length test has passed.
			count = gameGameName.Length;
			if (count >= 1) {
				chr_0 = gameGameName[0];
			}
			if (count >= 2) {
				chr_1 = gameGameName[1];
			}

			if (count == 8 &&
					chr_0 == 'K' &&
					chr_1 == 'l') {
				return true;
			}
			if (count == 10 &&
					chr_0 == 'E' &&
					chr_1 == 'l') {
				return true;
			}
			if (count == 10 &&
					chr_0 == 'T' &&
					chr_1 == 'h' &&
					gameGameName[5] == chr_0) {
				return true;
			}
			if (count == 11 &&
					chr_0 == 'T' &&
					chr_1 == 'o' &&
					gameGameName[8] == chr_0) {
				return true;
			}
			if (count == 5 &&
					chr_0 == 'Y' &&
					chr_1 == 'u') {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Asks the active engine for the build direction of the card's suit and tests only the
		/// DATA_BUILD_DIRECTION_INVERTED bit of the answer.
		/// </summary>
		public bool gameGetBuildDirInverted(
				byte						cardIndex) {
			int								result;

			result = gameCommandDataIO(
						gameProc.DATA_IO_BUILD_DIR,
						gameProc.DATA_CARD_SUIT_BUILD_DIRECTION,
						cardIndex,
						false);

			if ((result & gameProc.DATA_BUILD_DIRECTION_INVERTED) != 0) {
				return true;
			}

			return false;
		}

		/// <summary>
		/// Returns cards.NO_PLACE unchanged when there is no trump; otherwise the trump value plus
		/// 4 when euchreGetCaller is true, so trump 2 becomes 6. The euchre engine is asked
		/// whatever game is active.
		/// </summary>
		public byte gameGetTrump() {
			byte							result;

			result = gameEuchre.euchreGetTrump();
			if (result == cards.NO_PLACE) {
				return result;
			}
			if (gameEuchre.euchreGetCaller()) {
				result += 4;
			}
			return result;
		}

		/// <summary>
		/// Returns elapsed ticks, or 0 before the first move. The first paused call stores the
		/// elapsed time; later paused calls move the start tick so that value stays fixed. Example:
		/// start 100, paused at 160 stores 60; paused at 200 moves the start to 140, still 60; an
		/// unpaused call at 220 clears the pause and returns 80.
		/// </summary>
		public int gameGetTimePlayed(
			bool							paused) {
			if (!gameGameHasBegun) {
				return 0;
			}

			if (paused) {
				if (gamePauseTick == 0) {
					gamePauseTick = gameCurTick - gameGameStartTick;
				}
				else {
					gameGameStartTick = gameCurTick - gamePauseTick;
				}
			}
			else {
				gamePauseTick = 0;
			}

			gameElapsedTime = (gameCurTick - gameGameStartTick);
			return gameElapsedTime;
		}

		public string newRulesForGame(
			int								gameIndex,
			bool							formatted) {
			// This local shadows the gameRules field, which is why the generic case reaches the
			// rules builder through this.gameRules.
			string							gameRules;
			string							results;
			int								engine;

			if (gameIndex < 0) {
				gameIndex = gameGameIndex;
			}

			engine = gameGetGameEngine(gameIndex);
			switch (engine) {
			case gameList.MAIN_ENGINE_GENERIC:
				gameRules = this.gameRules.newRulesForGameDef(gameGames.listGetGameData(gameIndex), null);
				break;
			case gameList.MAIN_ENGINE_CRIBBAGE:
				gameRules = gameCardsProcs.newTextFromFile(gameStrRulesCribbage);
				break;
			case gameList.MAIN_ENGINE_DECADE:
				gameRules = gameCardsProcs.newTextFromFile(gameStrRulesDecade);
				break;
			case gameList.MAIN_ENGINE_EUCHRE:
				gameRules = gameCardsProcs.newTextFromFile(gameStrRulesEuchre);
				break;
			case gameList.MAIN_ENGINE_FIFTEENS:
				gameRules = gameCardsProcs.newTextFromFile(gameStrRulesFifteens);
				break;
			case gameList.MAIN_ENGINE_FIFTEENS_V2:
				gameRules = gameCardsProcs.newTextFromFile(gameStrRulesFifteensV2);
				break;
			case gameList.MAIN_ENGINE_MONTANA_GAPS:
				gameRules = gameCardsProcs.newTextFromFile(gameStrRulesGaps);
				break;
			case gameList.MAIN_ENGINE_LEAPFROG:
				gameRules = gameCardsProcs.newTextFromFile(gameStrRulesLeapfrog);
				break;
			case gameList.MAIN_ENGINE_MONTANA:
				gameRules = gameCardsProcs.newTextFromFile(gameStrRulesMontana);
				break;
			case gameList.MAIN_ENGINE_MONTE:
				gameRules = gameCardsProcs.newTextFromFile(gameStrRulesMonteCarlo);
				break;
			case gameList.MAIN_ENGINE_DECADE_OPEN:
				gameRules = gameCardsProcs.newTextFromFile(gameStrRulesOpenDecade);
				break;
			case gameList.MAIN_ENGINE_PYRAMID:
				gameRules = gameCardsProcs.newTextFromFile(gameStrRulesPyramid);
				break;
			case gameList.MAIN_ENGINE_TRIPEAKS:
				gameRules = gameCardsProcs.newTextFromFile(gameStrRulesTripeaks);
				break;
			default:
				gameRules = null;
				break;
			}
			// Line endings become a lone '\r'; "\n\r" and "\r\n" are replaced before a lone "\n"
			// so each pair turns into one break, not two.
			if (gameRules != null) {
				gameRules = gameRules.Replace("\n\r", "\r");
				gameRules = gameRules.Replace("\r\n", "\r");
				gameRules = gameRules.Replace("\n", "\r");
			}
			// Tab markup becomes plain text: a tab after a break becomes a "- " bullet and a
			// double tab a three-space indent, so "\r\tA\r\t\tB" turns into "\r- A\r   B". The
			// longer patterns are replaced first so their tabs are not taken by the shorter ones.
			if (formatted && gameRules != null) {
				gameRules = gameRules.Replace("\r\r\t", "\r\r- ");
				gameRules = gameRules.Replace("\r\t\t", "\r   ");
				gameRules = gameRules.Replace("\r\t", "\r- ");
				gameRules = gameRules.Replace("\t", "\r   ");
				gameRules = "\r" + gameRules;
			}
			// The alias-showing game name is put in front of the rules text, or returned alone
			// when there is no text.
			if (gameRules != null) {
				results = gameGetGameName(gameIndex, false, true) + gameRules;
			}
			else {
				results = gameGetGameName(gameIndex, false, true);
			}

			return results;
		}

		/// <summary>
		/// Alias text for a game, cached for the last index asked. hasChanged[0], when given, tells
		/// the caller whether the text was rebuilt; an empty or missing alias list becomes the
		/// "---" placeholder.
		/// </summary>
		public string gameGetAKA(
				int							gameIndex,
				bool[]						hasChanged) {
			gameProc						procData;

			if (gameIndex == gameAKAPrevIndex &&
					gameStrAKA != null) {
				if (hasChanged != null) {
					hasChanged[0] = false;
				}
				return gameStrAKA;
			}

			if (hasChanged != null) {
				hasChanged[0] = true;
			}
			gameAKAPrevIndex = gameIndex;

			procData = new gameProc();
			procData.action = gameProc.ACTION_GET_AKA_NAMES;
			procData.text = null;
			procData.variation = 0;
			gameExecuteCommand(procData, gameIndex);
			
			gameStrAKA = procData.text;
			procData.text = null;

			if (gameStrAKA != null &&
					gameStrAKA.Length <= 0) {
				gameStrAKA = null;
			}
			if (gameStrAKA == null) {
				gameStrAKA = gameStrDoesntApply;
			}

			return gameStrAKA;
		}

		/// <summary>
		/// Builds the statistics text for the active game or any other listed game and caches it.
		/// hasChanged[0], when given, reports whether the text was rebuilt, so a caller can skip
		/// redrawing unchanged text.
		/// </summary>
		public string gameGetStats(
			appStrings						strings,
			int								gameIndex,
			bool							twoColumns,
			bool[]							hasChanged) {
			int								gameEngine;
			int								totGames;
			int								totScore;
			int								curScore;
			int								maxScore;
			int								totOppScore;
			int								curOppScore;
			int								aveScore;
			int								aveOppScore;
			int								aveWon;
			int								winCount;
			char							tabStr = '\t';
			char							cr = '\r';

			gameEngine = gameGetGameEngine(gameGameIndex);
			bool ok;
			// ok is true in the cribbage and euchre apps: opponent rows are added and the "/ max"
			// suffix after scores is left out.
			if (gameApp.app == appDef.APP_CRIBBAGE_FOREVER ||
					gameApp.app == appDef.APP_EUCHRE_FOREVER) {
				ok = true;
			}
			else {
				ok = false;
			}

			// The active game (or a negative index) uses the live fields; another game gets its
			// max score from its engine and its totals from preferences, with current scores of 0.
			// Its opponent total is read when the active game's engine is cribbage or euchre.
			if (gameIndex < 0 ||
					gameIndex == gameGameIndex) {
				totGames = gameGamesPlayed;
				maxScore = gameMaxScore;
				curScore = gameCurScore;
				totScore = gameTotalScore;
				winCount = gameGamesWon;
				curOppScore = gameCurOppScore;
				totOppScore = gameTotalOppScore;
			}
			else {
				gameProc				procData;
				string					gameName;

				procData = new gameProc();
				procData.action = gameProc.ACTION_DATA_IO;
				procData.whatData = gameProc.DATA_IO_MAX_SCORE;
				procData.whatValue = 0;
				procData.userData = 0;
				gameExecuteCommand(procData, gameIndex);
				maxScore = procData.whatValue;
				curScore = 0;
				curOppScore = 0;

				gameName = gameGetGameName(gameIndex, true, false);
				totGames = gameCardsProcs.procGetPrefs().readInt32(gameName + gameStrPrefStatNum, 0);
				winCount = gameCardsProcs.procGetPrefs().readInt32(gameName + gameStrPrefStatWon, 0);
				totScore = gameCardsProcs.procGetPrefs().readInt32(gameName + gameStrPrefStatTotal, 0);
				if (gameEngine == gameList.MAIN_ENGINE_CRIBBAGE ||
						gameEngine == gameList.MAIN_ENGINE_EUCHRE) {
					totOppScore = gameCardsProcs.procGetPrefs().readInt32(gameName + gameStrPrefStatOpp, 0);
				}
				else {
					totOppScore = 0;
				}

				procData = null;
			}

			// Any change of index, current score or column mode drops the cache; the new inputs
			// are recorded either way.
			if (gameStatsPrevIndex != gameIndex ||
					gameStatsPrevScore != curScore ||
					gameStatsPrevColumns != twoColumns) {
				if (gameStrStats != null) {
					gameStrStats = null;
				}
			}
			gameStatsPrevIndex = gameIndex;
			gameStatsPrevScore = curScore;
			gameStatsPrevColumns = twoColumns;

			if (gameStrStats != null) {
				if (hasChanged != null) {
					hasChanged[0] = false;
				}
				return gameStrStats;
			}

			if (hasChanged != null) {
				hasChanged[0] = true;
			}

			// Averages are rounded integers: the win rate in whole percent and the average score
			// in tenths. Example: 3 wins of 7 games give (300 + 3) / 7 = 43%; a total of 125 over
			// 4 games gives (1250 + 2) / 4 = 313 tenths.
			if (totGames == 0) {
				aveWon = 0;
			}
			else {
				aveWon = (100 * winCount + (totGames / 2)) / totGames;
			}
			if (totGames == 0) {
				aveScore = 0;
				aveOppScore = 0;
			}
			else {
				aveScore = (totScore * 10 + (totGames / 2)) / totGames;
				aveOppScore = (totOppScore * 10 + (totGames / 2)) / totGames;
			}

			// Rows are tab-separated label/value pairs ending in '\r'. With twoColumns, games
			// played, won and lost sit beside the score rows, and an empty cell keeps the columns
			// aligned when there is no opponent row.
			gameStrStats = "";

			// current score
			gameStrStats += strings.getString(appStrings.APP_STR_STATS_CUR_SCORE);
			gameStrStats += tabStr;
			// A game other than the active one has no current score, so the placeholder is shown.
			if (gameIndex >= 0 &&
					gameIndex != gameGameIndex) {
				gameStrStats += gameStrDoesntApply;
			}
			else {
				gameStrStats += curScore.ToString();
				if (!ok &&
						maxScore != 0) {
					gameStrStats += gameStrSlash;
					gameStrStats += maxScore.ToString();
				}
			}
			// games played
			if (twoColumns) {
				gameStrStats += tabStr;
				gameStrStats += strings.getString(appStrings.APP_STR_STATS_GAMES_PLAYED);
				gameStrStats += tabStr;
				gameStrStats += totGames.ToString();
			}
			gameStrStats += cr;

			// ave score
			gameStrStats += strings.getString(appStrings.APP_STR_STATS_AVE_SCORE);
			gameStrStats += tabStr;
			// aveScore holds tenths, so dividing by 10f prints one decimal place: 313 is shown as
			// 31.3.
			gameStrStats += (aveScore / 10f).ToString();
			if (!ok &&
					maxScore != 0) {
				gameStrStats += gameStrSlash;
				gameStrStats += maxScore.ToString();
			}
			// games won
			if (twoColumns) {
				gameStrStats += tabStr;
				gameStrStats += strings.getString(appStrings.APP_STR_STATS_GAMES_WON);
				gameStrStats += tabStr;
				gameStrStats += winCount.ToString();
				gameStrStats += gameStrPercent1;
				gameStrStats += aveWon.ToString();
				gameStrStats += gameStrPercent2;
			}
			gameStrStats += cr;

			// opp current score
			if (ok) {
				gameStrStats += strings.getString(appStrings.APP_STR_STATS_OPP_CUR_SCORE);
				gameStrStats += tabStr;
				if (gameIndex >= 0 &&
						gameIndex != gameGameIndex) {
					gameStrStats += gameStrDoesntApply;
				}
				else {
					gameStrStats += curOppScore.ToString();
				}
			}
			else if (twoColumns) {
				gameStrStats += tabStr;
			}

			// games lost
			if (twoColumns) {
				gameStrStats += tabStr;
				gameStrStats += strings.getString(appStrings.APP_STR_STATS_GAMES_LOST);
				gameStrStats += tabStr;
				gameStrStats += (totGames - winCount).ToString();
				gameStrStats += gameStrPercent1;
				// With no games played the lost percentage prints 0 rather than 100 - 0.
				if (totGames <= 0) {
					gameStrStats += 0;
				}
				else {
					gameStrStats += 100 - aveWon;
				}
				gameStrStats += gameStrPercent2;
			}
			if (ok ||
					twoColumns) {
				gameStrStats += cr;
			}

			// opp ave score
			if (ok) {
				gameStrStats += strings.getString(appStrings.APP_STR_STATS_OPP_AVE_SCORE);
				gameStrStats += tabStr;
				gameStrStats += (aveOppScore / 10f).ToString();
				gameStrStats += cr;
			}

			// Two-column text ends here; the single-column layout appends the played, won and lost
			// rows below the score rows.
			if (twoColumns) {
				return gameStrStats;
			}

			// games played
			gameStrStats += strings.getString(appStrings.APP_STR_STATS_GAMES_PLAYED);
			gameStrStats += tabStr;
			gameStrStats += totGames.ToString();
			gameStrStats += cr;

			// games won
			gameStrStats += strings.getString(appStrings.APP_STR_STATS_GAMES_WON);
			gameStrStats += tabStr;
			gameStrStats += winCount.ToString();
			gameStrStats += gameStrPercent1;
			gameStrStats += aveWon.ToString();
			gameStrStats += gameStrPercent2;
			gameStrStats += cr;

			// games lost
			gameStrStats += strings.getString(appStrings.APP_STR_STATS_GAMES_LOST);
			gameStrStats += tabStr;
			gameStrStats += (totGames - winCount).ToString();
			gameStrStats += gameStrPercent1;
			if (totGames <= 0) {
				gameStrStats += 0;
			}
			else {
				gameStrStats += 100 - aveWon;
			}
			gameStrStats += gameStrPercent2;
			gameStrStats += cr;

			return gameStrStats;
		}

		/// <summary>
		/// With queryUser the user is asked first and the index is remembered for gameAlertProc,
		/// which calls back here without the query on a yes. Otherwise the game's statistic keys
		/// are deleted, the in-memory totals are zeroed, the cached text is dropped and preferences
		/// are flushed.
		/// </summary>
		public void gameClearStats(
			int								gameIndex,
			bool							queryUser) {
			if (gameIndex < 0) {
				gameIndex = gameGameIndex;
			}

			if (queryUser) {
				string						message;

				message = gameGetGameName(gameIndex, false, false);
				message = gameStrings.newStringWithMerge(gameStrings.getString(appStrings.APP_STR_STATS_CLEAR), message);

				gameCardsProcs.procAlert(message, true);
				gameAlertIndex = gameIndex;
				return;
			}

			string						gameName;
			int							gameEngine;

			gameName = gameGetGameName(gameIndex, true, false);

			gameCardsProcs.procGetPrefs().deletePref(gameName + gameStrPrefStatNum, false);
			gameCardsProcs.procGetPrefs().deletePref(gameName + gameStrPrefStatWon, false);
			gameCardsProcs.procGetPrefs().deletePref(gameName + gameStrPrefStatTotal, false);
			gameEngine = gameGetGameEngine(gameIndex);
			if (gameEngine == gameList.MAIN_ENGINE_CRIBBAGE ||
					gameEngine == gameList.MAIN_ENGINE_EUCHRE) {
				gameCardsProcs.procGetPrefs().deletePref(gameName + gameStrPrefStatOpp, false);
			}

			gameTotalScore = 0;
			gameGamesPlayed = 0;
			gameGamesWon = 0;
			gameTotalOppScore = 0;

			if (gameStrStats != null) {
				gameStrStats = null;
			}

			gameCardsProcs.procGetPrefs().flush();
		}

		/// <summary>
		/// Resolves the game index (negative means active), picks its engine, and calls that
		/// engine's main entry with the command and the current tick. The generic engine, and any
		/// unrecognised engine value, get the game definition as well. Paired variants share one
		/// engine object and are told apart by procData.variation.
		/// </summary>
		public void gameExecuteCommand(
				gameProc					procData,
				int							gameIndex) {
			gameDef						theGame;
			int							engine;
			int							owner;
			string						mainStr, gameGameName, altStr;
			int							mainLen, gameNameLen;
			int							i, newLen;

			if (gameIndex < 0) {
				gameIndex = gameGameIndex;
			}

			engine = gameGetGameEngine(gameIndex);
			// For alias queries the variation is set from the engine here, so callers need not
			// know which variant an index uses.
			if (procData.action == gameProc.ACTION_GET_AKA_NAMES) {
				if (engine == gameList.MAIN_ENGINE_MONTANA_GAPS) {
					procData.variation = 1;
				}
				else if (engine == gameList.MAIN_ENGINE_DECADE_OPEN) {
					procData.variation = 1;
				}
				else if (engine == gameList.MAIN_ENGINE_FIFTEENS_V2) {
					procData.variation = 1;
				}
				else {
					procData.variation = 0;
				}
			}
			theGame = gameGames.listGetGameData(gameIndex);
			if (engine == gameList.MAIN_ENGINE_GENERIC) {
				gameGeneric.genericMain(
					theGame,
					procData,
					gameCurTick);
			}
			else if (engine == gameList.MAIN_ENGINE_CRIBBAGE) {
				gameCribbage.cribbageMain(
					procData,
					gameCurTick);
			}
			else if (engine == gameList.MAIN_ENGINE_EUCHRE) {
				gameEuchre.euchreMain(
					procData,
					gameCurTick);
			}
			else if (engine == gameList.MAIN_ENGINE_PYRAMID) {
				gamePyramid.pyramidMain(
					procData,
					gameCurTick);
			}
			else if (engine == gameList.MAIN_ENGINE_MONTANA) {
				gameMontana.montanaMain(
					procData,
					gameCurTick);
			}
			else if (engine == gameList.MAIN_ENGINE_MONTANA_GAPS) {
				gameMontana.montanaMain(
					procData,
					gameCurTick);
			}
			else if (engine == gameList.MAIN_ENGINE_DECADE_OPEN) {
				gameDecade.decadeMain(
					procData,
					gameCurTick);
			}
			else if (engine == gameList.MAIN_ENGINE_DECADE) {
				gameDecade.decadeMain(
					procData,
					gameCurTick);
			}
			else if (engine == gameList.MAIN_ENGINE_FIFTEENS) {
				gameFifteens.fifteensMain(
					procData,
					gameCurTick);
			}
			else if (engine == gameList.MAIN_ENGINE_FIFTEENS_V2) {
				gameFifteens.fifteensMain(
					procData,
					gameCurTick);
			}
			else if (engine == gameList.MAIN_ENGINE_MONTE) {
				gameMonte.monteMain(
					procData,
					gameCurTick);
			}
			else if (engine == gameList.MAIN_ENGINE_LEAPFROG) {
				gameLeapfrog.leapfrogMain(
					procData,
					gameCurTick);
			}
			else if (engine == gameList.MAIN_ENGINE_TRIPEAKS) {
				gameTripeaks.tripeaksMain(
					procData,
					gameCurTick);
			}
			else{
				gameGeneric.genericMain(
					theGame,
					procData,
					gameCurTick);
			}

			// extract current game from alias list if alias requested
			if (procData.action != gameProc.ACTION_GET_AKA_NAMES) {
				return;
			}
			owner = gameGames.listGetOwner(gameIndex);
			if (owner < 0) {
				return;
			}
			mainStr = procData.text;
			if (mainStr == null) {
				return;
			}
			mainLen = mainStr.Length;
			if (mainLen <= 0) {
				return;
			}
			procData.text = null;
			gameGameName = gameGetGameName(gameIndex, false, false);
			gameNameLen = gameGameName.Length;
			// Scans every start position for the exact name. On the first match the cut takes one
			// extra character: the one before it, or for a match at 0 the following character when
			// its code is 13 or less. Setting i past the end then stops the loop.
			for (i = 0; i <= mainLen - gameNameLen; i++) {
				altStr = mainStr.Substring(i, gameNameLen);
				bool same = (gameGameName.CompareTo(altStr) == 0);
				altStr = null;
				if (same) {
					newLen = gameNameLen;
					if (i > 0) {
						newLen += 1; /* terminator */
						i -= 1;
					}
					else if (newLen < mainLen &&
							mainStr[newLen] <= 13) {
						newLen += 1; /* terminator */
					}

					if (i > 0) {
						if (i + newLen < mainLen) {
							altStr = mainStr.Substring(0, i) + mainStr.Substring(i + newLen, mainLen - (i + newLen));
						}
						else {
							altStr = mainStr.Substring(0, i);
						}
						mainStr = altStr;
					}
					else if (newLen < mainLen) {
						altStr = mainStr.Substring(i + newLen, mainLen - (i + newLen));
						mainStr = altStr;
					}
					else {
						mainStr = null;
					}

					i = mainLen + 1;
				}
			}
			// If the name was the whole text nothing remains, and the result is the owner's name
			// alone.
			if (mainStr != null &&
					mainStr.Length == 0) {
				mainStr = null;
			}

			gameGameName = gameGetGameName(owner, false, false);
			altStr = mainStr;
			if (altStr == null) {
				mainStr = gameGameName;
			}
			else {
				mainStr = gameGameName + (char)13 + altStr;
			}

			procData.text = mainStr;
		}

		/// <summary>
		/// Only cribbage, euchre, decade and fifteens draw a 2D layer, each given the play bounds
		/// in top, left, bottom, right order; other engines draw nothing here.
		/// </summary>
		public void game2DRender(
			bool							inSplash) {
			int								engine;
			
			engine = gameGetGameEngine(gameGameIndex);
			if (engine == gameList.MAIN_ENGINE_CRIBBAGE) {
				gameCribbage.cribbage2DDraw(gameRender, gamePlayBounds.top, gamePlayBounds.left, gamePlayBounds.bottom, gamePlayBounds.right, inSplash);
				return;
			}
			else if (engine == gameList.MAIN_ENGINE_EUCHRE) {
				gameEuchre.euchre2DDraw(gameRender, gamePlayBounds.top, gamePlayBounds.left, gamePlayBounds.bottom, gamePlayBounds.right, inSplash);
				return;
			}
			else if (engine == gameList.MAIN_ENGINE_DECADE ||
					engine == gameList.MAIN_ENGINE_DECADE_OPEN) {
				gameDecade.decade2DDraw(gameRender, gamePlayBounds.top, gamePlayBounds.left, gamePlayBounds.bottom, gamePlayBounds.right, inSplash);
				return;
			}
			else if (engine == gameList.MAIN_ENGINE_FIFTEENS ||
					engine == gameList.MAIN_ENGINE_FIFTEENS_V2) {
				gameFifteens.fifteens2DDraw(gameRender, gamePlayBounds.top, gamePlayBounds.left, gamePlayBounds.bottom, gamePlayBounds.right, inSplash);
				return;
			}
		}

		/// <summary>
		/// Target 0 or 1 turns the cursor off or on and then does a full render; 2 draws the cursor
		/// and 3 its shadow, both skipped while the cursor is off.
		/// </summary>
		public void game3DRender(
			int								target) {
			if (target == 0) {
				gameCursorOn = false;
			}
			else if (target == 1) {
				gameCursorOn = true;
			}
			if (target > 1 &&
					!gameCursorOn) {
				return;
			}
			if (target == 2) {
				gameRenderCursor(false, false);
				return;
			}
			else if (target == 3) {
				gameRenderCursor(true, false);
				return;
			}

			// A full render reapplies the camera, advances its animation to the current tick and
			// records the result as the current camera before drawing the cards, so later clicks
			// are mapped with the view that was drawn.
			gameSetCamera(0);
			gameCameraIdle(gameCurTick);

			if (gameCurCamera == null) {
				gameCurCamera = new vector.vectorCameraDef();
			}
			gameVector.vectorCameraGetCamera(gameCurCamera);
			gameCards.cardsDoRender();
		}
		
		/// <summary>
		/// Per-frame step: maps the pointer, lets the 2D layer and the engine react, starts the
		/// clock after the first move, picks up scores, reports win or loss, runs due auto-saves
		/// and collects redraw needs into the returned GAME_FLAG_ bits.
		/// </summary>
		public int gameIdle(
			int								curTicks,
			int								mouseX,
			int								mouseY,
			bool							modifier,
			bool							inSplash) {
			int								flags;
			gameProc						procData;
			int								engine;
			bool							toggled;

			// Every input path starts the same way: store the tick, reapply the camera, keep the
			// raw point and map it onto the table.
			gameCurTick = curTicks;
			gameSetCamera(0);
			gameClick2DX = gamePoint[0] = mouseX;
			gameClick2DY = gamePoint[1] = mouseY;
			gameCameraTransformPoint(gamePoint);
			gameClick3DX = gamePoint[0];
			gameClick3DY = gamePoint[1];
			// At most once per 15 ticks, and only in the splash screen, an automatic move is
			// tried.
			if (curTicks >= gameIdlingCount + 15) {
				if (inSplash) {
					gameDoAutoMove();
				}
				gameIdlingCount = curTicks;
			}

			flags = 0;
			engine = gameGetGameEngine(gameGameIndex);
			// Hovering over the cribbage or euchre 2D layer can toggle its cursor, reported with
			// GAME_FLAG_2D_CURSOR.
			if (engine == gameList.MAIN_ENGINE_EUCHRE) {
				toggled = gameEuchre.euchre2DClick(gameClick2DX, gameClick2DY, euchre.EUCHRE_2D_CLICK_IDLING);
			}
			else if (engine == gameList.MAIN_ENGINE_CRIBBAGE) {
				toggled = gameCribbage.cribbage2DClick(gameClick2DX, gameClick2DY, cribbage.CRIBBAGE_2D_CLICK_IDLING);
			}
			else {
				toggled = false;
			}
			if (toggled) {
				flags |= GAME_FLAG_2D_CURSOR;
			}

			// The engine fills the score, win and loss fields; they are cleared first so an engine
			// that leaves them alone reports zero and no result.
			procData = new gameProc();
			procData.action = gameProc.ACTION_IDLE;

			procData.curScore = 0;
			procData.maxScore = 0;
			procData.gameWon = false;
			procData.gameLost = false;
			procData.mouseX = gameClick3DX;
			procData.mouseY = gameClick3DY;

			gameExecuteCommand(procData, -1);

			gameCards.cardsMakeUndo(0, 0x77776666);

			// The splash screen only tracks the max score and moves the cards, returning before
			// the clock, scores, win or loss flags or saving are touched.
			if (inSplash) {
				gameMaxScore = procData.maxScore;
				if (gameCards.cardsIdle(curTicks, gameClick3DX, gameClick3DY, modifier || gamePrefs[GAME_PREF_SHOW_MOVES])) {
					flags |= GAME_FLAG_REFRESH;
					gameIdlingCount = curTicks;
				}
				procData = null;
				return flags;
			}

			// The clock starts at the first idle call that finds undo or redo history, i.e. after
			// the first move.
			if (!gameGameHasBegun) {
				int					numUndo;
				int					numRedo;

				numUndo = gameCards.cardsGetNumUndo();
				numRedo = gameCards.cardsGetNumRedo();
				if (!inSplash) {
					if (numUndo != 0 || numRedo != 0) {
						gameGameStartTick = gameCurTick;
						gameGameHasBegun = true;
					}
				}
			}

			// Cribbage and euchre engines return the opponent's score in the mouseX field.
			if (engine == gameList.MAIN_ENGINE_EUCHRE ||
					engine == gameList.MAIN_ENGINE_CRIBBAGE) {
				gameCurOppScore = procData.mouseX;
			}
			gameCurScore = procData.curScore;
			gameMaxScore = procData.maxScore;

			if (inSplash) {
				gameSaveTick = 0;
			}

			// Win, loss and the pending save wait until no card is animating; while any card
			// moves, a pending save is pushed back by the full delay, so it never runs
			// mid-animation.
			if (!gameCards.cardsIsCardAnimating(cards.NO_PLACE)) {
				if (procData.gameWon) {
					flags |= GAME_FLAG_GAME_WON;
				}
				else if (procData.gameLost) {
					flags |= GAME_FLAG_GAME_LOST;
				}

				if (gameSaveTick != 0 && gameCurTick > gameSaveTick) {
					gameStateSave(gameCardsProcs.procGetPrefs(), true);
					gameSaveTick = 0;
				}
			}
			else {
				if (gameSaveTick != 0 && gameSaveTick != -1) {
					gameSaveTick = gameCurTick + gameSaveWaitTime;
				}
			}

			if (gameCards.cardsIdle(curTicks, gameClick3DX, gameClick3DY, modifier || gamePrefs[GAME_PREF_SHOW_MOVES])) {
				flags |= GAME_FLAG_REFRESH;
				gameIdlingCount = curTicks;
			}

			if (gameRefreshNeeded) {
				flags |= GAME_FLAG_REFRESH;
			}
			gameRefreshNeeded = false;

			procData = null;
			return flags;
		}

		/// <summary>
		/// Maps the press point, handles the zoom codes, lets the cribbage or euchre 2D layer claim
		/// a left press, then offers the press to gameCards and passes an unclaimed left press to
		/// the engine as ACTION_CLICK.
		/// </summary>
		public void gameClickDown(
			int								curTicks,
			int								clickX,
			int								clickY,
			int								numClicks,
			bool							modifier,
			bool							rightClick) {
			gameProc						procData;
			int								engine;

			gameCurTick = curTicks;
			gameSetCamera(0);
			gameClick2DX = gamePoint[0] = clickX;
			gameClick2DY = gamePoint[1] = clickY;
			gameCameraTransformPoint(gamePoint);
			gameClick3DX = gamePoint[0];
			gameClick3DY = gamePoint[1];

			// Any left press other than code 98 while zoomed starts a 20-tick zoom back out.
			if (gameCameraZoomed &&
					!rightClick &&
					numClicks != 98) {
				gameCameraZoomStartTime = gameCurTick;
				gameCameraZoomEndTime = gameCurTick + 20;
				gameCameraZoomed = false;
			}

			// Click counts 98 and 99 go straight to gameCards with no engine command; 99 becomes
			// 100 for the pyramid, Montana, gaps and tripeaks engines.
			if (numClicks == 98 || numClicks == 99) {
				if (numClicks == 99) {
					engine = gameGetGameEngine(gameGameIndex);
					if (engine == gameList.MAIN_ENGINE_PYRAMID ||
							engine == gameList.MAIN_ENGINE_MONTANA_GAPS ||
							engine == gameList.MAIN_ENGINE_MONTANA ||
							engine == gameList.MAIN_ENGINE_TRIPEAKS) {
						numClicks = 100;
					}
				}

				gameCards.cardsClickDown(
					gameCurTick,
					gameClick2DX,
					gameClick2DY,
					gameClick3DX,
					gameClick3DY,
					numClicks,
					rightClick,
					modifier);
				return;
			}
			
			// Code 97 zooms toward the press: the target keeps the current pose, shifts its x/y
			// strafe by the press point, and scales z strafe. Example: z 9000 becomes 5400, then
			// (5400 + 10000) / 3 = 5133 on views over 480 both ways, else (5400 + 20000) / 3 =
			// 8466; angles are zeroed and the move lasts 20 ticks.
			if (numClicks == 97) {
				if (gameZoomCamera1 == null) {
					gameZoomCamera1 = new vector.vectorCameraDef();
				}
				if (gameZoomCamera2 == null) {
					gameZoomCamera2 = new vector.vectorCameraDef();
				}

				gameVector.vectorCameraGetCamera(gameCurCamera);
				gameZoomCamera1.cameraCopy(gameCurCamera);
				gameZoomCamera2.cameraCopy(gameCurCamera);
				gameZoomCamera2.cameraStrafeX = gameZoomCamera2.cameraX - gameClick3DX;
				gameZoomCamera2.cameraStrafeY = gameZoomCamera2.cameraY - gameClick3DY;
				gameZoomCamera2.cameraStrafeZ = gameZoomCamera2.cameraStrafeZ * 60 / 100;
				if (gameViewRect.width() > 480 && gameViewRect.height() > 480) {
					gameZoomCamera2.cameraStrafeZ = (gameZoomCamera2.cameraStrafeZ + 10000) / 3; // bigger screen, less blow up
				}
				else {
					gameZoomCamera2.cameraStrafeZ = (gameZoomCamera2.cameraStrafeZ + 10000 + 10000) / 3;
				}
				gameZoomCamera2.cameraAngleX = gameZoomCamera2.cameraAngleY = gameZoomCamera2.cameraAngleZ = 0;

				gameCameraZoomStartTime = gameCurTick;
				gameCameraZoomEndTime = gameCurTick + 20;
				gameCameraZoomed = true;
				return;
			}

			// The 2D layer gets the first chance at a left press, and a claimed press goes no
			// further.
			if (!rightClick) {
				engine = gameGetGameEngine(gameGameIndex);
				if (engine == gameList.MAIN_ENGINE_EUCHRE) {
					if (gameEuchre.euchre2DClick(gameClick2DX, gameClick2DY, euchre.EUCHRE_2D_CLICK_DOWN)) {
						return;
					}
				}
				else if (engine == gameList.MAIN_ENGINE_CRIBBAGE) {
					if (gameCribbage.cribbage2DClick(gameClick2DX, gameClick2DY, cribbage.CRIBBAGE_2D_CLICK_DOWN)) {
						return;
					}
				}
			}

			// A left press that gameCards does not claim becomes ACTION_CLICK with modifier 2 when
			// the modifier is held; any text the engine returns is shown as an alert, as a
			// question when it sets queryUser.
			if (!gameCards.cardsClickDown(
						gameCurTick,
						gameClick2DX,
						gameClick2DY,
						gameClick3DX,
						gameClick3DY,
						0,
						rightClick,
						modifier) && !rightClick) {
				procData = new gameProc();
				procData.action = gameProc.ACTION_CLICK;
				procData.x = gameClick3DX;
				procData.y = gameClick3DY;
				if (modifier) {
					procData.modifier = 2;
				}
				else {
					procData.modifier = 0;
				}
				procData.clickUp = false;
				procData.text = null;
				procData.queryUser = false;
				gameExecuteCommand(procData, -1);

				if (procData.text != null) {
					gameCardsProcs.procAlert(procData.text, procData.queryUser);
					procData.text = null;
				}

				procData = null;
			}
		}

		/// <summary>
		/// Maps the release point, lets the cribbage or euchre 2D layer claim a left release, hands
		/// the release to gameCards and then tells the engine about it.
		/// </summary>
		public void gameClickUp(
			int								curTicks,
			int								clickX,
			int								clickY,
			int								numClicks,
			bool							modifier,
			bool							rightClick) {
			gameProc						procData;
			int								engine;

			gameCurTick = curTicks;
			gameSetCamera(0);
			gameClick2DX = gamePoint[0] = clickX;
			gameClick2DY = gamePoint[1] = clickY;
			gameCameraTransformPoint(gamePoint);
			gameClick3DX = gamePoint[0];
			gameClick3DY = gamePoint[1];

			if (!rightClick) {
				engine = gameGetGameEngine(gameGameIndex);
				if (engine == gameList.MAIN_ENGINE_EUCHRE) {
					if (gameEuchre.euchre2DClick(gameClick2DX, gameClick2DY, euchre.EUCHRE_2D_CLICK_UP)) {
						return;
					}
				}
				else if (engine == gameList.MAIN_ENGINE_CRIBBAGE) {
					if (gameCribbage.cribbage2DClick(gameClick2DX, gameClick2DY, cribbage.CRIBBAGE_2D_CLICK_UP)) {
						return;
					}
				}
			}

			// Only a single click passes the real tick to cardsClickUp; every higher count passes
			// -1.
			if (numClicks == 1) {
				gameCards.cardsClickUp(
					gameCurTick,
					gameClick2DX,
					gameClick2DY,
					gameClick3DX,
					gameClick3DY,
					rightClick);
			}
			else if (numClicks == 2) {
				gameCards.cardsClickUp(
					-1,
					gameClick2DX,
					gameClick2DY,
					gameClick3DX,
					gameClick3DY,
					rightClick);
			}
			else {
				gameCards.cardsClickUp(
					-1,
					gameClick2DX,
					gameClick2DY,
					gameClick3DX,
					gameClick3DY,
					rightClick);
			}

			// The engine sees every left release that reached here, even one gameCards handled,
			// always with modifier 0; its text is shown like a click-down's.
			if (!rightClick) {
				procData = new gameProc();
				procData.action = gameProc.ACTION_CLICK;
				procData.x = gameClick3DX;
				procData.y = gameClick3DY;
				procData.modifier = 0;
				procData.clickUp = true;
				procData.text = null;
				procData.queryUser = false;
				gameExecuteCommand(procData, -1);

				if (procData.text != null) {
					gameCardsProcs.procAlert(procData.text, procData.queryUser);
					procData.text = null;
				}

				procData = null;
			}
		}
	
		/// <summary>
		/// Keys go to gameCards alone; the result says whether it used the key.
		/// </summary>
		public bool gameKeyDown(
			int								keyCode,
			char							theKey,
			bool							modifier) {
			return gameCards.cardsKeyDown(keyCode, theKey, modifier);
		}

		public bool gameKeyUp(
			int								keyCode,
			char							theKey,
			bool							modifier) {
			return gameCards.cardsKeyUp(keyCode, theKey, modifier);
		}

		/// <summary>
		/// Values equal to the current rule become -1, meaning unchanged; if nothing changes the
		/// call stops, otherwise only the changed rules are stored and applied. Example: current
		/// waste 0 and deals 4, call (0, 2, -1): only deals 2 is written and genericApplyRules gets
		/// (-1, 2, -1).
		/// </summary>
		public void gameSetKlondikeRules(
			int							wasteNum, // 0-2
			int							numDeals, // 0-4
			int							suitSeq) { // 0-1
			if (wasteNum != -1) {
				if (wasteNum == gameGetKlondikeRules(0)) {
					wasteNum = -1;
				}
			}
			if (numDeals != -1) {
				if (numDeals == gameGetKlondikeRules(1)) {
					numDeals = -1;
				}
			}
			if (suitSeq != -1) {
				if (suitSeq == gameGetKlondikeRules(2)) {
					suitSeq = -1;
				}
			}
			if (wasteNum == -1 &&
					numDeals == -1 &&
					suitSeq == -1) {
				return;
			}
			if (wasteNum != -1) {
				gameCardsProcs.procGetPrefs().writeInt32(gameStrPrefKlondike[0], wasteNum);
			}
			if (numDeals != -1) {
				gameCardsProcs.procGetPrefs().writeInt32(gameStrPrefKlondike[1], numDeals);
			}
			if (suitSeq != -1) {
				gameCardsProcs.procGetPrefs().writeInt32(gameStrPrefKlondike[2], suitSeq);
			}

			gameDef						theGame;

			theGame = gameGames.listGetGameData(gameGameIndex);

			gameGeneric.genericApplyRules(theGame, wasteNum, numDeals, suitSeq);
		}

		/// <summary>
		/// Reads the active game's definition: 0 gives the waste number minus one, 1 gives the deal
		/// count or 4 when deals are unlimited, 2 gives 1 for alternating-colour sequences and 0
		/// otherwise; any other value gives 0.
		/// </summary>
		public int gameGetKlondikeRules(
			int							what) {
			gameDef						theGame;

			theGame = gameGames.listGetGameData(gameGameIndex);
			if (what == 0) {
				return theGame.stocFrom_wasteNum - 1;
			}
			if (what == 1) {
				if (!theGame.genRed_isNumDeals) {
					return 4; // inf
				}
				return theGame.genRed_numDeals;
			}
			if (what == 2) {
				if (theGame.tabBild_suitSeqType == solitaire.games.generic.GEN_SUIT_SEQ_ALT) {
					return 1;
				}
				return 0;
			}
			return 0;
		}

		/// <summary>
		/// Either saves at once or sets the auto-save deadline one delay from now; each change
		/// moves the deadline again. Example on Windows with 120 ticks: a change at 1000 sets 1120,
		/// another at 1050 moves it to 1170, and gameIdle saves after that once no card is moving.
		/// </summary>
		public void gameStateChangeNotify(
			bool						saveNow) {
			if (gameDoingLoad) {
				return;
			}

			if (saveNow) {
				gameStateSave(gameCardsProcs.procGetPrefs(), true);
				gameSaveTick = 0;
				return;
			}

			if (gameSaveTick != -1) {
				gameSaveTick = gameCurTick + gameSaveWaitTime;
			}
		}

		/// <summary>
		/// Saves or deletes the game in play and then the cards state, and flushes. Returns false
		/// when an in-play save fails, after deleting what was written.
		/// </summary>
		public bool gameStateSave(
				myPrefs						prefs,
				bool						saveGameInplay) {
			gameProc					procData;
			bool						worked;

			gameSaveTick = 0;

			if (saveGameInplay) {
				// assume save might fail if low/no memory, and user would be hosed if auto-saved on exit, start bad, overwrite old save
				prefs.writeBoolean(gameStrPrefSaveGood, false);
				prefs.flush();
			}

			if (saveGameInplay) {
				// Block layout, read back in the same order by gameStateLoad: game name, seed,
				// elapsed ticks (0 if not begun), then whatever the engine writes for ACTION_SAVE.
				worked = prefs.writeBinaryBegin(gameStrPrefState);

				if (worked) {
					prefs.writeString(null, gameGameName);
					prefs.writeInt32(null, gameRandomSeed);
					if (gameGameHasBegun) {
						prefs.writeInt32(null, gameCurTick - gameGameStartTick);
					}
					else {
						prefs.writeInt32(null, 0);
					}

					procData = new gameProc();
					procData.action = gameProc.ACTION_SAVE;
					procData.prefs = prefs;
					gameExecuteCommand(procData, -1);

					procData = null;

					worked = prefs.writeBinaryEnd();
				}
			}
			else {
				// With saveGameInplay false the in-play block is deleted instead and the
				// completion flags are left unchanged.
				worked = true;
				prefs.deletePref(gameStrPrefState, true);
			}

			if (worked) {
				// gameCards writes its own state after the block and is also told whether a game
				// is in play.
				worked = gameCards.cardsStateSave(prefs, saveGameInplay);
			}

			// A failed in-play save falls back to deleting the state, so a half-written game is
			// not kept; that inner call cannot recurse because its flag is false.
			if (!worked) {
				if (saveGameInplay) {
					gameStateSave(prefs, false);
					return false;
				}
			}

			// Both flags become true only after a complete in-play save, so the next gameStateLoad
			// will trust this data.
			if (saveGameInplay) {
				prefs.writeBoolean(gameStrPrefSaveGood, true);
				prefs.writeBoolean(gameStrPrefLoadGood, true);
			}
			prefs.flush();

			return worked;
		}

		/// <summary>
		/// Restores the saved game into a freshly reset deal. Returns false, leaving that fresh
		/// deal, when there is no saved data, the last save or load did not finish, the name does
		/// not match, or reading fails.
		/// </summary>
		public bool gameStateLoad(
				myPrefs						prefs) {
			gameProc						procData;
			bool							saveGood, loadGood;
			bool							worked;
			string							tmpStr;

			// The reset runs with gameDoingLoad set so it neither saves at once nor shows the
			// registration notice.
			gameDoingLoad = true;
			gameSetGame(null, -1, -1);
			gameDoingLoad = false;

			// Both flags default to true, so a first run reaches readBinaryBegin and stops there
			// for lack of data.
			saveGood = prefs.readBoolean(gameStrPrefSaveGood, true);
			loadGood = prefs.readBoolean(gameStrPrefLoadGood, true);
			if (!saveGood || !loadGood) {
				// first time run, or last load/save file did not complete
				return false;
			}
			if (!prefs.readBinaryBegin(gameStrPrefState)) {
				return false;
			}
			// Cleared and flushed before reading so a read that never finishes makes the next
			// start skip this data.
			prefs.writeBoolean(gameStrPrefLoadGood, false); // what if read encounters unrecoverable error, don't try same data again
			prefs.flush();

			tmpStr = prefs.newReadString(null, null);
			// The stored name must begin and end with the active game's name; otherwise the block
			// is closed and loading stops.
			if (tmpStr == null || !tmpStr.StartsWith(gameGameName) || !tmpStr.EndsWith(gameGameName)) {
				prefs.readBinaryEnd();
				return false;
			}
			gameRandomSeed = prefs.readInt32(null, gameRandomSeed);
			// Elapsed ticks are turned back into a start tick relative to now; a stored 0 means
			// the game had not begun.
			gameGameStartTick = prefs.readInt32(null, 0);
			if (gameGameStartTick == 0) {
				gameGameHasBegun = false;
			}
			else {
				gameGameHasBegun = true;
				gameGameStartTick = gameCurTick - gameGameStartTick;
			}

			procData = new gameProc();
			procData.action = gameProc.ACTION_LOAD;
			procData.prefs = prefs;
			gameExecuteCommand(procData, -1);

			procData = null;

			worked = prefs.readBinaryEnd();

			if (worked) {
				worked = gameCards.cardsStateLoad(prefs);
			}

			// On failure the saved state is deleted and a new deal is made, which is saved at once
			// because gameDoingLoad is false by now.
			if (!worked) {
				gameStateSave(gameCardsProcs.procGetPrefs(), false);
				gameSetGame(null, -1, -1);
				return false;
			}

			prefs.writeBoolean(gameStrPrefLoadGood, true);
			prefs.flush();

			return true;
		}

		public bool gameCanUndo() {
			return gameCards.cardsCanUndo();
		}

		public bool gameCanRedo() {
			return gameCards.cardsCanRedo();
		}
		
		/// <summary>
		/// gameCards reverts its cards first and returns two values stored with that step; the
		/// engine gets them as userData1 and userData2 to undo its own state, then a redraw is
		/// requested.
		/// </summary>
		public bool gameDoUndo() {
			gameProc					procData;
			int							value1, value2;

			if (!gameCards.cardsCanUndo()) {
				return false;
			}

			int[] values = new int[2];
			if (!gameCards.cardsDoUndo(values)) {
				return false;
			}
			value1 = values[0];
			value2 = values[1];

			procData = new gameProc();

			procData.action = gameProc.ACTION_UNDO_REDO;
			procData.userData1 = value1;
			procData.userData2 = value2;
			procData.trueUndoElseRedo = true;

			gameExecuteCommand(procData, -1);
			gameRefreshNeeded = true;

			return true;
		}

		/// <summary>
		/// Same path as gameDoUndo, with trueUndoElseRedo false.
		/// </summary>
		public bool gameDoRedo() {
			gameProc					procData;
			int							value1, value2;

			if (!gameCards.cardsCanRedo()) {
				return false;
			}

			int[] values = new int[2];
			if (!gameCards.cardsDoRedo(values)) {
				return false;
			}
			value1 = values[0];
			value2 = values[1];

			procData = new gameProc();

			procData.action = gameProc.ACTION_UNDO_REDO;
			procData.userData1 = value1;
			procData.userData2 = value2;
			procData.trueUndoElseRedo = false;

			gameExecuteCommand(procData, -1);
			gameRefreshNeeded = true;

			return true;
		}

		public int gameGetNumUndo() {
			return gameCards.cardsGetNumUndo();
		}

		public int gameGetNumRedo() {
			return gameCards.cardsGetNumRedo();
		}

		/// <summary>
		/// Reads or writes one engine value by kind; the engine puts its answer back into
		/// whatValue, which is returned, and an engine that ignores the request returns the value
		/// passed in.
		/// </summary>
		public int gameCommandDataIO(
			int								whatData,
			int								whatValue,
			int								userData,
			bool							doingSetData) {
			gameProc						procData;

			procData = new gameProc();
			procData.action = gameProc.ACTION_DATA_IO;
			procData.whatData = whatData;
			procData.whatValue = whatValue;
			procData.userData = userData;
			procData.doingSetData = doingSetData;

			gameExecuteCommand(procData, -1);
			whatValue = procData.whatValue;

			return whatValue;
		}

		/// <summary>
		/// Asks the active engine whether the card, with the cards in cardArray, may move.
		/// noDrop[0] is cleared first so the engine only has to set it; the result is false unless
		/// the engine sets it.
		/// </summary>
		public bool gameCommandCanCardMove(
			byte							cardIndex,
			byte[]							cardArray,
			bool[]							noDrop) {
			gameProc						procData;
			bool							moveIsLegal;

			procData = new gameProc();

			if (noDrop != null) {
				noDrop[0] = false;
			}

			procData.action = gameProc.ACTION_CAN_CARD_MOVE;
			procData.cardIndex = cardIndex;
			procData.cardArray = cardArray;
			procData.noDrop = noDrop;
			procData.result = false;

			gameExecuteCommand(procData, -1);

			moveIsLegal = procData.result;

			return moveIsLegal;
		}

		/// <summary>
		/// Asks the engine for a legal position for a move of count cards; 0 is returned if the
		/// engine leaves the result unset.
		/// </summary>
		public byte gameCommandLegalizeMove(
			byte[]							cardArray,
			int[]							moveXY,
			int								count,
			byte							bestPos) {
			gameProc						procData;
			byte							legalPos;

			procData = new gameProc();

			procData.action = gameProc.ACTION_LEGALIZE_MOVE;
			procData.cardArray = cardArray;
			procData.moveXY = moveXY;
			procData.count = count;
			procData.bestPos = bestPos;
			procData.resultByte = 0;

			gameExecuteCommand(procData, -1);

			legalPos = procData.resultByte;

			return legalPos;
		}

		/// <summary>
		/// Lets the engine animate the cards in cardArray using the offsets; returns the engine's
		/// result, false if it sets none.
		/// </summary>
		public bool gameCommandAnimIdle(
			byte[]							cardArray,
			int[]							offsetXY) {
			gameProc						procData;
			bool							isIdling;

			procData = new gameProc();

			procData.action = gameProc.ACTION_ANIME_IDLE;
			procData.cardArray = cardArray;
			procData.xy = offsetXY;
			procData.result = false;

			gameExecuteCommand(procData, -1);

			isIdling = procData.result;

			return isIdling;
		}

		/// <summary>
		/// Sends the engine a click-down at the fixed point (-9999, -9999) with no modifier; unlike
		/// a real click, any text it returns is not shown.
		/// </summary>
		public void gameCommandInvokeStock() {
			gameProc						procData;

			procData = new gameProc();

			procData.action = gameProc.ACTION_CLICK;
			procData.x = -9999;
			procData.y = -9999;
			procData.modifier = 0;
			procData.clickUp = false;
			procData.text = null;
			procData.queryUser = false;
			gameExecuteCommand(procData, -1);

			procData = null;
		}

		public void gameSetHelpOn(
			bool							helpOn) {
			gameCards.cardsSetHelpOn(helpOn);
		}

		public bool gameGetHelpOn() {
			return gameCards.cardsGetHelpOn();
		}

		/// <summary>
		/// Only the four engine preferences can be unavailable, as reported by the engine at
		/// ACTION_INIT_GAME; every other preference reports true.
		/// </summary>
		public bool gameCanDoPreference(
			int								what) {
			switch (what) {
			case GAME_PREF_EASY:
				return gameCanDoEasy;
			case GAME_PREF_AUTO_PLAY:
				return gameCanDoAutoPlay;
			case GAME_PREF_PLAY_FROM_FOUN:
				return gameCanDoPlayFromFoun;
			case GAME_PREF_AUTO_FLIP:
				return gameCanDoAutoFlip;
			}
			return true;
		}

		/// <summary>
		/// Stores and saves any preference, but only a change to one of the four engine preferences
		/// is passed to the engine. what must lie in 0..GAME_PREF_NUM-1, as it indexes both
		/// gamePrefs and gameStrPrefOpts.
		/// </summary>
		public void gameSetPreference(
			int								what,
			bool							value) {
			bool							changed;
			gameProc						procData;

			changed = false;
			switch (what) {
			case GAME_PREF_EASY:
			case GAME_PREF_AUTO_PLAY:
			case GAME_PREF_PLAY_FROM_FOUN:
			case GAME_PREF_AUTO_FLIP:
				if (gamePrefs[what] != value) {
					changed = true;
				}
				break;
			}

			gamePrefs[what] = value;
			gameCardsProcs.procGetPrefs().writeBoolean(gameStrPrefOpts[what], gamePrefs[what]);
			if (changed) {
				procData = new gameProc();
				procData.action = gameProc.ACTION_PREFS;
				procData.easy = gamePrefs[GAME_PREF_EASY];
				procData.autoPlay = gamePrefs[GAME_PREF_AUTO_PLAY];
				procData.playFromFoun = gamePrefs[GAME_PREF_PLAY_FROM_FOUN];
				procData.autoFlip = gamePrefs[GAME_PREF_AUTO_FLIP];
				gameExecuteCommand(procData, -1);
				procData = null;
			}
		}

		public bool gameGetPreference(
			int								what) {
			return gamePrefs[what];
		}

		/// <summary>
		/// Stores the switch and saves it at once under its gameStrPrefAnim key; what must lie in
		/// 0..GAME_ANIM_NUM-1.
		/// </summary>
		public void gameSetAnimationOn(
			int								what,
			bool							animationOn) {
			gameAnimationOn[what] = animationOn;
			gameCardsProcs.procGetPrefs().writeBoolean(gameStrPrefAnim[what], gameAnimationOn[what]);
		}

		public bool gameGetAnimationOn(
			int								what) {
			return gameAnimationOn[what];
		}

		/// <summary>
		/// A pending stats-clear question takes the answer first and is then closed; otherwise the
		/// answer goes to the active engine.
		/// </summary>
		public void gameAlertProc(
			bool							resultIsYes) {
			int								engine;

			if (gameAlertIndex > -2) {
				if (resultIsYes) {
					gameClearStats(gameAlertIndex, false);
				}
				gameAlertIndex = -2;
				return;
			}

			engine = gameGetGameEngine(gameGameIndex);
			if (engine == gameList.MAIN_ENGINE_GENERIC) {
				gameGeneric.genericAlertProc(resultIsYes);
				return;
			}
			if (engine == gameList.MAIN_ENGINE_CRIBBAGE) {
				gameCribbage.cribbageAlertProc(resultIsYes);
				return;
			}
			if (engine == gameList.MAIN_ENGINE_EUCHRE) {
				gameEuchre.euchreAlertProc(resultIsYes);
				return;
			}
			if (engine == gameList.MAIN_ENGINE_PYRAMID) {
				gamePyramid.pyramidAlertProc(resultIsYes);
				return;
			}
			if (engine == gameList.MAIN_ENGINE_MONTANA ||
					engine == gameList.MAIN_ENGINE_MONTANA_GAPS) {
				gameMontana.montanaAlertProc(resultIsYes);
				return;
			}
			if (engine == gameList.MAIN_ENGINE_DECADE ||
					engine == gameList.MAIN_ENGINE_DECADE_OPEN) {
				gameDecade.decadeAlertProc(resultIsYes);
				return;
			}
			if (engine == gameList.MAIN_ENGINE_FIFTEENS ||
					engine == gameList.MAIN_ENGINE_FIFTEENS_V2) {
				gameFifteens.fifteensAlertProc(resultIsYes);
				return;
			}
			if (engine == gameList.MAIN_ENGINE_MONTE) {
				gameMonte.monteAlertProc(resultIsYes);
				return;
			}
			if (engine == gameList.MAIN_ENGINE_LEAPFROG) {
				gameLeapfrog.leapfrogAlertProc(resultIsYes);
				return;
			}
			if (engine == gameList.MAIN_ENGINE_TRIPEAKS) {
				gameTripeaks.tripeaksAlertProc(resultIsYes);
				return;
			}
		}

		/// <summary>
		/// Routes the end of a card animation to the active engine; unlike gameExecuteCommand there
		/// is no generic fallback, so an unrecognised engine gets no notice.
		/// </summary>
		public void gameAnimEndProc(
			byte[]							cardArray) {
			int								engine;

			engine = gameGetGameEngine(gameGameIndex);
			if (engine == gameList.MAIN_ENGINE_GENERIC) {
				gameGeneric.genericAnimEndProc(cardArray);
				return;
			}
			if (engine == gameList.MAIN_ENGINE_CRIBBAGE) {
				gameCribbage.cribbageAnimEndProc(cardArray);
				return;
			}
			if (engine == gameList.MAIN_ENGINE_EUCHRE) {
				gameEuchre.euchreAnimEndProc(cardArray);
				return;
			}
			if (engine == gameList.MAIN_ENGINE_PYRAMID) {
				gamePyramid.pyramidAnimEndProc(cardArray);
				return;
			}
			if (engine == gameList.MAIN_ENGINE_MONTANA ||
					engine == gameList.MAIN_ENGINE_MONTANA_GAPS) {
				gameMontana.montanaAnimEndProc(cardArray);
				return;
			}
			if (engine == gameList.MAIN_ENGINE_DECADE ||
					engine == gameList.MAIN_ENGINE_DECADE_OPEN) {
				gameDecade.decadeAnimEndProc(cardArray);
				return;
			}
			if (engine == gameList.MAIN_ENGINE_FIFTEENS ||
					engine == gameList.MAIN_ENGINE_FIFTEENS_V2) {
				gameFifteens.fifteensAnimEndProc(cardArray);
				return;
			}
			if (engine == gameList.MAIN_ENGINE_MONTE) {
				gameMonte.monteAnimEndProc(cardArray);
				return;
			}
			if (engine == gameList.MAIN_ENGINE_LEAPFROG) {
				gameLeapfrog.leapfrogAnimEndProc(cardArray);
				return;
			}
			if (engine == gameList.MAIN_ENGINE_TRIPEAKS) {
				gameTripeaks.tripeaksAnimEndProc(cardArray);
				return;
			}
		}

	#endregion
	
	#region private engine functions

		/// <summary>
		/// Maps a screen point onto the table plane by searching along the view volume between the
		/// near and far rectangles. Leaves the point unchanged while the view has no size.
		/// </summary>
		private void gameCameraTransformPoint(
			int[]							locXY) {
			int								x0, y0, x1, y1;
			int								newX, newY, newZ;
			int								n, f, t, dz;

			if (gameViewRect.width() == 0 ||
					gameViewRect.height() == 0) {
				return;
			}

			newX = newY = 0;

			// Screen position as a fraction of the view in units of 1/10000: x = 160 in a view
			// from 0 of width 320 gives 5000.
			x0 = 10000 * (locXY[0] - gameViewRect.left) / gameViewRect.width();
			y0 = 10000 * (locXY[1] - gameViewRect.top) / gameViewRect.height();
			n = 0;
			// Bisection over t in 0..8192, where t blends the near rectangle (0) into the far one
			// (8192); 13 halvings narrow the range to one unit.
			f = 1 << 13;
            for (int ctr = 0; ctr < 13; ctr++)
            {
                t = (n + f) / 2;

                gameRect3D.xTL = gameCameraNearRect.xTL + (gameCameraFarRect.xTL - gameCameraNearRect.xTL) * t / (1 << 13);
                gameRect3D.yTL = gameCameraNearRect.yTL + (gameCameraFarRect.yTL - gameCameraNearRect.yTL) * t / (1 << 13);
                gameRect3D.zTL = gameCameraNearRect.zTL + (gameCameraFarRect.zTL - gameCameraNearRect.zTL) * t / (1 << 13);
                gameRect3D.xTR = gameCameraNearRect.xTR + (gameCameraFarRect.xTR - gameCameraNearRect.xTR) * t / (1 << 13);
                gameRect3D.yTR = gameCameraNearRect.yTR + (gameCameraFarRect.yTR - gameCameraNearRect.yTR) * t / (1 << 13);
                gameRect3D.zTR = gameCameraNearRect.zTR + (gameCameraFarRect.zTR - gameCameraNearRect.zTR) * t / (1 << 13);
                gameRect3D.xBL = gameCameraNearRect.xBL + (gameCameraFarRect.xBL - gameCameraNearRect.xBL) * t / (1 << 13);
                gameRect3D.yBL = gameCameraNearRect.yBL + (gameCameraFarRect.yBL - gameCameraNearRect.yBL) * t / (1 << 13);
                gameRect3D.zBL = gameCameraNearRect.zBL + (gameCameraFarRect.zBL - gameCameraNearRect.zBL) * t / (1 << 13);
                gameRect3D.xBR = gameCameraNearRect.xBR + (gameCameraFarRect.xBR - gameCameraNearRect.xBR) * t / (1 << 13);
                gameRect3D.yBR = gameCameraNearRect.yBR + (gameCameraFarRect.yBR - gameCameraNearRect.yBR) * t / (1 << 13);
                gameRect3D.zBR = gameCameraNearRect.zBR + (gameCameraFarRect.zBR - gameCameraNearRect.zBR) * t / (1 << 13);

                // Bilinear interpolation inside the slice: the left and right edges are blended by
                // y0, then across by x0; y1 and x1 hold those edge values.
                y1 = gameRect3D.xTL + (gameRect3D.xBL - gameRect3D.xTL) * y0 / 10000;
                x1 = gameRect3D.xTR + (gameRect3D.xBR - gameRect3D.xTR) * y0 / 10000;
                newX = y1 + (x1 - y1) * x0 / 10000;
                y1 = gameRect3D.yTL + (gameRect3D.yBL - gameRect3D.yTL) * y0 / 10000;
                x1 = gameRect3D.yTR + (gameRect3D.yBR - gameRect3D.yTR) * y0 / 10000;
                newY = y1 + (x1 - y1) * x0 / 10000;
                y1 = gameRect3D.zTL + (gameRect3D.zBL - gameRect3D.zTL) * y0 / 10000;
                x1 = gameRect3D.zTR + (gameRect3D.zBR - gameRect3D.zTR) * y0 / 10000;
                newZ = y1 + (x1 - y1) * x0 / 10000;
                dz = 0;
                // When the point at t is at or below z = 0 the far bound moves to t, otherwise the
                // near bound does; the last probe's x and y are returned.
                if (dz >= newZ) {
                    f = t;
                }
                else {
                    n = t;
                }
            }

			locXY[0] = newX;
			locXY[1] = newY;
		}

		/// <summary>
		/// Fits a camera that shows the whole card background inside the play bounds, writes it
		/// into cam, and restores the live vector camera. An outer loop shrinks the target area
		/// from the top or right until the top-right background corner stays clear of the corner
		/// area.
		/// </summary>
		private void gameCameraDefineBest(
				vector.vectorCameraDef		cam) {
			int								newView;
			int								ax, ay;
			int								maxDepth;
			int								minu, maxu;
			int								minv, maxv;
			int								loops;
			int								x0, y0, x1, y1;
			int								xx, yy;
			int								dx, dy, ofs;
			int								cw, ch;
			int								viewWidth, viewHeight;
			int								stepping, speed, needSpace;
			rectDef							camView;

			camView = new rectDef();

			newView = 0;
			// The live camera is saved here and put back at the end, because fitting moves the
			// vector camera freely.
			gameVector.vectorCameraGetCamera(gameCameraMem);
			gameRefreshNeeded = true;

			ax = ay = maxDepth = 0;
			dx = dy = 0;
			ofs = 7000;

			// The corner size is worked out first because the outer loop tests against it.
			gameSetCornerRealEstate();
			gameCards.cardsGetBackgroundSize(gamePoint);
			cw = gamePoint[0];
			ch = gamePoint[1];

			// Fitting starts looking at the background centre, untilted, with z strafe 7000.
			gameVector.vectorCameraSet3DPos(cw / 2, ch / 2, 0);
			gameVector.vectorCameraSetAngle(ax, ay, maxDepth);
			gameVector.vectorCameraSetRotatedStrafe(0, 0, 0);
			gameVector.vectorCameraSetStrafe(dx, dy, ofs);
			camView.copyRect(gamePlayBounds);

			speed = 8000;
			stepping = 800;

			needSpace = 4;

			int							cornerSize;
			int							checkLeft;
			minu = maxu = 0;
			minv = maxv = 0;

			// cornerSize is the lowest screen y and checkLeft the leftmost x of the corner to keep
			// clear; both stay fixed while camView shrinks.
			cornerSize = camView.top + gameCameraCornerSize;
			checkLeft = camView.right - gameCameraCornerSize;

			bool done = false;
			while (!done) {
				viewWidth = camView.right - camView.left;
				viewHeight = camView.bottom - camView.top;
				loops = 3000;
				for (y0 = 0; y0 < loops; y0++) {
					// The centring tolerance falls from 10 pixels on the first step to 1 by
					// halfway: step 0 gives 20 * 3000 / 3000 - 10 = 10, step 1500 gives 0, raised
					// to 1.
					newView = 20 * (loops - y0) / loops - 10;
					if (newView < 1) {
						newView = 1;
					}

					// Projects three background corners: (0,0) gives the top y, (cw,0) the
					// top-right corner tested against the clear area, (0,ch) the left x and bottom
					// y; the fourth, (cw,ch), gives the right x.
					gamePoint[0] = 0;
					gamePoint[1] = 0;
					gamePoint[2] = 0;
					gameVector.vectorWorld3DToScreen(gamePoint);
					y1 = minu = gamePoint[1];

					gamePoint[0] = cw;
					gamePoint[1] = 0;
					gamePoint[2] = 0;
					gameVector.vectorWorld3DToScreen(gamePoint);
					x0 = maxu = gamePoint[0];
					maxv = gamePoint[1];

					gamePoint[0] = 0;
					gamePoint[1] = ch;
					gamePoint[2] = 0;
					gameVector.vectorWorld3DToScreen(gamePoint);
					x1 = minv = gamePoint[0];
					yy = gamePoint[1];

					gamePoint[0] = cw;
					gamePoint[1] = ch;
					gamePoint[2] = 0;
					gameVector.vectorWorld3DToScreen(gamePoint);
					xx = gamePoint[0];

					// One correction per step, in priority order: too wide or tall (untilt, else
					// raise ofs), too small, slightly too big, off an edge, off centre, then tilt
					// while room remains; when nothing applies the step count jumps to the end.
					if (xx - x1 > viewWidth) {
						if (ax > 0) {
							ax = ax - speed;
						}
						else {
							ofs = ofs + stepping;
						}
					}
					else if (yy - y1 > viewHeight) {
						if (ay > 0) {
							ay = ay - speed;
						}
						else {
							ofs = ofs + stepping;
						}
					}
					else if (xx - x1 < viewWidth - needSpace && yy - y1 < viewHeight - needSpace) {
						ofs = ofs - stepping;
					}
					else if (xx - x1 > viewWidth - needSpace + 3 || yy - y1 > viewHeight - needSpace + 3) {
						ofs = ofs + stepping;
					}
					else if (x1 < camView.left) {
						dx = dx + stepping;
					}
					else if (xx > camView.right) {
						dx = dx - stepping;
					}
					else if (y1 < camView.top) {
						dy = dy + stepping;
					}
					else if (yy > camView.bottom) {
						dy = dy - stepping;
					}
					else if (camView.right - xx - (x1 - camView.left) > newView) {
						// Off-centre by more than the tolerance, the strafe moves by half the
						// imbalance between the two margins, so it settles over a few steps.
						dx = dx + (camView.right - xx - (x1 - camView.left)) / 2;
					}
					else if (camView.right - xx - (x1 - camView.left) < -newView) {
						dx = dx + (camView.right - xx - (x1 - camView.left)) / 2;
					}
					else if (camView.bottom - yy - (y1 - camView.top) > newView) {
						dy = dy + (camView.bottom - yy - (y1 - camView.top)) / 2;
					}
					else if (camView.bottom - yy - (y1 - camView.top) < -newView) {
						dy = dy + (camView.bottom - yy - (y1 - camView.top)) / 2;
					}
					else if (ax < 25000 && xx - x1 < viewWidth - needSpace) {
						if (ay > 0) {
							ay = ay - speed;
						}
						else {
							ax = ax + speed;
						}
					}
					else if (ay < 25000 && yy - y1 < viewHeight - needSpace) {
						if (ax > 0) {
							ax = ax - speed;
						}
						else {
							ay = ay + speed;
						}
					}
					else {
						y0 = loops;
					}

					// Step sizes shrink each iteration, speed from 8000 by 10 down to 100 and
					// stepping from 800 by 5 down to 5, so later corrections are finer.
					speed = speed - 10;
					if (speed < 100) {
						speed = 100;
					}

					stepping = stepping - 5;
					if (stepping < 5) {
						stepping = 5;
					}
					gameVector.vectorCameraSetAngle(ax, ay, maxDepth);
					gameVector.vectorCameraSetStrafe(dx, dy, ofs);
				}
				// When the top-right corner still reaches into the clear area, the target shrinks
				// by 2 pixels from the top on views taller than 5:4, from the right on views wider
				// than 5:4, otherwise from both, and fitting runs again.
				if (maxu > checkLeft && maxv < cornerSize) {
					if (gameViewRect.height() > gameViewRect.width() * 5 / 4) {
						camView.top += 2;
					}
					else if (gameViewRect.width() > gameViewRect.height() * 5 / 4) {
						camView.right -= 2;
					}
					else {
						camView.top += 2;
						camView.right -= 2;
					}
				}
				else {
					done = true;
				}
			}

			gameVector.vectorCameraGetCamera(cam);
			gameVector.vectorCameraSetCamera(gameCameraMem);
		}

		/// <summary>
		/// Copies the best camera, then draws a random tilt and strafe from procRandom: angles
		/// within ±60000 for X and Y and ±80000 for Z, strafe within ±8000 for X and Y.
		/// </summary>
		private void gameCameraDefineRandom(
				vector.vectorCameraDef		cam) {
			int								boundsSize;

			cam.cameraCopy(gameCameraBest);

			// Smaller screens get a larger z offset. Width plus height is clamped to 512..1792 and
			// mapped to 0..4000: 320 + 320 = 640 gives 4000 * (1280 - 128) / 1280 = 3600, so z
			// strafe is drawn from 4600 to 11600.
			boundsSize = gamePlayBounds.width() + gamePlayBounds.height();
			if (boundsSize > 28 * 64) {
				boundsSize = 28 * 64;
			}
			else if (boundsSize < 8 * 64) {
				boundsSize = 8 * 64;
			}
			boundsSize -= 8 * 64;
			boundsSize = 20 * 64 - boundsSize;

			boundsSize = 4000 * boundsSize / (20 * 64);

			cam.cameraAngleX = gameCardsProcs.procRandom(-60000, 60000);
			cam.cameraAngleY = gameCardsProcs.procRandom(-60000, 60000);
			cam.cameraAngleZ = gameCardsProcs.procRandom(-80000, 80000);

			cam.cameraStrafeX = gameCardsProcs.procRandom(-8000, 8000);
			cam.cameraStrafeY = gameCardsProcs.procRandom(-8000, 8000);
			cam.cameraStrafeZ = gameCardsProcs.procRandom(1000 + boundsSize, 8000 + boundsSize);
		}

		/// <summary>
		/// Advances the camera each render, with priority: a running zoom, then a held zoom, then
		/// the demo or settling move between gameCamera1 and gameCamera2. Every branch that moves
		/// the camera refreshes the near/far rectangles used for click mapping.
		/// </summary>
		private void gameCameraIdle(
				int							numTicks) {
			int								n, k;
			int								hold, steps;
			int								nearAngleX, nearAngleY, nearAngleZ;
			int								speed;

			if (numTicks == 0) {
				return;
			}

			// n is ticks since the previous call, 1 on the first call, capped at 5 so a long pause
			// does not jump the easing.
			if (gameCameraPrevTime == 0) {
				n = 1;
			}
			else {
				n = numTicks - gameCameraPrevTime;
			}
			gameCameraPrevTime = numTicks;
			if (n > 5) {
				n = 5;
			}

			speed = 2; // percent

			// A start time of 0 begins a fresh move: in the demo from the live camera to a new
			// random pose, otherwise held on the best camera.
			if (gameCameraTime == 0) {
				gameCameraTime = numTicks;
				if (gameCameraDemoOn) {
					gameVector.vectorCameraGetCamera(gameCamera1);
					gameCamera2.cameraCopy(gameCamera1);
					gameCameraDefineRandom(gameCamera2);
				}
				else {
					gameCamera1.cameraCopy(gameCameraBest);
					gameCamera2.cameraCopy(gameCameraBest);
				}
			}

			// Zoom interpolates linearly from the zoom start to the zoom target, counting down
			// when zooming out. Example: a 20-tick zoom-out 5 ticks in uses n = 15, i.e. 75% of
			// the way toward the target; the end tick stops the zoom.
			if (gameCameraZoomStartTime < gameCameraZoomEndTime) {
				hold = gameCameraZoomEndTime - gameCameraZoomStartTime;
				n = gameCurTick - gameCameraZoomStartTime;
				if (n > hold) {
					n = hold;
				}
				if (!gameCameraZoomed) {
					n = hold - n;
				}
				gameCurCamera.cameraAngleX = (gameZoomCamera2.cameraAngleX - gameZoomCamera1.cameraAngleX) * n / hold + gameZoomCamera1.cameraAngleX;
				gameCurCamera.cameraAngleY = (gameZoomCamera2.cameraAngleY - gameZoomCamera1.cameraAngleY) * n / hold + gameZoomCamera1.cameraAngleY;
				gameCurCamera.cameraAngleZ = (gameZoomCamera2.cameraAngleZ - gameZoomCamera1.cameraAngleZ) * n / hold + gameZoomCamera1.cameraAngleZ;
				gameCurCamera.cameraStrafeX = (gameZoomCamera2.cameraStrafeX - gameZoomCamera1.cameraStrafeX) * n / hold + gameZoomCamera1.cameraStrafeX;
				gameCurCamera.cameraStrafeY = (gameZoomCamera2.cameraStrafeY - gameZoomCamera1.cameraStrafeY) * n / hold + gameZoomCamera1.cameraStrafeY;
				gameCurCamera.cameraStrafeZ = (gameZoomCamera2.cameraStrafeZ - gameZoomCamera1.cameraStrafeZ) * n / hold + gameZoomCamera1.cameraStrafeZ;
				gameVector.vectorCameraSetCamera(gameCurCamera);
				gameVector.vectorCameraGet3DViewBounds(gameCameraNearRect, gameCameraFarRect);
				if (gameCurTick >= gameCameraZoomEndTime) {
					gameCameraZoomStartTime = gameCameraZoomEndTime = 0;
				}
				gameRefreshNeeded = true;
				return;
			}

			// After a zoom in has finished, the zoom target is held until a zoom out starts.
			if (gameCameraZoomed) {
				gameVector.vectorCameraSetCamera(gameZoomCamera2);
				gameVector.vectorCameraGet3DViewBounds(gameCameraNearRect, gameCameraFarRect);
				return;
			}

			// A demo segment lasts 200 ticks; the move back to the best camera lasts 20.
			if (gameCameraDemoOn) {
				hold = 200;
			}
			else {
				hold = 20;
			}
			k = numTicks - gameCameraTime;
			if (k > hold) {
				// In the demo each finished segment starts the next from its old target toward a
				// new random one; if more than one segment was missed, timing restarts from now.
				if (gameCameraDemoOn) {
					gameCameraTime += hold;
					k = numTicks - gameCameraTime;
					if (k > hold) {
						k = 0;
						gameCameraTime = numTicks;
					}
					gameCamera1.cameraCopy(gameCamera2);
					gameCameraDefineRandom(gameCamera2);
				}
				else {
					// A start time of 1 marks a finished non-demo move: the best camera is set
					// directly and the rest is skipped. The first overshoot sets that mark and
					// draws one last frame at the target.
					if (gameCameraTime == 1) {
						gameVector.vectorCameraSetCamera(gameCameraBest);
						gameVector.vectorCameraGet3DViewBounds(gameCameraNearRect, gameCameraFarRect);
						return;
					}
					gameCameraTime = 1;
					k = hold;
				}
			}
			gameRefreshNeeded = true;
			
			// Linear position within the move, k of hold ticks. In the demo the angles are then
			// eased toward it by 2% of the remaining gap per tick for n ticks, measured with
			// vectorGetDifAngle.
			nearAngleX = gameCamera1.cameraAngleX + (gameCamera2.cameraAngleX - gameCamera1.cameraAngleX) * k / hold;
			nearAngleY = gameCamera1.cameraAngleY + (gameCamera2.cameraAngleY - gameCamera1.cameraAngleY) * k / hold;
			nearAngleZ = gameCamera1.cameraAngleZ + (gameCamera2.cameraAngleZ - gameCamera1.cameraAngleZ) * k / hold;
			if (gameCameraDemoOn) {
				gameVector.vectorCameraGetAngle(gamePoint);
				steps = n;
				while (steps-- > 0) {
					gamePoint[0] += gameVector.vectorGetDifAngle(gamePoint[0], nearAngleX) * speed / 100;
					gamePoint[1] += gameVector.vectorGetDifAngle(gamePoint[1], nearAngleY) * speed / 100;
					gamePoint[2] += gameVector.vectorGetDifAngle(gamePoint[2], nearAngleZ) * speed / 100;
				}
				nearAngleX = gamePoint[0];
				nearAngleY = gamePoint[1];
				nearAngleZ = gamePoint[2];
			}
			gameVector.vectorCameraSetAngle(nearAngleX, nearAngleY, nearAngleZ);

			nearAngleX = gameCamera1.cameraStrafeX + (gameCamera2.cameraStrafeX - gameCamera1.cameraStrafeX) * k / hold;
			nearAngleY = gameCamera1.cameraStrafeY + (gameCamera2.cameraStrafeY - gameCamera1.cameraStrafeY) * k / hold;
			nearAngleZ = gameCamera1.cameraStrafeZ + (gameCamera2.cameraStrafeZ - gameCamera1.cameraStrafeZ) * k / hold;
			if (gameCameraDemoOn) {
				gameCards.cardsGetBackgroundSize(gamePoint);

				// In the demo, strafe values scale with the background: x by width / 10000, y by
				// height / 10000, z by width / 2500, so strafe X 8000 on a 2000-wide background
				// becomes 1600. The strafe then eases toward it like the angles.
				nearAngleX = gamePoint[0] * nearAngleX / 10000;
				nearAngleY = gamePoint[1] * nearAngleY / 10000;
				nearAngleZ = gamePoint[0] * nearAngleZ / 2500;

				gameVector.vectorCameraGetStrafe(gamePoint);

				steps = n;
				while (steps-- > 0) {
					gamePoint[0] += (nearAngleX - gamePoint[0]) * speed / 100;
					gamePoint[1] += (nearAngleY - gamePoint[1]) * speed / 100;
					gamePoint[2] += (nearAngleZ - gamePoint[2]) * speed / 100;
				}

				nearAngleX = gamePoint[0];
				nearAngleY = gamePoint[1];
				nearAngleZ = gamePoint[2];
			}
			gameVector.vectorCameraSetStrafe(nearAngleX, nearAngleY, nearAngleZ);

			gameVector.vectorCameraGet3DViewBounds(gameCameraNearRect, gameCameraFarRect);
		}

		/// <summary>
		/// Chooses the corner clearance: 0 with no game or for cribbage, euchre and tripeaks, 20
		/// for pyramid, 10 for Montana and gaps. A few names, matched by length and fixed
		/// characters, get 40 or 0, and all others 30.
		/// </summary>
		private void gameSetCornerRealEstate() {
			int								engine;
			int								count;
			char							chr0 = '\0';
			char							chr1 = '\0';

			engine = gameGetGameEngine(gameGameIndex);

			if (gameGameName != null) {
				count = gameGameName.Length;
				if (count >= 1) {
					chr0 = gameGameName[0];
				}
				if (count >= 2) {
					chr1 = gameGameName[1];
				}
			}
			else {
				count = 0;
			}

			if (gameGameName == null) {
				gameCameraCornerSize = 0;
			}
			else if (engine == gameList.MAIN_ENGINE_CRIBBAGE) {
				gameCameraCornerSize = 0;
			}
			else if (engine == gameList.MAIN_ENGINE_EUCHRE) {
				gameCameraCornerSize = 0;
			}
			else if (engine == gameList.MAIN_ENGINE_PYRAMID) {
				gameCameraCornerSize = 20;
			}
			else if (engine == gameList.MAIN_ENGINE_MONTANA_GAPS || engine == gameList.MAIN_ENGINE_MONTANA) {
				gameCameraCornerSize = 10;
			}
			else if (engine == gameList.MAIN_ENGINE_TRIPEAKS) {
				gameCameraCornerSize = 0;
			}
			else if (count == 6 &&
					chr0 == 'S' &&
					chr1 == 'p' &&
					gameGameName[3] == 'i' &&
					gameGameName[4] == 'd') {
				gameCameraCornerSize = 40;
			}
			else if (count == 14 &&
					chr0 == 'D' &&
					chr1 == 'o' &&
					gameGameName[7] == ' ' &&
					gameGameName[8] == 'P') {
				gameCameraCornerSize = 0;
			}
			else if (count == 4 &&
					chr0 == 'G' &&
					chr1 == 'o' &&
					gameGameName[3] == 'l') {
				gameCameraCornerSize = 0;
			}
			else if (count == 12 &&
					chr0 == 'F' &&
					chr1 == 'o' &&
					gameGameName[5] == ' ' &&
					gameGameName[6] == 'S') {
				gameCameraCornerSize = 0;
			}
			else if (count == 15 &&
					chr0 == 'V' &&
					chr1 == 'a' &&
					gameGameName[10] == ' ' &&
					gameGameName[11] == 'C') {
				gameCameraCornerSize = 0;
			}
			else if (count == 10 &&
					chr0 == 'F' &&
					chr1 == 'i' &&
					gameGameName[5] == ' ' &&
					gameGameName[6] == 'P') {
				gameCameraCornerSize = 0;
			}
			else if (count == 8 &&
					chr0 == 'B' &&
					chr1 == 'a' &&
					gameGameName[5] == 'n' &&
					gameGameName[6] == 'e') {
				gameCameraCornerSize = 0;
			}
			else {
				gameCameraCornerSize = 30;
			}

			// On views over 480 pixels both ways the clearance is halved, so 30 becomes 15.
			if (gameViewRect.width() > 480 && gameViewRect.height() > 480) { // let the simple games fit
				gameCameraCornerSize /= 2;
			}
		}

		/// <summary>
		/// A null name sends ACTION_EXIT to the current game, if any, and clears its name.
		/// Otherwise the name is resolved to an index, 0 when unknown, and a new index exits the
		/// old game before the new name and statistics are loaded.
		/// </summary>
		private void gameSetGameCore(
			string							fileName) {
			gameProc						procData;

			if (fileName == null) {
				if (gameGameName != null) {
					procData = new gameProc();
					procData.action = gameProc.ACTION_EXIT;
					gameExecuteCommand(procData, -1);
					procData = null;
				}
				if (gameGameName == null) {
					return;
				}
				gameGameName = null;
				return;
			}

			int							newIndex;
			int							engine;

			newIndex = gameGames.listGetIndexFromName(fileName);
			if (newIndex < 0) {
				newIndex = 0;
			}

			// Selecting the game already active does nothing, so its statistics and engine state
			// are kept.
			if (gameGameIndex == newIndex) {
				return;
			}

			gameSetGameCore(null);

			gameGameIndex = newIndex;
			engine = gameGetGameEngine(gameGameIndex);
			gameGameName = gameGames.listGetName(gameGameIndex, true, false);
			if (gameGameName == null || gameGameName.Length < 1) {
				gameGameName = gameUndefinedGameName;
			}

			// Only the solitaire app remembers the chosen game for the next start.
			if (gameApp.app == appDef.APP_SOLITAIRE_FOREVER) {
				gameCardsProcs.procGetPrefs().writeString(gameStrPrefGame, gameGameName);
			}

			gameCurScore = 0;
			gameMaxScore = 0;

			// Statistics start from zero and are then replaced by any stored totals for the new
			// game name.
			gameTotalScore = 0;
			gameGamesPlayed = 0;
			gameGamesWon = 0;
			gameTotalOppScore = 0;
			gameGamesPlayed = gameCardsProcs.procGetPrefs().readInt32(gameGameName + gameStrPrefStatNum, 0);
			gameGamesWon = gameCardsProcs.procGetPrefs().readInt32(gameGameName + gameStrPrefStatWon, 0);
			gameTotalScore = gameCardsProcs.procGetPrefs().readInt32(gameGameName + gameStrPrefStatTotal, 0);
			if (engine == gameList.MAIN_ENGINE_CRIBBAGE ||
					engine == gameList.MAIN_ENGINE_EUCHRE) {
				gameTotalOppScore = gameCardsProcs.procGetPrefs().readInt32(gameGameName + gameStrPrefStatOpp, 0);
			}
		}

		/// <summary>
		/// Draws the cursor quad as a lit cursor or its shadow at the last click point, 48 units
		/// square in 2D or 384 in 3D.
		/// </summary>
		private void gameRenderCursor(
				bool						drawShadow,
				bool						draw2D) {
			int							sw, sh;
			int							cw, ch;
			int							hold;
			int							curX, curY;

			if (draw2D) {
				sw = sh = 48;
			}
			else {
				sw = sh = 384;
			}

			if (draw2D) {
				curX = gameClick2DX;
				curY = gameClick2DY;
			}
			else {
				curX = gameClick3DX;
				curY = gameClick3DY;
			}

			// Hotspot offset, rounded to nearest: for 384 units (7680 + 64) / 128 = 60 across and
			// (1920 + 64) / 128 = 15 down; for 48 units 8 and 2.
			cw = (sw * 20 + 64) / 128;
			ch = (sh * 5 + 64) / 128;
			if (drawShadow || draw2D) {
				hold = 0;
			}
			else {
				// The shadow lies on the table at z = 0; the lit cursor floats at the height
				// gameCards reports.
				hold = gameCards.cardsGetCursorHeight();
			}

			gamePoly.texture = null;
			gamePoly.numPoints = 4;
			gamePoly.texDecal = false;
			gamePoly.multiColors = false;
			if (draw2D) {
				gamePoly.drawFlags = 3;
			}
			else {
				gamePoly.drawFlags = 2;
			}
			// The shadow is black at 0.375 alpha; the lit cursor is opaque white.
			if (drawShadow) {
				gamePoly.ptColor[0][0] = gamePoly.ptColor[0][1] = gamePoly.ptColor[0][2] = 0.0f;
				gamePoly.ptColor[0][3] = 0.375f;
			}
			else {
				gamePoly.ptColor[0][0] = gamePoly.ptColor[0][1] = gamePoly.ptColor[0][2] = gamePoly.ptColor[0][3] = 1.0f;
			}
			// Texture coordinates select the strip from 30/32 to 1 across and 17/32 to 19/32 down,
			// in corner order top-left, top-right, bottom-right, bottom-left to match the points
			// below.
			gamePoly.ptTexY[0] = 17f / 32;
			gamePoly.ptTexY[2] = 19f / 32;
			gamePoly.ptTexX[0] = 30f / 32;
			gamePoly.ptTexX[1] = 32f / 32;
			gamePoly.ptTexY[1] = gamePoly.ptTexY[0];
			gamePoly.ptTexX[2] = gamePoly.ptTexX[1];
			gamePoly.ptTexX[3] = gamePoly.ptTexX[0];
			gamePoly.ptTexY[3] = gamePoly.ptTexY[2];
			gamePoly.ptX[0] = curX - cw;
			gamePoly.ptY[0] = curY - ch;
			gamePoly.ptZ[0] = hold;
			gamePoly.ptX[1] = curX - cw + sw;
			gamePoly.ptY[1] = curY - ch;
			gamePoly.ptZ[1] = hold;
			gamePoly.ptX[2] = curX - cw + sw;
			gamePoly.ptY[2] = curY - ch + sh;
			gamePoly.ptZ[2] = hold;
			gamePoly.ptX[3] = curX - cw;
			gamePoly.ptY[3] = curY - ch + sh;
			gamePoly.ptZ[3] = hold;
			// A lit cursor at height 0 has its lower edge raised by half its size, 192 units for
			// the 3D cursor, so it leans up off the table.
			if (!drawShadow && hold == 0) {
				gamePoly.ptZ[2] += sw / 2;
				gamePoly.ptZ[3] += sw / 2;
			}
			
			gameVector.vectorRenderPolyDef(gamePoly);
		}

		/// <summary>
		/// Sends the engine a click-down at the fixed point (-8888, -8888) with no modifier;
		/// gameIdle calls it at most once per 15 ticks in the splash screen, and returned text is
		/// not shown.
		/// </summary>
		private void gameDoAutoMove() {
			gameProc						procData;

			procData = new gameProc();
			procData.action = gameProc.ACTION_CLICK;
			procData.x = -8888;
			procData.y = -8888;
			procData.modifier = 0;
			procData.clickUp = false;
			procData.text = null;
			procData.queryUser = false;
			gameExecuteCommand(procData, -1);
		}

	#endregion
	}
}
