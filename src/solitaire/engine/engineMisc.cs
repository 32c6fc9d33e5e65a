using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using OpenTK.Input;

// This is the main engine. It "owns" the game (gameEngine instance), and
// responds to key and mouse events, manages graphics, and generally
// acts as an interface between reality (user) and virtual reality (game).
//
// This class also manages the splash (not really) screen, machinery
// behind the "about" box, etc.
namespace solitaire.engine {
    partial class engine {

        // ==================== MISC: ======================================

        // let default method watch over shortcuts to splash (this forces
        // some refresh, but later)
        private void mainAbortGame(bool gameWasWon) {
            if (mainInSplash)   // not while no game is on (obviously)
                return;

            mainGameInstance.gameEndGame(gameWasWon, true);
            mainDrawSplash(3);
            // Once set, later aborts return at the check above, so the result is recorded only
            // once.
            mainInSplash = true;
        }

        private void mainCloseAbout() {
            // And the "about" screen too, if applicable. We can often have
            // this wrong, because here we dont know whether "escape" or
            // other key or mouse event was the one that made us close
            // the splash. The sake of the simplicity, we close it all in
            // one fell swoop.
            if (mainAboutIsOn) {
                mainAboutIsOn = false;
                mainRefreshNeeded = true;
            }

            // Nulling after dispose lets this run again without disposing the same picture twice.
            if (mainMenuPics[MAIN_MENU_AUTHOR] != null) {
                mainMenuPics[MAIN_MENU_AUTHOR].dispose();
                mainMenuPics[MAIN_MENU_AUTHOR] = null;
            }
            // Reset even if the picture was never loaded, so the next on-demand load starts
            // afresh.
            mainDidLoadOnDemand[MAIN_MENU_AUTHOR] = false;
        }
    }
}
