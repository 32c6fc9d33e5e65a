/*
 * Runs the engine's life cycle: one-time setup, the per-tick idle pass, screen-size changes,
 * switching apps, unloading graphics and final teardown. mainInit fills the menu rects, strings,
 * card preferences and firefly slots that mainIdle and mainSetScreenBounds later read, so it must
 * run first. mainIdle runs each tick: it updates the cursor, moves the fireflies, drives one or
 * two game instances and turns their returned flags into refresh, abort and cursor state.
 * mainUnload only releases graphics-side data and keeps the objects. dispose frees everything and
 * nulls the references, so nothing here can be used after it.
 */
using tools;
using tools.common;
using tools.platform;

namespace solitaire.engine
{
	partial class engine
	{
		#region main private stuff-----------

		/// <summary>
		/// Moves four fireflies, each with a 20-point trail, catching up one step for every tick
		/// since that firefly's prevTick. Each step shifts the trail back one slot and moves the
		/// head (slot 0) one seventy-fifth of the way toward a point that glides from startX/startY
		/// to endX/endY over goTicks ticks.
		/// </summary>
		private void mainIdleFireflies(int numTicks)
		{
			int numLoops, numLeft;
			int newVal1;
			int goTicks = 100;
			int i, j;

			for (i = 0; i < 4; i++)
			{
				// numTicks is the current tick, so numLeft is the number of steps owed; a firefly
				// already updated this tick takes none.
				numLeft = numTicks - mainFireFlies[i].prevTick;
				mainFireFlies[i].prevTick = numTicks;
				while (numLeft-- > 0)
				{
					/* move fireflys */
					for (j = 19; j > 0; j--)
					{
						mainFireFlies[i].locX[j] = mainFireFlies[i].locX[j - 1];
						mainFireFlies[i].locY[j] = mainFireFlies[i].locY[j - 1];
					}

					// A zero startTick marks a fresh firefly; backdating it by goTicks*i/4
					// staggers the four legs, e.g. firefly 2 starts at numTicks - 50 and is
					// already halfway along its first leg.
					if (mainFireFlies[i].startTick == 0)
					{
						mainFireFlies[i].startTick = numTicks - (goTicks * i) / 4;
					}
					numLoops = numTicks - mainFireFlies[i].startTick;
					// After a full leg the next leg starts where this one ended and gets a fresh
					// random target in the 0..100000 range. If the firefly is more than two legs
					// behind, the leg clock restarts at the current tick and does not replay the
					// missed legs.
					if (numLoops > goTicks)
					{
						mainFireFlies[i].startTick += goTicks;
						numLoops = numTicks - mainFireFlies[i].startTick;
						/* if too long off, just pop */
						if (numLoops > goTicks)
						{
							numLoops = 0;
							mainFireFlies[i].startTick = numTicks;
						}
						mainFireFlies[i].startX = mainFireFlies[i].endX;
						mainFireFlies[i].startY = mainFireFlies[i].endY;
						mainFireFlies[i].endX = mainSmartRandom(0, 100000);
						mainFireFlies[i].endY = mainSmartRandom(0, 100000);
					}
					// The point on the leg is start + (end - start) * numLoops / goTicks; the head
					// then closes 1/75 of its gap to that point. For example, a gap of 7500 moves
					// it 100. Integer division leaves gaps under 75 unmoved.
					newVal1 = mainFireFlies[i].startX + (((mainFireFlies[i].endX - mainFireFlies[i].startX) * numLoops) / goTicks);
					newVal1 = (newVal1 - mainFireFlies[i].locX[0]) / (90 - 15);
					mainFireFlies[i].locX[0] += newVal1;
					newVal1 = mainFireFlies[i].startY + (((mainFireFlies[i].endY - mainFireFlies[i].startY) * numLoops) / goTicks);
					newVal1 = (newVal1 - mainFireFlies[i].locY[0]) / (90 - 15);
					mainFireFlies[i].locY[0] += newVal1;
				}
			}
		}

		#endregion

		#region main private

		/// <summary>
		/// Per-tick housekeeping: checks licensing, sets cursor state, runs the fireflies and
		/// games, updates the two pulse values and tracks idle time for the animated camera.
		/// modifier is the caller's modifier-key state and is forced on while the peek menu item is
		/// tracked.
		/// </summary>
		private void mainIdle(bool modifier)
		{
			int buttons;
			int i;
			bool newType;
			bool turnedMouseOn, turnedMouseOff;

			// Both flags are true when the system proc reports a nonzero value. Either one counts
			// as mouse activity further down, which resets the idle timer and forces the cursor
			// on.
			turnedMouseOn = !mainSystemProcs.procGetValue(VALUE_MINIMIZED).Equals(0);
			turnedMouseOff = !mainSystemProcs.procGetValue(VALUE_IN_BACKGROUND).Equals(0);
			// An unlicensed, non-free game outside the splash is aborted on every tick, and the
			// license tick is pushed 180 ticks ahead.
			if (!mainLicensed && !mainInSplash && !mainGameInstance.gameIsFree())
			{
				mainLicenseTick = mainCurTick + 180;
				mainAbortGame(false);
			}

			mainCursorLinkOn = false;
			// The link cursor is used only while the about box is shown and the mouse lies inside
			// its rect, with left/top inclusive and right/bottom exclusive.
			if (!turnedMouseOn && mainAboutIsOn
				&& mainMouseX >= mainMenuRects[MAIN_MENU_ABOUT].left && mainMouseX < mainMenuRects[MAIN_MENU_ABOUT].right
				&& mainMouseY >= mainMenuRects[MAIN_MENU_ABOUT].top && mainMouseY < mainMenuRects[MAIN_MENU_ABOUT].bottom)
			{
				mainCursorLinkOn = true;
			}

			// Two arrow pairs are tested when logos are shown, else one; mainPlugCursor[n] ends as
			// 0 for none, 1 for the left arrow or 2 for the right, using a 24-pixel half-width hit
			// box around each arrow.
			if (mainPlugShowLogos)
			{
				i = 2;
			}
			else
			{
				i = 1;
			}
			for (buttons = 0; buttons < i; buttons++)
			{
				mainPlugCursor[buttons] = 0;
				if (mainApp.app == appDef.APP_KLONDIKE_FOREVER && !mainApp.touchUI)
				{
					if (mainMenuTrackIndex != mainPlugStart[0] && mainMenuTrackIndex != mainPlugStart[1])
					{
						if (mainMouseY > mainPlugArrowY[buttons] - 24 && mainMouseY < mainPlugArrowY[buttons] + 24)
						{
							if (mainMouseX > mainPlugArrowXL[buttons] - 24 && mainMouseX < mainPlugArrowXL[buttons] + 24)
							{
								mainPlugCursor[buttons] = 1;
							}
							else if (mainMouseX > mainPlugArrowXR[buttons] - 24 && mainMouseX < mainPlugArrowXR[buttons] + 24)
							{
								mainPlugCursor[buttons] = 2;
							}
						}
					}
				}
			}

			// The first matching case decides, so order matters: activity flags, a game-requested
			// 2D cursor and an off-screen mouse all show the cursor before the about link can hide
			// it. procSetCursor is called only when the wanted state differs from mainCursorOn.
			if (turnedMouseOn || turnedMouseOff)
			{
				newType = true;
			}
			else if (mainUse2DCursor)
			{
				newType = true;
			}
			else if (!mainScreenBounds.pointIsInside(mainMouseX, mainMouseY))
			{
				newType = true;
			}
			else if (mainCursorLinkOn)
			{
				newType = false;
			}
			else if (mainInSplash || mainAboutIsOn || mainInfoIsOn || mainNeedUICursor(mainMouseX, mainMouseY))
			{
				newType = true;
			}
			else if (mainApp.platform == appDef.PLAT_MAC && mainMouseX > mainScreenBounds.right - 16
				&& mainMouseY > mainScreenBounds.bottom - 16)
			{
				newType = true;
			}
			else
			{
				newType = false;
			}
			if (newType && !mainCursorOn)
			{
				mainCursorOn = true;
				mainSystemProcs.procSetCursor(true);
			}
			else if (!newType && mainCursorOn)
			{
				mainCursorOn = false;
				mainSystemProcs.procSetCursor(false);
			}

			mainIdleFireflies(mainCurTick);
			if (mainMenuTrackIndex == MAIN_MENU_PLAY_PEEK)
			{
				modifier = true;
			}
			// Only the first game's returned flags drive cursor, refresh and game-over handling;
			// the second game's result is ignored.
			buttons = mainGameInstance.gameIdle(mainCurTick, mainMouseX, mainMouseY, modifier, mainInSplash);
			if (mainGame2Instance != null)
			{
				mainGame2Instance.gameIdle(mainCurTick, mainMouseX, mainMouseY, modifier, mainInSplash);
			}

			if ((buttons & gameEngine.GAME_FLAG_2D_CURSOR) != 0)
			{
				mainUse2DCursor = true;
			}
			else
			{
				mainUse2DCursor = false;
			}

			if ((buttons & gameEngine.GAME_FLAG_REFRESH) != 0)
			{
				mainRefreshNeeded = true;
			}
			// A won or lost game is aborted right away, passing whether it was won.
			if ((buttons & (gameEngine.GAME_FLAG_GAME_LOST | gameEngine.GAME_FLAG_GAME_WON)) != 0)
			{
				mainAbortGame((buttons & gameEngine.GAME_FLAG_GAME_WON) != 0);
			}

			/* tweak */
			mainPulseValue = mainCurTick;
			// mainPulseValue becomes a triangle wave with period 32, folded and shifted into even
			// values from -4 to 4. Tick 37 gives 37 % 32 = 5, (5 - 8) / 2 = -1, and clearing bit 0
			// gives -2; tick 16 gives 4, tick 24 gives 0.
			if (mainPulseValue < 0)
			{
				mainPulseValue = -mainPulseValue;
			}
			mainPulseValue %= 32;
			if (mainPulseValue > 16)
			{
				mainPulseValue = 32 - mainPulseValue;
			}
			mainPulseValue = (mainPulseValue - 8) / 2;
			mainPulseValue &= ~1;
			/* one pulse */
			if (mainOnePulseStage == 1)
			{
				mainOnePulseValue -= 4;
				if (mainOnePulseValue <= -16)
				{
					mainOnePulseStage = 2;
				}
			}
			else if (mainOnePulseStage == 2)
			{
				mainOnePulseValue += 3;
				if (mainOnePulseValue >= 8)
				{
					mainOnePulseStage = 3;
				}
			}
			else if (mainOnePulseStage == 3)
			{
				mainOnePulseValue -= 2;
				if (mainOnePulseValue <= 0)
				{
					mainOnePulseStage = 0;
					mainOnePulseValue = 0;
				}
			}

			// A zero screen-saver tick is seeded with the current tick. Keeping the help view open
			// keeps refreshing it, so the camera never starts animating while help is read.
			if (mainScreenSaverTick == 0)
			{
				mainScreenSaverTick = mainCurTick;
			}
			if (mainMenuOpen && mainMenuSelection == MAIN_MENU_HELP && mainMenuHelpTopic == MAIN_MENU_HELP_VIEW)
			{
				mainScreenSaverTick = mainCurTick;
			}
			// Mouse movement or either system flag resets the idle timer and hides the auto-hidden
			// menu. The live camera comes back only outside the splash and when no menu selection
			// is active.
			if (mainMouseX != mainPrevMouseX || mainMouseY != mainPrevMouseY || turnedMouseOn || turnedMouseOff)
			{
				mainScreenSaverTick = mainCurTick;
				if (!mainInSplash)
				{
					if (!mainMenuOpen || mainMenuSelection < 0)
					{
						mainGameInstance.gameSetCamera(gameEngine.GMEYE_LIVE);
					}
				}
				mainTurnOffHideMenu();
				mainPrevMouseX = mainMouseX;
				mainPrevMouseY = mainMouseY;
			}
			else
			{
				// With no movement for 60 * 90 = 5400 ticks outside the splash, the game camera
				// switches to its animated view.
				if (!mainInSplash && mainCurTick > mainScreenSaverTick + 60 * 90)
				{
					mainGameInstance.gameSetCamera(gameEngine.GMEYE_ANIMATE);
				}
			}
		}

		/// <summary>
		/// One-time setup. It assumes the game instance and the arrays it fills (strings, menu
		/// rects, fireflies, sounds, pictures, water images) already exist. Order matters: rects
		/// are created before their tops are zeroed, and the screen setup runs before the card
		/// preferences are read.
		/// </summary>
		private void mainInit()
		{
			int i;

			if (mainApp.platform == appDef.PLAT_METRO)
			{
				mainStrUrls[0][2] = "ms-windows-store:PDP?PFN=PACKAGE_FAMILY_NAME_SOLITAIRE";
				mainStrUrls[1][2] = "ms-windows-store:PDP?PFN=PACKAGE_FAMILY_NAME_CRIBBAGE";
				mainStrUrls[3][2] = "ms-windows-store:PDP?PFN=PACKAGE_FAMILY_NAME_KLONDIKE";
				mainStrUrls[4][2] = "ms-windows-store:PDP?PFN=PACKAGE_FAMILY_NAME_EUCHRE";
			}
			// mainPlugInFront[1] takes a per-platform value from 0 to 4; platforms with no case
			// get 1, the same as Windows.
			if (mainApp.platform == appDef.PLAT_MAC || mainApp.platform == appDef.PLAT_MAS)
			{
				mainPlugInFront[1] = 0;
			}
			else if (mainApp.platform == appDef.PLAT_WIN)
			{
				mainPlugInFront[1] = 1;
			}
			else if (mainApp.platform == appDef.PLAT_METRO)
			{
				mainPlugInFront[1] = 2;
			}
			else if (mainApp.platform == appDef.PLAT_IOS)
			{
				mainPlugInFront[1] = 3;
			}
			else if (mainApp.platform == appDef.PLAT_DROID || mainApp.platform == appDef.PLAT_JAVA)
			{
				mainPlugInFront[1] = 4;
			}
			else
			{
				mainPlugInFront[1] = 1;
			}

			for (i = 0; i < MAIN_NUM_STRINGS; i++)
			{
				mainStrArray[i] = null;
			}

			if (mainApp.platform != appDef.PLAT_MAS && mainApp.platform != appDef.PLAT_IOS
				&& mainApp.platform != appDef.PLAT_DROID && mainApp.platform != appDef.PLAT_METRO
				&& mainApp.platform != appDef.PLAT_BLACK)
			{
				mainGLStringCopyright = new myString(mainGL.renderGL, mainStrings.getString(appStrings.APP_STR_MISC_COPYRIGHT), 9);
			}
			// The version text is drawn at size 24 on high-res screens or at 174 DPI and above,
			// else at 12. mainSetDPI stores 0 when highRes, so the high-res case is settled by the
			// first test.
			if (mainApp.highRes)
			{
				i = 24;
			}
			else if (mainDPI >= 174)
			{
				i = 24;
			}
			else
			{
				i = 12;
			}
			mainGLStringVersion = new myString(mainGL.renderGL, mainApp.version, i);
			mainStringTime = new myString(mainGL.renderGL, "0:00", 12, true);

			for (i = 0; i < MAIN_MENU_REAL_NUM; i++)
			{
				mainMenuRects[i] = new rectDef();
			}
			for (i = 0; i < 8; i++)
			{
				mainMenuNameRects[i] = new rectDef();
			}
			mainMenuRects[MAIN_MENU_SCREEN_480].top = 0;
			mainMenuRects[MAIN_MENU_SCREEN_600].top = 0;
			mainMenuRects[MAIN_MENU_SCREEN_768].top = 0;
			mainMenuRects[MAIN_MENU_AUDIO_MUTE].top = 0;
			mainMenuRects[MAIN_MENU_SPLASH_2].top = 0;
			mainMenuRects[MAIN_MENU_SPLASH_4].top = 0;
			mainMenuRects[MAIN_MENU_SPLASH_5].top = 0;
			mainMenuRects[MAIN_MENU_SPLASH_6].top = 0;
			mainMenuRects[MAIN_MENU_BACK_ANIMATE].top = 0;
			mainMenuRects[MAIN_MENU_PLUG_2].top = 0;
			mainMenuRects[MAIN_MENU_PLUG_3].top = 0;
			mainMenuRects[MAIN_MENU_PLUG_4].top = 0;
			mainMenuRects[MAIN_MENU_LOGO_2].top = 0;
			mainMenuRects[MAIN_MENU_LOGO_3].top = 0;

			mainAlertText = null;

			// Start in the splash with the animated camera. A nonzero auto-save setting is
			// normalised to 3.
			mainInSplash = true;
			mainGameInstance.gameSetCamera(gameEngine.GMEYE_ANIMATE);
			if (mainAutoSave != 0)
			{
				mainAutoSave = 3;
			}

			mainSetScreenSetup();
			// Phones default to the bigger card front and everything else to the normal one, but
			// saved preferences override both defaults. The number of back pictures then follows
			// the chosen back, 31 for the fire back.
			if (mainApp.platform == appDef.PLAT_DROID || mainApp.platform == appDef.PLAT_IOS)
			{
				engineGameCurFront = MAIN_FRONT_BIGGER;
			}
			else
			{
				engineGameCurFront = MAIN_FRONT_NORMAL;
			}
			engineGameCurBack = MAIN_BACK_WATER;
			engineGameNumBacks = MAIN_NUM_PIC_WATER;

			engineGameCurFront = mainPrefs.readInt32(mainStrPrefCardFront, engineGameCurFront);
			engineGameCurBack = mainPrefs.readInt32(mainStrPrefCardBack, engineGameCurBack);
			if (engineGameCurBack == MAIN_BACK_AIR)
			{
				engineGameNumBacks = MAIN_NUM_PIC_WATER;
			}
			else if (engineGameCurBack == MAIN_BACK_FIRE)
			{
				engineGameNumBacks = 31;
			}
			else
			{
				engineGameNumBacks = MAIN_NUM_PIC_WATER;
			}

			// The registration timer is turned off for platform codes 1, 4, 6 and 7. A stored
			// registration string is checked at once from step 0; with none saved the text is set
			// to an empty string and no check runs.
			if (mainApp.platform == 1 || mainApp.platform == 7
				|| mainApp.platform == 6 || mainApp.platform == 4)
			{
				mainRegTimerOn = false;
			}
			if (mainRegTimerOn && mainApp.app != 1)
			{
				mainRegText = mainPrefs.newReadString(mainStrPrefRegister, null);
				if (mainRegText == null)
				{
					mainRegText = "";
				}
				else
				{
					mainRegStep = 0;
					mainCheckReg();
				}
			}

			mainKeyModifier = false;
			// startTick 0 makes mainIdleFireflies seed a staggered start on each firefly's first
			// step.
			for (i = 0; i < 4; i++)
			{
				mainFireFlies[i] = new mainFireflyDef();
				mainFireFlies[i].startTick = 0;
				mainFireFlies[i].prevTick = 0;
			}
            for (i = 0; i < 5; i++)
            {
                mainSounds[i] = null;
                mainSoundTime[i] = 0;
            }
			for (i = 0; i < MAIN_MENU_NUM; i++)
			{
				mainDidLoadOnDemand[i] = false;
				mainMenuPics[i] = null;
			}
			for (i = 0; i < MAIN_NUM_PIC_WATER; i++)
			{
				engineGameImageWater[i] = null;
			}
		}

		#endregion

		#region public (main) ------

		/// <summary>
		/// Frees owned resources: game instances, vector, strings, rendered text, sounds, textures
		/// and pictures are disposed; rects, colours and other plain data are only dropped. Each
		/// block checks for null first, so a repeated call skips whatever is already released.
		/// </summary>
		public void dispose()
		{
			int i;

			if (mainGameInstance != null)
			{
				mainGameInstance.dispose();
				mainGameInstance = null;
			}
			if (mainGame2Instance != null)
			{
				mainGame2Instance.dispose();
				mainGame2Instance = null;
			}
			if (mainGames != null)
			{
				mainGames.dispose();
				mainGames = null;
			}
			if (mainVector != null)
			{
				mainVector.dispose();
				mainVector = null;
			}
			if (mainStrings != null)
			{
				mainStrings.dispose();
				mainStrings = null;
			}
			if (mainStringFPS != null)
			{
				mainStringFPS.dispose();
				mainStringFPS = null;
			}
			if (mainStrArray != null)
			{
				for (i = 0; i < MAIN_NUM_STRINGS; i++)
				{
					if (mainStrArray[i] != null)
					{
						mainStrArray[i].dispose();
						mainStrArray[i] = null;
					}
				}
				mainStrArray = null;
			}
			if (mainGLStringRules != null)
			{
				mainGLStringRules.dispose();
				mainGLStringRules = null;
			}
			if (mainGLStringScratch != null)
			{
				mainGLStringScratch.dispose();
				mainGLStringScratch = null;
			}
			if (mainGLStringMessage != null)
			{
				mainGLStringMessage.dispose();
				mainGLStringMessage = null;
			}
			if (mainGLStringAlert != null)
			{
				mainGLStringAlert.dispose();
				mainGLStringAlert = null;
			}
			if (mainGLStringResponse != null)
			{
				mainGLStringResponse.dispose();
				mainGLStringResponse = null;
			}
			if (mainGLStringAKA != null)
			{
				mainGLStringAKA.dispose();
				mainGLStringAKA = null;
			}
			if (mainGLStringStats != null)
			{
				mainGLStringStats.dispose();
				mainGLStringStats = null;
			}
			if (mainGLStringCopyright != null)
			{
				mainGLStringCopyright.dispose();
				mainGLStringCopyright = null;
			}
			if (mainGLStringVersion != null)
			{
				mainGLStringVersion.dispose();
				mainGLStringVersion = null;
			}
			if (mainStringTime != null)
			{
				mainStringTime.dispose();
				mainStringTime = null;
			}
			if (mainSounds != null)
			{
				for (i = 0; i < 5; i++)
				{
					if (mainSounds[i] != null)
					{
						mainSounds[i].dispose();
						mainSounds[i] = null;
					}
				}
				mainSounds = null;
			}

			if (mainSoundTime != null)
			{
				mainSoundTime = null;
			}
			if (mainTextureCards != null)
			{
				mainTextureCards.dispose();
				mainTextureCards = null;
			}
			if (mainTextureMenu != null)
			{
				mainTextureMenu.dispose();
				mainTextureMenu = null;
			}
			if (mainMenuPics != null)
			{
				for (i = 0; i < MAIN_MENU_NUM; i++)
				{
					if (mainMenuPics[i] != null)
					{
						mainMenuPics[i].dispose();
						mainMenuPics[i] = null;
					}
				}
				mainMenuPics = null;
			}
			if (engineGameImageWater != null)
			{
				for (i = 0; i < MAIN_NUM_PIC_WATER; i++)
				{
					if (engineGameImageWater[i] != null)
					{
						engineGameImageWater[i].dispose();
						engineGameImageWater[i] = null;
					}
				}
				engineGameImageWater = null;
			}
			if (mainPoly != null)
			{
				mainPoly.dispose();
				mainPoly = null;
			}
			if (mainScreenBounds != null)
			{
				mainScreenBounds = null;
			}
			if (mainPlayBounds != null)
			{
				mainPlayBounds = null;
			}
			if (mainGameBounds != null)
			{
				mainGameBounds = null;
			}
			if (mainSetupRect != null)
			{
				mainSetupRect = null;
			}
			if (mainAlertRect != null)
			{
				mainAlertRect = null;
			}
			if (mainAlertYRect != null)
			{
				mainAlertYRect = null;
			}
			if (mainAlertNRect != null)
			{
				mainAlertNRect = null;
			}
			if (mainFireFlies != null)
			{
				for (i = 0; i < 4; i++)
				{
					if (mainFireFlies[i] != null)
					{
						mainFireFlies[i] = null;
					}
				}
				mainFireFlies = null;
			}
			if (splashAnimDir != null)
			{
				splashAnimDir = null;
			}
			if (mainSplashOffsetX != null)
			{
				mainSplashOffsetX = null;
			}
			if (mainSplashOffsetY != null)
			{
				mainSplashOffsetY = null;
			}
			if (mainSplashCycleTarget != null)
			{
				mainSplashCycleTarget = null;
			}
			if (mainSplashCycleLoc != null)
			{
				mainSplashCycleLoc = null;
			}
			if (mainSplashColor != null)
			{
				mainSplashColor = null;
			}
			if (mainColorBlack != null)
			{
				mainColorBlack = null;
			}
			if (mainColorWhite != null)
			{
				mainColorWhite = null;
			}
			if (mainColorShadow50 != null)
			{
				mainColorShadow50 = null;
			}
			if (mainColorFirefly != null)
			{
				mainColorFirefly = null;
			}
			if (mainColorDimIcon != null)
			{
				mainColorDimIcon = null;
			}
			if (mainMenuDimColor2 != null)
			{
				mainMenuDimColor2 = null;
			}
			if (mainMenuBackColor != null)
			{
				mainMenuBackColor = null;
			}
			if (mainMenuTextColorHi != null)
			{
				mainMenuTextColorHi = null;
			}
			if (mainMenuTextColorLo != null)
			{
				mainMenuTextColorLo = null;
			}
			if (mainMenuInfoColor != null)
			{
				mainMenuInfoColor = null;
			}
			if (mainMenuIndicatorColor != null)
			{
				mainMenuIndicatorColor = null;
			}
			if (mainAlertColor != null)
			{
				mainAlertColor = null;
			}
			if (mainAlertTextColor != null)
			{
				mainAlertTextColor = null;
			}
			if (mainColorResponseF != null)
			{
				mainColorResponseF = null;
			}
			if (mainColorResponseS != null)
			{
				mainColorResponseS = null;
			}
			if (mainMenuRects != null)
			{
				for (i = 0; i < MAIN_MENU_REAL_NUM; i++)
				{
					if (mainMenuRects[i] != null)
					{
						mainMenuRects[i] = null;
					}
				}
				mainMenuRects = null;
			}
			if (mainMenuNameRects != null)
			{
				for (i = 0; i < 8; i++)
				{
					if (mainMenuNameRects[i] != null)
					{
						mainMenuNameRects[i] = null;
					}
				}
				mainMenuNameRects = null;
			}
			if (mainMenuGameLetters != null)
			{
				mainMenuGameLetters = null;
			}
			if (mainDidLoadOnDemand != null)
			{
				mainDidLoadOnDemand = null;
			}

			mainApp = null;

			mainSystemProcs = null;
			mainGL = null;
		}

		/// <summary>
		/// Releases graphics-side data but keeps every object, so the same objects can be loaded
		/// again. Unless mainPendForReal is set, only mainPendUnload is flagged and nothing is
		/// released yet. The string, picture and water arrays are indexed without a null check, so
		/// this must not run after dispose.
		/// </summary>
		public void mainUnload()
		{
			int i;

			if (!mainPendForReal)
			{
				mainPendUnload = true;
				return;
			}

			if (mainGameInstance != null)
			{
				mainGameInstance.unload();
			}
			if (mainGame2Instance != null)
			{
				mainGame2Instance.unload();
			}
			if (mainStringFPS != null)
			{
				mainStringFPS.trash(true, false, false);
			}
			for (i = 0; i < MAIN_NUM_STRINGS; i++)
			{
				if (mainStrArray[i] != null)
				{
					mainStrArray[i].trash(true, false, false);
				}
			}
			if (mainGLStringRules != null)
			{
				mainGLStringRules.trash(true, false, false);
			}
			if (mainGLStringScratch != null)
			{
				mainGLStringScratch.trash(true, false, false);
			}
			if (mainGLStringMessage != null)
			{
				mainGLStringMessage.trash(true, false, false);
			}
			if (mainGLStringAlert != null)
			{
				mainGLStringAlert.trash(true, false, false);
			}
			if (mainGLStringResponse != null)
			{
				mainGLStringResponse.trash(true, false, false);
			}
			if (mainGLStringAKA != null)
			{
				mainGLStringAKA.trash(true, false, false);
			}
			if (mainGLStringStats != null)
			{
				mainGLStringStats.trash(true, false, false);
			}
			if (mainGLStringCopyright != null)
			{
				mainGLStringCopyright.trash(true, false, false);
			}
			if (mainGLStringVersion != null)
			{
				mainGLStringVersion.trash(true, false, false);
			}
			if (mainStringTime != null)
			{
				mainStringTime.trash(true, false, false);
			}
			if (mainTextureCards != null)
			{
				mainTextureCards.unload();
			}
			if (mainTextureMenu != null)
			{
				mainTextureMenu.unload();
			}
			for (i = 0; i < MAIN_MENU_NUM; i++)
			{
				if (mainMenuPics[i] != null)
				{
					mainMenuPics[i].unload();
				}
			}
			for (i = 0; i < MAIN_NUM_PIC_WATER; i++)
			{
				if (engineGameImageWater[i] != null)
				{
					engineGameImageWater[i].unload();
				}
			}
		}

		/// <summary>
		/// Game state is handed to the preferences store only when a game is active, not from the
		/// splash.
		/// </summary>
		public void mainExit()
		{
			if (!mainInSplash)
			{
				mainGameInstance.gameExit(mainPrefs);
			}
		}

		/// <summary>
		/// Switching apps drops the two splash pictures from MAIN_MENU_SPLASH_1 and clears their
		/// load-on-demand flags so they load again, and disposes all cached strings. A running game
		/// is then aborted, the game is cleared to the bad state, and the splash and help text are
		/// shown.
		/// </summary>
		public void mainSetApp(appDef app)
		{
			int i;

			for (i = 0; i < 2; i++)
			{
				if (mainMenuPics[MAIN_MENU_SPLASH_1 + i] != null)
				{
					mainMenuPics[MAIN_MENU_SPLASH_1 + i].dispose();
					mainMenuPics[MAIN_MENU_SPLASH_1 + i] = null;
				}
				mainDidLoadOnDemand[MAIN_MENU_SPLASH_1 + i] = false;
			}
			for (i = 0; i < MAIN_NUM_STRINGS; i++)
			{
				if (mainStrArray[i] != null)
				{
					mainStrArray[i].dispose();
					mainStrArray[i] = null;
				}
			}

			if (!mainInSplash)
			{
				mainAbortGame(false);
			}
			mainGameInstance.gameSetGame(null, -99, solitaire.games.gameDef.GMST_BAD);
			mainDrawSplash(3);
			// Setting the hide time one tick in the past lets mainTurnOffHideMenu act at once.
			mainMenuHideTime = mainCurTick - 1;
			mainTurnOffHideMenu();
			mainMenuHelpTopic = MAIN_MENU_HELP_TEXT;
			mainSetHelpOn();
		}

		/// <summary>
		/// High-res mode stores 0, which turns off the DPI-based text sizing in mainInit.
		/// </summary>
		public void mainSetDPI(int dpi)
		{
			if (mainApp.highRes)
			{
				mainDPI = 0;
			}
			else
			{
				mainDPI = dpi;
			}
		}

		/// <summary>
		/// With maxBounds set, only the card texture is chosen: 10060 when both sides are at most
		/// 800, else 10050 (a 1024x768 screen gets 10050). The card texture reloads only when that
		/// ID changes, and the method returns without touching any bounds.
		/// </summary>
		public void mainSetScreenBounds(int top, int left, int bottom, int right, bool maxBounds)
		{
			int newVal1, i;

			if (maxBounds)
			{
				if ((right - left) <= 800
					&& (bottom - top) <= 800)
				{
					newVal1 = 10060;
				}
				else
				{
					newVal1 = 10050;
				}
				if (newVal1 != mainSetUpTextureID)
				{
					mainSetUpTextureID = newVal1;
					if (mainTextureCards != null)
					{
						mainTextureCards.setNewResource(mainSetUpTextureID + engineGameCurFront);
					}
				}
				return;
			}

			// An all-zero rect keeps the current screen bounds and just recomputes the layout. An
			// unchanged nonzero rect returns early and does nothing.
			if (top != 0 || left != 0 || bottom != 0 || right != 0)
			{
				/* check for no change */
				if (mainScreenBounds.top == top && mainScreenBounds.left == left
						&& mainScreenBounds.bottom == bottom && mainScreenBounds.right == right)
				{
					return;
				}
				mainScreenBounds.setRect(top, left, bottom, right);
			}
			mainPlayBounds.copyRect(mainScreenBounds);
			mainGameBounds.copyRect(mainScreenBounds);

			// On Metro every sound is stopped, disposed and reloaded after mySound.reinit, and the
			// play times reset to 0.
			if (mainApp.platform == appDef.PLAT_METRO)
			{
				for (i = 0; i < 5; i++)
				{
					if (mainSounds[i] != null)
					{
						mainSounds[i].stop();
						mainSounds[i].dispose();
						mainSounds[i] = null;
					}
					mainSoundTime[i] = 0;
				}
				mySound.reinit();
				for (i = 0; i < 5; i++)
				{
					if (mainSounds[i] == null)
					{
						mainSounds[i] = mainSystemProcs.newSoundFromResource("Sounds", mainStrSounds[i]);
					}
					if (mainSounds[i] != null)
					{
						mainSounds[i].load();
					}
				}
			}

			mainVector.vectorViewSet2DBounds(mainPlayBounds, mainScreenBounds, true);
			mainSetScreenSetup();

			/* force updated render strings (with new DPI) */
			if (mainGLStringAlert != null)
			{
				mainGLStringAlert.dispose();
				mainGLStringAlert = null;
			}
			if (mainGLStringAKA != null)
			{
				mainGLStringAKA.dispose();
				mainGLStringAKA = null;
			}
			if (mainGLStringStats != null)
			{
				mainGLStringStats.dispose();
				mainGLStringStats = null;
			}
			if (mainGLStringMessage != null)
			{
				mainGLStringMessage.dispose();
				mainGLStringMessage = null;
			}

			// The game rect is inset 3, 6 or 12 on each side for micro, small and normal setups.
			if (mainSetupMicro)
			{
				newVal1 = 3;
			}
			else if (mainSetupSmall)
			{
				newVal1 = 6;
			}
			else
			{
				newVal1 = 12;
			}
			mainGameBounds.inset(newVal1, newVal1);
			// On touch screens newVal1 becomes 12 minus the inset, so the icon strip is the same
			// size whatever the inset. With a small setup, a 48 icon and scale 1/1, the strip is
			// 12 + 48 + 6 = 66, taken from the left in landscape or from the bottom in portrait.
			if (mainSetupTouchUI)
			{
				newVal1 = 12 - newVal1;
				if (!mainSetupPortrait)
				{
					mainGameBounds.left += (12 + mainSetupSizeTouchIcon + newVal1) * mainSetupScaleNum / mainSetupScaleDen;
				}
				else
				{
					mainGameBounds.bottom -= (12 + mainSetupSizeTouchIcon + newVal1) * mainSetupScaleNum / mainSetupScaleDen;
				}
			}

			// With a second game, the first game's rect loses 40 percent of the screen width and
			// height at its right and bottom. It must be handed over before the
			// shift below.
			if (mainGame2Instance != null)
			{
				mainGameBounds.right -= mainScreenBounds.width() * 40 / 100;
				mainGameBounds.bottom -= mainScreenBounds.height() * 40 / 100;
			}
			if (mainGameInstance != null)
			{
				mainGameInstance.gameSetBounds(mainGameBounds);
			}
			if (mainGame2Instance != null)
			{
				// After undoing the shrink, the rect is shifted down-right by the same 40 percent;
				// on a 1000x800 screen the second game starts 400 right and 320 down and keeps the
				// original right and bottom edges.
				mainGameBounds.right += mainScreenBounds.width() * 40 / 100;
				mainGameBounds.bottom += mainScreenBounds.height() * 40 / 100;
				mainGameBounds.left += mainScreenBounds.width() * 40 / 100;
				mainGameBounds.top += mainScreenBounds.height() * 40 / 100;

				mainGame2Instance.gameSetBounds(mainGameBounds);
			}
		}

		#endregion
	}
}
