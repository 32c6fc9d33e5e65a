/*
 * Keeps the state of up to 104 cards and 104 places and handles everything visual and interactive
 * about them: layout in grid units, hit testing, dragging and animated moves, fanning, undo and
 * redo, saving and loading, and drawing through the vector engine. The game places cards and
 * places through the public setters and asks cardsParent to rule on moves. cardsIdle runs every
 * tick to advance animations, the held-press fan, the reveal and the colour, water, back and float
 * cycles. cardsDoRender then layers the background, places, resting cards, crib boards, shadows
 * and moving cards. Card records live in cardsCards by card index, cardsCardOrder gives the
 * stacking order, and each card's deckIndex is the inverse of that order, so every reorder updates
 * both. Until cardsShuffleDeck or cardsStateLoad fills cardsCardOrder, every stacking position
 * maps to card 0.
 */
using System;


using tools.common;
using tools.platform;

namespace solitaire.engine
{
	/// <summary>
	/// The nested card, place, float-animation and undo classes are plain field records that the
	/// methods below change directly. Rules, sounds, images, random numbers and time all come from
	/// cardsParent and cardsProcs.
	/// </summary>
	internal class cards
	{
		///////////////////////////////////////
		// Constant parameters for the module

		public const float CARDS_SHADOW_ALPHA			= 0.375F;

		/// <summary>
		/// Preference keys of the three binary blocks: stacking order, per-card state and the undo
		/// chain. cardsStateSave writes them and cardsStateLoad reads them back in the same field
		/// order.
		/// </summary>
		private const string cardsStrPrefOrder		= "card order";
		private const string cardsStrPrefCards		= "cards";
		private const string cardsStrPrefUndo		= "undo";

		/// <summary>
		/// Room for two 52-card decks. The same count sizes the place array, so valid place indices
		/// run from 0 to 103. cardsNumCards says how many card slots are live.
		/// </summary>
		private const int CARDS_NUM_CARDS  	= 104;
		/// <summary>
		/// Number of floating places: place indices 60 through 79 map to cardsFloats[place - 60],
		/// which holds their bobbing motion and the bump given when a card lands.
		/// </summary>
		private const int CARDS_FLOAT_NUM  	= 20;

		/// <summary>
		/// 127 lies above every valid card index (at most 103), so it marks "no card" and also ends
		/// the byte arrays of card indices passed to cardsAnimateCards and cardsShuffleDeckPortion.
		/// </summary>
		public const byte NO_CARD					= 127;

		/// <summary>
		/// Same sentinel value for a missing place; cardsGetCardAbove and cardsGetCardBelow stop on
		/// it.
		/// </summary>
		public const byte NO_PLACE					= 127;

		/// <summary>
		/// NO_SUIT in a place's buildType means the place has no help target; cardsRenderCard also
		/// compares the trump suit against it.
		/// </summary>
		public const byte NO_SUIT					= 127;
		public const byte NO_RANK					= 127;

		/// <summary>
		/// Card size in world units. Every real, non-grid coordinate in this class is in these
		/// units; cardsGridToRealPosition converts from the layout grid.
		/// </summary>
		private const int CARD_SIZE_X				= 720;
		private const int CARD_SIZE_Y				= 1008;

		/// <summary>
		/// Gap kept around and between cards. Card plus margin gives the 750 by 1038 step that one
		/// grid step stands for.
		/// </summary>
		private const int MARGIN_SIZE_X				= 30;
		private const int MARGIN_SIZE_Y				= 30;

		private const float CARD_TEXT_MARGIN		= 1.0F;
		/// <summary>
		/// Vertical inset of texture rows in the card-back part of the atlas, where rows are 136
		/// texels high; face rows use a 1-texel inset instead.
		/// </summary>
		private const float CARD_TEXT_MARGIN2		= 1.25F;
		/// <summary>
		/// Period in ticks of the foundation suit cycle. cardsIdle advances cardsSuitAnimSuit each
		/// time curTicks modulo this value wraps, and cardsRenderCard cross-fades using the phase
		/// within the period.
		/// </summary>
		private const int CARDS_SUIT_ANIM_TIME		= 150;

		/// <summary>
		/// Texel inset taken off the crib board's atlas region for its walls and surface.
		/// </summary>
		private const float CARD_CRIB_TEX_EDGE_SIZE	= 8.0F;

		// Colors for background pegboard animation, as floats:

		private const float BC_R_LO					= 96 / 256.0F;
		/// <summary>
		/// Low, medium and high channel values as fractions of 256; the HI values come out at
		/// exactly 1.0. LO and HI bound the colour cycling in cardsColorsIdle.
		/// </summary>
		private const float BC_R_ME					= 176 / 256.0F;
		private const float BC_R_HI					= 256 / 256.0F;

		private const float BC_G_LO					= 128 / 256.0F;
		private const float BC_G_ME					= 192 / 256.0F;
		private const float BC_G_HI					= 256 / 256.0F;

		private const float BC_B_LO					= 64  / 256.0F;
		private const float BC_B_ME					= 160 / 256.0F;
		private const float BC_B_HI					= 256 / 256.0F;
		
		/// <summary>
		/// Help-mode tints indexed by the helpIndex that cardsRenderCard derives from the place
		/// range: 1 for places 0-59, 2 for 80-99, 3 for 60-69, 4 for 70-79, 5 for place 101 and 6
		/// for place 100. When helpIndex is 0 the renderer sets plain white directly.
		/// </summary>
		private static float[][] cardsHelpColors	= new float[][]
		{
			new float[] { 1, 1, 1, 1 },
			new float[] { 128.0F / 256.0F, 128.0F / 256.0F, 256.0F / 256.0F, 1 },
			new float[] { 256.0F / 256.0F, 128.0F / 256.0F, 128.0F / 256.0F, 1 },
			new float[] { 128.0F / 256.0F, 256.0F / 256.0F, 128.0F / 256.0F, 1 },
			new float[] { 128.0F / 256.0F, 256.0F / 256.0F, 128.0F / 256.0F, 1 },
			new float[] { 256.0F / 256.0F, 208.0F / 256.0F, 128.0F / 256.0F, 1 },
			new float[] { 256.0F / 256.0F, 128.0F / 256.0F, 256.0F / 256.0F, 1 }
		};
			
		/// <summary>
		/// Lower limits for the red, green and blue channels of each animated table corner; a
		/// channel that is stepping down reverses once it reaches these.
		/// </summary>
		private static float[] cardsTableColorLo	= new float[]
		{
			BC_R_LO,
			BC_G_LO,
			BC_B_LO,
			1
		};
		
		/// <summary>
		/// Upper limits. All three are 1.0, so animated corners climb to full intensity before
		/// turning back.
		/// </summary>
		private static float[] cardsTableColorHi	= new float[]
		{
			BC_R_HI,
			BC_G_HI,
			BC_B_HI,
			1
		};

		/// <summary>
		/// Layout grid step: one card plus margin equals 72 grid units across and 100 down. Games
		/// place cards in grid units, and cardsGridToRealPosition scales them to world units.
		/// </summary>
		public const int GRID_CARD_X				= 72;
		public const int GRID_CARD_Y				= 100;
		/// <summary>
		/// Grid origins of the first ten columns and rows, one card step apart. For example
		/// GRID_CARD_X3 is 144, which cardsGridToRealPosition turns into (144*750+36)/72 + 30 =
		/// 1530 world units.
		/// </summary>
		public const int GRID_CARD_X1				= 0 * GRID_CARD_X;
		public const int GRID_CARD_X2				= 1 * GRID_CARD_X;
		public const int GRID_CARD_X3				= 2 * GRID_CARD_X;
		public const int GRID_CARD_X4				= 3 * GRID_CARD_X;
		public const int GRID_CARD_X5				= 4 * GRID_CARD_X;
		public const int GRID_CARD_X6				= 5 * GRID_CARD_X;
		public const int GRID_CARD_X7				= 6 * GRID_CARD_X;
		public const int GRID_CARD_X8				= 7 * GRID_CARD_X;
		public const int GRID_CARD_X9				= 8 * GRID_CARD_X;
		public const int GRID_CARD_X10				= 9 * GRID_CARD_X;
		public const int GRID_CARD_Y1				= 0 * GRID_CARD_Y;
		public const int GRID_CARD_Y2				= 1 * GRID_CARD_Y;
		public const int GRID_CARD_Y3				= 2 * GRID_CARD_Y;
		public const int GRID_CARD_Y4				= 3 * GRID_CARD_Y;
		public const int GRID_CARD_Y5				= 4 * GRID_CARD_Y;
		public const int GRID_CARD_Y6				= 5 * GRID_CARD_Y;
		public const int GRID_CARD_Y7				= 6 * GRID_CARD_Y;
		public const int GRID_CARD_Y8				= 7 * GRID_CARD_Y;
		public const int GRID_CARD_Y9				= 8 * GRID_CARD_Y;
		public const int GRID_CARD_Y10				= 9 * GRID_CARD_Y;

		/// <summary>
		/// Private place-type numbers. The constructor uses CARDS_PLACE_X and CARDS_PLACE_NORMAL to
		/// size the minimum table at seven card steps across and four down, and cardsGetCardPlace
		/// returns CARDS_PLACE_NORMAL for a bad index.
		/// </summary>
		private const int CARDS_PLACE_NORMAL		= 0;
		private const int CARDS_PLACE_REDEAL		= 1;
		private const int CARDS_PLACE_END			= 2;
		private const int CARDS_PLACE_1				= 3;
		private const int CARDS_PLACE_2				= 4;
		private const int CARDS_PLACE_3				= 5;
		private const int CARDS_PLACE_X				= 6;
		private const int CARDS_PLACE_TRUMP			= 7;

		/// <summary>
		/// Place types choose what an empty place shows in cardsRenderCard. NORMAL through X map to
		/// atlas cells 88 to 94 and TRUMP to 95. A_TO_K and every type from PLACE_TYPE_RANK upward
		/// draw a suit-coloured rank image, and CRIB and FADED_CRIB places are drawn as pegging
		/// boards.
		/// </summary>
		public const byte PLACE_TYPE_NORMAL			= 0;
		public const byte PLACE_TYPE_REDEAL			= 1;
		public const byte PLACE_TYPE_END			= 2;
		public const byte PLACE_TYPE_1				= 3;
		public const byte PLACE_TYPE_2				= 4;
		public const byte PLACE_TYPE_3				= 5;
		public const byte PLACE_TYPE_X				= 6;
		public const byte PLACE_TYPE_A_TO_K			= 7;
		public const byte PLACE_TYPE_TRUMP			= 9;
		public const byte PLACE_TYPE_CRIB			= 10;
		public const byte PLACE_TYPE_FADED_CRIB		= 11;
		public const byte PLACE_TYPE_RANK			= 50;

		/// <summary>
		/// Build rank rules fill the low three bits of a packed build value (see BUILD_MAKE), so
		/// they must stay below 8.
		/// </summary>
		public const byte BUILD_RANK_ANY			= 0;
		public const byte BUILD_RANK_DOWN_1			= 1;
		public const byte BUILD_RANK_DOWN_2			= 2;
		public const byte BUILD_RANK_UP_1			= 3;
		public const byte BUILD_RANK_UP_2			= 4;
		public const byte BUILD_RANK_UP_DN_1		= 5;
		public const byte BUILD_RANK_UP_DN_2		= 6;

		/// <summary>
		/// Build suit rules fill the next three bits of the packed build value.
		/// </summary>
		public const byte BUILD_SUIT_ANY			= 0;
		public const byte BUILD_SUIT_SAME_COLOR		= 1;
		public const byte BUILD_SUIT_ALT_COLOR		= 2;
		public const byte BUILD_SUIT_SAME_SUIT		= 3;
		public const byte BUILD_SUIT_ALT_SUIT		= 4;

		/// <summary>
		/// Sound queued on a card by cardsAnimateCards and played by cardsCardAnimIdle once the
		/// animation's start tick arrives.
		/// </summary>
		private const byte CARDS_SOUND_NONE			= 0;
		private const byte CARDS_SOUND_MOVE			= 1;
		private const byte CARDS_SOUND_FLIP			= 2;

		public const byte BUILD_NONE				= 127;

		/// <summary>
		/// Location ids accepted by cardsLocationExists. They also index cardsPlaceLocs, which
		/// gives the first place number of each location.
		/// </summary>
		public const byte CARD_LOC_NONE				= 0;
		public const byte CARD_LOC_TABLEAU			= 1;
		public const byte CARD_LOC_RESERVE			= 2;
		public const byte CARD_LOC_FOUND_BASE		= 3;
		public const byte CARD_LOC_FOUND_ABASE		= 4;
		public const byte CARD_LOC_WASTE			= 5;
		public const byte CARD_LOC_STOCK			= 6;
		public const byte CARD_LOC_NUM				= 7;
		
		/// <summary>
		/// Suit numbers. cardsCardToIndex maps rank and suit to suit*13 + rank - 1, so suits 4 to 7
		/// cover the second deck's indices 52 to 103.
		/// </summary>
		public const byte SUIT_HEART				= 0;
		public const byte SUIT_SPADE				= 1;
		public const byte SUIT_DIAMOND				= 2;
		public const byte SUIT_CLUB					= 3;
		public const byte SUIT_HEART2				= 4;
		public const byte SUIT_SPADE2				= 5;
		public const byte SUIT_DIAMOND2				= 6;
		public const byte SUIT_CLUB2				= 7;

		/// <summary>
		/// Bit flags for cardsSetCardPosition. UPDATE alone moves the card instantly. ANIMATE
		/// animates the card and lifts it to the top of the stack, ANIMATE2 animates without
		/// reordering, ANIMATE3 animates without reordering and without the arc, and FLIP turns the
		/// card over.
		/// </summary>
		public const int REFRESH_UPDATE				= 0x01;
		public const int REFRESH_ANIMATE			= 0x02;
		public const int REFRESH_FLIP				= 0x04;
		public const int REFRESH_ANIMATE2			= 0x08;
		public const int REFRESH_ANIMATE3			= 0x10;
		
		/// <summary>
		/// Sentinels for the fan and reveal fields. NO_SCORE has the same value as NO_CARD, which
		/// is why fan fields are checked against both and a NO_CARD result also reads as NO_SCORE.
		/// </summary>
		private const byte NO_FAN					= 126;
		private const byte NO_SCORE					= 127;

		/// <summary>
		/// When set, cardsSetHelpOn forces help off whatever it is asked.
		/// </summary>
		public bool									GAME_SKIP_HELP_MODE;

		/////////////////////////
		// class CARDS_CARD_DEF
		//
		// Deck of cards

		private class cardsCardDef
		{
			/// <summary>
			/// Resting position in grid units; cardsGetCardPosition converts it to world units when
			/// asked.
			/// </summary>
			public int				cardPosX;
			public int				cardPosY;
			public int				cardPosZ;

			/// <summary>
			/// Offset in world units that cardsCardCalcRotation derives so the card lines up with
			/// its place's rotation; the renderer adds it to the card's position.
			/// </summary>
			public int				cardCenterX;
			public int				cardCenterY;
			public int				cardCenterZ;

			/// <summary>
			/// Resting angles. cardsCardCalcRotation copies the place's Z angle here; X and Y keep
			/// whatever was set.
			/// </summary>
			public int				cardAngleX;
			public int				cardAngleY;
			public int				cardAngleZ;

			/// <summary>
			/// Start pose of the current animation in world units, captured by cardsCardAnimPrep1.
			/// While the card is being dragged, animPos holds the card's offset from the mouse
			/// instead.
			/// </summary>
			public int				animPosX;
			public int				animPosY;
			public int				animPosZ;

			public int				animCenterX;
			public int				animCenterY;
			public int				animCenterZ;

			public int				animAngleX;
			public int				animAngleY;
			public int				animAngleZ;

			/// <summary>
			/// Pose drawn this frame while animating, interpolated by cardsCardAnimIdle between the
			/// anim* start and the card* target.
			/// </summary>
			public int				animCurPosX;
			public int				animCurPosY;
			public int				animCurPosZ;

			public int				animCurCenterX;
			public int				animCurCenterY;
			public int				animCurCenterZ;

			public int				animCurAngleX;
			public int				animCurAngleY;
			public int				animCurAngleZ;

			/// <summary>
			/// 0 at rest, -1 while the card is dragged with the mouse, otherwise the world-unit
			/// path length that sets the animation's duration. cardsCardAnimPrep2 keeps it at least
			/// 1 so that a flip in place still counts as animating.
			/// </summary>
			public int				animDistance;
			/// <summary>
			/// Tick at which the animation starts; frames before it hold the start pose.
			/// </summary>
			public int				animTick;

			/// <summary>
			/// Index into cardsPlaces. Rotation, help tints and the floating animation are all
			/// looked up through it.
			/// </summary>
			public byte				cardPlace;
			/// <summary>
			/// Random offset into the back images, set at construction and restored from saves, so
			/// cards cycle through their backs out of step.
			/// </summary>
			public byte				backRandom;
			/// <summary>
			/// Back image and cross-fade frame, both recomputed on every cardsIdle from the tick
			/// count.
			/// </summary>
			public byte				backIndex;
			public byte				backBlendNum;
			/// <summary>
			/// Position of this card in the stacking order, kept as the inverse of cardsCardOrder
			/// by the methods that reorder the deck.
			/// </summary>
			public byte				deckIndex;
			/// <summary>
			/// Pending CARDS_SOUND_* value. The render passes treat a styled animation that still
			/// has a sound pending as not yet started.
			/// </summary>
			public byte				sound;

			public bool				faceUp;
			public bool				hilited;
			public bool				visible;
			public bool				animFlipping;
			/// <summary>
			/// True for the arcing, lifted animation; false for a straight move.
			/// </summary>
			public bool				animStyle;

			/// <summary>
			/// Copies every field from the card passed in onto this card; the parameter is the
			/// source despite its name. With forUndo the back image and blend frame are left
			/// unchanged, so restoring an undo level does not make the animated backs jump.
			/// </summary>
			public void copyCard(cards.cardsCardDef target, bool forUndo)
			{
				this.cardPosX	 		= target.cardPosX;
				this.cardPosY	 		= target.cardPosY;
				this.cardPosZ	 		= target.cardPosZ;

				this.cardCenterX 		= target.cardCenterX;
				this.cardCenterY 		= target.cardCenterY;
				this.cardCenterZ 		= target.cardCenterZ;

				this.cardAngleX	 		= target.cardAngleX;
				this.cardAngleY	 		= target.cardAngleY;
				this.cardAngleZ	 		= target.cardAngleZ;

				this.animPosX	 		= target.animPosX;
				this.animPosY	 		= target.animPosY;
				this.animPosZ	 		= target.animPosZ;

				this.animCenterX 		= target.animCenterX;
				this.animCenterY 		= target.animCenterY;
				this.animCenterZ 		= target.animCenterZ;

				this.animAngleX	 		= target.animAngleX;
				this.animAngleY	 		= target.animAngleY;
				this.animAngleZ	 		= target.animAngleZ;

				this.animCurPosX 		= target.animCurPosX;
				this.animCurPosY 		= target.animCurPosY;
				this.animCurPosZ 		= target.animCurPosZ;

				this.animCurCenterX	 	= target.animCurCenterX;
				this.animCurCenterY	 	= target.animCurCenterY;
				this.animCurCenterZ	 	= target.animCurCenterZ;

				this.animCurAngleX	 	= target.animCurAngleX;
				this.animCurAngleY	 	= target.animCurAngleY;
				this.animCurAngleZ	 	= target.animCurAngleZ;

				this.animDistance	 	= target.animDistance;
				this.animTick 		 	= target.animTick;

				this.cardPlace 		 	= target.cardPlace;
				this.backRandom 	 	= target.backRandom;
				if (!forUndo)
				{
					this.backIndex 	 	= target.backIndex;
					this.backBlendNum 	= target.backBlendNum;
				}
				this.deckIndex 		 	= target.deckIndex;
				this.sound			 	= target.sound;

				this.faceUp			 	= target.faceUp;
				this.hilited		 	= target.hilited;
				this.visible		 	= target.visible;
				this.animFlipping	 	= target.animFlipping;
				this.animStyle		 	= target.animStyle;
			}
		};
		/// <summary>
		/// Card records indexed by card index (suit*13 + rank - 1). All 104 records exist from
		/// construction, even when only 52 cards are in play.
		/// </summary>
		private cardsCardDef []		 		cardsCards	= new cardsCardDef[CARDS_NUM_CARDS];

		/////////////////////////
		// class CARDS_PLACE_DEF
		//
		// Place (or 'slot') for a card

		private class cardsPlaceDef
		{
			/// <summary>
			/// Place origin in grid units plus a depth; cardsGetPlacePosition can convert X and Y
			/// to world units.
			/// </summary>
			public int				placePosX;
			public int				placePosY;
			public int				placePosZ;
			/// <summary>
			/// Place angles as passed to the vector engine's rotations. The Z angle is copied onto
			/// every card resting at the place.
			/// </summary>
			public int				placeAngleX;
			public int				placeAngleY;
			public int				placeAngleZ;
			/// <summary>
			/// PLACE_TYPE_* value that selects how the empty place is drawn.
			/// </summary>
			public byte				type;
			/// <summary>
			/// Packed help target from BUILD_MAKE, or NO_SUIT for none.
			/// </summary>
			public byte				buildType;
			public bool				visible;
		};
		/// <summary>
		/// Places indexed 0 to 103. This code gives the ranges meaning: 0-59, 60-69, 70-79 and
		/// 80-99 get different help tints, 60-79 float, 100 and 101 are single places, 102 hides
		/// resting cards, and 103 skips joined shadows.
		/// </summary>
		private cardsPlaceDef []			cardsPlaces = new cardsPlaceDef[CARDS_NUM_CARDS];

		/// <summary>
		/// For each animated table corner and each colour channel, +1 while the channel brightens
		/// and -1 while it darkens; cardsColorsIdle flips the sign at the limits.
		/// </summary>
		private int[][]				cardsCardBackAnimDir =
		{
			new int[] { 1, 1, 1, 1},
			new int[] { 1, 1, 1, 1},
			new int[] { 1, 1, 1, 1},
			new int[] { 1, 1, 1, 1}
		};

		/// <summary>
		/// State of one floating place: its current extra angles, the start and end angles of its
		/// current swing, a decaying bump on Y, and the tick bookkeeping used by
		/// cardsFloatAnimIdle.
		/// </summary>
		private class cardsFloatAnimDef
		{
			public int				angleX;
			public int				angleY;
			public int				angleZ;
			public int				startX;
			public int				startY;
			public int				startZ;
			public int				endX;
			public int				endY;
			public int				endZ;
			public int				extraY;
			public int				startTick;
			public int				prevTick;
		};
		/// <summary>
		/// One entry for each floating place, 60 to 79.
		/// </summary>
		private cardsFloatAnimDef []		 cardsFloats = new cardsFloatAnimDef[CARDS_FLOAT_NUM];

		/// <summary>
		/// First place number of each CARD_LOC_* location, indexed by location id: tableau 0,
		/// reserve 80, foundation 60, second foundation 70, waste 101, stock 100. cardsRenderArrows
		/// draws its help arrows from these places.
		/// </summary>
		private int[]						cardsPlaceLocs =
		{
			  0,
			  0,
			 80,
			 60,
			 70,
			101,
			100
		};

		/////////////////////////
		// class CARDS_UNDO_DEF
		//
		// Tells how to undo to previous state

		private class cardsUndoDef
		{
			/// <summary>
			/// Undo levels form a doubly linked list: prev leads to older states (undo) and next to
			/// newer ones (redo).
			/// </summary>
			public cardsUndoDef			prev;
			public cardsUndoDef			next;

			/// <summary>
			/// Snapshot of the first cardsNumCards card records, filled by cardsMakeUndo or
			/// cardsStateLoad; slots beyond the live count stay null.
			/// </summary>
			public cardsCardDef []		theCards	= new cardsCardDef[CARDS_NUM_CARDS];
			/// <summary>
			/// Stacking order at the time of the snapshot.
			/// </summary>
			public byte []				cardOrder	= new byte[CARDS_NUM_CARDS];

			/// <summary>
			/// Values supplied by the game with each level and handed back on undo and redo;
			/// cardsNeedsUndo also compares them.
			/// </summary>
			public int					userData1;
			public int					userData2;

			/// <summary>
			/// Crib peg scores at the time of the snapshot, restored together with the level.
			/// </summary>
			public byte					cribScorePlr1;
			public byte					cribScorePlr2;
			public byte					cribScoreOpp1;
			public byte					cribScoreOpp2;

			public cardsUndoDef()
			{
				this.prev		= null;
				this.next		= null;

				for (int i = 0; i < CARDS_NUM_CARDS; i++)
				{
					this.theCards[i] = null;
				}
			}

			/// <summary>
			/// Drops the snapshot arrays so the level holds no card records. Callers unlink prev
			/// and next themselves.
			/// </summary>
			public void dispose()
			{
				if (theCards != null)
				{
					for (int i = 0; i < CARDS_NUM_CARDS; i++)
					{
						if (theCards[i] != null)
						{
							theCards[i] = null;
						}
					}

					theCards = null;
				}

				if (cardOrder != null)
					cardOrder = null;
			}
		};

		/// <summary>
		/// Level that matches what is on the table. It is null until the first cardsMakeUndo, and
		/// again after a shuffle or after a load with no undo block.
		/// </summary>
		private cardsUndoDef			cardsUndoCur;
		/// <summary>
		/// Set and cleared through the two reserved userData2 values in cardsMakeUndo. While it is
		/// set, every other cardsMakeUndo call returns at once.
		/// </summary>
		private bool					cardsSupressUndo;
		/// <summary>
		/// Armed by cardsMakeUndo(999, 999). The next snapshot then overwrites the current level
		/// instead of adding a new one.
		/// </summary>
		private bool					cardsReplacePreviousUndo;

		////////////////////////
		// Private parameters

		private int						cardsBackgroundMinX;
		/// <summary>
		/// Table size in world units and its lower limit. cardsSetBackgroundSize clamps the size
		/// between the minimum and three times the minimum.
		/// </summary>
		private int						cardsBackgroundMinY;
		private int						cardsBackgroundX;
		private int						cardsBackgroundY;
		private int						cardsCardX;
		private int						cardsCardY;
		private int						cardsMarginX;
		private int						cardsMarginY;
		/// <summary>
		/// Card plus margin: the world-unit length of one grid step, 750 by 1038.
		/// </summary>
		private int						cardsCardMargX;
		private int						cardsCardMargY;
		/// <summary>
		/// Halves used for rounding in cardsRealToGridPosition.
		/// </summary>
		private int						cardsCardMargHalfX;
		private int						cardsCardMargHalfY;
		/// <summary>
		/// Half a grid step, used for rounding in cardsGridToRealPosition.
		/// </summary>
		private int						cardsGridCardHalfX;
		private int						cardsGridCardHalfY;

		/// <summary>
		/// Shadows are drawn only while this is on and no deal countdown is running.
		/// </summary>
		private bool					cardsShadowsOn			= true;
		/// <summary>
		/// Card whose shadow was drawn just before, used to detect a neighbouring shadow during the
		/// shadow pass; it is reset to NO_CARD outside that pass.
		/// </summary>
		private byte					cardsPrevCard			= NO_CARD;
		/// <summary>
		/// Last shadow polygon queued, which an adjacent shadow stretches instead of drawing its
		/// own.
		/// </summary>
		private tools.common.polyDef	cardsShadowPoly;

		///////////////////
		// Private data

		private bool						cardsRefreshNeeded		= true;

		/// <summary>
		/// Live card count, 52 or 104. Every per-card loop and bounds check uses it rather than
		/// CARDS_NUM_CARDS.
		/// </summary>
		private byte						cardsNumCards;

		/// <summary>
		/// cardsCardOrder[deckIndex] is the card at that stacking position, with 0 at the bottom.
		/// Rendering walks it upward, so later entries are drawn on top.
		/// </summary>
		private byte[]						cardsCardOrder			= new byte[CARDS_NUM_CARDS];
		/// <summary>
		/// Rank highlight level for ranks 1 to 13, set from the keyboard: 0 is none, 1 highlights
		/// face-up cards of that rank, 2 highlights face-down ones too. Entry 0 stays 0 and is the
		/// entry places look up.
		/// </summary>
		private byte[]						cardsHiliteRank			= new byte[14];
		/// <summary>
		/// Scratch polygon refilled for every quad drawn here.
		/// </summary>
		private tools.common.polyDef		cardsPoly				= new tools.common.polyDef();
		/// <summary>
		/// Extra ticks added to animation start times for the next cardsAnimateCards call;
		/// cardsSetCardPosition sets it and then resets it.
		/// </summary>
		private int							cardsAnimDelayTime;
		/// <summary>
		/// Countdown set to 4 by board setup and by partial shuffles, and decremented by idle
		/// checks that find nothing animating. While it is nonzero, move and flip sounds are not
		/// played and the shadow pass is skipped.
		/// </summary>
		private int							cardsDoingDeal;
		/// <summary>
		/// True only while cardsDoRender draws the shadow pass.
		/// </summary>
		private bool						cardsDrawingShadows;
		/// <summary>
		/// True only during the recursive back cross-fade draw in cardsRenderCard.
		/// </summary>
		private bool						cardsDoingBlend;
		/// <summary>
		/// Whether the card was animating on the previous idle, so the frame after an animation
		/// ends still gets a refresh.
		/// </summary>
		private bool[]						cardsCardNeedsRefresh	= new bool[CARDS_NUM_CARDS];

		/// <summary>
		/// Follows the modifier key passed to cardsIdle. While the key is held, cards the game says
		/// can move are highlighted.
		/// </summary>
		private bool						cardsShowCardsThatMove;
		/// <summary>
		/// Callers clear these around a single cardsAnimateCards call and then set them back to
		/// true. ToFront lifts moved cards to the top of the stack; WithStyle gives them the arcing
		/// animation.
		/// </summary>
		private bool						cardsAnimToFront;
		private bool						cardsAnimWithStyle;
		/// <summary>
		/// Help and animation states seen by the previous cardsRefreshIsNeeded call, so switching
		/// either off still yields one last refresh.
		/// </summary>
		private bool						cardsPrevHelpWasOn;
		private bool						cardsPrevAnimWasOn;

		/// <summary>
		/// Help mode: places show their build targets as rank and suit halves, cards are tinted by
		/// place range, and arrows show where play is allowed.
		/// </summary>
		private bool						cardsHelpOn;
		/// <summary>
		/// Set only while the recursive call draws the rank half of a help place.
		/// </summary>
		private bool						cardsRenderingHelpTop;
		/// <summary>
		/// Turned on by a right press. While on, cardsIdle reveals the card under the mouse.
		/// </summary>
		private bool						cardsRevealOn;

		/// <summary>
		/// cardsPlayTo[i][j] says cards may be played from location i to location j. The game
		/// supplies it and only cardsRenderArrows reads it.
		/// </summary>
		private bool[][]					cardsPlayTo;

		///////////////////////////
		// Mouse idle information

		private bool						cardsDblClickOkay;

		private int							cardsFanMouseX;
		private int							cardsFanMouseY;
		/// <summary>
		/// Tick of the left press that may become a fan if held, or -1 when no fan is pending.
		/// </summary>
		private int							cardsFanClickTime			= -1;

		/// <summary>
		/// How far the card under the pointer moved back when a fan closed. cardsCardAnimIdle adds
		/// it to drag positions so a card picked up from a fan stays under the mouse.
		/// </summary>
		private int							cardsFanOffsetX				= 0;
		private int							cardsFanOffsetY				= 0;
		/// <summary>
		/// Fan record: the count, the card indices, and each card's pre-fan grid position in
		/// cardsFanCardX/Y, used both to put the cards back and when saving.
		/// </summary>
		private int							cardsFanNumIndexes;
		private int							cardsFanAnimFrame;
		/// <summary>
		/// Lowest card reached while fanning. The fan indicator is drawn just before it, so every
		/// fanned card covers the indicator.
		/// </summary>
		private byte						cardsFanBottomCard;
		/// <summary>
		/// Deck index of a card picked during a fan, handed out once by cardsPointToDeckIndex.
		/// </summary>
		private byte						cardsFanDeckIndex			= NO_FAN;
		/// <summary>
		/// Card picked on a press, preferred over a fresh hit test when a held press opens a fan.
		/// </summary>
		private byte						cardsFanCardIndex			= NO_FAN;
		/// <summary>
		/// Card the current fan opened around, or NO_SCORE when no fan is open.
		/// </summary>
		private byte						cardsFanClickIndex			= NO_SCORE;
		private byte[]						cardsFanIndexes				= new byte[CARDS_NUM_CARDS];
		private int[]						cardsFanCardX				= new int[CARDS_NUM_CARDS];
		private int[]						cardsFanCardY				= new int[CARDS_NUM_CARDS];
		/// <summary>
		/// World-unit bounds of the fanned cards, used by the fan indicator.
		/// </summary>
		private tools.common.rectDef		cardsFanBounds				= new tools.common.rectDef();

		/// <summary>
		/// NO_CARD-terminated list of cards attached to the mouse; a non-null value means a drag is
		/// in progress.
		/// </summary>
		private byte[]						cardsMouseAnimCardArray;
		/// <summary>
		/// Whether the drop that ends the drag should call the game's end procedure.
		/// </summary>
		private bool						cardsMouseAnimEndProc;
		/// <summary>
		/// Set while cardsClickUp animates a drop; starting poses are then taken from the dragged
		/// position.
		/// </summary>
		private bool						cardsDoingMouseUp;
		/// <summary>
		/// Set for drops forced with curTicks -2; such drops animate without the arc.
		/// </summary>
		private bool						cardsForcedMouseUp;

		/// <summary>
		/// Card shown face-up on top while revealing, or NO_SCORE.
		/// </summary>
		private byte						cardsRevealIndex			= NO_SCORE;

		/// <summary>
		/// Phase of the marching help arrows, and their spacing in world units.
		/// </summary>
		private int							cardsArrowTime;
		private int							cardsArrowMaxTime			= 4 * 40;
		/// <summary>
		/// Current RGBA colour of each of the four table corners, cycled by cardsColorsIdle; the
		/// fourth value of each entry is 1.0.
		/// </summary>
		private float[][]					cardsTableColors			=
		{
			new float[]
			{
				BC_R_ME,
				BC_G_ME,
				BC_B_ME,
				BC_B_HI
			},
			new float[] 
			{
				BC_R_LO,
				BC_G_ME,
				BC_B_HI,
				BC_B_HI
			},
			new float[]
			{
				BC_R_ME,
				BC_G_ME,
				BC_B_ME,
				BC_B_HI
			},
			new float[]
			{
				BC_R_HI,
				BC_G_ME,
				BC_B_LO,
				BC_B_HI
			}
		};
		/// <summary>
		/// Tick of the last cardsColorsIdle call, so each elapsed tick is stepped exactly once.
		/// </summary>
		private int							cardsPrevColorsTick;

		/// <summary>
		/// Suit offset 0-3 for foundation rank images, and the phase within the current
		/// CARDS_SUIT_ANIM_TIME period.
		/// </summary>
		private int							cardsSuitAnimSuit;
		private int							cardsSuitAnimTime;

		/// <summary>
		/// Drop-target highlight point in world units as left by the game during a drag;
		/// cardsRenderCard highlights whatever card or place starts exactly there.
		/// </summary>
		private int							cardsHiliteX;
		private int							cardsHiliteY;
		private bool						cardsIsHilite;

		/// <summary>
		/// Grid position of the button drawn by cardsRenderButton.
		/// </summary>
		private int							cardsButtonX;
		private int							cardsButtonY;
		private bool						cardsIsButton;

		/// <summary>
		/// Tick and the 2D and 3D positions of the last left press, compared on release to tell a
		/// click from a drag.
		/// </summary>
		private int							cardsClickTick;
		private int							cardsClick2DX;
		private int							cardsClick2DY;
		private int							cardsClick3DX;
		private int							cardsClick3DY;

		/// <summary>
		/// Water texture frame, and the scroll in 1/100000 texture units.
		/// </summary>
		private int							cardsWaterIndex;
		private int							cardsWaterScrollX;
		private int							cardsWaterScrollY;

		/// <summary>
		/// Crib peg holes. Plr1 and Opp1 are the pegs a higher score moves, Plr2 and Opp2 the
		/// trailing pegs; NO_SCORE means a peg has no hole yet.
		/// </summary>
		private byte						cardsCribScorePlr1;
		private byte						cardsCribScorePlr2;
		private byte						cardsCribScoreOpp1;
		private byte						cardsCribScoreOpp2;

		///////////////////////////
		// Key idle information

		private int							appArtPrevKeyTick;
		/// <summary>
		/// Last key pressed and its tick, used to spot the same key pressed twice within 40 ticks.
		/// </summary>
		private char						appArtPrevKeyPress;
		private bool						appArtDoubleTap;

		/////////////////////////
		// class parameters

		private appDef						cardsApp;
		/// <summary>
		/// Collaborators: callbacks for random numbers, sounds, images and values, the vector
		/// renderer, and the game engine that rules on moves.
		/// </summary>
		private gameEngine.gameCBs			cardsProcs;
		private tools.common.vector			cardsVector;
		private gameEngine					cardsParent;

		//////////////////////////
		// Class implementation

		public cards(appDef app, gameEngine.gameCBs callBackProcs, 
			tools.common.vector vectorEngine, gameEngine parent)
		{
			int							cardIndex;
			int							imageColumn;

			this.cardsApp		= app;
			this.cardsProcs		= callBackProcs;
			this.cardsVector	= vectorEngine;
			this.cardsParent	= parent;

			for (int i = 0; i < 14; i++)
				cardsHiliteRank[i] = 0;

			// Upper bound handed to procRandom for each card's backRandom.
			imageColumn = this.cardsProcs.procGetValue(gameEngine.REQUEST_NUM_CARD_BACKS) - 1;
			
			for (cardIndex = 0; cardIndex < CARDS_NUM_CARDS; cardIndex++)
			{
				cardsCards[cardIndex] = new cardsCardDef();
				// Background, margin and card sizes are not set until further down, so these
				// starting positions evaluate to 0; cardsShuffleDeck later sets real ones.
				cardsCards[cardIndex].cardPosX			= cardsBackgroundX
															- cardsMarginX - cardsCardX;
				cardsCards[cardIndex].cardPosY			= cardsBackgroundY
															- cardsMarginY - cardsCardY;
				cardsCards[cardIndex].cardPosZ 			= 0;
				cardsCards[cardIndex].cardAngleX 			= 0;
				cardsCards[cardIndex].cardAngleY 			= 0;
				cardsCards[cardIndex].cardAngleZ 			= 0;
				cardsCards[cardIndex].animDistance			= 0;
				cardsCards[cardIndex].animTick 			= 0;
				cardsCards[cardIndex].cardPlace 			= 0;
				cardsCards[cardIndex].deckIndex 			= (byte) cardIndex;
				cardsCards[cardIndex].backRandom 			= 
						(byte) this.cardsProcs.procRandom(0, imageColumn);
				cardsCards[cardIndex].backIndex 			= 0;
				cardsCards[cardIndex].backBlendNum			= 0;
				cardsCards[cardIndex].faceUp 				= false;
				cardsCards[cardIndex].hilited 			= false;
				cardsCards[cardIndex].visible 			= true;

				cardsCardNeedsRefresh[cardIndex]			= false;
			}

			for (cardIndex = 0; cardIndex < CARDS_NUM_CARDS; cardIndex++)
			{
				cardsPlaces[cardIndex] = new cardsPlaceDef();
				cardsPlaces[cardIndex].placePosX			= 0;
				cardsPlaces[cardIndex].placePosY			= 0;
				cardsPlaces[cardIndex].placePosZ			= 0;
				cardsPlaces[cardIndex].placeAngleX			= 0;
				cardsPlaces[cardIndex].placeAngleY			= 0;
				cardsPlaces[cardIndex].placeAngleZ			= 0;
				cardsPlaces[cardIndex].visible			= false;
				cardsPlaces[cardIndex].type 				= 0;
				// NO_SUIT marks the place as having no help target.
				cardsPlaces[cardIndex].buildType			= NO_SUIT;
			}

			for (cardIndex = 0; cardIndex < CARDS_FLOAT_NUM; cardIndex++)
			{
				cardsFloats[cardIndex] = new cardsFloatAnimDef();
				cardsFloats[cardIndex].angleX = 
					cardsFloats[cardIndex].angleY = cardsFloats[cardIndex].angleZ = 0;
				// Start and end are equal, so each place holds still for its first 100-tick swing.
				// After that, cardsFloatAnimIdle swings X between +30000 and -30000 and Y between
				// +90000 and -90000.
				cardsFloats[cardIndex].startX = 
					cardsFloats[cardIndex].endX = 30000;
				cardsFloats[cardIndex].startY = 
					cardsFloats[cardIndex].endY = 90000;
				cardsFloats[cardIndex].startZ = 
					cardsFloats[cardIndex].endZ = 0;
				cardsFloats[cardIndex].extraY 			= 0;
				cardsFloats[cardIndex].startTick 			= 0;
				cardsFloats[cardIndex].prevTick 			= 0;
			}

			// From here on the sizes are real: 720 by 1008 cards with 30-unit margins.
			this.cardsCardX		= CARD_SIZE_X;
			this.cardsCardY		= CARD_SIZE_Y;
			this.cardsMarginX	= MARGIN_SIZE_X;
			this.cardsMarginY	= MARGIN_SIZE_Y;

			this.cardsCardMargX	= this.cardsCardX + this.cardsMarginX;
			this.cardsCardMargY	= this.cardsCardY + this.cardsMarginY;

			this.cardsCardMargHalfX	= this.cardsCardMargX / 2;
			this.cardsCardMargHalfY	= this.cardsCardMargY / 2;

			this.cardsGridCardHalfX	= GRID_CARD_X / 2;
			this.cardsGridCardHalfY	= GRID_CARD_Y / 2;

			// Minimum table: (6+1)*750 + 30 = 5280 wide and (0+4)*1038 + 30 = 4182 high. The
			// current size starts at this minimum.
			this.cardsBackgroundMinX
				= (CARDS_PLACE_X + 1) * this.cardsCardMargX + this.cardsMarginX;
			this.cardsBackgroundMinY
				= (CARDS_PLACE_NORMAL + 4) * this.cardsCardMargY + this.cardsMarginY;

			this.cardsBackgroundX		= this.cardsBackgroundMinX;
			this.cardsBackgroundY		= this.cardsBackgroundMinY;

			// No undo history yet; the first cardsMakeUndo creates the root level.
			this.cardsUndoCur			= null;
			this.cardsSupressUndo		= false;
			this.cardsReplacePreviousUndo		= false;

			// 52 cards until cardsShuffleDeck chooses one or two decks.
			this.cardsNumCards			= 52;
			this.cardsAnimToFront		= true;
			this.cardsAnimWithStyle		= true;
		}

		public void dispose()
		{
			cardsUndoDef						nextUndo;

			// Walks to the newest undo level, then back through prev, unlinking and disposing each
			// level; then drops the card, place, float and scratch arrays.
			if (cardsUndoCur != null)
			{
				while (cardsUndoCur.next != null)
					cardsUndoCur = cardsUndoCur.next;

				while (cardsUndoCur != null)
				{
					nextUndo = cardsUndoCur.prev;

					cardsUndoCur.prev = null;
					cardsUndoCur.next = null;
					cardsUndoCur.dispose();
					cardsUndoCur = nextUndo;
				}
			}

			if (cardsCards != null)
			{
				for (int i = 0; i < CARDS_NUM_CARDS; i++)
				{
					if (cardsCards[i] != null)
						cardsCards[i] = null;
				}

				cardsCards = null;
			}

			if (cardsPlaces != null)
			{
				for (int i = 0; i < CARDS_NUM_CARDS; i++)
				{
					if (cardsPlaces[i] != null)
						cardsPlaces[i] = null;
				}

				cardsPlaces = null;
			}


			if (cardsFloats != null)
			{
				for (int i = 0; i < CARDS_FLOAT_NUM; i++)
				{
					if (cardsFloats[i] != null)
						cardsFloats[i] = null;
				}

				cardsFloats = null;
			}

			if (cardsPoly != null)
			{
				cardsPoly.dispose();
				cardsPoly = null;
			}

			if (cardsFanBounds != null)
				cardsFanBounds = null;

			if (cardsPlaceLocs != null)
				cardsPlaceLocs = null;

			if (cardsCardOrder != null)
				cardsCardOrder = null;

			if (cardsHiliteRank != null)
				cardsHiliteRank = null;

			if (cardsCardNeedsRefresh != null)
				cardsCardNeedsRefresh = null;

			if (cardsFanIndexes != null)
				cardsFanIndexes = null;

			if (cardsFanCardX != null)
				cardsFanCardX = null;
			
			if (cardsFanCardY != null)
				cardsFanCardY = null;
		}

		//////////////////
		// Helpers
			
		public byte BUILD_MAKE(byte rank, byte suit)
		{
			// Packs rank into bits 0-2 and suit into bits 3-5. For example, rank 1 with suit 2
			// gives (2<<3)|1 = 17. A rank above 7 would spill into the suit bits.
			return (byte) ((suit << 3) | rank);
		}

		public byte BUILD_GET_RANK(byte build)
		{
			// Reverses the packing: 17 & 7 = 1.
			return (byte) (build & 0x07);
		}

		public byte BUILD_GET_SUIT(byte build)
		{
			// (17 >> 3) & 7 = 2.
			return (byte) ((build >> 3) & 0x07);
		}

		public int cardsRandom(int min, int max)
		{
			return cardsProcs.procRandom(min, max);
		}

		public int cardsGetLength(int x, int y)
		{
			return cardsVector.vectorGetLength(x, y);
		}


		public byte cardsCardToIndex(byte rank, byte suit)
		{
			// Out-of-range ranks become 1 and suits above 7 become hearts, so the result stays
			// within 0..103.
			if (rank < 1 || rank > 13)
				rank = 1;

			rank--;

			if (suit < 0 || suit > 7)
				suit = SUIT_HEART;

			// Example: rank 12 of suit 2 gives 11 + 26 = 37.
			rank += (byte) (suit * 13);

			return (byte) rank;
		}

		public byte cardsIndexToRank(byte index)
		{
			byte 	suit;
			byte 	rank;

			// NO_CARD reads as card 0 and indices past the live count read as the last card, so
			// callers always get a rank from 1 to 13.
			if (index == NO_CARD)
				index = 0;
			else if (index >= cardsNumCards)
				index = (byte) (this.cardsNumCards - 1);

			// Example: index 37 gives suit 2 and rank 37 - 26 + 1 = 12; index 60, in the second
			// deck, gives suit 4 and rank 9.
			suit	= (byte) (index / 13);
			rank 	= (byte) (index - (suit * 13) + 1);

			return rank;
		}

		public byte cardsIndexToSuit(byte index)
		{
			byte 	suit;

			if (index == NO_CARD)
				index = 0;
			else if (index >= cardsNumCards)
				index = (byte) (this.cardsNumCards - 1);


			// Returns 0 to 7; suits 4-7 belong to the second deck.
			suit	= (byte) (index / 13);

			return suit;
		}

		///////////////
		// Math helper

		public void cards3DPointTo2D(int[] xyz)
		{
			cardsVector.vectorWorld3DToScreen(xyz);
		}

		////////////////
		// Grid system
		// Inter-conversion between grid and real world

		public void cardsGridToRealPosition(int[] pointXY)
		{
			// Grid to world, rounded to nearest: x = (gx*750 + 36)/72 + 30. Grid 72 gives 54036/72
			// = 750, plus 30 = 780, the left edge of the second column. The array is updated in
			// place; any third element is left alone.
			pointXY[0] = 
				((pointXY[0]*this.cardsCardMargX + this.cardsGridCardHalfX) / 
					GRID_CARD_X) +  
				this.cardsMarginX;

			pointXY[1] = 
				((pointXY[1]*this.cardsCardMargY + this.cardsGridCardHalfY) / 
					GRID_CARD_Y) + 
				this.cardsMarginY;
		}

		public void cardsRealToGridPosition(int[] pointXY)
		{
			// World to grid, the inverse mapping with rounding: (780 - 30)*72 + 375 = 54375, and
			// 54375/750 = 72.
			pointXY[0] = (((pointXY[0] - this.cardsMarginX) * GRID_CARD_X) + 
				this.cardsCardMargHalfX) / this.cardsCardMargX;

			pointXY[1] = (((pointXY[1] - this.cardsMarginX) * GRID_CARD_Y) + 
				this.cardsCardMargHalfY) / this.cardsCardMargY;
		}

		//////////////////
		// General Card interface

		public void cardsSetBackgroundSize(int x, int y)
		{
			int		down_sample;
			int		work;
			bool	big;

			big = false;
			// -99 for both values records the current size as the new minimum and changes nothing
			// else.
			if (x == -99 && y == -99)
			// Setting minimum size and current size
			{
				cardsBackgroundMinX	= cardsBackgroundX;
				cardsBackgroundMinY	= cardsBackgroundY;
			}
			else
			// Setting background size
			{
				// A width above 1 is taken as is, in world units. Otherwise the width is converted
				// to grid units, moved up 6 for a value of 1, down 6 for a negative value, left
				// unchanged for 0, and converted back. Example: 5280 gives (5250*72 + 375)/750 =
				// 504, which becomes 510 after the step, then 382536/72 = 5313, plus 30 = 5343.
				if (x > 1)
				{
					cardsBackgroundX	= x;
				}
				else
				{
					// Get down sampled background size
					down_sample		= cardsScale(cardsBackgroundX - cardsMarginX, 
											GRID_CARD_X, cardsCardMargX);

					// Step the size up or down
					if (x > 0)
						down_sample += 6;
					else if (x < 0)
						down_sample -= 6;

					// Scale back up and add the margin
					cardsBackgroundX	= 
						cardsScale(cardsCardMargX, down_sample, GRID_CARD_X) + cardsMarginX;
				}

				// Height works the same way, with steps of 5 grid units (half a card step).
				if (y > 1)
				{
					cardsBackgroundY	= y;
				}
				else
				{
					// Get down sampled background size
					work		= cardsScale(cardsBackgroundY - cardsMarginY, 
									GRID_CARD_Y, cardsCardMargY);

					// Step the size up or down
					if (y > 0)
						work += 5;
					else if (y < 0)
						work -= 5;

					// Scale back up and add the margin
					cardsBackgroundY	= 
						cardsScale(cardsCardMargY, work, GRID_CARD_Y) + cardsMarginY;
				}

				// Clamp: a width below the recorded minimum is raised to it, and one above three
				// times the minimum is cut to that. Height is clamped the same way next.
				if (!big && cardsBackgroundX < cardsBackgroundMinX)
					cardsBackgroundX = cardsBackgroundMinX;
				else if (cardsBackgroundX < 100)
					cardsBackgroundX = 100;
				else if (cardsBackgroundX > cardsBackgroundMinX * 3)
					cardsBackgroundX = cardsBackgroundMinX * 3;

				if (!big && cardsBackgroundY < cardsBackgroundMinY)
					cardsBackgroundY = cardsBackgroundMinY;
				else if (cardsBackgroundY < GRID_CARD_Y)
					cardsBackgroundY = GRID_CARD_Y;
				else if (cardsBackgroundY > cardsBackgroundMinY * 3)
					cardsBackgroundY = cardsBackgroundMinY * 3;
			}
		}

		public void cardsGetBackgroundSize(int[] sizeXY)
		{
			sizeXY[0] = cardsBackgroundX;
			sizeXY[1] = cardsBackgroundY;
		}

		public void cardsGetMinBackgroundSize(int[] sizeXY)
		{
			sizeXY[0] = cardsBackgroundMinX;
			sizeXY[1] = cardsBackgroundMinY;
		}

		public void cardsGetCardSize(int[] sizeXY)
		{
			sizeXY[0] = cardsCardX;
			sizeXY[1] = cardsCardY;
		}

		public void cardsGetMarginSize(int[] sizeXY)
		{
			sizeXY[0] = cardsMarginX;
			sizeXY[1] = cardsMarginY;
		}

		public void cardsSetBoardSize(int minX, int minY, int recommendX, int recommendY)
		{
			// Starts a new layout: hides the button and starts the deal countdown, muting sounds
			// and shadows for the next few quiet ticks.
			cardsIsButton = false;
			cardsDoingDeal = 4;

			// minX/minY and recommendX/recommendY are in grid units, and each is turned into world
			// units with the same rounding as cardsGridToRealPosition. The current size is set
			// without clamping.
			cardsBackgroundMinX = cardsScale(cardsCardMargX, minX, GRID_CARD_X) +
									cardsMarginX;
			cardsBackgroundMinY = cardsScale(cardsCardMargY, minY, GRID_CARD_Y) +
									cardsMarginY;
			cardsBackgroundX = cardsScale(cardsCardMargX, recommendX, GRID_CARD_X) +
									cardsMarginX;
			cardsBackgroundY = cardsScale(cardsCardMargY, recommendY, GRID_CARD_Y) +
									cardsMarginY;
		}

		public void cardsSetCardPosition(int delayTime, int left, int top,
			 byte cardIndex, int refreshOption)
		{
			byte[]	cardArray;

			// left and top are in grid units. A NO_CARD or out-of-range index is ignored.
			if (cardIndex == NO_CARD || cardIndex >= cardsNumCards)
				return;

			// A real move or flip first folds any open fan back. The fold itself calls back here
			// with ANIMATE3 only, so it does not enter this branch again.
			if ((refreshOption & (REFRESH_ANIMATE | REFRESH_FLIP))
					!= 0)
			{
				cardsFanOutCards((byte) NO_CARD, false);
			}

			// An ANIMATE3 request for a card already in a styled animation is dropped, so folding
			// a fan cannot cut short a card's arc. With no other animate bit left, the target is
			// then set directly and the running animation heads for it.
			if ((refreshOption & REFRESH_ANIMATE3) != 0)
			{
				if (cardsCards[cardIndex].animDistance != 0 &&
					cardsCards[cardIndex].animStyle)
				{
					refreshOption &= ~REFRESH_ANIMATE3;
				}
			}


			if ((refreshOption & (REFRESH_ANIMATE | REFRESH_ANIMATE2 | REFRESH_ANIMATE3))
					!= 0)
			{
				// cardsAnimateCards takes a NO_CARD-terminated array, which here holds just this
				// card.
				cardArray		= new byte[2];
				bool	flip;

				if ((refreshOption & REFRESH_FLIP) != 0)
					flip = true;
				else
					flip = false;
				
				cardArray[0] = cardIndex;
				cardArray[1] = NO_CARD;

				// Both switches are set back to true after the call, so they affect this one move
				// only.
				if ((refreshOption & REFRESH_ANIMATE3) != 0)
					cardsAnimWithStyle = false;

				if ((refreshOption & (REFRESH_ANIMATE2 | REFRESH_ANIMATE3)) != 0)
					cardsAnimToFront = false;

				// A delay postpones the start tick of this animation only.
				if (delayTime != 0)
					this.cardsAnimDelayTime = delayTime;
				cardsAnimateCards(cardArray, 
					cardsProcs.procGetValue(gameEngine.REQUEST_CURRENT_TIME),
					left, top,
							0, flip, false);
				this.cardsAnimDelayTime = 0;
				cardsAnimToFront = true;
				cardsAnimWithStyle = true;
			}
			else
			{
				// Instant move: sets the position, depth 0, an optional flip, and recomputes the
				// centre offset for the card's place.
				cardsCards[cardIndex].cardPosX = left;
				cardsCards[cardIndex].cardPosY = top;
				cardsCards[cardIndex].cardPosZ = 0;

				if ((refreshOption & REFRESH_FLIP) != 0)
					cardsCards[cardIndex].faceUp = !cardsCards[cardIndex].faceUp;

				cardsCardCalcRotation(cardIndex);
				cardsRefreshNeeded = true;
			}
		}
		
		public void cardsGetCardPosition(int[] pointXY, byte cardIndex, 
			int getRealPos)
		{
			if (cardIndex == NO_CARD || cardIndex >= cardsNumCards)
				return;

			// getRealPos 0 returns grid units and 1 returns world units. 2 returns the live
			// animated position in world units if the card is moving, and world units otherwise. A
			// bad index leaves the array untouched.
			if (getRealPos == 2 && cardsCards[cardIndex].animDistance != 0)
			{
				pointXY[0] = cardsCards[cardIndex].animCurPosX;
				pointXY[1] = cardsCards[cardIndex].animCurPosY;
			}
			else
			{
				pointXY[0] = cardsCards[cardIndex].cardPosX;
				pointXY[1] = cardsCards[cardIndex].cardPosY;

				if (getRealPos != 0)
					cardsGridToRealPosition(pointXY);
			}
		}

		public void cardsSetCardPlace(byte cardPlace, byte cardIndex)
		{
			if (cardIndex == NO_CARD || cardIndex >= cardsNumCards)
				return;

			cardsCards[cardIndex].cardPlace = cardPlace;
		}

		public byte cardsGetCardPlace(byte cardIndex)
		{
			// An invalid card reports place 0.
			if (cardIndex == NO_CARD || cardIndex >= cardsNumCards)
				return CARDS_PLACE_NORMAL;

			return cardsCards[cardIndex].cardPlace;
		}

		public void cardsSetCardFaceDir(bool faceUp, byte cardIndex, 
			int refreshOption)
		{
			if (cardIndex == NO_CARD || cardIndex >= cardsNumCards)
				return;

			// Option 3 animates a flip where the card stands, using ANIMATE|FLIP. It toggles the
			// card and ignores faceUp.
			if (refreshOption == 3)
			{
				int[]	pointXY;

				pointXY = new int[3];

				cardsGetCardPosition(pointXY, cardIndex, 0);
				cardsSetCardPosition(0, pointXY[0], pointXY[1], cardIndex, 
					REFRESH_ANIMATE | REFRESH_FLIP);
			}
			else
			{
				// Option 2 and a running deal countdown stay silent. The flip sound otherwise
				// plays even when the card already faces the requested way.
				if (refreshOption != 2 && this.cardsDoingDeal == 0)
					cardsProcs.procPlaySound(gameEngine.SOUND_CARD_FLIP);

				if (cardsCards[cardIndex].faceUp != faceUp)
				{
					cardsCards[cardIndex].faceUp = faceUp;
					cardsRefreshNeeded = true;
				}
			}
		}

		public bool cardsGetCardFaceDir(byte cardIndex)
		{
			// An invalid card reads as face-up.
			if (cardIndex == NO_CARD || cardIndex >= cardsNumCards)
				return true;

			return cardsCards[cardIndex].faceUp;
		}

		public void cardsSetCardHilite(bool hilite, byte cardIndex)
		{
			if (cardIndex == NO_CARD || cardIndex >= cardsNumCards)
				return;

			if (cardsCards[cardIndex].hilited != hilite)
			{
				cardsCards[cardIndex].hilited = hilite;
				cardsRefreshNeeded = true;
			}
		}

		public bool cardsGetCardHilite(byte cardIndex)
		{
			// An invalid card reads as not highlighted.
			if (cardIndex == NO_CARD || cardIndex >= cardsNumCards)
				return false;

			return cardsCards[cardIndex].hilited;
		}
		
		public void cardsSetCardVisible(bool visible, byte cardIndex)
		{
			if (cardIndex == NO_CARD || cardIndex >= cardsNumCards)
				return;

			if (cardsCards[cardIndex].visible != visible)
			{
				cardsCards[cardIndex].visible = visible;
				cardsRefreshNeeded = true;
			}
		}

		public bool cardsGetCardVisible(byte cardIndex)
		{
			// An invalid card reads as visible.
			if (cardIndex == NO_CARD || cardIndex >= cardsNumCards)
				return true;

			return cardsCards[cardIndex].visible;
		}

		public void cardsSetPlacePosition(int posX, int posY, int posZ, byte placeIndex)
		{
			// placeIndex is not range-checked. Cards resting on the place get their centre offsets
			// recomputed, because those depend on the place's position.
			cardsPlaces[placeIndex].placePosX = posX;
			cardsPlaces[placeIndex].placePosY = posY;
			cardsPlaces[placeIndex].placePosZ = posZ;

			for (byte i = 0; i < cardsNumCards; i++)
			{
				if (cardsCards[i].cardPlace == placeIndex)
					cardsCardCalcRotation(i);
			}
		}

		public void cardsGetPlacePosition(int[] posXYZ, byte placeIndex, bool getRealPos)
		{
			// X and Y are in grid units unless getRealPos asks for world units; Z is returned as
			// stored.
			posXYZ[0] = cardsPlaces[placeIndex].placePosX;
			posXYZ[1] = cardsPlaces[placeIndex].placePosY;
			posXYZ[2] = cardsPlaces[placeIndex].placePosZ;
			
			if (getRealPos)
				cardsGridToRealPosition(posXYZ);
		}

		public void cardsSetPlaceAngle(int angleX, int angleY, int angleZ, byte placeIndex)
		{
			// Changing the angle re-derives the Z angle and centre offset of each card resting on
			// the place.
			cardsPlaces[placeIndex].placeAngleX = angleX;
			cardsPlaces[placeIndex].placeAngleY = angleY;
			cardsPlaces[placeIndex].placeAngleZ = angleZ;

			for (byte i = 0; i < cardsNumCards; i++)
			{
				if (cardsCards[i].cardPlace == placeIndex)
					cardsCardCalcRotation(i);
			}
		}

		public void cardsGetPlaceAngle(int[] angleXYZ, byte placeIndex)
		{
			angleXYZ[0] = cardsPlaces[placeIndex].placeAngleX;
			angleXYZ[1] = cardsPlaces[placeIndex].placeAngleY;
			angleXYZ[2] = cardsPlaces[placeIndex].placeAngleZ;
		}

		public void cardsSetPlaceVisible(bool visible, byte placeIndex)
		{
			cardsPlaces[placeIndex].visible = visible;
		}

		public bool cardsGetPlaceVisible(byte placeIndex)
		{
			return cardsPlaces[placeIndex].visible;
		}
		
		public void cardsSetPlaceType(byte type, byte placeIndex)
		{
			cardsPlaces[placeIndex].type = type;
		}

		public byte cardsGetPlaceType(byte placeIndex)
		{
			return cardsPlaces[placeIndex].type;
		}
		
		public void cardsSetPlaceBuild(byte buildType, byte placeIndex)
		{
			cardsPlaces[placeIndex].buildType = buildType;
		}

		public byte cardsGetPlaceBuild(byte placeIndex)
		{
			return cardsPlaces[placeIndex].buildType;
		}
		
		public byte cardsDeckToCardIndex(byte deckIndex)
		{
			// Maps stacking position to card index through cardsCardOrder; cardsCardToDeckIndex
			// below is the inverse, through each card's deckIndex.
			if (deckIndex == NO_CARD || deckIndex >= cardsNumCards)
				return NO_CARD;

			return cardsCardOrder[deckIndex];
		}

		public byte cardsCardToDeckIndex(byte cardIndex)
		{
			if (cardIndex == NO_CARD || cardIndex >= cardsNumCards)
				return NO_CARD;

			return cardsCards[cardIndex].deckIndex;
		}

		public byte cardsPointToDeckIndex(int x, int y)
		{
			int[]	pointXY;
			int		left, top;
			int		right, bottom;
			int		cardWidth, cardHeight;
			int		angleZ;
			int		rotX, rotY;

			// A deck index picked by a press on an open fan is returned once and then cleared, so
			// the hit uses the card recorded before the fan folded.
			if (cardsFanDeckIndex != NO_FAN)
			{
				byte deckIndex = cardsFanDeckIndex;

				cardsFanDeckIndex = NO_FAN;
				return deckIndex;
			}

			// x and y are world coordinates. The same scratch array is reused for the card size,
			// the bounds and the rotated point.
			pointXY = new int[3];

			// Get card size

			cardsGetCardSize(pointXY);
			cardWidth	= pointXY[0];
			cardHeight	= pointXY[1];
			
			// Loop card deck from top to bottom

			for (int i = cardsNumCards - 1; i >= 0; i--)
			{
				// Walks from the top of the stack downward, so the first hit is the card drawn on
				// top.
				byte deckIndex	= (byte) i;
				byte cardIndex	= cardsDeckToCardIndex(deckIndex);
				
				// Get card bounds

				cardsGetCardPosition(pointXY, cardIndex, 1);
				left = pointXY[0];
				top	 = pointXY[1];
				right = left + cardWidth;
				bottom = top +cardHeight;

				if (cardsGetCardVisible(cardIndex))
				{
					
					// Only the place's Z angle is undone; X and Y tilts are not considered by the
					// hit test.
					angleZ = cardsPlaces[cardsCards[cardIndex].cardPlace].placeAngleZ;
					// If card hasn't rotated, it's easy

					if (angleZ == 0)
					{
						pointXY[0] = x;
						pointXY[1] = y;
					}
					else
					// Make card's origin the place's origin, then reverse
					// rotate mouse's coordinates around place origin
					{
						// The pivot is the place origin plus half a card, in world units. The
						// mouse point is rotated back by -angleZ so it can be tested against the
						// card's unrotated rectangle.
						cardsGetPlacePosition(pointXY, 
							cardsCards[cardIndex].cardPlace, true);
						rotX = pointXY[0] + cardWidth/2;
						rotY = pointXY[1] + cardHeight/2;

						pointXY[0] = x;
						pointXY[1] = y;

						cardsVector.vector2DCenterRotate(pointXY, rotX, rotY, -angleZ);
					}

					// If we've hit a card, return it's deck index

					if (pointXY[0] >= left && pointXY[0] < right &&
							pointXY[1] >= top && pointXY[1] < bottom)
					{
						return deckIndex;
					}
				}
			}

			// Mouse is over no cards

			return NO_CARD;
		}



		public int cardsGetNumCardsUsed()
		{
			return cardsNumCards;
		}

		public void cardsShuffleDeck(int x, int y, byte numDecks)
		{
			bool[] 				cardUsed = new bool[CARDS_NUM_CARDS];
			byte				card;
			byte				cardIndex;
			byte				deckIndex;
			cards.cardsUndoDef	nextUndo;

			// Folds any fan first, so no card keeps a temporary fanned position.
			cardsFanOutCards(NO_CARD, false);

			// Shuffling discards the whole undo history. From the newest level back to the oldest,
			// each level's cards are cleared and its links cut, leaving cardsUndoCur null.
			if (cardsUndoCur != null)
			{
				while (cardsUndoCur.next != null)
					cardsUndoCur = cardsUndoCur.next;
			
				while (cardsUndoCur != null)
				{
					for (int i = 0; i < cardsNumCards; i++)
					{
						cardsUndoCur.theCards[i] = null;
					}

					nextUndo = cardsUndoCur.prev;

					cardsUndoCur.prev = null;
					cardsUndoCur.next = null;
					cardsUndoCur = nextUndo;
				}
			}

			// Only one or two decks are supported; other counts are clamped.
			if (numDecks < 1)
				numDecks = 1;
			else if (numDecks > 2)
				numDecks = 2;

			// From here on, 52 or 104 cards are live.
			cardsNumCards = (byte) (numDecks * 52);

			// Now actually place the cards

			cardsProcs.procPlaySound(gameEngine.SOUND_MUTE_ON);

			// Resets every live card to a visible, face-down, unhighlighted pile at (x, y) in grid
			// units on place 0, with the Z angle of place 100. The loop sits between the
			// SOUND_MUTE_ON and SOUND_MUTE_OFF requests.
			for (card = 0; card < cardsNumCards; card++)
			{
				cardsSetCardVisible(true, card);
				cardsSetCardFaceDir(false, card, 0);
				cardsSetCardHilite(false, card);
				cardsSetCardPosition(0, x, y, card, 0);
				cardsSetCardPlace(CARDS_PLACE_NORMAL, card);
				cardsCards[card].cardPosZ	= 0;
				cardsCards[card].cardAngleX	= 0;
				cardsCards[card].cardAngleY	= 0;
				cardsCards[card].cardAngleZ = cardsPlaces[100].placeAngleZ;
			}

			cardsProcs.procPlaySound(gameEngine.SOUND_MUTE_OFF);


			for (card = 0; card < cardsNumCards; card++)
				cardUsed[card] = false;

			// Builds a random permutation by rejection: for each stacking position, card indices
			// are drawn until an unused one turns up, which is then recorded both in
			// cardsCardOrder and in the card's deckIndex. The last positions take more draws on
			// average because few unused cards remain.
			for (deckIndex = 0; deckIndex < cardsNumCards; deckIndex++)
			{
				do 
				{
					cardIndex = (byte) 
						cardsProcs.procRandom(0, cardsNumCards - 1);
				}
				while (cardUsed[cardIndex]);

				cardsCardOrder[deckIndex] = cardIndex;
				cardsCards[cardIndex].deckIndex = deckIndex;
				cardUsed[cardIndex] = true;
			}

			cardsProcs.procPlaySound(gameEngine.SOUND_SHUFFLE);
		}

		public void cardsShuffleDeckPortion(byte[] cardArray)
		{
			byte[]		cardShuffled;
			byte		numCards;
			byte		pick;
			byte		i;

			// cardArray holds card indices ended by NO_CARD; the count excludes the terminator.
			numCards = 0;
			while (cardArray[numCards] != NO_CARD)
				numCards++;

			if (numCards == 0)
				return;

			cardShuffled = new byte[CARDS_NUM_CARDS];

			i = 0;
			// Draws random slots until one still holds a card, moves that card to the shuffled
			// list and blanks the slot with NO_CARD. The loop runs once per card.
			do
			{
				do
				{
					pick = (byte) cardsProcs.procRandom(0, (int) numCards - 1);
				}
				while (cardArray[pick] == NO_CARD);

				cardShuffled[i] = cardArray[pick];
				cardArray[pick] = NO_CARD;
				i++;
			}
			while (i < numCards);

			// Writes the shuffled order back over the same slots; the terminator after them is
			// untouched.
			for (i = 0; i < numCards; i++)
				cardArray[i] = cardShuffled[i];

			cardsProcs.procPlaySound(gameEngine.SOUND_SHUFFLE);

			// Starts the deal countdown so the moves that follow are silent and shadowless.
			cardsDoingDeal = 4;
		}

		public void cardsMoveCardInDeck(byte deckIndex, byte beforeIndex)
		{
			byte	savedCard;

			// Moves the card at deckIndex so that it ends up just below the card that was at
			// beforeIndex; a beforeIndex equal to cardsNumCards puts it on top. Asking for its own
			// slot, or the slot just above it, changes nothing.
			if (beforeIndex == deckIndex || beforeIndex == deckIndex + 1)
				return;

			savedCard = cardsCardOrder[deckIndex];

			// Moving down: the cards from beforeIndex to deckIndex-1 shift up by one. Example with
			// deckIndex 5 and beforeIndex 2: entries 4, 3 and 2 move to 5, 4 and 3, and the saved
			// card lands at 2.
			if (beforeIndex < deckIndex)
			{				
				for (byte i = deckIndex; i > beforeIndex; i--)
				{
					cardsCardOrder[i] = cardsCardOrder[i - 1];
					// Each shifted card's deckIndex is rewritten so it stays the inverse of
					// cardsCardOrder.
					cardsCards[cardsCardOrder[i]].deckIndex = i;
				}

				cardsCardOrder[beforeIndex] = savedCard;
				cardsCards[savedCard].deckIndex = beforeIndex;
			}
			else
			{
				// Moving up: the target slot drops by one, because the moved card leaves a gap
				// below it. Example with deckIndex 2 and beforeIndex 5: entries 3 and 4 move to 2
				// and 3, and the saved card lands at 4.
				beforeIndex--;

				for (byte i = deckIndex; i < beforeIndex; i++)
				{
					cardsCardOrder[i] = cardsCardOrder[i + 1];
					cardsCards[cardsCardOrder[i]].deckIndex = i;
				}

				cardsCardOrder[beforeIndex] = savedCard;
				cardsCards[savedCard].deckIndex = beforeIndex;
			}
		}

		public void cardsDisplayButton(int gridX, int gridY)
		{
			// gridX and gridY are in grid units. The button stays until cardsSetBoardSize clears
			// cardsIsButton.
			cardsButtonX = gridX;
			cardsButtonY = gridY;
			cardsIsButton = true;
		}

		public bool cardsPointInButton(int pointX, int pointY, int gridX, int gridY)
		{
			int[]		pointXY;	

			pointXY = new int[3];

			// Converts the button's grid origin to world units and tests the point against a
			// card-sized rectangle, inclusive on the top and left edges and exclusive on the
			// bottom and right.
			pointXY[0] = gridX;
			pointXY[1] = gridY;
			cardsGridToRealPosition(pointXY);

			if (pointX < pointXY[0] || pointX >= pointXY[0] + cardsCardX ||
				pointY < pointXY[1] || pointY >= pointXY[1] + cardsCardY)
			{
				return false;
			}
			else
			{
				return true;
			}
		}

		public void cardsDrawSpeechBalloon(int[] bounds, int[] buttonRect,
			bool hiliteButton)
		{
			// The balloon image goes into bounds. When a button rectangle is given, a second
			// procGetImage call draws it with variant 1 if highlighted and 0 otherwise.
			cardsProcs.procGetImage(gameEngine.IMAGE_BALLOON, 0, bounds);
			if (buttonRect != null)
				cardsProcs.procGetImage(gameEngine.IMAGE_NONE, hiliteButton ? 1 : 0, buttonRect);
		}

		///////////////////
		// class methods

		public void cardsDoRender()
		{
			byte				theIndex;
			byte				nextIndex;
			bool				hitRev;
			// Which places get drawn. Outside help mode, a place covered by a resting card is
			// skipped; in help mode every visible place is drawn.
			bool[]				placeRender	= new bool[CARDS_NUM_CARDS];

			// Draw background
			cardsRenderBackground();

			// Batch card elements

			cardsVector.vectorRenderPolysBegin();

			// Draw card places

			for (theIndex = 0; theIndex < CARDS_NUM_CARDS; theIndex++)
				placeRender[theIndex] = cardsPlaces[theIndex].visible;

			// Only cards at rest hide their place, so a card in flight leaves its place showing.
			if (!cardsHelpOn)
				for (int i = 0; i < cardsNumCards; i++)
				{
					theIndex = cardsDeckToCardIndex((byte) i);

					if (cardsCards[theIndex].animDistance == 0)
						placeRender[(int) cardsCards[theIndex].cardPlace] = false;
				}
			
			// Crib boards are held back here and drawn after the cards.
			for (theIndex = 0; theIndex < CARDS_NUM_CARDS; theIndex++)
			{
				if (placeRender[theIndex] &&
					cardsPlaces[theIndex].type != PLACE_TYPE_CRIB)
				{
					cardsRenderCard(theIndex, true);
				}
			}

			// Button goes on top of the places

			cardsRenderButton();

			// Render cards

			if (!cardsHelpOn)
				for (int i = 0; i < cardsNumCards; i++)
				{
					theIndex = cardsDeckToCardIndex((byte) i);

					// The fan indicator goes down just before the lowest fanned card, so the
					// fanned cards cover it.
					if (theIndex == cardsFanBottomCard)
						cardsRenderFanIndicator();

					// 127 is NO_CARD: the top card has no card above it.
					if (i < cardsNumCards - 1)
						nextIndex = cardsDeckToCardIndex((byte) (i + 1));
					else
						nextIndex = 127;

					// Skip cards animating with style, cards exactly covered
					// by the next card and the revealed card

					if (cardsCards[theIndex].animDistance != 0 &&
						cardsCards[theIndex].animStyle &&
						cardsCards[theIndex].sound == 0)
					{
						// Styled animations that have started (no sound still pending) are drawn
						// in a later pass above the shadows. Ones still waiting for a delayed
						// start are drawn here, at their start pose.
						hitRev = true;
					}
					else if (nextIndex != NO_CARD &&
						cardsCards[nextIndex].visible &&
						cardsCards[nextIndex].animDistance == 0 &&
						cardsCards[theIndex].cardPosX ==
						cardsCards[nextIndex].cardPosX &&
						cardsCards[theIndex].cardPosY ==
						cardsCards[nextIndex].cardPosY)
					{
						// A resting, visible card directly above in the stack at the same grid
						// spot hides this one completely.
						hitRev = true;
					}
					else if (theIndex == cardsRevealIndex)
					{
						// The revealed card is drawn last of all.
						hitRev = true;
					}
					else
					{
						hitRev = false;
					}

					if (!hitRev)
						cardsRenderCard(theIndex, false);
				}

			// Help arrows

			if (cardsHelpOn)
				cardsRenderArrows(cardsProcs.procGetValue(gameEngine.REQUEST_CURRENT_TIME));

			// Crib boards go over the cards

			for (theIndex = 0; theIndex < CARDS_NUM_CARDS; theIndex++)
			{
				if (placeRender[theIndex] &&
					cardsPlaces[theIndex].type == PLACE_TYPE_CRIB)
				{
					cardsRenderCard(theIndex, true);
				}
			}
			
			// Shadow

			if (cardsShadowsOn)
			{
				// With help on, only the parent's pass 3 runs. Without help, pass 3 runs and then
				// the started styled animations are drawn again as flat shadows. During a deal
				// countdown neither happens.
				if (cardsDoingDeal == 0 && cardsHelpOn)
				{
					// Fake parent into shadow pass bounds calculations

					cardsParent.game3DRender(3);
				}
				else if (cardsDoingDeal == 0)
				{
					// Fake parent into shadow pass bounds calculations

					cardsParent.game3DRender(3);

					// Do shadows

					cardsDrawingShadows = true;

					for (int i = 0; i < cardsNumCards; i++)
					{
						theIndex = cardsDeckToCardIndex((byte) i);

						if (cardsCards[theIndex].animDistance != 0 &&
							cardsCards[theIndex].animStyle &&
							cardsCards[theIndex].sound == 0)
						{
							cardsRenderCard(theIndex, false);
						}
					}

					cardsDrawingShadows = false;
				}
			}
			
			// Completely animating cards

			if (!cardsHelpOn)
				for (int i = 0; i < cardsNumCards; i++)
				{
					theIndex = cardsDeckToCardIndex((byte) i);

					// Same selection as the skip in the card pass, drawn here above the shadows;
					// the revealed card still waits for its own pass.
					if (cardsCards[theIndex].animDistance != 0 &&
						cardsCards[theIndex].animStyle &&
						cardsCards[theIndex].sound == 0 &&
						theIndex != cardsRevealIndex)
					{
						cardsRenderCard(theIndex, false);
					}
				}

			// A card doin' some peakin'

			if (cardsRevealIndex != NO_SCORE)
				cardsRenderCard(cardsRevealIndex, false);

			// One last batch flush to
			// avoid potential texture crosstalk

			if (cardsParent.gameGetPreference(gameEngine.GAME_PREF_FRAME_CARDS))
			{
				// With the GAME_PREF_FRAME_CARDS preference, the batch is flushed and reopened
				// before the parent's custom rendering.
				cardsVector.vectorRenderPolysEnd();
				cardsVector.vectorRenderPolysBegin();
			}
			
			// Let child deal with custom rendering

			cardsParent.game3DRender(2);

			// Flush any final polys

			cardsVector.vectorRenderPolysEnd();
		}

		public void cardsAnimateCards(byte[] cardArray, int theTime,
			int moveX, int moveY, byte trackMouse, bool flipCards,
			bool doAnimEndProc)
		{
			int[] point = new int[3];
			int x, y;
			int		i;
			bool	wasUnderPrev;

			// trackMouse 98 behaves like 0, except that it forces the animation even when the
			// cards neither move nor flip.
			if (trackMouse == 98)
			{
				trackMouse = 0;
				wasUnderPrev = true;
			}
			else
			{
				wasUnderPrev = false;
			}

			// Any other nonzero trackMouse starts a drag. moveX and moveY are then the mouse's
			// world position, and each card stores its offset from it so the group keeps its shape
			// under the pointer.
			if (trackMouse != 0)
			{
				cardsMouseAnimCardArray = cardArray;
				cardsMouseAnimEndProc = doAnimEndProc;

				// Save stuff off

				for (i = 0; cardArray[i] != NO_CARD; i++)
				{
					point[0] = cardsCards[cardArray[i]].cardPosX;
					point[1] = cardsCards[cardArray[i]].cardPosY;
					cardsGridToRealPosition(point);

					cardsCards[cardArray[i]].animPosX = point[0] - moveX;
					cardsCards[cardArray[i]].animPosY = point[1] - moveY;
					cardsCards[cardArray[i]].animPosZ = cardsCards[cardArray[i]].cardPosZ;
					// -1 marks the card as following the mouse; cardsIdle keeps calling
					// cardsCardAnimIdle with the mouse position until the drop.
					cardsCards[cardArray[i]].animDistance = -1;
					cardsCards[cardArray[i]].animStyle = true;
					
					cardsCardAnimIdle(0, moveX, moveY, cardArray[i]);
				}

				// 99 ends the drag at once with a synthetic drop, which still goes through the
				// game's legality check.
				if (trackMouse == 99)
				{
					cardsClickUp(-1, 0, 0, 0, 0, false);
				}
			}
			else
			{
				// See what distance needs to be moved

				cardsGetCardPosition(point, cardArray[0], 0);
				// Otherwise moveX and moveY are the grid target of the first card, and the other
				// cards move by the same delta so their spacing is kept. A negative target instead
				// sets that coordinate directly on every card.
				x = moveX - point[0];
				y = moveY - point[1];
				point = null;

				// Skip if animation doesn't move

				if (!cardsDoingMouseUp && x == 0 && y == 0 &&
					!flipCards && !wasUnderPrev)
				{
					// Nothing to do for a card that neither moves nor flips, unless this is a drop
					// or trackMouse was 98.
					return;
				}

				// Desired sound

				if (cardsAnimWithStyle)
				{
					// Only the first card carries the sound, so a group makes one sound: a flip
					// sound for a flip in place, a move sound otherwise. Unstyled moves do not set
					// one.
					if (!cardsDoingMouseUp && x == 0 && y == 0 && flipCards)
						cardsCards[cardArray[0]].sound = CARDS_SOUND_FLIP;
					else
						cardsCards[cardArray[0]].sound = CARDS_SOUND_MOVE;
				}

				// Find out if we should move backwards to
				// avoid overlap

				bool	backwards;

				backwards = false;

				// Cards are lifted to the top of the stack one at a time, so the last one handled
				// ends on top. When the array runs from higher to lower stacking positions it is
				// walked from the end, so either way the group keeps its previous relative order.
				if (cardArray[1] != NO_CARD &&
					cardsCardToDeckIndex(cardArray[0]) >
					cardsCardToDeckIndex(cardArray[1]))
				{
					backwards = true;
				}

				if (backwards)
				{
					// Finds the last card before the terminator.
					for (i = 0; cardArray[(i + 1)] != NO_CARD; i++)
					{
					}

					for (; i >= 0; i--)
					{
						// A forced drop animates straight, without the arc.
						if (cardsDoingMouseUp && cardsForcedMouseUp)
						{
							cardsCards[cardArray[i]].animStyle = false;
						}
						else
						{
							cardsCards[cardArray[i]].animStyle = cardsAnimWithStyle;
						}

						// animTick is the start tick; a delay set by cardsSetCardPosition pushes
						// it later.
						cardsCards[cardArray[i]].animTick = theTime + 
							cardsAnimDelayTime;
						// The start pose is captured before the target changes.
						cardsCardAnimPrep1(cardArray[i]);

						// Calculate move

						if (moveX < 0)
							cardsCards[cardArray[i]].cardPosX = moveX;
						else
							cardsCards[cardArray[i]].cardPosX += x;
						
						if (moveY < 0)
							cardsCards[cardArray[i]].cardPosY = moveY;
						else
							cardsCards[cardArray[i]].cardPosY += y;
						
						cardsCards[cardArray[i]].cardPosZ = 0;

						if (flipCards)
							cardsCards[cardArray[i]].faceUp = 
								!cardsCards[cardArray[i]].faceUp;

						if (cardsAnimToFront)
							cardsMoveCardInDeck(cardsCardToDeckIndex(cardArray[i]), 
								cardsNumCards);

						// Try the brand-new animation
						cardsCardAnimPrep2(cardArray[i], flipCards);
					}
				}
				else
				{
					for (i = 0; cardArray[i] != NO_CARD; i++)
					{
						if (cardsDoingMouseUp && cardsForcedMouseUp)
						{
							cardsCards[cardArray[i]].animStyle = false;
						}
						else
						{
							cardsCards[cardArray[i]].animStyle = cardsAnimWithStyle;
						}

						cardsCards[cardArray[i]].animTick = theTime + 
							cardsAnimDelayTime;
						cardsCardAnimPrep1(cardArray[i]);

						// Calculate move

						if (moveX < 0)
							cardsCards[cardArray[i]].cardPosX = moveX;
						else
							cardsCards[cardArray[i]].cardPosX += x;
						
						if (moveY < 0)
							cardsCards[cardArray[i]].cardPosY = moveY;
						else
							cardsCards[cardArray[i]].cardPosY += y;
						
						cardsCards[cardArray[i]].cardPosZ = 0;

						if (flipCards)
							cardsCards[cardArray[i]].faceUp = 
								!cardsCards[cardArray[i]].faceUp;

						if (cardsAnimToFront)
							cardsMoveCardInDeck(cardsCardToDeckIndex(cardArray[i]), 
								cardsNumCards);

						// Try the brand-new animation
						cardsCardAnimPrep2(cardArray[i], flipCards);
					}
				}

				// The mouse-up flags apply to a single call.
				cardsDoingMouseUp = false;
				cardsForcedMouseUp = false;

				// Centre offsets are recomputed after the end procedure, from each card's place as
				// it stands then; cardsCardAnimIdle eases the drawn offset toward the new value.
				if (doAnimEndProc)
					cardsParent.gameAnimEndProc(cardArray);

				// Cache rotation
				for (i = 0; cardArray[i] != NO_CARD; i++)
					cardsCardCalcRotation(cardArray[i]);
			}
		}

		public bool cardsIsCardAnimating(byte cardIndex)
		{
			if (cardIndex != NO_CARD)
			{
				if (cardsCards[cardIndex].animDistance != 0)
					return true;
				else
					return false;
			}
			else
			{
				// With NO_CARD, every live card is checked. When none is moving, the deal
				// countdown is also decremented, so polling this method paces the countdown too.
				for (cardIndex = 0; cardIndex < cardsNumCards; cardIndex++)
				{
					if (cardsCards[cardIndex].animDistance != 0)
						return true;
				}

				if (cardsDoingDeal != 0)
					cardsDoingDeal--;

				return false;
			}
		}

		public bool cardsRefreshIsNeeded()
		{
			bool		rt;
			bool		hasAnim;

			rt = cardsRefreshNeeded;
			
			// Help mode redraws every frame, plus one more frame after it is turned off.
			if (cardsHelpOn || cardsPrevHelpWasOn)
				rt = true;
			
			cardsPrevHelpWasOn = cardsHelpOn;

			if (cardsParent.gameGetAnimationOn(gameEngine.GAME_ANIM_BACKGROUND) ||
				cardsParent.gameGetAnimationOn(gameEngine.GAME_ANIM_CARD_BACK) ||
				cardsParent.gameGetAnimationOn(gameEngine.GAME_ANIM_FOUNDATION) ||
				cardsParent.gameGetAnimationOn(gameEngine.GAME_ANIM_FIRE_FLIES))
			{
				hasAnim = true;
			}
			else
			{
				hasAnim = false;
			}

			// The same applies to the four table animations: redraw while any is on, and once more
			// after the last is turned off.
			if (hasAnim || cardsPrevAnimWasOn)
				rt = true;

			cardsPrevAnimWasOn = hasAnim;

			// The flag is consumed by this call.
			cardsRefreshNeeded = false;

			return rt;
		}

		public bool cardsLocationExists(byte location)
		{
			// Each location exists when its first place is visible; the place numbers match
			// cardsPlaceLocs.
			if (location == CARD_LOC_TABLEAU)
				return cardsPlaces[0].visible;

			if (location == CARD_LOC_RESERVE)
				return cardsPlaces[80].visible;

			if (location == CARD_LOC_FOUND_BASE)
				return cardsPlaces[60].visible;

			if (location == CARD_LOC_FOUND_ABASE)
				return cardsPlaces[70].visible;
			
			if (location == CARD_LOC_WASTE)
				return cardsPlaces[101].visible;
			
			if (location == CARD_LOC_STOCK)
				return cardsPlaces[100].visible;

			return false;
		}

		public int cardsGetCursorHeight()
		{
			// While dragging: two thirds of a card width (480), the same lift cardsCardAnimIdle
			// gives dragged cards.
			if (cardsMouseAnimCardArray != null)
				return cardsCardX * 2 / 3;
			else
				return 0;
		}

		public void cardsSetShadowsOn(bool shadowsOn)
		{
			this.cardsShadowsOn = shadowsOn;
		}
		
		public bool cardsGetShadowsOn()
		{
			return this.cardsShadowsOn;
		}

		public void cardsSetHelpOn(bool helpOn)
		{
			if (GAME_SKIP_HELP_MODE)
				helpOn = false;

			this.cardsHelpOn = helpOn;
		}

		public bool cardsGetHelpOn()
		{
			return this.cardsHelpOn;
		}

		public void cardsSetPlayTo(bool[][] playToArray)
		{
			this.cardsPlayTo = playToArray;
		}

		public void cardsSetCribbageScore(byte score, bool opponent, bool appendToPrevious)
		{
			if (opponent)
			{
				// Score 0 resets: the trailing peg leaves the board (NO_SCORE) and the leading peg
				// goes to hole 0.
				if (score == 0)
				// Reset scores
				{
					cardsCribScoreOpp2	= NO_SCORE;
					cardsCribScoreOpp1	= 0;
				}
				else if (score < cardsCribScoreOpp1)
				// New brand new score
				{
					// A score below the leading peg: unless appending, the leading peg takes the
					// trailing peg's hole and the trailing peg moves to the new score.
					if (!appendToPrevious)
						cardsCribScoreOpp1 = cardsCribScoreOpp2;

					cardsCribScoreOpp2 = score;
				}
				else if (score != cardsCribScoreOpp1)
				// Another new score
				{
					// A higher score leapfrogs. Unless appending, the old leading hole becomes the
					// trailing one and the leading peg moves to the score; for example, leading 5
					// and trailing 2 with a score of 9 gives leading 9 and trailing 5. When
					// appending, only the leading peg moves. An equal score changes nothing.
					if (!appendToPrevious)
						cardsCribScoreOpp2 = cardsCribScoreOpp1;

					cardsCribScoreOpp1 = score;
				}
			}
			else
			{
				// The player's pegs follow the same rules.
				if (score == 0)
				// Reset scores
				{
					cardsCribScorePlr2	= NO_SCORE;
					cardsCribScorePlr1	= 0;
				}
				else if (score < cardsCribScorePlr1)
				// New brand new score
				{
					if (!appendToPrevious)
						cardsCribScorePlr1 = cardsCribScorePlr2;

					cardsCribScorePlr2 = score;
				}
				else if (score != cardsCribScorePlr1)
				// Another new score
				{
					if (!appendToPrevious)
						cardsCribScorePlr2 = cardsCribScorePlr1;

					cardsCribScorePlr1 = score;
				}
			}
		}

		public void cardsMakeUndo(int userData1, int userData2)
		{
			cardsUndoDef	newUndo;
			cardsUndoDef	next;
			cardsUndoDef	prev;
			int				i;

			// Two reserved userData2 values switch suppression on and off; they never create a
			// level.
			if (userData2 == 0x77776666 ||
				userData2 == 0x77776667)
			{
				if (userData2 == 0x77776667)
					cardsSupressUndo = true;
				else
					cardsSupressUndo = false;

				return;
			}
			
			if (cardsSupressUndo)
				return;

			// 999/999 arms replacement of the current level for the next real snapshot. Calls the
			// state check rejects also return without a level; otherwise every card's rotation is
			// refreshed and a duplicate top level is collapsed first.
			if (userData1 == 999 && userData2 == 999)
			{
				cardsReplacePreviousUndo = true;
				return;
			}

			// See if it it makes sense to have an undo at this point

			if (!cardsNeedsUndo(userData1, userData2))
				return;

			// Recalculate rotation data

			for (i = 0; i < cardsNumCards; i++)
				cardsCardCalcRotation((byte) i);

			// Clean up duplicates in undo file

			cardsKillDuplicateUndo();

			// If specified, don't make a new undo level and 
			// rather use the existing one

			if (cardsReplacePreviousUndo)
			{
				// Replacement is consumed here. With no level yet there is nothing to overwrite,
				// and the call ends.
				cardsReplacePreviousUndo = false;

				if (cardsUndoCur == null)
					return;
			}
			else
			{
				// Make a new undo level

				newUndo = new cardsUndoDef();

				// Initialize arrays
			
				for (i = 0; i < cardsNumCards; i++)
				{
					// Only the live card slots get records; the rest stay null.
					newUndo.theCards[i] = new cardsCardDef();
				}

				// Any redo levels after the current one are discarded, newest first, before the
				// new level is linked after the current one, so a new move ends the redo branch.
				if (cardsUndoCur != null)
				{
					next = cardsUndoCur;

					while (next.next != null)
					{
						next = next.next;
					}

					while (!((next == cardsUndoCur)))
					{
						prev = next.prev;
						next.prev = null;
						next.next = null;

						next.dispose();

						next = prev;
					}

					cardsUndoCur.next = newUndo;
					newUndo.prev = cardsUndoCur;
					newUndo.next = null;
				}
				else
				{
					newUndo.prev = null;
					newUndo.next = null;
				}

				// The new level becomes current and now holds the state on the table.
				cardsUndoCur = newUndo;
			}

			// Save current state

			cardsUndoCur.cribScorePlr1 = cardsCribScorePlr1;
			cardsUndoCur.cribScorePlr2 = cardsCribScorePlr2;
			cardsUndoCur.cribScoreOpp1 = cardsCribScoreOpp1;
			cardsUndoCur.cribScoreOpp2 = cardsCribScoreOpp2;

			cardsUndoCur.userData1	 = userData1;
			cardsUndoCur.userData2	 = userData2;

			// Snapshots every live card in full, including its back image, and clears its pending
			// sound so that restoring the level does not replay a sound.
			for (i = 0; i < cardsNumCards; i++)
			{
				cardsUndoCur.theCards[i].copyCard(cardsCards[i], false);
				cardsUndoCur.cardOrder[i]		= cardsCardOrder[i];
				cardsUndoCur.theCards[i].sound	= CARDS_SOUND_NONE;
			}

			// If the new state equals the level before it, the new level is dropped again and the
			// game is not told of a change.
			if (!cardsKillDuplicateUndo())
			{
				cardsParent.gameStateChangeNotify(false);
			}
		}

		public bool cardsDoUndo(int[] userData)
		{
			// Folds any fan first, so a later fold cannot overwrite the restored positions with
			// saved fan positions. A current level that duplicates its predecessor is also dropped
			// before stepping back.
			cardsFanOutCards((byte) NO_CARD, false);
			cardsKillDuplicateUndo();

			if (cardsUndoCur == null)
				return false;

			if (cardsUndoCur.prev == null)
				return false;

			this.cardsRefreshNeeded = true;
			// Moves to the older level and restores its crib scores, user data, stacking order and
			// card records; animTick is cleared on every card.
			cardsUndoCur	= cardsUndoCur.prev;
			cardsCribScorePlr1 = cardsUndoCur.cribScorePlr1;
			cardsCribScorePlr2 = cardsUndoCur.cribScorePlr2;
			cardsCribScoreOpp1 = cardsUndoCur.cribScoreOpp1;
			cardsCribScoreOpp2 = cardsUndoCur.cribScoreOpp2;

			if (userData != null)
			{
				userData[0] = cardsUndoCur.userData1;
				userData[1] = cardsUndoCur.userData2;
			}

			// zip, zap!
			
			for (int i = 0; i < cardsNumCards; i++)
			{
				cardsCards[i].copyCard(cardsUndoCur.theCards[i], true);

				cardsCardOrder[i]			= cardsUndoCur.cardOrder[i];
				cardsCards[i].animTick		= 0;
			}
			
			cardsParent.gameStateChangeNotify(false);

			return true;
		}

		/// <summary>
		/// Mirror of cardsDoUndo, stepping to the newer level.
		/// </summary>
		public bool cardsDoRedo(int[] userData)
		{
			cardsFanOutCards((byte) NO_CARD, false);
			cardsKillDuplicateUndo();

			if (cardsUndoCur == null)
				return false;

			if (cardsUndoCur.next == null)
				return false;

			this.cardsRefreshNeeded = true;
			cardsUndoCur	= cardsUndoCur.next;
			cardsCribScorePlr1 = cardsUndoCur.cribScorePlr1;
			cardsCribScorePlr2 = cardsUndoCur.cribScorePlr2;
			cardsCribScoreOpp1 = cardsUndoCur.cribScoreOpp1;
			cardsCribScoreOpp2 = cardsUndoCur.cribScoreOpp2;

			if (userData != null)
			{
				userData[0] = cardsUndoCur.userData1;
				userData[1] = cardsUndoCur.userData2;
			}

			// zip, zap!
			
			for (int i = 0; i < cardsNumCards; i++)
			{
				cardsCards[i].copyCard(cardsUndoCur.theCards[i], true);

				cardsCardOrder[i]			= cardsUndoCur.cardOrder[i];
				cardsCards[i].animTick		= 0;
			}
			
			cardsParent.gameStateChangeNotify(false);

			return true;
		}

		public bool cardsCanUndo()
		{
			if (cardsUndoCur == null)
				return false;

			if (cardsUndoCur.prev == null)
				return false;
			
			return true;
		}

		public bool cardsCanRedo()
		{
			if (cardsUndoCur == null)
				return false;

			if (cardsUndoCur.next == null)
				return false;
			
			return true;
		}

		public int cardsGetNumUndo()
		{
			int				cnt;
			cardsUndoDef	next;

			cnt = 0;
			if (cardsUndoCur == null)
				return cnt;

			// Counts the levels older than the current one; cardsGetNumRedo counts the newer ones.
			next = cardsUndoCur.prev;
			while (next != null)
			{
				cnt++;
				next = next.prev;
			}

			return cnt;
		}

		public int cardsGetNumRedo()
		{
			int				cnt;
			cardsUndoDef	next;

			cnt = 0;
			if (cardsUndoCur == null)
				return cnt;

			next = cardsUndoCur.next;
			while (next != null)
			{
				cnt++;
				next = next.next;
			}

			return cnt;
		}

		public bool cardsStateSave(myPrefs prefs, bool saveGameInplay)
		{
			cardsUndoDef			next;
			int						i, undoCnt, redoCnt;

			// When no game is in play, the three keys are deleted and the call succeeds.
			if (!saveGameInplay)
			{
				prefs.deletePref(cardsStrPrefOrder, true);
				prefs.deletePref(cardsStrPrefCards, true);
				prefs.deletePref(cardsStrPrefUndo, true);
				return true;
			}

			// Order block: cardsNumCards bytes, one card index per stacking position. The deck
			// count itself is not written, so loading relies on cardsNumCards already matching.
			if (!(prefs.writeBinaryBegin(cardsStrPrefOrder)))
				return false;

			for (i = 0; i < cardsNumCards; i++)
			{
				prefs.writeByte(null, cardsCardOrder[i]);
			}

			if (!(prefs.writeBinaryEnd()))
				return false;

			if (!(prefs.writeBinaryBegin(cardsStrPrefCards)))
				return false;


			// Cards block, per card: X, Y, Z, centre X/Y/Z and angles X/Y/Z as 32-bit values; then
			// place, back random, back index, blend frame and deck index as bytes; then the
			// face-up, highlight and visible flags.
			for (i = 0; i < cardsNumCards; i++)
			{
				bool		dirtyFan;
				int			fanIndex;

				dirtyFan = false;
				// A card in an open fan is saved at its pre-fan position, so the saved layout is
				// the unfanned one.
				if (cardsFanClickIndex != NO_FAN && cardsFanClickIndex != NO_SCORE)
				{
					for (fanIndex = 0; fanIndex < cardsFanNumIndexes; fanIndex++)
					{
						if (cardsFanIndexes[fanIndex] == i)
						{
							prefs.writeInt32(null, cardsFanCardX[fanIndex]);
							prefs.writeInt32(null, cardsFanCardY[fanIndex]);
							// Ends the search once the card is found.
							fanIndex = cardsFanNumIndexes;
							dirtyFan = true;
						}
					}
				}

				if (!dirtyFan)
				{
					prefs.writeInt32(null, cardsCards[i].cardPosX);
					prefs.writeInt32(null, cardsCards[i].cardPosY);
				}

				prefs.writeInt32(null, cardsCards[i].cardPosZ);
					
				prefs.writeInt32(null, cardsCards[i].cardCenterX);
				prefs.writeInt32(null, cardsCards[i].cardCenterY);
				prefs.writeInt32(null, cardsCards[i].cardCenterZ);
					
				prefs.writeInt32(null, cardsCards[i].cardAngleX);
				prefs.writeInt32(null, cardsCards[i].cardAngleY);
				prefs.writeInt32(null, cardsCards[i].cardAngleZ);

				prefs.writeByte(null, cardsCards[i].cardPlace);
				prefs.writeByte(null, cardsCards[i].backRandom);
				prefs.writeByte(null, cardsCards[i].backIndex);
				prefs.writeByte(null, cardsCards[i].backBlendNum);
				prefs.writeByte(null, cardsCards[i].deckIndex);

				prefs.writeBoolean(null, cardsCards[i].faceUp);
				prefs.writeBoolean(null, cardsCards[i].hilited);
				prefs.writeBoolean(null, cardsCards[i].visible);
			}
			
			if (!(prefs.writeBinaryEnd()))
			{
				return false;
			}

			// Undo block: the total level count and the current level's distance from the oldest,
			// then every level from oldest to newest with four score bytes, two user values, the
			// stacking order, and card records laid out as in the cards block.
			if (cardsUndoCur != null)
			{
				if (!(prefs.writeBinaryBegin(cardsStrPrefUndo)))
					return false;
			
				undoCnt = cardsGetNumUndo();
				redoCnt = cardsGetNumRedo();
			
				prefs.writeInt32(null, undoCnt + redoCnt + 1);
				prefs.writeInt32(null, undoCnt);

				next = cardsUndoCur;
				while (next.prev != null)
				{
					next = next.prev;
				}

				while (next != null)
				{
					prefs.writeByte(null, next.cribScorePlr1);
					prefs.writeByte(null, next.cribScorePlr2);
					prefs.writeByte(null, next.cribScoreOpp1);
					prefs.writeByte(null, next.cribScoreOpp2);
					prefs.writeInt32(null, next.userData1);
					prefs.writeInt32(null, next.userData2);

					for (i = 0; i < cardsNumCards; i++)
					{
						prefs.writeByte(null, next.cardOrder[i]);
					}

					for (i = 0; i < cardsNumCards; i++)
					{
						prefs.writeInt32(null, next.theCards[i].cardPosX);
						prefs.writeInt32(null, next.theCards[i].cardPosY);
						prefs.writeInt32(null, next.theCards[i].cardPosZ);
					
						prefs.writeInt32(null, next.theCards[i].cardCenterX);
						prefs.writeInt32(null, next.theCards[i].cardCenterY);
						prefs.writeInt32(null, next.theCards[i].cardCenterZ);
					
						prefs.writeInt32(null, next.theCards[i].cardAngleX);
						prefs.writeInt32(null, next.theCards[i].cardAngleY);
						prefs.writeInt32(null, next.theCards[i].cardAngleZ);

						prefs.writeByte(null, next.theCards[i].cardPlace);
						prefs.writeByte(null, next.theCards[i].backRandom);
						prefs.writeByte(null, next.theCards[i].backIndex);
						prefs.writeByte(null, next.theCards[i].backBlendNum);
						prefs.writeByte(null, next.theCards[i].deckIndex);

						prefs.writeBoolean(null, next.theCards[i].faceUp);
						prefs.writeBoolean(null, next.theCards[i].hilited);
						prefs.writeBoolean(null, next.theCards[i].visible);
					}

					next = next.next;
				}
				
				if (!(prefs.writeBinaryEnd()))
				{
					return false;
				}
			}
			else
				prefs.deletePref(cardsStrPrefUndo, true);
			
			return true;
		}

		public bool cardsStateLoad(myPrefs prefs)
		{
			cardsUndoDef			nextUndo;
			int						i, curUndoCnt, totalUndoCnt;

			// Reads as many entries as cardsNumCards currently holds. The order block is required;
			// if it is missing the load fails.
			if (prefs.readBinaryBegin(cardsStrPrefOrder))
			{
				for (i = 0; i < cardsNumCards; i++)
				{
					cardsCardOrder[i] = prefs.readByte(null, (byte) i);
				}

				if (!(prefs.readBinaryEnd()))
					return false;
			}
			else
				return false;

			// The cards block is optional. Each record is read in the order it was written, and
			// its animation fields are set to the resting pose, so nothing is in motion after a
			// load.
			if (prefs.readBinaryBegin(cardsStrPrefCards))
			{
				for (i = 0; i < cardsNumCards; i++)
				{
					cardsCards[i].cardPosX= prefs.readInt32(null, 0);
					cardsCards[i].cardPosY= prefs.readInt32(null, 0);
					cardsCards[i].cardPosZ = prefs.readInt32(null, 0);
					
					cardsCards[i].cardCenterX = prefs.readInt32(null, 0);
					cardsCards[i].cardCenterY = prefs.readInt32(null, 0);
					cardsCards[i].cardCenterZ = prefs.readInt32(null, 0);
					
					cardsCards[i].cardAngleX = prefs.readInt32(null, 0);
					cardsCards[i].cardAngleY = prefs.readInt32(null, 0);
					cardsCards[i].cardAngleZ = prefs.readInt32(null, 0);

					cardsCards[i].cardPlace = prefs.readByte(null, 0);
					cardsCards[i].backRandom = prefs.readByte(null, 0);
					cardsCards[i].backIndex = prefs.readByte(null, 0);
					cardsCards[i].backBlendNum = prefs.readByte(null, 0);
					// If the key has no data, the deck index defaults to the card's own index.
					cardsCards[i].deckIndex = prefs.readByte(null, (byte) i);

					cardsCards[i].faceUp = prefs.readBoolean(null, true);
					cardsCards[i].hilited = prefs.readBoolean(null, false);
					cardsCards[i].visible = prefs.readBoolean(null, false);

					cardsCards[i].animPosX = cardsCards[i].cardPosX;
					cardsCards[i].animPosY = cardsCards[i].cardPosY;
					cardsCards[i].animPosZ = cardsCards[i].cardPosZ;

					cardsCards[i].animCenterX = cardsCards[i].cardCenterX;
					cardsCards[i].animCenterY = cardsCards[i].cardCenterY;
					cardsCards[i].animCenterZ = cardsCards[i].cardCenterZ;

					cardsCards[i].animAngleX = cardsCards[i].cardAngleX;
					cardsCards[i].animAngleY = cardsCards[i].cardAngleY;
					cardsCards[i].animAngleZ = cardsCards[i].cardAngleZ;

					cardsCards[i].animCurPosX = cardsCards[i].cardPosX;
					cardsCards[i].animCurPosY = cardsCards[i].cardPosY;
					cardsCards[i].animCurPosZ = cardsCards[i].cardPosZ;

					cardsCards[i].animCurCenterX = cardsCards[i].cardCenterX;
					cardsCards[i].animCurCenterY = cardsCards[i].cardCenterY;
					cardsCards[i].animCurCenterZ = cardsCards[i].cardCenterZ;

					cardsCards[i].animCurAngleX = cardsCards[i].cardAngleX;
					cardsCards[i].animCurAngleY = cardsCards[i].cardAngleY;
					cardsCards[i].animCurAngleZ = cardsCards[i].cardAngleZ;

					cardsCards[i].animDistance = 0;
					cardsCards[i].animTick = 0;
					cardsCards[i].sound = CARDS_SOUND_NONE;
					cardsCards[i].animFlipping = false;
					cardsCards[i].animStyle = false;
				}

				if (!(prefs.readBinaryEnd()))
					return false;
			}

			// Any existing undo history is discarded before the saved chain is read.
			if (cardsUndoCur != null)
			{
				while (cardsUndoCur.next != null)
					cardsUndoCur = cardsUndoCur.next;
			
				while (cardsUndoCur != null)
				{
					nextUndo = cardsUndoCur.prev;

					cardsUndoCur.prev = null;
					cardsUndoCur.next = null;
					cardsUndoCur.dispose();
					cardsUndoCur = nextUndo;
				}
			}

			if (prefs.readBinaryBegin(cardsStrPrefUndo))
			{
				totalUndoCnt	= prefs.readInt32(null, 0);
				curUndoCnt		= prefs.readInt32(null, 0);

				nextUndo = null;

				// Levels are appended oldest first; the one at position curUndoCnt becomes
				// current.
				for (int j = 0; j < totalUndoCnt; j++)
				{
					cardsUndoDef tempUndo;
					
					tempUndo = new cards.cardsUndoDef();

					if (nextUndo == null)
						tempUndo.prev = null;
					else
					{
						tempUndo.prev = nextUndo;
						nextUndo.next = tempUndo;
					}

					tempUndo.next = null;
					nextUndo = tempUndo;

					if (j == curUndoCnt)
						cardsUndoCur = tempUndo;

					tempUndo.cribScorePlr1 = prefs.readByte(null, 0);
					tempUndo.cribScorePlr2 = prefs.readByte(null, 0);
					tempUndo.cribScoreOpp1 = prefs.readByte(null, 0);
					tempUndo.cribScoreOpp2 = prefs.readByte(null, 0);
					tempUndo.userData1 = prefs.readInt32(null, 0);
					tempUndo.userData2 = prefs.readInt32(null, 0);

					for (i = 0; i < cardsNumCards; i++)
					{
						tempUndo.cardOrder[i] = prefs.readByte(null, (byte) i);
					}

					for (i = 0; i < cardsNumCards; i++)
					{
						tempUndo.theCards[i] = new cardsCardDef();
					
						tempUndo.theCards[i].cardPosX= 
							prefs.readInt32(null, 0);
						tempUndo.theCards[i].cardPosY= 
							prefs.readInt32(null, 0);
						tempUndo.theCards[i].cardPosZ = 
							prefs.readInt32(null, 0);
					
						tempUndo.theCards[i].cardCenterX = 
							prefs.readInt32(null, 0);
						tempUndo.theCards[i].cardCenterY = 
							prefs.readInt32(null, 0);
						tempUndo.theCards[i].cardCenterZ = 
							prefs.readInt32(null, 0);
					
						tempUndo.theCards[i].cardAngleX = 
							prefs.readInt32(null, 0);
						tempUndo.theCards[i].cardAngleY = 
							prefs.readInt32(null, 0);
						tempUndo.theCards[i].cardAngleZ = 
							prefs.readInt32(null, 0);

						tempUndo.theCards[i].cardPlace = 
							prefs.readByte(null, 0);
						tempUndo.theCards[i].backRandom = 
							prefs.readByte(null, 0);
						tempUndo.theCards[i].backIndex = 
							prefs.readByte(null, 0);
						tempUndo.theCards[i].backBlendNum = 
							prefs.readByte(null, 0);
						tempUndo.theCards[i].deckIndex = 
							prefs.readByte(null, (byte) i);

						tempUndo.theCards[i].faceUp = 
							prefs.readBoolean(null, true);
						tempUndo.theCards[i].hilited = 
							prefs.readBoolean(null, false);
						tempUndo.theCards[i].visible = 
							prefs.readBoolean(null, false);

						tempUndo.theCards[i].animPosX =
							tempUndo.theCards[i].cardPosX;
						tempUndo.theCards[i].animPosY =
							tempUndo.theCards[i].cardPosY;
						tempUndo.theCards[i].animPosZ =
							tempUndo.theCards[i].cardPosZ;

						tempUndo.theCards[i].animCenterX =
							tempUndo.theCards[i].cardCenterX;
						tempUndo.theCards[i].animCenterY =
							tempUndo.theCards[i].cardCenterY;
						tempUndo.theCards[i].animCenterZ =
							tempUndo.theCards[i].cardCenterZ;

						tempUndo.theCards[i].animAngleX =
							tempUndo.theCards[i].cardAngleX;
						tempUndo.theCards[i].animAngleY =
							tempUndo.theCards[i].cardAngleY;
						tempUndo.theCards[i].animAngleZ =
							tempUndo.theCards[i].cardAngleZ;

						tempUndo.theCards[i].animCurPosX =
							tempUndo.theCards[i].cardPosX;
						tempUndo.theCards[i].animCurPosY =
							tempUndo.theCards[i].cardPosY;
						tempUndo.theCards[i].animCurPosZ =
							tempUndo.theCards[i].cardPosZ;

						tempUndo.theCards[i].animCurCenterX =
							tempUndo.theCards[i].cardCenterX;
						tempUndo.theCards[i].animCurCenterY =
							tempUndo.theCards[i].cardCenterY;
						tempUndo.theCards[i].animCurCenterZ =
							tempUndo.theCards[i].cardCenterZ;

						tempUndo.theCards[i].animCurAngleX =
							tempUndo.theCards[i].cardAngleX;
						tempUndo.theCards[i].animCurAngleY =
							tempUndo.theCards[i].cardAngleY;
						tempUndo.theCards[i].animCurAngleZ =
							tempUndo.theCards[i].cardAngleZ;

						tempUndo.theCards[i].animDistance = 0;
						tempUndo.theCards[i].animTick = 0;
						tempUndo.theCards[i].sound = 
							CARDS_SOUND_NONE;
						tempUndo.theCards[i].animFlipping = false;
						tempUndo.theCards[i].animStyle = false;
					}
				}

				// If the block cannot be closed, the partly built chain is discarded and the load
				// fails.
				if (!(prefs.readBinaryEnd()))
				{
					if (cardsUndoCur != null)
					{
						while (cardsUndoCur.next != null)
							cardsUndoCur = cardsUndoCur.next;
			
						while (cardsUndoCur != null)
						{
							nextUndo = cardsUndoCur.prev;

							cardsUndoCur.prev = null;
							cardsUndoCur.next = null;
							cardsUndoCur.dispose();
							cardsUndoCur = nextUndo;
						}
					}

					return false;
				}
				else
				{
					// Crib scores are taken from the current level, which matches the table.
					if (cardsUndoCur != null)
					{
						cardsCribScorePlr1 = cardsUndoCur.cribScorePlr1;
						cardsCribScorePlr2 = cardsUndoCur.cribScorePlr2;
						cardsCribScoreOpp1 = cardsUndoCur.cribScoreOpp1;
						cardsCribScoreOpp2 = cardsUndoCur.cribScoreOpp2;
					}
				}
			}

			return true;
		}
		
		public bool cardsIdle(int curTicks, int mouse3Dx, int mouse3Dy, bool modifier)
		{
			int[]		pointXY;
			int			left;
			int			diffX, diffY;
			int			theTime;
			int			deckMax, deckFrames;
			int			position;
			byte		theIndex;
			byte		revealIndex;
			bool		hasAnim;
			
			hasAnim = false;

			// A drag in progress counts as animation for the return value.
			if (cardsMouseAnimCardArray != null)
				hasAnim = true;

			// Do fan animation

			if (cardsApp.app != appDef.APP_EUCHRE_FOREVER && cardsApp.app != appDef.APP_CRIBBAGE_FOREVER &&
				cardsFanClickTime >= 0)
			{
				// Held-press fan, skipped for two app types. Moving more than a twentieth of a
				// card width (36 units) cancels it; holding still for 90 ticks fans the pile under
				// the press.
				byte fanCard;

				left	= cardsCardX / 20;
				diffX	= mouse3Dx - cardsFanMouseX;
				diffY	= mouse3Dy - cardsFanMouseY;

				if (diffX < -left || diffX > left || 
					diffY < -left || diffY > left)
				{
					cardsFanClickTime = -1;
				}
				else if (curTicks - cardsFanClickTime >= 90)
				{
					cardsFanClickTime = -1;

					// Prefers the card recorded at press time; otherwise hit-tests where the press
					// happened.
					if (cardsFanCardIndex != NO_FAN)
					{
						fanCard = cardsFanCardIndex;
						cardsFanCardIndex = NO_FAN;
					}
					else
					{
						fanCard = cardsPointToDeckIndex(cardsFanMouseX, 
							cardsFanMouseY);
						fanCard = cardsDeckToCardIndex(fanCard);
					}

					// A drag started on that card is cancelled with a forced drop (-2) before the
					// pile fans.
					if (cardsMouseAnimCardArray != null)
						cardsClickUp(-2, 0, 0, 0, 0, false);

					cardsFanOutCards(fanCard, false);
				}
			}

			// Do reveal

			if (cardsRevealOn)
			{
				// While revealing, the card under the mouse is shown face-up; a change of card
				// requests a redraw.
				revealIndex = cardsPointToDeckIndex(mouse3Dx, mouse3Dy);
				if (revealIndex != NO_CARD)
				{
					revealIndex = cardsDeckToCardIndex(revealIndex);
				}
			}
			else
			{
				revealIndex = NO_CARD;
			}

			if (revealIndex != cardsRevealIndex)
			{
				this.cardsRevealIndex = revealIndex;
				cardsRefreshNeeded = true;
			}

			// Do dragging animation

			if (cardsMouseAnimCardArray != null)
			{
				// During a drag, the game gets the offset of the first dragged card from its
				// resting spot in world units and returns whether a drop target should light up.
				// The point it leaves in the array becomes the highlight position.
				pointXY = new int[3];

				pointXY[0] = cardsCards[cardsMouseAnimCardArray[0]].cardPosX;
				pointXY[1] = cardsCards[cardsMouseAnimCardArray[0]].cardPosY;
				cardsGridToRealPosition(pointXY);
				pointXY[0] = cardsCards[cardsMouseAnimCardArray[0]].animCurPosX -
								pointXY[0];
				pointXY[1] = cardsCards[cardsMouseAnimCardArray[0]].animCurPosY -
								pointXY[1];
				cardsIsHilite = cardsParent.gameCommandAnimIdle(cardsMouseAnimCardArray, 
									pointXY);
				cardsHiliteX = pointXY[0];
				cardsHiliteY = pointXY[1];
			}
			else
			{
				cardsIsHilite = false;
			}

			cardsFloatAnimIdle(curTicks);
			cardsColorsIdle(curTicks);

			// When the tick phase wraps below its previous value, a new CARDS_SUIT_ANIM_TIME
			// period has begun and the foundation suit advances, cycling through 0 to 3.
			theTime = curTicks % CARDS_SUIT_ANIM_TIME;
			if (theTime < this.cardsSuitAnimTime)
			{
				this.cardsSuitAnimSuit++;
				if (this.cardsSuitAnimSuit >= 4)
					this.cardsSuitAnimSuit = 0;
			}
			cardsSuitAnimTime = theTime;

			// cycle the water

			cardsWaterIndex = cardsProcs.procGetValue(gameEngine.REQUEST_NUM_WATER);
			// Each water frame is shown for 3 ticks: with 10 frames, tick 47 gives 47 % 30 / 3 =
			// 5.
			cardsWaterIndex = curTicks % (cardsWaterIndex * 3) / 3;
	
			// Scroll offsets in 1/100000 texture units, repeating every 333 and every 1333 ticks.
			cardsWaterScrollX = -(curTicks % 333 * GRID_CARD_Y4);
			cardsWaterScrollY = -(curTicks % 1333 * 75);

			// Do card animation

			deckMax = this.cardsProcs.procGetValue(gameEngine.REQUEST_NUM_CARD_BACKS);
			deckFrames = this.cardsProcs.procGetValue(gameEngine.REQUEST_NUM_BACK_BLENDS);
			
			for (theIndex = 0; theIndex < cardsNumCards; theIndex++)
			{
				if (cardsCards[theIndex].animDistance != 0)
				{
					cardsCardAnimIdle(curTicks, mouse3Dx, mouse3Dy, theIndex);
					hasAnim = true;
				}

				// Card-back cycle: position runs over backs times blend frames, offset by the card
				// index so cards stay out of step. Example with 4 backs and 8 frames, card 3 at
				// tick 100: 103 % 32 = 7 gives blend frame 7 and back 0 plus backRandom, wrapped
				// below 4. With fewer than 4 frames no blending is used.
				position = (curTicks + theIndex) % (deckMax * deckFrames);
				if (deckFrames < 4)
				{
					cardsCards[theIndex].backBlendNum = 0;
				}
				else
				{
					cardsCards[theIndex].backBlendNum 
						= (byte) (position % deckFrames);

				}
				position = position / deckFrames + cardsCards[theIndex].backRandom;

				for (; position >= deckMax; position -= deckMax)
					;
				cardsCards[theIndex].backIndex = (byte) position;
			}

			// The modifier key shows which cards can move; a change forces a redraw.
			if (modifier != this.cardsShowCardsThatMove)
			{
				cardsShowCardsThatMove = modifier;
				cardsRefreshNeeded = true;
			}

			// The deal countdown only runs down on quiet ticks.
			if (!hasAnim && cardsDoingDeal != 0)
				cardsDoingDeal--;

			return hasAnim;
		}

		public bool cardsClickDown(int curTicks, int mouse2Dx, int mouse2Dy,
						int mouse3Dx, int mouse3Dy, int action, bool rightClick,
						bool modifier)
		{
			// Only left presses update the press position used for click detection.
			if (!rightClick)
			{
				cardsClick2DX = mouse2Dx;
				cardsClick2DY = mouse2Dy;
				cardsClick3DX = mouse3Dx;
				cardsClick3DY = mouse3Dy;
			}

			// Actions 98, 99 and 100 are direct fan commands at the pointer: 98 only folds an open
			// fan, 100 fans that one card, and 99 fans its whole pile. They always report the
			// event as handled.
			if (action == 99 || action == 98 || action == 100)
			{
				cardsFanDeckIndex = cardsPointToDeckIndex(mouse3Dx, mouse3Dy);
				cardsFanCardIndex = cardsDeckToCardIndex(cardsFanDeckIndex);

				cardsFanOutCards(NO_CARD, false);

				if (action == 98)
					return true;

				if (cardsFanCardIndex != NO_FAN && cardsFanCardIndex != NO_SCORE)
				{
					cardsFanOutCards(cardsFanCardIndex, action == 100);
				}

				cardsFanClickTime = -1;
				cardsFanDeckIndex = cardsFanCardIndex = NO_FAN;

				return true;
			}

			// A left press first folds any open fan, remembering the card under the pointer if a
			// fan was open so later hit tests and the drag offset use it. It then starts the hold
			// timer that cardsIdle watches.
			if (!rightClick)
			{
				cardsFanDeckIndex = NO_FAN;
				cardsFanCardIndex = NO_FAN;
				if (cardsFanClickIndex != NO_FAN && cardsFanClickIndex != NO_SCORE)
				{
					cardsFanDeckIndex = cardsPointToDeckIndex(mouse3Dx, mouse3Dy);
					cardsFanCardIndex = cardsDeckToCardIndex(cardsFanDeckIndex);
				}
				cardsFanOutCards(NO_CARD, false);

				this.cardsFanClickTime = curTicks;
				this.cardsFanMouseX = mouse3Dx;
				this.cardsFanMouseY = mouse3Dy;
			}

			// Any press while revealing ends the reveal and goes no further; a right press starts
			// a reveal.
			if (cardsRevealOn)
			{
				cardsRevealOn = false;
				return false;
			}

			if (rightClick)
				cardsRevealOn = true;

			if (rightClick)
				return false;

			// A press while cards are attached to the mouse is the second click of a two-step
			// move. It is handled here and permits the synthetic drop that follows.
			if (cardsMouseAnimCardArray != null)
			{
				// Trigger double-click mechanism

				cardsDblClickOkay = true;
				return true;
			}

			// Trigger double-click mechanism

			cardsDblClickOkay = false;
			// Records the press tick for timing the release.
			cardsClickTick = curTicks;

			return false;
		}

		public void cardsClickUp(int curTicks, int mouse2Dx, int mouse2Dy,
						int mouse3Dx, int mouse3Dy, bool rightClick)
		{
			int[]	pointXY;
			int		left, top;
			int		diffX, diffY;
			byte[]	cardArray;
			bool	wasClick;
			bool	doAnimEnd;

			// Reset animation

			if (!rightClick)
			{
				// A left release cancels a pending held-press fan.
				this.cardsFanClickTime = -1;
				this.cardsFanDeckIndex = cardsFanCardIndex = NO_FAN;
			}

			// Releasing the right button, or any release while revealing, just ends the reveal.
			if (rightClick || cardsRevealOn)
			{
				cardsRevealOn = false;
				return;
			}

			// In two-step mode, a release within 20 ticks of the press leaves the cards attached,
			// so a quick click picks them up instead of dropping them.
			if (cardsParent.gameGetPreference(gameEngine.GAME_PREF_TWO_STEP) &&
				cardsMouseAnimCardArray != null &&
				curTicks != -1 &&
				curTicks != -2 &&
				((curTicks - cardsClickTick) < 20))
			{
				return;
			}

			// In two-step mode, a synthetic drop (-1) is honoured only after a second press has
			// set cardsDblClickOkay.
			if (curTicks == -1 && !cardsDblClickOkay && 
				cardsParent.gameGetPreference(gameEngine.GAME_PREF_TWO_STEP))
			{
				return;
			}

			// Nothing being dragged
			
			if (this.cardsMouseAnimCardArray == null)
				return;

			pointXY = new int[3];

			// From here the drag ends: the fan shift is cleared, the attached array is detached,
			// and each card's -1 drag marker is reset so it stops following the mouse.
			cardsFanOffsetX = cardsFanOffsetY = 0;
			cardArray						= cardsMouseAnimCardArray;
			cardsMouseAnimCardArray			= null;
			doAnimEnd						= cardsMouseAnimEndProc;
			cardsMouseAnimEndProc			= false;

			for (diffY = 0; cardArray[diffY] != NO_CARD; diffY++)
			{
				cardsCards[cardArray[diffY]].animDistance = 0;
			}

			wasClick = false;
			// -1 and -2 count as clicks. Otherwise, outside two-step mode, a release within 45
			// ticks counts as a click if the pointer moved at most a third of a card width (240
			// units) in world space, or at most 60 units on screen.
			if (curTicks == -1 || curTicks == -2)
			{
				wasClick = true;
			}
			else if (!cardsParent.gameGetPreference(gameEngine.GAME_PREF_TWO_STEP) &&
						curTicks <= cardsClickTick + 45)
			{
				left = cardsCardX / 3;
				diffX = mouse3Dx - this.cardsClick3DX;
				diffY = mouse3Dy - this.cardsClick3DY;
				if (diffX >= -left && diffX <= left &&
					diffY >= -left && diffY <= left)
				{
					wasClick = true;
				}

				left = 60;
				diffX = mouse2Dx - this.cardsClick2DX;
				diffY = mouse2Dy - this.cardsClick2DY;
				if (diffX >= -left && diffX <= left &&
					diffY >= -left && diffY <= left)
				{
					wasClick = true;
				}
			}

			// Get move information now that it's fresh

			if (curTicks == -1 || curTicks == -2)
			{
				// Synthetic drops target the cards' current grid position; real releases convert
				// the dragged position back to grid units.
				cardsGetCardPosition(pointXY, cardArray[0], 0);
				left = pointXY[0]; top = pointXY[1];
			}
			else
			{
				pointXY[0] = cardsCards[cardArray[0]].animCurPosX;
				pointXY[1] = cardsCards[cardArray[0]].animCurPosY;
				cardsRealToGridPosition(pointXY);
				left = pointXY[0]; top = pointXY[1];
			}

			byte		candoResult;

			// A forced drop (-2) skips the game and sends the cards home. Otherwise the game may
			// change the target point, and its result decides the move.
			if (curTicks == -2)
			{
				candoResult = 2;
			}
			else
			{
				candoResult = cardsParent.gameCommandLegalizeMove(cardArray,
								pointXY, 0, wasClick ? (byte) 1 : (byte) 0);
				left = pointXY[0]; top = pointXY[1];
			}

			// Results 0 and 2 send the cards back where they were, without lifting them in the
			// stack and without the end procedure.
			if (candoResult == 0 || candoResult == 2)
			{
				cardsGetCardPosition(pointXY, cardArray[0], 0);
				left = pointXY[0];
				top = pointXY[1];
				this.cardsAnimToFront = false;
				doAnimEnd = false;
			}

			if (curTicks == -2)
				this.cardsForcedMouseUp = true;

			// The drop animates from the dragged pose, because cardsCardAnimPrep1 reads the live
			// values while this flag is set. Synthetic drops use the current time as their start.
			this.cardsDoingMouseUp = true;
			if (curTicks == -1 || curTicks == -2)
				curTicks = cardsProcs.procGetValue(gameEngine.REQUEST_CURRENT_TIME);
			cardsAnimateCards(cardArray, curTicks, left, top, 0, false, doAnimEnd);
			this.cardsDoingMouseUp = false;
			this.cardsForcedMouseUp = false;
			this.cardsAnimToFront = true;
		}
		
		public bool cardsKeyDown(int keyCode, char theKey, bool modifier)
		{
			int			curTick;
			int			thePlace;

			// Check for two fast presses of same card

			curTick = cardsProcs.procGetValue(gameEngine.REQUEST_CURRENT_TIME);
			// The same key pressed again within 40 ticks toggles the double-tap state; any other
			// key, or a slower press, clears it.
			if (curTick - appArtPrevKeyTick < 40)
			{
				if (theKey == appArtPrevKeyPress)
				{
					appArtDoubleTap = !appArtDoubleTap;
				}
				else
				{
					appArtDoubleTap = false;
				}
			}
			else
			{
				appArtDoubleTap = false;
			}

			appArtPrevKeyTick = curTick;
			appArtPrevKeyPress = theKey;

			// Do key substitution

			if (theKey == 'a' || theKey == 'A')
				thePlace = 1;
			else if (theKey >= '1' && theKey <= '9')
				thePlace = theKey - 49 + 1;
			else if (theKey == 't' || theKey == 'T' || theKey == '0')
				thePlace = 10;
			else if (theKey == 'j' || theKey == 'J')
				thePlace = 11;
			else if (theKey == 'q' || theKey == 'Q')
				thePlace = 12;
			else if (theKey == 'k' || theKey == 'K')
				thePlace = 13;
			else
			{
				// Keys map to ranks: a is 1, digits 1-9 their own value ('1' is 49, so 49 - 49 + 1
				// = 1), t and 0 are 10, and j, q and k are 11 to 13. Any other key is not handled.
				thePlace = 0;
			}

			if (thePlace != 0)
			{
				// Toggle cards until keys are let up

				if (appArtDoubleTap && cardsHiliteRank[thePlace] != 1)
				{
					// A double tap raises the rank to level 2, which also highlights face-down
					// cards; a single press sets level 1 unless level 2 is already on.
					if (cardsHiliteRank[thePlace] != 2)
						cardsRefreshNeeded = true;
					cardsHiliteRank[thePlace] = 2;
				}

				if (cardsHiliteRank[thePlace] != 2)
				{
					if (cardsHiliteRank[thePlace] != 1)
						cardsRefreshNeeded = true;
					cardsHiliteRank[thePlace] = 1;
				}

				return true;
			}

			// Nope, not our key, out

			return false;
		}
		
		public bool cardsKeyUp(int keyCode, char theKey, bool modifier)
		{
			int			thePlace;

			// Do key substitution

			if (theKey == 'a' || theKey == 'A')
				thePlace = 1;
			else if (theKey >= '1' && theKey <= '9')
				thePlace = theKey - 49 + 1;
			else if (theKey == 't' || theKey == 'T' || theKey == '0')
				thePlace = 10;
			else if (theKey == 'j' || theKey == 'J')
				thePlace = 11;
			else if (theKey == 'q' || theKey == 'Q')
				thePlace = 12;
			else if (theKey == 'k' || theKey == 'K')
				thePlace = 13;
			else
			{
				thePlace = 0;
			}

			if (thePlace != 0)
			{
				// Toggle cards until keys are let up

				if (cardsHiliteRank[thePlace] != 0)
					cardsRefreshNeeded = true;
				// Releasing the key clears the rank's highlight, whatever its level.
				cardsHiliteRank[thePlace] = 0;

				return true;
			}
			

			// Nope, not our key, out
			return false;
		}

		///////////////////
		// Internal members

		private bool cardsCardCanMove(byte cardIndex)
		{
			byte[]						cardArray;
			int[]						checkGrid;
			bool[]						isDragging;
			bool						rt;
			int							origX, origY;
			byte						movesAvailable;

			checkGrid = new int[3];
			// Room for all 104 cards plus the NO_CARD terminator the game writes.
			cardArray = new byte[105];
			isDragging = new bool[1];

			// See if it can be picked up
								
			rt = cardsParent.gameCommandCanCardMove(cardIndex,
					cardArray, isDragging);

			// Nothing counts as movable while a drag is running.
			if (isDragging[0])
				rt = false;

			if (rt)
			{
				// See if location is valid for this card

				cardsGetCardPosition(checkGrid, cardIndex, 0);
				origX = checkGrid[0];
				origY = checkGrid[1];
				// Asks the game to legalise a move of the group from where it stands, with 9 as
				// the last argument. The card counts as movable only if the game moved the point
				// or returned 9.
				movesAvailable = cardsParent.gameCommandLegalizeMove(cardArray, checkGrid,
									0, 9);

				if (checkGrid[0] == origX && checkGrid[1] == origY &&
					movesAvailable != 9)
				{
					rt = false;
				}
			}

			return rt;
		}

		private void cardsCardCalcRotation(byte cardIndex)
		{
			int[]		rotationXYZ;
			int			placeWorldX, placeWorldY;
			int			myWorldX, myWorldY;

			// The card takes its place's Z angle. Its top-left corner, in world units, is rotated
			// about the place's top-left by that angle, and the difference becomes cardCenter. The
			// renderer adds this offset and then spins the card about its own centre, so a rotated
			// pile stays laid out along the rotated place. With angle 0 the offset is 0.
			cardsCards[cardIndex].cardAngleZ	= 
				cardsPlaces[cardsCards[cardIndex].cardPlace].placeAngleZ;

			rotationXYZ = new int[3];

			// Get place world position

			rotationXYZ[0] = cardsPlaces[cardsCards[cardIndex].cardPlace].placePosX;
			rotationXYZ[1] = cardsPlaces[cardsCards[cardIndex].cardPlace].placePosY;
			cardsGridToRealPosition(rotationXYZ);

			placeWorldX	= rotationXYZ[0];
			placeWorldY	= rotationXYZ[1];

			// Get my world position

			rotationXYZ[0]	= cardsCards[cardIndex].cardPosX;
			rotationXYZ[1]	= cardsCards[cardIndex].cardPosY;
			cardsGridToRealPosition(rotationXYZ);

			myWorldX		= rotationXYZ[0];
			myWorldY		= rotationXYZ[1];

			// Calculate my rotation offset relative to the place

			rotationXYZ[0]	-= placeWorldX;
			rotationXYZ[1]	-= placeWorldY;
			cardsVector.vector2DRotate(rotationXYZ, 
				cardsCards[cardIndex].cardAngleZ);

			// Set my offset

			rotationXYZ[0] += placeWorldX;
			rotationXYZ[1] += placeWorldY;
			cardsCards[cardIndex].cardCenterX = rotationXYZ[0] - myWorldX;
			cardsCards[cardIndex].cardCenterY = rotationXYZ[1] - myWorldY;
			cardsCards[cardIndex].cardCenterZ = 0;
		}

		private byte cardsGetCardAbove(byte cardIndex)
		{
			byte		placeIndex;
			int			deckIndex;
			int			nextIndex;
			int			minVal;
			int			newVal;
			byte		i;

			// Finds the card on the same place with the next higher stacking position, or NO_CARD.
			placeIndex = cardsCards[cardIndex].cardPlace;

			if (placeIndex == NO_PLACE)
				return NO_CARD;

			deckIndex	= cardsCardToDeckIndex(cardIndex);

			// If there are no cards above, return NO_CARD
			
			if (deckIndex >= cardsNumCards - 1)
				return NO_CARD;

			// Check if the card immediately above is within the same place

			nextIndex = cardsDeckToCardIndex((byte) (deckIndex + 1));
			// Fast path when the card just above in the stack is on the same place; otherwise
			// every live card is scanned.
			if (cardsCards[nextIndex].cardPlace == placeIndex)
				return (byte) nextIndex;

			// Start beyond any deck index

			minVal = cardsNumCards + 5;

			// Find the closest deck index above

			for (i = 0; i < cardsNumCards; i++)
			{
				if (cardsCards[i].cardPlace == placeIndex)
				{
					newVal = cardsCardToDeckIndex(i);
					if (newVal > deckIndex && newVal < minVal)
					{
						minVal		= newVal;
					}
				}
			}

			// With no candidate, the start value remains; it becomes NO_SCORE, which reads as
			// NO_CARD.
			if (minVal == cardsNumCards + 5)
				minVal = NO_SCORE;

			if (minVal == NO_SCORE)
				return NO_CARD;
			else
				return cardsDeckToCardIndex((byte) minVal);
		}

		private byte cardsGetCardBelow(byte cardIndex)
		{
			byte		placeIndex;
			int			deckIndex;
			int			nextIndex;
			int			maxVal;
			int			newVal;
			byte		i;

			// Mirror image of cardsGetCardAbove: same place, next lower stacking position.
			placeIndex = cardsCards[cardIndex].cardPlace;

			if (placeIndex == NO_PLACE)
				return NO_CARD;

			deckIndex	= cardsCardToDeckIndex(cardIndex);

			// If there are no cards below, return NO_CARD
			
			if (deckIndex <= 0)
				return NO_CARD;

			// Check if the card immediately below is within the same place

			nextIndex = cardsDeckToCardIndex((byte) (deckIndex - 1));
			if (cardsCards[nextIndex].cardPlace == placeIndex)
				return (byte) nextIndex;

			// Start below any deck index

			maxVal = -1;

			// Find the closest deck index below

			for (i = 0; i < cardsNumCards; i++)
			{
				if (cardsCards[i].cardPlace == placeIndex)
				{
					newVal = cardsCardToDeckIndex(i);
					if (newVal < deckIndex && newVal > maxVal)
					{
						maxVal		= newVal;
					}
				}
			}

			if (maxVal < 0)
				return NO_CARD;
			else
				return cardsDeckToCardIndex((byte) maxVal);
		}

		private void cardsFanOutCards(byte cardIndex, bool oneCardOnly)
		{
			int[]		posXY;
			int[]		newPosX	= new int[CARDS_NUM_CARDS];
			int[]		newPosY = new int[CARDS_NUM_CARDS];
			int			posX, posY;
			int			nextX, nextY;
			int			colDist, rowDist;
			byte		curIndex;
			int			lastX, lastY;
			int			i;
			bool		goingUp;

			// NO_CARD folds an open fan: each fanned card goes back to its saved grid position
			// with ANIMATE3 (no arc, no reordering). The card under the pointer is measured before
			// and after, so cardsFanOffsetX/Y hold how far it moved back, which the drag uses to
			// keep that card under the mouse.
			if (cardIndex == NO_CARD || cardIndex >= cardsNumCards)
			{
				if (cardsFanClickIndex == NO_FAN || cardsFanClickIndex == NO_SCORE)
					return;

				cardsFanClickIndex = NO_SCORE;

				posXY = new int[3];
				if (cardsFanDeckIndex != NO_FAN && cardsFanDeckIndex != NO_SCORE)
				{
					cardsGetCardPosition(posXY, 
						cardsDeckToCardIndex(cardsFanDeckIndex), 1);
					cardsFanOffsetX = posXY[0];
					cardsFanOffsetY = posXY[1];
				}

				for (i = 0; i < cardsFanNumIndexes; i++)
				{
					cardsSetCardPosition(0, cardsFanCardX[i], cardsFanCardY[i],
						cardsFanIndexes[i], cards.REFRESH_ANIMATE3);
				}

				if (cardsFanDeckIndex != NO_FAN && cardsFanDeckIndex != NO_SCORE)
				{
					cardsGetCardPosition(posXY, 
						cardsDeckToCardIndex(cardsFanDeckIndex), 1);
					cardsFanOffsetX -= posXY[0];
					cardsFanOffsetY -= posXY[1];
				}

				return;
			}

			posXY = new int[3];

			// Fanning a card first folds any open fan, then records this card as the fan's centre.
			cardsFanOutCards(NO_CARD, false);
			cardsFanClickIndex = cardIndex;
			cardsFanNumIndexes = 0;
			// Spread per card: 35 grid units across and 42 down.
			colDist = 35; rowDist = 42;

			// The clicked card keeps its own spot; its original position is saved like the others.
			cardsGetCardPosition(posXY, cardIndex, 0);
			newPosX[cardsFanNumIndexes] = posX = posXY[0];
			newPosY[cardsFanNumIndexes] = posY = posXY[1];

			lastX = posX; lastY = posY;
			cardsFanCardX[cardsFanNumIndexes] = posX;
			cardsFanCardY[cardsFanNumIndexes] = posY;
			cardsFanIndexes[cardsFanNumIndexes] = cardIndex;
			cardsFanNumIndexes++;
			cardsFanBottomCard = cardIndex;

			// oneCardOnly records just the clicked card. Otherwise the walk goes down the pile
			// first, then restarts from the clicked card and goes up.
			if (oneCardOnly)
			{
				curIndex = NO_CARD;
				goingUp = true;
			}
			else
			{
				curIndex = cardsGetCardBelow(cardIndex);

				if (curIndex == NO_CARD)
				{
					curIndex = cardsGetCardAbove(cardIndex);
					goingUp = true;
				}
				else
				{
					goingUp = false;
				}
			}

			while (curIndex != NO_CARD)
			{				
				// Figure out where this cards position is

				cardsGetCardPosition(posXY, curIndex, 0);
				// Each neighbour is pushed one spread step in the direction it was already offset
				// from the previous card, and a card lying exactly on the previous one takes that
				// card's fanned spot. Example: in a pile stepping 20 grid units down with the
				// clicked card at 120, the card at 100 goes to 78 and the card at 140 to 162.
				nextX = posXY[0]; nextY = posXY[1];
	
				// See how far to move the previous card away
	
				if (nextX > lastX)
					posX += colDist;
				else if (nextX < lastX)
					posX -= colDist;
	
				if (nextY > lastY)
					posY += rowDist;
				else if (nextY < lastY)
					posY -= rowDist;

				newPosX[cardsFanNumIndexes] = posX;
				newPosY[cardsFanNumIndexes] = posY;
				lastX = nextX; lastY = nextY;
				cardsFanCardX[cardsFanNumIndexes] = nextX;
				cardsFanCardY[cardsFanNumIndexes] = nextY;
				cardsFanIndexes[cardsFanNumIndexes] = curIndex;
				cardsFanNumIndexes++;

				if (goingUp)
				{
					curIndex = cardsGetCardAbove(curIndex);
				}
				else
				{
					// Going down, the lowest card reached so far is remembered for the indicator.
					// At the bottom, the walk resets to the clicked card's position and turns
					// upward.
					cardsFanBottomCard = curIndex;
					curIndex = cardsGetCardBelow(curIndex);

					if (curIndex == NO_CARD)
					{
						curIndex = cardsGetCardAbove(cardIndex);
						goingUp = true;

						cardsGetCardPosition(posXY, cardIndex, 0);
						lastX = posX = posXY[0];
						lastY = posY = posXY[1];
					}
				}
			}

			// Bounds are the world-unit extent of the fanned positions, read after each card's
			// target is set, then grown by one card size.
			cardsGetCardPosition(posXY, cardIndex, 1);
			cardsFanBounds.bottom = 
				cardsFanBounds.top = posXY[1];
			cardsFanBounds.right = 
				cardsFanBounds.left = posXY[0];
			
			for (i = 0; i < cardsFanNumIndexes; i++)
			{
				cardsSetCardPosition(0, newPosX[i], newPosY[i], cardsFanIndexes[i],
					cards.REFRESH_ANIMATE3);
				cardsGetCardPosition(posXY, cardsFanIndexes[i], 1);
				posX = posXY[0];
				posY = posXY[1];
				if (posX < cardsFanBounds.left)
					cardsFanBounds.left = posX;
				if (posX > cardsFanBounds.right)
					cardsFanBounds.right = posX;
				if (posY < cardsFanBounds.top)
					cardsFanBounds.top = posY;
				if (posY > cardsFanBounds.bottom)
					cardsFanBounds.bottom = posY;
			}

			cardsGetCardSize(posXY);
			cardsFanBounds.bottom += posXY[1];
			cardsFanBounds.right	 += posXY[0];
		}

		private void cardsCardAnimPrep1(byte cardIndex)
		{
			int[]		pointXY;

			// On a drop, the animation starts from where the dragged card is currently drawn.
			// Otherwise it starts from the card's resting pose converted to world units, and the
			// live pose is reset to that start.
			if (cardsDoingMouseUp)
			{
				cardsCards[cardIndex].animPosX = cardsCards[cardIndex].animCurPosX;
				cardsCards[cardIndex].animPosY = cardsCards[cardIndex].animCurPosY;
				cardsCards[cardIndex].animPosZ = cardsCards[cardIndex].animCurPosZ;

				cardsCards[cardIndex].animCenterX = 
					cardsCards[cardIndex].animCurCenterX;
				cardsCards[cardIndex].animCenterY = 
					cardsCards[cardIndex].animCurCenterY;
				cardsCards[cardIndex].animCenterZ = 
					cardsCards[cardIndex].animCurCenterZ;

				cardsCards[cardIndex].animAngleX = 
					cardsCards[cardIndex].animCurAngleX;
				cardsCards[cardIndex].animAngleY = 
					cardsCards[cardIndex].animCurAngleY;
				cardsCards[cardIndex].animAngleZ = 
					cardsCards[cardIndex].animCurAngleZ;
			}
			else
			{
				pointXY = new int[3];
				pointXY[0] = cardsCards[cardIndex].cardPosX;
				pointXY[1] = cardsCards[cardIndex].cardPosY;
				cardsGridToRealPosition(pointXY);

				cardsCards[cardIndex].animPosX = pointXY[0];
				cardsCards[cardIndex].animPosY = pointXY[1];
				cardsCards[cardIndex].animPosZ = cardsCards[cardIndex].cardPosZ;

				cardsCards[cardIndex].animCenterX = cardsCards[cardIndex].cardCenterX;
				cardsCards[cardIndex].animCenterY = cardsCards[cardIndex].cardCenterY;
				cardsCards[cardIndex].animCenterZ = cardsCards[cardIndex].cardCenterZ;

				cardsCards[cardIndex].animAngleX = cardsCards[cardIndex].cardAngleX;
				cardsCards[cardIndex].animAngleY = cardsCards[cardIndex].cardAngleY;
				cardsCards[cardIndex].animAngleZ = cardsCards[cardIndex].cardAngleZ;

				cardsCards[cardIndex].animCurPosX = cardsCards[cardIndex].animPosX;
				cardsCards[cardIndex].animCurPosY = cardsCards[cardIndex].animPosY;
				cardsCards[cardIndex].animCurPosZ = cardsCards[cardIndex].animPosZ;

				cardsCards[cardIndex].animCurCenterX = cardsCards[cardIndex].animCenterX;
				cardsCards[cardIndex].animCurCenterY = cardsCards[cardIndex].animCenterY;
				cardsCards[cardIndex].animCurCenterZ = cardsCards[cardIndex].animCenterZ;

				cardsCards[cardIndex].animCurAngleX = cardsCards[cardIndex].animAngleX;
				cardsCards[cardIndex].animCurAngleY = cardsCards[cardIndex].animAngleY;
				cardsCards[cardIndex].animCurAngleZ = cardsCards[cardIndex].animAngleZ;
			}

		}

		private void cardsCardAnimPrep2(byte cardIndex, bool flipCard)
		{
			int[]		pointXY;
			int			animCurPosX, animCurPosY;

			// Distance in world units from the start to the new target, kept at least 1 so a flip
			// in place still animates.
			cardsCards[cardIndex].animFlipping = flipCard;

			pointXY = new int[3];
			pointXY[0] = cardsCards[cardIndex].cardPosX;
			pointXY[1] = cardsCards[cardIndex].cardPosY;
			cardsGridToRealPosition(pointXY);

			animCurPosX	= cardsCards[cardIndex].animPosX;
			animCurPosY	= cardsCards[cardIndex].animPosY;

			cardsCards[cardIndex].animDistance = cardsVector.vectorGetLength(
				pointXY[0] - animCurPosX, pointXY[1] - animCurPosY);
			if (cardsCards[cardIndex].animDistance == 0)
				cardsCards[cardIndex].animDistance = 1;

		}

		private void cardsCardAnimIdle(int curTicks, int mouseX, int mouseY, byte cardIndex)
		{
			int[]			pointXY;
			int				posX;
			int				destX, destY, destZ;
			int				startX, startY, startZ;
			int				deltaX, deltaY;
			int				deltaX2, deltaY2;
			int				totalAniTime;
			int				dz;
			int				curFrame;
			bool			newAnim;
			// When the flip-animation preference is off, animations cover more distance per tick,
			// use lower minimum durations and a lower arc, and do not spin.
			bool			newCrib					= !cardsParent.
													gameGetPreference(gameEngine.GAME_PREF_FLIP_ANIMATION);
			
			newAnim		= false;
			if (cardsCards[cardIndex].animDistance != 0)
				newAnim = true;

			// A redraw is requested while the card animates, and once more on the tick after it
			// stops.
			if (newAnim || cardsCardNeedsRefresh[cardIndex])
				cardsRefreshNeeded = true;
			cardsCardNeedsRefresh[cardIndex] = newAnim;

			if (cardsCards[cardIndex].animDistance == 0)
				return;

			// The queued sound plays when the start tick arrives, unless a deal countdown is
			// running, and is then cleared.
			if (cardsCards[cardIndex].sound != CARDS_SOUND_NONE &&
				curTicks >= cardsCards[cardIndex].animTick)
			{
				if (cardsDoingDeal == 0)
				{
					if (cardsCards[cardIndex].sound == CARDS_SOUND_MOVE)
						cardsProcs.procPlaySound(gameEngine.SOUND_CARD_MOVE);
					else if (cardsCards[cardIndex].sound == cards.CARDS_SOUND_FLIP)
						cardsProcs.procPlaySound(gameEngine.SOUND_CARD_FLIP);
				}
				cardsCards[cardIndex].sound = CARDS_SOUND_NONE;
			}

			// Dragged cards follow the mouse plus their stored offset plus any fan shift, lifted
			// by two thirds of a card width, with their resting centre and angles.
			if (cardsCards[cardIndex].animDistance < 0)
			{
				dz = cardsCardX * 2/3;

				cardsCards[cardIndex].animCurPosX = 
					mouseX +
					cardsCards[cardIndex].animPosX + cardsFanOffsetX;

				cardsCards[cardIndex].animCurPosY = 
					mouseY +
					cardsCards[cardIndex].animPosY + cardsFanOffsetY;

				cardsCards[cardIndex].animCurPosZ = dz + 
					cardsCards[cardIndex].animPosZ;

				cardsCards[cardIndex].animCurCenterX = 
					cardsCards[cardIndex].cardCenterX;
				cardsCards[cardIndex].animCurCenterY = 
					cardsCards[cardIndex].cardCenterY;
				cardsCards[cardIndex].animCurCenterZ = 
					cardsCards[cardIndex].cardCenterZ;

				cardsCards[cardIndex].animCurAngleX = 
					cardsCards[cardIndex].cardAngleX;
				cardsCards[cardIndex].animCurAngleY = 
					cardsCards[cardIndex].cardAngleY;
				cardsCards[cardIndex].animCurAngleZ = 
					cardsCards[cardIndex].cardAngleZ;

				return;
			}

			if (newCrib)
				dz = cardsCardX * 8;
			else
				dz = cardsCardX * 4;

			// Frames are counted from the start tick; before it, the card holds its start pose.
			curFrame = curTicks - cardsCards[cardIndex].animTick;
			if (curFrame < 0)
				curFrame = 0;

			// Duration in ticks is 60 * distance / divisor, rounded. With the preference on, the
			// divisor is 2880, so a 2880-unit move takes (172800 + 1440) / 2880 = 60 ticks. The
			// result is capped at 90 and raised to a minimum that depends on style, flipping and
			// the preference.
			totalAniTime = 
				(60 * cardsCards[cardIndex].animDistance 
					+ (dz/2))
					/ dz;

			if (totalAniTime > 90)
				totalAniTime = 90;
			else if (!cardsCards[cardIndex].animStyle)
			{
				if (totalAniTime < 8)
					totalAniTime = 8;
			}
			else if (cardsCards[cardIndex].animFlipping)
			{
				if (newCrib && totalAniTime < 8)
					totalAniTime = 8;
				else if (!newCrib && totalAniTime < 15)
					totalAniTime = 15;
			}
			else
			{
				if (newCrib && totalAniTime < 13)
					totalAniTime = 13;
				else if (!newCrib && totalAniTime < 25)
					totalAniTime = 25;
			}

			// At the end the card is at rest. Landing on a floating place sets that place's Y bump
			// to 100000, which cardsFloatAnimIdle lets decay.
			if (curFrame >= totalAniTime)
			{
				cardsCards[cardIndex].animDistance = 0;

				if (cardsCards[cardIndex].cardPlace >= 60 &&
					cardsCards[cardIndex].cardPlace <=
					(60 + CARDS_FLOAT_NUM - 1))
				{
					cardsFloats[cardsCards[cardIndex].cardPlace -
					60].extraY = 100000;
				}

				return;
			}

			// Get position

			pointXY = new int[3];
			posX = 0;
			pointXY[0] = cardsCards[cardIndex].cardPosX;
			pointXY[1] = cardsCards[cardIndex].cardPosY;
			cardsGridToRealPosition(pointXY);
			destX = pointXY[0];
			destY = pointXY[1];
			destZ = cardsCards[cardIndex].cardPosZ;

			startX = cardsCards[cardIndex].animPosX;
			startY = cardsCards[cardIndex].animPosY;
			startZ = cardsCards[cardIndex].animPosZ;

			if (cardsCards[cardIndex].animStyle)
				startZ += posX;

			// Do custom angle and distance

			if (cardsCards[cardIndex].animStyle)
			{
				// Styled moves bend the path: the target itself slides from a control point beyond
				// the destination, dest + 2*(dest - start), to the destination, which gives start
				// + (dest - start)(3t - 2t^2). The card reaches the destination halfway through,
				// overshoots by 12.5% at t = 0.75 and settles at t = 1. For a move from and to
				// depth 0, depth rises toward dz and lands, peaking at dz/4 midway.
				deltaX		= startX - destX;
				deltaY		= startY - destY;

				deltaX2		= destX - 2*deltaX;
				deltaY2		= destY - 2*deltaY;

				// Arc height dz is 1.5 times the distance, kept between 6 and 12 card widths (4320
				// to 8640) and halved when the preference is off.
				dz		= cardsCards[cardIndex].animDistance * 3 / 2;

				if (dz < cardsCardX * 6)
					dz = cardsCardX * 6;
				else if (dz > cardsCardX * 12)
					dz = cardsCardX * 12;

				if (newCrib)
					dz /= 2;

				destX		= deltaX2 + (((destX - deltaX2) 
									* curFrame + totalAniTime/2)
									/ totalAniTime);
				destY		= deltaY2 + (((destY - deltaY2) 
									* curFrame + totalAniTime/2)
									/ totalAniTime);
				destZ		= dz + (((destZ - dz) 
									* curFrame + totalAniTime/2)
									/ totalAniTime);
			}

			// Do animation

			cardsCards[cardIndex].animCurPosX = startX + 
										(((destX - startX) 
											* curFrame 
											+ totalAniTime/2)
											/ totalAniTime);

			// Each component is interpolated linearly with rounding: start + ((target - start) *
			// frame + total/2) / total.
			cardsCards[cardIndex].animCurPosY = startY + 
										(((destY - startY) 
											* curFrame 
											+ totalAniTime/2)
											/ totalAniTime);

			cardsCards[cardIndex].animCurPosZ = startZ + 
										(((destZ - startZ) 
											* curFrame 
											+ totalAniTime/2)
											/ totalAniTime);

			cardsCards[cardIndex].animCurCenterX = cardsCards[cardIndex].animCenterX +
										(((cardsCards[cardIndex].cardCenterX - 
													cardsCards[cardIndex].animCenterX) 
											* curFrame 
											+ totalAniTime/2)
											/ totalAniTime);

			cardsCards[cardIndex].animCurCenterY = cardsCards[cardIndex].animCenterY + 
										(((cardsCards[cardIndex].cardCenterY - 
													cardsCards[cardIndex].animCenterY) 
											* curFrame 
											+ totalAniTime/2)
											/ totalAniTime);

			cardsCards[cardIndex].animCurCenterZ = cardsCards[cardIndex].animCenterZ + 
										(((cardsCards[cardIndex].cardCenterZ - 
													cardsCards[cardIndex].animCenterZ) 
											* curFrame 
											+ totalAniTime/2)
											/ totalAniTime);

			cardsCards[cardIndex].animCurAngleX = cardsCards[cardIndex].animAngleX + 
										(((cardsCards[cardIndex].cardAngleX - 
													cardsCards[cardIndex].animAngleX) 
											* curFrame 
											+ totalAniTime/2)
											/	totalAniTime);
			cardsCards[cardIndex].animCurAngleY = cardsCards[cardIndex].animAngleY + 
										(((cardsCards[cardIndex].cardAngleY - 
													cardsCards[cardIndex].animAngleY) 
											* curFrame 
											+ totalAniTime/2)
											/ totalAniTime);
			cardsCards[cardIndex].animCurAngleZ = cardsCards[cardIndex].animAngleZ + 
										(((cardsCards[cardIndex].cardAngleZ - 
										cardsCards[cardIndex].animAngleZ) 
											* curFrame 
											+ totalAniTime/2)
											/ totalAniTime);

			// Spin flourishes for styled moves when the preference is on: a flip adds a Y turn
			// running from 180000 to 360000, a face-down move spins by the same amounts about Z,
			// and a face-up move adds a Y turn from 0 to 360000.
			if (cardsCards[cardIndex].animStyle)
			{
				if (cardsCards[cardIndex].animFlipping)
				{	
					cardsCards[cardIndex].animCurAngleY += 
							((1800 * curFrame + totalAniTime/2)
							/ totalAniTime) * 100 + 180000;
				}
				else
				{
					if (!newCrib)
					{
						if (!cardsCards[cardIndex].faceUp)
						{
							cardsCards[cardIndex].animCurAngleZ += 
								((1800 * curFrame + totalAniTime/2)
								/ totalAniTime) * 100 + 180000;

						}
						else
							cardsCards[cardIndex].animCurAngleY += 
								((3600 * curFrame + totalAniTime/2)
								/ totalAniTime) * 100;
					}
				}
			}
		}

		private void cardsFloatAnimIdle(int numTicks)
		{
			int		i;
			int		diffTicks;

			for (i = 0; i < CARDS_FLOAT_NUM; i++)
			{
				int		curTicks;
				int		maxTicks;
				
				// Lazy start on the first call: each place starts 10 ticks after the previous one,
				// so the places bob out of step.
				if (cardsFloats[i].prevTick == 0)
				{
					cardsFloats[i].startTick = numTicks - 10 * i;
					cardsFloats[i].prevTick = numTicks - 1;
				}
				
				maxTicks	= 100;

				// Each tick elapsed since the last call is stepped once.
				diffTicks = numTicks - cardsFloats[i].prevTick;
				cardsFloats[i].prevTick = numTicks;
				while (diffTicks-- > 0)
				{
					int proceed;
					int		tmp;

					proceed = maxTicks;
					curTicks = numTicks - cardsFloats[i].startTick;

					// Every 100 ticks the swing reverses: the old end becomes the start, and the
					// new end is its negation.
					while (curTicks > proceed)
					{
						cardsFloats[i].startTick += proceed;
						curTicks -= proceed;

						cardsFloats[i].startX = cardsFloats[i].endX;
						cardsFloats[i].startY = cardsFloats[i].endY;
						cardsFloats[i].startZ = cardsFloats[i].endZ;

						cardsFloats[i].endX = -cardsFloats[i].startX;
						cardsFloats[i].endY = -cardsFloats[i].startY;
						cardsFloats[i].endZ = -cardsFloats[i].startZ;
					}

					// The landing bump loses 1/60 of its value per tick.
					cardsFloats[i].extraY = cardsFloats[i].extraY * 59 / 60;

					// Each angle moves 1/75 of the way toward the swing's linear target, which
					// smooths the turns.
					tmp = cardsFloats[i].startX + ((cardsFloats[i].endX - 
								cardsFloats[i].startX)
								* curTicks 
								/ maxTicks);
					tmp = (tmp - cardsFloats[i].angleX) / 75;
					cardsFloats[i].angleX += tmp;

					tmp = cardsFloats[i].startY + ((cardsFloats[i].endY - 
								cardsFloats[i].startY)
								* curTicks 
								/ maxTicks);
					tmp = (tmp - cardsFloats[i].angleY) / 75;
					cardsFloats[i].angleY += tmp;

					tmp = cardsFloats[i].startZ + ((cardsFloats[i].endZ - 
								cardsFloats[i].startZ)
								* curTicks 
								/ maxTicks);
					tmp = (tmp - cardsFloats[i].angleZ) / 75;
					cardsFloats[i].angleZ += tmp;
				}
			}
		}

		private void cardsColorsIdle(int curTicks)
		{
			int numTicks;
			int x;
			float addend;

			// Steps once per elapsed tick.
			numTicks = curTicks - cardsPrevColorsTick;
			this.cardsPrevColorsTick = curTicks;

			while (numTicks-- > 0)
			{
				// Each corner channel moves 1/64 per tick and reverses at the limits; red, running
				// between 96/256 and 1, therefore takes 40 ticks each way.
				addend = 1 / 64.0F;

				for (x = 0; x < 4; x++)
				{
					if (cardsCardBackAnimDir[x][0] > 0)
					{
						if (cardsTableColors[x][0] >= cardsTableColorHi[0])
							cardsCardBackAnimDir[x][0] = -1;
						else
							cardsTableColors[x][0] += addend;
					}
					else if (cardsCardBackAnimDir[x][0] < 0)
					{
						if (cardsTableColors[x][0] <= cardsTableColorLo[0])
							cardsCardBackAnimDir[x][0] = 1;
						else
							cardsTableColors[x][0] -= addend;
					}

					if (cardsCardBackAnimDir[x][1] > 0)
					{
						if (cardsTableColors[x][1] >= cardsTableColorHi[1])
							cardsCardBackAnimDir[x][1] = -1;
						else
							cardsTableColors[x][1] += addend;
					}
					else if (cardsCardBackAnimDir[x][1] < 0)
					{
						if (cardsTableColors[x][1] <= cardsTableColorLo[1])
							cardsCardBackAnimDir[x][1] = 1;
						else
							cardsTableColors[x][1] -= addend;
					}

					if (cardsCardBackAnimDir[x][2] > 0)
					{
						if (cardsTableColors[x][2] >= cardsTableColorHi[2])
							cardsCardBackAnimDir[x][2] = -1;
						else
							cardsTableColors[x][2] += addend;
					}
					else if (cardsCardBackAnimDir[x][2] < 0)
					{
						if (cardsTableColors[x][2] <= cardsTableColorLo[2])
							cardsCardBackAnimDir[x][2] = 1;
						else
							cardsTableColors[x][2] -= addend;
					}
				}
			}
		}

		private void cardsApplyShadeToRGB(float[] color, int shade)
		{
			float	subtract;

			// shade is a percentage. Negative values darken each channel by 0.375 * |shade| / 100
			// and positive ones brighten by 0.125 * shade / 100, both clamped to 0..1. The
			// highlight shade of -80 darkens by 0.3.
			subtract = shade / 100.0F;

			if (subtract < 0.0)
			{
				subtract = (-0.375F * subtract);

				if (color[0] - subtract < 0)
					color[0] = 0;
				else
					color[0] -= subtract;

				if (color[1] - subtract < 0)
					color[1] = 0;
				else
					color[1] -= subtract;

				if (color[2] - subtract < 0)
					color[2] = 0;
				else
					color[2] -= subtract;
			}
			else if (subtract > 0.0)
			{
				subtract = (0.125F * subtract);

				if (color[0] + subtract > 1)
					color[0] = 1;
				else
					color[0] += subtract;

				if (color[1] + subtract > 1)
					color[1] = 1;
				else
					color[1] += subtract;

				if (color[2] + subtract > 1)
					color[2] = 1;
				else
					color[2] += subtract;
			}
		}

		private bool cardsNeedsUndo(int userData1, int userData2)
		{
			int			cardIndex;
			bool		needUndo;

			cardIndex	= 0;
			needUndo = false;

			// Only stacking order, position, face, highlight and visibility are compared, plus the
			// two user values. Angles, centers or places alone never create a level. A difference
			// pushes cardIndex past the end, which ends the loop and asks for a level.
			if (cardsUndoCur == null)
				return true;

			if (cardsUndoCur.userData1 != userData1)
				return true;

			if (cardsUndoCur.userData2 != userData2)
				return true;

			for (cardIndex = 0; cardIndex < this.cardsNumCards; cardIndex++)
			{
				if (cardsCardOrder[cardIndex] != cardsUndoCur.cardOrder[cardIndex])
				{
					cardIndex = cardsNumCards + 2;
				}
				else if (cardsCards[cardIndex].cardPosX != cardsUndoCur.theCards[cardIndex].cardPosX)
				{
					cardIndex = cardsNumCards + 2;
				}
				else if (cardsCards[cardIndex].cardPosY != cardsUndoCur.theCards[cardIndex].cardPosY)
				{
					cardIndex = cardsNumCards + 2;
				}
				else if (cardsCards[cardIndex].cardPosZ != cardsUndoCur.theCards[cardIndex].cardPosZ)
				{
					cardIndex = cardsNumCards + 2;
				}
				else if (cardsCards[cardIndex].deckIndex != cardsUndoCur.theCards[cardIndex].deckIndex)
				{
					cardIndex = cardsNumCards + 2;
				}
				else if (cardsCards[cardIndex].faceUp != cardsUndoCur.theCards[cardIndex].faceUp)
				{
					cardIndex = cardsNumCards + 2;
				}
				else if (cardsCards[cardIndex].hilited != cardsUndoCur.theCards[cardIndex].hilited)
				{
					cardIndex = cardsNumCards + 2;
				}
				else if (cardsCards[cardIndex].visible != cardsUndoCur.theCards[cardIndex].visible)
				{
					cardIndex = cardsNumCards + 2;
				}

				if (needUndo)
					cardIndex = this.cardsNumCards;
			}

			// A mismatch sets cardIndex to cardsNumCards + 2, and the loop increment makes it + 3,
			// which passes this test; a full pass ends at cardsNumCards and does not.
			if (cardIndex > cardsNumCards + 1)
				needUndo = true;

			return needUndo;
		}

		private bool cardsKillDuplicateUndo()
		{
			cardsUndoDef		last;
			int					cardIndex;
			byte				i;

			// Compares the current level with the one before it, using the same fields as
			// cardsNeedsUndo. When they match, the current level and anything linked after it are
			// cut off, the older level becomes current, and the method returns true.
			if (cardsUndoCur == null)
				return false;

			if (cardsUndoCur.prev == null)
				return false;

			last = cardsUndoCur.prev;

			if (cardsUndoCur.userData1 != last.userData1)
				return false;

			if (cardsUndoCur.userData2 != last.userData2)
				return false;

			for (cardIndex = 0; cardIndex < this.cardsNumCards; cardIndex++)
			{
				if (last.cardOrder[cardIndex] != cardsUndoCur.cardOrder[cardIndex])
				{
					return false;
				}
				else if (last.theCards[cardIndex].cardPosX != cardsUndoCur.theCards[cardIndex].cardPosX)
				{
					return false;
				}
				else if (last.theCards[cardIndex].cardPosY != cardsUndoCur.theCards[cardIndex].cardPosY)
				{
					return false;
				}
				else if (last.theCards[cardIndex].cardPosZ != cardsUndoCur.theCards[cardIndex].cardPosZ)
				{
					return false;
				}
				else if (last.theCards[cardIndex].deckIndex != cardsUndoCur.theCards[cardIndex].deckIndex)
				{
					return false;
				}
				else if (last.theCards[cardIndex].faceUp != cardsUndoCur.theCards[cardIndex].faceUp)
				{
					return false;
				}
				else if (last.theCards[cardIndex].hilited != cardsUndoCur.theCards[cardIndex].hilited)
				{
					return false;
				}
				else if (last.theCards[cardIndex].visible != cardsUndoCur.theCards[cardIndex].visible)
				{
					return false;
				}
			}

			for (i = 0; i < cardsNumCards; i++)
			{
				if (cardsUndoCur.theCards[i] != null)
					cardsUndoCur.theCards[i] = null;
			}

			cardsUndoCur.prev = null;
			last.next = null;
			cardsUndoCur = last;

			return true;
		}

		private void cardsRenderArrow(int x1, int y1, int x2, int y2, bool arrow1,
			bool arrow2)
		{
			tools.common.polyDef			arrow;
			int								arrowW;
			int								dx, dy, length, curTime;
			int								size1;
			int								i, j;

			// Draws a row of chevrons along the line from (x1, y1) to (x2, y2), spaced
			// cardsArrowMaxTime apart and shifted by cardsArrowTime so they appear to march.
			// arrow1 draws chevrons pointing toward (x1, y1), arrow2 toward (x2, y2).
			arrow = cardsPoly;

			// The half-width of 30 and half-length of 40 are derived from this starting value of
			// 20.
			arrowW = CARDS_FLOAT_NUM;

			dx = x2 - x1;
			dy = y2 - y1;
			length = cardsVector.vectorGetLength(dx, dy);

			arrow.texture = null;
			arrow.numPoints = 4;

			arrow.texDecal = false;
			arrow.multiColors = false;
			arrow.drawFlags = tools.common.polyDef.POLY_DRAW_FILL;

			arrow.ptColor[0][0] = cardsTableColors[0][0];
			arrow.ptColor[0][1] = cardsTableColors[0][1];
			arrow.ptColor[0][2] = cardsTableColors[0][2];
			arrow.ptColor[0][3] = 1;

			arrow.ptTexX[0] = 761 / 2048.0F;
			arrow.ptTexY[0] = 1513 / 2048.0F;
			arrow.ptTexX[1] = 768 / 2048.0F;
			arrow.ptTexY[1] = 1525 / 2048.0F;
			arrow.ptTexX[2] = 753 / 2048.0F;
			arrow.ptTexY[2] = 1525 / 2048.0F;
			arrow.ptTexX[3] = 760 / 2048.0F;
			arrow.ptTexY[3] = 1513 / 2048.0F;

			arrow.ptZ[0] = arrow.ptZ[1] = arrow.ptZ[2] = arrow.ptZ[3] = 0;

			size1 = arrowW * 3/2;
			arrowW = (arrowW * 2);
			int dir;

			if (arrow1)
			{
				for (dir = cardsArrowTime; dir <= length; dir += cardsArrowMaxTime)
				{
					curTime = dir;
					// Chevron position: an offset of 0 sits at the (x2, y2) end, and larger
					// offsets move toward (x1, y1).
					i = x1 + dx * (length - curTime)/length;
					j = y1 + dy * (length - curTime)/length;

					// Point 2 is the tip, pushed 40 units toward (x1, y1). Points 0 and 1 sit 40
					// units back and 30 units to either side, and point 3 repeats point 0, so the
					// quad draws as a triangle.
					arrow.ptX[2] = i - dx*arrowW/length;
					arrow.ptY[2] = j - dy*arrowW/length;

					i			= i + dx*arrowW/length;
					j			= j + dy*arrowW/length;

					arrow.ptX[0] = i - dy*size1/length;
					arrow.ptY[0] = j + dx*size1/length;

					arrow.ptX[1] = i + dy*size1/length;
					arrow.ptY[1] = j - dx*size1/length;	

					arrow.ptX[3] = arrow.ptX[0];
					arrow.ptY[3] = arrow.ptY[0];

					cardsVector.vectorRenderPolyDef(arrow);
				}
			}

			if (arrow2)
			{
				for (dir = cardsArrowTime; dir <= length; dir += cardsArrowMaxTime)
				{
					curTime = dir;
					i = x2 - dx * (length - curTime)/length;
					j = y2 - dy * (length - curTime)/length;

					arrow.ptX[2] = i + dx*arrowW/length;
					arrow.ptY[2] = j + dy*arrowW/length;

					i			= i - dx*arrowW/length;
					j			= j - dy*arrowW/length;

					arrow.ptX[0] = i + dy*size1/length;
					arrow.ptY[0] = j - dx*size1/length;

					arrow.ptX[1] = i - dy*size1/length;
					arrow.ptY[1] = j + dx*size1/length;	

					arrow.ptX[3] = arrow.ptX[0];
					arrow.ptY[3] = arrow.ptY[0];

					cardsVector.vectorRenderPolyDef(arrow);
				}
			}
		}

		private void cardsRenderArrows(int theTime)
		{
			int[]																pointXY;
			int			place1;
			int			left1, top1;
			int			x1, y1, x2, y2;
			int			i, j;

			if (cardsPlayTo == null)
				return;

			pointXY = new int[3];

			// Phase in steps of 4 world units: theTime % 40 * 4 gives 0 to 156, one full spacing
			// of 160.
			cardsArrowTime = theTime % (cardsArrowMaxTime/4) * 4;

			// Location pairs i <= j from 1 to 6 in the CARD_LOC numbering; a pair is drawn when
			// play is allowed in either direction.
			for (i = 1; i < 7; i++)
			{
				if (!cardsPlaces[cardsPlaceLocs[i]].visible)
					continue;
				for (j = i; j < 7; j++)
				{
					// For a location paired with itself, the place after its first place must be
					// visible; otherwise the first place of location j must be.
					if (!((j == i && cardsPlaces[cardsPlaceLocs[j] + 1].visible) ||
						(j != i && cardsPlaces[cardsPlaceLocs[j]].visible)))
					{
						continue;
					}
						
					if (!(cardsPlayTo[i][j] || cardsPlayTo[j][i]))
						continue;

					place1 = cardsPlaceLocs[i];
					pointXY[0] = cardsPlaces[place1].placePosX;
					pointXY[1] = cardsPlaces[place1].placePosY;

					cardsGridToRealPosition(pointXY);
					left1 = cardsCardX / 2 + pointXY[0];
					top1 = cardsCardY / 2 + pointXY[1];

					// Self-moves run between two points 80 units left and right of the place
					// centre, low on the card. Between two locations, each end is offset by the
					// other end's number, so arrows leaving one place do not overlap. The points
					// rotate with the place.
					if (j == i)
					{
						pointXY[0]	= left1 - cardsArrowMaxTime / 2;
						pointXY[1]	+= cardsCardY * 5 / 6;
					}
					else
					{
						pointXY[0] += cardsCardX / 4;
						pointXY[1] += cardsCardY / 4;
						pointXY[0] += cardsCardX*j/7 / 2;
						pointXY[1] += cardsCardY*j/7 / 2;
					}

					cardsVector.vector2DCenterRotate(pointXY, left1, top1,
						cardsPlaces[place1].placeAngleZ);

					x1 = pointXY[0];
					y1 = pointXY[1];

					place1 = cardsPlaceLocs[j];
					pointXY[0] = cardsPlaces[place1].placePosX;
					pointXY[1] = cardsPlaces[place1].placePosY;
					
					cardsGridToRealPosition(pointXY);

					left1 = cardsCardX / 2 + pointXY[0];
					top1 = cardsCardY / 2 + pointXY[1];

					if (j == i)
					{
						pointXY[0]	= left1 + cardsArrowMaxTime / 2;
						pointXY[1]	+= cardsCardY * 5 / 6;
					}
					else
					{
						pointXY[0] += cardsCardX / 4;
						pointXY[1] += cardsCardY / 4;
						pointXY[0] += cardsCardX*i/7 / 2;
						pointXY[1] += cardsCardY*i/7 / 2;
					}

					cardsVector.vector2DCenterRotate(pointXY, left1, top1,
						cardsPlaces[place1].placeAngleZ);

					x2 = pointXY[0];
					y2 = pointXY[1];

					// arrow2, pointing toward location j, shows when i may play to j; arrow1 shows
					// when j may play to i.
					cardsRenderArrow(x1, y1, x2, y2, 
						this.cardsPlayTo[j][i],
						this.cardsPlayTo[i][j]);
				}
			}
		}

		private void cardsRenderFanBlip(int pointX, int pointY, 
			int pointZ, int radius, int angle)
		{
			int[]						pointXY;
			int			left, right;
			int			top, bottom;
			int			x;
			
			pointXY = new int[3];

			// Draws a square of half-size radius centred on the point at depth pointZ, rotated
			// about its centre when angle is nonzero, in one flat colour.
			left	= pointX - radius;
			top  	= pointY - radius;
			bottom	= pointY + radius;
			right	= pointX + radius;

			cardsPoly.texture = null;
			cardsPoly.numPoints = 4;

			cardsPoly.texDecal = false;
			cardsPoly.multiColors = false;
			cardsPoly.drawFlags = tools.common.polyDef.POLY_DRAW_FILL;

			cardsPoly.ptColor[0][0] = (248 + 0/256.0F) / 256.0F;
			cardsPoly.ptColor[0][1] = (256 + 0/256.0F) / 256.0F;
			cardsPoly.ptColor[0][2] = (224 + 0/256.0F) / 256.0F;
			cardsPoly.ptColor[0][3] = 1;

			cardsPoly.ptTexY[0] = (188 + 0/256.0F) / 256.0F;
			cardsPoly.ptTexY[2] = (196 + 0/256.0F) / 256.0F;
			cardsPoly.ptTexX[0] = (248 + 0/256.0F) / 256.0F;
			cardsPoly.ptTexX[1] = (256 + 0/256.0F) / 256.0F;
			cardsPoly.ptTexY[1] = cardsPoly.ptTexY[0];
			cardsPoly.ptTexX[2] = cardsPoly.ptTexX[1];
			cardsPoly.ptTexX[3] = cardsPoly.ptTexX[0];
			cardsPoly.ptTexY[3] = cardsPoly.ptTexY[2];

			cardsPoly.ptX[0]	= left;
			cardsPoly.ptY[0]	= top;
			cardsPoly.ptZ[0]	= pointZ;
			cardsPoly.ptX[1]	= right;
			cardsPoly.ptY[1]	= top;
			cardsPoly.ptZ[1]	= pointZ;
			cardsPoly.ptX[2]	= right;
			cardsPoly.ptY[2]	= bottom;
			cardsPoly.ptZ[2]	= pointZ;
			cardsPoly.ptX[3]	= left;
			cardsPoly.ptY[3]	= bottom;
			cardsPoly.ptZ[3]	= pointZ;

			if (angle != 0)
			{
				for (x = 0; x < 4; x++)
				{
					pointXY[0] = cardsPoly.ptX[x];
					pointXY[1] = cardsPoly.ptY[x];
					cardsVector.vector2DCenterRotate(pointXY, 
						pointX, pointY, angle);
					cardsPoly.ptX[x] = pointXY[0];
					cardsPoly.ptY[x] = pointXY[1];
				}
			}

			cardsVector.vectorRenderPolyDef(cardsPoly);
		}

		private void cardsRenderFanIndicator()
		{
			int[]						pointXY;
			int			left, top;
			int			right, bottom;
			int			width, height;
			int			distance;
			int			numBlips, halfStep;
			int			delta;
			int			pointX, pointY, pointZ;
			int			angleX, angleY, angleZ;
			int			blipX, blipY, blipZ;
			int			blipAngle;
			byte		placeIndex;
			int			i;

			if (cardsFanClickIndex == NO_FAN || cardsFanClickIndex == NO_SCORE)
				return;

			pointXY = new int[3];

			int blipRadius	= 192;
			int blipCircum	= 240;
			int radiusUsed	= -16;

			// radiusUsed is negative, so the blip track runs 16 units inside the fan bounds.
			top		= cardsFanBounds.top 		- radiusUsed;
			left	= cardsFanBounds.left 		- radiusUsed;
			bottom	= cardsFanBounds.bottom 	+ radiusUsed;
			right	= cardsFanBounds.right 		+ radiusUsed;

			width	= right - left;
			height	= bottom - top;

			// The track is the rectangle's perimeter, with one blip per 240 units of it.
			distance	= 2*(width + height);

			numBlips	= distance / blipCircum;
			halfStep	= numBlips / 2;

			// Where the last blip would sit

			i = numBlips - 1;
			// Spacing between blips is the perimeter minus the last blip's position. The animation
			// frame wraps at that spacing, so the ring of blips moves without a jump, advancing 4
			// units per tick.
			delta = (distance * i + halfStep) / numBlips;
			
			blipCircum = distance - delta;
			
			cardsFanAnimFrame = cardsProcs.procGetValue(gameEngine.REQUEST_CURRENT_TIME) * 4 % blipCircum;

			placeIndex = cardsCards[cardsFanClickIndex].cardPlace;
			cardsGetPlacePosition(pointXY, placeIndex, true);
			pointX = pointXY[0]; pointY = pointXY[1];
			cardsGetCardSize(pointXY);
			pointX += pointXY[0] / 2; pointY += pointXY[1] / 2;
			pointZ = cardsPlaces[placeIndex].placePosZ;
			angleX = cardsPlaces[placeIndex].placeAngleX;
			angleY = cardsPlaces[placeIndex].placeAngleY;
			angleZ = cardsPlaces[placeIndex].placeAngleZ;
			
			// A floating place adds its current bob to the angles, the same way cardsRenderCard
			// tilts its cards.
			if (placeIndex >= 60 &&
				placeIndex <= (60 + CARDS_FLOAT_NUM - 1) &&
				cardsParent.gameGetAnimationOn(gameEngine.GAME_ANIM_FOUNDATION))
			{
				angleX += cardsFloats[placeIndex - 60].angleX;
				angleY += cardsFloats[placeIndex - 60].angleY;
				angleZ += cardsFloats[placeIndex - 60].angleZ;
				angleY += (cardsFloats[placeIndex - 60].angleY / 25) *
					cardsFloats[placeIndex - 60].extraY / 1000;
			}

			// Each blip walks clockwise from the top-left corner along the top, right, bottom and
			// then left edges; its angle grows with the distance travelled.
			for (i = 0; i < numBlips; i++)
			{
				delta = (distance * i + halfStep) / numBlips 
							+ cardsFanAnimFrame;
				blipAngle = (36000 * delta / distance) * 100;
				blipZ = 0;

				if (delta <= width)
				{
					blipX = left + delta;
					blipY = top;
				}
				else if (delta <= width + height)
				{
					blipX = right;
					blipY = top + (delta - width);
				}
				else if (delta <= width + height + width)
				{
					blipX = right - (delta - width - height);
					blipY = bottom;
				}
				else
				{
					blipX = left;
					blipY = bottom - (delta - width - height - width);
				}

				// Each blip is rotated with the place's angles, including any floating motion,
				// about the place's centre.
				if (angleX != 0)
				{
					pointXY[0] = blipZ;
					pointXY[1] = blipY;

					cardsVector.vector2DCenterRotate(pointXY,
						pointZ, pointY, angleX);

					blipZ		= pointXY[0];
					blipY		= pointXY[1];
				}
			
				if (angleY != 0)
				{
					pointXY[0] = blipX;
					pointXY[1] = blipZ;

					cardsVector.vector2DCenterRotate(pointXY,
						pointX, pointZ, angleY);

					blipX		= pointXY[0];
					blipZ		= pointXY[1];
				}

				if (angleZ != 0)
				{
					pointXY[0] = blipX;
					pointXY[1] = blipY;

					cardsVector.vector2DCenterRotate(pointXY,
						pointX, pointY, angleZ);

					blipX		= pointXY[0];
					blipY		= pointXY[1];
				}

				cardsRenderFanBlip(blipX, blipY, blipZ, blipRadius, blipAngle);
			}
		}

		private void cardsRenderBackground()
		{
			int		left, top;
			int		right, bottom;
			int		offsetX, offsetY;
			int		sizeX, sizeY;
			int		i;

			top		= 0;
			left	= 0;

			bottom	= top + cardsBackgroundY;
			right	= left + cardsBackgroundX;

			// First quad, a colour wash. With the background animation on, it uses the current
			// water frame and the four cycling corner colours at 5/16 alpha. Otherwise it has no
			// texture and a fixed gradient, with the top corners one colour and the bottom corners
			// another, at half alpha.
			if (cardsParent.gameGetAnimationOn(gameEngine.GAME_ANIM_BACKGROUND))
			{
				cardsPoly.texture = cardsProcs.procGetImage(gameEngine.IMAGE_WATER,
					this.cardsWaterIndex, null);
			}
			else
			{
				cardsPoly.texture = null;
			}

			cardsPoly.numPoints = 4;

			cardsPoly.texDecal = false;
			cardsPoly.multiColors = true;
			cardsPoly.drawFlags = tools.common.polyDef.POLY_DRAW_FILL |
				tools.common.polyDef.POLY_DRAW_FILL;

			if (cardsPoly.multiColors)
			{
				if (!cardsParent.gameGetAnimationOn(gameEngine.GAME_ANIM_BACKGROUND))
				{
					cardsPoly.ptColor[0][0] = 0.0F;
					cardsPoly.ptColor[0][1] = BC_B_LO;
					cardsPoly.ptColor[0][2] = 0.0F;
					cardsPoly.ptColor[0][3] = 0.5F;

					cardsPoly.ptColor[1][0] = cardsPoly.ptColor[0][0];
					cardsPoly.ptColor[1][1] = cardsPoly.ptColor[0][1];
					cardsPoly.ptColor[1][2] = cardsPoly.ptColor[0][2];
					cardsPoly.ptColor[1][3] = cardsPoly.ptColor[0][3];

					cardsPoly.ptColor[2][0] = BC_B_LO;
					cardsPoly.ptColor[2][1] = 0.5F;
					cardsPoly.ptColor[2][2] = BC_B_LO;
					cardsPoly.ptColor[2][3] = 0.5F;

					cardsPoly.ptColor[3][0] = cardsPoly.ptColor[2][0];
					cardsPoly.ptColor[3][1] = cardsPoly.ptColor[2][1];
					cardsPoly.ptColor[3][2] = cardsPoly.ptColor[2][2];
					cardsPoly.ptColor[3][3] = cardsPoly.ptColor[2][3];
				}
				else
				{
					for (i = 0; i < 4; i++)
					{
						cardsPoly.ptColor[i][0] = cardsTableColors[i][0];
						cardsPoly.ptColor[i][1] = cardsTableColors[i][1];
						cardsPoly.ptColor[i][2] = cardsTableColors[i][2];
						cardsPoly.ptColor[i][3] = 5/16.0F;
					}
				}
			}
			else
			{
				cardsPoly.ptColor[0][0] = 
					cardsPoly.ptColor[0][1] =
					cardsPoly.ptColor[0][2] = BC_B_LO;
				cardsPoly.ptColor[0][3] = 1;
			}

			// Texture coordinates are stored in 1/100000 units. The table width times 1000/60 sets
			// how far the texture repeats: a 5280-wide table gives 88000, which is 0.88 of the
			// texture, shifted by the scroll.
			offsetX = 1000 * cardsBackgroundX/60 + cardsWaterScrollX;
			offsetY = 1000 * cardsBackgroundY/60 + cardsWaterScrollY;

			cardsPoly.ptTexX[0]	= cardsWaterScrollX / 100000.0F;
			cardsPoly.ptTexY[0]	= cardsWaterScrollY / 100000.0F;
			cardsPoly.ptTexX[1]	= offsetX / 100000.0F;
			cardsPoly.ptTexY[1]	= cardsWaterScrollY / 100000.0F;
			cardsPoly.ptTexX[2]	= offsetX / 100000.0F;
			cardsPoly.ptTexY[2]	= offsetY / 100000.0F;
			cardsPoly.ptTexX[3]	= cardsWaterScrollX / 100000.0F;
			cardsPoly.ptTexY[3]	= offsetY / 100000.0F;

			cardsPoly.ptX[0]	= left;
			cardsPoly.ptY[0]	= top;
			cardsPoly.ptZ[0]	= 0;

			cardsPoly.ptX[1]	= right;
			cardsPoly.ptY[1]	= top;
			cardsPoly.ptZ[1]	= 0;

			cardsPoly.ptX[2]	= right;
			cardsPoly.ptY[2]	= bottom;
			cardsPoly.ptZ[2]	= 0;

			cardsPoly.ptX[3]	= left;
			cardsPoly.ptY[3]	= bottom;
			cardsPoly.ptZ[3]	= 0;
			
			cardsVector.vectorRenderPolyDef(cardsPoly);

			// Second quad: the water texture tinted with a fixed colour and repeated twice across
			// and down. Without background animation it uses frame 0 and no scroll.
			if (cardsParent.gameGetAnimationOn(gameEngine.GAME_ANIM_BACKGROUND))
			{
				cardsPoly.texture = cardsProcs.procGetImage(gameEngine.IMAGE_WATER,
					this.cardsWaterIndex, null);
				
				sizeX		= cardsWaterScrollX;
				sizeY		= cardsWaterScrollY;
			}
			else
			{
				cardsPoly.texture = cardsProcs.procGetImage(gameEngine.IMAGE_WATER,
					0, null);
				
				sizeX		= sizeY		= 0;
			}
			
			cardsPoly.multiColors = false;
			cardsPoly.ptColor[0][0] = (208 + 0/256.0F) / 256.0F;
			cardsPoly.ptColor[0][1] = (240 + 0/256.0F) / 256.0F;
			cardsPoly.ptColor[0][2] = (256 + 0/256.0F) / 256.0F;
			cardsPoly.ptColor[0][3] = 1;
			cardsPoly.drawFlags = tools.common.polyDef.POLY_DRAW_FILL;

			offsetX		= (200000 + sizeX);
			offsetY		= (200000 + sizeY);

			cardsPoly.ptTexX[0]	= sizeX / 100000.0F;
			cardsPoly.ptTexY[0]	= sizeY / 100000.0F;
			cardsPoly.ptTexX[1]	= offsetX / 100000.0F;
			cardsPoly.ptTexY[1]	= sizeY / 100000.0F;
			cardsPoly.ptTexX[2]	= offsetX / 100000.0F;
			cardsPoly.ptTexY[2]	= offsetY / 100000.0F;
			cardsPoly.ptTexX[3]	= sizeX / 100000.0F;
			cardsPoly.ptTexY[3]	= offsetY / 100000.0F;

			cardsVector.vectorRenderPolyDef(cardsPoly);
		}

		private void cardsGetCribPegPosition(int[] posXY, byte placeIndex, 
			int score, bool opponent)
		{
			int[]				placeXY;
			int					posX, posY;
			int					sizeX, sizeY;
			float				adjX;
			float				spacing;
			float				stretchX, stretchY;
			float				originX, originY;
			float				angle;
			float				offX, offY;
			float				sinA, cosA;

			// NO_SCORE becomes -1, a spot before the first hole.
			if (score == NO_SCORE)
				score = -1;

			// Leave a gap after every group of five holes

			score += (score - 1) / 5;

			// With the gaps, score 5 stays 5, score 6 becomes 6 + 1 = 7 and score 10 becomes 11;
			// -1 and 0 are unchanged because the division truncates toward zero.
			placeXY = new int[3];
			cardsGetPlacePosition(placeXY, placeIndex, true);
			posX = placeXY[0];
			posY = placeXY[1];
			placeXY = null;

			// Same board rectangle as cardsRenderCribBoard: 270 units in from the place, 930 wide
			// and 3024 tall.
			posX += cardsMarginX * 9;
			posY += cardsMarginY;
			sizeX = cardsCardX * 2 - cardsMarginX * 17;
			sizeY = cardsCardY * 3;

			// Lane offset across the board: the opponent's track sits at 0.875 and the player's at
			// 1.125 of the horizontal stretch from the centre line.
			if (opponent)
				adjX = 0.875F;	
			else
				adjX = 1.125F;

			spacing = 7.0F;

			// Horizontal and vertical scale factors that turn the board's unit coordinates into
			// world units.
			stretchX = 320.0F;
			stretchX -= 8.0F * stretchX / 64.0F;
			stretchX = sizeX / 2.0F * 192.0F / stretchX;

			stretchY = 3.2857144F;
			stretchY = stretchX * ((float) sizeY / (float) sizeX) / stretchY;

			originX = sizeX / 2.0F + posX;
			originY = sizeX / 2.0F * stretchY / stretchX + posY;

			// Adjusted holes 0 to 42 run up the first side, with higher scores at smaller y.
			// Scores at or below 0 get an extra 1.5 hole offset toward the start.
			if (score <= 42)
			// First straight side
			{
				angle = 42 - score;
				if (score <= 0)
					angle += 1.5F;

				posXY[0] = (int) (originX - adjX * stretchX + 0.5F);
				posXY[1] = (int) (originY + spacing * angle / 42.0F * stretchY + 0.5F);
				
				return;
			}

			// Holes 43 to 54 go round the top curve over 12 holes, from one side to the other.
			if (score <= 54)
			// Top curve
			{
				angle = 54 - score;
				angle = 3.1416F * angle / 12.0F;

				sinA = (float) Math.Sin((double) angle);
				cosA = (float) Math.Cos((double) angle);

				offX = cosA * adjX;
				offY = sinA * adjX;

				posXY[0] = (int) (originX + offX * stretchX + 0.5F);
				posXY[1] = (int) (originY - offY * stretchY + 0.5F);

				return;
			}

			// Holes 55 to 96 run back down the other side.
			if (score <= 96)
			// Second straight side
			{
				angle = score - 54;

				posXY[0] = (int) (originX + adjX * stretchX + 0.5F);
				posXY[1] = (int) (originY + spacing * angle / 42.0F * stretchY + 0.5F);
				
				return;
			}

			// Holes 97 to 102 go round a tighter bottom curve of radius 0.375 or 0.625 about a
			// centre half a unit to the side.
			if (score <= 102)
			// Bottom curve
			{
				offX	= 0.5F;
				offY	= spacing;

				if (opponent)
					adjX = 0.375F;	
				else
					adjX = 0.625F;

				angle = score - 96;
				angle = 3.1416F * angle / 6.0F;

				sinA = (float) Math.Sin((double) angle);
				cosA = (float) Math.Cos((double) angle);

				offX	+= cosA * adjX;
				offY	+= sinA * adjX;

				posXY[0] = (int) (originX + offX * stretchX + 0.5F);
				posXY[1] = (int) (originY + offY * stretchY + 0.5F);

				return;
			}

			// Holes 103 to 144 run up the middle, 0.125 to either side of the centre line.
			if (score <= 144)
			// Middle straight
			{
				angle = 144 - score;

				adjX	= adjX - 1.0F;
				
				posXY[0] = (int) (originX - adjX * stretchX + 0.5F);
				posXY[1] = (int) (originY + spacing * angle / 42.0F * stretchY + 0.5F);

				return;
			}

			// Game hole

			posXY[0] = (int) (originX + 0.5F);
			// Anything beyond is the final hole, centred just above the straights.
			posXY[1] = (int) (originY - spacing * 1.25F / 42.0F * stretchY + 0.5F);
		}

		private void cardsRenderCribPeg(int posX, int posY,
			int depthA, int depthB, int sizeA, int sizeB,
			bool opponent)
		{
			bool		isShadow;

			// Equal depths draw only the flat cap at half alpha, as on a faded board. Otherwise
			// four sloped faces run from size A at depthA to size B at depthB, shaded 0.8, 0.6,
			// 0.4 and 0.6, with culling turned off for each. The opponent's pegs are tinted on the
			// red channel and the player's on blue.
			isShadow = depthA == depthB;

			cardsPoly.ptZ[0] = cardsPoly.ptZ[1] = depthA;
			cardsPoly.ptZ[2] = cardsPoly.ptZ[3] = depthB;

			cardsPoly.ptColor[0][0] = cardsPoly.ptColor[0][1] =
				cardsPoly.ptColor[0][2] = 0;
			if (isShadow)
				cardsPoly.ptColor[0][3] = 0.5F;
			else
				cardsPoly.ptColor[0][3] = 1;

			if (!isShadow)
			{
				cardsPoly.ptX[0] = posX;
				cardsPoly.ptY[0] = posY - sizeA;
				cardsPoly.ptX[1] = posX + sizeA;
				cardsPoly.ptY[1] = posY;
				cardsPoly.ptX[2] = posX + sizeB;
				cardsPoly.ptY[2] = posY;
				cardsPoly.ptX[3] = posX;
				cardsPoly.ptY[3] = posY - sizeB;

				if (opponent)
					cardsPoly.ptColor[0][0] = 0.8F;
				else
					cardsPoly.ptColor[0][2] = 0.8F;
				cardsVector.vectorRenderPolyDef(cardsPoly);
				cardsVector.vectorRenderCullLastPoly(false);

				cardsPoly.ptX[0] = posX + sizeA;
				cardsPoly.ptY[0] = posY;
				cardsPoly.ptX[1] = posX;
				cardsPoly.ptY[1] = posY + sizeA;
				cardsPoly.ptX[2] = posX;
				cardsPoly.ptY[2] = posY + sizeB;
				cardsPoly.ptX[3] = posX + sizeB;
				cardsPoly.ptY[3] = posY;

				if (opponent)
					cardsPoly.ptColor[0][0] = 0.6F;
				else
					cardsPoly.ptColor[0][2] = 0.6F;
				cardsVector.vectorRenderPolyDef(cardsPoly);
				cardsVector.vectorRenderCullLastPoly(false);

				cardsPoly.ptX[0] = posX;
				cardsPoly.ptY[0] = posY + sizeA;
				cardsPoly.ptX[1] = posX - sizeA;
				cardsPoly.ptY[1] = posY;
				cardsPoly.ptX[2] = posX - sizeB;
				cardsPoly.ptY[2] = posY;
				cardsPoly.ptX[3] = posX;
				cardsPoly.ptY[3] = posY + sizeB;

				if (opponent)
					cardsPoly.ptColor[0][0] = 0.4F;
				else
					cardsPoly.ptColor[0][2] = 0.4F;
				cardsVector.vectorRenderPolyDef(cardsPoly);
				cardsVector.vectorRenderCullLastPoly(false);

				cardsPoly.ptX[0] = posX - sizeA;
				cardsPoly.ptY[0] = posY;
				cardsPoly.ptX[1] = posX;
				cardsPoly.ptY[1] = posY - sizeA;
				cardsPoly.ptX[2] = posX;
				cardsPoly.ptY[2] = posY - sizeB;
				cardsPoly.ptX[3] = posX - sizeB;
				cardsPoly.ptY[3] = posY;

				if (opponent)
					cardsPoly.ptColor[0][0] = 0.6F;
				else
					cardsPoly.ptColor[0][2] = 0.6F;
				cardsVector.vectorRenderPolyDef(cardsPoly);
				cardsVector.vectorRenderCullLastPoly(false);
			}

			// The cap at depthB is tinted 0.7 in both forms.
			cardsPoly.ptZ[0] = cardsPoly.ptZ[1] = depthB;

			cardsPoly.ptX[0] = posX;
			cardsPoly.ptY[0] = posY - sizeB;
			cardsPoly.ptX[1] = posX + sizeB;
			cardsPoly.ptY[1] = posY;
			cardsPoly.ptX[2] = posX;
			cardsPoly.ptY[2] = posY + sizeB;
			cardsPoly.ptX[3] = posX - sizeB;
			cardsPoly.ptY[3] = posY;

			if (opponent)
				cardsPoly.ptColor[0][0] = 0.7F;
			else
				cardsPoly.ptColor[0][2] = 0.7F;
			cardsVector.vectorRenderPolyDef(cardsPoly);
		}

		private void cardsRenderCribBoard(byte placeIndex)
		{
			int[]						pointXY;
			int			left, top;
			int			width;
			int			height;
			int			boardDepth;
			int			pegDepth;
			int			pegSizeA, pegSizeB;
			int			maxDist;
			int			i, j, highestI;
			int			middleX, middleY;
			float		edgeSize;
			float		texX1, texX2;
			float		texY1, texY2;

			int[][]						pegParam;
			tools.common.rectDef		middleRect;

			// Boards cast no shadows, and hidden boards are skipped.
			if (cardsDrawingShadows || !cardsPlaces[placeIndex].visible)
				return;

			bool	isFaded;

			if (cardsPlaces[placeIndex].type == PLACE_TYPE_FADED_CRIB)
				isFaded = true;
			else
				isFaded = false;

			// Location

			pointXY = new int[3];
			cardsGetPlacePosition(pointXY, placeIndex, true);
			left = pointXY[0]; top = pointXY[1];

			// Board rectangle: 9 margins (270) in, one margin down, 2 card widths less 17 margins
			// (930) wide and 3 card heights (3024) tall.
			left += cardsMarginX * 9;
			top += cardsMarginY;
			width = cardsCardX * 2 - cardsMarginX * 17;
			height = cardsCardY * 3;

			// A faded board lies flat at depth 0, with no walls and half alpha.
			if (isFaded)
				boardDepth = 0;
			else
				boardDepth = cardsCardX/6;

			edgeSize = CARD_CRIB_TEX_EDGE_SIZE;

			// Quad poly values

			cardsPoly.texture = null;
			cardsPoly.numPoints = 4;

			cardsPoly.texDecal = false;
			cardsPoly.multiColors = false;
			cardsPoly.drawFlags = tools.common.polyDef.POLY_DRAW_FILL;

			cardsPoly.ptColor[0][0] =
				cardsPoly.ptColor[0][1] =
				cardsPoly.ptColor[0][2] = 1;
			if (isFaded)
				cardsPoly.ptColor[0][3] = 0.5F;
			else
				cardsPoly.ptColor[0][3] = 1;
			
			// Four walls rise from depth 0 to the board surface, shaded 0.8, 0.6, 0.4 and 0.6,
			// with culling turned off for each.
			if (!isFaded)
			{
				// Top wall

				cardsPoly.ptX[0] = left;
				cardsPoly.ptY[0] = top;
				cardsPoly.ptZ[0] = 0;
				cardsPoly.ptX[1] = left + width;
				cardsPoly.ptY[1] = top;
				cardsPoly.ptZ[1] = 0;
				cardsPoly.ptX[2] = left + width;
				cardsPoly.ptY[2] = top;
				cardsPoly.ptZ[2] = boardDepth;
				cardsPoly.ptX[3] = left;
				cardsPoly.ptY[3] = top;
				cardsPoly.ptZ[3] = boardDepth;

				texY2 = (1904.0F + edgeSize) / 2048.0F;
				texX1 = 592.0F / 2048.0F;
				texY1 = (2032.0F - edgeSize) / 2048.0F;
				texX2 = (592.0F + edgeSize) / 2048.0F;
				cardsPoly.ptTexX[0] = texX1;
				cardsPoly.ptTexY[0] = texY1;
				cardsPoly.ptTexX[1] = texX1;
				cardsPoly.ptTexY[1] = texY2;
				cardsPoly.ptTexX[2] = texX2;
				cardsPoly.ptTexY[2] = texY2;
				cardsPoly.ptTexX[3] = texX2;
				cardsPoly.ptTexY[3] = texY1;

				cardsPoly.ptColor[0][0] =
					cardsPoly.ptColor[0][1] =
					cardsPoly.ptColor[0][2] = 0.8F;
			
				cardsVector.vectorRenderPolyDef(cardsPoly);
				cardsVector.vectorRenderCullLastPoly(false);

				// Left wall

				cardsPoly.ptX[0] = left;
				cardsPoly.ptY[0] = top;
				cardsPoly.ptZ[0] = 0;
				cardsPoly.ptX[1] = left;
				cardsPoly.ptY[1] = top;
				cardsPoly.ptZ[1] = boardDepth;
				cardsPoly.ptX[2] = left;
				cardsPoly.ptY[2] = top + height;
				cardsPoly.ptZ[2] = boardDepth;
				cardsPoly.ptX[3] = left;
				cardsPoly.ptY[3] = top + height;
				cardsPoly.ptZ[3] = 0;

				texY2 = (2032.0F - edgeSize) / 2048.0F;
				texX1 = (592.0F + edgeSize) / 2048.0F;
				texY1 = 2032.0F / 2048.0F;
				texX2 = (976.0F - edgeSize) / 2048.0F;
				cardsPoly.ptTexX[0] = texX1;
				cardsPoly.ptTexY[0] = texY1;
				cardsPoly.ptTexX[1] = texX1;
				cardsPoly.ptTexY[1] = texY2;
				cardsPoly.ptTexX[2] = texX2;
				cardsPoly.ptTexY[2] = texY2;
				cardsPoly.ptTexX[3] = texX2;
				cardsPoly.ptTexY[3] = texY1;

				cardsPoly.ptColor[0][0] =
					cardsPoly.ptColor[0][1] =
					cardsPoly.ptColor[0][2] = 0.6F;
			
				cardsVector.vectorRenderPolyDef(cardsPoly);
				cardsVector.vectorRenderCullLastPoly(false);

				// Bottom wall

				cardsPoly.ptX[0] = left;
				cardsPoly.ptY[0] = top + height;
				cardsPoly.ptZ[0] = boardDepth;
				cardsPoly.ptX[1] = left + width;
				cardsPoly.ptY[1] = top + height;
				cardsPoly.ptZ[1] = boardDepth;
				cardsPoly.ptX[2] = left + width;
				cardsPoly.ptY[2] = top + height;
				cardsPoly.ptZ[2] = 0;
				cardsPoly.ptX[3] = left;
				cardsPoly.ptY[3] = top + height;
				cardsPoly.ptZ[3] = 0;

				texY2 = (1904.0F + edgeSize) / 2048.0F;
				texX1 = (976.0F - edgeSize) / 2048.0F;
				texY1 = (2032.0F - edgeSize) / 2048.0F;
				texX2 = 976.0F / 2048.0F;
				cardsPoly.ptTexX[0] = texX1;
				cardsPoly.ptTexY[0] = texY1;
				cardsPoly.ptTexX[1] = texX1;
				cardsPoly.ptTexY[1] = texY2;
				cardsPoly.ptTexX[2] = texX2;
				cardsPoly.ptTexY[2] = texY2;
				cardsPoly.ptTexX[3] = texX2;
				cardsPoly.ptTexY[3] = texY1;

				cardsPoly.ptColor[0][0] =
					cardsPoly.ptColor[0][1] =
					cardsPoly.ptColor[0][2] = 0.4F;
			
				cardsVector.vectorRenderPolyDef(cardsPoly);
				cardsVector.vectorRenderCullLastPoly(false);

				// Right wall

				cardsPoly.ptX[0] = left + width;
				cardsPoly.ptY[0] = top;
				cardsPoly.ptZ[0] = boardDepth;
				cardsPoly.ptX[1] = left + width;
				cardsPoly.ptY[1] = top;
				cardsPoly.ptZ[1] = 0;
				cardsPoly.ptX[2] = left + width;
				cardsPoly.ptY[2] = top + height;
				cardsPoly.ptZ[2] = 0;
				cardsPoly.ptX[3] = left + width;
				cardsPoly.ptY[3] = top + height;
				cardsPoly.ptZ[3] = boardDepth;

				texY2 = 1904.0F / 2048.0F;
				texX1 = (592.0F + edgeSize) / 2048.0F;
				texY1 = (1904.0F + edgeSize) / 2048.0F;
				texX2 = (976.0F - edgeSize) / 2048.0F;
				cardsPoly.ptTexX[0] = texX1;
				cardsPoly.ptTexY[0] = texY1;
				cardsPoly.ptTexX[1] = texX1;
				cardsPoly.ptTexY[1] = texY2;
				cardsPoly.ptTexX[2] = texX2;
				cardsPoly.ptTexY[2] = texY2;
				cardsPoly.ptTexX[3] = texX2;
				cardsPoly.ptTexY[3] = texY1;

				cardsPoly.ptColor[0][0] =
					cardsPoly.ptColor[0][1] =
					cardsPoly.ptColor[0][2] = 0.6F;
			
				cardsVector.vectorRenderPolyDef(cardsPoly);
				cardsVector.vectorRenderCullLastPoly(false);
			}

			// Board surface

			cardsPoly.ptX[0] = left;
			cardsPoly.ptY[0] = top;
			cardsPoly.ptZ[0] = boardDepth;
			cardsPoly.ptX[1] = left + width;
			cardsPoly.ptY[1] = top;
			cardsPoly.ptZ[1] = boardDepth;
			cardsPoly.ptX[2] = left + width;
			cardsPoly.ptY[2] = top + height;
			cardsPoly.ptZ[2] = boardDepth;
			cardsPoly.ptX[3] = left;
			cardsPoly.ptY[3] = top + height;
			cardsPoly.ptZ[3] = boardDepth;

			// The surface uses the inner part of the board's atlas region, inset by edgeSize on
			// every side.
			texY2 = (1904.0F + edgeSize) / 2048.0F;
			texX1 = (592.0F + edgeSize) / 2048.0F;
			texY1 = (2032.0F - edgeSize) / 2048.0F;
			texX2 = (976.0F - edgeSize) / 2048.0F;
			cardsPoly.ptTexX[0] = texX1;
			cardsPoly.ptTexY[0] = texY1;
			cardsPoly.ptTexX[1] = texX1;
			cardsPoly.ptTexY[1] = texY2;
			cardsPoly.ptTexX[2] = texX2;
			cardsPoly.ptTexY[2] = texY2;
			cardsPoly.ptTexX[3] = texX2;
			cardsPoly.ptTexY[3] = texY1;

			cardsPoly.ptColor[0][0] =
				cardsPoly.ptColor[0][1] =
				cardsPoly.ptColor[0][2] = 1;

			cardsVector.vectorRenderPolyDef(cardsPoly);

			// Solid texel for the pegs

			cardsPoly.ptTexX[0] = 761 / 2048.0F;
			cardsPoly.ptTexY[0] = 1519 / 2048.0F;
			cardsPoly.ptTexX[1] = 761 / 2048.0F;
			cardsPoly.ptTexY[1] = 1520 / 2048.0F;
			cardsPoly.ptTexX[2] = 760 / 2048.0F;
			cardsPoly.ptTexY[2] = 1520 / 2048.0F;
			cardsPoly.ptTexX[3] = 760 / 2048.0F;
			cardsPoly.ptTexY[3] = 1519 / 2048.0F;

			// Crib pegs

			if (isFaded)
				pegDepth = boardDepth;
			else
				pegDepth = cardsCardX/4 + boardDepth;
			// On a raised board, pegs stand a quarter card width (180) above the surface, 12 units
			// across at the board and 24 at the top; on a faded board they lie flat.
			pegSizeA = cardsCardX / 60;
			pegSizeB = cardsCardX / 30;

			// Sort pegs by distance from view center

			middleRect = new tools.common.rectDef();
			// Pegs are sorted by their projected distance from the view centre and drawn farthest
			// first, so nearer pegs cover farther ones.
			cardsVector.vectorViewGet2DBounds(middleRect, null);
			middleX = middleRect.centerX(); middleY = middleRect.centerY();

			pegParam = new int[4][];
			for (i = 0; i < 4; i++)
			{
				pegParam[i] = new int[3];
			}

			cardsGetCribPegPosition(pointXY, placeIndex,
				this.cardsCribScorePlr1, false);
			pointXY[2] = 0;
			pegParam[0][0] = pointXY[0];
			pegParam[0][1] = pointXY[1];
			cardsVector.vectorWorld3DToScreen(pointXY);
			pegParam[0][2] = cardsVector.vectorGetLength(
				pointXY[0] - middleX, pointXY[1] - middleY);
			
			cardsGetCribPegPosition(pointXY, placeIndex,
				this.cardsCribScorePlr2, false);
			pointXY[2] = 0;
			pegParam[1][0] = pointXY[0];
			pegParam[1][1] = pointXY[1];
			cardsVector.vectorWorld3DToScreen(pointXY);
			pegParam[1][2] = cardsVector.vectorGetLength(
				pointXY[0] - middleX, pointXY[1] - middleY);
			
			cardsGetCribPegPosition(pointXY, placeIndex,
				this.cardsCribScoreOpp1, true);
			pointXY[2] = 0;
			pegParam[2][0] = pointXY[0];
			pegParam[2][1] = pointXY[1];
			cardsVector.vectorWorld3DToScreen(pointXY);
			pegParam[2][2] = cardsVector.vectorGetLength(
				pointXY[0] - middleX, pointXY[1] - middleY);
			
			cardsGetCribPegPosition(pointXY, placeIndex,
				this.cardsCribScoreOpp2, true);
			pointXY[2] = 0;
			pegParam[3][0] = pointXY[0];
			pegParam[3][1] = pointXY[1];
			cardsVector.vectorWorld3DToScreen(pointXY);
			pegParam[3][2] = cardsVector.vectorGetLength(
				pointXY[0] - middleX, pointXY[1] - middleY);

			// Farthest pegs first

			for (j = 0; j < 4; j++)
			{
				maxDist = -1;
				highestI = -1;

				for (i = 0; i < 4; i++)
				{
					if (pegParam[i][2] > maxDist)
					{
						highestI	= i;
						maxDist		= pegParam[highestI][2];
					}
				}

				if (highestI >= 0)
				{
					// The drawn peg's distance is set to -1 so it is not picked again; indices 2
					// and 3 are the opponent's pegs.
					pegParam[highestI][2] = -1;

					cardsRenderCribPeg(
						pegParam[highestI][0], pegParam[highestI][1],
						boardDepth, pegDepth,
						pegSizeA, pegSizeB, highestI > 1);
				}
			}
		}

		private void cardsRenderCard(byte cardIndex, bool isPlace)
		{
			int[]		pointXY;
			tools.common.polyDef		itsPoly;
			tools.common.rectDef		texRect, itsBounds;
			byte		placeIndex;
			byte		nextIndex;
			byte		faceIndex;
			byte		placeTex;
			byte		rank;
			byte		suitIndex;
			byte		shadowSide;
			int			cardWidth, cardHeight;
			int			posX, posY;
			int			origX, origY;
			int			prevX, prevY;
			int			diffX, diffY;
			int			overlap;
			int			depth;
			int			centerX, centerY, centerZ;
			int			angleX, angleY, angleZ;
			int			texIndex, texIndex2;
			int			helpIndex;
			int			shade;
			int			i;
			float		texCol, texRow;
			float		texLeft, texRight;
			float		texTop, texBottom;
			float		swap;
			bool		markAtBottom;
			bool		hilited;
			bool		faceisup;

			// In help mode, a place with a build target is drawn twice: a recursive call with
			// cardsRenderingHelpTop draws the top half showing the target rank, then this call
			// draws the bottom half showing the suit rule.
			if (cardsHelpOn && !cardsRenderingHelpTop)
			{
				if (isPlace)
				{
					if (cardsPlaces[cardIndex].buildType != NO_SUIT)
					{
						cardsRenderingHelpTop = true;
						cardsRenderCard(cardIndex, isPlace);
						cardsRenderingHelpTop = false;			
					}
				}
			}

			// When isPlace is set, cardIndex is a place index.
			if (!isPlace)
				placeIndex = NO_PLACE;
			else
				placeIndex = cardIndex;

			// Return if targeting a crib board

			if (isPlace && ((cardsPlaces[placeIndex].type == PLACE_TYPE_CRIB) ||
				(cardsPlaces[placeIndex].type == PLACE_TYPE_FADED_CRIB)))
			{
				cardsRenderCribBoard(placeIndex);
				return;
			}

			// Hide hidden cards

			if (!isPlace && !cardsCards[cardIndex].visible)
				return;

			if (isPlace && !cardsPlaces[placeIndex].visible)
				return;

			if (!isPlace && cardsCards[cardIndex].cardPlace == 102 &&
				cardsCards[cardIndex].animDistance == 0)
			{
				// Cards resting at this place are not drawn
				
				return;
			}

			// The shadow pass draws only cards lifted off the table by a running animation.
			if (cardsDrawingShadows && !isPlace)
			{
				if (cardsCards[cardIndex].animDistance == 0 ||
					cardsCards[cardIndex].animCurPosZ == 0)
				{
					return;
				}
			}

			pointXY = new int[3];
			itsBounds = new tools.common.rectDef();
			texRect = new tools.common.rectDef();
			cardsGetCardSize(pointXY);
			cardWidth = pointXY[0]; cardHeight = pointXY[1];

			// Do shadow stuff

			shadowSide = 0;
			// Shadow joining: if the previous shadow belongs to a card directly below (1), right
			// of (2), above (3) or left of (4) this one, within one card size, the two shadows are
			// merged further on. Place 103 opts out.
			if (cardsDrawingShadows && !isPlace)
			{
				if (cardsPrevCard != NO_CARD && cardsShadowPoly != null &&
					cardsCards[cardIndex].cardPlace != 103)
				{
					cardsGetCardPosition(pointXY, cardsPrevCard, 2);
					prevX = pointXY[0];
					prevY = pointXY[1];
					cardsGetCardPosition(pointXY, cardIndex, 2);
					posX = pointXY[0];
					posY = pointXY[1];

					if (posX == prevX)
					{
						if (posY < prevY && posY >= prevY - cardHeight)
						{
							shadowSide = 1;
						}
						else if (posY > prevY && posY <= prevY + cardHeight)
						{
							shadowSide = 3;
						}
					}
					else if (posY == prevY)
					{
						if (posX < prevX && posX >= prevX - cardWidth)
						{
							shadowSide = 2;
						}
						else if (posX > prevX && posX <= prevX + cardWidth)
						{
							shadowSide = 4;
						}
					}
				}

				cardsPrevCard = cardIndex;
			}
			else
			{
				cardsPrevCard = NO_CARD;
			}

			// Get horizontal texture index

			if (isPlace)
			{
				if (cardsPlaces[placeIndex].type == PLACE_TYPE_NORMAL)
				{
					placeTex = 0;
				}
				else if (cardsPlaces[placeIndex].type == PLACE_TYPE_REDEAL)
				{
					placeTex = 1;
				}
				else if (cardsPlaces[placeIndex].type == PLACE_TYPE_END)
				{
					placeTex = 2;
				}
				else if (cardsPlaces[placeIndex].type == PLACE_TYPE_1)
				{
					placeTex = 3;
				}
				else if (cardsPlaces[placeIndex].type == PLACE_TYPE_2)
				{
					placeTex = 4;
				}
				else if (cardsPlaces[placeIndex].type == PLACE_TYPE_3)
				{
					placeTex = 5;
				}
				else if (cardsPlaces[placeIndex].type == PLACE_TYPE_X)
				{
					placeTex = 6;
				}
				else if (cardsPlaces[placeIndex].type == PLACE_TYPE_TRUMP)
				{
					placeTex = 7;
				}
				else if (cardsPlaces[placeIndex].type == PLACE_TYPE_A_TO_K)
				{
					placeTex = 64;
				}
				else if (cardsPlaces[placeIndex].type >= PLACE_TYPE_RANK)
				{
					placeTex = (byte) (PLACE_TYPE_RANK +
						(cardsPlaces[placeIndex].type - PLACE_TYPE_RANK + 1));
				}
				else
				{
					placeTex = 0;
				}
			}
			else
			{
				placeTex = 0;
			}

			// Calculate place/card's upper left hand point

			if (!isPlace)
			{
				// Cards use their live world position, animated if moving; places use their world
				// origin.
				cardsGetCardPosition(pointXY, cardIndex, 2);
				posX = pointXY[0]; posY = pointXY[1];
			}
			else if (isPlace)
			{
				cardsGetPlacePosition(pointXY, placeIndex, true);
				posX = pointXY[0]; posY = pointXY[1];
			}
			else
			{
				posX = posY = 0;
			}

			// Save off location for later checks

			origX = posX; origY = posY;

			texRect.top		= 0;
			texRect.left	= 0;
			texRect.bottom	= cardHeight;
			texRect.right	= cardWidth;

			// Overlap trimming for a resting card: when the next card in the stack rests on the
			// same place, offset only horizontally or only vertically by less than a card size
			// minus 80, only the uncovered strip plus 80 units is drawn. Example: a card 100 units
			// lower on top leaves texRect.bottom at 180 of 1008.
			if (!isPlace && cardsCards[cardIndex].animDistance == 0 &&
				cardIndex != cardsRevealIndex)
			{
				nextIndex	= cardsCardToDeckIndex(cardIndex);

				if (nextIndex < cardsNumCards - 1)
				{
					nextIndex = cardsDeckToCardIndex((byte) (nextIndex + 1));

					if (cardsCards[nextIndex].animDistance == 0 &&
						cardsCards[nextIndex].cardPlace ==
							cardsCards[cardIndex].cardPlace)
					{
						// Adjust card width and height based on 
						//	offset of next card in deck. Doing this
						//	allows a card to overlap the card behind
						//	it and save precious screen space.

						cardsGetCardPosition(pointXY, nextIndex, 2);
						diffX		= pointXY[0] - posX;
						diffY		= pointXY[1] - posY;

						// Completely covered by the next card

						if (diffX == 0 && diffY == 0)
							return;

						overlap = 80;
						
						if (diffX == 0 || diffY == 0)
						{
							if (diffX > -cardWidth + overlap &&
								diffX < cardWidth - overlap &&
								diffY > -cardHeight + overlap &&
								diffY < cardHeight - overlap)
							{
								if (diffX == 0)
								{
									if (diffY > 0)
										texRect.bottom = texRect.top + 
											diffY + overlap;
									else
										texRect.top = texRect.bottom + 
											diffY - overlap;
								}
								else if (diffX > 0)
								{
									texRect.right = texRect.left + 
										diffX + overlap;
								}
								else
								{
									texRect.left = texRect.right + 
										diffX - overlap;
								}
							}
						}
					}
				}
			}

			// Do blend spot adjustments

			if (cardsDoingBlend)
			{
				// The cross-fade overlay is inset on its untrimmed edges by 30 units top and
				// bottom and 25 at the sides (3% and 3.5% of the card, rounded).
				if (texRect.top == 0)
					texRect.top += cardsScale(cardHeight, 30, 1000);

				if (texRect.left == 0)
					texRect.left += cardsScale(cardWidth, 35, 1000);

				if (texRect.bottom == cardHeight)
					texRect.bottom -= cardsScale(cardHeight, 30, 1000);

				if (texRect.right == cardWidth)
					texRect.right -= cardsScale(cardWidth, 35, 1000);
			}

			// Help halves: the rank half ends at 65/128 of the height and the suit half starts at
			// 63/128, so they overlap slightly.
			if (cardsHelpOn)
			{
				if (isPlace && cardsPlaces[placeIndex].buildType != NO_SUIT)
				{
					// Represent target
					if (cardsRenderingHelpTop)
					{
						texRect.bottom = cardHeight * 65/128;
					}
					else
					{
						texRect.top = cardHeight * 63/128;
					}
				}
			}

			// Adjust position on screen by offset

			if (!isPlace)
			{
				// The centre offset moves the card onto its place's rotated layout; moving cards
				// use the interpolated offset.
				if (cardsCards[cardIndex].animDistance != 0)
				{
					posX		+= cardsCards[cardIndex].animCurCenterX;
					posY		+= cardsCards[cardIndex].animCurCenterY;
				}
				else
				{
					posX		+= cardsCards[cardIndex].cardCenterX;
					posY		+= cardsCards[cardIndex].cardCenterY;
				}
			}

			// Get vertical texture index

			if (cardIndex == NO_CARD)
			{
				// Default card back
				
				faceIndex = 0;
			}
			else if (!cardsParent.gameGetAnimationOn(gameEngine.GAME_ANIM_CARD_BACK))
			{
				// Default card back
				
				faceIndex = 0;
			}
			else
			{
				// Animated backs use the card's current back image. The blend pass draws the next
				// one, which wraps to 0 past the last back.
				faceIndex = cardsCards[cardIndex].backIndex;
				if (cardsDoingBlend)
					faceIndex++;
			}

			if (faceIndex >= cardsProcs.procGetValue(gameEngine.REQUEST_NUM_CARD_BACKS))
				faceIndex = 0;

			// Calculate flip state

			if (cardsDrawingShadows || cardIndex == NO_CARD)
				faceisup = false;
			else if (cardIndex == cardsRevealIndex)
				faceisup = true;
			else
				faceisup = cardsCards[cardIndex].faceUp;

			bool	subLink, showingBack;

			showingBack = false;
			subLink		= false;
			texIndex2	= -1;
			// Texture cell, with 14 cells per atlas row. Help places use cells from 130 (137 with
			// no target), rank places pick a suit image, other places use cells from 88, face-up
			// cards use their card index plus one spare cell per suit row, and backs start at 56.
			if (cardsHelpOn && isPlace)
			{
				if (cardsPlaces[placeIndex].buildType == NO_SUIT)
				{
					texIndex = 137;
				}
				else if (cardsRenderingHelpTop)
				{
					texIndex = 130 + 
						BUILD_GET_RANK(cardsPlaces[placeIndex].buildType);
				}
				else
				{
					texIndex = 130 + 
						BUILD_GET_SUIT(cardsPlaces[placeIndex].buildType);
				}
			}
			else if (isPlace && placeTex > PLACE_TYPE_RANK)
			{
				// The suit of a rank place comes from its position within its place range, modulo
				// 4, plus the rotating suit offset when foundation animation is on.
				if (isPlace && placeIndex <= 59)
					suitIndex = placeIndex;
				else if (placeIndex >= 60 && placeIndex <= 69)
					suitIndex = (byte) (placeIndex - 60);
				else if (placeIndex >= 70 && placeIndex <= 79)
					suitIndex = (byte) (placeIndex - 70);
				else if (placeIndex >=80 && placeIndex <= 99)
					suitIndex = (byte) (placeIndex - 80);
				else
					suitIndex = 0;

				if (!cardsParent.gameGetAnimationOn(gameEngine.GAME_ANIM_FOUNDATION))
					suitIndex = (byte) (suitIndex % 4);
				else
					suitIndex = (byte) ((suitIndex + this.cardsSuitAnimSuit) % 4);

				// A rank place of type 50 has placeTex 51, giving cell suit*14; A_TO_K uses the
				// spare cell suit*14 + 13. The next suit's image is prepared as texIndex2 for the
				// cross-fade.
				if (placeTex == 64)
					texIndex = suitIndex * 14 + 13;
				else
					texIndex = suitIndex * 14 - 1 +
						(placeTex - PLACE_TYPE_RANK);

				suitIndex = (byte) ((suitIndex + 1) % 4);

				if (!cardsParent.gameGetAnimationOn(gameEngine.GAME_ANIM_FOUNDATION))
					texIndex2 = -1;
				else if (placeTex == 64)
					texIndex2 = suitIndex * 14 + 13;
				else
					texIndex2 = suitIndex * 14 - 1 +
						(placeTex - PLACE_TYPE_RANK);

				subLink = true;
			}
			else if (isPlace)
			{
				texIndex = 88 + placeTex;
			}
			else if (cardsDrawingShadows)
			{
				texIndex = 0;
			}
			else if (faceisup)
			{
				// Example: card 37 gives 37 % 52 = 37 plus 37 / 13 = 2, so cell 39, in row 2,
				// column 11.
				texIndex = cardIndex % 52;
				texIndex += texIndex / 13;
			}
			else if (!isPlace)
			{
				texIndex = 56 + faceIndex;
				showingBack = true;
			}
			else
			{
				texIndex = 56;
				showingBack = true;
			}

			// Rank used for key hilites

			if (!isPlace)
			{
				rank	= cardsIndexToRank(cardIndex);
			}
			else
			{
				rank = 0;
			}

			// Highlight order: the drop target under a drag first, then rank level 2, then no
			// highlight for face-down cards, then the card's own flag, rank level 1, and finally
			// movable cards while the modifier is held.
			if (!cardsDrawingShadows && cardsIsHilite && origX == cardsHiliteX
					&& origY == cardsHiliteY)
			{
				hilited = true;
			}
			else if (cardsDrawingShadows || cardIndex == NO_CARD)
			{
				hilited = false;
			}
			else if (cardsHiliteRank[rank] == 2)
			{
				hilited = true;
			}
			else if (!faceisup)
			{
				hilited = false;
			}
			else if (!isPlace && cardsCards[cardIndex].hilited)
			{
				hilited = true;
			}
			else if (cardsHiliteRank[rank] == 1)
			{
				hilited = true;
			}
			else if (cardsShowCardsThatMove && !isPlace && cardsCardCanMove(cardIndex))
			{
				hilited = true;
			}
			else
			{
				hilited = false;
			}

			// Figure out depth

			if (cardsDrawingShadows)
			{
				// Shadows lie at depth 0 on the table; places use their own depth and cards their
				// live depth.
				depth = 0;
			}
			else if (isPlace)
			{
				depth = cardsPlaces[placeIndex].placePosZ;
			}
			else if (cardIndex == NO_CARD)
			{
				depth = 0;
			}
			else if (cardsCards[cardIndex].animDistance != 0)
			{
				depth = cardsCards[cardIndex].animCurPosZ;
			}
			else
			{
				depth = cardsCards[cardIndex].cardPosZ;
			}

			// Calculate card corners

			itsBounds.top		= posY + texRect.top;
			itsBounds.left		= posX + texRect.left;
			itsBounds.bottom	= posY + texRect.bottom;
			itsBounds.right		= posX + texRect.right;

			cardsPoly.texture = null;
			cardsPoly.numPoints = 4;

			cardsPoly.texDecal = false;
			cardsPoly.multiColors = false;
			cardsPoly.drawFlags = tools.common.polyDef.POLY_DRAW_FILL;

			// Shadows are black at 3/8 alpha.
			if (cardsDrawingShadows)
			{
				cardsPoly.ptColor[0][0] = cardsPoly.ptColor[0][1] =
					cardsPoly.ptColor[0][2] = 0;
				cardsPoly.ptColor[0][3] = 3.0F/8.0F;
			}
			else
			{
				if (cardsHelpOn)
				{
					if (isPlace)
					{
						helpIndex = placeIndex;
					}
					else if (!isPlace)
					{
						helpIndex = cardsCards[cardIndex].cardPlace;
					}
					else
					{
						helpIndex = NO_PLACE;
					}

					// Help tints by place range, indexing cardsHelpColors.
					if (helpIndex >= 0 && helpIndex <= 59)
					{
						helpIndex = 1;
					}
					else if (helpIndex >= 60 && helpIndex <= 69)
					{
						helpIndex = 3;
					}
					else if (helpIndex >= 70 && helpIndex <= 79)
					{
						helpIndex = 4;
					}
					else if (helpIndex >= 80 && helpIndex <= 99)
					{
						helpIndex = 2;
					}
					else if (helpIndex == 100)
					{
						helpIndex = 6;
					}
					else if (helpIndex == 101)
					{
						helpIndex = 5;
					}
					else
					{
						helpIndex = 0;
					}
				}
				else
				{
					helpIndex = 0;
				}

				if (helpIndex != 0)
				{
					cardsPoly.ptColor[0][0] =
						cardsHelpColors[helpIndex][0];
					cardsPoly.ptColor[0][1] =
						cardsHelpColors[helpIndex][1];
					cardsPoly.ptColor[0][2] =
						cardsHelpColors[helpIndex][2];
				}
				else
				{
					cardsPoly.ptColor[0][0] =
						cardsPoly.ptColor[0][1] = 
						cardsPoly.ptColor[0][2] = 1;
				}

				// Rank places are drawn at half brightness, with alpha fading from 3/8 toward 0
				// over each suit period while the second pass fades the next suit in at the
				// complementary alpha. Without foundation animation, alpha stays at 3/8.
				if (subLink)
				{
					cardsPoly.ptColor[0][0] /= 2.0F;
					cardsPoly.ptColor[0][1] /= 2.0F;
					cardsPoly.ptColor[0][2] /= 2.0F;

					cardsPoly.ptColor[0][3] = 3.0F/8.0F * cardsSuitAnimTime / 150.0F;
					cardsPoly.ptColor[0][3] = 3.0F/8.0F - cardsPoly.ptColor[0][3];

					if (!cardsParent.gameGetAnimationOn(gameEngine.GAME_ANIM_FOUNDATION))
						cardsPoly.ptColor[0][3] = 3.0F/8.0F;
				}
				else if (cardsDoingBlend)
				{
					// The blend overlay's alpha is its frame divided by the frame count, fading
					// the next back in.
					cardsPoly.ptColor[0][3] = 
						(float) cardsCards[cardIndex].backBlendNum 
						/ (float) cardsProcs.procGetValue(gameEngine.REQUEST_NUM_BACK_BLENDS);
				}
				else
				{
					cardsPoly.ptColor[0][3] = 1;
				}
			}

			// Texture coordinates start as 0..1 within the card. They are mapped into the atlas
			// only after the polygon has been rendered and it is known which side faces the
			// viewer.
			cardsPoly.ptTexX[0]	= (float) texRect.left / cardWidth;
			cardsPoly.ptTexY[0]	= (float) texRect.top / cardHeight;
			cardsPoly.ptTexX[1]	= (float) texRect.right / cardWidth;
			cardsPoly.ptTexY[1]	= cardsPoly.ptTexY[0];
			cardsPoly.ptTexX[2]	= cardsPoly.ptTexX[1];
			cardsPoly.ptTexY[2]	= (float) texRect.bottom / cardHeight;
			cardsPoly.ptTexX[3]	= cardsPoly.ptTexX[0];
			cardsPoly.ptTexY[3]	= cardsPoly.ptTexY[2];
			
			// Cards the game reports as inverted are drawn turned 180 degrees, by mirroring both
			// texture axes.
			if (!cardsHelpOn && !isPlace &&
				cardsParent.gameGetBuildDirInverted(cardIndex))
			{
				cardsPoly.ptTexX[0]	= 1.0F - cardsPoly.ptTexX[0];
				cardsPoly.ptTexY[0]	= 1.0F - cardsPoly.ptTexY[0];
				cardsPoly.ptTexX[1]	= 1.0F - cardsPoly.ptTexX[1];
				cardsPoly.ptTexY[1]	= 1.0F - cardsPoly.ptTexY[1];
				cardsPoly.ptTexX[2]	= 1.0F - cardsPoly.ptTexX[2];
				cardsPoly.ptTexY[2]	= 1.0F - cardsPoly.ptTexY[2];
				cardsPoly.ptTexX[3]	= 1.0F - cardsPoly.ptTexX[3];
				cardsPoly.ptTexY[3]	= 1.0F - cardsPoly.ptTexY[3];
			}

			cardsPoly.ptX[0]	= itsBounds.left;
			cardsPoly.ptY[0]	= itsBounds.top;
			cardsPoly.ptZ[0]	= depth;

			cardsPoly.ptX[1]	= itsBounds.right;
			cardsPoly.ptY[1]	= itsBounds.top;
			cardsPoly.ptZ[1]	= depth;

			cardsPoly.ptX[2]	= itsBounds.right;
			cardsPoly.ptY[2]	= itsBounds.bottom;
			cardsPoly.ptZ[2]	= depth;

			cardsPoly.ptX[3]	= itsBounds.left;
			cardsPoly.ptY[3]	= itsBounds.bottom;
			cardsPoly.ptZ[3]	= depth;

			// Do rotations here
			// Get center pivot to rotate about

			centerX	= posX + cardWidth / 2;
			// Rotations pivot on the card's centre at its depth and are applied about X, then Y,
			// then Z.
			centerY	= posY + cardHeight / 2;
			centerZ	= depth;

			if (!isPlace)
			{
				if (cardsCards[cardIndex].animDistance != 0)
				{
					angleX = cardsCards[cardIndex].animCurAngleX;
					angleY = cardsCards[cardIndex].animCurAngleY;
					angleZ = cardsCards[cardIndex].animCurAngleZ;
				}
				else
				{
					angleX = cardsCards[cardIndex].cardAngleX;
					angleY = cardsCards[cardIndex].cardAngleY;
					angleZ = cardsCards[cardIndex].cardAngleZ;
				}

				// Cards on floating places share the place's bob, and the Y bump adds angleY/25 *
				// extraY/1000 on top.
				if (cardsCards[cardIndex].cardPlace >= 60 &&
					cardsCards[cardIndex].cardPlace <=
					(60 + CARDS_FLOAT_NUM - 1) &&
					cardsParent.gameGetAnimationOn(gameEngine.GAME_ANIM_FOUNDATION))
				{
					angleX += cardsFloats[
						cardsCards[cardIndex].cardPlace - 60].angleX;
					angleY += cardsFloats[
						cardsCards[cardIndex].cardPlace - 60].angleY;
					angleZ += cardsFloats[
						cardsCards[cardIndex].cardPlace - 60].angleZ;
					angleY += (cardsFloats[
						cardsCards[cardIndex].cardPlace - 60].angleY / 25) *
						cardsFloats[
						cardsCards[cardIndex].cardPlace - 60].extraY
						/ 1000;
				}
			}
			else if (isPlace)
			{
				angleX = cardsPlaces[placeIndex].placeAngleX;
				angleY = cardsPlaces[placeIndex].placeAngleY;
				angleZ = cardsPlaces[placeIndex].placeAngleZ;
				if (placeIndex >= 60 && placeIndex <=
					60 + CARDS_FLOAT_NUM - 1 &&
					cardsParent.gameGetAnimationOn(gameEngine.GAME_ANIM_FOUNDATION))
				{
					angleX += cardsFloats[placeIndex - 60].angleX;
					angleY += cardsFloats[placeIndex - 60].angleY;
					angleZ += cardsFloats[placeIndex - 60].angleZ;
					angleY += (cardsFloats[placeIndex - 60].angleY / 25) *
						cardsFloats[placeIndex - 60].extraY / 1000;
				}
			}
			else
			{
				angleX = angleY = angleZ = 0;
			}

			// Rotate around X axis
	
			if (angleX != 0)
			{
				for (i = 0; i < 4; i++)
				{
					pointXY[0] = cardsPoly.ptZ[i];
					pointXY[1] = cardsPoly.ptY[i];
					cardsVector.vector2DCenterRotate(pointXY,
						centerZ, centerY, angleX);
					cardsPoly.ptZ[i] = pointXY[0];
					cardsPoly.ptY[i] = pointXY[1];
				}
			}

			// Rotate around Y axis

			if (angleY != 0)
			{
				for (i = 0; i < 4; i++)
				{
					pointXY[0] = cardsPoly.ptX[i];
					pointXY[1] = cardsPoly.ptZ[i];
					cardsVector.vector2DCenterRotate(pointXY,
						centerX, centerZ, angleY);
					cardsPoly.ptX[i] = pointXY[0];
					cardsPoly.ptZ[i] = pointXY[1];
				}
			}

			// Rotate around Z axis

			if (angleZ != 0)
			{
				for (i = 0; i < 4; i++)
				{
					pointXY[0] = cardsPoly.ptX[i];
					pointXY[1] = cardsPoly.ptY[i];
					cardsVector.vector2DCenterRotate(pointXY,
						centerX, centerY, angleZ);
					cardsPoly.ptX[i] = pointXY[0];
					cardsPoly.ptY[i] = pointXY[1];
				}
			}

			pointXY = null;

			// Render
			cardsVector.vectorRenderPolyDef(cardsPoly);

			// Shadow merge: this shadow polygon is emptied, and its corners on the shared side are
			// copied into the previous shadow, which then stretches over both cards. Side 1 copies
			// the top corners, 3 the bottom, 2 the left and 4 the right.
			if (shadowSide != 0)
			{
				// Grab my rendered poly location for rotation test

				itsPoly = cardsVector.vectorRenderGetLastPoly();
				itsPoly.numPoints = 0;

				// Only do corners that touch the shadow side

				if (shadowSide == 1 || shadowSide == 2)
				{
					cardsShadowPoly.ptX[0] = itsPoly.ptX[0];
					cardsShadowPoly.ptY[0] = itsPoly.ptY[0];
					cardsShadowPoly.ptZ[0] = itsPoly.ptZ[0];
				}

				if (shadowSide == 4 || shadowSide == 1)
				{
					cardsShadowPoly.ptX[1] = itsPoly.ptX[1];
					cardsShadowPoly.ptY[1] = itsPoly.ptY[1];
					cardsShadowPoly.ptZ[1] = itsPoly.ptZ[1];
				}

				if (shadowSide == 3 || shadowSide == 4)
				{
					cardsShadowPoly.ptX[2] = itsPoly.ptX[2];
					cardsShadowPoly.ptY[2] = itsPoly.ptY[2];
					cardsShadowPoly.ptZ[2] = itsPoly.ptZ[2];
				}

				if (shadowSide == 2 || shadowSide == 3)
				{
					cardsShadowPoly.ptX[3] = itsPoly.ptX[3];
					cardsShadowPoly.ptY[3] = itsPoly.ptY[3];
					cardsShadowPoly.ptZ[3] = itsPoly.ptZ[3];
				}
			}
			else if (cardsDrawingShadows)
			{
				// Grab my rendered poly location for rotation test

				cardsShadowPoly = cardsVector.vectorRenderGetLastPoly();
			}
			else
			{
				// If we don't do a put-down shadow, we need to
				// make sure we don't have anything lying around
				
				cardsShadowPoly = null;
			}

			// Do postponed texture coordinate process

			shade = 0;
			// When the rendered polygon faces away, face and back swap and the X texture
			// coordinates mirror, so a card turned past edge-on shows its other side the right way
			// round.
			if (!cardsDrawingShadows && !isPlace)
			{
				// Work out what side is showing

				itsPoly = cardsVector.vectorRenderGetLastPoly();
				if (itsPoly.lookingAtBack)
				{
					if (showingBack)
					{
						texIndex = cardIndex % 52;
						texIndex += texIndex / 13;
					}
					else
					{
						texIndex = 56 + faceIndex;
					}

					swap = itsPoly.ptTexX[0];
					itsPoly.ptTexX[0] = itsPoly.ptTexX[1];
					itsPoly.ptTexX[1] = swap;
					swap = itsPoly.ptTexX[2];
					itsPoly.ptTexX[2] = itsPoly.ptTexX[3];
					itsPoly.ptTexX[3] = swap;

					showingBack = !showingBack;
				}

				// Adjust card brightness if necessary

				if (hilited && !subLink && !cardsHelpOn)
				{
					// A highlight darkens the card by 0.3 through cardsApplyShadeToRGB.
					shade -= 80;
				}

				cardsApplyShadeToRGB(itsPoly.ptColor[0], shade);
			}

			// Continue post-poned texture coordinate process

			itsPoly = cardsVector.vectorRenderGetLastPoly();

			// Get texture cell

			texCol = texIndex % 14;
			// Cell to atlas texels: cells are 146 wide and 202 tall, with a 1-texel inset. Cell 39
			// maps to x 1607..1751 and y 405..605, each divided by 2048.
			texRow = texIndex / 14;

			texLeft = texCol * 146.0F + 1;
			texRight = (texCol + 1) * 146.0F - 1;

			// Rows 4 and up (backs, from cell 56) use 136-texel rows starting at y 808, and cards
			// add 408 for each step of the selected back set.
			if (texRow >= 4)
			{
				texRow -= 4;

				texTop		= texRow * 136.0F + CARD_TEXT_MARGIN2;
				texBottom	= (texRow + 1) * 136.0F - CARD_TEXT_MARGIN2;

				texRow = 808;
				if (!isPlace)
				{
					texRow += cardsProcs.procGetValue(gameEngine.REQUEST_CUR_CARD_BACK) * 408;
				}

				texTop += texRow;
				texBottom += texRow;
			}
			else
			{
				texTop		= texRow * 202.0F + 1;
				texBottom	= (texRow + 1) * 202.0F - 1;
			}

			for (i = 0; i < 4; i++)
			{
				itsPoly.ptTexX[i] =
					((texRight - texLeft) * itsPoly.ptTexX[i] + texLeft)
						/ 2048.0F;
				itsPoly.ptTexY[i] =
					((texBottom - texTop) * itsPoly.ptTexY[i] + texTop)
						/ 2048.0F;
			}

			// Superimpose a backside being drawn because it
			// looks even better?!?!
			
			if (!cardsDrawingShadows && !isPlace)
			{
				// If showing back side

				if (showingBack && !cardsDoingBlend &&
					cardsParent.gameGetAnimationOn(gameEngine.GAME_ANIM_CARD_BACK) &&
					cardsCards[cardIndex].backBlendNum != 0)
				{
					// A showing back with a nonzero blend frame is drawn again with the next back
					// image over it, fading between the two.
					cardsDoingBlend = true;
					cardsRenderCard(cardIndex, isPlace);
					cardsDoingBlend = false;
				}
			}

			// Cross-fade pass for rank places: the same quad with the next suit's cell, at the
			// complementary alpha.
			if (subLink && texIndex2 >= 0)
			{
				texCol = texIndex2 % 14;
				texRow = texIndex2 / 14;

				texLeft = texCol * 146.0F + 1;
				texRight = (texCol + 1) * 146.0F - 1;

				texTop		= texRow * 202.0F + 1;
				texBottom	= (texRow + 1) * 202.0F - 1;
					
				for (i = 0; i < 4; i++)
				{
					cardsPoly.ptTexX[i] =
						((texRight - texLeft) * 
							cardsPoly.ptTexX[i] + texLeft)
							/ 2048.0F;
					cardsPoly.ptTexY[i] =
						((texBottom - texTop) * 
							cardsPoly.ptTexY[i] + texTop)
							/ 2048.0F;
				}
			

				cardsPoly.texture = null;
				cardsPoly.ptColor[0][3] = 
					3.0F/8.0F - cardsPoly.ptColor[0][3];
				cardsVector.vectorRenderPolyDef(cardsPoly);
			}

			// Superimpose a greyed-out place card if it's
			// hilited

			if (isPlace)
			{
				// A highlighted place gets a black overlay at 1/4 alpha, sampled from cell 0.
				if (hilited)
				{
					texCol = texRow = 0;
					texLeft = texCol * 146.0F + 1;
					texRight = (texCol + 1) * 146.0F - 1;
					texTop = texRow * 202.0F + 1;
					texBottom = (texRow + 1) * 202.0F - 1;
				
					cardsPoly.ptTexX[0] = cardsPoly.ptTexX[3] =
						cardsPoly.ptTexY[0] = cardsPoly.ptTexY[1] = 0;

					cardsPoly.ptTexX[1] = cardsPoly.ptTexX[2] =
						cardsPoly.ptTexY[2] = cardsPoly.ptTexY[3] = 1;
				
					for (i = 0; i < 4; i++)
					{
						cardsPoly.ptTexX[i] =
							((texRight - texLeft) * 
								cardsPoly.ptTexX[i] + texLeft)
								/ 2048.0F;
						cardsPoly.ptTexY[i] =
							((texBottom - texTop) * 
								cardsPoly.ptTexY[i] + texTop)
								/ 2048.0F;
					}
				

					cardsPoly.texture = null;
					cardsPoly.ptColor[0][0] =
						cardsPoly.ptColor[0][1] =
							cardsPoly.ptColor[0][2] = 0.0F;					
					cardsPoly.ptColor[0][3] = 64/256.0F;
					cardsVector.vectorRenderPolyDef(cardsPoly);
				}
			}

			// A trump place? Throw a spiffy suit on it
			
			if (isPlace && cardsPlaces[placeIndex].type == PLACE_TYPE_TRUMP)
			{
				// Trump places show the suit from REQUEST_TRUMP in the middle of the card, red for
				// hearts and diamonds. Values above SUIT_CLUB use the second suit set and move the
				// small mark to the bottom edge.
				suitIndex = (byte) cardsProcs.procGetValue(gameEngine.REQUEST_TRUMP);

				if (suitIndex != NO_SUIT)
				{
					// Second set of suits marks the other position

					if (suitIndex > SUIT_CLUB)
					{
						suitIndex -= SUIT_CLUB + 1;
						markAtBottom = true;
					}
					else
					{
						markAtBottom = false;
					}

					// Suit symbol area: 20% in from each side, from 37% down from the top to 23%
					// up from the bottom.
					cardsPoly.ptX[0] += cardWidth * 20 / 100;
					cardsPoly.ptY[0] += cardHeight * 37 / 100;
					cardsPoly.ptX[1] -= cardWidth * 20 / 100;
					cardsPoly.ptY[1] += cardHeight * 37 / 100;
					cardsPoly.ptX[2] -= cardWidth * 20 / 100;
					cardsPoly.ptY[2] -= cardHeight * 23 / 100;
					cardsPoly.ptX[3] += cardWidth * 20 / 100;
					cardsPoly.ptY[3] -= cardHeight * 23 / 100;

					if (suitIndex == 0 || suitIndex == 1)
					{
						cardsPoly.ptTexY[0] = 1088.0F / 2048.0F;
						cardsPoly.ptTexY[2] = 1152.0F / 2048.0F;
					}
					else
					{
						cardsPoly.ptTexY[0] = 1152.0F / 2048.0F;
						cardsPoly.ptTexY[2] = 1216.0F / 2048.0F;
					}

					if (suitIndex == 0 || suitIndex == 2)
					{
						cardsPoly.ptTexX[0] = 1792.0F / 2048.0F;
						cardsPoly.ptTexX[1] = 1856.0F / 2048.0F;
					}
					else
					{
						cardsPoly.ptTexX[0] = 1856.0F / 2048.0F;
						cardsPoly.ptTexX[1] = 1920.0F / 2048.0F;
					}

					cardsPoly.ptTexY[1] = cardsPoly.ptTexY[0];
					cardsPoly.ptTexX[2] = cardsPoly.ptTexX[1];
					cardsPoly.ptTexX[3] = cardsPoly.ptTexX[0];
					cardsPoly.ptTexY[3] = cardsPoly.ptTexY[2];

					cardsPoly.texture = null;
					cardsPoly.ptColor[0][0]=
						cardsPoly.ptColor[0][1]=
						cardsPoly.ptColor[0][2] = 0;
					cardsPoly.ptColor[0][3] = 1;

					if (suitIndex == 0 || suitIndex == 2)
						cardsPoly.ptColor[0][0] = 1;
					
					cardsVector.vectorRenderPolyDef(cardsPoly);

					// Render little check mark image

					cardsPoly.ptTexX[0] = 761 / 2048.0F;
					cardsPoly.ptTexY[0] = 1513 / 2048.0F;
					cardsPoly.ptTexX[1] = 768 / 2048.0F;
					cardsPoly.ptTexY[1] = 1525 / 2048.0F;
					cardsPoly.ptTexX[2] = 753 / 2048.0F;
					cardsPoly.ptTexY[2] = 1525 / 2048.0F;
					cardsPoly.ptTexX[3] = 760 / 2048.0F;
					cardsPoly.ptTexY[3] = 1513 / 2048.0F;

					cardsPoly.texture = null;
					cardsPoly.ptColor[0][0] = 0;
					cardsPoly.ptColor[0][1] = 128/256.0F;

					if (markAtBottom)
					{
						cardsPoly.ptY[0] = cardsPoly.ptY[3] = 
							itsBounds.bottom - cardHeight/18;
						cardsPoly.ptY[1] = cardsPoly.ptY[2] = 
							itsBounds.bottom - cardHeight/9;
					}
					else
					{
						cardsPoly.ptY[0] = cardsPoly.ptY[3] = 
							itsBounds.top + cardHeight/18;
						cardsPoly.ptY[1] = cardsPoly.ptY[2] = 
							itsBounds.top + cardHeight/9;
					}
					cardsPoly.ptX[0] = cardsPoly.ptX[3] =
						itsBounds.left + cardWidth/2;
					cardsPoly.ptX[1] = itsBounds.left + cardWidth/3;
					cardsPoly.ptX[2] = itsBounds.right - cardWidth/3;
					
					cardsVector.vectorRenderPolyDef(cardsPoly);
				}
			}
		}

		private void cardsRenderButton()
		{
			int				saveX, saveY, saveZ;
			int				saveAngleX, saveAngleY, saveAngleZ;
			bool			saveVisible;

			if (!cardsIsButton)
				return;

			// Place 100 is borrowed to draw the button: its fields are saved, set to the button's
			// grid spot with no angle and made visible, the place is drawn, and the fields are
			// restored.
			saveX = cardsPlaces[100].placePosX;
			saveY = cardsPlaces[100].placePosY;
			saveZ = cardsPlaces[100].placePosZ;
			saveAngleX = cardsPlaces[100].placeAngleX;
			saveAngleY = cardsPlaces[100].placeAngleY;
			saveAngleZ = cardsPlaces[100].placeAngleZ;
			saveVisible = cardsPlaces[100].visible;

			cardsPlaces[100].placePosX = cardsButtonX;
			cardsPlaces[100].placePosY = cardsButtonY;
			cardsPlaces[100].placePosZ = 0;
			cardsPlaces[100].placeAngleX = 0;
			cardsPlaces[100].placeAngleY = 0;
			cardsPlaces[100].placeAngleZ = 0;
			cardsPlaces[100].visible = true;

			cardsRenderCard(100, true);

			cardsPlaces[100].placePosX = saveX;
			cardsPlaces[100].placePosY = saveY;
			cardsPlaces[100].placePosZ = saveZ;
			cardsPlaces[100].placeAngleX = saveAngleX;
			cardsPlaces[100].placeAngleY = saveAngleY;
			cardsPlaces[100].placeAngleZ = saveAngleZ;
			cardsPlaces[100].visible = saveVisible;
		}

		private int cardsScale(int val, int num, int den)
		{
			// Rounded val * num / den. For example, cardsScale(5250, 72, 750) = (378000 + 375) /
			// 750 = 504.
			return (val * num + den / 2) / den;
		}
	}
}
