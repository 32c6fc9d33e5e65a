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
				    && !mainMouseDragged && mainApp.platform != appDef.pfAndroid)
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
			
				case commandDef.commKitOver:

					//abort never on for title
					if (mainInSplash)
						retVal |= commandDef.flagDisabled;

					break;

				case commandDef.commKitUndo:
				case commandDef.commKitUndoX:
					// Undo and undo-all share one rule: disabled on the title screen or with
					// nothing to undo. Redo follows the same pattern.
					if (!mainInSplash && mainGameInstance.gameCanUndo())
						break;
					
					retVal |= commandDef.flagDisabled;
					break;

				case commandDef.commKitRedo:
				case commandDef.commKitRedoX:
					if (!mainInSplash && mainGameInstance.gameCanRedo())
						break;

					retVal |= commandDef.flagDisabled;
					break;

				case commandDef.commTrackAndrTouch:
					//stored in both places, but platform can always override
					if (mainSetupTouchUI)
						retVal |= commandDef.flagChecked;
					else if (mainGameInstance.gameGetPreference(gameEngine.gePrefTouch))
						retVal |= commandDef.flagChecked;

					//always on for small, never on for large
					if (mainSetupSmall || mainApp.touchUI)
					{
						retVal |= commandDef.flagDisabled;
						break;
					}
					if (mainGameInstance.gameCanDoPreference(gameEngine.gePrefTouch))
						break;
					retVal |= commandDef.flagDisabled;

					break;

				case commandDef.commPrefCards:
					if (mainGameInstance.gameGetPreference(gameEngine.gePrefCards))
						retVal |= commandDef.flagChecked;
					if (mainGameInstance.gameCanDoPreference(gameEngine.gePrefCards))
						break;
					retVal |= commandDef.flagDisabled;
					break;

				case commandDef.commPrefBacks:
					if (mainGameInstance.gameGetPreference(gameEngine.gePrefCardBacks))
						retVal |= commandDef.flagChecked;
					if (mainGameInstance.gameCanDoPreference(gameEngine.gePrefCardBacks))
						break;
					retVal |= commandDef.flagDisabled;
					break;

				case commandDef.commPrefJack:
					if (mainGameInstance.gameGetPreference(gameEngine.gePrefJMarkers))
						retVal |= commandDef.flagChecked;
					if (mainGameInstance.gameCanDoPreference(gameEngine.gePrefJMarkers))
						break;
					retVal |= commandDef.flagDisabled;
					break;

				case commandDef.commPrefDeal:
					if (mainGameInstance.gameGetPreference(gameEngine.gePrefDeal))
						retVal |= commandDef.flagChecked;
					if (mainGameInstance.gameCanDoPreference(gameEngine.gePrefDeal))
						break;
					retVal |= commandDef.flagDisabled;
					break;

				case commandDef.commPrefFaster:
					if (mainGameInstance.gameGetPreference(gameEngine.gePrefFaster))
						retVal |= commandDef.flagChecked;
					if (mainGameInstance.gameCanDoPreference(gameEngine.gePrefFaster))
						break;
					retVal |= commandDef.flagDisabled;
					break;

				case commandDef.commPrefDraw3:
					if (mainGameInstance.gameGetPreference(gameEngine.gePrefDraw3))
						retVal |= commandDef.flagChecked;
					if (mainGameInstance.gameCanDoPreference(gameEngine.gePrefDraw3))
						break;
					retVal |= commandDef.flagDisabled;
					break;

				case commandDef.commPrefChange3:
					if (mainGameInstance.gameGetPreference(gameEngine.gePrefChange3))
						retVal |= commandDef.flagChecked;
					if (mainGameInstance.gameCanDoPreference(gameEngine.gePrefChange3))
						break;
					retVal |= commandDef.flagDisabled;
					break;

				case commandDef.commPrefChange4:
					if (mainGameInstance.gameGetPreference(gameEngine.gePrefChange4))
						retVal |= commandDef.flagChecked;
					if (mainGameInstance.gameCanDoPreference(gameEngine.gePrefChange4))
						break;
					retVal |= commandDef.flagDisabled;
					break;

				case commandDef.commPrefChange7:
					if (mainGameInstance.gameGetPreference(gameEngine.gePrefChange7))
						retVal |= commandDef.flagChecked;
					if (mainGameInstance.gameCanDoPreference(gameEngine.gePrefChange7))
						break;
					retVal |= commandDef.flagDisabled;
					break;

				case commandDef.commGameAward:
					if (mainGameInstance.gameGetAnimationOn(gameAnimCore.animVictTypeSounds))
						retVal |= commandDef.flagChecked;
					break;

				case commandDef.commGameConfetti:
					if (mainGameInstance.gameGetAnimationOn(gameAnimCore.animVictTypeConfetti))
						retVal |= commandDef.flagChecked;
					break;

				case commandDef.commGameExplosions:
					if (mainGameInstance.gameGetAnimationOn(gameAnimCore.animVictTypeExplosions))
						retVal |= commandDef.flagChecked;
					break;

				case commandDef.commGameStarfield:
					if (mainGameInstance.gameGetAnimationOn(gameAnimCore.animVictTypeStarfield))
						retVal |= commandDef.flagChecked;
					break;

				case commandDef.commPrefFullScreen:

					//checked when already in full screen mode, but always allowed
					if (mainSystemProcs.procFullScreen(0))
						retVal |= commandDef.flagChecked;
					break;

				case commandDef.commMenuMain:
					if (mainMenuOpen && mainMenuSelection == MAIN_MENU_CHOOSE)
						retVal |= commandDef.flagChecked;
					break;

				case commandDef.commMenuBacks:
					if (mainMenuOpen && mainMenuSelection == MAIN_MENU_CARD_BACKS)
						retVal |= commandDef.flagChecked;
					break;

				case commandDef.commMenuPrefs:
					if (mainMenuOpen && mainMenuSelection == MAIN_MENU_PREFS)
						retVal |= commandDef.flagChecked;
					break;

				case commandDef.commMenuStats:
					if (mainMenuOpen && mainMenuSelection == MAIN_MENU_MONITOR)
						retVal |= commandDef.flagChecked;
					break;

				case commandDef.commHelpMain:
					if (mainMenuOpen && mainMenuSelection == MAIN_MENU_HELP)
						retVal |= commandDef.flagChecked;
					break;

				case commandDef.commHelpRule:
					if (mainMenuOpen && mainMenuSelection == MAIN_MENU_HELP && mainMenuHelpTopic == MAIN_MENU_HELP_TEXT)
						retVal |= commandDef.flagChecked;
					break;

				case commandDef.commHelpScreen:
					if (mainMenuOpen && mainMenuSelection == MAIN_MENU_HELP && mainMenuHelpTopic == MAIN_MENU_HELP_VIEW)
						retVal |= commandDef.flagChecked;
					break;

				case commandDef.commHelpKey:
					if (mainMenuOpen && mainMenuSelection == MAIN_MENU_HELP && mainMenuHelpTopic == MAIN_MENU_HELP_KEYS)
						retVal |= commandDef.flagChecked;
					break;

				case commandDef.commMenuKey:
					if (mainMenuOpen && mainMenuSelection == MAIN_MENU_KEY)
						retVal |= commandDef.flagChecked;
					break;

			}

			//see if this one matches the current game, only for main menu
			if (command >= commandDef.commKitMain0 && mainGameInstance.gameGetGameIndex() == command - commandDef.commKitMain0)
				retVal |= commandDef.flagChecked;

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
				case commandDef.commHelpPro:
					// Persists the current time as the licence start that commHelpFree measures
					// from. The in-memory field is then zeroed, so only the stored value matters.
					mainLicensed = true;
					mainLicenseTime = mainSystemProcs.procGetValue(valueDef.valCurrentTime);
					mainPrefs.writeInt32(mainStrPrefLicenseTime, mainLicenseTime);
					mainLicenseTime = 0;
					break;

				case commandDef.commHelpFree:
					{
						mainLicensed = false;
						// With no stored start time readInt32 returns -1, so the break below
						// leaves the game unlicensed.
						mainLicenseTime = mainPrefs.readInt32(mainStrPrefLicenseTime, -1);

						//see if we've had enough time to expire license
						if (mainLicenseTime < 0)
							break;

						//see if we want to exit
						mainLicenseTime = mainSystemProcs.procGetValue(valueDef.valCurrentTime) - mainLicenseTime;

						//ignore times that are earlier than now
						//also, somewhat interactive
						if (mainLicenseTime < 0 || mainLicenseTime >= 4 * 3600)
							break;

						//if we got to here we are licensed
						mainLicensed = true;
						break;
					}

				case commandDef.commHelpAbout:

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

				case commandDef.commKitNew:
					mainStartGame(-1);
					break;

				case commandDef.commKitOver:
					mainAbortGame(false);;
					break;

				case commandDef.commKitUndo:
					mainGameInstance.gameDoUndo();
					break;

				case commandDef.commKitUndoX:
					// Loops until the game reports no more undo, so gameDoUndo must eventually
					// make gameCanUndo false. The redo-all loop below depends on gameDoRedo the
					// same way.
					while (mainGameInstance.gameCanUndo())
						mainGameInstance.gameDoUndo();
					break;

				case commandDef.commKitRedo:
					mainGameInstance.gameDoRedo();
					break;

				case commandDef.commKitRedoX:
					while (mainGameInstance.gameCanRedo())
						mainGameInstance.gameDoRedo();
					break;

				case commandDef.commKitReset:
					mainGameInstance.gameClearStats(-1, true);
					break;

				case commandDef.commMenuKey:
					newMenuSelection = MAIN_MENU_KEY;
					break;
				
				case commandDef.commTrackAndrTouch:
					mainGameInstance.gameSetPreference(gameEngine.gePrefTouch, !mainGameInstance.gameGetPreference(gameEngine.gePrefTouch));
					//recalc everything right away, don't wait for a new move
					mainSetScreenBounds(0, 0, 0, 0, false);
					break;

				case commandDef.commPrefCards:
					mainGameInstance.gameSetPreference(gameEngine.gePrefCards, !mainGameInstance.gameGetPreference(gameEngine.gePrefCards));
					break;

				case commandDef.commPrefBacks:
					mainGameInstance.gameSetPreference(gameEngine.gePrefCardBacks, !mainGameInstance.gameGetPreference(gameEngine.gePrefCardBacks));
					break;

				case commandDef.commPrefJack:
					mainGameInstance.gameSetPreference(gameEngine.gePrefJMarkers, !mainGameInstance.gameGetPreference(gameEngine.gePrefJMarkers));
					break;

				case commandDef.commPrefDeal:
					mainGameInstance.gameSetPreference(gameEngine.gePrefDeal, !mainGameInstance.gameGetPreference(gameEngine.gePrefDeal));
					break;

				case commandDef.commPrefFaster:
					mainGameInstance.gameSetPreference(gameEngine.gePrefFaster, !mainGameInstance.gameGetPreference(gameEngine.gePrefFaster));
					break;

				case commandDef.commPrefDraw3:
					mainGameInstance.gameSetPreference(gameEngine.gePrefDraw3, !mainGameInstance.gameGetPreference(gameEngine.gePrefDraw3));
					break;

				case commandDef.commPrefChange3:
					mainGameInstance.gameSetPreference(gameEngine.gePrefChange3, !mainGameInstance.gameGetPreference(gameEngine.gePrefChange3));
					break;

				case commandDef.commPrefChange4:
					mainGameInstance.gameSetPreference(gameEngine.gePrefChange4, !mainGameInstance.gameGetPreference(gameEngine.gePrefChange4));
					break;

				case commandDef.commPrefChange7:
					mainGameInstance.gameSetPreference(gameEngine.gePrefChange7, !mainGameInstance.gameGetPreference(gameEngine.gePrefChange7));
					break;

				case commandDef.commGameAward:
					mainGameInstance.gameSetAnimationOn(gameAnimCore.animVictTypeSounds, 
						!mainGameInstance.gameGetAnimationOn(gameAnimCore.animVictTypeSounds));
					break;

				case commandDef.commGameConfetti:
					mainGameInstance.gameSetAnimationOn(gameAnimCore.animVictTypeConfetti, 
					    !mainGameInstance.gameGetAnimationOn(gameAnimCore.animVictTypeConfetti));
					break;

				case commandDef.commGameExplosions:
					mainGameInstance.gameSetAnimationOn(gameAnimCore.animVictTypeExplosions, 
						!mainGameInstance.gameGetAnimationOn(gameAnimCore.animVictTypeExplosions));
					break;

				case commandDef.commGameStarfield:
					mainGameInstance.gameSetAnimationOn(gameAnimCore.animVictTypeStarfield, 
						!mainGameInstance.gameGetAnimationOn(gameAnimCore.animVictTypeStarfield));
					break;

				case commandDef.commPrefFullScreen:

					//toggle full screen
					mainSystemProcs.procFullScreen(3);
					break;

				case commandDef.commMenuMain:
					newMenuSelection = MAIN_MENU_CHOOSE;
					break;

				case commandDef.commMenuBacks:
					newMenuSelection = MAIN_MENU_CARD_BACKS;
					break;

				case commandDef.commMenuPrefs:
					newMenuSelection = MAIN_MENU_PREFS;
					break;

				case commandDef.commMenuStats:
					newMenuSelection = MAIN_MENU_MONITOR;
					break;

				case commandDef.commHelpMain:
					newMenuSelection = MAIN_MENU_HELP;
					break;

				case commandDef.commHelpRule:
					newMenuSelection = MAIN_MENU_HELP;
					newHelpTopic = MAIN_MENU_HELP_TEXT;
					break;

				case commandDef.commHelpScreen:
					newMenuSelection = MAIN_MENU_HELP;
					newHelpTopic = MAIN_MENU_HELP_VIEW;
					break;

				case commandDef.commHelpKey:
					newMenuSelection = MAIN_MENU_HELP;
					newHelpTopic = MAIN_MENU_HELP_KEYS;
					break;

			}

			//process for new game at end because of the menu hiding stuff
			if (command >= commandDef.commKitMain0)
				mainStartGame(command - commandDef.commKitMain0);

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
						mainGameInstance.gameSetCamera(gameCamData.cameraTypeLife);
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
						if (mainApp.app == appDef.appClassic)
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
						mainGameInstance.gameSetCamera(gameCamData.cameraTypeMenu);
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
