/*
 * Runs a two-hand game of Euchre on a shared card engine: the human's five cards sit in a row of
 * columns, the computer's in a dealer row, and a stock holds the up-card. No location is stored
 * for a card; each helper works it out from engine positions and rescans all 52 cards. euchreMain
 * is the entry point, and its idle branch steps a state machine through dealing (euchreNewGame),
 * bidding and trick play, while click handlers and euchre2DClick answer the balloon prompts
 * tracked in euchreCurPic. The computer's decision routines also play for the human while
 * euchreDoingAutoMove is set, which swaps which row they read.
 */
#region Using Directives

#endregion

// Euchre Class
// This is my class to provide the rules and game play
// for the game of Euchre.

namespace solitaire.games
{
    /// <summary>
    /// Keeps the whole game state in fields that every method shares. The value 127 marks no card,
    /// no trump or no location throughout. The card engine passed to the constructor owns card
    /// positions, deck order and undo history.
    /// </summary>
    class euchre
    {
        #region Constants
        // Standard constants.
        // Actions of euchre2DClick: movement, press and release.
        public const int EUCHRE_2D_CLICK_IDLING = 0;
        /// <summary>
        /// euchre2DClick answers IDLING with whether the pointer is over the balloon, starts
        /// tracking the button on DOWN, and acts on UP only if the press began and ended inside the
        /// button.
        /// </summary>
        public const int EUCHRE_2D_CLICK_DOWN = 1;
        public const int EUCHRE_2D_CLICK_UP = 2;
        private const int EUCHRE_SCORE_HEIGHT = 25;
        /// <summary>
        /// Distance a played card moves off its slot toward the middle: human cards rise by 33 and
        /// computer cards drop by 33. euchreGetCardLocation allows this offset when it maps a card
        /// back to its slot.
        /// </summary>
        private const int EUCHRE_SHIFT = 33;
        /// <summary>
        /// Vertical step of 25. It is the top margin of the computer's row, and euchreFinishTrick
        /// uses it to lay the losing card of a trick below or above the winning one.
        /// </summary>
        private const int EUCHRE_CARD_SHIFT = 25;
        private const int EUCHRE_STOCK_SHIFT = 24;
        private const int EUCHRE_MIDDLE_SHIFT = 0;
        /// <summary>
        /// Each hand holds five cards, one per slot; the human's slots are location codes 0 to 4.
        /// </summary>
        private const int EUCHRE_NUM_COLUMNS = 5;
        private const int EUCHRE_COLUMN_X = 0;
        /// <summary>
        /// The human row sits at y 225 with slots 72 apart (x 0, 72, 144, 216, 288), so its lanes
        /// never reach the stock at x 384.
        /// </summary>
        private const int EUCHRE_COLUMN_Y = EUCHRE_CARD_SHIFT + 200;
        private const int EUCHRE_COLUMN_OFF_X = 72;
        private const int EUCHRE_COLUMN_OFF_Y = 0;
        /// <summary>
        /// The computer's slots use the same spacing at y 25. euchreGetCardLocation reports them as
        /// 60 plus the slot number, so they cannot be mistaken for columns.
        /// </summary>
        private const int EUCHRE_NUM_DEALER = 5;
        private const int EUCHRE_DEALER_X = 0;
        private const int EUCHRE_DEALER_Y = EUCHRE_CARD_SHIFT;
        private const int EUCHRE_DEALER_OFF_X = 72;
        private const int EUCHRE_DEALER_OFF_Y = 0;
        /// <summary>
        /// The stock sits at (384, 225) on the human's side when the human deals and at (384, 25)
        /// otherwise. Both euchreGetStockPos and euchreDoShuffle choose between these pairs from
        /// euchrePlayersDeal.
        /// </summary>
        private const int EUCHRE_STOCK1_X = 384;
        private const int EUCHRE_STOCK1_Y = EUCHRE_CARD_SHIFT + 200;
        private const int EUCHRE_STOCK2_X = 384;
        private const int EUCHRE_STOCK2_Y = EUCHRE_CARD_SHIFT;
        /// <summary>
        /// Spot for place 101, which euchreInitGame gives the trump place type.
        /// </summary>
        private const int EUCHRE_TRUMP_X = 384;
        private const int EUCHRE_TRUMP_Y = EUCHRE_CARD_SHIFT + 100;
        /// <summary>
        /// The full 52-card deck stays in the engine. euchreReshuffle pushes ranks 2 through 8 to
        /// the bottom, so only ranks 9 to 13 and rank 1 are dealt.
        /// </summary>
        private const int EUCHRE_NUM_CARDS = 52;
        /// <summary>
        /// Board size passed to cardsSetBoardSize, 456 by 350.
        /// </summary>
        private const int EUCHRE_GAME_X = 456;
        private const int EUCHRE_GAME_Y = 350;

        // Constants to say what message is currently up.
        private const int PIC_NONE = 0;
        /// <summary>
        /// Message ids also index the string table in groups of three, so their order must match
        /// it.
        /// </summary>
        private const int PIC_PICK_UP_OR_PASS = 1;
        private const int PIC_ORDERED_UP = 2;
        private const int PIC_ORDER_UP_OR_PASS = 3;
        private const int PIC_PICKED_UP = 4;
        private const int PIC_TRUMPED_CALLED = 5;
        private const int PIC_CALL_OR_REDEAL = 6;
        private const int PIC_REDEAL = 7;
        private const int PIC_CALL_OR_PASS = 8;
        /// <summary>
        /// The six result messages form one block from 9 to 14. euchreDoAutoMove and euchre2DClick
        /// test the whole range with a single pair of bounds, so the block must stay contiguous.
        /// </summary>
        private const int PIC_OPPONENT_WIN_1 = 9;
        private const int PIC_OPPONENT_WIN_2 = 10;
        private const int PIC_OPPONENT_WIN_3 = 11;
        private const int PIC_PLAYER_WIN_1 = 12;
        private const int PIC_PLAYER_WIN_2 = 13;
        private const int PIC_PLAYER_WIN_3 = 14;
        /// <summary>
        /// The win and loss messages close the string table: message 16 uses slots 45 to 47, the
        /// last slots euchreGetString accepts.
        /// </summary>
        private const int PIC_YOU_WIN = 15;
        private const int PIC_YOU_LOSE = 16;
        /// <summary>
        /// These last three ids are commands to euchreDrawPicMessage, not messages. REFRESH is
        /// ignored, RESET clears the current message and DRAW renders it.
        /// </summary>
        private const int PIC_REFRESH = 17;
        private const int PIC_RESET = 18;
        private const int PIC_DRAW = 19;
        #endregion

        #region Variables and shortcuts
        // Variables.
        private solitaire.engine.appStrings theStrings;
        private solitaire.engine.cards theCards;
        /// <summary>
        /// Renderer handed in by each euchre2DDraw call. The score and balloon text objects are
        /// built against it, and they are only built from within euchre2DDraw, after it has been
        /// stored.
        /// </summary>
        private tools.common.render theRender;
        /// <summary>
        /// Text objects for the balloon's two message lines and its button label. Each is created
        /// on first draw, then reused by changing its string and size, and released by dispose,
        /// unload or ACTION_EXIT.
        /// </summary>
        private tools.platform.myString euchreMyStrPicMsg1;
        private tools.platform.myString euchreMyStrPicMsg2;
        private tools.platform.myString euchreMyStrPicMsg3;
        private tools.platform.myString euchreMyStrWaste;
        private tools.platform.myString euchreMyStrBreakdown;
        private tools.platform.myString euchreMyStrSubScore;

        // Shortcuts.
        private tools.platform.myString[] euchreMyStrScore = new tools.platform.myString[2];
        /// <summary>
        /// Filled by euchreIsGameWon and copied into the idle command as the human's score against
        /// a goal of ten.
        /// </summary>
        private int gameCurScore;
        private int gameMaxScore;
        private string euchreAlertText;
        /// <summary>
        /// Refreshed from the card engine at the start of every euchreMain call.
        /// </summary>
        private int[] gameSizeBack = new int[2];
        private int[] gameSizeCard = new int[2];
        private int[] gameSizeMarg = new int[2];
        /// <summary>
        /// Screen rectangle from the last euchre2DDraw, stored as top, left, bottom, right. The
        /// score and balloon layouts pick their size tier from it.
        /// </summary>
        private int[] euchre2DBounds = new int[4];
        /// <summary>
        /// Balloon rectangle and button rectangle, computed while drawing and read back by
        /// euchre2DClick for hit tests. A click is therefore tested against the layout of the most
        /// recent draw.
        /// </summary>
        private int[] euchrePicRect = new int[4];
        private int[] euchreButtonRect = new int[4];
        /// <summary>
        /// Tick value of the last euchreMain call. euchreDoAutoMove replays it into its nested
        /// euchreMain call, and euchreClick uses it for drag animation.
        /// </summary>
        private int euchreCurTicks;
        /// <summary>
        /// Tick stamps of the last automatic step. The idle branch waits more than 45 ticks past
        /// them before either side plays, and euchreDoAutoMove waits 45 past the balloon stamp
        /// while a message is up. Every accepted click resets all three, so the computer pauses
        /// after the human acts.
        /// </summary>
        private int euchreAutoDelayPlayer;
        private int euchreAutoDelayDealer;
        private int euchreAutoDelayBalloon;
        /// <summary>
        /// Scores of the human and the computer, held between 0 and 10. Ten is the winning total
        /// and also fits the four-bit undo fields.
        /// </summary>
        private int euchreScore;
        private int euchreDealerScore;
        /// <summary>
        /// Outputs of euchreGetCardInfo: estimated counts of unseen cards of the same effective
        /// suit that outrank, or rank below, the card examined.
        /// </summary>
        private int euchreNumHigher;
        private int euchreNumLower;
        /// <summary>
        /// Scratch card values that euchreAdjustRank rewrites in place. euchreGetCardInfo loads
        /// them before each call, so no code may rely on them between calls.
        /// </summary>
        private byte euchreRank;
        private byte euchreSuit;
        private byte euchreCurPic;
        /// <summary>
        /// Trump suit, or 127 while no trump has been named.
        /// </summary>
        private byte euchreTrump;
        /// <summary>
        /// The card each side has put into the current trick, or 127 if that side has not played
        /// yet. A trick is settled only once neither value is 127.
        /// </summary>
        private byte euchrePlayerCard;
        private byte euchreDealerCard;
        /// <summary>
        /// Sized 64 so it can hold all 52 cards plus the 127 terminator that euchreDoShuffle and
        /// euchreBuildCardArray write after the last entry.
        /// </summary>
        private byte[] euchreCardArray = new byte[EUCHRE_NUM_CARDS + 12];
        private byte euchreNewGame;
        /// <summary>
        /// Suits each side has shown it cannot follow, indexed by engine suit 0 to 3.
        /// euchreGetCardInfo reads the human's set as the other side's voids. euchreDoAutoMove
        /// swaps the two arrays around its nested play call, so the same code reads the right side.
        /// </summary>
        private bool[] euchrePlayerNoSuits = new bool[4];
        private bool[] euchreDealerNoSuits = new bool[4];
        /// <summary>
        /// Set when the human dismisses the win or loss balloon. The idle branch then clears that
        /// message instead of holding the game open.
        /// </summary>
        private bool euchreEndTheGame;
        /// <summary>
        /// Easy mode, set from ACTION_PREFS. When it is off, euchreGetCardInfo also counts the
        /// cards buried in the stock.
        /// </summary>
        private bool euchreEasy;
        /// <summary>
        /// Flipped by each euchreInitGame, so the first dealer alternates between games; it is
        /// saved with the game.
        /// </summary>
        private bool euchrePlayerStarts;
        /// <summary>
        /// True while the human deals. It also decides which side the stock lies on.
        /// </summary>
        private bool euchrePlayersDeal;
        /// <summary>
        /// Whose move is due. Once both cards of a trick are down it points back at the side that
        /// led, and euchreCompareCards relies on this when suits differ.
        /// </summary>
        private bool euchrePlayersTurn;
        /// <summary>
        /// True when the human's side named trump. euchreFinishTrick awards two points to the
        /// defenders when they take three or more tricks.
        /// </summary>
        private bool euchrePlayerCalledTrump;
        /// <summary>
        /// While this is true, the computer's choice routines read the human's columns and record
        /// the human's plays, so the same logic can play either hand.
        /// </summary>
        private bool euchreDoingAutoMove;
        /// <summary>
        /// Button press state. Tracking starts on a press inside the button, and while both flags
        /// are true the balloon draws the button pressed with white text.
        /// </summary>
        private bool euchreClickInButton;
        private bool euchreClickTracking;
        /// <summary>
        /// A one-element array, so euchreCardCanMove can write its flag through a reference.
        /// euchreClick clears it before each click.
        /// </summary>
        private bool[] euchreCantDrop = new bool[1];

        // Colors for 2D drawing.
        private float[] euchreColorBlack = { 0.0f, 0.0f, 0.0f, 1.0f };
        private float[] euchreColorWhite = { 1.0f, 1.0f, 1.0f, 1.0f };
        private float[] euchreColorGreen = { 0.0f, 0.875f, 0.0f, 1.0f };
        private float[] euchreColorShadow = { 0.0f, 0.0f, 0.0f, 0.5f };
        #endregion

        #region Constructor
        // Constructor.
        public euchre(solitaire.engine.appStrings strings,
            solitaire.engine.cards cardsEngine)
        {
            // Only stores the two engines. ACTION_INIT_GAME sets up the board, and theRender stays
            // unset until the first euchre2DDraw.
            theStrings = strings;
            theCards = cardsEngine;
        }
        #endregion

        #region Methods to get info about the game

        /// <summary>
        /// Writes the base position of a human slot into xy; an out-of-range column gets the slot-0
        /// position instead. Example: column 3 gives x 0 + 3 * 72 = 216 and y 225.
        /// </summary>
        private void euchreGetColumnPos(int column, int[] xy)
        {
            xy[0] = EUCHRE_COLUMN_X;
            xy[1] = EUCHRE_COLUMN_Y;
            if (column < 0 || column >= EUCHRE_NUM_COLUMNS)
            {
                return;
            }
            xy[0] += column * EUCHRE_COLUMN_OFF_X;
            xy[1] += column * EUCHRE_COLUMN_OFF_Y;
        }

        /// <summary>
        /// Same scheme for the computer's row: column 2 gives (144, 25), and out-of-range input
        /// gives (0, 25).
        /// </summary>
        private void euchreGetDealerPos(int column, int[] xy)
        {
            xy[0] = EUCHRE_DEALER_X;
            xy[1] = EUCHRE_DEALER_Y;
            if (column < 0 || column >= EUCHRE_NUM_DEALER)
            {
                return;
            }
            xy[0] += column * EUCHRE_DEALER_OFF_X;
            xy[1] += column * EUCHRE_DEALER_OFF_Y;
        }

        /// <summary>
        /// The stock lies on the dealer's side, so its spot moves whenever euchrePlayersDeal flips.
        /// For this reason euchreDoShuffle, euchreDoUndo and ACTION_LOAD reset place 100 from this
        /// method after the dealer flag may have changed.
        /// </summary>
        private void euchreGetStockPos(int[] xy)
        {
            if (euchrePlayersDeal == true)
            {
                xy[0] = EUCHRE_STOCK1_X;
                xy[1] = EUCHRE_STOCK1_Y;
                return;
            }
            xy[0] = EUCHRE_STOCK2_X;
            xy[1] = EUCHRE_STOCK2_Y;
        }

        /// <summary>
        /// Returns the top card of a human slot, or 127 if the slot is empty or out of range. Each
        /// card's location comes from euchreGetCardLocation; among the cards in the slot, the
        /// highest deck index is taken as the top and converted back to a card index.
        /// </summary>
        private byte euchreGetTopColumn(int column)
        {
            if (column < 0 || column >= EUCHRE_NUM_COLUMNS)
            {
                // 127 is the shared no-card result, and callers test for it before using the
                // index.
                return 127;
            }

            byte deckIndex, index;
            byte highDeck = 127;
            // Each call scans all 52 cards, and each location test asks the engine for a position,
            // so every call costs a full deck scan.
            for (index = 0; index < EUCHRE_NUM_CARDS; index++)
            {
                if (euchreGetCardLocation(index) != column)
                {
                    continue;
                }
                deckIndex = theCards.cardsCardToDeckIndex(index);
                if (highDeck == 127 || deckIndex > highDeck)
                {
                    highDeck = deckIndex;
                }
            }
            // The conversion is skipped for 127, so the no-card value comes back unchanged.
            if (highDeck != 127)
            {
                highDeck = theCards.cardsDeckToCardIndex(highDeck);
            }
            return highDeck;
        }

        /// <summary>
        /// Same as euchreGetTopColumn for the computer's row, matching location code 60 plus the
        /// slot.
        /// </summary>
        private byte euchreGetTopDealer(int column)
        {
            if (column < 0 || column >= EUCHRE_NUM_DEALER)
            {
                return 127;
            }

            byte deckIndex, index;
            byte highDeck = 127;
            for (index = 0; index < EUCHRE_NUM_CARDS; index++)
            {
                if (euchreGetCardLocation(index) != column + 60)
                {
                    continue;
                }
                deckIndex = theCards.cardsCardToDeckIndex(index);
                if (highDeck == 127 || deckIndex > highDeck)
                {
                    highDeck = deckIndex;
                }
            }
            if (highDeck != 127)
            {
                highDeck = theCards.cardsDeckToCardIndex(highDeck);
            }
            return highDeck;
        }

        /// <summary>
        /// Unlike the slot helpers, this requires the exact stock coordinates, so a card counts
        /// only if it lies exactly on the stock spot. Returns 127 for an empty stock.
        /// </summary>
        private byte euchreGetTopStock()
        {
            int[] xy = new int[2];
            euchreGetStockPos(xy);
            int deckX = xy[0];
            int deckY = xy[1];

            byte deckIndex, index;
            byte highDeck = 127;
            for (index = 0; index < EUCHRE_NUM_CARDS; index++)
            {
                theCards.cardsGetCardPosition(xy, index, 0);
                if (xy[0] != deckX || xy[1] != deckY)
                {
                    continue;
                }
                deckIndex = theCards.cardsCardToDeckIndex(index);
                if (highDeck == 127 || deckIndex > highDeck)
                {
                    highDeck = deckIndex;
                }
            }
            if (highDeck != 127)
            {
                highDeck = theCards.cardsDeckToCardIndex(highDeck);
            }
            return highDeck;
        }

        /// <summary>
        /// Maps a card to a location code from its engine position: 100 for the stock, 0 to 4 for a
        /// human slot, 60 to 64 for a computer slot, and 127 otherwise. The stock test comes first
        /// and must match exactly; a slot needs an exact x match and a y within the played offset.
        /// </summary>
        private byte euchreGetCardLocation(byte cardIndex)
        {
            // Get the position of the card.
            int[] cardXY = new int[2];
            theCards.cardsGetCardPosition(cardXY, cardIndex, 0);
            int cardX = cardXY[0];
            int cardY = cardXY[1];

            euchreGetStockPos(cardXY);
            if (cardX == cardXY[0] && cardY == cardXY[1])
            {
                return 100;
            }

            byte cardPlace;
            // A human slot claims any card in its x lane at or below its base y minus
            // EUCHRE_SHIFT. Example: slot 2 is at (144, 225), so a played card raised to y 192
            // still returns 2, while a card at y 191 falls through to the computer test.
            for (cardPlace = 0; cardPlace < EUCHRE_NUM_COLUMNS; cardPlace++)
            {
                euchreGetColumnPos(cardPlace, cardXY);
                if (cardX != cardXY[0])
                {
                    continue;
                }
                if (cardY < cardXY[1] - EUCHRE_SHIFT)
                {
                    continue;
                }
                return cardPlace;
            }
            // A computer slot claims cards in its lane at or above its base y plus EUCHRE_SHIFT.
            // Example: slot 1 at (72, 25) accepts y up to 58, so both a played card dropped to 58
            // and a human card laid 25 above it at 33 report 61.
            for (cardPlace = 0; cardPlace < EUCHRE_NUM_COLUMNS; cardPlace++)
            {
                euchreGetDealerPos(cardPlace, cardXY);
                if (cardX != cardXY[0])
                {
                    continue;
                }
                if (cardY > cardXY[1] + EUCHRE_SHIFT)
                {
                    continue;
                }
                return (byte)(cardPlace + 60);
            }
            return 127;
        }

        /// <summary>
        /// Finds the card directly above this one in the same location: the smallest deck index
        /// greater than its own. The search starts from EUCHRE_NUM_CARDS + 5 (57), which exceeds
        /// every deck index from 0 to 51; if that value survives, no card lies above and 127 is
        /// returned.
        /// </summary>
        private byte euchreGetCardAbove(byte cardIndex)
        {
            byte cardLocation = euchreGetCardLocation(cardIndex);
            if (cardLocation == 127)
            {
                return 127;
            }
            byte thePlace = theCards.cardsCardToDeckIndex(cardIndex);
            byte index;
            byte abovePlace = EUCHRE_NUM_CARDS + 5;
            for (index = 0; index < EUCHRE_NUM_CARDS; index++)
            {
                byte otherLocation = euchreGetCardLocation(index);
                if (otherLocation != cardLocation)
                {
                    continue;
                }
                byte otherPlace = theCards.cardsCardToDeckIndex(index);
                if (otherPlace <= thePlace || otherPlace >= abovePlace)
                {
                    continue;
                }
                abovePlace = otherPlace;
            }
            if (abovePlace == EUCHRE_NUM_CARDS + 5)
            {
                abovePlace = 127;
            }
            if (abovePlace == 127)
            {
                return 127;
            }
            return theCards.cardsDeckToCardIndex(abovePlace);
        }

        /// <summary>
        /// Mirror of euchreGetCardAbove: the largest deck index below this card's in the same
        /// location, or 127 when the card is the lowest there. euchreGetCardInfo walks piles
        /// downward with it until it gets 127.
        /// </summary>
        private byte euchreGetCardBelow(byte cardIndex)
        {
            byte cardLocation = euchreGetCardLocation(cardIndex);
            if (cardLocation == 127)
            {
                return 127;
            }
            byte thePlace = theCards.cardsCardToDeckIndex(cardIndex);
            byte index;
            byte belowPlace = 127;
            for (index = 0; index < EUCHRE_NUM_CARDS; index++)
            {
                byte otherLocation = euchreGetCardLocation(index);
                if (otherLocation != cardLocation)
                {
                    continue;
                }
                byte otherPlace = theCards.cardsCardToDeckIndex(index);
                if (otherPlace >= thePlace)
                {
                    continue;
                }
                if (belowPlace != 127 && otherPlace <= belowPlace)
                {
                    continue;
                }
                belowPlace = otherPlace;
            }
            if (belowPlace == 127)
            {
                return 127;
            }
            return theCards.cardsDeckToCardIndex(belowPlace);
        }

        /// <summary>
        /// Fills cardArray with the card and every card above it in its location, bottom first,
        /// always ending with 127. A card in the stock or with no known location yields just
        /// itself, so only slot piles move as a group.
        /// </summary>
        private void euchreBuildCardArray(byte[] cardArray, byte cardIndex)
        {
            // Build the array.
            cardArray[0] = cardIndex;
            cardArray[1] = 127;

            byte cardLocation = euchreGetCardLocation(cardIndex);
            if (cardLocation == 127)
            {
                return;
            }
            if (cardLocation == 100)
            {
                return;
            }
            byte arrayIndex = 1;
            // Each step writes the next card and then a fresh 127 after it, so the array stays
            // terminated however the walk ends.
            while ((cardIndex = euchreGetCardAbove(cardIndex)) != 127)
            {
                cardArray[arrayIndex] = cardIndex;
                arrayIndex++;
                cardArray[arrayIndex] = 127;
            }
        }

        /// <summary>
        /// Maps a message slot to its string: message id m owns slots (m - 1) * 3 to (m - 1) * 3 +
        /// 2, holding the first line, the second line and the button label. Indexes outside 0 to
        /// 47, and strings shorter than two characters, come back null, which the balloon treats as
        /// an absent line or absent button.
        /// </summary>
        private string euchreGetString(int index)
        {
            if (index < 0 || index >= 48)
            {
                return null;
            }
            string oneString = theStrings.getString(
                solitaire.engine.appStrings.APP_STR_EUC_1_OPP_PASS + index);
            if (oneString != null)
            {
                if (oneString.Length < 2)
                {
                    oneString = null;
                }
            }
            return oneString;
        }
        #endregion

        #region Methods to do the drawing
        /// <summary>
        /// Draws one side's score label in green over a one-pixel shadow. With update true it
        /// returns before drawing anything; euchre2DDraw passes false.
        /// </summary>
        private void euchreDrawScore(bool playerScore, bool update)
        {
            if (update)
            {
                return;
            }

            string scoreString;
            if (playerScore == true)
            {
                scoreString = theStrings.getString(solitaire.engine.appStrings.APP_STR_EUC_YOUR_SCORE);
            }
            else
            {
                scoreString = theStrings.getString(solitaire.engine.appStrings.APP_STR_EUC_OPP_SCORE);
            }
            scoreString += " ";

            // The clamp also rewrites the stored scores, not just the value shown.
            if (euchreScore > 10)
            {
                euchreScore = 10;
            }
            if (euchreDealerScore > 10)
            {
                euchreDealerScore = 10;
            }

            int scoreGoal;
            if (playerScore == true)
            {
                scoreGoal = euchreScore;
            }
            else
            {
                scoreGoal = euchreDealerScore;
            }

            int fontSize;
            int margin;
            // The size tiers test the span between bounds 1 and 3 and the span between bounds 0
            // and 2; the first tier whose limit either span falls under wins. Example: spans of
            // 800 and 600 miss the third tier, since neither is below 800 or 600 respectively, but
            // hit the fourth, giving font 30 and margin 20.
            if (euchre2DBounds[3] - euchre2DBounds[1] <= 480 ||
                euchre2DBounds[2] - euchre2DBounds[0] <= 320)
            {
                // Extra small.
                fontSize = 20;
                margin = 6;
            }
            else if (euchre2DBounds[3] - euchre2DBounds[1] < 600 ||
                euchre2DBounds[2] - euchre2DBounds[0] < 400)
            {
                // Smaller.
                fontSize = 24;
                margin = 8;
            }
            else if (euchre2DBounds[3] - euchre2DBounds[1] < 800 ||
                euchre2DBounds[2] - euchre2DBounds[0] < 600)
            {
                // Small.
                fontSize = 26;
                margin = 12;
            }
            else if (euchre2DBounds[3] - euchre2DBounds[1] < 1024 ||
                euchre2DBounds[2] - euchre2DBounds[0] < 768)
            {
                // Medium.
                fontSize = 30;
                margin = 20;
            }
            else
            {
                // Large.
                fontSize = 32;
                margin = 24;
            }

            scoreString += scoreGoal;

            int scoreX;
            int scoreY;
            // Both labels sit one margin in from the left bound; the human's is lifted off the
            // bottom bound and the opponent's hangs from the top. Example at font 32 and margin
            // 24: the human's y is bottom - 25 - 24 + 21 = bottom - 28.
            if (playerScore == true)
            {
                scoreX = euchre2DBounds[1] + margin;
                scoreY = euchre2DBounds[2] - fontSize * 8 / 10 - margin;
            }
            else
            {
                scoreX = euchre2DBounds[1] + margin;
                scoreY = euchre2DBounds[0] + margin;
            }
            scoreY += fontSize * 2 / 3;

            // Slot 1 holds the human's label and slot 0 the opponent's; each is built once and
            // then updated in place.
            int which = playerScore ? 1 : 0;
            if (euchreMyStrScore[which] == null)
            {
                euchreMyStrScore[which] = new tools.platform.myString(
                    theRender.renderGL, scoreString, fontSize, null, false);
            }
            else
            {
                euchreMyStrScore[which].setString(scoreString);
                euchreMyStrScore[which].setFontSize(fontSize);
            }
            euchreMyStrScore[which].draw(scoreX + 1, scoreY + 1, 0.0f, euchreColorShadow);
            euchreMyStrScore[which].draw(scoreX, scoreY, 0.0f, euchreColorGreen);
        }

        private void euchreDrawTrump(bool refresh)
        {
        }

        /// <summary>
        /// Moves entries 0 and 1 inward by y and x, and entries 2 and 3 back by the same amounts,
        /// so negative values grow the rectangle. Example: (-2, -3) pushes entries 0 and 2 apart by
        /// 3 each, and entries 1 and 3 apart by 2 each.
        /// </summary>
        private void euchreInsetRect(int[] rect, int x, int y)
        {
            rect[0] += y;
            rect[1] += x;
            rect[2] -= y;
            rect[3] -= x;
        }

        /// <summary>
        /// Acts as both setter and renderer for the balloon. Any id other than REFRESH, RESET and
        /// DRAW only records the message in euchreCurPic, so game logic never draws directly;
        /// euchre2DDraw later passes PIC_DRAW to render whatever message is current. Nothing is
        /// drawn when no message is set.
        /// </summary>
        private void euchreDrawPicMessage(int index)
        {
            if (index == PIC_REFRESH)
            {
                return;
            }
            if (index == PIC_RESET)
            {
                euchreCurPic = PIC_NONE;
                return;
            }
            if (index != PIC_DRAW)
            {
                euchreCurPic = (byte)index;
                return;
            }

            int theIndex = euchreCurPic;
            if (theIndex == PIC_NONE)
            {
                return;
            }

            string leftString;
            string rightString;
            string buttonString;
            int hintIndex;
            int xPos;
            int yPos;
            int fontSize;
            int offset;

            // Tier 1 or 2 is chosen only when both spans are at most 480, and tier 2 when the span
            // between bounds 1 and 3 is the shorter one. Each tier fixes the balloon size, font
            // and text offset below.
            if (euchre2DBounds[3] - euchre2DBounds[1] <= 480 &&
                euchre2DBounds[2] - euchre2DBounds[0] <= 480)
            {
                if (euchre2DBounds[3] - euchre2DBounds[1] < euchre2DBounds[2] - euchre2DBounds[0])
                {
                    hintIndex = 2;
                }
                else
                {
                    hintIndex = 1;
                }
            }
            else
            {
                hintIndex = 0;
            }

            if (hintIndex != 0)
            {
                // Tiny.
                yPos = 241;
                xPos = 109;
                fontSize = 14;
                offset = 5;
            }
            else if (euchre2DBounds[3] - euchre2DBounds[1] < 600 ||
                euchre2DBounds[2] - euchre2DBounds[0] < 400)
            {
                // Smaller.
                yPos = 289;
                xPos = 131;
                fontSize = 18;
                offset = 6;
            }
            else
            {
                // Larger.
                yPos = 386;
                xPos = 175;
                fontSize = 20;
                offset = 0;
            }

            // The balloon is centred along the span between bounds 1 and 3, nudged by 40 or 18 in
            // the tiny tiers, and set 12 or 50 in from bound 0. Example: in the large tier with
            // bounds 0, 0, 768, 1024, top = (1024 - 386) / 2 = 319 and left = 50.
            int top = (euchre2DBounds[3] - euchre2DBounds[1] - yPos) / 2 + euchre2DBounds[1];
            if (hintIndex == 1)
            {
                top -= 40;
            }
            else if (hintIndex == 2)
            {
                top -= 18;
            }
            int left;
            if (hintIndex != 0)
            {
                left = euchre2DBounds[0] + 12;
            }
            else
            {
                left = euchre2DBounds[0] + 50;
            }

            euchrePicRect[0] = left;
            euchrePicRect[1] = top;
            euchrePicRect[2] = left + xPos;
            euchrePicRect[3] = top + yPos;

            int pictureHeight = euchrePicRect[3] - euchrePicRect[1];
            int pictureWidth = euchrePicRect[2] - euchrePicRect[0];

            // The button position is scaled from a 175 by 386 reference balloon. In the large tier
            // (175 by 386, offset 0) the entries become left + 119, top + 131, left + 152 and top
            // + 254, and the inset then grows them by 2 on every side.
            euchreButtonRect[0] = euchrePicRect[0] + 113 * pictureWidth / 175 +
                6 + offset;
            euchreButtonRect[1] = euchrePicRect[1] + 131 * pictureHeight / 386;
            euchreButtonRect[2] = euchrePicRect[0] + 159 * pictureWidth / 175 -
                7 + offset;
            euchreButtonRect[3] = euchrePicRect[1] + 254 * pictureHeight / 386;
            if (hintIndex != 0)
            {
                euchreInsetRect(euchreButtonRect, -2, -3);
            }
            else
            {
                euchreInsetRect(euchreButtonRect, -2, -2);
            }

            // Three consecutive slots per message give the two text lines and the button label. A
            // null label means the balloon is drawn with no button and no press state.
            leftString = euchreGetString((theIndex - 1) * 3);
            rightString = euchreGetString((theIndex - 1) * 3 + 1);
            buttonString = euchreGetString((theIndex - 1) * 3 + 2);

            int center;
            int middle;
            int extra;

            if (leftString != null && leftString.Length == 0)
            {
                leftString = null;
            }
            if (rightString != null && rightString.Length == 0)
            {
                rightString = null;
            }
            if (buttonString != null && buttonString.Length == 0)
            {
                buttonString = null;
            }

            if (euchreMyStrPicMsg1 == null)
            {
                euchreMyStrPicMsg1 = new tools.platform.myString(
                    theRender.renderGL, leftString, fontSize, null, false);
            }
            else
            {
                euchreMyStrPicMsg1.setString(leftString);
                euchreMyStrPicMsg1.setFontSize(fontSize);
            }
            if (euchreMyStrPicMsg2 == null)
            {
                euchreMyStrPicMsg2 = new tools.platform.myString(
                    theRender.renderGL, rightString, fontSize, null, false);
            }
            else
            {
                euchreMyStrPicMsg2.setString(rightString);
                euchreMyStrPicMsg2.setFontSize(fontSize);
            }
            if (euchreMyStrPicMsg3 == null)
            {
                euchreMyStrPicMsg3 = new tools.platform.myString(
                    theRender.renderGL, buttonString, fontSize, null, false);
            }
            else
            {
                euchreMyStrPicMsg3.setString(buttonString);
                euchreMyStrPicMsg3.setFontSize(fontSize);
            }

            // The pressed look is passed only while a press that began in the button is still
            // inside it.
            if (buttonString != null)
            {
                theCards.cardsDrawSpeechBalloon(euchrePicRect,
                    euchreButtonRect, (euchreClickInButton && euchreClickTracking));
            }
            else
            {
                theCards.cardsDrawSpeechBalloon(euchrePicRect, null, false);
            }

            // Text is centred about the midpoint of picture entries 1 and 3 and stacked around the
            // midpoint of entries 0 and 2, shifted by 1.1 font sizes when there is no button. Two
            // lines straddle that midpoint; a single line sits half a font size before it.
            center = (euchrePicRect[3] - euchrePicRect[1]) / 2 + euchrePicRect[1];
            middle = (euchrePicRect[2] - euchrePicRect[0]) / 2 + euchrePicRect[0] + 6 + offset;
            if (buttonString == null)
            {
                middle += fontSize * 11 / 10;
            }

            if (leftString != null && rightString != null)
            {
                extra = center - euchreMyStrPicMsg1.getWidth(false) / 2;
                yPos = middle - fontSize * 11 / 10;
                euchreMyStrPicMsg1.draw(extra, yPos, 0.0f, euchreColorBlack);
                extra = center - euchreMyStrPicMsg2.getWidth(false) / 2;
                yPos = middle + fontSize / 5;
                euchreMyStrPicMsg2.draw(extra, yPos, 0.0f, euchreColorBlack);
            }
            else if (leftString != null)
            {
                extra = center - euchreMyStrPicMsg1.getWidth(false) / 2;
                yPos = middle - fontSize / 2;
                euchreMyStrPicMsg1.draw(extra, yPos, 0.0f, euchreColorBlack);
            }
            else if (rightString != null)
            {
                extra = center - euchreMyStrPicMsg2.getWidth(false) / 2;
                yPos = middle - fontSize / 2;
                euchreMyStrPicMsg2.draw(extra, yPos, 0.0f, euchreColorBlack);
            }

            // The label is placed from the midpoint of button entries 0 and 2 and turns white
            // while pressed.
            if (buttonString != null)
            {
                extra = center - euchreMyStrPicMsg3.getWidth(false) / 2;
                yPos = (euchreButtonRect[2] + euchreButtonRect[0]) / 2 + fontSize / 3;

                if (euchreClickInButton && euchreClickTracking)
                {
                    euchreMyStrPicMsg3.draw(extra, yPos, 0.0f, euchreColorWhite);
                }
                else
                {
                    euchreMyStrPicMsg3.draw(extra, yPos, 0.0f, euchreColorBlack);
                }
            }
        }

        #endregion

        #region Method to handle undo
        /// <summary>
        /// Packs the state the engine does not track into two ints for cardsMakeUndo, and records
        /// nothing while a deal is pending. data1 holds trump + 1, message + 1, the human's score
        /// and the computer's score at bits 16, 8, 4 and 0. data2 holds each trick card + 1 at bits
        /// 16 and 8, the human's four voids at bits 6 to 3, and the dealer, turn and caller flags
        /// at bits 2, 1 and 0.
        /// </summary>
        private void euchreMakeUndo()
        {
            if (euchreNewGame != 0)
            {
                return;
            }

            int data1;
            int data2;

            data1 = data2 = 0;

            if (euchreScore > 10)
            {
                euchreScore = 10;
            }
            if (euchreDealerScore > 10)
            {
                euchreDealerScore = 10;
            }

            // Trump 127 is stored as field value 0, so no trump and suit 0 stay distinct. Example:
            // trump 2, no message, scores 7 and 3 give (3 << 16) | (1 << 8) | (7 << 4) | 3 =
            // 196979.
            int tempTrump;
            if (euchreTrump == 127)
            {
                tempTrump = -1;
            }
            else
            {
                tempTrump = euchreTrump;
            }
            data1 |= ((tempTrump + 1) << 16);
            data1 |= ((euchreCurPic + 1) << 8);
            data1 |= (euchreScore << 4);
            data1 |= euchreDealerScore;

            // A trick card of 127 packs as 128, which still fits its eight-bit field. The
            // computer's voids are not recorded, so undo leaves euchreDealerNoSuits as it is.
            data2 |= ((euchrePlayerCard + 1) << 16);
            data2 |= ((euchreDealerCard + 1) << 8);
            data2 |= ((euchrePlayerNoSuits[0] ? 1 : 0) << 6);
            data2 |= ((euchrePlayerNoSuits[1] ? 1 : 0) << 5);
            data2 |= ((euchrePlayerNoSuits[2] ? 1 : 0) << 4);
            data2 |= ((euchrePlayerNoSuits[3] ? 1 : 0) << 3);
            data2 |= ((euchrePlayersDeal ? 1 : 0) << 2);
            data2 |= ((euchrePlayersTurn ? 1 : 0) << 1);
            data2 |= (euchrePlayerCalledTrump ? 1 : 0);

            theCards.cardsMakeUndo(data1, data2);
        }

        /// <summary>
        /// Reverses euchreMakeUndo field by field, subtracting the 1 added when packing, so a
        /// stored trump of 0 comes back as 127 and a stored card of 128 as 127. The stock place is
        /// moved last because the restored dealer flag decides which side it belongs on.
        /// </summary>
        private void euchreDoUndo(int data1, int data2)
        {
            int[] xy = new int[2];

            int tempTrump = ((data1 >> 16) & 0xff) - 1;
            if (tempTrump == -1)
            {
                euchreTrump = 127;
            }
            else
            {
                euchreTrump = (byte)tempTrump;
            }
            euchreCurPic = (byte)(((data1 >> 8) & 0xff) - 1);
            // Each score takes four bits.
            euchreScore = ((data1 >> 4) & 0xf);
            euchreDealerScore = ((data1 >> 0) & 0xf);

            euchrePlayerCard = (byte)(((data2 >> 16) & 0xff) - 1);
            euchreDealerCard = (byte)(((data2 >> 8) & 0xff) - 1);
            euchrePlayerNoSuits[0] = (((data2 >> 6) & 0x1) == 1);
            euchrePlayerNoSuits[1] = (((data2 >> 5) & 0x1) == 1);
            euchrePlayerNoSuits[2] = (((data2 >> 4) & 0x1) == 1);
            euchrePlayerNoSuits[3] = (((data2 >> 3) & 0x1) == 1);
            euchrePlayersDeal = (((data2 >> 2) & 0x1) == 1);
            euchrePlayersTurn = (((data2 >> 1) & 0x1) == 1);
            euchrePlayerCalledTrump = (((data2 >> 0) & 0x1) == 1);

            euchreGetStockPos(xy);
            theCards.cardsSetPlacePosition(xy[0], xy[1], 0, 100);
        }
        #endregion

        #region Methods to do game play

        // Game play.
        private void euchreDoShuffle(bool startingNewGame)
        {
            int[] xy = new int[2];
            int deckX;
            int deckY;
            if (euchrePlayersDeal == true)
            {
                deckX = EUCHRE_STOCK1_X;
                deckY = EUCHRE_STOCK1_Y;
            }
            else
            {
                deckX = EUCHRE_STOCK2_X;
                deckY = EUCHRE_STOCK2_Y;
            }
            if (startingNewGame == true)
            {
                theCards.cardsShuffleDeck(deckX, deckY, 1);
            }
            else
            {
                int index;
                for (index = 0; index < EUCHRE_NUM_CARDS; index++)
                {
                    euchreCardArray[index] = (byte)index;
                }
                // The 127 after the 52 entries marks the end of the portion passed to
                // cardsShuffleDeckPortion.
                euchreCardArray[EUCHRE_NUM_CARDS] = 127;
                for (index = 0; index < EUCHRE_NUM_CARDS; index++)
                {
                    theCards.cardsSetCardHilite(false, euchreCardArray[index]);
                    if (theCards.cardsGetCardFaceDir(euchreCardArray[index]) == true)
                    {
                        theCards.cardsSetCardPosition(0, deckX, deckY, euchreCardArray[index], 5);
                    }
                    else
                    {
                        theCards.cardsSetCardPosition(0, deckX, deckY, euchreCardArray[index], 1);
                    }
                }
                theCards.cardsShuffleDeckPortion(euchreCardArray);
                // Each card is then moved in turn, in shuffled order, to deck index
                // EUCHRE_NUM_CARDS.
                for (index = 0; index < EUCHRE_NUM_CARDS; index++)
                {
                    theCards.cardsMoveCardInDeck(
                        theCards.cardsCardToDeckIndex(euchreCardArray[index]), EUCHRE_NUM_CARDS);
                }
            }

            // Any balloon left over from the previous hand is cleared.
            if (euchreCurPic != PIC_NONE)
            {
                euchreDrawPicMessage(PIC_RESET);
            }
            euchreTrump = 127;
            euchreDealerCard = euchrePlayerCard = 127;
            // The non-dealer leads, so the turn starts opposite the deal.
            euchrePlayersTurn = !euchrePlayersDeal;
            euchrePlayerNoSuits[0] = euchrePlayerNoSuits[1] = euchrePlayerNoSuits[2] = euchrePlayerNoSuits[3] = false;
            euchreDealerNoSuits[0] = euchreDealerNoSuits[1] = euchreDealerNoSuits[2] = euchreDealerNoSuits[3] = false;

            // euchreNewGame holds the deal state: 1 deals on the next tick, 2 starts bidding, 9
            // follows a load, and 0 means play. euchreClick and euchreMakeUndo do nothing while it
            // is non-zero.
            euchreNewGame = 1;
            euchreGetStockPos(xy);
            theCards.cardsSetPlacePosition(xy[0], xy[1], 0, 100);
        }

        /// <summary>
        /// Deals five cards to each side from the top of the deck and exposes the next card as the
        /// up-card. It then sets euchreNewGame to 2, so the next idle tick opens bidding. Ranks 2
        /// to 8 are skipped by moving them to the bottom, which leaves ranks 9 to 13 and rank 1.
        /// </summary>
        private void euchreReshuffle()
        {
            int[] xy = new int[2];
            int offset;
            byte deckIndex, cardIndex, rank;

            // Clear all cards.
            byte index;
            for (index = 0; index < EUCHRE_NUM_CARDS; index++)
            {
                theCards.cardsSetCardHilite(false, index);
            }

            // Deal only nines through aces, sending lower cards to the
            // bottom of the deck.
            offset = EUCHRE_NUM_CARDS - 1;
            deckIndex = (byte)offset;
            offset = 0;
            while (offset < EUCHRE_NUM_COLUMNS * 2)
            {
                // After each low card is moved to index 0, the loop reads the same deck index
                // again, stopping at the first card of rank 9 or more or rank 1.
                do
                {
                    cardIndex = theCards.cardsDeckToCardIndex(deckIndex);
                    rank = theCards.cardsIndexToRank(cardIndex);
                    if (rank < 9 && rank != 1)
                    {
                        theCards.cardsMoveCardInDeck(deckIndex, 0);
                    }
                }
                while (rank < 9 && rank != 1);
                // Cards alternate between the sides, with odd offsets going to the human when the
                // human deals and even offsets otherwise, so the non-dealer gets the first card.
                // Offset / 2 picks the slot: with the human dealing, offsets 0 and 1 fill computer
                // slot 0 and human slot 0, and so on up to offset 9 in human slot 4.
                if (!((offset & 1) == 0) == euchrePlayersDeal)
                {
                    euchreGetColumnPos(offset / 2, xy);
                    theCards.cardsSetCardPosition(0, xy[0], xy[1], cardIndex, 6);
                }
                else
                {
                    euchreGetDealerPos(offset / 2, xy);
                    theCards.cardsSetCardPosition(0, xy[0], xy[1], cardIndex, 2);
                }
                theCards.cardsMoveCardInDeck(deckIndex, (byte)EUCHRE_NUM_CARDS);
                deckIndex--;
                offset++;
            }
            do
            {
                cardIndex = theCards.cardsDeckToCardIndex(deckIndex);
                rank = theCards.cardsIndexToRank(cardIndex);
                if (rank < 9 && rank != 1)
                {
                    theCards.cardsMoveCardInDeck(deckIndex, 0);
                }
            }
            while (rank < 9 && rank != 1);

            // The card left at the scanned index becomes the up-card, and its face direction is
            // set for the bidding that euchreBeginPlay opens.
            theCards.cardsSetCardFaceDir(true, cardIndex, 2);

            euchreNewGame = 2;
        }

        /// <summary>
        /// Returns 1 if the first card wins, 0 if the second does, and 2 for equal effective rank.
        /// Rank 1 counts as 14, a rank-11 card of trump as 16, and a rank-11 card whose suit shares
        /// trump's low bit joins trump at 15. Trump beats non-trump; other clashes of suit within a
        /// trick go to the leader.
        /// </summary>
        private int euchreCompareCards(byte cardIndex1, byte cardIndex2, bool forTrick)
        {
            int rank1 = theCards.cardsIndexToRank(cardIndex1);
            int suit1 = theCards.cardsIndexToSuit(cardIndex1);
            if (rank1 == 1)
            {
                rank1 = 14;
            }
            else if (rank1 == 11 && suit1 == euchreTrump)
            {
                rank1 = 16;
            }
            else if (rank1 == 11 && (suit1 & 1) == (euchreTrump & 1))
            {
                suit1 = euchreTrump;
                rank1 = 15;
            }

            int rank2 = theCards.cardsIndexToRank(cardIndex2);
            int suit2 = theCards.cardsIndexToSuit(cardIndex2);
            if (rank2 == 1)
            {
                rank2 = 14;
            }
            else if (rank2 == 11 && suit2 == euchreTrump)
            {
                rank2 = 16;
            }
            else if (rank2 == 11 && (suit2 & 1) == (euchreTrump & 1))
            {
                suit2 = euchreTrump;
                rank2 = 15;
            }

            if (suit1 == euchreTrump && suit2 != euchreTrump)
            {
                return 1;
            }
            if (suit1 != euchreTrump && suit2 == euchreTrump)
            {
                return 0;
            }
            // Once both trick cards are down, euchrePlayersTurn names the side that led. When
            // suits differ and neither is trump the led card wins: false returns 0 for the
            // computer's card and true returns 1 for the human's, matching the order
            // euchreFinishTrick passes them in.
            if (forTrick == true && suit1 != suit2)
            {
                if (euchrePlayersTurn == false)
                {
                    return 0;
                }
                return 1;
            }

            if (rank1 == rank2)
            {
                return 2;
            }
            if (rank1 > rank2)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Ends a hand once its result balloon is dismissed. If the computer has reached ten it
        /// sets the loss message; if neither side has, the deal passes to the other side and a new
        /// hand is shuffled. When only the human has reached ten nothing is queued, so
        /// euchreIsGameWon reports the win on the next idle tick.
        /// </summary>
        private void euchreFinishHand()
        {
            euchreDrawPicMessage(PIC_RESET);
            if (euchreDealerScore >= 10)
            {
                euchreDrawPicMessage(PIC_YOU_LOSE);
            }
            if (euchreScore < 10 && euchreDealerScore < 10)
            {
                euchrePlayersDeal = !euchrePlayersDeal;
                euchreDoShuffle(false);
            }
        }

        /// <summary>
        /// Settles a trick once both cards are down, then checks whether the hand is over. The
        /// losing card is laid 25 from the winning card in the winner's slot and placed next to it
        /// in deck order, both cards are highlighted, and the winner leads next.
        /// </summary>
        private void euchreFinishTrick()
        {
            int[] xy = null;
            if (euchrePlayerCard == 127
                || euchreDealerCard == 127)
            {
                return;
            }
            xy = new int[2];
            int originalX;
            int originalY;
            byte columnIndex, theIndex;
            byte cardIndex1, cardIndex2;
            if (euchreCompareCards(euchrePlayerCard, euchreDealerCard, true) != 0)
            {
                // The human wins: the computer's card goes 25 below the human's played card, which
                // keeps it inside the human slot (for example y 192 + 25 = 217).
                theCards.cardsGetCardPosition(xy, euchrePlayerCard, 0);
                xy[1] += EUCHRE_CARD_SHIFT;
                theCards.cardsSetCardPosition(0, xy[0], xy[1], euchreDealerCard, 2);
                cardIndex1 = theCards.cardsCardToDeckIndex(euchrePlayerCard);
                cardIndex2 = theCards.cardsCardToDeckIndex(euchreDealerCard);
                theCards.cardsMoveCardInDeck(cardIndex2, cardIndex1);
                euchrePlayersTurn = true;
                theCards.cardsSetCardHilite(true, euchrePlayerCard);
                theCards.cardsSetCardHilite(true, euchreDealerCard);
            }
            else
            {
                // The computer wins: the human's card goes 25 above the computer's played card,
                // for example y 58 - 25 = 33, which is inside the computer slot.
                theCards.cardsGetCardPosition(xy, euchreDealerCard, 0);
                xy[1] -= EUCHRE_CARD_SHIFT;
                theCards.cardsSetCardPosition(0, xy[0], xy[1], euchrePlayerCard, 2);
                cardIndex1 = theCards.cardsCardToDeckIndex(euchrePlayerCard);
                cardIndex2 = theCards.cardsCardToDeckIndex(euchreDealerCard);
                theCards.cardsMoveCardInDeck(cardIndex1, cardIndex2);
                euchrePlayersTurn = false;
                theCards.cardsSetCardHilite(true, euchrePlayerCard);
                theCards.cardsSetCardHilite(true, euchreDealerCard);
            }
            euchreDealerCard = euchrePlayerCard = 127;

            // cardIndex1 counts the computer slots that still hold a card. A top card still at its
            // slot's base means the hand goes on, so the method returns there. Otherwise every
            // computer card has been played, and a computer slot still holds a card only if it won
            // the trick played from it, so the count equals the computer's tricks.
            cardIndex1 = 0;
            for (columnIndex = 0; columnIndex < EUCHRE_NUM_DEALER; columnIndex++)
            {
                theIndex = euchreGetTopDealer(columnIndex);
                if (theIndex != 127)
                {
                    cardIndex1++;
                    theCards.cardsGetCardPosition(xy, theIndex, 0);
                    originalX = xy[0];
                    originalY = xy[1];
                    euchreGetDealerPos(columnIndex, xy);
                    if (theIndex != 127 &&
                        originalX == xy[0] && originalY == xy[1])
                    {
                        return;
                    }
                }
            }
            // With three or more computer tricks, a human call is defeated for 2 points, and a
            // computer call scores 2 for all five tricks or 1 otherwise. Otherwise the human side
            // scores the same way, taking 2 for defeating a computer call or for all five tricks.
            // columnIndex is reused to carry the result message.
            if (cardIndex1 > 2)
            {
                if (euchrePlayerCalledTrump == true)
                {
                    euchreDealerScore += 2;
                    columnIndex = PIC_OPPONENT_WIN_1;
                }
                else if (cardIndex1 == 5)
                {
                    euchreDealerScore += 2;
                    columnIndex = PIC_OPPONENT_WIN_2;
                }
                else
                {
                    euchreDealerScore++;
                    columnIndex = PIC_OPPONENT_WIN_3;
                }
            }
            else
            {
                if (euchrePlayerCalledTrump == false)
                {
                    euchreScore += 2;
                    columnIndex = PIC_PLAYER_WIN_1;
                }
                else if (cardIndex1 == 0)
                {
                    euchreScore += 2;
                    columnIndex = PIC_PLAYER_WIN_2;
                }
                else
                {
                    euchreScore++;
                    columnIndex = PIC_PLAYER_WIN_3;
                }
            }

            // Scores stop at ten. This also keeps them within the four bits euchreMakeUndo packs
            // them into.
            if (euchreScore > 10)
            {
                euchreScore = 10;
            }
            if (euchreDealerScore > 10)
            {
                euchreDealerScore = 10;
            }

            // These calls only record the message and call euchreDrawScore in update mode, which
            // returns at once; the new scores appear on the next euchre2DDraw.
            euchreDrawPicMessage(columnIndex);
            euchreDrawScore(false, true);
            euchreDrawScore(true, true);
        }

        /// <summary>
        /// Turns euchreRank and euchreSuit into a 0-based position within the card's effective
        /// suit, counting up from rank 9. Trump runs 9, 10, 12, 13, 1, the other rank-11 sharing
        /// its low bit, and its own rank-11 as 0 to 6. The suit sharing trump's low bit loses its
        /// rank-11 and runs 0 to 4, and the other two suits run 0 to 5. Example: a rank-13 trump
        /// becomes 13 - 1 - 9 = 3.
        /// </summary>
        private void euchreAdjustRank()
        {
            if (euchreRank == 1)
            {
                euchreRank = 14;
            }
            else if (euchreRank == 11 && euchreSuit == euchreTrump)
            {
                euchreRank = 16;
            }
            else if (euchreRank == 11 && (euchreSuit & 1) == (euchreTrump & 1))
            {
                euchreSuit = euchreTrump;
                euchreRank = 15;
            }
            // The decrement closes the gap left by the rank-11 card that moved up, for trump and
            // for the suit sharing its low bit. The byte arithmetic expects rank 9 or more, or
            // rank 1; the stock checks filter for that.
            if (euchreRank > 11 && (euchreSuit & 1) == (euchreTrump & 1))
            {
                euchreRank--;
            }
            euchreRank -= 9;
        }

        /// <summary>
        /// Estimates how many unseen cards of the card's effective suit could beat it
        /// (euchreNumHigher) or lose to it (euchreNumLower). It starts from the suit's size, then
        /// subtracts the cards visible to the side choosing: its own slots, cards the other side
        /// has played, the stock top, and in hard mode the rest of the stock.
        /// </summary>
        private void euchreGetCardInfo(byte cardIndex)
        {
            euchreRank = theCards.cardsIndexToRank(cardIndex);
            euchreSuit = theCards.cardsIndexToSuit(cardIndex);
            euchreAdjustRank();
            int[] xy;
            int originalX;
            int originalY;
            byte columnIndex, theIndex;
            byte origRank = euchreRank;
            byte origSuit = euchreSuit;
            // If the other side is known to be void in this suit, the counts are fixed. They are 2
            // higher and 1 lower when the card is not trump and that side has not shown a trump
            // void, otherwise 0 higher and 6 lower, which the lead choice scores as a sure winner.
            if (euchrePlayerNoSuits[origSuit] == true)
            {
                if (origSuit != euchreTrump && euchreTrump != 127 &&
                    euchrePlayerNoSuits[euchreTrump] == false)
                {
                    euchreNumHigher = 2;
                    euchreNumLower = 1;
                    return;
                }
                euchreNumHigher = 0;
                euchreNumLower = 6;
                return;
            }
            xy = new int[2];
            // Starting counts come from the euchreAdjustRank scale. A trump at position 3 has 6 -
            // 3 = 3 above it and 3 below; the suit sharing trump's low bit tops out at 4 and the
            // other suits at 5.
            if (origSuit == euchreTrump)
            {
                euchreNumHigher = 6 - origRank;
            }
            else if ((origSuit & 1) == (euchreTrump & 1))
            {
                euchreNumHigher = 4 - origRank;
            }
            else
            {
                euchreNumHigher = 5 - origRank;
            }
            euchreNumLower = origRank;

            // A non-trump card gains 2 higher while the other side has not shown a trump void; a
            // trump card gains 2 lower instead.
            if (origSuit != euchreTrump && euchreTrump != 127 &&
                euchrePlayerNoSuits[euchreTrump] == false)
            {
                euchreNumHigher += 2;
            }
            else if (origSuit == euchreTrump)
            {
                euchreNumLower += 2;
            }

            // See what could be played under this card on the player's table.
            for (columnIndex = 0; columnIndex < EUCHRE_NUM_COLUMNS; columnIndex++)
            {
                // The own-hand row depends on euchreDoingAutoMove: the human's columns when
                // playing for the human, the computer's row otherwise. Each pile is walked down
                // from its top until it reaches the card itself or the bottom, removing same-suit
                // cards from the matching count; equal ranks change nothing.
                if (euchreDoingAutoMove == true)
                {
                    theIndex = euchreGetTopColumn(columnIndex);
                }
                else
                {
                    theIndex = euchreGetTopDealer(columnIndex);
                }
                while (theIndex != 127 && theIndex != cardIndex)
                {
                    euchreRank = theCards.cardsIndexToRank(theIndex);
                    euchreSuit = theCards.cardsIndexToSuit(theIndex);
                    euchreAdjustRank();
                    if (euchreSuit == origSuit)
                    {
                        if (euchreRank > origRank)
                        {
                            euchreNumHigher--;
                        }
                        else if (euchreRank < origRank)
                        {
                            euchreNumLower--;
                        }
                    }
                    theIndex = euchreGetCardBelow(theIndex);
                }
            }

            // See what has been played against this card on this game.
            for (columnIndex = 0; columnIndex < EUCHRE_NUM_COLUMNS; columnIndex++)
            {
                if (euchreDoingAutoMove == true)
                {
                    theIndex = euchreGetTopDealer(columnIndex);
                    euchreGetDealerPos(columnIndex, xy);
                }
                else
                {
                    theIndex = euchreGetTopColumn(columnIndex);
                    euchreGetColumnPos(columnIndex, xy);
                }
                originalX = xy[0];
                originalY = xy[1];
                if (theIndex != 127)
                {
                    theCards.cardsGetCardPosition(xy, theIndex, 0);
                }
                // xy holds only the pile top's position, so a slot whose top still sits on its
                // base spot is skipped whole; otherwise every card in it is counted as played by
                // the other side.
                while (theIndex != 127 &&
                    theIndex != cardIndex && (xy[0] != originalX || xy[1] != originalY))
                {
                    euchreRank = theCards.cardsIndexToRank(theIndex);
                    euchreSuit = theCards.cardsIndexToSuit(theIndex);
                    euchreAdjustRank();
                    if (euchreSuit == origSuit)
                    {
                        if (euchreRank > origRank)
                        {
                            euchreNumHigher--;
                        }
                        else if (euchreRank < origRank)
                        {
                            euchreNumLower--;
                        }
                    }
                    theIndex = euchreGetCardBelow(theIndex);
                }
            }

            // Check the top card of the stock.
            euchreRank = theCards.cardsIndexToRank(euchreGetTopStock());
            euchreSuit = theCards.cardsIndexToSuit(euchreGetTopStock());
            if (euchreRank > 8 || euchreRank == 1)
            {
                euchreAdjustRank();
                if (euchreSuit == origSuit)
                {
                    if (euchreRank > origRank)
                    {
                        euchreNumHigher--;
                    }
                    else if (euchreRank < origRank)
                    {
                        euchreNumLower--;
                    }
                }
            }

            // In difficult mode, check the other cards in the pile.
            if (euchreEasy == false)
            {
                // The walk continues below the stock top to the bottom, skipping the low ranks
                // that euchreReshuffle sent there.
                theIndex = euchreGetTopStock();
                theIndex = euchreGetCardBelow(theIndex);
                while (theIndex != 127)
                {
                    euchreRank = theCards.cardsIndexToRank(theIndex);
                    euchreSuit = theCards.cardsIndexToSuit(theIndex);
                    if (euchreRank > 8 || euchreRank == 1)
                    {
                        euchreAdjustRank();
                        if (euchreSuit == origSuit)
                        {
                            if (euchreRank > origRank)
                            {
                                euchreNumHigher--;
                            }
                            else if (euchreRank < origRank)
                            {
                                euchreNumLower--;
                            }
                        }
                    }
                    theIndex = euchreGetCardBelow(theIndex);
                }
            }
        }

        /// <summary>
        /// Answers a led card for whichever side is moving: the computer against the human's card,
        /// or the human against the computer's while euchreDoingAutoMove is set. Among unplayed
        /// cards it tracks the lowest card that beats the lead, and separately the cheapest legal
        /// discard. It then plays the chosen card 33 toward the middle and passes the turn.
        /// </summary>
        private void euchreHaveDealerPlayCardAgainst()
        {
            // This is deterministic.
            int[] xy = new int[2];
            int originalX;
            int originalY;
            int placeX;
            int placeY;
            int columnIndex;
            byte cardIndex;
            int tempRank, origRank;
            int tempSuit, origSuit;
            int bestColumn, bestIndex, bestRank, bestSuit;
            int bestBaseColumn, bestBaseIndex, bestBaseRank, bestBaseSuit;
            int count;
            bool foundBest;
            bestIndex = 0;
            bestBaseIndex = 0;
            bestBaseColumn = bestBaseRank = bestBaseSuit = -1;
            bestColumn = bestRank = bestSuit = -1;

            // Get what the player played.
            if (euchreDoingAutoMove == true)
            {
                cardIndex = euchreDealerCard;
            }
            else
            {
                cardIndex = euchrePlayerCard;
            }
            origRank = theCards.cardsIndexToRank(cardIndex);
            origSuit = theCards.cardsIndexToSuit(cardIndex);

            // Recalculate for trump.
            if (origRank == 1)
            {
                origRank = 14;
            }
            else if (origRank == 11 && origSuit == euchreTrump)
            {
                origRank = 16;
            }
            else if (origRank == 11 && (origSuit & 1) == (euchreTrump & 1))
            {
                origSuit = euchreTrump;
                origRank = 15;
            }

            // Try all the columns, see what we can play.
            count = 0;
            for (columnIndex = 0; columnIndex < EUCHRE_NUM_COLUMNS; columnIndex++)
            {
                if (euchreDoingAutoMove == true)
                {
                    cardIndex = euchreGetTopColumn(columnIndex);
                }
                else
                {
                    cardIndex = euchreGetTopDealer(columnIndex);
                }
                if (cardIndex != 127)
                {
                    theCards.cardsGetCardPosition(xy, cardIndex, 0);
                    originalX = xy[0];
                    originalY = xy[1];
                    if (euchreDoingAutoMove == true)
                    {
                        euchreGetColumnPos(columnIndex, xy);
                    }
                    else
                    {
                        euchreGetDealerPos(columnIndex, xy);
                    }
                    placeX = xy[0];
                    placeY = xy[1];
                }
                else
                {
                    originalX = originalY = placeX = placeY = 0;
                }
                // Only a slot whose top card is still on its base spot holds an unplayed card.
                if (cardIndex == 127 || originalX != placeX || originalY != placeY)
                {
                    continue;
                }
                count++;
                tempRank = theCards.cardsIndexToRank(cardIndex);
                tempSuit = theCards.cardsIndexToSuit(cardIndex);
                if (tempRank == 1)
                {
                    tempRank = 14;
                }
                else if (tempRank == 11 && tempSuit == euchreTrump)
                {
                    tempRank = 16;
                }
                else if (tempRank == 11 && (tempSuit & 1) == (euchreTrump & 1))
                {
                    tempSuit = euchreTrump;
                    tempRank = 15;
                }

                // If I can follow suit, forget any trump picked so far.
                if (tempSuit == origSuit && bestSuit != origSuit)
                {
                    bestSuit = bestRank = bestColumn = -1;
                }

                // See if this is really the best card to play.
                foundBest = false;
                // A winner is a higher card of the led suit, or the lowest trump when the lead is
                // not trump and no card so far follows suit. Example: against a led rank 10 in a
                // non-trump suit, holding rank 12 and rank 1 of that suit keeps rank 12, the
                // cheaper of the two winners (12 against 14).
                if (tempSuit == origSuit && tempRank > origRank)
                {
                    if (bestColumn < 0 || bestSuit != origSuit || tempRank < bestRank)
                    {
                        foundBest = true;
                    }
                }
                else if (origSuit != euchreTrump && tempSuit == euchreTrump && bestSuit != origSuit)
                {
                    if (bestColumn < 0 || tempRank < bestRank)
                    {
                        foundBest = true;
                    }
                }
                if (foundBest == true)
                {
                    bestColumn = columnIndex;
                    bestIndex = cardIndex;
                    bestRank = tempRank;
                    bestSuit = tempSuit;
                }

                // Now store the worst card anyway.
                foundBest = false;
                // The fallback prefers, in order, the lowest card of the led suit, then the lowest
                // non-trump, and a trump only when nothing else is held.
                if (bestBaseColumn < 0)
                {
                    foundBest = true;
                }
                else if (tempSuit == origSuit)
                {
                    if (bestBaseSuit != origSuit)
                    {
                        foundBest = true;
                    }
                    else if (tempRank < bestBaseRank)
                    {
                        foundBest = true;
                    }
                }
                else if (bestBaseSuit != origSuit)
                {
                    if (bestBaseSuit == euchreTrump)
                    {
                        if (tempSuit != euchreTrump)
                        {
                            foundBest = true;
                        }
                    }
                    else if (tempSuit != euchreTrump && tempRank < bestBaseRank)
                    {
                        foundBest = true;
                    }
                }
                if (foundBest == true)
                {
                    bestBaseColumn = columnIndex;
                    bestBaseIndex = cardIndex;
                    bestBaseRank = tempRank;
                    bestBaseSuit = tempSuit;
                }
            }
            // With no unplayed card there is nothing to play, so the method returns without
            // changing the turn.
            if (count == 0 || bestBaseColumn < 0)
            {
                return;
            }

            // If we can't follow the suit that was played, mark dealer
            // as being out (the player, whose voids are swapped in, during an automatic move).
            if (bestSuit != origSuit && bestBaseSuit != origSuit)
            {
                euchreDealerNoSuits[origSuit] = true;
            }

            // See which card we can play.
            if (bestColumn >= 0 && (bestSuit == origSuit || bestBaseSuit != origSuit))
            {
                cardIndex = (byte)bestIndex;
            }
            else if (bestBaseIndex == -1)
            {
                cardIndex = 127;
            }
            else
            {
                cardIndex = (byte)bestBaseIndex;
            }

            // Then play the card.
            theCards.cardsGetCardPosition(xy, cardIndex, 0);
            originalX = xy[0];
            originalY = xy[1];
            // Human cards rise and computer cards drop, matching the offsets euchreGetCardLocation
            // accepts. The last argument passed to the move depends on the card's current face
            // direction.
            if (euchreDoingAutoMove == true)
            {
                originalY -= EUCHRE_SHIFT;
            }
            else
            {
                originalY += EUCHRE_SHIFT;
            }
            if (theCards.cardsGetCardFaceDir(cardIndex) == true)
            {
                theCards.cardsSetCardPosition(0, originalX, originalY, cardIndex, 1);
            }
            else
            {
                theCards.cardsSetCardPosition(0, originalX, originalY, cardIndex, 5);
            }
            if (euchreDoingAutoMove == true)
            {
                euchrePlayerCard = cardIndex;
                euchrePlayersTurn = false;
                return;
            }
            euchreDealerCard = cardIndex;
            euchrePlayersTurn = true;
        }

        /// <summary>
        /// Plays for the moving side. If the other side has already led, it hands off to
        /// euchreHaveDealerPlayCardAgainst; when playing for the computer on the human's turn, it
        /// does nothing. Otherwise it leads with the unplayed card that has the largest
        /// lower-to-higher ratio from euchreGetCardInfo.
        /// </summary>
        private void euchreHaveDealerPlayCard()
        {
            // This is non-deterministic, but has rules.
            int[] xy = null;
            int columnIndex;
            byte cardIndex;
            int originalX;
            int originalY;
            float value, bestValue;

            int bestColumn = -1;
            int[] numAbove = null;
            int[] numBelow = null;

            if (euchreDoingAutoMove == true)
            {
                if (euchreDealerCard != 127)
                {
                    euchreHaveDealerPlayCardAgainst();
                    return;
                }
            }
            else
            {
                if (euchrePlayersTurn == true)
                {
                    return;
                }
                if (euchrePlayerCard != 127)
                {
                    euchreHaveDealerPlayCardAgainst();
                    return;
                }
            }

            // OK, I get to play.
            xy = new int[2];
            numAbove = new int[EUCHRE_NUM_COLUMNS];
            numBelow = new int[EUCHRE_NUM_COLUMNS];
            // 99 marks a slot with no unplayed card, so that slot is left out of the choice.
            for (columnIndex = 0; columnIndex < EUCHRE_NUM_COLUMNS; columnIndex++)
            {
                numAbove[columnIndex] = 99;
                numBelow[columnIndex] = 99;
            }

            // First try each player card.
            for (columnIndex = 0; columnIndex < EUCHRE_NUM_COLUMNS; columnIndex++)
            {
                if (euchreDoingAutoMove == true)
                {
                    cardIndex = euchreGetTopColumn(columnIndex);
                }
                else
                {
                    cardIndex = euchreGetTopDealer(columnIndex);
                }
                if (cardIndex != 127)
                {
                    theCards.cardsGetCardPosition(xy, cardIndex, 0);
                    originalX = xy[0];
                    originalY = xy[1];
                    if (euchreDoingAutoMove == true)
                    {
                        euchreGetColumnPos(columnIndex, xy);
                    }
                    else
                    {
                        euchreGetDealerPos(columnIndex, xy);
                    }
                    if (originalX == xy[0] && originalY == xy[1])
                    {
                        euchreGetCardInfo(cardIndex);
                        numBelow[columnIndex] = euchreNumLower;
                        numAbove[columnIndex] = euchreNumHigher;
                    }
                }
            }

            // Now pick the best column to play on.
            bestColumn = -1;
            bestValue = 0;
            // The ratio is lower / higher, or 100 when nothing can beat the card. Example: 4 lower
            // and 2 higher scores 2.0, so a card with 3 lower and 1 higher (3.0) is led before it.
            // Ties keep the earlier slot because the test is strictly greater.
            for (columnIndex = 0; columnIndex < EUCHRE_NUM_COLUMNS; columnIndex++)
            {
                if (numAbove[columnIndex] != 99)
                {
                    if (numAbove[columnIndex] != 0)
                    {
                        value = (float)numBelow[columnIndex] / (float)numAbove[columnIndex];
                    }
                    else
                    {
                        value = 100.0f;
                    }
                    if (bestColumn < 0 || value > bestValue)
                    {
                        bestColumn = columnIndex;
                        bestValue = value;
                    }
                }
            }
            if (bestColumn < 0)
            {
                return;
            }

            // Get the card we can play.
            if (euchreDoingAutoMove == true)
            {
                cardIndex = euchreGetTopColumn(bestColumn);
            }
            else
            {
                cardIndex = euchreGetTopDealer(bestColumn);
            }
            theCards.cardsGetCardPosition(xy, cardIndex, 0);
            if (euchreDoingAutoMove == true)
            {
                xy[1] -= EUCHRE_SHIFT;
            }
            else
            {
                xy[1] += EUCHRE_SHIFT;
            }
            if (theCards.cardsGetCardFaceDir(cardIndex) == true)
            {
                theCards.cardsSetCardPosition(0, xy[0], xy[1], cardIndex, 1);
            }
            else
            {
                theCards.cardsSetCardPosition(0, xy[0], xy[1], cardIndex, 5);
            }
            if (euchreDoingAutoMove == true)
            {
                euchrePlayerCard = cardIndex;
                euchrePlayersTurn = false;
                return;
            }
            euchreDealerCard = cardIndex;
            euchrePlayersTurn = true;
        }

        /// <summary>
        /// Picks a suit to name, or returns 127 to pass. Each suit is scored by setting euchreTrump
        /// to it, counting the hand's cards of that suit, and averaging euchreGetCardInfo's
        /// lower-to-higher ratios over the five slots. euchreTrump is reset to 127 afterwards, so
        /// callers must assign the result themselves.
        /// </summary>
        private byte euchreDealerCallTrump()
        {
            // This takes a very simple approach.
            int suitIndex;
            float[] values = new float[4];
            byte[] counts = new byte[4];

            byte cardIndex, turnedDownSuit;
            byte scanIndex, bestIndex;
            cardIndex = euchreGetTopStock();
            // A stock top whose face direction is true bars no suit. Otherwise its suit is barred
            // with value -1, so that suit never reaches the thresholds below.
            if (theCards.cardsGetCardFaceDir(cardIndex) == true)
            {
                turnedDownSuit = 127;
            }
            else
            {
                turnedDownSuit = (byte)theCards.cardsIndexToSuit(cardIndex);
            }
            for (suitIndex = 0; suitIndex < 4; suitIndex++)
            {
                euchreTrump = (byte)suitIndex;
                counts[suitIndex] = 0;
                if (suitIndex == turnedDownSuit)
                {
                    values[suitIndex] = -1.0f;
                }
                else
                {
                    values[suitIndex] = 0.0f;
                    for (scanIndex = 0; scanIndex < EUCHRE_NUM_COLUMNS; scanIndex++)
                    {
                        if (euchreDoingAutoMove == true)
                        {
                            cardIndex = euchreGetTopColumn(scanIndex);
                        }
                        else
                        {
                            cardIndex = euchreGetTopDealer(scanIndex);
                        }
                        int rank = theCards.cardsIndexToRank(cardIndex);
                        int suit = theCards.cardsIndexToSuit(cardIndex);
                        // A rank-11 card sharing the tested suit's low bit counts toward that
                        // suit, since it would rank as trump.
                        if (rank == 11 && (suit & 1) == (suitIndex & 1))
                        {
                            suit = suitIndex;
                        }
                        if (suit == suitIndex)
                        {
                            counts[suitIndex]++;
                        }
                        euchreGetCardInfo(cardIndex);
                        if (euchreNumHigher != 0)
                        {
                            values[suitIndex] += (float)euchreNumLower / (float)euchreNumHigher;
                        }
                        else
                        {
                            values[suitIndex] += euchreNumLower;
                        }
                    }
                    // Dividing by five turns the total into a mean ratio per card.
                    values[suitIndex] /= EUCHRE_NUM_COLUMNS;
                }
            }
            euchreTrump = 127;

            // Find the best card.
            bestIndex = 0;
            byte mostSuit = 0;
            // Both searches keep the lower suit on ties because their tests are strictly greater.
            for (suitIndex = 1; suitIndex < 4; suitIndex++)
            {
                if (values[suitIndex] > values[bestIndex])
                {
                    bestIndex = (byte)suitIndex;
                }
                if (counts[suitIndex] > counts[mostSuit])
                {
                    mostSuit = (byte)suitIndex;
                }
            }
            // The caller flag is set for the moving side even when the method ends up passing.
            if (euchreDoingAutoMove == true)
            {
                euchrePlayerCalledTrump = true;
            }
            else
            {
                euchrePlayerCalledTrump = false;
            }
            // Three or more cards of one allowed suit are enough to call that suit outright.
            if (mostSuit != turnedDownSuit && counts[mostSuit] >= 3)
            {
                return mostSuit;
            }
            counts = null;

            // Now see if we want to pick any particular suit.
            if (!euchreDoingAutoMove && euchreCurPic == PIC_CALL_OR_PASS)
            {
                if (values[bestIndex] >= 2.0f)
                {
                    return bestIndex;
                }
            }
            else if (values[bestIndex] >= 2.3f)
            {
                return bestIndex;
            }
            return 127;
        }

        /// <summary>
        /// Judges the up-card for the moving side. A non-dealer returns 1 to order it up if it
        /// holds three or more cards of the up-card's effective suit, else 0. A dealer also counts
        /// the up-card itself and returns the slot to discard (0 to 4, or 5 for the up-card), or -1
        /// when not forced and the count is under three.
        /// </summary>
        private int euchreDealerUsesUpCard(bool forced)
        {
            // This tries to see if we can use the face up card.
            byte theCard, cardIndex, upSuit, rank, suit, lowest, lowSuit;
            int count, t, limit, lowestIndex;
            bool shouldTake;
            bool notDealer;

            if (euchreDoingAutoMove == true)
            {
                notDealer = !euchrePlayersDeal;
            }
            else
            {
                notDealer = euchrePlayersDeal;
            }

            theCard = euchreGetTopStock();
            upSuit = theCards.cardsIndexToSuit(theCard);
            if (notDealer == true)
            {
                limit = EUCHRE_NUM_COLUMNS;
            }
            else
            {
                limit = EUCHRE_NUM_COLUMNS + 1;
            }
            lowest = 0;
            lowSuit = 0;
            lowestIndex = -1;
            count = 0;
            for (t = 0; t < limit; t++)
            {
                if (t == EUCHRE_NUM_COLUMNS)
                {
                    cardIndex = theCard;
                }
                else if (euchreDoingAutoMove == true)
                {
                    cardIndex = euchreGetTopColumn(t);
                }
                else
                {
                    cardIndex = euchreGetTopDealer(t);
                }
                rank = theCards.cardsIndexToRank(cardIndex);
                suit = theCards.cardsIndexToSuit(cardIndex);
                // Effective suit follows the up-card: rank 1 becomes 14, the up-suit's rank-11
                // becomes 16, and the rank-11 sharing its low bit joins the up-suit at 15.
                if (rank == 1)
                {
                    rank = 14;
                }
                else if (rank == 11)
                {
                    if (suit == upSuit)
                    {
                        rank = 16;
                    }
                    else if ((suit & 1) == (upSuit & 1))
                    {
                        rank = 15;
                        suit = upSuit;
                    }
                }
                if (suit == upSuit)
                {
                    count++;
                }
                // The discard choice prefers any card outside the up-suit over an up-suit card,
                // then the lower rank; the first card scanned is always taken as the starting
                // pick. Example: slots holding an up-suit 9 and an off-suit 13 discard the 13,
                // because it is off-suit.
                if (notDealer == false)
                {
                    shouldTake = false;
                    if (lowestIndex < 0)
                    {
                        shouldTake = true;
                    }
                    else if (lowSuit == upSuit)
                    {
                        if (suit != upSuit)
                        {
                            shouldTake = true;
                        }
                        else if (rank < lowest)
                        {
                            shouldTake = true;
                        }
                    }
                    else if (suit != upSuit && rank < lowest)
                    {
                        shouldTake = true;
                    }
                    if (shouldTake == true)
                    {
                        lowest = rank;
                        lowSuit = suit;
                        lowestIndex = t;
                    }
                }
            }
            if (notDealer == true)
            {
                if (count < 3)
                {
                    return 0;
                }
                return 1;
            }
            // A forced pickup always gets a slot, even with fewer than three up-suit cards.
            if (forced == false && count < 3)
            {
                return -1;
            }
            return lowestIndex;
        }

        /// <summary>
        /// Carries out the dealer's pickup: swaps the up-card into the chosen slot, puts the
        /// discard on the stock, and names the up-card's suit as trump. If euchreDealerUsesUpCard
        /// declines, the up-card's face direction is set to false, PIC_CALL_OR_PASS is set and
        /// false is returned.
        /// </summary>
        private bool euchreHaveDealerTakeCard(bool forced)
        {
            int[] xy = null;
            int theX;
            int theY;
            int whichOne = euchreDealerUsesUpCard(forced);
            byte discardCard;
            byte cardIndex;
            byte stockCard = euchreGetTopStock();

            if (whichOne < 0)
            {
                theCards.cardsSetCardFaceDir(false, stockCard, 1);
                euchreDrawPicMessage(PIC_CALL_OR_PASS);
                return false;
            }

            xy = new int[2];
            if (forced == true)
            {
                euchreDrawPicMessage(PIC_RESET);
            }

            // Swap the cards.
            if (euchreDoingAutoMove == true)
            {
                // Slot 5 means the up-card is itself the discard. It is first placed at slot 4's
                // spot and then moved back to the stock as the discard, so it ends on the stock.
                if (whichOne == EUCHRE_NUM_COLUMNS)
                {
                    euchreGetColumnPos(whichOne - 1, xy);
                }
                else
                {
                    euchreGetColumnPos(whichOne, xy);
                }
                if (whichOne < EUCHRE_NUM_COLUMNS)
                {
                    discardCard = euchreGetTopColumn(whichOne);
                }
                else
                {
                    discardCard = stockCard;
                }
            }
            else
            {
                if (whichOne == EUCHRE_NUM_COLUMNS)
                {
                    euchreGetDealerPos(whichOne - 1, xy);
                }
                else
                {
                    euchreGetDealerPos(whichOne, xy);
                }
                if (whichOne < EUCHRE_NUM_COLUMNS)
                {
                    discardCard = euchreGetTopDealer(whichOne);
                }
                else
                {
                    discardCard = stockCard;
                }
            }
            theX = xy[0];
            theY = xy[1];
            if (euchreDoingAutoMove == true)
            {
                cardIndex = euchreGetTopColumn(0);
            }
            else
            {
                cardIndex = euchreGetTopDealer(0);
            }
            // The last argument of the two moves is chosen from the face direction of the top card
            // in slot 0, with the up-card and the discard getting opposite values.
            if (theCards.cardsGetCardFaceDir(cardIndex) == true)
            {
                theCards.cardsSetCardPosition(0, theX, theY,
                    stockCard, 2);
                euchreGetStockPos(xy);
                theX = xy[0];
                theY = xy[1];
                theCards.cardsSetCardPosition(0, theX, theY,
                    discardCard, 6);
            }
            else
            {
                theCards.cardsSetCardPosition(0, theX, theY,
                    stockCard, 6);
                euchreGetStockPos(xy);
                theX = xy[0];
                theY = xy[1];
                theCards.cardsSetCardPosition(0, theX, theY,
                    discardCard, 2);
            }
            // A voluntary pickup shows PIC_PICKED_UP and marks the dealer side as caller; a forced
            // one marks the side that ordered it up. During an automatic move the player deals.
            if (forced == false)
            {
                euchreDrawPicMessage(PIC_PICKED_UP);
                euchrePlayerCalledTrump = euchreDoingAutoMove;
            }
            else
            {
                euchrePlayerCalledTrump = !euchreDoingAutoMove;
            }
            // Trump is the up-card's suit even when the up-card itself was the discard.
            euchreTrump = theCards.cardsIndexToSuit(stockCard);
            euchreDrawTrump(true);
            return true;
        }

        /// <summary>
        /// Opens bidding once the deal is done. When the human deals, the computer as non-dealer
        /// either orders the up-card up (PIC_ORDERED_UP) or leaves the human to pick up or pass;
        /// when the computer deals, the human is asked to order up or pass. euchreNewGame is
        /// cleared first so that this first euchreMakeUndo records.
        /// </summary>
        private void euchreBeginPlay()
        {
            euchreNewGame = 0;
            int theState;
            if (euchrePlayersDeal == true)
            {
                if (euchreDealerUsesUpCard(false) != 0)
                {
                    theState = PIC_ORDERED_UP;
                }
                else
                {
                    theState = PIC_PICK_UP_OR_PASS;
                }
            }
            else
            {
                theState = PIC_ORDER_UP_OR_PASS;
            }
            euchreDrawPicMessage(theState);
            euchreMakeUndo();
        }

        // Win or Lose.
        private bool euchreIsGameWon()
        {
            // Clamps both scores to 0..10 and reports the human's score against 10. A win counts
            // only while no balloon, or the win balloon, is up, so a pending result message must
            // be dismissed first.
            if (euchreScore < 0)
            {
                euchreScore = 0;
            }
            if (euchreDealerScore < 0)
            {
                euchreDealerScore = 0;
            }
            if (euchreScore > 10)
            {
                euchreScore = 10;
            }
            if (euchreDealerScore > 10)
            {
                euchreDealerScore = 10;
            }
            gameMaxScore = 10;
            gameCurScore = euchreScore;
            if (euchreCurPic != PIC_NONE && euchreCurPic != PIC_YOU_WIN)
            {
                return false;
            }
            return (gameCurScore >= gameMaxScore);
        }

        /// <summary>
        /// Resets scores, delays, voids and mode for a new game, alternates the first dealer,
        /// shuffles, and sets up engine places. Place 100 is the stock, 101 the trump spot, 1 to 5
        /// the computer's slots and 6 to 10 the human's. All 104 places are hidden and cleared
        /// first.
        /// </summary>
        private void euchreInitGame()
        {
            int[] xy = new int[2];
            euchreScore = euchreDealerScore = 0;
            euchreCurPic = PIC_NONE;
            euchreAutoDelayPlayer = euchreAutoDelayDealer =
                euchreAutoDelayBalloon = 0;
            euchreEndTheGame = false;
            euchreEasy = false;
            euchrePlayerNoSuits[0] = euchrePlayerNoSuits[1] =
                euchrePlayerNoSuits[2] = euchrePlayerNoSuits[3] = false;
            euchreDealerNoSuits[0] = euchreDealerNoSuits[1] =
                euchreDealerNoSuits[2] = euchreDealerNoSuits[3] = false;
            theCards.cardsSetBoardSize(EUCHRE_GAME_X, EUCHRE_GAME_Y,
                EUCHRE_GAME_X, EUCHRE_GAME_Y);
            euchrePlayerStarts = !euchrePlayerStarts;
            euchrePlayersDeal = euchrePlayerStarts;
            euchreDoShuffle(true);

            // Setup the deck placements.
            byte index;
            for (index = 0; index < EUCHRE_NUM_CARDS * 2; index++)
            {
                theCards.cardsSetPlaceVisible(false, index);
                theCards.cardsSetPlacePosition(0, 0, 0, index);
                theCards.cardsSetPlaceAngle(0, 0, 0, index);
                theCards.cardsSetPlaceType(solitaire.engine.cards.PLACE_TYPE_NORMAL, index);
                theCards.cardsSetPlaceBuild(127, index);
            }

            euchreGetStockPos(xy);
            theCards.cardsSetPlacePosition(xy[0], xy[1], 0, 100);
            theCards.cardsSetPlaceType(solitaire.engine.cards.PLACE_TYPE_NORMAL, 100);
            theCards.cardsSetPlaceVisible(true, 100);

            theCards.cardsSetPlacePosition(EUCHRE_TRUMP_X, EUCHRE_TRUMP_Y, 0, 101);
            theCards.cardsSetPlaceType(solitaire.engine.cards.PLACE_TYPE_TRUMP, 101);
            theCards.cardsSetPlaceVisible(true, 101);

            for (index = 0; index < EUCHRE_NUM_DEALER; index++)
            {
                euchreGetDealerPos(index, xy);
                theCards.cardsSetPlacePosition(xy[0], xy[1],
                    0, (byte)(index + 1));
                theCards.cardsSetPlaceType(solitaire.engine.cards.PLACE_TYPE_NORMAL,
                    (byte)(index + 1));
                theCards.cardsSetPlaceVisible(true,
                    (byte)(index + 1));
            }
            for (index = 0; index < EUCHRE_NUM_COLUMNS; index++)
            {
                euchreGetColumnPos(index, xy);
                theCards.cardsSetPlacePosition(xy[0], xy[1],
                    0, (byte)(index + EUCHRE_NUM_DEALER + 1));
                theCards.cardsSetPlaceType(solitaire.engine.cards.PLACE_TYPE_NORMAL,
                    (byte)(index + EUCHRE_NUM_DEALER + 1));
                theCards.cardsSetPlaceVisible(true,
                    (byte)(index + EUCHRE_NUM_DEALER + 1));
            }
        }

        /// <summary>
        /// Returns true and sets both drop flags when given a flag array, and false when noDrop is
        /// null. euchreClick passes euchreCantDrop itself, so from there it always returns true
        /// with the flag set.
        /// </summary>
        private bool euchreCardCanMove(byte cardIndex, byte[] cardArray, bool[] noDrop)
        {
            // Any card can move any time in this game.
            if (noDrop != null)
            {
                noDrop[0] = euchreCantDrop[0] = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// When count is 0, writes the first dragged card's current position into moveXY as the
        /// target and returns 1; any other count returns 0.
        /// </summary>
        private byte euchreLegalizeMove(byte[] cardArray, int[] moveXY, int count, byte bestPos)
        {
            if (count != 0)
            {
                return 0;
            }
            theCards.cardsGetCardPosition(moveXY, cardArray[0], 0);
            return 1;
        }

        /// <summary>
        /// Handles a click on a card outside the balloon. Depending on the current message, it lets
        /// the human order up or pick up the up-card, swap it into a slot, name a suit, or play a
        /// card. Each accepted action records undo and restarts all three delay stamps; anything
        /// else becomes a drag animation.
        /// </summary>
        private void euchreClick(int theTime, int x, int y, byte modifier)
        {
            int[] xy = null;
            int originalX;
            int originalY;
            int index;
            byte clickDeck, clickCard;
            byte clickLocation;
            byte theCard, sourceSuit, originalSuit;
            byte otherIndex, top;

            // Clicks are ignored while a deal is pending or a load is being finished.
            if (euchreNewGame != 0)
            {
                return;
            }

            euchreCantDrop[0] = false;

            // See what card we clicked on.
            clickDeck = theCards.cardsPointToDeckIndex(x, y);
            if (clickDeck == 127)
            {
                return;
            }
            clickCard = theCards.cardsDeckToCardIndex(clickDeck);
            clickLocation = euchreGetCardLocation(clickCard);

            // Check for sending a card.
            if (clickLocation == 100)
            {
                // The human is non-dealer: clicking the stock orders the up-card up, so the
                // computer dealer picks it up and discards at once.
                if (euchreCurPic == PIC_ORDER_UP_OR_PASS)
                {
                    euchreHaveDealerTakeCard(true);
                    euchreMakeUndo();
                    euchreAutoDelayDealer = euchreAutoDelayPlayer =
                        euchreAutoDelayBalloon = theTime;
                    return;
                }
                // The human deals: clicking the stock sets the up-card's face direction to false
                // and names its suit as trump. The human counts as caller only when the computer
                // had not ordered it up.
                if (euchreCurPic == PIC_PICK_UP_OR_PASS || euchreCurPic == PIC_ORDERED_UP)
                {
                    if (euchreCurPic == PIC_ORDERED_UP)
                    {
                        euchrePlayerCalledTrump = false;
                    }
                    else
                    {
                        euchrePlayerCalledTrump = true;
                    }
                    theCards.cardsSetCardFaceDir(false, clickCard, 1);
                    euchreDrawPicMessage(PIC_RESET);
                    euchreTrump = theCards.cardsIndexToSuit(clickCard);
                    euchreDrawTrump(true);
                    euchreMakeUndo();
                    euchreAutoDelayDealer = euchreAutoDelayPlayer =
                        euchreAutoDelayBalloon = theTime;
                    return;
                }
            }
            xy = new int[2];
            if (euchreCurPic == PIC_PICK_UP_OR_PASS || euchreCurPic == PIC_ORDERED_UP)
            {
                // The human deals and clicks one of its own slots: the up-card goes into that slot
                // and the clicked card onto the stock as the discard, naming the up-card's suit as
                // trump.
                if (clickLocation < 60)
                {
                    if (euchreCurPic == PIC_ORDERED_UP)
                    {
                        euchrePlayerCalledTrump = false;
                    }
                    else
                    {
                        euchrePlayerCalledTrump = true;
                    }
                    clickDeck = euchreGetTopStock();
                    euchreGetColumnPos(clickLocation, xy);
                    theCards.cardsSetCardPosition(0, xy[0], xy[1], clickDeck, 2);
                    euchreGetStockPos(xy);
                    theCards.cardsSetCardPosition(0, xy[0], xy[1], clickCard, 6);
                    euchreDrawPicMessage(PIC_RESET);
                    euchreTrump = theCards.cardsIndexToSuit(clickDeck);
                    euchreDrawTrump(true);
                    euchreMakeUndo();
                    euchreAutoDelayDealer = euchreAutoDelayPlayer =
                        euchreAutoDelayBalloon = theTime;
                    return;
                }
            }
            // After the up-card is refused, the human names trump by clicking a card of that suit.
            // The up-card's own suit is refused with an alert; the test uses the raw suit, without
            // the rank-11 adjustment.
            if (euchreCurPic == PIC_CALL_OR_REDEAL || euchreCurPic == PIC_CALL_OR_PASS)
            {
                if (clickLocation < 60)
                {
                    // Test for suit only card in deck.
                    theCard = theCards.cardsIndexToSuit(clickCard);
                    sourceSuit = theCards.cardsIndexToSuit(euchreGetTopStock());
                    if (theCard == sourceSuit)
                    {
                        euchreAlertText = theStrings.getString(
                            solitaire.engine.appStrings.APP_STR_EUC_ALERT_SUIT);
                        return;
                    }
                    euchrePlayerCalledTrump = true;
                    euchreDrawPicMessage(PIC_RESET);
                    euchreTrump = theCards.cardsIndexToSuit(clickCard);
                    euchreDrawTrump(true);
                    euchreMakeUndo();
                    euchreAutoDelayDealer = euchreAutoDelayPlayer =
                        euchreAutoDelayBalloon = theTime;
                    return;
                }
            }
            // Playing a card is allowed only with no message up, on the human's turn, and from a
            // slot whose top is still on its base spot.
            if (euchreCurPic == PIC_NONE && euchrePlayersTurn &&
                clickLocation < 60)
            {
                theCards.cardsGetCardPosition(xy, clickCard, 0);
                originalX = xy[0];
                originalY = xy[1];
                // index holds the slot's base y, so originalY == index means the clicked card is
                // still unplayed.
                euchreGetColumnPos(clickLocation, xy);
                index = xy[1];
                // When the computer has led, the led and clicked suits are compared after moving a
                // rank-11 card that shares trump's low bit into trump. A card off the led suit is
                // refused with the renege alert if another unplayed human card follows suit; if
                // none does, the human is marked void in the led suit.
                if (originalY == index && euchreDealerCard != 127)
                {
                    // Check for following suit.
                    sourceSuit = theCards.cardsIndexToRank(euchreDealerCard);
                    originalSuit = theCards.cardsIndexToSuit(euchreDealerCard);
                    if (sourceSuit == 11 && (originalSuit & 1) == (euchreTrump & 1))
                    {
                        originalSuit = euchreTrump;
                    }
                    sourceSuit = theCards.cardsIndexToRank(clickCard);
                    theCard = theCards.cardsIndexToSuit(clickCard);
                    if (sourceSuit == 11 && (theCard & 1) == (euchreTrump & 1))
                    {
                        theCard = euchreTrump;
                    }
                    if (theCard != originalSuit)
                    {
                        for (otherIndex = 0; otherIndex < EUCHRE_NUM_COLUMNS; otherIndex++)
                        {
                            top = euchreGetTopColumn(otherIndex);
                            if (top != 127)
                            {
                                theCards.cardsGetCardPosition(xy, top, 0);
                                originalY = xy[1];
                                euchreGetColumnPos(otherIndex, xy);
                                index = xy[1];
                                if (otherIndex != clickLocation && originalY == index)
                                {
                                    sourceSuit = theCards.cardsIndexToRank(top);
                                    theCard = theCards.cardsIndexToSuit(top);
                                    if (sourceSuit == 11 &&
                                        (theCard & 1) == (euchreTrump & 1))
                                    {
                                        theCard = euchreTrump;
                                    }
                                    if (theCard == originalSuit)
                                    {
                                        euchreAlertText = theStrings.getString(
                                            solitaire.engine.appStrings.APP_STR_EUC_ALERT_RENEG);
                                        return;
                                    }
                                }
                            }
                        }
                        euchrePlayerNoSuits[originalSuit] = true;
                    }
                    // The position is read again because the scan above overwrote xy, originalY
                    // and index.
                    theCards.cardsGetCardPosition(xy, clickCard, 0);
                    originalX = xy[0];
                    originalY = xy[1];
                    euchreGetColumnPos(clickLocation, xy);
                    index = xy[1];
                }
                // The card rises by EUCHRE_SHIFT into the played position, and the turn passes to
                // the computer.
                if (originalY == index)
                {
                    // Flip card and move.
                    originalY -= EUCHRE_SHIFT;
                    theCards.cardsSetCardPosition(0, originalX, originalY, clickCard, 1);
                    euchrePlayerCard = clickCard;
                    euchrePlayersTurn = false;
                    euchreAutoDelayDealer = euchreAutoDelayPlayer =
                        euchreAutoDelayBalloon = theTime;
                    return;
                }
            }
            // Remaining clicks, including clicks on cards that are not playable, start a drag of
            // the card and the cards above it. The last animation flag is true only when no
            // message is up and it is the human's turn.
            if (euchreCardCanMove(clickCard, null, euchreCantDrop) == false)
            {
                return;
            }
            euchreBuildCardArray(euchreCardArray, clickCard);
            if (euchreCurPic != PIC_NONE || euchrePlayersTurn == false)
            {
                theCards.cardsAnimateCards(euchreCardArray, euchreCurTicks, x, y, 1, true, false);
            }
            else
            {
                theCards.cardsAnimateCards(euchreCardArray, euchreCurTicks, x, y, 1, true, true);
            }
        }

        /// <summary>
        /// Performs one step for the human when euchreMain receives an automatic-move request. With
        /// a message up it waits 45 ticks from the last balloon step and then answers that message
        /// as the human would. With no message up it either restarts a finished game or plays the
        /// human's next card through a nested euchreMain idle call.
        /// </summary>
        private void euchreDoAutoMove(int theTime)
        {
            gameProc saveProc = null;
            if (euchreCurPic != PIC_NONE)
            {
                // The 45-tick pause applies only while a message is up; with none, the stamp is
                // simply refreshed.
                if (theTime < euchreAutoDelayBalloon + 45)
                {
                    return;
                }
                euchreAutoDelayBalloon = theTime;
            }
            else
            {
                euchreAutoDelayBalloon = theTime;
            }

            // The human deals and may pick up: the bidding code runs for the human. If it
            // declines, the up-card's face direction is set to false and the computer tries to
            // name trump; if the computer names none, the human is asked to call or redeal.
            if (euchreCurPic == PIC_PICK_UP_OR_PASS)
            {
                euchreCurPic = PIC_NONE;
                euchreDoingAutoMove = true;
                if (euchreHaveDealerTakeCard(false) == true)
                {
                    euchreDrawPicMessage(PIC_RESET);
                    euchreDoingAutoMove = false;
                    return;
                }
                euchreDoingAutoMove = false;
                byte theIndex = euchreGetTopStock();
                theCards.cardsSetCardFaceDir(false, theIndex, 0);
                euchreTrump = euchreDealerCallTrump();
                if (euchreTrump != 127)
                {
                    euchreDrawTrump(true);
                }
                if (euchreTrump != 127)
                {
                    euchreDrawPicMessage(PIC_TRUMPED_CALLED);
                }
                else
                {
                    euchreDrawPicMessage(PIC_CALL_OR_REDEAL);
                }
                euchreMakeUndo();
                return;
            }
            // Ordered up: the human, as dealer, must pick up, and the discard is chosen for it.
            if (euchreCurPic == PIC_ORDERED_UP)
            {
                euchreCurPic = PIC_NONE;
                euchreDoingAutoMove = true;
                euchreHaveDealerTakeCard(true);
                euchreDoingAutoMove = false;
                euchreMakeUndo();
                return;
            }
            // The human is non-dealer: the human's hand is judged with euchreDealerUsesUpCard. A
            // result of 1 orders the computer dealer to pick up, and 0 passes and lets the
            // computer decide for itself.
            if (euchreCurPic == PIC_ORDER_UP_OR_PASS)
            {
                euchreDoingAutoMove = true;
                int whichOne = euchreDealerUsesUpCard(false);
                euchreDoingAutoMove = false;
                if (whichOne != 0)
                {
                    euchreHaveDealerTakeCard(true);
                    euchreMakeUndo();
                    return;
                }
                euchreHaveDealerTakeCard(false);
                euchreMakeUndo();
                return;
            }
            if (euchreCurPic == PIC_PICKED_UP)
            {
                euchreDrawPicMessage(PIC_RESET);
                euchreMakeUndo();
                return;
            }
            if (euchreCurPic == PIC_TRUMPED_CALLED)
            {
                euchreDrawPicMessage(PIC_RESET);
                euchreMakeUndo();
                return;
            }
            // The human is asked to call or redeal: the human's hand names trump if it can,
            // otherwise the deal passes and a new hand is shuffled.
            if (euchreCurPic == PIC_CALL_OR_REDEAL)
            {
                euchreCurPic = PIC_NONE;
                euchreDoingAutoMove = true;
                euchreTrump = euchreDealerCallTrump();
                euchreDoingAutoMove = false;
                if (euchreTrump != 127)
                {
                    euchrePlayerCalledTrump = true;
                    euchreDrawPicMessage(PIC_RESET);
                    euchreDrawTrump(true);
                    euchreMakeUndo();
                    return;
                }
                euchrePlayersDeal = !euchrePlayersDeal;
                euchreDoShuffle(false);
                return;
            }
            if (euchreCurPic == PIC_REDEAL)
            {
                euchreCurPic = PIC_NONE;
                euchrePlayersDeal = !euchrePlayersDeal;
                euchreDoShuffle(false);
                euchreMakeUndo();
                return;
            }
            // The human is asked to call or pass: if the human's hand passes, the computer is
            // asked again, and a second pass sets PIC_REDEAL.
            if (euchreCurPic == PIC_CALL_OR_PASS)
            {
                euchreCurPic = PIC_NONE;
                euchreDoingAutoMove = true;
                euchreTrump = euchreDealerCallTrump();
                euchreDoingAutoMove = false;
                if (euchreTrump != 127)
                {
                    euchrePlayerCalledTrump = true;
                    euchreDrawPicMessage(PIC_RESET);
                    euchreDrawTrump(true);
                    euchreMakeUndo();
                    return;
                }
                euchreTrump = euchreDealerCallTrump();
                if (euchreTrump != 127)
                {
                    euchreDrawTrump(true);
                }
                else
                {
                    euchreDrawPicMessage(PIC_REDEAL);
                }
                euchreMakeUndo();
                return;
            }
            // Result messages: if either side has reached ten the scores are zeroed first, so
            // euchreFinishHand then always starts a new hand.
            if (euchreCurPic >= PIC_OPPONENT_WIN_1 && euchreCurPic <= PIC_PLAYER_WIN_3)
            {
                euchreCurPic = PIC_NONE;
                if (euchreScore >= 10 || euchreDealerScore >= 10)
                {
                    euchreScore = euchreDealerScore = 0;
                    euchreCurPic = PIC_NONE;
                    euchreEndTheGame = false;
                }
                euchreFinishHand();
                euchreMakeUndo();
                return;
            }
            // A game is over with no message up: the scores reset and a new game starts with the
            // other dealer.
            if (euchreScore >= 10 || euchreDealerScore >= 10)
            {
                euchreScore = euchreDealerScore = 0;
                euchreCurPic = PIC_NONE;
                euchreEndTheGame = false;
                euchrePlayersDeal = !euchrePlayersDeal;
                euchreDoShuffle(false);
                return;
            }

            // Swap suit preferences and auto play most of a trick.
            bool[] tempNoSuits = new bool[4];
            int t;
            for (t = 0; t < 4; t++)
            {
                tempNoSuits[t] = euchrePlayerNoSuits[t];
                euchrePlayerNoSuits[t] = euchreDealerNoSuits[t];
                euchreDealerNoSuits[t] = tempNoSuits[t];
            }
            // The nested euchreMain runs with ACTION_IDLE and the saved tick, so the idle branch's
            // automatic human move fires once its delay has passed. The void arrays are swapped
            // back afterwards.
            saveProc = new gameProc();
            saveProc.action = gameProc.ACTION_IDLE;
            saveProc.curScore = 0;
            saveProc.maxScore = 0;
            saveProc.mouseX = 0;
            saveProc.mouseY = 0;
            saveProc.gameWon = false;
            saveProc.gameLost = false;
            euchreDoingAutoMove = true;
            euchreMain(saveProc, euchreCurTicks);
            euchreDoingAutoMove = false;
            for (t = 0; t < 4; t++)
            {
                tempNoSuits[t] = euchreDealerNoSuits[t];
                euchreDealerNoSuits[t] = euchrePlayerNoSuits[t];
                euchrePlayerNoSuits[t] = tempNoSuits[t];
            }
        }
        #endregion

        #region Methods that act like a game proc
        /// <summary>
        /// Releases all text objects and drops the arrays and both engines. Most methods
        /// dereference these fields, so none of them can run after this.
        /// </summary>
        public void dispose()
        {
            if (euchreMyStrPicMsg1 != null)
            {
                euchreMyStrPicMsg1.dispose();
                euchreMyStrPicMsg1 = null;
            }
            if (euchreMyStrPicMsg2 != null)
            {
                euchreMyStrPicMsg2.dispose();
                euchreMyStrPicMsg2 = null;
            }
            if (euchreMyStrPicMsg3 != null)
            {
                euchreMyStrPicMsg3.dispose();
                euchreMyStrPicMsg3 = null;
            }
            if (euchreMyStrWaste != null)
            {
                euchreMyStrWaste.dispose();
                euchreMyStrWaste = null;
            }
            if (euchreMyStrBreakdown != null)
            {
                euchreMyStrBreakdown.dispose();
                euchreMyStrBreakdown = null;
            }
            if (euchreMyStrSubScore != null)
            {
                euchreMyStrSubScore.dispose();
                euchreMyStrSubScore = null;
            }
            if (euchreMyStrScore != null)
            {
                if (euchreMyStrScore[0] != null)
                {
                    euchreMyStrScore[0].dispose();
                    euchreMyStrScore[0] = null;
                }
                if (euchreMyStrScore[1] != null)
                {
                    euchreMyStrScore[1].dispose();
                    euchreMyStrScore[1] = null;
                }
                euchreMyStrScore = null;
            }
            if (euchreColorWhite != null)
            {
                euchreColorWhite = null;
            }
            if (euchreColorGreen != null)
            {
                euchreColorGreen = null;
            }
            if (euchreColorBlack != null)
            {
                euchreColorBlack = null;
            }
            if (euchreColorShadow != null)
            {
                euchreColorShadow = null;
            }
            if (gameSizeBack != null)
            {
                gameSizeBack = null;
            }
            if (gameSizeCard != null)
            {
                gameSizeCard = null;
            }
            if (gameSizeMarg != null)
            {
                gameSizeMarg = null;
            }
            if (euchre2DBounds != null)
            {
                euchre2DBounds = null;
            }
            if (euchrePicRect != null)
            {
                euchrePicRect = null;
            }
            if (euchreButtonRect != null)
            {
                euchreButtonRect = null;
            }
            if (euchreCardArray != null)
            {
                euchreCardArray = null;
            }
            if (euchrePlayerNoSuits != null)
            {
                euchrePlayerNoSuits = null;
            }
            if (euchreDealerNoSuits != null)
            {
                euchreDealerNoSuits = null;
            }
            if (euchreCantDrop != null)
            {
                euchreCantDrop = null;
            }
            theStrings = null;
            theCards = null;
        }

        /// <summary>
        /// Calls trash on each text object but keeps the objects themselves, unlike dispose.
        /// </summary>
        public void unload()
        {
            // Unload any textures we've loaded to native storage.
            if (euchreMyStrPicMsg1 != null)
            {
                euchreMyStrPicMsg1.trash(true, false, false);
            }
            if (euchreMyStrPicMsg2 != null)
            {
                euchreMyStrPicMsg2.trash(true, false, false);
            }
            if (euchreMyStrPicMsg3 != null)
            {
                euchreMyStrPicMsg3.trash(true, false, false);
            }
            if (euchreMyStrWaste != null)
            {
                euchreMyStrWaste.trash(true, false, false);
            }
            if (euchreMyStrBreakdown != null)
            {
                euchreMyStrBreakdown.trash(true, false, false);
            }
            if (euchreMyStrSubScore != null)
            {
                euchreMyStrSubScore.trash(true, false, false);
            }
            if (euchreMyStrScore != null)
            {
                if (euchreMyStrScore[0] != null)
                {
                    euchreMyStrScore[0].trash(true, false, false);
                }
                if (euchreMyStrScore[1] != null)
                {
                    euchreMyStrScore[1].trash(true, false, false);
                }
            }
        }

        /// <summary>
        /// Draws the overlay each frame. It stores the renderer and bounds that later layout and
        /// hit tests rely on, draws both scores, and renders the current balloon unless in splash
        /// mode, where the score colours are also made faint.
        /// </summary>
        public void euchre2DDraw(tools.common.render renderEngine, int top, int left, int bottom, int right, bool inSplash)
        {
            theRender = renderEngine;

            if (inSplash == true)
            {
                euchreColorGreen[3] = 0.1f;
                euchreColorShadow[3] = 0.075f;
            }
            else
            {
                euchreColorGreen[3] = 1.0f;
                euchreColorShadow[3] = 0.5f;
            }

            // Bounds are stored before drawing because euchreDrawScore and euchreDrawPicMessage
            // take their layout from them.
            euchre2DBounds[0] = top;
            euchre2DBounds[1] = left;
            euchre2DBounds[2] = bottom;
            euchre2DBounds[3] = right;
            euchreDrawScore(false, false);
            euchreDrawScore(true, false);
            euchreDrawTrump(false);
            if (euchreCurPic != PIC_NONE && inSplash == false)
            {
                euchreDrawPicMessage(PIC_DRAW);
            }
        }

        /// <summary>
        /// Routes pointer events to the balloon and returns true when it consumes them. With no
        /// message, or with PIC_ORDERED_UP, events pass through. Hit tests use the rectangles from
        /// the last draw, comparing x against entries 1 and 3 and y against entries 0 and 2.
        /// </summary>
        public bool euchre2DClick(int x, int y, int action)
        {
            if (euchreCurPic == PIC_NONE || euchreCurPic == PIC_ORDERED_UP)
            {
                return false;
            }

            // See if we're inside the button.
            if (x >= euchreButtonRect[1] && x < euchreButtonRect[3] &&
                y >= euchreButtonRect[0] && y < euchreButtonRect[2])
            {
                euchreClickInButton = true;
            }
            else
            {
                euchreClickInButton = false;
            }

            // While the pointer is idle, the balloon claims it during a press or while it hovers
            // over the balloon's rectangle.
            if (action == EUCHRE_2D_CLICK_IDLING)
            {
                if (euchreClickTracking == true)
                {
                    return true;
                }
                if (x >= euchrePicRect[1] && x < euchrePicRect[3] &&
                    y >= euchrePicRect[0] && y < euchrePicRect[2])
                {
                    return true;
                }
                return false;
            }

            if (action == EUCHRE_2D_CLICK_DOWN)
            {
                if (euchreClickInButton == true)
                {
                    euchreClickTracking = true;
                    return true;
                }
                return false;
            }

            // A release acts only if the press began in the button and the pointer is still
            // inside; the button then performs that message's pass or dismiss action.
            if (action == EUCHRE_2D_CLICK_UP)
            {
                if (euchreClickTracking == false)
                {
                    return false;
                }
                euchreClickTracking = false;
                if (euchreClickInButton == false)
                {
                    return false;
                }

                // The win or loss button ends the game: the idle branch sees euchreEndTheGame and
                // clears the message.
                if (euchreCurPic == PIC_YOU_WIN || euchreCurPic == PIC_YOU_LOSE)
                {
                    euchreEndTheGame = true;
                }
                else if (euchreCurPic >= PIC_OPPONENT_WIN_1 && euchreCurPic <= PIC_PLAYER_WIN_3)
                {
                    euchreFinishHand();
                    euchreMakeUndo();
                }
                else if (euchreCurPic == PIC_PICK_UP_OR_PASS)
                {
                    // The human, as dealer, passes on the up-card: its face direction is set to
                    // false and the computer tries to name trump.
                    byte stockCard = euchreGetTopStock();
                    theCards.cardsSetCardFaceDir(false, stockCard, 0);
                    euchreTrump = euchreDealerCallTrump();
                    if (euchreTrump != 127)
                    {
                        euchreDrawTrump(true);
                    }
                    if (euchreTrump != 127)
                    {
                        euchreDrawPicMessage(PIC_TRUMPED_CALLED);
                    }
                    else
                    {
                        euchreDrawPicMessage(PIC_CALL_OR_REDEAL);
                    }
                    euchreMakeUndo();
                }
                else if (euchreCurPic == PIC_ORDER_UP_OR_PASS)
                {
                    // The human, as non-dealer, passes: the computer dealer decides whether to
                    // pick up.
                    euchreHaveDealerTakeCard(false);
                    euchreMakeUndo();
                }
                else if (euchreCurPic == PIC_PICKED_UP)
                {
                    euchreDrawPicMessage(PIC_RESET);
                    euchreMakeUndo();
                }
                else if (euchreCurPic == PIC_TRUMPED_CALLED)
                {
                    euchreDrawPicMessage(PIC_RESET);
                    euchreMakeUndo();
                }
                else if (euchreCurPic == PIC_CALL_OR_REDEAL)
                {
                    // Either way no undo is recorded, because euchreDoShuffle leaves euchreNewGame
                    // at 1 and euchreMakeUndo returns while it is non-zero.
                    euchrePlayersDeal = !euchrePlayersDeal;
                    euchreDoShuffle(false);
                }
                else if (euchreCurPic == PIC_REDEAL)
                {
                    euchrePlayersDeal = !euchrePlayersDeal;
                    euchreDoShuffle(false);
                    euchreMakeUndo();
                }
                else if (euchreCurPic == PIC_CALL_OR_PASS)
                {
                    // The human passes on calling: the computer names trump, or the hand is
                    // redealt.
                    euchreTrump = euchreDealerCallTrump();
                    if (euchreTrump != 127)
                    {
                        euchreDrawTrump(true);
                    }
                    if (euchreTrump != 127)
                    {
                        euchreDrawPicMessage(PIC_TRUMPED_CALLED);
                    }
                    else
                    {
                        euchreDrawPicMessage(PIC_REDEAL);
                    }
                    euchreMakeUndo();
                }
                return true;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// 127 means no trump has been named yet.
        /// </summary>
        public byte euchreGetTrump()
        {
            return euchreTrump;
        }

        /// <summary>
        /// True when the human's side named trump.
        /// </summary>
        public bool euchreGetCaller()
        {
            return euchrePlayerCalledTrump;
        }

        public void euchreAnimEndProc(byte[] cardArray)
        {
            // Empty.
        }

        public void euchreAlertProc(bool resultIsYes)
        {
            // Empty.
        }

        /// <summary>
        /// Dispatches each command. The idle branch acts as the game clock: it reports score and
        /// outcome, then performs at most one step per tick in this order: finish a load, deal,
        /// open bidding, make the automatic human move, make the computer's move after its 45-tick
        /// delay, and finally settle a trick when both cards are down.
        /// </summary>
        public void euchreMain(gameProc command, int theTime)
        {
            int index;
            int savedPic;
            int[] xy;

            // Save the last tick value.
            euchreCurTicks = theTime;

            // Get the stupid size stuff.
            theCards.cardsGetBackgroundSize(gameSizeBack);
            theCards.cardsGetCardSize(gameSizeCard);
            theCards.cardsGetMarginSize(gameSizeMarg);

            // Handle the command.
            switch (command.action)
            {
                case gameProc.ACTION_INIT_GAME:
                    {
                        // Start a game.
                        command.usesEasy = true;
                        command.usesAutoPlay = false;
                        command.usesPlayFromFoun = false;
                        command.usesAutoFlip = false;
                        euchreClickInButton = false;
                        euchreClickTracking = false;
                        euchreDoingAutoMove = false;
                        euchreInitGame();
                        if (command.variation != 0)
                        {
                            euchreScore = euchreDealerScore = 5;
                        }
                        break;
                    }

                case gameProc.ACTION_EXIT:
                    {
                        // Free cards.
                        for (index = 0; index < EUCHRE_NUM_CARDS; index++)
                        {
                            theCards.cardsSetCardHilite(false, (byte)index);
                        }

                        // Free other display stuff.
                        if (euchreMyStrPicMsg1 != null)
                        {
                            euchreMyStrPicMsg1.dispose();
                            euchreMyStrPicMsg1 = null;
                        }
                        if (euchreMyStrPicMsg2 != null)
                        {
                            euchreMyStrPicMsg2.dispose();
                            euchreMyStrPicMsg2 = null;
                        }
                        if (euchreMyStrPicMsg3 != null)
                        {
                            euchreMyStrPicMsg3.dispose();
                            euchreMyStrPicMsg3 = null;
                        }
                        if (euchreMyStrWaste != null)
                        {
                            euchreMyStrWaste.dispose();
                            euchreMyStrWaste = null;
                        }
                        if (euchreMyStrBreakdown != null)
                        {
                            euchreMyStrBreakdown.dispose();
                            euchreMyStrBreakdown = null;
                        }
                        if (euchreMyStrSubScore != null)
                        {
                            euchreMyStrSubScore.dispose();
                            euchreMyStrSubScore = null;
                        }
                        if (euchreMyStrScore != null)
                        {
                            if (euchreMyStrScore[0] != null)
                            {
                                euchreMyStrScore[0].dispose();
                                euchreMyStrScore[0] = null;
                            }
                            if (euchreMyStrScore[1] != null)
                            {
                                euchreMyStrScore[1].dispose();
                                euchreMyStrScore[1] = null;
                            }
                        }
                        break;
                    }

                case gameProc.ACTION_PREFS:
                    // Set the game options.
                    euchreEasy = command.easy;
                    break;

                case gameProc.ACTION_IDLE:
                    // Are we playing the game?
                    command.gameWon = euchreIsGameWon();
                    command.curScore = gameCurScore;
                    command.maxScore = gameMaxScore;
                    if (euchreCurPic == PIC_YOU_LOSE)
                    {
                        command.gameLost = true;
                    }
                    else
                    {
                        command.gameLost = false;
                    }

                    // On a win or loss the result balloon is set once, after an engine undo entry
                    // of 999, 999 and then a state entry. The outcome flags are then cleared until
                    // the human dismisses the balloon; after that euchreEndTheGame clears the
                    // message and the flags are left set.
                    if (command.gameWon == true || command.gameLost == true)
                    {
                        if (euchreEndTheGame == true)
                        {
                            euchreDrawPicMessage(PIC_RESET);
                        }
                        else
                        {
                            if (euchreCurPic != PIC_YOU_WIN && euchreCurPic != PIC_YOU_LOSE)
                            {
                                if (command.gameWon == true)
                                {
                                    euchreDrawPicMessage(PIC_YOU_WIN);
                                }
                                else
                                {
                                    euchreDrawPicMessage(PIC_YOU_LOSE);
                                }
                                theCards.cardsMakeUndo(999, 999);
                                euchreMakeUndo();
                            }
                            command.gameWon = command.gameLost = false;
                        }
                    }

                    // Can we play the game? We need to pass the dealer score
                    // so it gets written to a prefs file with the game.
                    command.mouseX = euchreDealerScore;
                    // A load sets euchreNewGame to 9. The first idle tick only clears it, so play
                    // resumes from the loaded state without dealing.
                    if (euchreNewGame == 9)
                    {
                        euchreNewGame = 0;
                        break;
                    }
                    if (euchreNewGame == 1)
                    {
                        // Shuffle and deal.
                        euchreReshuffle();
                        break;
                    }
                    if (euchreNewGame == 2)
                    {
                        // Make the first move.
                        euchreBeginPlay();
                        break;
                    }
                    // Reached only inside euchreDoAutoMove's nested call: plays for the human when
                    // the human has no card in the trick and it is either the human's turn or a
                    // bidding message is waiting.
                    if (euchreDoingAutoMove == true && euchrePlayerCard == 127 &&
                        (euchrePlayersTurn == true ||
                        euchreCurPic == PIC_PICK_UP_OR_PASS ||
                        euchreCurPic == PIC_CALL_OR_REDEAL ||
                        euchreCurPic == PIC_CALL_OR_PASS))
                    {
                        // Move for the player.
                        if (theTime <= euchreAutoDelayPlayer + 45)
                        {
                            break;
                        }
                        euchreHaveDealerPlayCard();
                        euchreAutoDelayPlayer = euchreAutoDelayDealer =
                            euchreAutoDelayBalloon = theTime;
                        break;
                    }
                    // The computer plays when no message is up, it is its turn, and it has no card
                    // down, after more than 45 ticks since the last step.
                    if (euchreDoingAutoMove == false && euchreCurPic == PIC_NONE &&
                        euchrePlayersTurn == false && euchreDealerCard == 127)
                    {
                        // Move for the dealer.
                        if (theTime <= euchreAutoDelayDealer + 45)
                        {
                            break;
                        }
                        euchreHaveDealerPlayCard();
                        euchreAutoDelayDealer = euchreAutoDelayPlayer =
                            euchreAutoDelayBalloon = theTime;
                        break;
                    }
                    // With both cards down the trick is settled and recorded for undo.
                    if (euchrePlayerCard == 127 ||
                        euchreDealerCard == 127)
                    {
                        break;
                    }

                    // Finish the trick.
                    euchreFinishTrick();
                    euchreMakeUndo();
                    break;

                case gameProc.ACTION_CAN_CARD_MOVE:
                    command.result = euchreCardCanMove(command.cardIndex,
                        command.cardArray, command.noDrop);
                    break;

                case gameProc.ACTION_LEGALIZE_MOVE:
                    command.resultByte = euchreLegalizeMove(command.cardArray,
                        command.moveXY, command.count, command.bestPos);
                    break;

                case gameProc.ACTION_ANIME_IDLE:
                    // No sound.
                    command.result = false;
                    break;

                case gameProc.ACTION_CLICK:
                    // Mouse click -- or auto move.
                    if (command.clickUp == false)
                    {
                        // The pair -8888, -8888 routes to euchreDoAutoMove, and any other press
                        // goes to euchreClick; releases are ignored.
                        if ((command.x == -8888) && (command.y == -8888))
                        {
                            euchreDoAutoMove(theTime);
                        }
                        else
                        {
                            euchreClick(theTime, command.x, command.y, command.modifier);
                        }
                    }
                    // Any alert text set by euchreClick is handed over once and then cleared.
                    command.text = euchreAlertText;
                    command.queryUser = false;
                    euchreAlertText = null;
                    break;

                case gameProc.ACTION_UNDO_REDO:
                    // Undo and redo pass back the two ints packed by euchreMakeUndo.
                    euchreDoUndo(command.userData1, command.userData2);
                    break;

                case gameProc.ACTION_SAVE:
                    // Save writes scores, trick state, message, four flags and the human's voids
                    // in a fixed order that ACTION_LOAD reads back. The computer's voids and
                    // euchreEasy are not written.
                    command.prefs.writeInt32(null, euchreScore);
                    command.prefs.writeInt32(null, euchreDealerScore);
                    command.prefs.writeByte(null, euchreTrump);
                    command.prefs.writeByte(null, euchrePlayerCard);
                    command.prefs.writeByte(null, euchreDealerCard);
                    command.prefs.writeByte(null, euchreCurPic);
                    command.prefs.writeBoolean(null, euchrePlayerStarts);
                    command.prefs.writeBoolean(null, euchrePlayersDeal);
                    command.prefs.writeBoolean(null, euchrePlayersTurn);
                    command.prefs.writeBoolean(null, euchrePlayerCalledTrump);
                    for (index = 0; index < 4; index++)
                    {
                        command.prefs.writeBoolean(null, euchrePlayerNoSuits[index]);
                    }
                    break;

                case gameProc.ACTION_LOAD:
                    euchreScore = command.prefs.readInt32(null, 0);
                    euchreDealerScore = command.prefs.readInt32(null, 0);
                    euchreTrump = command.prefs.readByte(null, 0);
                    // A stored byte of 0xff reads as no trump (127).
                    if (euchreTrump < 0 || euchreTrump == 0xff)
                    {
                        euchreTrump = 127;
                    }
                    euchrePlayerCard = command.prefs.readByte(null, 0);
                    euchreDealerCard = command.prefs.readByte(null, 0);
                    savedPic = command.prefs.readByte(null, 0);
                    euchrePlayerStarts = command.prefs.readBoolean(null, false);
                    euchrePlayersDeal = command.prefs.readBoolean(null, false);
                    euchrePlayersTurn = command.prefs.readBoolean(null, false);
                    euchrePlayerCalledTrump = command.prefs.readBoolean(null, false);
                    for (index = 0; index < 4; index++)
                    {
                        euchrePlayerNoSuits[index] = command.prefs.readBoolean(null, false);
                    }
                    // The message is cleared and then restored by id, and euchreNewGame 9 keeps
                    // the next idle tick from dealing. The stock place is then moved to match the
                    // loaded dealer.
                    euchreCurPic = PIC_NONE;
                    if (savedPic != PIC_NONE)
                    {
                        euchreDrawPicMessage(savedPic);
                    }
                    euchreNewGame = 9;
                    xy = new int[2];
                    euchreGetStockPos(xy);
                    theCards.cardsSetPlacePosition(xy[0], xy[1], 0, 100);
                    break;

                case gameProc.ACTION_GET_AKA_NAMES:
                    // Get any pending alert text.
                    command.text = null;
                    break;

                case gameProc.ACTION_DATA_IO:
                    // Report the score needed to win.
                    if (command.doingSetData == false &&
                        command.whatData == gameProc.DATA_IO_MAX_SCORE)
                    {
                        command.whatValue = 10;
                    }
                    break;
            }
        }
    }
}
