/*
 * Pyramid game entry whose constructor and every method have empty bodies, so creating, running or
 * alerting it does nothing.
 */
namespace solitaire.games
{
    class pyramid
    {
        public pyramid(solitaire.engine.appStrings strings, solitaire.engine.cards cardsEngine)
        {
        }

        public void dispose()
        {
        }

        public void pyramidAnimEndProc(byte[] cardArray)
        {
        }

        public void pyramidAlertProc(bool resultIsYes)
        {
        }

        public void pyramidMain(gameProc command, int theTime)
        {
        }
    }
}
