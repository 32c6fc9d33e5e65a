/*
 * Builds rule text for a game definition; the constructor keeps nothing from the file it is given.
 */
using System;

namespace solitaire.games
{
    class rules
    {
        public rules(tools.platform.myFile file)
        {
        }

        public void dispose()
        {
        }

        public string newRulesForGameDef(gameDef game, String title)
        {
            // Returns null for every game and title.
            return null;
        }
    }
}
