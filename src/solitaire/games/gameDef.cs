namespace solitaire.games {
	/// <summary>
	/// Holds one variant's rules as public fields with no checks between them. Callers must keep
	/// related fields consistent, such as each pile count against its array length.
	/// </summary>
	class gameDef {

		// A random seed that is no seed: gameSetGame asks the host for a new one.
		public const int GMST_BAD = -1;

		//Used with card addition sequence fields
		public const int NO_DIR = 0;
		/// <summary>
		/// Direction values are distinct powers of two so they can be OR-ed together. NO_DIR is 0,
		/// the absence of every flag.
		/// </summary>
		public const int UP     = 1;
		public const int DOWN   = 2;
		public const int LEFT   = 4;
		public const int RIGHT  = 8;
		//Hidden values uses to direction by addition sequences
		public const int VERT   = UP | DOWN;
		public const int HORZ   = LEFT | RIGHT;
		
		//Suit Sequence Types
		public const int SUIT_SAME_AS_BUILD = 0;
		/// <summary>
		/// SUIT_SAME_AS_BUILD and SUIT_NO_MATCH share the value 0, so comparing a stored 0 against
		/// either name succeeds.
		/// </summary>
		public const int SUIT_NO_MATCH      = 0;
		public const int SUIT_SAME_SUIT     = 1;
		public const int SUIT_ALT_SUIT      = 2;
		public const int SUIT_SAME_COLOR    = 3;
		public const int SUIT_ALT_COLOR     = 4;

		//Misc Values For Tableau
		public const int MISC_TAB_NONE        = 0;
		/// <summary>
		/// Each misc group numbers from 1 on its own, so a value only has meaning with its group.
		/// For example, 2 is SLY_FOX for tableau and waste but SULTAN for foundation.
		/// </summary>
		public const int MISC_TAB_SHAMROCKS   = 1; //http://solitairelaboratory.com/solitaire/Shamrocks.html
		public const int MISC_TAB_SLY_FOX     = 2; //http://solitairelaboratory.com/solitaire/SlyFox.html
		public const int MISC_TAB_BRISTOL     = 3; //http://solitairelaboratory.com/solitaire/Bristol.html
		public const int MISC_TAB_STRADEGY    = 4; //http://solitairelaboratory.com/solitaire/Stradegy.html
		public const int MISC_TAB_CITADEL     = 5; //http://solitairelaboratory.com/solitaire/Citadel.html
		public const int MISC_TAB_INTELLIGENCE= 6; //http://solitairelaboratory.com/solitaire/Intelligence.html
		public const int MISC_TAB_GATE        = 7; //http://solitairelaboratory.com/solitaire/Gate.html

		//Misc Values For Foundation
		public const int MISC_FOUN_NONE       = 0;
		public const int MISC_FOUN_ALTERNATE  = 1; //http://solitairelaboratory.com/solitaire/Alternation.html
		public const int MISC_FOUN_SULTAN     = 2; //http://solitairelaboratory.com/solitaire/Sultan.html

		//Misc Values For Reserve
		public const int MISC_RES_NONE            = 0;
		public const int MISC_RES_TOURNAMENT      = 1; //http://solitairelaboratory.com/solitaire/Tournament.html
		public const int MISC_RES_OSMOSIS         = 2; //http://solitairelaboratory.com/solitaire/Osmosis.html
		public const int MISC_RES_SQUADRON_LEADER = 3; //http://solitairelaboratory.com/solitaire/SquadronLeader.html
		public const int MISC_RES_FROG            = 4; //http://solitairelaboratory.com/solitaire/Frog.html
		public const int MISC_RES_BATSFORD        = 5; //http://solitairelaboratory.com/solitaire/Batsford.html
		public const int MISC_RES_GRAND_DUCHESS   = 6; //http://solitairelaboratory.com/solitaire/GrandDuchess.html

		//Misc Values For Waste
		public const int MISC_WAST_NONE            = 0;
		public const int MISC_WAST_GOLF            = 1; //http://solitairelaboratory.com/solitaire/Golf.html
		public const int MISC_WAST_SLY_FOX         = 2; //http://solitairelaboratory.com/solitaire/SlyFox.html
		public const int MISC_WAST_GENERAL_PATIENCE= 3; //http://solitairelaboratory.com/solitaire/GeneralPatience.html

		//Misc Values For Stock
		public const int MISC_STOC_NONE            = 0;
		public const int MISC_STOC_AGNES           = 1; //http://solitairelaboratory.com/solitaire/Agnes.html          http://solitairelaboratory.com/solitaire/AgnesSorel.html
		public const int MISC_STOC_GERMAN_PATIENCE = 2; //http://solitairelaboratory.com/solitaire/GermanPatienceII.html
		public const int MISC_STOC_BLOCKADE        = 3; //http://solitairelaboratory.com/solitaire/Blockade.html       http://solitairelaboratory.com/solitaire/TripleTowers.html

		//----[Max Piles]------------------------------
		public const int MAX_TAB_PILES  = 54;
		public const int MAX_FOUN_PILES = 8;

		//----[Base Rank]------------------------------
		public const int BASE_RANK_DEALT    = 1; //http://solitairelaboratory.com/solitaire/TheClub.html
		public const int BASE_RANK_FIRST_PLAY= 2;//http://solitairelaboratory.com/solitaire/Cascade.html http://solitairelaboratory.com/solitaire/Fascination.html
		public const int BASE_RANK_CHOOSE   = 3; //http://solitairelaboratory.com/solitaire/Arsenic.html http://solitairelaboratory.com/solitaire/Agnes.html
		public const int BASE_RANK_ANTI_BASE= 4; //http://solitairelaboratory.com/solitaire/Katz.html
		public const int BASE_RANK_          = 5;
		/// <summary>
		/// A fixed rank r, with ace as 1 and king as 13, is stored as r + 5. A 7 is 12, a 10 is 15
		/// and a king is 18.
		/// </summary>
		public const int BASE_RANK_ACE      = 6;
	    public const int BASE_RANK_2        = 7;
	    public const int BASE_RANK_3        = 8;
	    public const int BASE_RANK_4        = 9;
	    public const int BASE_RANK_5        = 10;
	    public const int BASE_RANK_6        = 11;
	    public const int BASE_RANK_7        = 12;
	    public const int BASE_RANK_8        = 13;
	    public const int BASE_RANK_9        = 14;
	    public const int BASE_RANK_10       = 15;
		public const int BASE_RANK_JACK     = 16;
		public const int BASE_RANK_QUEEN    = 17;
		public const int BASE_RANK_KING     = 18;
		
		//----[Deal To Base]---------------------------
		public const int DEAL_BASE_NONE    = 1; //http://solitairelaboratory.com/solitaire/Glitter3.html
		public const int DEAL_BASE_ALL     = 2; //http://solitairelaboratory.com/solitaire/TheClub.html   http://solitairelaboratory.com/solitaire/Eureka.html
		public const int DEAL_BASE_FIRST   = 3; //http://solitairelaboratory.com/solitaire/Glitter.html    http://solitairelaboratory.com/solitaire/Glitter3.html
		public const int DEAL_BASE_THREE   = 4; //http://solitairelaboratory.com/solitaire/FencingGrafitti.html

		//---[Reserve Max]------------------------
		public const int MAX_RES_PILES  = 20;
		public int genGen_width;
		public int genGen_height;
		public int genGen_preferWidth;
		public int genGen_preferHeight;
		public byte genGen_numDecks; //STANFORD has 2
		public bool genGen_isPicture;//BELL has picture false

		public int genRed_buttonX;
		public int genRed_buttonY;
		public int genRed_buttonAngle;
		public int genRed_numDeals; //http://solitairelaboratory.com/solitaire/AsYouWish.html
		public bool genRed_isNumDeals; //http://solitairelaboratory.com/solitaire/Andante.html http://solitairelaboratory.com/solitaire/Unravel.html
		public bool genRed_shift;
		public bool genRed_reshuffle;
		public bool genRed_isButton; //http://solitairelaboratory.com/solitaire/Mirzl.html
		public bool genRed_tableau;
		public bool genRed_reserve;
		public bool genRed_waste;
		public bool genRed_dealTableau;
		public bool genRed_dealReserve;
		public bool genRed_dealWaste;
		
		//---[Misc General Section]---
		public byte genMisc_tableau;    //http://solitairelaboratory.com/solitaire/Shamrocks.html
		public byte genMisc_foundation; //http://solitairelaboratory.com/solitaire/Alternation.html
		public byte genMisc_reserve;    //http://solitairelaboratory.com/solitaire/Tournament.html
		public byte genMisc_waste;      //http://solitairelaboratory.com/solitaire/Golf.html
		public byte genMisc_stock;      //http://solitairelaboratory.com/solitaire/Agnes.html

		public string genInfo_comments;    //http://myfreeonlinesolitaire.com/Forces.html
		public string genInfo_aka;         //http://myfreeonlinesolitaire.com/Blondininen.html
		public string genInfo_variationOf; //http://solitairelaboratory.com/solitaire/NepalSludges.html
		public string genInfo_difference;  //http://myfreeonlinesolitaire.com/DoubleBaker.html
		public string genInfo_variations;  //http://solitairelaboratory.com/solitaire/FortyStrategies.html
		
		/// <summary>
		/// Always MAX_TAB_PILES (54) slots. tabGen_numPiles is a separate byte, and this array's
		/// length never follows it.
		/// </summary>
		public gamePile[] tabGen_piles = new gamePile[MAX_TAB_PILES];
		public bool tabGen_isTableau;
		public byte tabGen_numPiles;
		
		//---[Tableau Build Section]---
		//Maximum number of cards on a pile build
		public bool tabBild_isMaxCards; //http://solitairelaboratory.com/solitaire/StrategyNo1.html
		public byte tabBild_maxCards;

		//Used to determine if tableau can be built with rank sequence
		public bool tabBild_isRankSeq; //http://solitairelaboratory.com/solitaire/BigPussy.html
		public bool tabBild_buildDown;
		public bool tabBild_buildUp; //http://solitairelaboratory.com/solitaire/Delta.html
		public bool tabBild_baseWrap; //http://solitairelaboratory.com/solitaire/Tar.html
		public bool tabBild_stepsOfTwo;
		public byte tabBild_addRanks; //http://solitairelaboratory.com/solitaire/Tralee.html
		public byte tabBild_rankSum;

		//Used to determine if tableau can be built with same suit sequence
		public bool tabBild_isSuitSeq;
		public byte tabBild_suitSeqType; //http://solitairelaboratory.com/solitaire/Murmet.html

		//---[Tableau Play From Section]---
		//Used to determine if tableau piles can be played on with additional conditions
		public bool tabFrom_canPlayFrom;
		//Cards that can move from a tableau pile
		public bool tabFrom_topCard;
		public bool tabFrom_anyCard;     //http://solitairelaboratory.com/solitaire/Borodino.html           
		public bool tabFrom_anyCardOnce; //http://solitairelaboratory.com/solitaire/CommandersHeadquarters.html
		public bool tabFrom_entirePile;  //http://solitairelaboratory.com/solitaire/Intelligence.html
		//Sequence moves allowed from tableau piles
		public bool tabFrom_sequence; //http://solitairelaboratory.com/solitaire/ClassicCadran.html     
		public bool tabFrom_seqRank;  //http://solitairelaboratory.com/solitaire/ClassicCadran.html
		public bool tabFrom_seqSuit;  //http://solitairelaboratory.com/solitaire/DevilAtElbow.html
		public byte tabFrom_seqSuitType;
		public bool tabFrom_startWithABase; //http://solitairelaboratory.com/solitaire/Milwaukee.html

		//---[Tableau Play To Section]------	
		//Used to determine if tableau piles can be played on with additional conditions
		public bool tabTo_canPlayTo;
		//What types of piles can cards be played to
		public bool tabTo_foundation;
		public bool tabTo_tableau;
		public bool tabTo_reserve;
		public bool tabTo_waste;
		//Only Cards of a single rank can be played at a time
		public bool tabTo_oneCard;
		//Used to determine if tableau piles can be played on with additional conditions when the pile is empty
		public bool tabTo_canPlayToMT;
		//What types of piles can cards be played to
		public bool tabTo_foundationMT;
		public bool tabTo_tableauMT;
		public bool tabTo_reserveMT;
		public bool tabTo_wasteMT;
		public bool tabTo_baseMT;     //http://solitairelaboratory.com/solitaire/Citadel.html
		public bool tabTo_antiBaseMT; //http://solitairelaboratory.com/solitaire/Well.html
		public bool tabTo_otherMT;

		public bool founGen_isBaseFoundation;
		public byte founGen_numBasePiles;
		/// <summary>
		/// The default 0 matches no BASE_RANK value, since they run from 1 to 18.
		/// </summary>
		public byte founGen_rankBase;
		public byte founGen_dealBase;
		/// <summary>
		/// Base and anti-base foundations each get their own MAX_FOUN_PILES (8) slots, sized
		/// independently of founGen_numBasePiles and founGen_numABasePiles.
		/// </summary>
		public gamePile[] founGen_pilesBase = new gamePile[MAX_FOUN_PILES];
		public bool founGen_isABaseFoundation;
		public byte founGen_numABasePiles;
		public byte founGen_rankABase;
		public byte founGen_dealABase;
		public gamePile[] founGen_pilesABase = new gamePile[MAX_FOUN_PILES];
		
		//---[Foundation Build Section]---
		//Used to determine if foundation with base card can be built with rank sequence
		public bool founBild_isRankSeq;
		public bool founBild_stepsOfTwo;
		//Used when foundation can cycle past base card either form top to bottom, bottom to top, or wrap around
		public bool founBild_isBaseCycles;
		public byte founBild_cyclesBase;
		//Used when foundation can cycle past anti-base card either form top to bottom, bottom to top, or wrap around
		public bool founBild_isABaseCycles;
		public byte founBild_cyclesABase;
		//Used to determine if foundation can be built with same suit sequence
		public bool founBild_isSuitSeq;
		public byte founBild_suitSeqType;

		//---[Foundation Play Section]---
		//Used to determine if tableau piles can be played on with additional conditions
		public bool founFrom_canPlayFromBase;
		public bool founFrom_canPlayFromABase;

		//---[Foundation Play To Section]---	
		//Used to determine if tableau piles can be played on with additional conditions
		public bool founTo_fullSequence;  //http://solitairelaboratory.com/solitaire/Cascade.html
		public bool founTo_canPlayTo;
		//What types of piles can cards be played to
		public bool founTo_foundation; //http://solitairelaboratory.com/solitaire/Gate.html
		public bool founTo_tableau;    //http://solitairelaboratory.com/solitaire/Alternation.html
		public bool founTo_reserve;    //http://solitairelaboratory.com/solitaire/Alternation.html
		public bool founTo_waste;	   //http://solitairelaboratory.com/solitaire/Alternation.html
		//Used to determine if tableau piles can be played on with additional conditions when the pile is empty
		public bool founTo_canPlayToMT;
		//What types of piles can cards be played to
		public bool founTo_foundationMT;
		public bool founTo_tableauMT;
		public bool founTo_reserveMT;
		public bool founTo_wasteMT;

		/// <summary>
		/// Always MAX_RES_PILES (20) slots, independent of resGen_numPiles.
		/// </summary>
		public gamePile[] resGen_piles = new gamePile[MAX_RES_PILES];
		public bool resGen_isReserve;
		public byte resGen_numPiles;
		
		//---[Reserve Build Section]---
		//Maximum number of cards on a pile build
		public bool resBild_isMaxCards;//http://solitairelaboratory.com/solitaire/ThirteenTwenty.html
		public byte resBild_maxCards;
		//Used to determine if tableau can be built with rank sequence
		public bool resBild_isRankSeq;
		public bool resBild_buildDown;
		public bool resBild_buildUp;
		public bool resBild_baseWrap;
		public bool resBild_stepsOfTwo;
		//Used to determine if tableau can be built with same suit sequence
		public bool resBild_isSuitSeq;
		public byte resBild_suitSeqType;

		//---[Reserve Play From Section]---
		//Used to determine if tableau piles can be played on with additional conditions
		public bool resFrom_canPlayFrom;

		//Cards that can move from a tableau pile
		public bool resFrom_topCard;
		public bool resFrom_anyCard;
		public bool resFrom_entirePile;
		
		//Sequence moves allowed from tableau piles
		public bool resFrom_sequence;
		public bool resFrom_seqRank;
		public bool resFrom_seqSuit;
		public byte resFrom_seqSuitType;
		
		public bool resFrom_autoToMTTableau; //http://solitairelaboratory.com/solitaire/Fox.html http://solitairelaboratory.com/solitaire/TheSlot.html

		//---[Reserve Play To Section]---	
		//Used to determine if tableau piles can be played on with additional conditions
		public bool resTo_canPlayTo;
		//What types of piles can cards be played to
		public bool resTo_foundation;
		public bool resTo_tableau;
		public bool resTo_reserve;
		public bool resTo_waste;

		//Only Cards of a single rank can be played at a time
		public bool resTo_oneCard;

		//Used to determine if tableau piles can be played on with additional conditions when the pile is empty
		public bool resTo_canPlayToMT;
		//What types of piles can cards be played to
		public bool resTo_foundationMT;
		public bool resTo_tableauMT;
		public bool resTo_reserveMT;
		public bool resTo_wasteMT;
		
		public int        wastGen_x;
		public int        wastGen_y;
		public int        wastGen_angle;
		public bool       wastGen_isWaste;
		public byte       wastGen_dealNum;
		public byte       wastGen_buildDir;
		
		//---[Waste Build Section]---
		public bool wastBild_isMaxCards;
		public byte wastBild_maxCards;
		public bool wastBild_isRankSeq;
		public bool wastBild_buildDown;
		public bool wastBild_buildUp;
		public bool wastBild_baseWrap;
		public bool wastBild_stepsOfTwo;
		public bool wastBild_isSuitSeq;
		public byte wastBild_suitSeqType;
		
		//---[Waste Playe From Section]---
		public bool wastFrom_canPlayFrom;
		public bool wastFrom_topCard;
		public bool wastFrom_entirePile;
		public bool wastFrom_sequence;
		public bool wastFrom_seqRank;
		public bool wastFrom_seqSuit;
		public byte wastFrom_seqSuitType;

		//---[Waste Playe To Section]---
		public bool wastTo_canPlayTo;
		public bool wastTo_foundation;
		public bool wastTo_tableau;
		public bool wastTo_reserve;
		public bool wastTo_oneCard;
		public bool wastTo_canPlayToMT;
		public bool wastTo_foundationMT;
		public bool wastTo_tableauMT;
		public bool wastTo_reserveMT;
		public bool wastTo_ifStockIsMT;

		public int        stocGen_x;
		public int        stocGen_y;
		public int        stocGen_angle;
		public bool       stocGen_isStock; //No Value its either there or its not

		//---[Stock Play From Section]---
		public bool stocFrom_tableau;
		public byte stocFrom_tableauNum;
		public bool stocFrom_tableauMT;
		public bool stocFrom_tableauNotMT;
		public bool stocFrom_tableauAuto;

		public bool stocFrom_reserve;
		public byte stocFrom_reserveNum;
		public bool stocFrom_reserveMT;
		public bool stocFrom_reserveNotMT;
		public bool stocFrom_reserveAuto;

		public bool stocFrom_waste;
		public byte stocFrom_wasteNum;
		public bool stocFrom_wasteMT;
		public bool stocFrom_wasteNotMT;
		public bool stocFrom_wasteAuto;

		public bool stocFrom_stock;
		public byte stocFrom_stockNum;
		public bool stocFrom_stockAuto;
		public bool stocFrom_tableauAutoOnce;

		///Constructor initalize game pile information along with counters
		public gameDef() {
			// Every slot gets its own gamePile, so any index below the maximum is non-null until
			// dispose. Slots beyond the variant's pile count keep all fields at 0.
			int x = 0;
			for (; x < MAX_TAB_PILES; x++){ tabGen_piles   [x] = new gamePile();}
			for (x = 0; x < MAX_RES_PILES; x++){ resGen_piles [x] = new gamePile();}
			// Base and anti-base arrays share one loop because both have MAX_FOUN_PILES entries.
			for (x = 0; x < MAX_FOUN_PILES; x++){
				founGen_pilesBase [x] = new gamePile();
				founGen_pilesABase[x] = new gamePile();
			}
		}
		
		/// <summary>
		/// Drops every pile reference and then the pile arrays themselves. Afterwards all four
		/// arrays are null and only the constructor fills them, so any pile access on this object
		/// throws. The null checks make a second call do nothing. Scalar fields and strings are
		/// left as they are.
		/// </summary>
		public void dispose() {
			int x;
			if (tabGen_piles != null){
				for (x = 0; x < MAX_TAB_PILES; x ++){
					if (tabGen_piles[x] != null){ tabGen_piles[x] = null; }
				}
				tabGen_piles = null;
			}
			if (founGen_pilesBase != null){
				for (x = 0; x < MAX_FOUN_PILES; x ++){
					if (founGen_pilesBase[x] != null){ founGen_pilesBase [x] = null; }
				}
				founGen_pilesBase = null;
			}
			if (founGen_pilesABase != null){
				for (x = 0; x < MAX_FOUN_PILES; x ++){
					if (founGen_pilesABase[x] != null){ founGen_pilesABase[x] = null; }
				}
				founGen_pilesABase = null;
			}
			if (resGen_piles != null){
				for (x = 0; x < MAX_RES_PILES; x ++){
					if (resGen_piles[x] != null){ resGen_piles[x] = null; }
				}
				resGen_piles = null;
			}
		}
		
		/// <summary>
		/// Plain holder for one pile's layout and deal settings. All fields start at 0 because the
		/// constructor sets nothing.
		/// </summary>
		public class gamePile {
			public int x;
			public int y;
			public int angle;
			/// <summary>
			/// dealNum and numFaceUp are bytes, so counts above 255 cannot be stored.
			/// </summary>
			public byte dealNum;
			public byte numFaceUp;
			public byte buildDir;
			public gamePile(){}
		}   
	}
}
