/*
 * Builds and queries a sorted catalogue of solitaire games read from a binary data file. Each
 * entry pairs a title with an engine number and, for fully described games, a gameDef rule set.
 * The constructor resets the parallel arrays and hands the file to listLoad, which reads records
 * until a bad name length and expands each game's alternative names into alias entries through
 * listAddGame. listLoad then appends built-in entries, sorts all titles, groups them by first
 * character and builds the maps between the full list and the alias-free list. Every query
 * translates the caller's index the same way: with free games on, the first four indices stand for
 * the games found by title and the rest shift by four, and with aliases hidden the index is a
 * position in the alias-free list.
 */
using tools;
using tools.platform;
using solitaire.games;

namespace solitaire.engine
{
    //========================================================================
    //
    //	gameList.cs - Defines a list of games.
    //
    //========================================================================

    internal class gameList
    {
        //--------- Data.
            public const int		MAIN_ENGINE_GENERIC = 0;
            /// <summary>
            /// Engine numbers stored per entry in listGameEngine. Zero marks a game played from its
            /// gameDef, and listLoad maps the two bytes of a 'CUST' record onto the values 1 to 9.
            /// </summary>
            public const int		MAIN_ENGINE_PYRAMID = 1;
            public const int		MAIN_ENGINE_MONTANA = 2;
            public const int		MAIN_ENGINE_MONTANA_GAPS = 3;
            public const int		MAIN_ENGINE_DECADE = 4;
            public const int		MAIN_ENGINE_DECADE_OPEN = 5;
            public const int		MAIN_ENGINE_FIFTEENS	= 6;
            public const int		MAIN_ENGINE_FIFTEENS_V2	= 7;
            public const int		MAIN_ENGINE_MONTE       = 8;
            public const int		MAIN_ENGINE_LEAPFROG    = 9;
            public const int		MAIN_ENGINE_TRIPEAKS    = 10;
            public const int		MAIN_ENGINE_EUCHRE      = 11;
            public const int		MAIN_ENGINE_CRIBBAGE    = 12;
            /// <summary>
            /// One past the last engine number; it also serves as the end marker of
            /// listManualEngines, which the manual-entry loop in listLoad stops at.
            /// </summary>
            public const int		MAIN_ENGINE_NUM			= 13;

            //-------------------- Manual list information.

            private static int[]	listManualEngines = { MAIN_ENGINE_CRIBBAGE, MAIN_ENGINE_EUCHRE,
                                              MAIN_ENGINE_DECADE,
                                              MAIN_ENGINE_DECADE_OPEN, MAIN_ENGINE_FIFTEENS,
                                              MAIN_ENGINE_FIFTEENS_V2, MAIN_ENGINE_MONTE, MAIN_ENGINE_LEAPFROG, MAIN_ENGINE_TRIPEAKS,
                                              MAIN_ENGINE_NUM				};
            /// <summary>
            /// Titles paired by position with listManualEngines, and the trailing empty string
            /// matches the MAIN_ENGINE_NUM marker. Entries 0 and 1 are used only by the
            /// gameList(int) constructor, while listLoad appends the entries from index 2 on.
            /// </summary>
            private static string[] listManualGames = { "Cribbage", "Euchre", "Decade","Open Decade",
                                              "Fifteens", "Fifteens V2",
                                            "Monte Carlo","Leapfrog", "Tripeaks", "" };
            /// <summary>
            /// Holds the text built by listGetName when a stored title must be changed for display.
            /// It is cleared at the start of each call that uses it, and the returned string is
            /// whatever it holds then.
            /// </summary>
            private string listScratchString;

            //-------------------- Section for including non-free games.

            private const int		LIST_MAX_GAMES				= 400;

            /// <summary>
            /// listGames, listGameTitles and listGameEngine are parallel arrays indexed by the long
            /// index, in which every alias has its own slot. listGames holds null for aliases,
            /// manual entries and 'CUST' records.
            /// </summary>
            private      solitaire.games.gameDef[]	listGames		= new solitaire.games.gameDef[LIST_MAX_GAMES];
            private      string[]			listGameTitles		= new string[LIST_MAX_GAMES];
            private int[]			listGameEngine		= new int[LIST_MAX_GAMES];
            /// <summary>
            /// Number of used slots in the long arrays, aliases included; listAddGame appends at
            /// this position and then moves it on.
            /// </summary>
            private int				listNumGamesLong;

            /// <summary>
            /// When true, public indices 0 to 3 stand for the games found through mainFreeIndex,
            /// every other index is shifted up by four, and an extra "Free" group appears at parent
            /// index 0.
            /// </summary>
            private bool			listIncludeFree;
            /// <summary>
            /// When false, public indices count only non-alias entries and are translated through
            /// listGamesShortToLong before any array is read.
            /// </summary>
            private bool			listIncludeAliases		= true;
            /// <summary>
            /// Count of entries that are not aliases, rebuilt at the end of listLoad.
            /// </summary>
            private int				listNumGamesShort;

            /// <summary>
            /// Long index of the game found for each of the four free slots, or -1 when listLoad
            /// found no matching title.
            /// </summary>
            private int[]			mainFreeIndex			= { -1, -1, -1, -1 };
            /// <summary>
            /// listGamesShortToLong maps a position in the alias-free list to its long index.
            /// listGamesLongToShort maps any long index, aliases included, to the alias-free
            /// position of the game itself or, for an alias, of its owner.
            /// </summary>
            private int[]			listGamesShortToLong	= new int[LIST_MAX_GAMES];
            private int[]			listGamesLongToShort	= new int[LIST_MAX_GAMES];
            /// <summary>
            /// Long index of the game an alias was created from, or -1 for an entry that is not an
            /// alias. The sort redirects these links whenever it moves an owner.
            /// </summary>
            private int[]			listGameOwner			= new int[LIST_MAX_GAMES];
            /// <summary>
            /// True once the sort has appended the owner's title in parentheses to this entry's
            /// stored title, so listGetName knows whether to add that suffix or strip it.
            /// </summary>
            private bool[]			listGameOwnerInTitle	= new bool[LIST_MAX_GAMES];

            /// <summary>
            /// Parent groups are runs of sorted titles sharing a first character. listParentStart
            /// holds the long index of each run's first title and listGameParent the group number
            /// of every entry.
            /// </summary>
            private const int		LIST_MAX_PARENTS		= 64;
            private string[]		listParentTitles		= new string[LIST_MAX_PARENTS];
            private int[]			listParentStart			= new int[LIST_MAX_PARENTS];
            private int[]			listGameParent			= new int[LIST_MAX_GAMES];
            private int				listNumParents;

            /// <summary>
            /// Returned by listGetName for an index that maps to no entry.
            /// </summary>
            private	const string	listUndefinedGameName		= "Undefined";

            /// <summary>
            /// Name of the extra group placed at parent index 0 when free games are included.
            /// </summary>
            private static string	listFreeName				= "Free";

            /// <summary>
            /// Titles searched by listLoad to fill the four free slots. mainGameFree3b is the form
            /// "The Towers" takes once listAddGame moves the article to the end.
            /// </summary>
            private const string	mainGameFree1				= "Klondike";
            private const string	mainGameFree2				= "Eliminator";
            private const string	mainGameFree3				= "The Towers";
            private const string	mainGameFree3b				= "Towers, The";
            private const string	mainGameFree4				= "Yukon";

            /// <summary>
            /// Alias lists for engines that play without a gameDef, one name per line; listAddGame
            /// splits them at each line break.
            /// </summary>
            private const string	listAkaPyramid				= "Pile of 28\nTriangle";
            private const string	listAkaMontana				= "Montana Aces\nStation\nBlueMoon";
            private const string	listAkaGaps					= "Spaces";
            private const string    listAkaTripeaks             = "Three Peaks\nTriple Peaks";

        //----------------------------------------
        //	gameList(platform::myFile@ file, boolean addAliases) -
        //		Load the list from the specified text file.
        //
        //	Inputs:  The file.
        //			 True if aliases should be added.
        //	Outputs: All the information.
        //
        //----------------------------------------

        public gameList(myFile file, bool addAliases)
        {
            // All counts and arrays are reset before loading, so a null file leaves an empty list
            // with no groups and every free slot still at -1.
            int i;

            //-------------------- Set up.

            listNumGamesLong	= 0;
            listNumGamesShort	= 0;
            listNumParents		= 0;

            for (i=0; i<LIST_MAX_GAMES; i++)
            {
                listGames[i]			= null;
                listGameTitles[i]		= null;
                listGameEngine[i]		= 0;
                listGamesShortToLong[i]	= 0;
                listGamesLongToShort[i]	= 0;
                // Owner -1 marks each slot as a game in its own right until listAddGame records an
                // alias there.
                listGameOwner[i]		= -1;
                listGameParent[i]		= 0;
                listGameOwnerInTitle[i]	= false;
            }

            for (i=0; i<LIST_MAX_PARENTS; i++)
            {
                listParentTitles[i]		= null;
                listParentStart[i]		= 0;
            }

            //-------------------- Load the list from the file.

            if (file != null)
            {
                // A null file skips listLoad entirely; listLoad would also treat a null reader as
                // an empty file.
                listLoad(file, addAliases);
            }
        }

        //----------------------------------------
        //	gameList(int whatList) -
        //		Load a list of whatList specified.
        //
        //	Inputs:  The list to use - 1: Manual list.
        //                                 2: Manual list, aliases not included.
        //	Outputs: All the information.
        //
        //----------------------------------------

        public gameList(int whatList) : this(null, false)
        {
            // This path never runs listLoad, so the single entry added here is not sorted, grouped
            // or entered in the alias-free maps, and listNumGamesShort stays 0. Lookups still find
            // it at long index 0 while listIncludeAliases keeps its starting value of true. Any
            // value other than 1 or 2 leaves the list empty.
            switch (whatList)
            {
                case 1:
                    // Case 1 adds "Cribbage" with its engine number and case 2 adds "Euchre".
                    // Neither entry has rule data, and neither gets aliases because addAliases is
                    // false.
                    listAddGame(listManualGames[0], listManualEngines[0], null, false);
                    break;
                case 2:
                    listAddGame(listManualGames[1], listManualEngines[1], null, false);
                    break;
            }
        }

        //----------------------------------------
        //	void listAddGame(String name, int engine, gameDef gameData, boolean addAliases) -
        //		Add a game to the loaded list.
        //
        //	Inputs:  The game name (alias handled inside).
        //			 The game engine.
        //			 The game data; null for a manual list.
        //			 True if aliases should be added.
        //	Outputs: The game is added to the list.
        //
        //----------------------------------------

        private void listAddGame(string name, int engine, gameDef gameData, bool addAliases)
        {
            // Each alias is copied into this 256-character buffer up to the next line break. Alias
            // text read by listLoad holds at most 255 characters, since its length is stored in
            // one unsigned byte.
            var tempChars = new char[256];
            string t;
            // The game itself is written before any alias, so its long index i is fixed and every
            // alias that follows can record i as its owner.
            listGameTitles[listNumGamesLong]	= name;
            listGameEngine[listNumGamesLong]	= engine;
            listGames[listNumGamesLong]			= gameData;
            listGameOwner[listNumGamesLong]		= -1;
            listGameOwnerInTitle[listNumGamesLong] = false;

            //-------------------- Add aliases, if needed.

            var i = listNumGamesLong++;
            if (addAliases)
            {
                int count;
                string names;
                int altCount = 0;
                // Games with rule data take their aliases from the gameDef's alias text, except
                // titles ending "(Strict)", which get none. Games without data take the fixed list
                // for their engine, and all other engines get no aliases.
                if (gameData != null)
                {
                    if (listGameTitles[i].EndsWith("(Strict)"))
                    {
                        names = null;
                    }
                    else
                    {
                        names = gameData.genInfo_aka;
                    }
                }
                else if (engine == MAIN_ENGINE_PYRAMID)
                {
                    names = listAkaPyramid;
                }
                else if (engine == MAIN_ENGINE_MONTANA && altCount == 0)
                {
                    names = listAkaMontana;
                }
                else if (engine == MAIN_ENGINE_MONTANA_GAPS)
                {
                    names = listAkaGaps;
                }
                else if (engine == MAIN_ENGINE_TRIPEAKS)
                {
                    names = listAkaTripeaks;
                }
                else
                {
                    names = null;
                }

                if (names != null)
                {
                    // A null list gives a count of zero, so the splitting loop below does not run.
                    count = names.Length;
                }
                else
                {
                    count = 0;
                }
                int j = 0;
                while ( j < count)
                {
                    //----- Get an alias.

                    int t2 = 0;
                    // Splits on either '\r' or '\n', so a "\r\n" ending yields an empty piece that
                    // the length check below drops. For "Pile of 28\nTriangle" the pieces are
                    // "Pile of 28" and "Triangle".
                    while ((j<count) && (names[j]!='\r') && (names[j]!='\n'))
                    {
                        tempChars[t2] = names[j];
                        j++;
                        t2++;
                    }
                    // Steps past the separator, or past the end on the last piece, which ends the
                    // outer loop.
                    j++;

                    //----- Add it if there is anything to add.

                    if ((t2!=0) && (listNumGamesLong<LIST_MAX_GAMES))
                    {
                        // Pieces that are empty, or that would need a slot beyond LIST_MAX_GAMES,
                        // are skipped without notice.
                        t = new string(tempChars, 0, t2);
                        // An alias exactly one character longer than the alias just before it, and
                        // starting with that alias's title, takes over that alias's slot instead
                        // of adding a new one. With the aliases "Spider" and "Spiders", "Spiders"
                        // overwrites "Spider". The game at i itself is never overwritten.
                        if ((listNumGamesLong - 1 > i)
                            && (t2 == listGameTitles[listNumGamesLong - 1].Length + 1)
                            && t.StartsWith(listGameTitles[listNumGamesLong - 1]))
                        {
                            listNumGamesLong--;
                        }
                        // An alias shares its owner's engine but holds no gameDef; listGetGameData
                        // reaches the rules through listGameOwner instead.
                        listGames[listNumGamesLong]			= null;
                        listGameTitles[listNumGamesLong]	= t;
                        listGameEngine[listNumGamesLong]	= listGameEngine[i];
                        listGameOwner[listNumGamesLong]		= i;
                        listGameOwnerInTitle[listNumGamesLong] = false;
                        listNumGamesLong++;
                    }
                }
            }

            //-------------------- Change name from "The Game" to "Game, The".

            for (var j=i;j<listNumGamesLong;j++)
            {
                // Runs over the game and all of its aliases, so "The Towers" is stored as "Towers,
                // The" and sorts under T. listGetName moves the article back to the front for
                // display.
                if (listGameTitles[j].StartsWith("The "))
                {
                    t = listGameTitles[j].Substring(4) + ", The";
                    listGameTitles[j] = t;
                }
            }
        }

        //----------------------------------------
        //	void dispose() -
        //		Free the memory in the list class.
        //
        //	Inputs:  None.
        //	Outputs: All freed.
        //
        //----------------------------------------

        public void dispose()
        {
            //-------------------- Dispose if possible.

            if (listGames != null)
            {
                // Each gameDef is disposed before its slot is cleared; aliases and manual entries
                // hold null and are skipped.
                for (int i=0;i<listNumGamesLong;i++)
                {
                    if (listGames[i] != null)
                    {
                        listGames[i].dispose();
                        listGames[i] = null;
                    }
                }
                listGames = null;
            }

            if (listGameTitles != null)
            {
                for (int i=0;i<listNumGamesLong;i++)
                {
                    if (listGameTitles[i] != null)
                    {
                        listGameTitles[i] = null;
                    }
                }
                listGameTitles = null;
            }

            if (listParentTitles != null)
            {
                for (int i=0;i<listNumParents;i++)
                {
                    if (listParentTitles[i] != null)
                    {
                        listParentTitles[i] = null;
                    }
                }
                listParentTitles = null;
            }

            //-------------------- Clean out the integers.

            listNumGamesLong = 0;
            listNumGamesShort = 0;
            listNumParents = 0;

            // Every array ends up null and every count zero, so the list must not be queried or
            // loaded again after this call, because those methods index these arrays directly.
            if (listGameEngine != null)
            {
                listGameEngine = null;
            }

            if (listGamesShortToLong != null)
            {
                listGamesShortToLong = null;
            }

            if (listGamesLongToShort != null)
            {
                listGamesLongToShort = null;
            }

            if (listGameOwner != null)
            {
                listGameOwner = null;
            }

            if (listGameOwnerInTitle != null)
            {
                listGameOwnerInTitle = null;
            }

            if (listParentStart != null)
            {
                listParentStart = null;
            }

            if (listGameParent != null)
            {
                listGameParent = null;
            }
        }

        //----------------------------------------
        //	void listLoad(platform::myFile@ reader, boolean addAliases) -
        //		Load a solitaire list from a file.
        //
        //	Inputs:  The file reader.
        //			 True if aliases should be added.
        //	Outputs: The list is loaded.
        //
        //----------------------------------------

        public void listLoad(myFile reader, bool addAliases)
        {
            //-------------------- Stuff.

            gameDef				tgame;
            string				name;
            string				engname;
            int					engineId;
            int					size;
            int					i;
            int					j;
            int					k;
            int					nl;
            int					upd;
            // cbuffer holds the one-character title of the current parent group. tempChars
            // receives names and fixed-size text fields, one byte per character.
            char[]				cbuffer			= new char[1];
            char[]				tempChars		= new char[256];
            bool				flag;

            //-------------------- Clear old list.

            while ((listNumGamesLong--)>0)
            {
                // Counts down from the last used slot, disposing each entry's gameDef and dropping
                // its title.
                if (listGames[listNumGamesLong] != null)
                {
                    listGames[listNumGamesLong].dispose();
                    listGames[listNumGamesLong] = null;
                }

                if (listGameTitles[listNumGamesLong] != null)
                {
                    listGameTitles[listNumGamesLong] = null;
                }
            }
            // The post-decrement leaves the count at -1 when the loop ends, so it is set back to
            // zero; the same holds for listNumParents below.
            listNumGamesLong = 0;
            while ((listNumParents--)>0)
            {
                if (listParentTitles[listNumParents] != null)
                {
                    listParentTitles[listNumParents] = null;
                }
            }
            // Owner, engine and flag arrays are not cleared here, because listAddGame rewrites
            // every slot it fills.
            listNumParents = 0;

            //-------------------- Open the game list.

            if (reader == null)
            {
                // With a null reader nothing is read and the count stays at 0, so the manual
                // entries below are not added either and the list ends up empty.
                flag = true;
            }
            else
            {
                reader.createDataReader(true);
                flag = false;
            }

            // Records are read back to back until a bad name length marks the end or
            // LIST_MAX_GAMES entries, aliases included, are filled.
            while (!flag && (listNumGamesLong < LIST_MAX_GAMES))
            {
                //----- Get name.

                size = reader.readDataUByte();
                // A name length of 0 or over 32 ends the list. A name is stored as its length byte
                // followed by one byte per character.
                if ((size <= 0) || (size > 32))
                {
                    flag = true;
                    continue;
                }

                for (nl=0;nl<size;nl++)
                {
                    tempChars[nl] = (char)reader.readDataByte();
                }
                name = new string(tempChars,0,size);

                // The first 32-bit value after the name is read and discarded. The second decides
                // the layout of the rest of the record: the 'CUST' tag or a full rule record.
                reader.readDataInt32();
                size = reader.readDataInt32();
                if (size == 0x43555354)	//'CUST'
                {
                    tgame = null;
                    // A 'CUST' record carries only two more bytes, a kind i and a variant j, and
                    // no gameDef, so it is played by one of the fixed engines.
                    i = reader.readDataByte();
                    // i of 1 gives engine 1. i of 2, 3 or 4 gives the pair 2/3, 4/5 or 6/7, with j
                    // equal to 1 choosing the second of the pair. i of 5 gives 8, i of 6 gives 9,
                    // and any other value gives 1. For example, i=3 with j=1 gives 5,
                    // MAIN_ENGINE_DECADE_OPEN, while i=3 with j=0 gives 4.
                    j = reader.readDataByte();

                    //---------- OLD

                    if (i==1) { engineId = 1; }
                    else if ((i==2) && (j!=1)) { engineId = 2; }
                    else if (i==2) { engineId = 3; }
                    else if ((i==3) && (j!=1)) { engineId = 4; }
                    else if (i==3) { engineId = 5; }
                    else if ((i==4) && (j!=1)) { engineId = 6; }
                    else if (i==4) { engineId = 7; }
                    else if (i==5) { engineId = 8; }
                    else if (i==6) { engineId = 9; }
                    else { engineId = 1; }
                }
                else
                {
                    // Any other tag means a full rule record for the generic engine. Its fields
                    // follow in the fixed order read below, so adding, removing or reordering a
                    // read shifts every later field and misreads the rest of the file.
                    engineId = 0;
                    // gameDef must already provide the pile arrays indexed below: at least 54
                    // tableau, 8 base foundation, 8 ABase foundation and 20 reserve entries.
                    tgame = new gameDef();

                        //------- SIZE 16

                        reader.readDataInt16();
                        // Reads whose results are dropped still have to happen, since they advance
                        // the reader past bytes the list does not keep.
                        reader.readDataInt16();
                        tgame.genGen_width				= reader.readDataInt16();
                        tgame.genGen_height				= reader.readDataInt16();
                        tgame.genGen_numDecks			= reader.readDataByte();
                        tgame.genGen_isPicture			= reader.readDataBoolean();
                        reader.readDataByte();
                        reader.readDataByte();

                        //------- SIZE 24

                        tgame.genRed_buttonX			= reader.readDataInt16();
                        tgame.genRed_buttonY			= reader.readDataInt16();
                        tgame.genRed_numDeals			= reader.readDataInt16();
                        tgame.genRed_isNumDeals			= reader.readDataBoolean();
                        tgame.genRed_shift				= reader.readDataBoolean();
                        tgame.genRed_reshuffle			= reader.readDataBoolean();
                        tgame.genRed_isButton			= reader.readDataBoolean();
                        tgame.genRed_tableau			= reader.readDataBoolean();
                        tgame.genRed_reserve			= reader.readDataBoolean();
                        tgame.genRed_waste				= reader.readDataBoolean();
                        tgame.genRed_dealTableau		= reader.readDataBoolean();
                        tgame.genRed_dealReserve		= reader.readDataBoolean();
                        tgame.genRed_dealWaste			= reader.readDataBoolean();
                        tgame.genMisc_tableau			= reader.readDataByte();
                        tgame.genMisc_foundation		= reader.readDataByte();
                        tgame.genMisc_reserve			= reader.readDataByte();
                        tgame.genMisc_waste				= reader.readDataByte();
                        tgame.genMisc_stock				= reader.readDataByte();
                        reader.readDataByte();
                        reader.readDataByte();
                        reader.readDataByte();

                        //------- Additional Strings

                        size = reader.readDataUByte();
                        // Each text field is a length byte followed by a fixed block, always read
                        // in full, and only the first size characters become the string. A length
                        // of 8 still consumes the whole 255-byte block and keeps its first 8
                        // characters.
                        for (nl=0; nl<255; nl++)
                        {
                            tempChars[nl] = (char)reader.readDataByte();
                        }
                        tgame.genInfo_comments			= new string(tempChars, 0, size);
                        size = reader.readDataUByte();
                        for (nl=0; nl<255; nl++)
                        {
                            tempChars[nl] = (char)reader.readDataByte();
                        }
                        // This is the line-separated alias text that listAddGame expands into
                        // alias entries.
                        tgame.genInfo_aka				= new string(tempChars, 0, size);
                        size = reader.readDataUByte();
                        // The variation-of field uses a 63-character block instead of 255, and the
                        // read must keep that width to stay aligned.
                        for (nl=0; nl<63; nl++)
                        {
                            tempChars[nl] = (char)reader.readDataByte();
                        }
                        tgame.genInfo_variationOf		= new string(tempChars, 0, size);
                        size = reader.readDataUByte();
                        for (nl=0; nl<255; nl++)
                        {
                            tempChars[nl] = (char)reader.readDataByte();
                        }
                        tgame.genInfo_difference		= new string(tempChars, 0, size);
                        size = reader.readDataUByte();
                        for (nl=0; nl<255; nl++)
                        {
                            tempChars[nl] = (char)reader.readDataByte();
                        }
                        tgame.genInfo_variations		= new string(tempChars, 0, size);
                        // Tableau pile records: position, deal count, face-up count and build
                        // direction, with one byte dropped after each record.
                        for (nl=0;nl<54;nl++)
                        {
                            tgame.tabGen_piles[nl].x		= reader.readDataInt16();
                            tgame.tabGen_piles[nl].y		= reader.readDataInt16();
                            tgame.tabGen_piles[nl].dealNum	= reader.readDataByte();
                            tgame.tabGen_piles[nl].numFaceUp	= reader.readDataByte();
                            tgame.tabGen_piles[nl].buildDir	= reader.readDataByte();
                            reader.readDataByte();
                        }

                        tgame.tabGen_isTableau		= reader.readDataBoolean();
                        tgame.tabGen_numPiles       = reader.readDataByte();
                        reader.readDataByte();
                        reader.readDataByte();

                        tgame.tabBild_isMaxCards	= reader.readDataBoolean();
                        tgame.tabBild_maxCards		= reader.readDataByte();
                        tgame.tabBild_isRankSeq		= reader.readDataBoolean();
                        tgame.tabBild_buildDown		= reader.readDataBoolean();
                        tgame.tabBild_buildUp		= reader.readDataBoolean();
                        tgame.tabBild_baseWrap		= reader.readDataBoolean();
                        tgame.tabBild_stepsOfTwo	= reader.readDataBoolean();
                        tgame.tabBild_addRanks		= reader.readDataByte();
                        tgame.tabBild_rankSum		= reader.readDataByte();
                        tgame.tabBild_isSuitSeq		= reader.readDataBoolean();
                        tgame.tabBild_suitSeqType	= reader.readDataByte();
                        reader.readDataByte();

                        tgame.tabFrom_canPlayFrom	= reader.readDataBoolean();
                        tgame.tabFrom_topCard		= reader.readDataBoolean();
                        tgame.tabFrom_anyCard		= reader.readDataBoolean();
                        tgame.tabFrom_anyCardOnce	= reader.readDataBoolean();
                        tgame.tabFrom_entirePile	= reader.readDataBoolean();
                        tgame.tabFrom_startWithABase	= reader.readDataBoolean();
                        tgame.tabFrom_sequence		= reader.readDataBoolean();
                        tgame.tabFrom_seqRank		= reader.readDataBoolean();
                        tgame.tabFrom_seqSuit		= reader.readDataBoolean();
                        tgame.tabFrom_seqSuitType	= reader.readDataByte();
                        reader.readDataByte();
                        reader.readDataByte();

                        tgame.tabTo_oneCard			= reader.readDataBoolean();
                        tgame.tabTo_canPlayTo		= reader.readDataBoolean();
                        tgame.tabTo_foundation		= reader.readDataBoolean();
                        tgame.tabTo_tableau			= reader.readDataBoolean();
                        tgame.tabTo_reserve			= reader.readDataBoolean();
                        tgame.tabTo_waste			= reader.readDataBoolean();
                        tgame.tabTo_canPlayToMT		= reader.readDataBoolean();
                        tgame.tabTo_foundationMT	= reader.readDataBoolean();
                        tgame.tabTo_tableauMT		= reader.readDataBoolean();
                        tgame.tabTo_reserveMT		= reader.readDataBoolean();
                        tgame.tabTo_wasteMT			= reader.readDataBoolean();
                        tgame.tabTo_baseMT			= reader.readDataBoolean();
                        tgame.tabTo_antiBaseMT		= reader.readDataBoolean();
                        tgame.tabTo_otherMT			= reader.readDataBoolean();
                        reader.readDataByte();
                        reader.readDataByte();

                        // Two sets of eight foundation positions, the base set and then the ABase
                        // set, each followed by its own flag, pile count, rank and deal values.
                        for (nl=0;nl<8;nl++)
                        {
                            tgame.founGen_pilesBase[nl].x		= reader.readDataInt16();
                            tgame.founGen_pilesBase[nl].y		= reader.readDataInt16();
                        }
                        tgame.founGen_isBaseFoundation              = reader.readDataBoolean();
                        tgame.founGen_numBasePiles					= reader.readDataByte();
                        tgame.founGen_rankBase                      = reader.readDataByte();
                        tgame.founGen_dealBase						= reader.readDataByte();

                        for (nl=0;nl<8;nl++)
                        {
                            tgame.founGen_pilesABase[nl].x		= reader.readDataInt16();
                            tgame.founGen_pilesABase[nl].y		= reader.readDataInt16();
                        }
                        tgame.founGen_isABaseFoundation = reader.readDataBoolean();
                        tgame.founGen_numABasePiles                 = reader.readDataByte();
                        tgame.founGen_rankABase						= reader.readDataByte();
                        tgame.founGen_dealABase						= reader.readDataByte();

                        tgame.founBild_isRankSeq					= reader.readDataBoolean();
                        tgame.founBild_stepsOfTwo					= reader.readDataBoolean();
                        tgame.founBild_isBaseCycles					= reader.readDataBoolean();
                        tgame.founBild_cyclesBase					= reader.readDataByte();
                        tgame.founBild_isABaseCycles				= reader.readDataBoolean();
                        tgame.founBild_cyclesABase					= reader.readDataByte();
                        tgame.founBild_isSuitSeq					= reader.readDataBoolean();
                        tgame.founBild_suitSeqType					= reader.readDataByte();

                        tgame.founFrom_canPlayFromBase				= reader.readDataBoolean();
                        tgame.founFrom_canPlayFromABase				= reader.readDataBoolean();
                        reader.readDataByte();
                        reader.readDataByte();

                        tgame.founTo_fullSequence					= reader.readDataBoolean();
                        tgame.founTo_canPlayTo						= reader.readDataBoolean();
                        tgame.founTo_foundation						= reader.readDataBoolean();
                        tgame.founTo_tableau						= reader.readDataBoolean();
                        tgame.founTo_reserve						= reader.readDataBoolean();
                        tgame.founTo_waste							= reader.readDataBoolean();
                        tgame.founTo_canPlayToMT					= reader.readDataBoolean();
                        tgame.founTo_foundationMT					= reader.readDataBoolean();
                        tgame.founTo_tableauMT						= reader.readDataBoolean();
                        tgame.founTo_reserveMT						= reader.readDataBoolean();
                        tgame.founTo_wasteMT						= reader.readDataBoolean();
                        reader.readDataByte();

                        //------- SIZE 272

                        for (nl=0;nl<20;nl++)
                        {
                            // Twenty reserve pile records in the same layout as the tableau piles.
                            tgame.resGen_piles[nl].x			= reader.readDataInt16();
                            tgame.resGen_piles[nl].y			= reader.readDataInt16();
                            tgame.resGen_piles[nl].dealNum		= reader.readDataByte();
                            tgame.resGen_piles[nl].numFaceUp	= reader.readDataByte();
                            tgame.resGen_piles[nl].buildDir		= reader.readDataByte();
                            reader.readDataByte();
                        }

                        tgame.resGen_isReserve				= reader.readDataBoolean();
                        tgame.resGen_numPiles				= reader.readDataByte();
                        reader.readDataByte();
                        reader.readDataByte();

                        tgame.resBild_isMaxCards			= reader.readDataBoolean();
                        tgame.resBild_maxCards				= reader.readDataByte();
                        tgame.resBild_isRankSeq				= reader.readDataBoolean();
                        tgame.resBild_buildDown				= reader.readDataBoolean();
                        tgame.resBild_buildUp				= reader.readDataBoolean();
                        tgame.resBild_baseWrap				= reader.readDataBoolean();
                        tgame.resBild_stepsOfTwo			= reader.readDataBoolean();
                        tgame.resBild_isSuitSeq				= reader.readDataBoolean();
                        tgame.resBild_suitSeqType			= reader.readDataByte();
                        reader.readDataByte();
                        reader.readDataByte();

                        tgame.resFrom_anyCard				= reader.readDataBoolean();
                        tgame.resFrom_canPlayFrom			= reader.readDataBoolean();
                        tgame.resFrom_topCard				= reader.readDataBoolean();
                        tgame.resFrom_entirePile			= reader.readDataBoolean();
                        tgame.resFrom_sequence				= reader.readDataBoolean();
                        tgame.resFrom_seqRank				= reader.readDataBoolean();
                        tgame.resFrom_seqSuit				= reader.readDataBoolean();
                        tgame.resFrom_seqSuitType			= reader.readDataByte();
                        tgame.resFrom_autoToMTTableau		= reader.readDataBoolean();

                        //------- SIZE 288

                        tgame.resTo_oneCard					= reader.readDataBoolean();
                        tgame.resTo_canPlayTo				= reader.readDataBoolean();
                        tgame.resTo_foundation				= reader.readDataBoolean();
                        tgame.resTo_tableau					= reader.readDataBoolean();
                        tgame.resTo_reserve					= reader.readDataBoolean();
                        tgame.resTo_waste					= reader.readDataBoolean();
                        tgame.resTo_canPlayToMT				= reader.readDataBoolean();
                        tgame.resTo_foundationMT			= reader.readDataBoolean();
                        tgame.resTo_tableauMT				= reader.readDataBoolean();
                        tgame.resTo_reserveMT				= reader.readDataBoolean();
                        tgame.resTo_wasteMT					= reader.readDataBoolean();
                        reader.readDataByte();

                        //------- SIZE 20

                        tgame.wastGen_x						= reader.readDataInt16();
                        tgame.wastGen_y						= reader.readDataInt16();
                        tgame.wastGen_isWaste				= reader.readDataBoolean();
                        tgame.wastGen_dealNum				= reader.readDataByte();
                        tgame.wastGen_buildDir				= reader.readDataByte();
                        reader.readDataByte();

                        tgame.wastBild_isMaxCards			= reader.readDataBoolean();
                        tgame.wastBild_maxCards				= reader.readDataByte();
                        tgame.wastBild_isRankSeq			= reader.readDataBoolean();
                        tgame.wastBild_buildDown			= reader.readDataBoolean();
                        tgame.wastBild_buildUp				= reader.readDataBoolean();
                        tgame.wastBild_baseWrap				= reader.readDataBoolean();
                        tgame.wastBild_stepsOfTwo			= reader.readDataBoolean();
                        tgame.wastBild_isSuitSeq			= reader.readDataBoolean();
                        tgame.wastBild_suitSeqType			= reader.readDataByte();
                        reader.readDataByte();
                        reader.readDataByte();
                        reader.readDataByte();

                        tgame.wastFrom_canPlayFrom			= reader.readDataBoolean();
                        tgame.wastFrom_topCard				= reader.readDataBoolean();
                        tgame.wastFrom_entirePile			= reader.readDataBoolean();
                        tgame.wastFrom_sequence				= reader.readDataBoolean();
                        tgame.wastFrom_seqRank				= reader.readDataBoolean();
                        tgame.wastFrom_seqSuit				= reader.readDataBoolean();
                        tgame.wastFrom_seqSuitType			= reader.readDataByte();
                        reader.readDataByte();

                        tgame.wastTo_oneCard				= reader.readDataBoolean();
                        tgame.wastTo_canPlayTo				= reader.readDataBoolean();
                        tgame.wastTo_foundation				= reader.readDataBoolean();
                        tgame.wastTo_tableau				= reader.readDataBoolean();
                        tgame.wastTo_reserve				= reader.readDataBoolean();
                        tgame.wastTo_canPlayToMT			= reader.readDataBoolean();
                        tgame.wastTo_foundationMT			= reader.readDataBoolean();
                        tgame.wastTo_tableauMT				= reader.readDataBoolean();
                        tgame.wastTo_reserveMT				= reader.readDataBoolean();
                        tgame.wastTo_ifStockIsMT			= reader.readDataBoolean();
                        reader.readDataByte();
                        reader.readDataByte();

                        //------- SIZE 12

                        tgame.stocGen_x						= reader.readDataInt16();
                        tgame.stocGen_y						= reader.readDataInt16();
                        tgame.stocGen_isStock				= reader.readDataBoolean();
                        reader.readDataByte();
                        reader.readDataByte();
                        reader.readDataByte();
                        reader.readDataByte();
                        reader.readDataByte();
                        reader.readDataByte();
                        reader.readDataByte();

                        tgame.stocFrom_tableau				= reader.readDataBoolean();
                        tgame.stocFrom_tableauNum			= reader.readDataByte();
                        tgame.stocFrom_tableauMT			= reader.readDataBoolean();
                        tgame.stocFrom_tableauNotMT			= reader.readDataBoolean();
                        tgame.stocFrom_tableauAuto			= reader.readDataBoolean();
                        tgame.stocFrom_reserve				= reader.readDataBoolean();
                        tgame.stocFrom_reserveNum			= reader.readDataByte();
                        tgame.stocFrom_reserveMT			= reader.readDataBoolean();
                        tgame.stocFrom_reserveNotMT			= reader.readDataBoolean();
                        tgame.stocFrom_reserveAuto			= reader.readDataBoolean();
                        tgame.stocFrom_waste				= reader.readDataBoolean();
                        tgame.stocFrom_wasteNum				= reader.readDataByte();
                        tgame.stocFrom_wasteMT				= reader.readDataBoolean();
                        tgame.stocFrom_wasteNotMT			= reader.readDataBoolean();
                        tgame.stocFrom_wasteAuto			= reader.readDataBoolean();
                        tgame.stocFrom_stock				= reader.readDataBoolean();
                        tgame.stocFrom_stockNum				= reader.readDataByte();
                        tgame.stocFrom_stockAuto			= reader.readDataBoolean();
                        tgame.stocFrom_tableauAutoOnce		= reader.readDataBoolean();
                        reader.readDataByte();
                        reader.readDataByte();
                        reader.readDataByte();
                        reader.readDataByte();
                        reader.readDataByte();

                        //------- SIZE 32

                            tgame.genGen_preferWidth		= reader.readDataInt32();
                            tgame.genGen_preferHeight		= reader.readDataInt32();

                            // One 32-bit angle per pile follows, in the same pile order as the
                            // position blocks above: 54 tableau, 8 base, 8 ABase and 20 reserve,
                            // then waste, stock and redeal button.
                            for (nl=0;nl<54;nl++)
                            {
                                tgame.tabGen_piles[nl].angle			= reader.readDataInt32();
                            }
                            for (nl=0;nl<8;nl++)
                            {
                                tgame.founGen_pilesBase[nl].angle		= reader.readDataInt32();
                            }
                            for (nl=0;nl<8;nl++)
                            {
                                tgame.founGen_pilesABase[nl].angle		= reader.readDataInt32();
                            }

                            //------- SIZE 656

                            for (nl=0;nl<20;nl++)
                            {
                                tgame.resGen_piles[nl].angle		= reader.readDataInt32();
                            }

                            //------- SIZE 784

                            tgame.wastGen_angle					= reader.readDataInt32();
                            tgame.stocGen_angle					= reader.readDataInt32();
                            tgame.genRed_buttonAngle			= reader.readDataInt32();
                }

                // Every record, of either layout, is added with its aliases. tgame is null for
                // 'CUST' records, so their aliases come from the engine's fixed list in
                // listAddGame.
                listAddGame(name, engineId, tgame, addAliases);
            }

            //-------------------- Close the game list.

            if (reader != null)
            {
                // The reader is closed before the manual entries, sort and index building, which
                // use only the in-memory arrays.
                reader.close();
            }

            //-------------------- Add in Manual Entries.

            if (listNumGamesLong > 1)
            {
                // The manual games from index 2 on are appended only when the file produced more
                // than one entry, aliases included. The loop stops at the MAIN_ENGINE_NUM marker
                // or the empty name, so it adds the seven entries from "Decade" to "Tripeaks".
                k = 2;
                while ((listManualEngines[k]<MAIN_ENGINE_NUM)
                        && (listManualGames[k]!=null) && (listManualGames[k].Length!=0))
                {
                    name = listManualGames[k];
                    listAddGame(name, listManualEngines[k], null, addAliases);
                    k++;
                }
            }

            //-------------------- Sort List.

            for (k=0;k<listNumGamesLong;k++)
            {
                // A pairwise exchange sort: for each slot k, every later title that
                // string.CompareTo ranks lower is swapped into k, so k holds the smallest
                // remaining title when the inner loop ends. CompareTo follows the current
                // culture's rules, not raw character codes.
                for (j=k+1;j<listNumGamesLong;j++)
                {
                    upd = listGameTitles[j].CompareTo(listGameTitles[k]);
                    if (upd < 0)
                    {
                        // All five parallel arrays are swapped together; group numbers are not
                        // swapped here because they are computed after the sort.
                        tgame					= listGames[k];
                        listGames[k]			= listGames[j];
                        listGames[j]			= tgame;

                        name					= listGameTitles[k];
                        listGameTitles[k]		= listGameTitles[j];
                        listGameTitles[j]		= name;

                        engineId				= listGameEngine[k];
                        listGameEngine[k]		= listGameEngine[j];
                        listGameEngine[j]		= engineId;

                        upd						= listGameOwner[k];
                        listGameOwner[k]		= listGameOwner[j];
                        listGameOwner[j]		= upd;

                        flag					= listGameOwnerInTitle[k];
                        listGameOwnerInTitle[k]	= listGameOwnerInTitle[j];
                        listGameOwnerInTitle[j]	= flag;

                        // Owner links hold long indices, so every alias that pointed at k or j is
                        // redirected to that entry's new slot. For example, an alias whose owner
                        // is 2 gets owner 7 after slots 2 and 7 swap.
                        for (i=0; i<listNumGamesLong; i++)
                        {
                            if (listGameOwner[i] == k)
                            {
                                listGameOwner[i] = j;
                            }
                            else if (listGameOwner[i] == j)
                            {
                                listGameOwner[i] = k;
                            }
                        }
                    }
                    else if (upd==0)
                    {
                        // Equal titles are told apart by appending the owner's title to whichever
                        // of them is an alias not yet carrying it, giving for example "Triangle
                        // (Pyramid)". The flag tells listGetName that the suffix is already there.
                        flag = false;
                        upd = listGameOwner[k];
                        if ((upd >= 0) && (upd != k) && !listGameOwnerInTitle[k])
                        {
                            // The owner's title is read at the time of renaming, so the suffix
                            // carries the owner's stored form, such as "Towers, The".
                            name = listGameTitles[k] + " (" + listGameTitles[upd] + ")";
                            listGameTitles[k] = name;
                            listGameOwnerInTitle[k] = true;
                            flag = true;
                        }
                        upd = listGameOwner[j];
                        if ((upd >= 0) && (upd != j) && !listGameOwnerInTitle[j])
                        {
                            name = listGameTitles[j] + " (" + listGameTitles[upd] + ")";
                            listGameTitles[j] = name;
                            listGameOwnerInTitle[j] = true;
                            flag = true;
                        }

                        // The renamed titles may now belong elsewhere in the order, so the scan
                        // steps back one place. j is set to k so the inner loop resumes at k + 1.
                        // Titles that stay equal, such as two games of one name, keep their places.
                        if (flag)
                        {
                            if (k>0)
                            {
                                k--;
                            }
                            j = k;
                        }
                    }
                }
            }

            //-------------------- Split into "parents" and "children" based on game titles.

            cbuffer[0] = (char)(0x00FF);
            // cbuffer starts at character 0xFF, so the first title opens the first group unless it
            // begins with that same character.
            listNumParents = 0;
            for (k=0; k<listNumGamesLong; k++)
            {
                // Because titles are sorted, each change of first character opens a new group. For
                // "Aces Up", "Agnes" and "Baker's Dozen" the groups are "A" starting at 0 and "B"
                // starting at 2. Once LIST_MAX_PARENTS groups exist, later titles stay in the last
                // group. Titles are never empty here, because names need a length of 1 or more and
                // empty aliases are dropped.
                if ((listGameTitles[k][0] != cbuffer[0]) && (listNumParents < LIST_MAX_PARENTS))
                {
                    cbuffer[0] = listGameTitles[k][0];
                    listParentTitles[listNumParents] = new string(cbuffer);
                    listParentStart[listNumParents] = k;
                    listNumParents++;
                }
                listGameParent[k] = listNumParents - 1;
            }

            //-------------------- Find Free games in list.

            for (k=0;k<4;k++)
            {
                // Each slot restarts at -1, which the lookups turn into "Undefined", -1 or null
                // when a free game is missing from the file.
                mainFreeIndex[k] = -1;
            }

            for (k=0;k<listNumGamesLong;k++)
            {
                // Slot 0 needs a title that both starts and ends with "Klondike", so plain
                // "Klondike" matches but "Klondike (Draw 3)" does not. The other slots match on
                // the start only, and in each slot the last matching title in sorted order wins.
                if (listGameTitles[k].StartsWith(mainGameFree1)
                    && listGameTitles[k].EndsWith(mainGameFree1))
                {
                    mainFreeIndex[0] = k;
                }
                else if (listGameTitles[k].StartsWith(mainGameFree2))
                {
                    mainFreeIndex[1] = k;
                }
                else if (listGameTitles[k].StartsWith(mainGameFree3))
                {
                    // Slot 2 accepts either spelling of the title.
                    mainFreeIndex[2] = k;
                }
                else if (listGameTitles[k].StartsWith(mainGameFree3b))
                {
                    mainFreeIndex[2] = k;
                }
                else if (listGameTitles[k].StartsWith(mainGameFree4))
                {
                    mainFreeIndex[3] = k;
                }
            }

            //-------------------- Find "index" of each game with the aliases removed.

            listNumGamesShort = 0;
            for (k=0;k<listNumGamesLong;k++)
            {
                // The first pass numbers the non-aliases in order and gives each alias, for now,
                // the next short number. With long entries A, B (alias of D), C and D, this gives
                // A 0, B 1, C 1 and D 2.
                listGamesLongToShort[k] = listNumGamesShort;
                if ((listGameOwner[k] < 0) || (listGameOwner[k] == k))
                {
                    listGamesShortToLong[listNumGamesShort] = k;
                    listNumGamesShort++;
                }
            }

            // The second pass replaces each alias's value with its owner's value, which is final
            // only once the first pass has covered every owner; B above becomes 2.
            for (k=0;k<listNumGamesLong;k++)
            {
                if ((listGameOwner[k] >= 0) && (listGameOwner[k] != k))
                {
                    listGamesLongToShort[k] = listGamesLongToShort[listGameOwner[k]];
                }
            }
        }

        //----------------------------------------
        //	void listSetFreeGames(boolean enabled) -
        //		Set if we should be including the free games.
        //
        //	Inputs:  True if they are to be included.
        //	Outputs: The list changes.
        //
        //----------------------------------------

        public void listSetFreeGames(bool enabled)
        {
            // Changes only how later indices are read; nothing is reloaded or renumbered.
            listIncludeFree = enabled;
        }

        //----------------------------------------
        //	int listGetNumberOfGames() -
        //		Get the number of games in the list.
        //
        //	Inputs:  None.
        //	Outputs: The number of games.
        //
        //----------------------------------------

        public int listGetNumberOfGames()
        {
            // The four free slots are counted on top of the list even when some of them matched no
            // title.
            if (listIncludeFree)
            {
                if (listIncludeAliases)
                {
                    // The long count includes every alias entry, while the short count covers only
                    // the games themselves.
                    return listNumGamesLong + 4;
                }
                return listNumGamesShort + 4;
            }
            else
            {
                if (listIncludeAliases)
                {
                    return listNumGamesLong;
                }
                return listNumGamesShort;
            }
        }

        //----------------------------------------
        //	int listGetNumberOfParents() -
        //		Get the number of non-child game groups in the list.
        //
        //	Inputs:  None.
        //	Outputs: The number of groups.
        //
        //----------------------------------------

        public int listGetNumberOfParents()
        {
            // The extra group is "Free", which takes index 0 ahead of the stored groups.
            if (listIncludeFree)
            {
                return listNumParents + 1;
            }
            return listNumParents;
        }

        //----------------------------------------
        //	String listGetParentName(int parentIndex) -
        //		Get the name of the group of a parent.
        //
        //	Inputs:  The parent index.
        //	Outputs: The parent name.
        //
        //----------------------------------------

        public string listGetParentName(int parentIndex)
        {
            // With free games on, index 0 is the "Free" group and each stored group sits one place
            // higher.
            if (listIncludeFree)
            {
                if (parentIndex==0)
                {
                    return listFreeName;
                }
                parentIndex--;
            }

            // An out-of-range index gives null rather than throwing.
            if ((parentIndex<0) || (parentIndex>=listNumParents))
            {
                return null;
            }
            return listParentTitles[parentIndex];
        }

        //----------------------------------------
        //	int listGetParent(int gameIndex) -
        //		Find the parent of a game.
        //
        //	Inputs:  The index of the game.
        //	Outputs: The parent index; -1 if it is a parent itself.
        //
        //----------------------------------------

        public int listGetParent(int gameIndex)
        {
            // Free slots belong to group 0 even when no title matched them. Other indices are
            // shifted by four and, with aliases hidden, mapped from short to long before the group
            // is looked up.
            if (listIncludeFree)
            {
                if ((gameIndex >= 0) && (gameIndex < 4))
                {
                    return 0;
                }
                gameIndex -= 4;
            }

            if (!listIncludeAliases)
            {
                if ((gameIndex < 0) || (gameIndex >= listNumGamesShort))
                {
                    return -1;
                }
                gameIndex = listGamesShortToLong[gameIndex];
            }

            // -1 is returned only for an index outside the list; every valid entry has a group.
            if ((gameIndex<0) || (gameIndex>=listNumGamesLong))
            {
                return -1;
            }

            if (listIncludeFree)
            {
                // Stored groups are reported one higher to leave room for the "Free" group at
                // index 0.
                return listGameParent[gameIndex] + 1;
            }
            return listGameParent[gameIndex];
        }

        //----------------------------------------
        //	int listGetOwner(int gameIndex) -
        //		Find the game that "owns" this game.
        //
        //	Inputs:  The index of the game.
        //	Outputs: The index of the owner; -1 if it is a parent itself.
        //             -2 means the index is invalid.
        //
        //----------------------------------------

        public int listGetOwner(int gameIndex)
        {
             // Free slots and non-alias entries report -1. An out-of-range short index also gives
             // -1, while an out-of-range long index gives -2. The owner is returned as a raw long
             // index, without the free shift or short mapping that was applied to the input.
             if (listIncludeFree)
            {
                if ((gameIndex >= 0) && (gameIndex < 4))
                {
                    return -1;
                }
                gameIndex -= 4;
            }

            if (!listIncludeAliases)
            {
                if ((gameIndex < 0) || (gameIndex >= listNumGamesShort))
                {
                    return -1;
                }
                gameIndex = listGamesShortToLong[gameIndex];
            }

            if ((gameIndex<0) || (gameIndex>=listNumGamesLong))
            {
                return -2;
            }

            if (listGameOwner[gameIndex] == gameIndex)
            {
                return -1;
            }
            return listGameOwner[gameIndex];
        }

        //----------------------------------------
        //	String listGetName(int gameIndex, boolean formatted, boolean showAlias) -
        //		Find the title of a game.
        //
        //	Inputs:  The game index.
        //			 True if the name should be formatted (e.g. --- with parent)
        //			 True if aliases should be shown.
        //	Outputs: The game name; "Undefined" if none.
        //
        //----------------------------------------

        public string listGetName(int gameIndex, bool formatted, bool showAlias)
        {
            // A free slot is replaced by the index stored in mainFreeIndex. A slot left at -1
            // falls through to the bounds checks and yields "Undefined".
            if (listIncludeFree)
            {
                if ((gameIndex >= 0) && (gameIndex < 4))
                {
                    gameIndex = mainFreeIndex[gameIndex];
                }
                else
                {
                    gameIndex -= 4;
                }
            }

            if (!listIncludeAliases)
            {
                if ((gameIndex < 0) || (gameIndex >= listNumGamesShort))
                {
                    return listUndefinedGameName;
                }
                gameIndex = listGamesShortToLong[gameIndex];
            }

            if ((gameIndex<0) || (gameIndex>=listNumGamesLong))
            {
                return listUndefinedGameName;
            }

            // A formatted name without alias text is the stored title as it is, keeping the ",
            // The" ending and any owner suffix added by the sort.
            if (formatted && !showAlias)
            {
                return listGameTitles[gameIndex];
            }

            // Cleared first so text left over from an earlier call cannot end up in this result.
            if (listScratchString != null)
            {
                listScratchString = null;
            }
            // With showAlias, an alias that has no suffix yet gets its owner's title appended, for
            // example "Triangle (Pyramid)".
            if (showAlias && !listGameOwnerInTitle[gameIndex])
            {
                if ((listGameOwner[gameIndex] >= 0) && (listGameOwner[gameIndex] != gameIndex))
                {
                    listScratchString = listGameTitles[gameIndex]
                        + " (" + listGameTitles[listGameOwner[gameIndex]] + ")";
                }
            }
            else if (!showAlias && listGameOwnerInTitle[gameIndex]
                    && (listGameOwner[gameIndex] >= 0) && (listGameOwner[gameIndex] != gameIndex))
            {
                // Without showAlias, a suffix added by the sort is cut off. Its length is the
                // owner's title plus three characters for " (" and ")", so "Triangle (Pyramid)",
                // with 18 characters, loses 7 plus 3 and keeps "Triangle".
                listScratchString = listGameTitles[gameIndex].Substring(0,
                        listGameTitles[gameIndex].Length
                        - listGameTitles[listGameOwner[gameIndex]].Length - 3);

            }

            // Only titles stored with the article moved to the end need more work. The check looks
            // at the stored title, not at the scratch text.
            if (!listGameTitles[gameIndex].EndsWith(", The"))
            {
                if (listScratchString != null)
                {
                    return listScratchString;
                }

                return listGameTitles[gameIndex];
            }

            // Without scratch text, the stored title itself is the base for moving the article.
            if (listScratchString == null)
            {
                listScratchString = listGameTitles[gameIndex];
            }

            // The ", The" is taken out at its place in the stored title, so an owner appended to
            // the scratch text stays. "Towers, The" has 11 characters, so "The " plus its first 6
            // gives "The Towers", and "Towers, The (Tower)" gives "The Towers (Tower)".
            string result = "The " + listScratchString.Remove(listGameTitles[gameIndex].Length - 5, 5);

            listScratchString = result;
            return listScratchString;
        }

        //----------------------------------------
        //	int listGetIndexFromName(String name) -
        //		Get the index given the game name.
        //
        //	Inputs:  The game name.
        //	Outputs: The index; -1 if not found.
        //
        //----------------------------------------

        public int listGetIndexFromName(string name)
        {
            // A null name never matches.
            if (name == null)
            {
                return -1;
            }

            // Matching is exact against stored titles, so callers must pass the stored form, such
            // as "Towers, The", or a title with its owner suffix. The first match in long order is
            // converted to the caller's numbering: the short index when aliases are hidden, then
            // plus four when free games are on. A game that also fills a free slot is returned at
            // its shifted place, not at slot 0 to 3.
            for (int i = 0; i < listNumGamesLong; i++)
            {
                if (name.CompareTo(listGameTitles[i])==0)
                {
                    if (!listIncludeAliases)
                    {
                        i = listGamesLongToShort[i];
                    }

                    if (listIncludeFree)
                    {
                        return (i + 4);
                    }
                    return i;
                }
            }

            return -1;
        }

        //----------------------------------------
        //	int listGetEngine(int gameIndex) -
        //		Get the engine index given the game index.
        //
        //	Inputs:  The index of the game.
        //	Outputs: The index of the engine; -1 if not found.
        //
        //----------------------------------------

        public int listGetEngine(int gameIndex)
        {
            // Uses the same index translation as listGetName. Anything that maps to no entry gives
            // -1, including a free slot left at -1.
            if (listIncludeFree)
            {
                if ((gameIndex >= 0) && (gameIndex < 4))
                {
                    gameIndex = mainFreeIndex[gameIndex];
                }
                else
                {
                    gameIndex -= 4;
                }
            }

            if (!listIncludeAliases)
            {
                if ((gameIndex < 0) || (gameIndex >= listNumGamesShort))
                {
                    return -1;
                }
                gameIndex = listGamesShortToLong[gameIndex];
            }

            if ((gameIndex<0) || (gameIndex>=listNumGamesLong))
            {
                return -1;
            }
            return listGameEngine[gameIndex];
        }

        //----------------------------------------
        //	gameDef listGetGameData(int gameIndex) -
        //		Get the game data, null if manual game list.
        //
        //	Inputs:  The index of the game.
        //	Outputs: The game data.
        //
        //----------------------------------------

        public gameDef listGetGameData(int gameIndex)
        {
            // Uses the same index translation as listGetName, with null for any index that maps to
            // no entry.
            if (listIncludeFree)
            {
                if ((gameIndex >= 0) && (gameIndex < 4))
                {
                    gameIndex = mainFreeIndex[gameIndex];
                }
                else
                {
                    gameIndex -= 4;
                }
            }

            if (!listIncludeAliases)
            {
                if ((gameIndex < 0) || (gameIndex >= listNumGamesShort))
                {
                    return null;
                }
                gameIndex = listGamesShortToLong[gameIndex];
            }

            if ((gameIndex<0) || (gameIndex>=listNumGamesLong))
            {
                return null;
            }

            // Aliases hold no gameDef, so the owner's is returned. Non-alias entries have owner -1
            // and return their own, which is null for manual and 'CUST' entries.
            if ((listGameOwner[gameIndex] >= 0) && (listGameOwner[gameIndex] < listNumGamesLong))
            {
                return listGames[listGameOwner[gameIndex]];
            }

            return listGames[gameIndex];
        }
    }
}
