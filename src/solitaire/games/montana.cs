/*
 * Gives the montana game a constructor, dispose, animation-end, alert and gameProc-driven main
 * entry point. Every body is empty, so calls have no effect.
 */
namespace solitaire.games
{
    class montana
    {
        public montana(solitaire.engine.appStrings strings, solitaire.engine.cards cardsEngine)
        {
        }

        public void dispose()
        {
        }

        public void montanaAnimEndProc(byte[] cardArray)
        {
        }

        public void montanaAlertProc(bool resultIsYes)
        {
        }

        public void montanaMain(gameProc command, int theTime)
        {
        }
    }
}
