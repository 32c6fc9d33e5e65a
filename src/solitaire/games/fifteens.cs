/*
 * Gives the fifteens game its engine-facing entry points (construction, dispose, unload, drawing,
 * animation end, alert answers and a main step driven by a gameProc command). Every body is empty,
 * so calls have no effect and hold no state.
 */
namespace solitaire.games
{
    class fifteens
    {
        public fifteens(solitaire.engine.appStrings strings, solitaire.engine.cards cardsEngine)
        {
        }

        public void dispose()
        {
        }

        public void unload()
        {
        }

        public void fifteens2DDraw(tools.common.render renderEngine, int top, int left, int bottom, int right, bool inSplash)
        {
        }

        public void fifteensAnimEndProc(byte[] cardArray)
        {
        }

        public void fifteensAlertProc(bool resultIsYes)
        {
        }

        public void fifteensMain(gameProc command, int theTime)
        {
        }
    }
}
