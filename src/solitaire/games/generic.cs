namespace solitaire.games
{
    /// <summary>
    /// Empty game entry. This edition's game list never holds a solitaire game, so every method
    /// does nothing.
    /// </summary>
    class generic
    {
        public const byte GEN_SUIT_SEQ_ALT = 1;

        public generic(solitaire.engine.appDef app, solitaire.engine.appStrings strings, solitaire.engine.cards cardsEngine)
        {
        }

        public void dispose()
        {
        }

        public void genericApplyRules(gameDef game, int wasteNum, int numDeals, int suitSeq)
        {
        }

        public void genericAnimEndProc(byte[] cardArray)
        {
        }

        public void genericAlertProc(bool resultIsYes)
        {
        }

        public void genericMain(gameDef game, gameProc command, int theTime)
        {
        }
    }
}
