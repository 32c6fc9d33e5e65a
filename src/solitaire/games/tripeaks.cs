/*
 * Gives the tripeaks game a constructor, dispose, animation-end, alert and gameProc-driven main
 * entry point. Every body is empty, so calls have no effect.
 */
namespace solitaire.games
{
    class tripeaks
    {
        public tripeaks(solitaire.engine.appStrings strings, solitaire.engine.cards cardsEngine)
        {
        }

        public void dispose()
        {
        }

        public void tripeaksAnimEndProc(byte[] cardArray)
        {
        }

        public void tripeaksAlertProc(bool resultIsYes)
        {
        }

        public void tripeaksMain(gameProc command, int theTime)
        {
        }
    }
}
