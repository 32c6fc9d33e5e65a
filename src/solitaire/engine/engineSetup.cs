/*
 * Loads menu textures lazily and turns the play-area size, platform and app into the layout flags,
 * scale ratio and icon sizes that the menu code reads. It also advances a registration check in
 * bounded steps. The mainSetup* fields computed here drive the later hit tests: which strips and
 * menu rectangles count as UI under the cursor depends on the touch, portrait, slider and Aspen
 * settings. Registration state lives in mainRegText, mainRegDigits, mainRegNumber, mainRegKey and
 * mainRegStep, which mainCheckReg and its two per-character verifiers share across calls, with
 * mainRegTimerOn asking for more calls. The help view and its timed hide are kept in step with the
 * camera and cursor, and a tick-driven spring distorts an icon's rectangle for a short animation.
 */
namespace solitaire.engine
{
	using System.Drawing;
	using System.Windows.Forms;
	using OpenTK;
	using OpenTK.Graphics.OpenGL;
	using System.Threading;
	using Microsoft.Win32;
	

	internal partial class engine
	{
		/// <summary>
		/// Builds each image at most once per icon ID. Aliases first fold many option icons onto
		/// shared check, radio, scroll and thumb IDs. IDs below MAIN_MENU_KLONDIKE_START or outside
		/// the table are ignored, and the mainDidLoadOnDemand flag blocks repeats. Images are built
		/// on mainGL.renderGL from a texture set name and a numeric resource ID.
		/// </summary>
		private void mainLoadOnDemand(int menuIconID)
		{
			int		temp;

			// Substitutions.
			// This big group of substitutions allows us
			// to code only half the states,
			// because otherwise Radio/Check and On/Off
			// would take two extra states each.
			if (menuIconID == MAIN_MENU_PLAY_PEEK)
				menuIconID = MAIN_MENU_HELP_VIEW;
			// Scroll and thumb pieces of the help and audio sliders reuse the images of the game
			// and undo sliders.
			if (menuIconID == MAIN_MENU_HELP_SCROLL)
				menuIconID = MAIN_MENU_GAME_SCROLL;
			if (menuIconID == MAIN_MENU_HELP_THUMB)
				menuIconID = MAIN_MENU_GAME_THUMB;
			if (menuIconID == MAIN_MENU_AUDIO_SCROLL)
				menuIconID = MAIN_MENU_UNDO_SCROLL;
			if (menuIconID == MAIN_MENU_AUDIO_THUMB)
				menuIconID = MAIN_MENU_UNDO_THUMB;
			// Every animation and preference toggle is drawn with the shared check-on image, whose
			// check-off pair is then loaded alongside it.
			if (menuIconID == MAIN_MENU_ANIMATE_BACKGROUND)
				menuIconID = MAIN_MENU_PREF_CHECK_ON;
			if (menuIconID == MAIN_MENU_ANIMATE_CARD_BACK)
				menuIconID = MAIN_MENU_PREF_CHECK_ON;
			if (menuIconID == MAIN_MENU_ANIMATE_FOUNDATION)
				menuIconID = MAIN_MENU_PREF_CHECK_ON;
			if (menuIconID == MAIN_MENU_ANIMATE_FIRE_FLIES)
				menuIconID = MAIN_MENU_PREF_CHECK_ON;

			if (menuIconID == MAIN_MENU_PREF_EASY_MODE)
				menuIconID = MAIN_MENU_PREF_CHECK_ON;
			if (menuIconID == MAIN_MENU_PREF_AUTO_PLAY)
				menuIconID = MAIN_MENU_PREF_CHECK_ON;
			if (menuIconID == MAIN_MENU_PREF_PLAY_FROM_FOUN)
				menuIconID = MAIN_MENU_PREF_CHECK_ON;
			if (menuIconID == MAIN_MENU_PREF_FLIP_ANIMATION)
				menuIconID = MAIN_MENU_PREF_CHECK_ON;
			if (menuIconID == MAIN_MENU_PREF_TWO_STEP)
				menuIconID = MAIN_MENU_PREF_CHECK_ON;
			if (menuIconID == MAIN_MENU_PREF_AUTO_FLIP)
				menuIconID = MAIN_MENU_PREF_CHECK_ON;
			if (menuIconID == MAIN_MENU_PREF_SHOW_MOVES)
				menuIconID = MAIN_MENU_PREF_CHECK_ON;
			if (menuIconID == MAIN_MENU_PREF_FRAME_CARDS)
				menuIconID = MAIN_MENU_PREF_CHECK_ON;
			if (menuIconID == MAIN_MENU_PREF_MUTE_AUDIO)
				menuIconID = MAIN_MENU_PREF_CHECK_ON;

			// Turn, redeal and build choices are radio items and map to the shared radio-on image,
			// whose off pair is loaded alongside it.
			if (menuIconID == MAIN_MENU_GAME_TURN_1)
				menuIconID = MAIN_MENU_PREF_RADIO_ON;
			if (menuIconID == MAIN_MENU_GAME_TURN_2)
				menuIconID = MAIN_MENU_PREF_RADIO_ON;
			if (menuIconID == MAIN_MENU_GAME_TURN_3)
				menuIconID = MAIN_MENU_PREF_RADIO_ON;
			if (menuIconID == MAIN_MENU_GAME_REDEAL_0)
				menuIconID = MAIN_MENU_PREF_RADIO_ON;
			if (menuIconID == MAIN_MENU_GAME_REDEAL_1)
				menuIconID = MAIN_MENU_PREF_RADIO_ON;
			if (menuIconID == MAIN_MENU_GAME_REDEAL_2)
				menuIconID = MAIN_MENU_PREF_RADIO_ON;
			if (menuIconID == MAIN_MENU_GAME_REDEAL_3)
				menuIconID = MAIN_MENU_PREF_RADIO_ON;
			if (menuIconID == MAIN_MENU_GAME_REDEAL_INF)
				menuIconID = MAIN_MENU_PREF_RADIO_ON;
			if (menuIconID == MAIN_MENU_GAME_BUILD_ALT)
				menuIconID = MAIN_MENU_PREF_RADIO_ON;
			if (menuIconID == MAIN_MENU_GAME_BUILD_SUIT)
				menuIconID = MAIN_MENU_PREF_RADIO_ON;

			// IDs below MAIN_MENU_KLONDIKE_START leave here, before any flag or image is touched.
			if (menuIconID < MAIN_MENU_KLONDIKE_START)
				return;

			// Guards the index into mainDidLoadOnDemand and mainMenuPics.
			if (menuIconID < 0 || menuIconID >= MAIN_MENU_NUM)
				return;

			if (mainDidLoadOnDemand[menuIconID] == true)
				return;

			// The flag is set before the paired loads below. So when CHECK_ON loads CHECK_OFF and
			// that call asks for CHECK_ON again, the second call returns at the flag check instead
			// of recursing without end.
			mainDidLoadOnDemand[menuIconID] = true;

			// A toggle's on and off images are loaded together, so switching the toggle never
			// meets an unloaded image.
			if (menuIconID == MAIN_MENU_HELP_CHECK_ON)
				mainLoadOnDemand(MAIN_MENU_HELP_CHECK_OFF);
			else if (menuIconID == MAIN_MENU_HELP_CHECK_OFF)
				mainLoadOnDemand(MAIN_MENU_HELP_CHECK_ON);

			if (menuIconID == MAIN_MENU_PREF_CHECK_ON)
				mainLoadOnDemand(MAIN_MENU_PREF_CHECK_OFF);
			else if (menuIconID == MAIN_MENU_PREF_CHECK_OFF)
				mainLoadOnDemand(MAIN_MENU_PREF_CHECK_ON);

			if (menuIconID == MAIN_MENU_PREF_RADIO_ON)
				mainLoadOnDemand(MAIN_MENU_PREF_RADIO_OFF);
			else if (menuIconID == MAIN_MENU_PREF_RADIO_OFF)
				mainLoadOnDemand(MAIN_MENU_PREF_RADIO_ON);

			if (menuIconID == MAIN_MENU_ABOUT)
				mainMenuPics[MAIN_MENU_ABOUT] =
					new tools.common.image(
							mainGL.renderGL,
							"Textures/Splash",
							10230,
							true,
							false);
			else if (menuIconID == MAIN_MENU_CURSOR)
				mainMenuPics[MAIN_MENU_CURSOR] =
					new tools.common.image(
							mainGL.renderGL,
							"Textures/Main",
							10148,
							true,
							false);
			else if (menuIconID == MAIN_MENU_ALERT)
				mainMenuPics[MAIN_MENU_ALERT] =
					new tools.common.image(
							mainGL.renderGL,
							"Textures/Main",
							10138,
							true,
							false);
			else if (menuIconID == MAIN_MENU_FIREFLY)
				mainMenuPics[MAIN_MENU_FIREFLY] =
					new tools.common.image(
							mainGL.renderGL,
							"Textures/Main",
							10140,
							true,
							false);

			else if (menuIconID == MAIN_MENU_FONT)
				mainMenuPics[MAIN_MENU_FONT] =
					new tools.common.image(
							mainGL.renderGL,
							"Textures/Main",
							10300,
							true,
							false);

			else if (menuIconID >= MAIN_MENU_SPLASH_1 &&
					menuIconID <= MAIN_MENU_SPLASH_7)
			{
				// Offset of this splash within SPLASH_1..SPLASH_7, from 0 to 6.
				temp =
					menuIconID - MAIN_MENU_SPLASH_1;

				// Only the first two splash offsets differ by app. For the Euchre app, offset 1
				// gives 1 + 12 = 13 and resource 10213. Other apps and later offsets use 10200
				// plus the plain offset.
				if (temp < 2)
				{
					if (mainApp.app == appDef.APP_KLONDIKE_FOREVER)
						temp += 10;
					else if (mainApp.app == appDef.APP_EUCHRE_FOREVER)
						temp += 12;
					else if (mainApp.app == appDef.APP_CRIBBAGE_FOREVER)
						temp += 14;
				}

				mainMenuPics[menuIconID] =
					new tools.common.image(
							mainGL.renderGL,
							"Textures/Splash",
							10200 +
								temp,
							true,
							false);
			}
			else if (menuIconID >= MAIN_MENU_PLUG_1 &&
					menuIconID <= MAIN_MENU_PLUG_5)
			{
				// The resource is 10260 plus the offset from PLUG_1, so an ID two past PLUG_1
				// loads 10262.
				temp =
					menuIconID - MAIN_MENU_PLUG_1;
				mainMenuPics[menuIconID] =
					new tools.common.image(
							mainGL.renderGL,
							"Textures/Plugs",
							10260 +
								temp,
							true,
							false);
			}
			else if (menuIconID >= MAIN_MENU_LOGO_1 &&
					menuIconID <= MAIN_MENU_LOGO_5)
			{
				// Logos use the same scheme, starting from 10270 in the Plugs texture set.
				temp =
					menuIconID - MAIN_MENU_LOGO_1;
				mainMenuPics[menuIconID] =
					new tools.common.image(
							mainGL.renderGL,
							"Textures/Plugs",
							10270
								+ temp,
							true,
							false);
			}
			else if (menuIconID == MAIN_MENU_SPEECH_BALLOON)
				mainMenuPics[MAIN_MENU_SPEECH_BALLOON] =
					new tools.common.image(
							mainGL.renderGL,
							"Textures/Main",
							10198,
							true,
							false);
			else if (menuIconID == MAIN_MENU_TEXT_BUTTON)
				mainMenuPics[MAIN_MENU_TEXT_BUTTON] =
					new tools.common.image(
							mainGL.renderGL,
							"Textures/Register",
							17068,
							true,
							false);
			else if (menuIconID == MAIN_MENU_REG_UNLOCK)
				mainMenuPics[MAIN_MENU_REG_UNLOCK] =
					new tools.common.image(
							mainGL.renderGL,
							"Textures/Register",
							17070,
							true,
							false);

			else if (menuIconID >= MAIN_MENU_CLOSE &&
					menuIconID < MAIN_MENU_ICON_NUM)
			{
				// Generic menu icons derive their resource ID from the icon ID in steps of two.
				temp = menuIconID;
				int whichMenu = 17000;
				// For icons after MAIN_MENU_CARD_BACKS the base drops by 2. The icon just after
				// card backs therefore takes resource 17000 + 2 * MAIN_MENU_CARD_BACKS, the slot
				// card backs would have had, while card backs itself loads a fixed 17098.
				if (temp > MAIN_MENU_CARD_BACKS)
					whichMenu -= 2;
				// Game-specific icons past MAIN_MENU_KLONDIKE_START number from 17800: the first
				// one after it loads 17800 and the third loads 17804.
				if (temp > MAIN_MENU_KLONDIKE_START)
				{
					mainMenuPics[temp] =
						new tools.common.image(
								mainGL.renderGL,
								"Textures/Menus",
								17800 +
									(temp - MAIN_MENU_KLONDIKE_START - 1) * 2,
								true,
								false);
				}
				else if (mainMacGameStore == true &&
						temp == MAIN_MENU_TEXT_BUTTON)
				{
					mainMenuPics[temp] = new tools.common.image(
							mainGL.renderGL,
							"Textures/Menus",
							whichMenu +
							100 + temp * 2,
							true,
							false);
				}
				else if (temp == MAIN_MENU_GAME_ALT_LETTERS)
				{
					// The alternate letters icon loads the GAME_LETTERS slot plus 100.
					mainMenuPics[temp] = new tools.common.image(
							mainGL.renderGL,
							"Textures/Menus",
							whichMenu + 100 +
							MAIN_MENU_GAME_LETTERS * 2,
							true,
							false);
				}
				else if (temp == MAIN_MENU_CARD_BACKS)
				{
					mainMenuPics[temp] = new tools.common.image(
							mainGL.renderGL,
							"Textures/Menus",
							17098,
							true,
							false);
				}
				else
				{
					// Default slot: with base 17000, an icon ID of 5 would load 17010.
					mainMenuPics[temp] = new tools.common.image(
							mainGL.renderGL,
							"Textures/Menus",
							whichMenu + temp * 2,
							true,
							false);
				}
			}
			else if (menuIconID == MAIN_MENU_BACKGROUND)
				mainMenuPics[MAIN_MENU_BACKGROUND] =
					new tools.common.image(
							mainGL.renderGL,
							"Textures/Main",
							10130,
							true,
							false);
			else if (menuIconID == MAIN_MENU_HELP_COMMANDS)
				mainMenuPics[MAIN_MENU_HELP_COMMANDS] =
					new tools.common.image(
							mainGL.renderGL,
							"Textures/Menu",
							10240,
							true,
							false);
			else if (menuIconID == MAIN_MENU_AUTHOR)
				mainMenuPics[MAIN_MENU_AUTHOR] =
					new tools.common.image(
							mainGL.renderGL,
							"Textures/Main",
							17999,
							true,
							false);
		} // mainLoadOnDemand(MainMenu menuIconID)

		/// <summary>
		/// Recomputes the mainSetup* layout fields from mainPlayBounds, the DPI, the app, the
		/// platform and the current menu state. The hit tests in mainNeedUICursor read the sizes,
		/// flags and anchoring choices set here.
		/// </summary>
		private void mainSetScreenSetup()
		{
			// -------------
			// Base factors.
			// -------------
			mainSetupRect.copyRect(mainPlayBounds);

			// Portrait is chosen below when the height is at least 4/5 of the width: 1000x800
			// gives 800 >= 800 and is portrait, while 1280x800 would need 1024 and is landscape.
			// If both sides are under 440, the area is always landscape.
			mainSetupWidth =
				mainSetupRect.width();
			mainSetupHeight =
				mainSetupRect.height();

			// ---------------------
			// Size-general factors.
			// ---------------------
			// Default.
			mainSetupSmall =
				mainSetupMicro = false;

			// Either side under 480 marks small, and under 320 also micro, so micro always implies
			// small; e.g. 800x400 is small but not micro.
			if (mainSetupHeight < 480 ||
				mainSetupWidth < 480)
				mainSetupSmall = true;
			if (mainSetupHeight < 320 ||
				mainSetupWidth < 320)
				mainSetupMicro = true;

			// Determine portrait vs. landscape.
			if (mainSetupHeight < 440 &&
					mainSetupWidth < 440)
			{
				// This is too small.
				// The play area is square.
				// This will cause the play area to be landscape.
				mainSetupPortrait = false;
			}
			else if (mainSetupHeight >=
						((mainSetupWidth * 4) / 5))
			{
				// This will cause the play area to be portrait.
				mainSetupPortrait = true;
			}
			else
			{
				// This will cause the play area to be landscape.
				mainSetupPortrait = false;
			}

			// Gigantic rendering.
			if (mainSetupSmall == true)
			{
				// Super rendering needs a non-small area, a high-resolution app and one side at
				// least 4/3 of the other. 1600x1200 qualifies since 1600 >= 1600; 1000x900 does
				// not.
				mainSetupSuper = false;
			}
			else if (mainApp.highRes == false)
			{
				mainSetupSuper = false;
			}
			else if (mainSetupHeight >=
						((mainSetupWidth * 4) / 3))
			{
				mainSetupSuper = true;
			}
			else if (mainSetupWidth >=
						((mainSetupHeight * 4) / 3))
			{
				mainSetupSuper = true;
			}
			else
			{
				mainSetupSuper = false;
			}

			// Scaling factor for UI.
			// Going with with aspect ratios seems to
			// give more pixel density, as that's the
			// standard.
			// Don't go any higher than 100%.
			// Pixel density fills up the desktop AND
			// the play area.
			// We'll scale down for screens going lower
			// than that value, since the UI cannot fit.
			// The desktop will have too much margin.
			// Micro is 3/9 or 1/3.  Don't use pixel density.
			// Small is 4/8 or 1/2.  Don't use pixel density.
			// Else, use the larger model, which is all
			// the way up in 175%, or the smaller models,
			// at 150% and 125%.
			// Limiting to 800x600 means a normal 100%.
			if (mainSetupMicro == true)
			{
				// The UI scale is the fraction mainSetupScaleNum / mainSetupScaleDen; micro fixes
				// it at one third and small at one half.
				mainSetupScaleNum = 3;
				mainSetupScaleDen = 9;
			}
			else if (mainSetupSmall == true)
			{
				mainSetupScaleNum = 4;
				mainSetupScaleDen = 8;
			}
			else
			{
				if (mainSetupPortrait == true)
				{
					// Portrait scales by width against 800 and landscape by height against 600,
					// capped at 1 by the clamp below. A 1024x500 landscape area gives 500/600.
					mainSetupScaleNum = mainSetupWidth;
					mainSetupScaleDen = 800;
				}
				else
				{
					mainSetupScaleNum = mainSetupHeight;
					mainSetupScaleDen = 600;
				}

				if (mainSetupScaleNum > mainSetupScaleDen)
				{
					mainSetupScaleNum = mainSetupScaleDen;
				}
				// 4K.
				if (mainDPI >= 240 &&
					mainSetupWidth >= 1600 &&
					mainSetupHeight >= 1120)
				{
					// Each tier below sets the numerator to 175, 150 or 125 percent of the
					// denominator, replacing the clamped value. These tiers and the generic
					// fallback are the only way the ratio exceeds 1, and each size tier is tested
					// in both orientations.
					mainSetupScaleNum = (mainSetupScaleDen * 175) / 100;
				}
				else if (mainDPI >= 240 &&
						mainSetupWidth >= 1120 &&
						mainSetupHeight >= 1600)
				{
					mainSetupScaleNum = (mainSetupScaleDen * 175) / 100;
				}
				// HiDPI laptops.
				else if (mainDPI >= 174 &&
						mainSetupWidth >= 1440 &&
						mainSetupHeight >= 960)
				{
					mainSetupScaleNum = (mainSetupScaleDen * 150) / 100;
				}
				else if (mainDPI >= 174 &&
						mainSetupWidth >= 960 &&
						mainSetupHeight >= 1440)
				{
					mainSetupScaleNum = (mainSetupScaleDen * 150) / 100;
				}
				// 1610.
				else if (mainDPI >= 174 &&
						mainSetupWidth >= 1024 &&
						mainSetupHeight >= 768)
				{
					mainSetupScaleNum = (mainSetupScaleDen * 125) / 100;
				}
				else if (mainDPI >= 174 &&
						mainSetupWidth >= 768 &&
						mainSetupHeight >= 1024)
				{
					mainSetupScaleNum = (mainSetupScaleDen * 125) / 100;
				}
				// Generic fallback.
				else if (mainSetupWidth > 1920 &&
						mainSetupHeight > 1200)
				{
					// Without the DPI, very large areas still get 150%: at low DPI a 2560x1440
					// landscape area ends at 900/600.
					mainSetupScaleNum = (mainSetupScaleDen * 150) / 100;
				}
				else if (mainSetupWidth > 1200 &&
						mainSetupHeight > 1920)
				{
					mainSetupScaleNum = (mainSetupScaleDen * 150) / 100;
				}
			}

			// Buttons.
			// Size-general factors.
			if (mainSetupMicro == true)
			{
				mainSetupSizeSmallIcon = 96;
				mainSetupSizeTouchIcon = 96;

				mainSetupSizeTinyMargin = 3;
				mainSetupSizeSmallMargin = 9;
				mainSetupSizeBigMargin = 9;
			}
			else if (mainSetupSmall == true)
			{
				mainSetupSizeSmallIcon = 96;
				mainSetupSizeTouchIcon = 96;

				mainSetupSizeTinyMargin = 4;
				mainSetupSizeSmallMargin = 8;
				mainSetupSizeBigMargin = 8;
			}
			else
			{
				// If we're over 1, go with the full buttons.
				if (mainSetupScaleNum > mainSetupScaleDen)
				{
					// Above a ratio of 1, icons keep their full 64 and 80 sizes.
					mainSetupSizeSmallIcon = 64;
					mainSetupSizeTouchIcon = 80;
				}
				else
				{
					// Round the integer division to the nearest value.
					mainSetupSizeSmallIcon =
						(64 *
							mainSetupScaleDen +
								mainSetupScaleNum / 2) /
									mainSetupScaleNum;
					// Both sizes are divided by the ratio with rounding, so a smaller scale asks
					// for larger unscaled icons. At 500/600, small is (38400+250)/500 = 77 and
					// touch is (48000+250)/500 = 96; at exactly 1 they stay 64 and 80.
					mainSetupSizeTouchIcon =
						(80 *
							mainSetupScaleDen +
								mainSetupScaleNum / 2) /
									mainSetupScaleNum;
				}

				// Margins for the normal size; small and micro use 8 or 9 for both the small and
				// the big margin.
				mainSetupSizeTinyMargin = 4;
				mainSetupSizeSmallMargin = 8;
				mainSetupSizeBigMargin = 12;
			}
			// Size-specific factors.
			// Big is always 128 in my engine.
			mainSetupSizeBigIcon = 128;

			// Touch-UI generic, via settings.
			if (mainApp.touchUI == true ||
				mainSetupSmall == true ||
					mainGameInstance.gameGetPreference(
						gameEngine.GAME_PREF_TOUCH_UI) == true)
				mainSetupTouchUI = true;
			else
				mainSetupTouchUI = false;

			// No scaling value conversions.
			if (mainApp.platform == appDef.PLAT_DROID ||
				mainApp.platform == appDef.PLAT_IOS ||
				mainApp.platform == appDef.PLAT_METRO)
				mainSetupNoScaling = true;
			else
				mainSetupNoScaling = false;

			// Aspen icons and Undo slider. Mutually exclusive.
			// Aspen icons are default by device.
			// Undo slider just shows up.
			if (mainInSplash == true ||
				(mainMenuOpen == true &&
					mainMenuSelection >= 0))
			{
				// The splash or an open submenu shows no Aspen icons, undo slider or peek icon. An
				// open menu with no selection shows only the undo slider: value 2 at the top in
				// touch landscape, 1 at the bottom otherwise. Outside menus, touch UI gets the
				// Aspen and peek icons.
				mainSetupAddAspenIcons = false;
				mainSetupAddUndoSlider = 0;
				mainSetupAddPeekIcon = false;
			}
			else if (mainMenuOpen == true &&
						mainMenuSelection < 0)
			{
				mainSetupAddAspenIcons = false;
				if (mainSetupTouchUI == true &&
					mainSetupPortrait == false)
				{
					// Sideways, at top.
					mainSetupAddUndoSlider = 2;
				}
				else
				{
					// At bottom.
					mainSetupAddUndoSlider = 1;
				}
				mainSetupAddPeekIcon = false;
			}
			else if (mainSetupTouchUI == true)
			{
				mainSetupAddAspenIcons = true;
				mainSetupAddUndoSlider = 0;
				mainSetupAddPeekIcon = true;
			}
			else
			{
				mainSetupAddAspenIcons = false;
				mainSetupAddUndoSlider = 0;
				mainSetupAddPeekIcon = false;
			}

			// Limited instead of fullscreen.
			if (mainApp.app == appDef.APP_EUCHRE_FOREVER ||
				mainApp.app == appDef.APP_CRIBBAGE_FOREVER)
				mainSetupLimitedOptions = true;
			else
				mainSetupLimitedOptions = false;

			// Platform-specific aspects.
			// Don't show Card Backs index.
			// Also disallow.
			if (mainApp.platform == appDef.PLAT_DROID ||
				mainApp.platform == appDef.PLAT_IOS ||
				mainApp.platform == appDef.PLAT_METRO)
				mainSetupOmitCardBacks = false;
			else
				mainSetupOmitCardBacks = !mainSetupSmall;

			// Don't show Normal Screen.
			mainSetupOmitFullScreen = !mainSetupOmitCardBacks;

			// Don't show Help Modes.
			// Also disallow.
			if (mainApp.touchUI == true)
				mainSetupOmitHelpModes = true;
			else if (mainApp.app == appDef.APP_EUCHRE_FOREVER ||
					mainApp.app == appDef.APP_CRIBBAGE_FOREVER)
				mainSetupOmitHelpModes = true;
			else
				mainSetupOmitHelpModes = mainSetupSmall;

			// Don't show Scrollbar.
			mainSetupOmitScrollbar = mainApp.touchUI || mainSetupSmall;

			// Game scrollbar, only when wide enough and not touch.
			if ((mainSetupWidth >= 960 ||
					mainSetupWidth > (mainSetupHeight *
										16) / 10) &&
				mainApp.touchUI == false)
			{
				// The game scrollbar needs a non-touch app and either a width of 960 or more or an
				// aspect wider than 16:10; 900x500 qualifies because 900 > 800.
				mainSetupGameScrollOn = true;
			}
			else
			{
				mainSetupGameScrollOn = false;
			}

			// Store platforms, remove Register.
			if (mainApp.platform == 1 ||
					mainApp.platform == 7 ||
					mainApp.platform == 6 ||
					mainApp.platform == 4)
			{
				// For these four platform values Register is dropped. A heading limit of
				// MAIN_MENU_KEY falls back to MAIN_MENU_HELP, so the top-right heading loop in
				// mainNeedUICursor stops at Help.
				mainSetupOmitRegister = true;
				if (mainMenuMaxHeading == MAIN_MENU_KEY)
					mainMenuMaxHeading = MAIN_MENU_HELP;
			}
			// Others, remove Register only when small.
			else
			{
				// Elsewhere Register is dropped only on small areas.
				mainSetupOmitRegister = mainSetupSmall;
			}

			// Recopies the play bounds at the end, with the sizes taken as edge differences, so
			// mainSetupRect and the sizes leave this method matching mainPlayBounds.
			mainSetupRect.copyRect(mainPlayBounds);

			mainSetupWidth =
				mainSetupRect.right - mainSetupRect.left;
			mainSetupHeight =
				mainSetupRect.bottom - mainSetupRect.top;
		} // mainSetScreenSetup()

		/// <summary>
		/// Checks the character of mainRegText at index against the one expected from its parsed
		/// value and mainRegKey. It first chooses letter or digit: values 0 and 1 are always
		/// letters, odd indexes are digits when the key divides by 3, and otherwise the value is a
		/// letter when its parity matches the index's.
		/// </summary>
		private void MAIN_REG_VERIFY_00_15_A(int index)
		{
			if (mainRegDigits[index] == 0 ||
				mainRegDigits[index] == 1)
			{
				mainRegUseAlpha = 1;
			}
			else if ((index & 1) != 0 &&
						mainRegKey % 3 == 0)
			{
				mainRegUseAlpha = 0;
			}
			else if ((mainRegDigits[index] & 1) ==
						(index & 1))
			{
				mainRegUseAlpha = 1;
			}
			else
			{
				mainRegUseAlpha = 0;
			}

			if (mainRegUseAlpha != 0)
			{
				if (mainRegDigits[index] < 4 &&
						((mainRegKey +
							mainRegDigits[index]) & 2) != 0)
				{
					// Letters come from one of three bands: base 85 for values under 4 when bit 1
					// of key+value is set, base 65 when key+value and key mod (index+1) share
					// parity, and base 75 otherwise.
					mainRegUseAlpha = 85 + mainRegDigits[index];
				}
				else if (((mainRegKey +
							mainRegDigits[index]) & 1) ==
						((mainRegKey %
							(index + 1)) & 1))
				{
					mainRegUseAlpha = 65 + mainRegDigits[index];
				}
				else
				{
					mainRegUseAlpha = 75 + mainRegDigits[index];
				}

				// The two increments skip the two codes that mainCheckReg removes with its
				// decrements, so the mapping here inverts that parsing.
				if (mainRegUseAlpha >= 73)
					mainRegUseAlpha++;
				if (mainRegUseAlpha >= 79)
					mainRegUseAlpha++;
			}
			else
			{
				// A digit is expected as 48 plus its value, which is the character code of that
				// digit.
				mainRegUseAlpha = 48 + mainRegDigits[index];
			}

			if (mainRegUseAlpha != mainRegText[index])
			{
				// A mismatch clears mainRegNumber and sets the step to 26.
				mainRegNumber = 0; mainRegStep = 26;
			}
		}
		/// <summary>
		/// Makes the same letter-or-digit and band choice as MAIN_REG_VERIFY_00_15_A, with the
		/// tests in another order.
		/// </summary>
		private void MAIN_REG_VERIFY_00_15_B(int index)
		{
			if (mainRegDigits[index] > 1)
			{
				if (mainRegKey % 3 == 0 && (index & 1) != 0)
				{
					mainRegUseAlpha = 0;
				}
				else if ((mainRegDigits[index] & 1) ==
							(index & 1))
				{
					mainRegUseAlpha = 1;
				}
				else
				{
					mainRegUseAlpha = 0;
				}
			}
			else
			{
				mainRegUseAlpha = 1;
			}

			if (mainRegUseAlpha == 0)
			{
				mainRegUseAlpha = 48 + mainRegDigits[index];
			}
			else
			{
				if (((mainRegKey + mainRegDigits[index]) & 2) != 0 &&
						mainRegDigits[index] < 4)
				{
					mainRegUseAlpha = 85 + mainRegDigits[index];
				}
				else if (((mainRegKey % (index + 1)) & 1) ==
							((mainRegDigits[index] +
								mainRegKey) & 1))
				{
					mainRegUseAlpha = 65 + mainRegDigits[index];
				}
				else
				{
					mainRegUseAlpha = mainRegDigits[index] + 75;
				}

				if (mainRegUseAlpha >= 73)
					mainRegUseAlpha++;
				if (mainRegUseAlpha >= 79)
					mainRegUseAlpha++;
			}

			if (mainRegText[index] != mainRegUseAlpha)
			{
				// On a mismatch this variant lowers the parsed value at index and sets the step to
				// MAIN_NUM_STRINGS instead of clearing mainRegNumber.
				mainRegDigits[index]--;
				mainRegStep = MAIN_NUM_STRINGS;
			}
		}

		// Call this to update the registration check.
		// It runs at most 256 steps each time.
		// The process will complete within 1 cycle typically.
		private void mainCheckReg()
		{
			int		initial;
			int		phase;
			int		temp;
			int		i;

			// initial and phase are per-app XOR constants; app 0 and any unlisted app share one
			// pair.
			if (mainApp.app == 0)
			{
				initial = 3681729;
				phase = 8549187;
			}
			else if (mainApp.app == 3)
			{
				initial = 3859671;
				phase = 8165427;
			}
			else if (mainApp.app == 2)
			{
				initial = 3058642;
				phase = 8712934;
			}
			else
			{
				initial = 3681729;
				phase = 8549187;
			}

			// Each of the up to 256 passes runs the step checks in order, so one pass can advance
			// several steps. mainRegStep persists between calls, so work resumes where it stopped.
			for (i = 0; i < 256; i++)
			{
				if (mainRegStep >= 0 &&
					mainRegStep <= 15)
				{
					// Steps 0 to 15 parse one character each into mainRegDigits: a digit becomes 0
					// to 9, and a missing character becomes 0.
					temp = mainRegStep;

					if (mainRegText.Length > temp)
					{
						if (mainRegText[temp] >= '0' &&
							mainRegText[temp] <= '9')
						{
							mainRegDigits[temp] =
								(int) (mainRegText[temp] -
											'0');
						}
						else
						{
							// A letter keeps its character code and is set to -1 if out of range.
							// It then moves down past 'O' and 'I', and finally has 85, 75 or 65
							// subtracted according to its band.
							mainRegDigits[temp] = (int) mainRegText[temp];

							if (mainRegDigits[temp] < 'A' ||
								mainRegDigits[temp] > MAIN_RESPONSE_FADE_TIME)
								mainRegDigits[temp] = -1;

							if (mainRegDigits[temp] > 'O')
								mainRegDigits[temp] -= 1;
							if (mainRegDigits[temp] > 'I')
								mainRegDigits[temp] -= 1;

							if (mainRegDigits[temp] >= 85)
							{
								mainRegDigits[temp] =
									mainRegDigits[temp] -
										85;
							}
							else if (mainRegDigits[temp] >= 75)
							{
								mainRegDigits[temp] =
									mainRegDigits[temp] -
										75;
							}
							else
							{
								mainRegDigits[temp] =
									mainRegDigits[temp] -
										65;
							}
						}
					}
					else
					{
						mainRegDigits[temp] = 0;
					}

					mainRegStep++;
				}

				// Clears both accumulators before the weighted sums of steps 17 to 24.
				if (mainRegStep == MAIN_NUM_STRINGS)
				{
					mainRegNumber = 0; mainRegKey = 0;
					mainRegStep++;
				}

				if (mainRegStep >= 17 &&
					mainRegStep <= 24)
				{
					temp = mainRegStep;
					// Step 17 adds the value at index 0 to mainRegNumber and the value at index 1
					// to mainRegKey, weighted by mainExp(10, 7). By step 24 the exponent is 0, so
					// even positions build mainRegNumber and odd ones build mainRegKey, most
					// significant first.
					mainRegNumber +=
						mainRegDigits[(temp - 17) * 2] *
							mainExp(10, 24 - temp);
					mainRegKey +=
						mainRegDigits[((temp - 17) * 2) + 1] *
							mainExp(10, 24 - temp);
					mainRegStep++;
				}

				if (mainRegStep == 25)
				{
					// The pair passes only if number XOR initial equals key; otherwise the key is
					// zeroed. The timer is switched on so that later calls continue.
					if ((mainRegNumber ^ initial) != mainRegKey)
						mainRegKey = 0;

					mainRegTimerOn = true;
					mainRegStep++;
				}

				// Step 26 repeats the test in reverse and zeroes the number on failure. It then
				// XORs a nonzero key with phase, and zeroes the key unless the text has exactly
				// MAIN_NUM_STRINGS characters.
				if (mainRegStep == 26)
				{
					// If unsuccessful, invalidate.
					if ((mainRegKey ^ initial) != mainRegNumber)
						mainRegNumber = 0;

					// If still success, continue to unlock Advanced.
					if (mainRegKey != 0)
						mainRegKey ^= phase;

					// Also valid the number of characters.
					if (mainRegText.Length != MAIN_NUM_STRINGS)
						mainRegKey = 0;

					mainRegStep++;
				}

				if (mainRegStep == 27)
				{
					// The range test sees the key after its phase XOR. The next XOR with phase ^
					// initial cancels phase, leaving a nonzero key as its original value XOR
					// initial. A key zeroed earlier fails the range test and clears the number.
					if (mainRegKey < 1000000 ||
							mainRegKey > 99999999)
						mainRegNumber = 0;

					mainRegKey ^= phase ^ initial;
					mainRegStep++;
				}

				if (mainRegStep > 27 &&
					mainRegNumber != 0 &&
					mainRegStep < MAIN_NUM_PIC_WATER)
				{
					// While mainRegNumber is nonzero, every character is checked against the one
					// its value should produce; one failed A check clears the number and ends this
					// stage.
					MAIN_REG_VERIFY_00_15_A(0);
					MAIN_REG_VERIFY_00_15_A(1);
					MAIN_REG_VERIFY_00_15_B(2);
					MAIN_REG_VERIFY_00_15_A(3);
					MAIN_REG_VERIFY_00_15_B(4);
					MAIN_REG_VERIFY_00_15_B(5);
					MAIN_REG_VERIFY_00_15_B(6);
					MAIN_REG_VERIFY_00_15_A(7);
					MAIN_REG_VERIFY_00_15_B(8);
					MAIN_REG_VERIFY_00_15_B(9);
					MAIN_REG_VERIFY_00_15_A(10);
					MAIN_REG_VERIFY_00_15_A(11);
					MAIN_REG_VERIFY_00_15_A(12);
					MAIN_REG_VERIFY_00_15_B(13);
					MAIN_REG_VERIFY_00_15_B(14);
					MAIN_REG_VERIFY_00_15_A(15);
				}

				// Step 28 moves on only while the number is still nonzero; later steps simply
				// count upward.
				if (mainRegStep == 28 &&
					mainRegNumber != 0)
				{
					mainRegStep++;
				}

				if (mainRegStep >= 29 &&
					mainRegStep <= MAIN_FLASH_TIME)
				{
					mainRegStep++;
				}
			}

			// Finished, stop the timer.
			if (mainRegStep > 31)
				mainRegTimerOn = false;

			// Keep working in order to update the registration.
			if (mainRegNumber == 0)
				mainRegTimerOn = true;
		}

		// Determine whether the UI should appear for the mouse cursor.
		private bool mainNeedUICursor(
				int mouseX,
				int mouseY)
		{
			// The original coordinates are kept because each group of checks below unscales them
			// again after changing mainAnchorX and mainAnchorY.
			int savedMouseX, savedMouseY;

			// Always.
			if (mainAlertText != null)
				return true;

			// Track bar.
			// No effect on y, so no need to save x or y.
			if (mainMenuTrackIndex >= 0)
				return true;

			// Hovering to reveal Close X.
			if (mainSetupSmall == true &&
				mouseY < mainSetupRect.top &&
				mainApp.platform != appDef.PLAT_IOS)
			{
				return true;
			}

			// Bottom-left Undo slider.
			savedMouseX = mouseX;
			savedMouseY = mouseY;
			if (mainSetupAddUndoSlider == 2 ||
				(mainSetupAddAspenIcons == true &&
					mainSetupPortrait == false))
			{
				// The undo slider group is anchored top-left when it sits sideways at the top or
				// the Aspen icons are in landscape, and bottom-left otherwise.
				mainAnchorX = mainSetupRect.left;
				mainAnchorY = mainSetupRect.top;
			}
			else
			{
				mainAnchorX = mainSetupRect.left;
				mainAnchorY = mainSetupRect.bottom;
			}
			mouseX = MENU_UNSCALE_X(savedMouseX);
			mouseY = MENU_UNSCALE_Y(savedMouseY);

			// Applies no matter what.
			// 2 isn't mutually exclusive with Aspen.
			// 1 is mutually exclusive because Aspen takes
			// precedence.
			if (mainSetupTouchUI == true)
			{
				if (mainSetupAddUndoSlider == 2 ||
					(mainSetupAddAspenIcons == true &&
						mainSetupPortrait == false))
				{
					// With touch UI the whole icon strip counts as UI, not just the icons. That is
					// either a left column margin+icon+margin wide, 8+80+8 = 96 at full scale, or
					// a bottom band of the same height.
					if (mouseX <= mainSetupRect.left +
									mainSetupSizeSmallMargin +
									mainSetupSizeTouchIcon +
									mainSetupSizeSmallMargin)
					{
						return true;
					}
				}
				else if (mainSetupAddUndoSlider != 0 ||
							mainSetupAddAspenIcons == true)
				{
					if (mouseY >= mainSetupRect.bottom -
									mainSetupSizeSmallMargin -
									mainSetupSizeTouchIcon -
									mainSetupSizeSmallMargin)
					{
						return true;
					}
				}
			}

			// Undo slider bottom-left.
			if (mainSetupAddUndoSlider != 0)
			{
				// When a slider is shown, any undo-slider rectangle from MAIN_MENU_UNDO_UNDO
				// through MAIN_MENU_UNDO_THUMB counts.
				for (int i = MAIN_MENU_UNDO_UNDO;
						i <= MAIN_MENU_UNDO_THUMB;
						i++)
				{
					if (mainMenuRects[i].pointIsInside(
								mouseX, mouseY))
					{
						return true;
					}
				}
			}

			// Bottom right.
			mainAnchorX = mainSetupRect.right;
			// Play sits at the bottom-right. It counts only when visible: menu on Choose, splash
			// with no submenu, or menu open with nothing selected.
			mainAnchorY = mainSetupRect.bottom;
			mouseX = MENU_UNSCALE_X(savedMouseX);
			mouseY = MENU_UNSCALE_Y(savedMouseY);

			// Highlight Play if it's visible.
			if (
					// Menu Open on Choose?
					(mainMenuOpen == true &&
						mainMenuSelection == MAIN_MENU_CHOOSE)

					// Splash?
					|| (mainInSplash == true &&

						// Menu Closed?
						(mainMenuOpen == false ||

							// None selected?
							mainMenuSelection < 0))

					// No Splash?
					|| (mainInSplash == false &&

						// Menu Open?
						mainMenuOpen == true &&

							// None selected?
							mainMenuSelection < 0)
				)
			{
				if (mainMenuRects[MAIN_MENU_GAME_PLAY].pointIsInside(
							mouseX, mouseY))
				{
					return true;
				}
			}

			// Lock to upper right.
			mainAnchorY = mainSetupRect.top;
			// Only Y is re-anchored for the top-right group; X stays on the right edge.
			mouseY = MENU_UNSCALE_Y(savedMouseY);

			// Close is onscreen.
			if (mainMenuRects[MAIN_MENU_CLOSE].pointIsInside(
						mouseX, mouseY))
			{
				return true;
			}

			// Other top-right.
			if (mainMenuOpen == true)
			{
				// An open submenu covers the screen, so any point counts; otherwise only the
				// heading rectangles up to mainMenuMaxHeading do.
				if (mainMenuSelection >= 0)
				{
					// Black background.
					return true;
				}
				else
				{
					// Menu items.
					for (int i = MAIN_MENU_CHOOSE;
						i <= mainMenuMaxHeading;
						i++)
					{
						if (mainMenuRects[i].pointIsInside(
								mouseX, mouseY))
						{
							return true;
						}
					}
				}
			}

			// Nothing matched, so no UI is needed for this position.
			return false;
		}

		// This gets called during Render.
		// If Hide menu item is on, we may need to turn it off.
		private void mainTurnOffHideMenu()
		{
			// Runs on each render and does nothing until the hide is on and mainCurTick has
			// reached mainMenuHideTime.
			if (mainMenuHideOn == false)
				return;

			// Must have reached at least the time.
			if (mainCurTick < mainMenuHideTime)
				return;

			// Turned itself off.
			mainMenuHideOn = false;

			// Reset selection, so it doesn't look like
			// the user did something.
			if (mainSetupOmitHelpModes == true)
				mainMenuHelpTopic = MAIN_MENU_HELP_TEXT;

			// Summon the original camera.
			mainGameInstance.gameSetCamera(gameEngine.GMEYE_ANIMATE);

			// Game may have changed cursor states.
			if (mainCursorOn == true &&
				mainCursorLinkOn == false)
			{
				// Restores the cursor that mainSetHelpOn hid, unless mainCursorOn is false or
				// mainCursorLinkOn is true.
				mainSystemProcs.procSetCursor(true);
			}
		} // mainTurnOffHideMenu()

		// Apply the Hide menu item if it was requested.
		// This gets called after Menu closes.
		private void mainSetHelpOn()
		{
			bool		ifIsHelp;

			// Help counts as active only while the menu is open on the Help heading.
			if (mainMenuOpen == true &&
				mainMenuSelection ==
					MAIN_MENU_HELP)
			{
				ifIsHelp = true;
			}
			else
			{
				ifIsHelp = false;
			}

			// Change camera as appropriate.
			if (ifIsHelp == true &&
				mainMenuHelpTopic ==
					MAIN_MENU_HELP_VIEW)
			{
				// Black background or splash.
				// We know this doesn't hurt either case.
				// A sudden appearance from a black screen
				// might be a bit jarring, but that's unlikely
				// because the Close X is visible at the time.
				mainGameInstance.gameSetCamera(gameEngine.GMEYE_LIVE);

				// Game may have changed cursor states.
				mainSystemProcs.procSetCursor(false);

				// Timer may be resumed.
				if (mainMenuHideOn == false)
					mainMenuHideTime = mainCurTick + 30;

				// The 30-tick deadline is set only when the hide is off, so repeated calls while
				// it runs do not push it back.
				mainMenuHideOn = true;
			}
			else if (ifIsHelp == true)
			{
				if (mainMenuOpen == true &&
					mainMenuSelection >= 0)
				{
					// Black background.
					mainGameInstance.gameSetCamera(gameEngine.GMEYE_ANIMATE);
				}
				else if (mainInSplash == true)
				{
					if (mainMenuOpen == false ||
						mainMenuSelection < 0)
					{
						// Splash.
						mainGameInstance.gameSetCamera(gameEngine.GMEYE_ANIMATE);
					}
				}
			}

			// Disable.
			if (ifIsHelp == false ||
				mainMenuHelpTopic !=
					MAIN_MENU_HELP_VIEW)
			{
				// Make sure it's off.
				mainMenuHideTime = mainCurTick - 1;
				// Setting the deadline one tick in the past lets mainTurnOffHideMenu pass its time
				// check and switch the hide off at once.
				mainTurnOffHideMenu();
			}

			// These two apps never report help as on to the game, though the camera changes above
			// still apply.
			if (mainApp.app == appDef.APP_EUCHRE_FOREVER ||
				mainApp.app == appDef.APP_CRIBBAGE_FOREVER)
				ifIsHelp = false;

			mainGameInstance.gameSetHelpOn(ifIsHelp);
		} // mainSetHelpOn()

		// Wiggle an icon's rectangle around, when Touch UI is active.
		// There may be other times for doing this, too.
		private void mainDoSpring(int iconIndex, tools.common.rectDef bounds)
		{
			byte whichMode;
			int accum;
			int springWide;
			int springTime;

			// A null bounds starts a spring for iconIndex at the current tick; later calls with
			// bounds then animate that rectangle in place.
			if (bounds == null)
			{
				// Reset.
				mainSpringIndex = iconIndex;
				mainSpringStartTime = mainCurTick;
			}
			else
			{
				if (iconIndex != mainSpringIndex)
				{
					// Drawing another icon cancels the current spring only after it has run more
					// than 30 ticks.
					if (mainSpringIndex >= 0 &&
						mainCurTick -
						mainSpringStartTime >
						30)
					{
						mainSpringIndex = -1;
					}
				}
				else
				{
					// Mode 2 is the touch letters icon, at either its plain or its
					// REAL_NUM-shifted index, and lasts 20 ticks. Other touch icons use mode 1 and
					// non-touch icons use mode 0, both lasting 10 ticks.
					if (mainSetupTouchUI == true &&
						(mainSpringIndex == MAIN_MENU_GAME_LETTERS ||
							mainSpringIndex == MAIN_MENU_GAME_LETTERS +
												MAIN_MENU_REAL_NUM))
					{
						whichMode = 2;
					}
					else if (mainSetupTouchUI == true)
					{
						whichMode = 1;
					}
					else
					{
						whichMode = 0;
					}

					accum =
						mainCurTick - mainSpringStartTime;

					if (whichMode == 2)
						springTime = 20;
					else
						springTime = 10;

					if (accum >= springTime)
					{
						mainSpringIndex = -1;
					}
					else
					{
						// accum becomes the ticks remaining, so the distortion shrinks to zero as
						// the spring ends; each amount is rounded by adding half of springTime.
						accum = springTime - accum;
						if (whichMode == 2)
						{
							// Mode 2 lifts the rectangle and grows it up and out. Width 80 with 15
							// ticks left gives a lift of 30, then 60, so the top rises 150, the
							// bottom 30, and each side widens by 60. The lift leaves the width
							// unchanged, so both amounts start from 80.
							springWide =
								(bounds.width() *
									50) /
										100;
							springWide =
								((springWide * accum) +
									springTime / 2) / springTime;
							bounds.top -=
								springWide;
							bounds.bottom -=
								springWide;

							springWide =
								(bounds.width() *
									100) /
										100;
							springWide =
								((springWide * accum) +
									springTime / 2) / springTime;
							bounds.top -=
								springWide + springWide;
							bounds.left -=
								springWide;
							bounds.right +=
								springWide;
						}
						else if (whichMode != 0)
						{
							// Mode 1 insets by the negated 25% amount; e.g. width 80 with 10 ticks
							// left gives 20.
							springWide =
								(bounds.width() *
									25) /
										100;
							springWide =
								((springWide * accum) +
									springTime / 2) / springTime;
							bounds.inset(
									-springWide, -springWide);
						}
						else
						{
							// Mode 0 insets by a positive 8% amount; e.g. width 80 with 10 ticks
							// left gives (60+5)/10 = 6.
							springWide =
								(bounds.width() *
									8) /
										100;
							springWide =
								((springWide * accum) +
									springTime / 2) / springTime;
							bounds.inset(
									springWide, springWide);
						}
					}
				}
			}
		} // mainDoSpring(int, tools.common.rectDef)
	}
}
