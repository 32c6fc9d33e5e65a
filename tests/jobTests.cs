/*
 * Drives the whole application one job at a time through the running window and its engine, using
 * the helpers on host: commands from the menu, clicks at fixed points of the GL control, and key
 * presses sent to mainEngine. Results are checked by reading private engine and game fields by
 * name. newGame and pass bring a test to the start of a deal or past its first move, which is what
 * undo, abort and statistics need before they work. Tests that pass true as the second argument of
 * host.run check state left behind by the run before them.
 */
using System.Drawing;
using System.Windows.Forms;
using app.platform;
using app.platform.Properties;
using solitaire.engine;
using tools.platform;
using Xunit;

namespace euchre.tests
{
	/// <summary>
	/// One test a job, through the real window and the engine it starts. Points are in the GL
	/// control of the 800 by 600 window: the player's five cards, the balloon's button and the
	/// alert's button.
	/// </summary>
	[Collection("window")]
	public class jobTests
	{
		/// <summary>
		/// X centres of the player's five card slots in column order; every slot shares the row
		/// cardY, so cardX[i], cardY clicks column i.
		/// </summary>
		static readonly int[] cardX = { 83, 203, 323, 438, 558 };
		const int cardY = 430;

		/// <summary>
		/// Starts a new deal, checks that an alert came up with it, and dismisses that alert with
		/// Return before waiting, so the caller begins with no alert in the way.
		/// </summary>
		static void newGame(mainForm form)
		{
			host.command(form, appDef.CMD_FILE_NEW);
			// the unregistered edition says so once a game is dealt
			Assert.NotNull(host.state<string>(form, "mainAlertText"));
			form.mainEngine.mainKeyDown(engine.SYSTEM_KEY_RETURN, '\0', false);
			host.wait(form, 60);
		}

		/// <summary>Passes, the first move of a deal, and lets the opponent answer.</summary>
		static void pass(mainForm form)
		{
			host.click(form, 400, 197);
			host.wait(form, 60);
		}

		/// <summary>
		/// Undo is available when the DISABLED bit is clear in the command's status mask; any other
		/// bits are ignored.
		/// </summary>
		static bool canUndo(mainForm form)
		{
			return (form.mainEngine.mainCommandStatus(appDef.CMD_EDIT_UNDO) & appDef.STATE_DISABLED) == 0;
		}

		[Fact]
		public void startOpensTheTitleScreen()
		{
			host.run(form =>
			{
				// The window starts on the splash, where there is no game to abort, so the abort
				// command must report itself disabled.
				Assert.True(host.state<bool>(form, "mainInSplash"));
				Assert.NotEqual(0, form.mainEngine.mainCommandStatus(appDef.CMD_FILE_ABORT) & appDef.STATE_DISABLED);
				Assert.Equal("Euchre", ((ToolStripMenuItem)form.mainMenuBar.Items[1]).DropDownItems[0].Text);
			});
		}

		[Fact]
		public void choosingEuchreDealsAGame()
		{
			host.run(form =>
			{
				// Exactly one game is registered, so the command at offset 0 of the games list is
				// the only one there is.
				Assert.Equal(1, form.mainEngine.procGetTheGames().listGetNumberOfGames());
				host.command(form, appDef.CMD_GAMES_LIST + 0);
				Assert.False(host.state<bool>(form, "mainInSplash"));
				Assert.Equal("Euchre", host.game(form).gameGetGameName(-1, false, false));
				// Each of the five columns must have a card on top after the deal; 127 is the same
				// value rulesTests names noCard.
				for (int column = 0; column < 5; column++)
					Assert.NotEqual((byte)127, (byte)host.call(host.euchre(form), "euchreGetTopColumn", column));
			});
		}

		[Fact]
		public void aWholeGameIsPlayedToItsEnd()
		{
			host.run(form =>
			{
				newGame(form);
				int highest = 0;
				// Up to 400 rounds, stopping once the splash is back. Each round dismisses any
				// alert, clicks the pass button and then one card slot in turn; round 7, for
				// example, clicks cardX[2] = 323.
				for (int round = 0; round < 400 && !host.state<bool>(form, "mainInSplash"); round++)
				{
					if (host.state<string>(form, "mainAlertText") != null)
						form.mainEngine.mainKeyDown(engine.SYSTEM_KEY_RETURN, '\0', false);
					host.click(form, 400, 197);
					host.click(form, cardX[round % 5], cardY);
					host.wait(form, 50);
					// Tracks the highest score either side reached; the assertion below needs it
					// to end at exactly 10.
					highest = System.Math.Max(highest, System.Math.Max(host.euchreState<int>(form, "euchreScore"), host.euchreState<int>(form, "euchreDealerScore")));
				}
				Assert.True(host.state<bool>(form, "mainInSplash"));
				Assert.Equal(10, highest);
				Assert.Equal(1, (int)host.field(host.game(form), "gameGamesPlayed"));
			});
		}

		[Fact]
		public void abortEndsTheGameAsLost()
		{
			host.run(form =>
			{
				newGame(form);
				// a game counts once a move is made
				pass(form);
				// The abort command becomes enabled only after pass has made a move.
				Assert.Equal(0, form.mainEngine.mainCommandStatus(appDef.CMD_FILE_ABORT) & appDef.STATE_DISABLED);
				host.command(form, appDef.CMD_FILE_ABORT);
				Assert.True(host.state<bool>(form, "mainInSplash"));
				// An aborted game is counted as played and not as won.
				Assert.Equal(1, (int)host.field(host.game(form), "gameGamesPlayed"));
				Assert.Equal(0, (int)host.field(host.game(form), "gameGamesWon"));
			});
		}

		[Fact]
		public void undoAndRedoFollowTheMoves()
		{
			host.run(form =>
			{
				newGame(form);
				Assert.False(canUndo(form));
				// euchreCurPic records the prompt shown at the start of the deal, which undoing
				// every move must bring back.
				byte asked = host.euchreState<byte>(form, "euchreCurPic");
				pass(form);
				Assert.True(canUndo(form));
				host.command(form, appDef.CMD_EDIT_UNDO_ALL);
				Assert.Equal(asked, host.euchreState<byte>(form, "euchreCurPic"));
				Assert.False(canUndo(form));
				// After undo all, redo has to be enabled; redoing the pass must make undo
				// available again.
				Assert.Equal(0, form.mainEngine.mainCommandStatus(appDef.CMD_EDIT_REDO) & appDef.STATE_DISABLED);
				host.command(form, appDef.CMD_EDIT_REDO);
				Assert.True(canUndo(form));
			});
		}

		[Fact]
		public void optionsChangeFromTheMenuBarAndPersist()
		{
			host.run(form =>
			{
				// Flip animation starts on; one command turns it off, and the status then has its
				// ACTIVE bit clear.
				Assert.True(host.game(form).gameGetPreference(gameEngine.GAME_PREF_FLIP_ANIMATION));
				host.command(form, appDef.CMD_OPT_FLIP_ANIMATION);
				host.command(form, appDef.CMD_OPT_ANIMATE_FIRE_FLIES);
				Assert.Equal(0, form.mainEngine.mainCommandStatus(appDef.CMD_OPT_FLIP_ANIMATION) & appDef.STATE_ACTIVE);
			});
			// This second run must see the flip animation still off and the fire-flies animation
			// on, so both changes made by the first run have to carry over.
			host.run(form =>
			{
				Assert.False(host.game(form).gameGetPreference(gameEngine.GAME_PREF_FLIP_ANIMATION));
				Assert.True(host.game(form).gameGetAnimationOn(gameEngine.GAME_ANIM_FIRE_FLIES));
			}, true);
		}

		[Fact]
		public void cardBacksFrontsAndBackgroundAreChosenOnTheDrawnMenu()
		{
			host.run(form =>
			{
				host.command(form, appDef.CMD_VIEW_CARD_BACK);
				Assert.Equal(engine.MAIN_MENU_CARD_BACKS, host.state<int>(form, "mainMenuSelection"));
				// Each item is clicked at the centre of its drawn rectangle; a rect with left 100,
				// right 200, top 50 and bottom 90 is clicked at (150, 70).
				foreach (int item in new[] { engine.MAIN_MENU_BACK_FIRE, engine.MAIN_MENU_FRONT_LARGE })
				{
					tools.common.rectDef rect = host.state<tools.common.rectDef[]>(form, "mainMenuRects")[item];
					host.click(form, (rect.left + rect.right) / 2, (rect.top + rect.bottom) / 2);
				}
				Assert.Equal(1, host.state<int>(form, "engineGameCurBack"));
				Assert.Equal(1, host.state<int>(form, "engineGameCurFront"));
			});
			// The chosen back has to still be 1 in the next run.
			host.run(form => Assert.Equal(1, host.state<int>(form, "engineGameCurBack")), true);
		}

		[Fact]
		public void helpShowsTheEuchreRules()
		{
			host.run(form =>
			{
				host.command(form, appDef.CMD_VIEW_HELP_TEXT);
				Assert.Equal(engine.MAIN_MENU_HELP, host.state<int>(form, "mainMenuSelection"));
				Assert.Equal(engine.MAIN_MENU_HELP_TEXT, host.state<int>(form, "mainMenuHelpTopic"));
				string rules = host.game(form).newRulesForGame(0, false);
				// The rules text for game 0 must mention the right bower; the info command then
				// moves the help topic from the text to the keys.
				Assert.Contains("right bower", rules);
				host.command(form, appDef.CMD_VIEW_HELP_INFO);
				Assert.Equal(engine.MAIN_MENU_HELP_KEYS, host.state<int>(form, "mainMenuHelpTopic"));
			});
		}

		[Fact]
		public void aboutOpensAndCloses()
		{
			host.run(form =>
			{
				host.command(form, appDef.CMD_FILE_ABOUT);
				Assert.True(host.state<bool>(form, "mainAboutIsOn"));
				// Escape alone closes the about box.
				form.mainEngine.mainKeyDown(engine.SYSTEM_KEY_ESCAPE, '\0', false);
				Assert.False(host.state<bool>(form, "mainAboutIsOn"));
			});
		}

		[Fact]
		public void aWrongRegistrationCodeIsRefused()
		{
			host.run(form =>
			{
				host.command(form, appDef.CMD_VIEW_REGISTER);
				Assert.Equal(engine.MAIN_MENU_KEY, host.state<int>(form, "mainMenuSelection"));
				// Each character is sent as both key code and character; the wait lets the engine
				// handle the finished code before the checks.
				foreach (char key in "ABCD2345EFGH6789")
					form.mainEngine.mainKeyDown(key, key, false);
				host.wait(form, 100);
				Assert.Equal("ABCD2345EFGH6789", host.state<string>(form, "mainRegText"));
				Assert.False(host.state<bool>(form, "mainRegAcknowledged"));
				// The wrong code is kept as typed and not acknowledged, and the step counter must
				// not pass 40.
				Assert.True(host.state<int>(form, "mainRegStep") <= 40);
			});
		}

		[Fact]
		public void clearingStatisticsAsksFirst()
		{
			host.run(form =>
			{
				newGame(form);
				pass(form);
				host.command(form, appDef.CMD_FILE_ABORT);
				host.command(form, appDef.CMD_EDIT_CLEAR);
				// Clearing first asks a question; 'n' keeps the one aborted game counted under
				// "Euchre - num", and 'y' removes the entry, so the read falls back to its default
				// -1.
				Assert.True(host.state<bool>(form, "mainAlertIsQuery"));
				form.mainEngine.mainKeyDown('n', 'n', false);
				host.frames(form, 5);
				Assert.Equal(1, form.mainPrefs.readInt32("Euchre - num", -1));
				host.command(form, appDef.CMD_EDIT_CLEAR);
				form.mainEngine.mainKeyDown('y', 'y', false);
				host.frames(form, 5);
				Assert.Equal(-1, form.mainPrefs.readInt32("Euchre - num", -1));
			});
		}

		[Fact]
		public void fullScreenGoesOnAndOff()
		{
			host.run(form =>
			{
				// no frame is drawn in between: under Mono a later window whose border changes
				// loses its GLControl to the handle's re-creation
				form.mainEngine.mainCommandProcess(appDef.CMD_VIEW_FULL_SCREEN_MODE);
				Assert.Equal(FormBorderStyle.None, form.FormBorderStyle);
				// Full screen means no border and bounds equal to the whole screen; a second
				// toggle restores the sizable border and clears the ACTIVE bit.
				Assert.Equal(Screen.FromControl(form).Bounds, form.Bounds);
				Assert.NotEqual(0, form.mainEngine.mainCommandStatus(appDef.CMD_VIEW_FULL_SCREEN_MODE) & appDef.STATE_ACTIVE);
				form.mainEngine.mainCommandProcess(appDef.CMD_VIEW_FULL_SCREEN_MODE);
				Assert.Equal(FormBorderStyle.Sizable, form.FormBorderStyle);
				Assert.Equal(0, form.mainEngine.mainCommandStatus(appDef.CMD_VIEW_FULL_SCREEN_MODE) & appDef.STATE_ACTIVE);
			});
		}

		[Fact]
		public void theGameInPlayComesBackAtTheNextStart()
		{
			byte[] order = null;
			byte asked = 0;
			host.run(form =>
			{
				newGame(form);
				asked = host.euchreState<byte>(form, "euchreCurPic");
				// The card order is cloned so the comparison in the second run uses a copy taken
				// now, not the same array.
				order = (byte[])((byte[])host.field(host.field(host.game(form), "gameCards"), "cardsCardOrder")).Clone();
			});
			// Reloading the settings makes the next run read the stored values rather than ones
			// still held in memory.
			Settings.Default.Reload();
			host.run(form =>
			{
				// The next start must resume the game, not show the splash, with the same prompt
				// and card order.
				Assert.False(host.state<bool>(form, "mainInSplash"));
				Assert.Equal(asked, host.euchreState<byte>(form, "euchreCurPic"));
				Assert.Equal(order, (byte[])host.field(host.field(host.game(form), "gameCards"), "cardsCardOrder"));
			}, true);
		}

		[Fact]
		public void soundsLoadPlayAndMute()
		{
			host.run(form =>
			{
				// Every sound resource must load and play before the test mutes audio.
				foreach (string name in new[] { "card_move.wav", "card_flip.wav", "game_win.wav", "game_lose.wav", "shuffle.wav" })
				{
					mySound sound = form.newSoundFromResource("Sounds", name);
					Assert.True(sound.load());
					sound.play();
				}
				newGame(form);
				host.command(form, appDef.CMD_OPT_MUTE_AUDIO);
				Assert.True(host.game(form).gameGetPreference(gameEngine.GAME_PREF_MUTE_ON));
				object sounds = host.field(form.mainEngine, "mainCardsProcs");
				// With mute on, asking for the flip sound must leave its entry in mainSoundTime
				// unchanged.
				int[] times = host.state<int[]>(form, "mainSoundTime");
				int before = times[gameEngine.SOUND_CARD_FLIP];
				host.call(sounds, "procPlaySound", gameEngine.SOUND_CARD_FLIP);
				Assert.Equal(before, times[gameEngine.SOUND_CARD_FLIP]);
			});
		}

		[Fact]
		public void keysUndoAndOpenTheMenu()
		{
			host.run(form =>
			{
				newGame(form);
				pass(form);
				Assert.True(canUndo(form));
				// The left arrow undoes the single pass, so undo is disabled again; Escape then
				// opens the menu.
				form.mainEngine.mainKeyDown(engine.SYSTEM_KEY_LEFT, '\0', false);
				host.frames(form, 5);
				Assert.False(canUndo(form));
				form.mainEngine.mainKeyDown(engine.SYSTEM_KEY_ESCAPE, '\0', false);
				host.frames(form, 5);
				Assert.True(host.state<bool>(form, "mainMenuOpen"));
			});
		}

		[Fact]
		public void resizingTheWindowRelaysTheScreen()
		{
			host.run(form =>
			{
				form.ClientSize = new Size(640, 480);
				host.frames(form, 5);
				// After resizing, the engine's screen bounds must match the GL control's client
				// size in width and height.
				tools.common.rectDef bounds = host.state<tools.common.rectDef>(form, "mainScreenBounds");
				Assert.Equal(form.mainGLControl.ClientSize.Width, bounds.right);
				Assert.Equal(form.mainGLControl.ClientSize.Height, bounds.bottom);
			});
		}
	}
}
