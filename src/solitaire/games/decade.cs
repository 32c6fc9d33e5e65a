/*
 * Declares the decade game class, whose constructor and its draw, animation-end, alert and
 * main-command handlers all have empty bodies, so calling any of them changes no state.
 */
using tools.common;
using OpenTK;
using OpenTK.Graphics.OpenGL;

namespace solitaire.games
{
    class decade
    {
        /// <summary>
        /// Neither argument is stored, so nothing here keeps the strings or card engine.
        /// </summary>
        public decade(solitaire.engine.appStrings strings, solitaire.engine.cards cardsEngine)
        {

        }
        public void dispose()
        {

        }
        public void unload()
        {

        }
        public void decade2DDraw(tools.common.render renderEngine, int top, int left, int bottom, int right, bool inSplash)
        {
        }
        public void decadeAnimEndProc(byte[] cardArray)
        {
        }
        public void decadeAlertProc(bool resultIsYes)
        {
        }
        public void decadeMain(solitaire.games.gameProc command, int theTime)
        {
        }
    }
}
