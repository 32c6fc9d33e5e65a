/*
 * Checks the euchre rules by driving real games through the window until a wanted position turns
 * up, then calling the engine's own methods on it directly by name. playUntil does the driving and
 * a test's wish is the condition it waits for; clickCard and unplayed let a test see and play
 * specific cards by their deck indices 0 to 51. card and suitOf turn suits and ranks into those
 * indices and back, with suitOf counting the left bower as trump. Every test shares the deck held
 * in the game's gameCards field.
 */
using System.Collections.Generic;
using System.Linq;
using app.platform;
using solitaire.engine;
using solitaire.games;
using tools.platform;
using Xunit;

namespace euchre.tests
{
	/// <summary>
	/// The rules the jobs rest on: what euchre.cs lets the player play, who takes a trick, what a
	/// hand scores, and the registration check.
	/// </summary>
	[Collection("window")]
	public class rulesTests
	{
		/// <summary>
		/// Value the engine's column and card fields hold when there is no card.
		/// </summary>
		const byte noCard = 127;

		static cards deck(mainForm form)
		{
			return (cards)host.field(host.game(form), "gameCards");
		}

		static byte card(mainForm form, int suit, int rank)
		{
			// Scans all 52 indices for the suit and rank; returns noCard when no card matches.
			for (byte index = 0; index < 52; index++)
				if (deck(form).cardsIndexToSuit(index) == suit && deck(form).cardsIndexToRank(index) == rank)
					return index;
			return noCard;
		}

		/// <summary>The suit a card counts as, with the left bower in trump.</summary>
		static int suitOf(mainForm form, byte index)
		{
			int suit = deck(form).cardsIndexToSuit(index);
			byte trump = host.euchreState<byte>(form, "euchreTrump");
			// A rank-11 card whose suit shares the low bit of trump counts as trump; with trump 2,
			// the rank-11 card of suit 0 gives 2.
			if (deck(form).cardsIndexToRank(index) == 11 && (suit & 1) == (trump & 1))
				return trump;
			return suit;
		}

		/// <summary>A click on a card, in board units, as gameEngine hands it to euchreMain.</summary>
		static string clickCard(mainForm form, byte index)
		{
			int[] xy = new int[3];
			int[] size = new int[3];
			deck(form).cardsGetCardPosition(xy, index, 1);
			deck(form).cardsGetCardSize(size);
			gameProc command = new gameProc();
			command.action = gameProc.ACTION_CLICK;
			// Aims at the centre of the card. The engine's message ends up in command.text, which
			// the tests expect null when the card is accepted.
			command.x = xy[0] + size[0] / 2;
			command.y = xy[1] + size[1] / 2;
			host.euchre(form).euchreMain(command, host.state<int>(form, "mainCurTick"));
			return command.text;
		}

		static List<byte> unplayed(mainForm form, bool opponents = false)
		{
			List<byte> hand = new List<byte>();
			for (int column = 0; column < 5; column++)
			{
				byte top = (byte)host.call(host.euchre(form), opponents ? "euchreGetTopDealer" : "euchreGetTopColumn", column);
				int[] xy = new int[3], home = new int[3];
				if (top == noCard)
					continue;
				deck(form).cardsGetCardPosition(xy, top, 0);
				host.call(host.euchre(form), opponents ? "euchreGetDealerPos" : "euchreGetColumnPos", column, home);
				// Only cards still at their column's home height count, so a card moved away to be
				// played is left out.
				if (xy[1] == home[1])
					hand.Add(top);
			}
			return hand;
		}

		/// <summary>Plays on through the window until the test's wish comes true, over some games.</summary>
		static void playUntil(mainForm form, System.Func<bool> wish, int games = 1)
		{
			int[] cardX = { 83, 203, 323, 438, 558 };
			host.command(form, appDef.CMD_FILE_NEW);
			// Runs at most 400 rounds for each game allowed, starting a new game whenever the
			// splash returns, and fails the test if the wish never comes true.
			for (int round = 0; round < 400 * games && !wish(); round++)
			{
				if (host.state<bool>(form, "mainInSplash"))
					host.command(form, appDef.CMD_FILE_NEW);
				if (host.state<string>(form, "mainAlertText") != null)
					form.mainEngine.mainKeyDown(engine.SYSTEM_KEY_RETURN, '\0', false);
				host.click(form, 400, 197);
				// The wish is checked again before the card click so a position it just found is
				// not changed by a played card.
				if (!wish())
					host.click(form, cardX[round % 5], 430);
				host.wait(form, 50);
			}
			Assert.True(wish());
		}

		[Fact]
		public void theLedSuitMustBeFollowed()
		{
			host.run(form =>
			{
				byte led = noCard;
				playUntil(form, () =>
				{
					led = host.euchreState<byte>(form, "euchreDealerCard");
					// Waits for the opponent to have led, the player not to have played, no prompt
					// to be showing and the player's turn, with a hand holding both a card that
					// follows the led card's suit and one that does not.
					if (led == noCard || host.euchreState<byte>(form, "euchrePlayerCard") != noCard || host.euchreState<byte>(form, "euchreCurPic") != 0
						|| !host.euchreState<bool>(form, "euchrePlayersTurn"))
						return false;
					List<byte> hand = unplayed(form);
					return hand.Any(c => suitOf(form, c) == suitOf(form, led)) && hand.Any(c => suitOf(form, c) != suitOf(form, led));
				});
				List<byte> cardsHeld = unplayed(form);
				byte offSuit = cardsHeld.First(c => suitOf(form, c) != suitOf(form, led));
				byte following = cardsHeld.First(c => suitOf(form, c) == suitOf(form, led));

				Assert.Equal("You must follow suit.", clickCard(form, offSuit));
				// A refused card must not be placed as the player's card.
				Assert.Equal(noCard, host.euchreState<byte>(form, "euchrePlayerCard"));
				Assert.Null(clickCard(form, following));
				Assert.Equal(following, host.euchreState<byte>(form, "euchrePlayerCard"));
			});
		}

		[Fact]
		public void theOpponentAnswersALedTrumpWithOneThatBeatsIt()
		{
			host.run(form =>
			{
				System.Func<byte, byte, bool> beats = (a, b) => (int)host.call(host.euchre(form), "euchreCompareCards", a, b, false) == 1;
				byte led = noCard;
				playUntil(form, () =>
				{
					byte trump = host.euchreState<byte>(form, "euchreTrump");
					if (trump == noCard || host.euchreState<byte>(form, "euchreCurPic") != 0 || !host.euchreState<bool>(form, "euchrePlayersTurn")
						|| host.euchreState<byte>(form, "euchrePlayerCard") != noCard || host.euchreState<byte>(form, "euchreDealerCard") != noCard)
						return false;
					List<byte> answers = unplayed(form, true).Where(c => suitOf(form, c) == trump).ToList();
					// a trump of the player's between two of the opponent's
					List<byte> leads = unplayed(form).Where(c => suitOf(form, c) == trump && answers.Any(a => beats(c, a)) && answers.Any(a => beats(a, c))).ToList();
					led = leads.Count > 0 ? leads[0] : noCard;
					return led != noCard;
				}, 10);
				Assert.Null(clickCard(form, led));
				// Waits up to 100 frames for the opponent's card to appear.
				for (int frame = 0; frame < 100 && host.euchreState<byte>(form, "euchreDealerCard") == noCard; frame++)
					host.frames(form, 1);
				Assert.True(beats(host.euchreState<byte>(form, "euchreDealerCard"), led));
			});
		}

		[Fact]
		public void automaticPlayCreditsTheSideThatCalled()
		{
			host.run(form =>
			{
				const byte pickUpOrPass = 1, orderedUp = 2;
				bool pickedUp = false, wasOrderedUp = false;
				for (int deal = 0; deal < 100 && !(pickedUp && wasOrderedUp); deal++)
				{
					host.command(form, appDef.CMD_FILE_NEW);
					form.mainEngine.mainKeyDown(engine.SYSTEM_KEY_RETURN, '\0', false);
					host.wait(form, 60);
					byte asked = host.euchreState<byte>(form, "euchreCurPic");
					// Only deals whose prompt is one of these two values are used.
					if (asked != pickUpOrPass && asked != orderedUp)
						continue;
					// the step the splash's automatic play takes for the player, who deals here
					host.call(host.euchre(form), "euchreDoAutoMove", host.state<int>(form, "mainCurTick") + 1000);
					// A deal where the automatic move leaves a prompt showing is skipped.
					if (host.euchreState<byte>(form, "euchreCurPic") != 0)
						continue;
					// The player is credited as caller exactly when the prompt was pickUpOrPass;
					// 100 deals have to show both prompts.
					Assert.Equal(asked == pickUpOrPass, host.euchreState<bool>(form, "euchrePlayerCalledTrump"));
					pickedUp |= asked == pickUpOrPass;
					wasOrderedUp |= asked == orderedUp;
				}
				Assert.True(pickedUp && wasOrderedUp);
			});
		}

		[Fact]
		public void bowersAndTrumpTakeTheTrick()
		{
			host.run(form =>
			{
				host.command(form, appDef.CMD_FILE_NEW);
				object game = host.euchre(form);
				byte trump = deck(form).cardsIndexToSuit(0);
				// Finds the other suit sharing trump's low bit and takes otherColour from the
				// opposite parity; with trump 1, sameColour is 3 and otherColour is 2.
				int sameColour = trump ^ 2;
				for (int suit = 0; suit < 4; suit++)
					if (suit != trump && (suit & 1) == (trump & 1))
						sameColour = suit;
				int otherColour = (trump + 1) % 4;
				host.set(game, "euchreTrump", trump);
				System.Func<byte, byte, bool, int> compare = (a, b, trick) => (int)host.call(game, "euchreCompareCards", a, b, trick);

				// right bower over left bower over the ace of trump
				Assert.Equal(1, compare(card(form, trump, 11), card(form, sameColour, 11), false));
				Assert.Equal(1, compare(card(form, sameColour, 11), card(form, trump, 1), false));
				// the lowest trump over an ace of another suit, whichever is played first
				Assert.Equal(1, compare(card(form, trump, 9), card(form, otherColour, 1), true));
				Assert.Equal(0, compare(card(form, otherColour, 1), card(form, trump, 9), true));
				// a card that neither follows nor trumps loses to the card led
				host.set(game, "euchrePlayersTurn", true);
				// The same two cards are compared with arguments swapped and euchrePlayersTurn
				// flipped; both results report the off-suit nine as the winner.
				Assert.Equal(1, compare(card(form, otherColour, 9), card(form, sameColour, 1), true));
				host.set(game, "euchrePlayersTurn", false);
				Assert.Equal(0, compare(card(form, sameColour, 1), card(form, otherColour, 9), true));
			});
		}

		[Fact]
		public void eachHandScoresAsItEnded()
		{
			host.run(form =>
			{
				int hands = 0;
				int player = 0, opponent = 0;
				byte seen = 0;
				playUntil(form, () =>
				{
					byte shown = host.euchreState<byte>(form, "euchreCurPic");
					// A result prompt from 9 to 14 is checked once when it first appears; seen
					// stops it being counted again on later frames.
					if (shown >= 9 && shown <= 14 && shown != seen)
					{
						int nowPlayer = host.euchreState<int>(form, "euchreScore");
						int nowOpponent = host.euchreState<int>(form, "euchreDealerScore");
						bool playerCalled = host.euchreState<bool>(form, "euchrePlayerCalledTrump");
						// 9 and 12: the caller is euchred; 10 and 13: all five tricks; 11 and 14: the hand
						int points = (shown == 11 || shown == 14) ? 1 : 2;
						// Prompts up to 11 credit the opponent and the rest the player, capped at
						// 10; an opponent on 8 who sees prompt 10 must reach min(10, 10) = 10.
						if (shown <= 11)
							Assert.Equal(System.Math.Min(10, opponent + points), nowOpponent);
						else
							Assert.Equal(System.Math.Min(10, player + points), nowPlayer);
						if (shown == 9)
							Assert.True(playerCalled);
						if (shown == 12)
							Assert.False(playerCalled);
						hands++;
					}
					// Scores are recorded only while no result is showing, so they hold the totals
					// from before the hand.
					if (shown < 9 || shown > 14)
					{
						player = host.euchreState<int>(form, "euchreScore");
						opponent = host.euchreState<int>(form, "euchreDealerScore");
					}
					seen = shown;
					return hands >= 3;
				});
			});
		}

		[Fact]
		public void theRegistrationCheckRefusesWrongCodes()
		{
			host.run(form =>
			{
				foreach (string code in new[] { "", "12345", "ABCD2345EFGH6789", "0000000000000000", "IOIOIOIOIOIOIOIO" })
				{
					host.set(form.mainEngine, "mainRegText", code);
					// Each code starts from step 0, and the check must leave the step at 40 or
					// below.
					host.set(form.mainEngine, "mainRegStep", 0);
					host.call(form.mainEngine, "mainCheckReg");
					Assert.True(host.state<int>(form, "mainRegStep") <= 40, code);
				}
				// After every code, the registered value has to still be 0.
				Assert.Equal(0, ((gameEngine.gameCBs)host.field(form.mainEngine, "mainCardsProcs")).procGetValue(gameEngine.REQUEST_REGISTERED));
			});
		}

		[Fact]
		public void interfaceStringsAreTheLinesOfTheFile()
		{
			appStrings strings = new appStrings(new myFile("Undo\r\nRedo\nPeek"));
			// Both CRLF and LF end a line, so "Redo" and "Peek" are found on their own; a string
			// id with no line in the file gives an empty string.
			Assert.Equal("Redo", strings.getString(appStrings.APP_STR_ICON_RESPONSE_REDO));
			Assert.Equal("Peek", strings.getString(appStrings.APP_STR_ICON_RESPONSE_PEEK));
			Assert.Equal("", strings.getString(appStrings.APP_STR_EUC_ALERT_RENEG));
			// The merge puts its argument in place of ^, turning "Clear ^?" into "Clear Euchre?".
			Assert.Equal("Clear Euchre?", strings.newStringWithMerge("Clear ^?", "Euchre"));
		}
	}
}
