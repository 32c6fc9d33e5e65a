/*
 * Gives the cribbage game its engine-facing entry points (construction, dispose, unload, drawing,
 * clicks, animation end, alert answers and a main step that takes a gameProc command). Every
 * method body is empty, so calls change no state and draw nothing.
 */
namespace solitaire.games
{
    class cribbage
    {
        /// <summary>
        /// Codes for a click's action (idle, press, release), meant for the action argument of
        /// cribbage2DClick; that method reads none of its arguments.
        /// </summary>
        public const int CRIBBAGE_2D_CLICK_IDLING = 0;
        public const int CRIBBAGE_2D_CLICK_DOWN = 1;
        public const int CRIBBAGE_2D_CLICK_UP = 2;

        public cribbage(solitaire.engine.appStrings strings, solitaire.engine.cards cardsEngine)
        {
        }

        public void dispose()
        {
        }

        public void unload()
        {
        }

        public void cribbage2DDraw(tools.common.render renderEngine, int top, int left, int bottom, int right, bool inSplash)
        {
        }

        public bool cribbage2DClick(int x, int y, int action)
        {
            // Returns false for every coordinate and action, since nothing is inspected.
            return false; //exitApp
        }

        public void cribbageAnimEndProc(byte[] cardArray)
        {
        }

        public void cribbageAlertProc(bool resultIsYes)
        {
        }

        public void cribbageMain(gameProc command, int theTime)
        {
        }
    }
}
