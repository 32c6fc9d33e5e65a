namespace solitaire.games
{
    /// <summary>
    /// Single command block passed between the board and a game's main proc. action picks which
    /// fields below take part, and each trailing tag lists the actions that read or write that
    /// field.
    /// </summary>
    class gameProc
    {
        /// <summary>
        /// Codes stored in action.
        /// </summary>
        public const int ACTION_NONE = 0;
        public const int ACTION_INIT_GAME = 1;
        public const int ACTION_EXIT = 2;
        public const int ACTION_PREFS = 3; //bool result
        public const int ACTION_IDLE = 4;
        public const int ACTION_CAN_CARD_MOVE = 5;
        public const int ACTION_LEGALIZE_MOVE = 6;
        public const int ACTION_ANIME_IDLE = 7;
        public const int ACTION_CLICK = 8;
        public const int ACTION_UNDO_REDO = 9; //bool trueUndoElseRedo
        public const int ACTION_SAVE = 10;
        public const int ACTION_LOAD = 11;
        public const int ACTION_SAVE_GAME_DEF = 12; //bool result
        public const int ACTION_GET_AKA_NAMES = 13;
        public const int ACTION_DATA_IO = 14; //bool doingSetData
        /// <summary>
        /// Sub-codes for whatData under ACTION_DATA_IO, not values of action. DATA_IO_NUM equals
        /// the count of codes before it (0 to 2).
        /// </summary>
        public const int DATA_IO_NONE = 0;
        public const int DATA_IO_BUILD_DIR = 1;
        public const int DATA_IO_MAX_SCORE = 2;
        public const int DATA_IO_NUM = 3;
        /// <summary>
        /// whatValue asked of DATA_IO_BUILD_DIR, and the bit of the answer that says the build runs downward.
        /// </summary>
        public const int DATA_CARD_SUIT_BUILD_DIRECTION = 0;
        public const int DATA_BUILD_DIRECTION_INVERTED = 1;
        public int action;
        /// <summary>
        /// Stored as a byte, so only 0 to 255 fit.
        /// </summary>
        public byte variation;

        public bool usesEasy;
        public bool usesAutoPlay;
        public bool canEditGame;
        public bool usesPlayFromFoun;
        public bool usesAutoFlip;             //(cb  [KeyChange -> BoardChange])     
        public bool easy;                     //(cb  [KeyChange])                    //VARIATION
        public bool autoPlay;                 //(cb  [KeyChange])                    //VARIATION
        public bool playFromFoun;             //(cb  [KeyChange])                    //VARIATION
        public bool autoFlip;                 //(cb  [KeyChange -> BoardChange])     //VARIATION

        public int curScore;                  //(io  [BoardChange])
        public int maxScore;                  //(i   [KeyChange])                    //VARIATION
        public int mouseX;                    //(i   [ACTION_CLICK]) == num(!)
        public int mouseY;                    //(i   [ACTION_CLICK]) == num(!)
        public bool gameWon;                  //(o   [BoardChange]) autoGame done
        public bool gameLost;                 //(o   [ACTION_LEGALIZE_MOVE])

        /// <summary>
        /// Byte index, so cards are addressed 0 to 255.
        /// </summary>
        public byte cardIndex;                //(i   [ACTION_CAN_CARD_MOVE/LEGALIZE/CLICK])
        public byte[] cardArray;              //(io  [ACTION_CAN_CARD_MOVE/_LEGALIZE]) engine fills from index
        public bool[] noDrop;                 //(io  [ACTION_CAN_CARD_MOVE/_LEGALIZE]) engine fills with pile count
        public int[] moveXY;                  //(o   [ACTION_CAN_CARD_MOVE])
        public int count;                     //(io  [ACTION_CAN_CARD_MOVE/ACTION_LEGALIZE/ACTION_UNDOREDO])
        public byte bestPos;                  //(o   [ACTION_CAN_CARD_MOVE]) optNull

        public byte resultByte;               //(o   [ACTION_ANIME_IDLE]) ok
        public int[] xy;                      //(o   [ACTION_ANIME_IDLE -> CAN_CARD_MOVE]) skipReturn
        public bool result;                   //(o   [ACTION_ANIME_IDLE/_CLICK/_UNDO_REDO/_SAVE/_LOAD]) good
        public int x;                         //(cb  [ACTION_CLICK])
        public int y;                         //(cb  [ACTION_CLICK])
        public byte modifier;                 //(i   [ACTION_CLICK])
        public bool clickUp;                  //(i   [ACTION_CLICK])
        public string text;                   //(o   [ACTION_CLICK -> LEGALIZE_MOVE])

        public bool queryUser;                //(cb  [ACTION_ANIME_IDLE/CLICK -> CAN_CARD_MOVE])
        public int userData1;                 //(io  [ACTION_ANIME_IDLE/CLICK -> CAN_CARD_MOVE])
        public int userData2;                 //(o   [ACTION_ANIME_IDLE/CLICK -> CAN_CARD_MOVE])

        public bool trueUndoElseRedo;         //(cb  [ACTION_UNDO_REDO])
        //(sp  [ACTION_SAVE/_LOAD]) variation, count, usesEasy/usesAutoPlay/etc, easy/autoPlay/etc

        public tools.platform.myPrefs prefs;  //(o   [ACTION_PREFS]) (i  [ACTION_SAVE/_LOAD]) o

        public int whatData;                  //(i   [ACTION_DATA_IO])
        public int whatValue;                 //(o   [ACTION_DATA_IO])
        public int userData;                  //(o   [ACTION_DATA_IO])
        public bool doingSetData;             //(cb  [ACTION_DATA_IO])

        /// <summary>
        /// Only action is set here. Every other field keeps its C# default (false, 0 or null), so
        /// cardArray, noDrop, moveXY, xy and prefs stay null until a caller assigns them.
        /// </summary>
        public gameProc()
        {
            action = ACTION_NONE;
        }
    }
}
