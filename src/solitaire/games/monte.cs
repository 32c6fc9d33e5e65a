namespace solitaire.games {
    using solitaire.engine;
    
    /// <summary>
    /// The monte game class
    /// </summary>
    class monte
    {
        /// <summary>
        /// monte game constructor.
        /// </summary>
        public monte(appStrings strings, cards cardsEngine) : base() { }
        
        /// <summary>
        /// Cleans up and disposes
        /// </summary>
        public void dispose() { }

        /// <summary>
        /// Animation is ending
        /// </summary>
        public void monteAnimEndProc(byte[] cardArray) { }
        
        /// <summary>
        /// Alert respons procedure
        /// </summary>
        public void monteAlertProc(bool resultIsYes) { }
        
        /// <summary>
        /// The game main procedure
        /// </summary>
        public void monteMain(gameProc command, int theTime) { }
    }
}
