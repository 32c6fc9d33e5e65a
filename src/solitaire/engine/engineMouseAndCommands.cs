using tools.common;
using tools.platform;

namespace solitaire.engine
{
	internal partial class engine {

		//simple process calls
		public void mainClickUp(int clickX, int clickY, int numClicks, bool modifier, bool rightClick)
		{
			// Only the last click-up is kept while pending, because each one overwrites the
			// previous. The On flag is set last, after every field it guards.
			if (!mainPendForReal)
			{
				//hold this until the app is ready for it
				mainPendClickUpX = clickX;
				mainPendClickUpY = clickY;
				mainPendClickUpNum = numClicks;
				mainPendClickUpMod = modifier;
				mainPendClickUpRight = rightClick;
				mainPendClickUpOn = true;
			}
			else
			{
				// Even a real click-up is dropped until init finishes, so nothing reaches the game
				// early.
				if (!mainAppInitted)
					return;

				//extra logic for mouse up because some stuff happens here
				//makes things easier...happens early.
				mainMouseX = clickX;
				mainMouseY = clickY;
				// Without a drag, the release point snaps back to where the press happened. Jitter
				// of up to 6 pixels then hits the same target as the press.
				if (!mainMouseDragged)
				{
					mainMouseX = mainClickX;
					mainMouseY = mainClickY;
				}
				// Any release ends the flashing-card drag, dragged or not.
				mainFlashDragOn = false;

				//firing the current plugged ad
				//android uses mainMenuTrackIndex=0/0
				if (mainPlugIsOn && !mainPlugShowLogos && mainMenuTrackIndex == mainPlugStart[0]
				    && !mainMouseDragged && mainApp.platform != appDef.PLAT_DROID)
				{
					// Both logo flip timers start together. This fires only on a non-dragged
					// release, never on Android.
					mainPlugShowLogos = true;
					mainPlugFlipTime[0] = MAIN_RESPONSE_WAIT_TIME;
					mainPlugFlipTime[1] = MAIN_RESPONSE_WAIT_TIME;
				}

				//shudder on game choice if no dragging
				if (mainMenuTrackIndex == MAIN_MENU_GAME_CONTENT && !mainMouseDragged)
				{
					// The seven name rects centre on index 3, and a hit adds i - 3 to the wheel.
					// Rect 5 scrolls +2, rect 0 scrolls -3. Setting i to 7 stops at the first hit.
					for (int i = 0; i < 7; i++)
					{
						if (mainMouseX >= mainMenuNameRects[i].left && mainMouseX < mainMenuNameRects[i].right
						    && mainMouseY >= mainMenuNameRects[i].top && mainMouseY < mainMenuNameRects[i].bottom)
						{
							// This shares the accumulator with mainWheelMoved, so a click and
							// wheel moves in one tick add together.
							mainMouseWheel += i - 3;
							i = 7;
						}
					}
				}

				//start the fade
				if (mainMenuTrackIndex == MAIN_MENU_PLAY_PEEK)
					mainResponseEndTime = mainCurTick + MAIN_RESPONSE_FADE_TIME;

				//speed up track but also force it to stop here
				if (mainMenuTrackIndex >= 0)
				{
					// -1 ends tracking, so the game-content and peek checks above must run before
					// this.
					mainMenuTrackIndex = -1;
					mainMenuTrackSpeed /= 2;
				}

				//do the game-level processing
				mainGameInstance.gameClickUp(mainCurTick, clickX, clickY, numClicks, modifier, rightClick);
				// The second game instance is optional and gets the same click only when it
				// exists.
				if (mainGame2Instance != null)
					mainGame2Instance.gameClickUp(mainCurTick, clickX, clickY, numClicks, modifier, rightClick);
			}
		}
 
		/// <summary>
		/// Moves only accumulate here and the tick consumes them. Negative values scroll the other
		/// way.
		/// </summary>
		public  void mainWheelMoved(int wheelMoves, int mouseX, int mouseY, bool modifier)
		{
			//ignore until we're ready
			if (!mainAppInitted)
				return;

			//just add this and let tick do the rest
			mainMouseWheel += wheelMoves;
		}
 
		public void mainMouseMoved(int mouseX, int mouseY)
		{
			//ignore until we're ready
			if (!mainAppInitted)
				return;

			mainMouseX = mouseX;
			mainMouseY = mouseY;
			// A drag means more than 6 pixels on either axis from the press point. Moving from 100
			// to 107 counts, 106 does not. Nothing in this method clears the flag again.
			if (mainMouseX - mainClickX > 6 || mainMouseX - mainClickX < -6
			    || mainMouseY - mainClickY > 6 || mainMouseY - mainClickY < -6)
				mainMouseDragged = true;

			//keep up with where the flashing card is
			if (mainFlashDragOn)
			{
				mainFlashLocX = mouseX;
				mainFlashLocY = mouseY;
			}

		}

		/// <summary>
		/// Returns a bitmask of flagDisabled and flagChecked. 0 means enabled and unchecked, which
		/// every command outside the cases gets.
		/// </summary>
		public int mainCommandStatus(int command)
		{
			//find out what this command's status is
			int retVal = 0;

			// Commands at or above commKitMain0 skip the switch. Below it they get checked when
			// they match the current game index.
			switch (command)
			{
			
				case appDef.CMD_FILE_ABORT:

					//abort never on for title
					if (mainInSplash)
						retVal |= appDef.STATE_DISABLED;

					break;

				case appDef.CMD_EDIT_UNDO:
				case appDef.CMD_EDIT_UNDO_ALL:
					// Undo and undo-all share one rule: disabled on the title screen or with
					// nothing to undo. Redo follows the same pattern.
					if (!mainInSplash && mainGameInstance.gameCanUndo())
						break;
					
					retVal |= appDef.STATE_DISABLED;
					break;

				case appDef.CMD_EDIT_REDO:
				case appDef.CMD_EDIT_REDO_ALL:
					if (!mainInSplash && mainGameInstance.gameCanRedo())
						break;

					retVal |= appDef.STATE_DISABLED;
					break;

				case appDef.CMD_OPT_TOUCH_UI:
					//stored in both places, but platform can always override
					if (mainSetupTouchUI)
						retVal |= appDef.STATE_ACTIVE;
					else if (mainGameInstance.gameGetPreference(gameEngine.GAME_PREF_TOUCH_UI))
						retVal |= appDef.STATE_ACTIVE;

					//always on for small, never on for large
					if (mainSetupSmall || mainApp.touchUI)
					{
						retVal |= appDef.STATE_DISABLED;
						break;
					}
					if (mainGameInstance.gameCanDoPreference(gameEngine.GAME_PREF_TOUCH_UI))
						break;
					retVal |= appDef.STATE_DISABLED;

					break;

				case appDef.CMD_OPT_RELAX_RULES:
					if (mainGameInstance.gameGetPreference(gameEngine.GAME_PREF_EASY))
						retVal |= appDef.STATE_ACTIVE;
					if (mainGameInstance.gameCanDoPreference(gameEngine.GAME_PREF_EASY))
						break;
					retVal |= appDef.STATE_DISABLED;
					break;

				case appDef.CMD_OPT_AUTO_PLAY:
					if (mainGameInstance.gameGetPreference(gameEngine.GAME_PREF_AUTO_PLAY))
						retVal |= appDef.STATE_ACTIVE;
					if (mainGameInstance.gameCanDoPreference(gameEngine.GAME_PREF_AUTO_PLAY))
						break;
					retVal |= appDef.STATE_DISABLED;
					break;

				case appDef.CMD_OPT_PLAY_FROM_FOUN:
					if (mainGameInstance.gameGetPreference(gameEngine.GAME_PREF_PLAY_FROM_FOUN))
						retVal |= appDef.STATE_ACTIVE;
					if (mainGameInstance.gameCanDoPreference(gameEngine.GAME_PREF_PLAY_FROM_FOUN))
						break;
					retVal |= appDef.STATE_DISABLED;
					break;

				case appDef.CMD_OPT_FLIP_ANIMATION:
					if (mainGameInstance.gameGetPreference(gameEngine.GAME_PREF_FLIP_ANIMATION))
						retVal |= appDef.STATE_ACTIVE;
					if (mainGameInstance.gameCanDoPreference(gameEngine.GAME_PREF_FLIP_ANIMATION))
						break;
					retVal |= appDef.STATE_DISABLED;
					break;

				case appDef.CMD_OPT_TWO_STEP:
					if (mainGameInstance.gameGetPreference(gameEngine.GAME_PREF_TWO_STEP))
						retVal |= appDef.STATE_ACTIVE;
					if (mainGameInstance.gameCanDoPreference(gameEngine.GAME_PREF_TWO_STEP))
						break;
					retVal |= appDef.STATE_DISABLED;
					break;

				case appDef.CMD_OPT_AUTO_FLIP:
					if (mainGameInstance.gameGetPreference(gameEngine.GAME_PREF_AUTO_FLIP))
						retVal |= appDef.STATE_ACTIVE;
					if (mainGameInstance.gameCanDoPreference(gameEngine.GAME_PREF_AUTO_FLIP))
						break;
					retVal |= appDef.STATE_DISABLED;
					break;

				case appDef.CMD_OPT_SHOW_ALL_MOVES:
					if (mainGameInstance.gameGetPreference(gameEngine.GAME_PREF_SHOW_MOVES))
						retVal |= appDef.STATE_ACTIVE;
					if (mainGameInstance.gameCanDoPreference(gameEngine.GAME_PREF_SHOW_MOVES))
						break;
					retVal |= appDef.STATE_DISABLED;
					break;

				case appDef.CMD_OPT_FRAME_CARDS:
					if (mainGameInstance.gameGetPreference(gameEngine.GAME_PREF_FRAME_CARDS))
						retVal |= appDef.STATE_ACTIVE;
					if (mainGameInstance.gameCanDoPreference(gameEngine.GAME_PREF_FRAME_CARDS))
						break;
					retVal |= appDef.STATE_DISABLED;
					break;

				case appDef.CMD_OPT_MUTE_AUDIO:
					if (mainGameInstance.gameGetPreference(gameEngine.GAME_PREF_MUTE_ON))
						retVal |= appDef.STATE_ACTIVE;
					if (mainGameInstance.gameCanDoPreference(gameEngine.GAME_PREF_MUTE_ON))
						break;
					retVal |= appDef.STATE_DISABLED;
					break;

				case appDef.CMD_OPT_ANIMATE_BACKGROUND:
					if (mainGameInstance.gameGetAnimationOn(gameEngine.GAME_ANIM_BACKGROUND))
						retVal |= appDef.STATE_ACTIVE;
					break;

				case appDef.CMD_OPT_ANIMATE_CARD_BACK:
					if (mainGameInstance.gameGetAnimationOn(gameEngine.GAME_ANIM_CARD_BACK))
						retVal |= appDef.STATE_ACTIVE;
					break;

				case appDef.CMD_OPT_ANIMATE_FOUNDATION:
					if (mainGameInstance.gameGetAnimationOn(gameEngine.GAME_ANIM_FOUNDATION))
						retVal |= appDef.STATE_ACTIVE;
					break;

				case appDef.CMD_OPT_ANIMATE_FIRE_FLIES:
					if (mainGameInstance.gameGetAnimationOn(gameEngine.GAME_ANIM_FIRE_FLIES))
						retVal |= appDef.STATE_ACTIVE;
					break;

				case appDef.CMD_VIEW_FULL_SCREEN_MODE:

					//checked when already in full screen mode, but always allowed
					if (mainSystemProcs.procFullScreen(0))
						retVal |= appDef.STATE_ACTIVE;
					break;

				case appDef.CMD_VIEW_CHOOSE_GAME:
					if (mainMenuOpen && mainMenuSelection == MAIN_MENU_CHOOSE)
						retVal |= appDef.STATE_ACTIVE;
					break;

				case appDef.CMD_VIEW_CARD_BACK:
					if (mainMenuOpen && mainMenuSelection == MAIN_MENU_CARD_BACKS)
						retVal |= appDef.STATE_ACTIVE;
					break;

				case appDef.CMD_VIEW_OPTIONS:
					if (mainMenuOpen && mainMenuSelection == MAIN_MENU_PREFS)
						retVal |= appDef.STATE_ACTIVE;
					break;

				case appDef.CMD_VIEW_FULL_SCREEN:
					if (mainMenuOpen && mainMenuSelection == MAIN_MENU_MONITOR)
						retVal |= appDef.STATE_ACTIVE;
					break;

				case appDef.CMD_VIEW_HELP:
					if (mainMenuOpen && mainMenuSelection == MAIN_MENU_HELP)
						retVal |= appDef.STATE_ACTIVE;
					break;

				case appDef.CMD_VIEW_HELP_TEXT:
					if (mainMenuOpen && mainMenuSelection == MAIN_MENU_HELP && mainMenuHelpTopic == MAIN_MENU_HELP_TEXT)
						retVal |= appDef.STATE_ACTIVE;
					break;

				case appDef.CMD_VIEW_HELP_VIEW:
					if (mainMenuOpen && mainMenuSelection == MAIN_MENU_HELP && mainMenuHelpTopic == MAIN_MENU_HELP_VIEW)
						retVal |= appDef.STATE_ACTIVE;
					break;

				case appDef.CMD_VIEW_HELP_INFO:
					if (mainMenuOpen && mainMenuSelection == MAIN_MENU_HELP && mainMenuHelpTopic == MAIN_MENU_HELP_KEYS)
						retVal |= appDef.STATE_ACTIVE;
					break;

				case appDef.CMD_VIEW_REGISTER:
					if (mainMenuOpen && mainMenuSelection == MAIN_MENU_KEY)
						retVal |= appDef.STATE_ACTIVE;
					break;

			}

			//see if this one matches the current game, only for main menu
			if (command >= appDef.CMD_GAMES_LIST && mainGameInstance.gameGetGameIndex() == command - appDef.CMD_GAMES_LIST)
				retVal |= appDef.STATE_ACTIVE;

			//back to platform
			return retVal;
		}

		public void mainCommandProcess(int command)
		{
			//process the command by menu, find things to call
			int newMenuSelection = -1;

			//help topics, default to current one in UI too...maybe never show this...
			int newHelpTopic = mainMenuHelpTopic;

			// Game choices at or above commKitMain0 fall through the switch and start game index
			// command - commKitMain0 after it.
			switch (command)
			{
				//licensing
				case appDef.CMD_SYS_LICENSE_GOOD:
					// Persists the current time as the licence start that commHelpFree measures
					// from. The in-memory field is then zeroed, so only the stored value matters.
					mainLicensed = true;
					mainLicenseTime = mainSystemProcs.procGetValue(VALUE_DATE);
					mainPrefs.writeInt32(mainStrPrefLicenseTime, mainLicenseTime);
					mainLicenseTime = 0;
					break;

				case appDef.CMD_SYS_LICENSE_BAD:
					{
						mainLicensed = false;
						// With no stored start time readInt32 returns -1, so the break below
						// leaves the game unlicensed.
						mainLicenseTime = mainPrefs.readInt32(mainStrPrefLicenseTime, -1);

						//see if we've had enough time to expire license
						if (mainLicenseTime < 0)
							break;

						//see if we want to exit
						mainLicenseTime = mainSystemProcs.procGetValue(VALUE_DATE) - mainLicenseTime;

						//ignore times that are earlier than now
						//also, somewhat interactive
						if (mainLicenseTime < 0 || mainLicenseTime >= 4 * 3600)
							break;

						//if we got to here we are licensed
						mainLicensed = true;
						break;
					}

				case appDef.CMD_FILE_ABOUT:

					//processing for action of normal menu
					if (mainAboutIsOn)
						mainCloseAbout();
					else
					{
						mainAboutIsOn = true;
						// Opening the about view restarts its pulse at stage 1 and asks for a
						// redraw so it shows at once.
						mainOnePulseStage = 1;
						mainRefreshNeeded = true;
					}
					break;

				case appDef.CMD_FILE_NEW:
					mainStartGame(-1);
					break;

				case appDef.CMD_FILE_ABORT:
					mainAbortGame(false);;
					break;

				case appDef.CMD_EDIT_UNDO:
					mainGameInstance.gameDoUndo();
					break;

				case appDef.CMD_EDIT_UNDO_ALL:
					// Loops until the game reports no more undo, so gameDoUndo must eventually
					// make gameCanUndo false. The redo-all loop below depends on gameDoRedo the
					// same way.
					while (mainGameInstance.gameCanUndo())
						mainGameInstance.gameDoUndo();
					break;

				case appDef.CMD_EDIT_REDO:
					mainGameInstance.gameDoRedo();
					break;

				case appDef.CMD_EDIT_REDO_ALL:
					while (mainGameInstance.gameCanRedo())
						mainGameInstance.gameDoRedo();
					break;

				case appDef.CMD_EDIT_CLEAR:
					mainGameInstance.gameClearStats(-1, true);
					break;

				case appDef.CMD_VIEW_REGISTER:
					newMenuSelection = MAIN_MENU_KEY;
					break;
				
				case appDef.CMD_OPT_TOUCH_UI:
					mainGameInstance.gameSetPreference(gameEngine.GAME_PREF_TOUCH_UI, !mainGameInstance.gameGetPreference(gameEngine.GAME_PREF_TOUCH_UI));
					//recalc everything right away, don't wait for a new move
					mainSetScreenBounds(0, 0, 0, 0, false);
					break;

				case appDef.CMD_OPT_RELAX_RULES:
					mainGameInstance.gameSetPreference(gameEngine.GAME_PREF_EASY, !mainGameInstance.gameGetPreference(gameEngine.GAME_PREF_EASY));
					break;

				case appDef.CMD_OPT_AUTO_PLAY:
					mainGameInstance.gameSetPreference(gameEngine.GAME_PREF_AUTO_PLAY, !mainGameInstance.gameGetPreference(gameEngine.GAME_PREF_AUTO_PLAY));
					break;

				case appDef.CMD_OPT_PLAY_FROM_FOUN:
					mainGameInstance.gameSetPreference(gameEngine.GAME_PREF_PLAY_FROM_FOUN, !mainGameInstance.gameGetPreference(gameEngine.GAME_PREF_PLAY_FROM_FOUN));
					break;

				case appDef.CMD_OPT_FLIP_ANIMATION:
					mainGameInstance.gameSetPreference(gameEngine.GAME_PREF_FLIP_ANIMATION, !mainGameInstance.gameGetPreference(gameEngine.GAME_PREF_FLIP_ANIMATION));
					break;

				case appDef.CMD_OPT_TWO_STEP:
					mainGameInstance.gameSetPreference(gameEngine.GAME_PREF_TWO_STEP, !mainGameInstance.gameGetPreference(gameEngine.GAME_PREF_TWO_STEP));
					break;

				case appDef.CMD_OPT_AUTO_FLIP:
					mainGameInstance.gameSetPreference(gameEngine.GAME_PREF_AUTO_FLIP, !mainGameInstance.gameGetPreference(gameEngine.GAME_PREF_AUTO_FLIP));
					break;

				case appDef.CMD_OPT_SHOW_ALL_MOVES:
					mainGameInstance.gameSetPreference(gameEngine.GAME_PREF_SHOW_MOVES, !mainGameInstance.gameGetPreference(gameEngine.GAME_PREF_SHOW_MOVES));
					break;

				case appDef.CMD_OPT_FRAME_CARDS:
					mainGameInstance.gameSetPreference(gameEngine.GAME_PREF_FRAME_CARDS, !mainGameInstance.gameGetPreference(gameEngine.GAME_PREF_FRAME_CARDS));
					break;

				case appDef.CMD_OPT_MUTE_AUDIO:
					mainGameInstance.gameSetPreference(gameEngine.GAME_PREF_MUTE_ON, !mainGameInstance.gameGetPreference(gameEngine.GAME_PREF_MUTE_ON));
					break;

				case appDef.CMD_OPT_ANIMATE_BACKGROUND:
					mainGameInstance.gameSetAnimationOn(gameEngine.GAME_ANIM_BACKGROUND, 
						!mainGameInstance.gameGetAnimationOn(gameEngine.GAME_ANIM_BACKGROUND));
					break;

				case appDef.CMD_OPT_ANIMATE_CARD_BACK:
					mainGameInstance.gameSetAnimationOn(gameEngine.GAME_ANIM_CARD_BACK, 
					    !mainGameInstance.gameGetAnimationOn(gameEngine.GAME_ANIM_CARD_BACK));
					break;

				case appDef.CMD_OPT_ANIMATE_FOUNDATION:
					mainGameInstance.gameSetAnimationOn(gameEngine.GAME_ANIM_FOUNDATION, 
						!mainGameInstance.gameGetAnimationOn(gameEngine.GAME_ANIM_FOUNDATION));
					break;

				case appDef.CMD_OPT_ANIMATE_FIRE_FLIES:
					mainGameInstance.gameSetAnimationOn(gameEngine.GAME_ANIM_FIRE_FLIES, 
						!mainGameInstance.gameGetAnimationOn(gameEngine.GAME_ANIM_FIRE_FLIES));
					break;

				case appDef.CMD_VIEW_FULL_SCREEN_MODE:

					//toggle full screen
					mainSystemProcs.procFullScreen(3);
					break;

				case appDef.CMD_VIEW_CHOOSE_GAME:
					newMenuSelection = MAIN_MENU_CHOOSE;
					break;

				case appDef.CMD_VIEW_CARD_BACK:
					newMenuSelection = MAIN_MENU_CARD_BACKS;
					break;

				case appDef.CMD_VIEW_OPTIONS:
					newMenuSelection = MAIN_MENU_PREFS;
					break;

				case appDef.CMD_VIEW_FULL_SCREEN:
					newMenuSelection = MAIN_MENU_MONITOR;
					break;

				case appDef.CMD_VIEW_HELP:
					newMenuSelection = MAIN_MENU_HELP;
					break;

				case appDef.CMD_VIEW_HELP_TEXT:
					newMenuSelection = MAIN_MENU_HELP;
					newHelpTopic = MAIN_MENU_HELP_TEXT;
					break;

				case appDef.CMD_VIEW_HELP_VIEW:
					newMenuSelection = MAIN_MENU_HELP;
					newHelpTopic = MAIN_MENU_HELP_VIEW;
					break;

				case appDef.CMD_VIEW_HELP_INFO:
					newMenuSelection = MAIN_MENU_HELP;
					newHelpTopic = MAIN_MENU_HELP_KEYS;
					break;

			}

			//process for new game at end because of the menu hiding stuff
			if (command >= appDef.CMD_GAMES_LIST)
				mainStartGame(command - appDef.CMD_GAMES_LIST);

			//do we want to toggle this one?
			if (newMenuSelection >= 0)
			{
				// newHelpTopic defaults to the current topic, so a command without a topic matches
				// whenever the same page is open. Repeating a command hides its page instead of
				// reopening it.
				if (mainMenuOpen && mainMenuSelection == newMenuSelection && mainMenuHelpTopic == newHelpTopic)
				{
					//just hide it
					mainMenuSelection = -1;
					mainMenuOpen = false;
					// The hide time is one tick in the past, so the hide counts as already due.
					mainMenuHideTime = mainCurTick - 1;

					//make the game full speed if it has been slowed down
					mainTurnOffHideMenu();

					//appear the help if it's not supposed to be there
					mainSetHelpOn();

					//get back to the game for next animation
					if (!mainInSplash)
						mainGameInstance.gameSetCamera(gameEngine.GMEYE_LIVE);
				}
				else
				{
					//show a new menu
					mainMenuSelection = newMenuSelection;
					mainMenuHelpTopic = newHelpTopic;
					mainMenuOpen = true;

					//see what needs to be built
					if (mainMenuSelection == MAIN_MENU_CHOOSE)
					{
						//line up to current game
						if (mainApp.app == appDef.APP_SOLITAIRE_FOREVER)
						{
							// Only the classic app lines the chooser up with the current game.
							// listGetName must return a non-empty name, because its first letter
							// is read.
							mainMenuGameCur = mainGameInstance.gameGetGameIndex();
							mainMenuGameName = mainGames.listGetName(mainMenuGameCur, true, false);
							mainMenuGameLetters[0] = mainMenuGameName[0];
							mainMenuGameLetterIndex = 0;
							mainMenuGameScroll = 0;
						}

						//reset the wheel and track movement for the game menu
						mainMouseWheel = 0;
						mainMenuTrackVelocity = 0;
					}

					//turn off help so it's not in the way
					mainSetHelpOn();

					//only want to go to menu cam if a game is in progress
					if (!mainInSplash)
						mainGameInstance.gameSetCamera(gameEngine.GMEYE_ANIMATE);
				}
			}
		}

	//mainly for android
	public gameList procGetTheGames()
		{
			//pass along for android
			return mainGames;
		}

	}
}
