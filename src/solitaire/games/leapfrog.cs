namespace solitaire.games {
    using solitaire.engine;
    
    /// <summary>
    /// The leapfrog game class
    /// </summary>
    class leapfrog
    {
        /// <summary>
        /// leapfrog game constructor.
        /// </summary>
        public leapfrog(appStrings strings, cards cardsEngine) : base() {
        }
        
        /// <summary>
        /// Cleans up and disposes
        /// </summary>
        public void dispose() { }

        /// <summary>
        /// Animation is ending
        /// </summary>
        public void leapfrogAnimEndProc(byte[] cardArray) { }
        
        /// <summary>
        /// Alert respons procedure
        /// </summary>
        public void leapfrogAlertProc(bool resultIsYes) { }
        
        /// <summary>
        /// The game main procedure
        /// </summary>
        public void leapfrogMain(gameProc command, int theTime) { }
    }
}
