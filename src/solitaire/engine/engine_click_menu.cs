/*
 * Routes one press at screen coordinates to the menu control under it, and returns true when the
 * press is used. Hit areas are tested in a fixed order: the rate-me link, the undo slider and
 * peek, the icon strip, the play and stop buttons, the open/close toggle, the headings, and then
 * the controls of the selected heading. Each group is laid out from its own corner or center of
 * mainSetupRect. So the raw point is kept, and mouseX/mouseY are recomputed with MENU_UNSCALE_X/Y
 * after each change to the shared mainAnchorX/mainAnchorY. A hit changes engine fields or calls
 * mainGameInstance, and usually calls mainDoSpring with the control's index. A drag only records
 * mainMenuTrackIndex and offsets.
 */
using System;
using tools;
using solitaire;
using OpenTK.Input;

namespace solitaire.engine {
  internal partial class engine {
    /// <summary>
    /// Returns false when the plug logos or the info screen are up, when the menu is closed and
    /// nothing above it was hit, and in a few game-choice cases. Otherwise it returns true, because
    /// with a heading selected a press is used even when it hits nothing.
    /// </summary>
    private bool mainClickMenu(int mouseX,int mouseY) {
      // app and platform are the row and column used to index mainStrUrls. rawX and rawY keep the
      // untransformed press point, because mouseX and mouseY are overwritten again and again with
      // anchor-relative values.
      int platform;
      int app;
      int rawX;
      int rawY;

      // While the plug logos are shown, the press is refused before any layout work is done.
      if (mainPlugIsOn && mainPlugShowLogos) {
        return false;
      }

      if (mainInfoIsOn) {
        return false;
      }

      // Runs before any mainSetup field or menu rect is read below.
      mainSetScreenSetup();

        // FIRST, CHECK THE RATE ME ITEM

      if (mainMenuRects[MAIN_MENU_RATE_ME].pointIsInside(mouseX,mouseY)) {
        // Picks the mainStrUrls row: EUCHRE 0, CRIBBAGE 1, PUZZLES 2, KLONDIKE 3, SOLITAIRE 4. Any
        // other app falls back to row 3.
        if (mainApp.app == appDef.APP_EUCHRE_FOREVER) {
          app = 0;
        }
        else if (mainApp.app == appDef.APP_CRIBBAGE_FOREVER) {
          app = 1;
        }
        else if (mainApp.app == appDef.APP_PUZZLES_FOREVER) {
          app = 2;
        }
        else if (mainApp.app == appDef.APP_KLONDIKE_FOREVER) {
          app = 3;
        }
        else if (mainApp.app == appDef.APP_SOLITAIRE_FOREVER) {
          app = 4;
        }
        else {
          app = 3;
        }
        // Picks the column: PLAT_IOS 0, PLAT_MAS 1, PLAT_WIN 2, PLAT_DROID 3, PLAT_UNIX or
        // PLAT_UBUNTU 4. Any other platform falls back to column 1.
        if (mainApp.platform == appDef.PLAT_IOS || mainApp.platform == appDef.PLAT_IOS) {
          platform = 0;
        }
        else if (mainApp.platform == appDef.PLAT_MAS) {
          platform = 1;
        }
        else if (mainApp.platform == appDef.PLAT_WIN) {
          platform = 2;
        }
        else if (mainApp.platform == appDef.PLAT_DROID) {
          platform = 3;
        }
        else if (mainApp.platform == appDef.PLAT_UNIX || mainApp.platform == appDef.PLAT_UBUNTU) {
          platform = 4;
        }
        else {
          platform = 1;
        }
        // For example, APP_SOLITAIRE_FOREVER on PLAT_WIN launches mainStrUrls[4][2]. The rate-me
        // rect is tested with pointIsInside on the raw point, before any anchor is set.
        mainSystemProcs.procLaunchURL(mainStrUrls[app][platform]);
        mainDoSpring(MAIN_MENU_RATE_ME,null);

        return true;
      }

      // NOW, GO ON WITH THE REST OF THE TOP LEFT STUFF

      rawX = mouseX;
      rawY = mouseY;
      // The undo slider and icon strip hang from the top-left corner when the slider mode is 2, or
      // when the icons show in landscape. Otherwise they hang from the bottom-left.
      if (mainSetupAddUndoSlider == 2 || (mainSetupAddAspenIcons && !mainSetupPortrait)) {
        mainAnchorX = mainSetupRect.left;
        mainAnchorY = mainSetupRect.top;
      }
      else {
        mainAnchorX = mainSetupRect.left;
        mainAnchorY = mainSetupRect.bottom;
      }
      // Each unscale in this method comes after an anchor assignment. Its result is only compared
      // with rects of the group laid out from that anchor.
      mouseX = MENU_UNSCALE_X(rawX);
      mouseY = MENU_UNSCALE_Y(rawY);

      // Any nonzero slider mode enables undo, redo and thumb, and peek too when
      // mainSetupAddPeekIcon is set. Every rect test here is half-open, so a point exactly on a
      // right or bottom edge misses.
      if (mainSetupAddUndoSlider != 0) {
        // An undo hit steps the game back and springs the button. No response indicator is set,
        // unlike the icon-strip undo below.
        if (mouseX >= mainMenuRects[MAIN_MENU_UNDO_UNDO].left && mouseX < mainMenuRects[MAIN_MENU_UNDO_UNDO].right && mouseY >= mainMenuRects[MAIN_MENU_UNDO_UNDO].top && mouseY < mainMenuRects[MAIN_MENU_UNDO_UNDO].bottom) {
          mainGameInstance.gameDoUndo();
          mainDoSpring(MAIN_MENU_UNDO_UNDO,null);
          return true;
        }
        if (mouseX >= mainMenuRects[MAIN_MENU_UNDO_REDO].left && mouseX < mainMenuRects[MAIN_MENU_UNDO_REDO].right && mouseY >= mainMenuRects[MAIN_MENU_UNDO_REDO].top && mouseY < mainMenuRects[MAIN_MENU_UNDO_REDO].bottom) {
          mainGameInstance.gameDoRedo();
          mainDoSpring(MAIN_MENU_UNDO_REDO,null);
          return true;
        }
        // Starts a thumb drag. The offsets record where inside the thumb the press landed; a press
        // 7 units right of the thumb's left edge gives mainMenuTrackOffX 7.
        if (mouseX >= mainMenuRects[MAIN_MENU_UNDO_THUMB].left && mouseX < mainMenuRects[MAIN_MENU_UNDO_THUMB].right && mouseY >= mainMenuRects[MAIN_MENU_UNDO_THUMB].top && mouseY < mainMenuRects[MAIN_MENU_UNDO_THUMB].bottom) {
          mainMenuTrackIndex = MAIN_MENU_UNDO_THUMB;
          mainMenuTrackOffX = mouseX - mainMenuRects[MAIN_MENU_UNDO_THUMB].left;
          mainMenuTrackOffY = mouseY - mainMenuRects[MAIN_MENU_UNDO_THUMB].top;
          mainDoSpring(MAIN_MENU_UNDO_THUMB,null);
          return true;
        }
        // Peek only records the tracked index, with no offsets, since it is held rather than
        // dragged.
        if (mainSetupAddPeekIcon && mouseX >= mainMenuRects[MAIN_MENU_PLAY_PEEK].left && mouseX < mainMenuRects[MAIN_MENU_PLAY_PEEK].right && mouseY >= mainMenuRects[MAIN_MENU_PLAY_PEEK].top && mouseY < mainMenuRects[MAIN_MENU_PLAY_PEEK].bottom) {
          mainMenuTrackIndex = MAIN_MENU_PLAY_PEEK;
          mainDoSpring(MAIN_MENU_PLAY_PEEK,null);
          return true;
        }
      }

      // FINALLY, TACK ON PLAY_PEEK, PLAY_FAN, AND PLAY_MAG (TAPS ONLY)

      if (mainSetupAddAspenIcons) {
        // With the icon strip on, undo and redo also set mainResponseIndex (0 undo, 1 redo) and an
        // end time of 20 ticks plus MAIN_RESPONSE_FADE_TIME from now. If the slider mode is
        // nonzero, these same rects were already tested above, so this branch only runs when they
        // missed.
        if (mouseX >= mainMenuRects[MAIN_MENU_UNDO_UNDO].left && mouseX < mainMenuRects[MAIN_MENU_UNDO_UNDO].right && mouseY >= mainMenuRects[MAIN_MENU_UNDO_UNDO].top && mouseY < mainMenuRects[MAIN_MENU_UNDO_UNDO].bottom) {
          mainResponseIndex = 0;
          mainResponseEndTime = (mainCurTick + 20) + MAIN_RESPONSE_FADE_TIME;
          mainGameInstance.gameDoUndo();
          mainDoSpring(MAIN_MENU_UNDO_UNDO,null);
          return true;
        }
        if (mouseX >= mainMenuRects[MAIN_MENU_UNDO_REDO].left && mouseX < mainMenuRects[MAIN_MENU_UNDO_REDO].right && mouseY >= mainMenuRects[MAIN_MENU_UNDO_REDO].top && mouseY < mainMenuRects[MAIN_MENU_UNDO_REDO].bottom) {
          mainResponseIndex = 1;
          mainResponseEndTime = (mainCurTick + 20) + MAIN_RESPONSE_FADE_TIME;
          mainGameInstance.gameDoRedo();
          mainDoSpring(MAIN_MENU_UNDO_REDO,null);
          return true;
        }
        // Peek and fan are not offered under limited options. Peek arms response 2 with
        // MAIN_RESPONSE_WAIT_TIME in place of a tick-based end time, and starts tracking.
        if (!mainSetupLimitedOptions && mouseX >= mainMenuRects[MAIN_MENU_PLAY_PEEK].left && mouseX < mainMenuRects[MAIN_MENU_PLAY_PEEK].right && mouseY >= mainMenuRects[MAIN_MENU_PLAY_PEEK].top && mouseY < mainMenuRects[MAIN_MENU_PLAY_PEEK].bottom) {
          mainResponseIndex = 2;
          mainResponseEndTime = MAIN_RESPONSE_WAIT_TIME;
          mainMenuTrackIndex = MAIN_MENU_PLAY_PEEK;
          mainDoSpring(MAIN_MENU_PLAY_PEEK,null);
          return true;
        }
        if (!mainSetupLimitedOptions && mouseX >= mainMenuRects[MAIN_MENU_PLAY_FAN].left && mouseX < mainMenuRects[MAIN_MENU_PLAY_FAN].right && mouseY >= mainMenuRects[MAIN_MENU_PLAY_FAN].top && mouseY < mainMenuRects[MAIN_MENU_PLAY_FAN].bottom) {
          // Fan needs two taps. The first arms response 3 with the wait value. A second tap while
          // still armed swaps in a real fade end time and sends gameClickDown with 98 as its
          // fourth argument.
          if (mainResponseIndex == 3 && mainResponseEndTime == MAIN_RESPONSE_WAIT_TIME) {
            mainResponseEndTime = mainCurTick + MAIN_RESPONSE_FADE_TIME;
            mainGameInstance.gameClickDown(mainCurTick,0,0,98,false,false);
          }
          else {
            mainResponseIndex = 3;
            mainResponseEndTime = MAIN_RESPONSE_WAIT_TIME;
          }
          mainDoSpring(MAIN_MENU_PLAY_FAN,null);
          return true;
        }
        if (mouseX >= mainMenuRects[MAIN_MENU_PLAY_MAG].left && mouseX < mainMenuRects[MAIN_MENU_PLAY_MAG].right && mouseY >= mainMenuRects[MAIN_MENU_PLAY_MAG].top && mouseY < mainMenuRects[MAIN_MENU_PLAY_MAG].bottom) {
          // Mag has three outcomes, checked in order. A second tap while armed starts the fade.
          // Otherwise a zoomed camera is unzoomed. Otherwise response 4 is armed.
          if (mainResponseIndex == 4 && mainResponseEndTime == MAIN_RESPONSE_WAIT_TIME) {
            mainResponseEndTime = mainCurTick + MAIN_RESPONSE_FADE_TIME;
          }
          else if (mainCameraZoomed) {
            mainCameraZoomed = false;
          }
          else {
            mainResponseIndex = 4;
            mainResponseEndTime = MAIN_RESPONSE_WAIT_TIME;
          }
          mainDoSpring(MAIN_MENU_PLAY_MAG,null);
          return true;
        }
      }

      // The play and stop buttons are laid out from the bottom-right corner, so the raw point is
      // unscaled again.
      mainAnchorX = mainSetupRect.right;
      mainAnchorY = mainSetupRect.bottom;
      mouseX = MENU_UNSCALE_X(rawX);
      mouseY = MENU_UNSCALE_Y(rawY);
      // Play is live when the menu is open on the choose heading, or on the splash screen with the
      // menu closed or no heading selected. It starts a game with -1 and does not spring.
      if ((mainMenuOpen && mainMenuSelection == MAIN_MENU_CHOOSE) || (mainInSplash && (!mainMenuOpen || mainMenuSelection < 0))) {
        if (mouseX >= mainMenuRects[MAIN_MENU_GAME_PLAY].left && mouseX < mainMenuRects[MAIN_MENU_GAME_PLAY].right && mouseY >= mainMenuRects[MAIN_MENU_GAME_PLAY].top && mouseY < mainMenuRects[MAIN_MENU_GAME_PLAY].bottom) {
          mainStartGame(-1);
          return true;
        }
      }

      // Stop only applies outside the splash, with the menu open and no heading selected. It
      // aborts the game with false.
      if (!mainInSplash && mainMenuOpen && mainMenuSelection < 0 && mouseX >= mainMenuRects[MAIN_MENU_GAME_STOP].left && mouseX < mainMenuRects[MAIN_MENU_GAME_STOP].right && mouseY >= mainMenuRects[MAIN_MENU_GAME_STOP].top && mouseY < mainMenuRects[MAIN_MENU_GAME_STOP].bottom) {
        mainAbortGame(false);
        mainDoSpring(MAIN_MENU_GAME_STOP,null);
        return true;
      }

      // The close toggle and the headings are laid out from the top-right corner. The headings
      // loop below reuses this point unchanged.
      mainAnchorX = mainSetupRect.right;
      mainAnchorY = mainSetupRect.top;
      mouseX = MENU_UNSCALE_X(rawX);
      mouseY = MENU_UNSCALE_Y(rawY);
      if (mouseX >= mainMenuRects[MAIN_MENU_CLOSE].left && mouseX < mainMenuRects[MAIN_MENU_CLOSE].right && mouseY >= mainMenuRects[MAIN_MENU_CLOSE].top && mouseY < mainMenuRects[MAIN_MENU_CLOSE].bottom) {
        // The selection has just been reset to -1, so outside the splash the camera test always
        // picks GMEYE_LIVE, whether the menu is opening or closing.
        mainMenuOpen = !mainMenuOpen;
        mainMenuSelection = -1;
        if (!mainInSplash) {
          if (!mainMenuOpen || mainMenuSelection < 0) {
            mainGameInstance.gameSetCamera(gameEngine.GMEYE_LIVE);
          }
          else {
            mainGameInstance.gameSetCamera(gameEngine.GMEYE_ANIMATE);
          }
        }
        mainSetHelpOn();
        if (mainMenuOpen) {
          mainDoSpring(MAIN_MENU_OPEN,null);
        }
        else {
          mainDoSpring(MAIN_MENU_CLOSE,null);
        }
        // Counts quick taps on the toggle. A tap within 75 ticks of the previous one adds to the
        // count, and a slower one restarts it at 1. For taps at ticks 0, 40, 90, 130, 170 and 200,
        // the counts run 1 to 6, and the sixth loads MAIN_MENU_AUTHOR and asks for a refresh.
        if (mainCurTick - mainAuthorTick < 75) {
          mainMenuTapCount++;
          if (mainMenuTapCount == 6) {
            mainMenuTapCount = 0;
            mainLoadOnDemand(MAIN_MENU_AUTHOR);
            mainRefreshNeeded = true;
          }
        }
        else {
          mainMenuTapCount = 1;
        }
        mainAuthorTick = mainCurTick;
        return true;
      }
      // Any press that gets past the toggle breaks the quick-tap run.
      mainMenuTapCount = 0;

      // FINALLY, WE GET TO THE MENUS (CLOSE BUTTON ALREADY DONE)

      if (!mainMenuOpen) {
        // With the menu closed, no further control can be hit, so the press is left unhandled.
        return false;
      }
      // cw is the loop and control index, and ch holds whatever value each branch computes: a
      // letter code, a back or front choice, or a grid cell.
      int cw,ch;
      bool tinyScreen,followCallsOn;
      followCallsOn = true;
      // Headings run from MAIN_MENU_CHOOSE to mainMenuMaxHeading. Headings omitted by the setup
      // flags are skipped, both for hits and for the followCallsOn test.
      for (cw = MAIN_MENU_CHOOSE;cw <= mainMenuMaxHeading;cw++) {
        if (mainSetupOmitCardBacks && cw == MAIN_MENU_CARD_BACKS) {
          continue;
        }
        if (mainSetupOmitFullScreen && cw == MAIN_MENU_MONITOR) {
          continue;
        }
        if (mainSetupOmitRegister && cw == MAIN_MENU_KEY) {
          continue;
        }
        if (mainSetupLimitedOptions && cw == MAIN_MENU_CHOOSE) {
          continue;
        }
        if (mouseX >= mainMenuRects[cw].left && mouseX < mainMenuRects[cw].right && mouseY >= mainMenuRects[cw].top && mouseY < mainMenuRects[cw].bottom) {
          // Clicking the selected heading deselects it and puts the camera back on GMEYE_LIVE. Any
          // other heading is selected and sets GMEYE_ANIMATE. Outside the splash only, in both
          // cases.
          if (cw == mainMenuSelection) {
            mainMenuSelection = -1;
            if (!mainInSplash) {
              mainGameInstance.gameSetCamera(gameEngine.GMEYE_LIVE);
            }
          }
          else {
            mainMenuSelection = cw;
            if (!mainInSplash) {
              mainGameInstance.gameSetCamera(gameEngine.GMEYE_ANIMATE);
            }
          }
          // For Euchre, the game cursor resets to the running game, its first letter becomes the
          // letter filter, and the list scroll resets to zero.
          if (mainApp.app == appDef.APP_EUCHRE_FOREVER) {
            mainMenuGameCur = mainGameInstance.gameGetGameIndex();
            mainMenuGameName = mainGames.listGetName(mainMenuGameCur,true,false);
            mainMenuGameLetters[0] = mainMenuGameName[0];
            mainMenuGameLetterIndex = 0;
            mainMenuGameScroll = 0;
          }
          // Wheel input and track velocity are cleared, so no earlier motion carries into the
          // newly shown heading.
          mainMouseWheel = 0;
          mainMenuTrackVelocity = 0;
          mainSetHelpOn();
          mainDoSpring(cw,null);
          return true;
        }
        // After the loop, followCallsOn is false if any shown heading starts within three scaled
        // widths of (mainSetupSizeSmallIcon + 16) of the left edge. It decides
        // whether the help topic buttons are re-anchored further down.
        if ((mainMenuRects[cw].left - mainSetupRect.left) <= (MENU_SCALE_SIZE(mainSetupSizeSmallIcon + 16) * 3)) {
          followCallsOn = false;
        }
      }

      // IF GETTING THIS FAR, SOME MENU HAS BEEN CHOSEN

      if (mainMenuSelection < 0) {
        // No heading was hit and none is selected, so nothing else on the open menu can be hit.
        return false;
      }
      // Heading content is laid out from the horizontal center. Only X is recomputed, so Y stays
      // relative to the top edge set for the close toggle.
      mainAnchorX = (mainSetupRect.right + mainSetupRect.left) / 2;
      mouseX = MENU_UNSCALE_X(rawX);

      // Klondike shows three rule rows: 3 turn buttons, 5 redeal buttons and 2 build buttons. Each
      // hit passes its offset in one argument position and -1 in the other two. For example, the
      // second redeal button calls gameSetKlondikeRules(-1,1,-1).
      if (mainApp.app == appDef.APP_KLONDIKE_FOREVER && mainMenuSelection == MAIN_MENU_CHOOSE) {
        for (cw = 0;cw < 3;cw++) {
          if (mouseX >= mainMenuRects[cw + MAIN_MENU_GAME_TURN_1].left && mouseX < mainMenuRects[cw + MAIN_MENU_GAME_TURN_1].right && mouseY >= mainMenuRects[cw + MAIN_MENU_GAME_TURN_1].top && mouseY < mainMenuRects[cw + MAIN_MENU_GAME_TURN_1].bottom) {
            mainGameInstance.gameSetKlondikeRules(cw,-1,-1);
            return true;
          }
        }
        for (cw = 0;cw < 5;cw++) {
          if (mouseX >= mainMenuRects[cw + MAIN_MENU_GAME_REDEAL_0].left && mouseX < mainMenuRects[cw + MAIN_MENU_GAME_REDEAL_0].right && mouseY >= mainMenuRects[cw + MAIN_MENU_GAME_REDEAL_0].top && mouseY < mainMenuRects[cw + MAIN_MENU_GAME_REDEAL_0].bottom) {
            mainGameInstance.gameSetKlondikeRules(-1,cw,-1);
            return true;
          }
        }
        for (cw = 0;cw < 2;cw++) {
          if (mouseX >= mainMenuRects[cw + MAIN_MENU_GAME_BUILD_ALT].left && mouseX < mainMenuRects[cw + MAIN_MENU_GAME_BUILD_ALT].right && mouseY >= mainMenuRects[cw + MAIN_MENU_GAME_BUILD_ALT].top && mouseY < mainMenuRects[cw + MAIN_MENU_GAME_BUILD_ALT].bottom) {
            mainGameInstance.gameSetKlondikeRules(-1,-1,cw);
            return true;
          }
        }
        // The Klondike stats button is laid out from the left, at the bottom on small setups and
        // at the top otherwise. A miss here returns false.
        mainAnchorX = mainSetupRect.left;
        if (mainSetupSmall) {
          mainAnchorY = mainSetupRect.bottom;
        }
        else {
          mainAnchorY = mainSetupRect.top;
        }
        mouseX = MENU_UNSCALE_X(rawX);
        mouseY = MENU_UNSCALE_Y(rawY);
        if (mouseX >= mainMenuRects[MAIN_MENU_GAME_STATS].left && mouseX < mainMenuRects[MAIN_MENU_GAME_STATS].right && mouseY >= mainMenuRects[MAIN_MENU_GAME_STATS].top && mouseY < mainMenuRects[MAIN_MENU_GAME_STATS].bottom) {
          mainGameInstance.gameClearStats(-1,true);
          return true;
        }
        return false;
      }

      // For Solitaire and Cribbage, the choose heading has no content handled here, so the press
      // is left unhandled.
      if (mainApp.app == appDef.APP_SOLITAIRE_FOREVER && mainMenuSelection == MAIN_MENU_CHOOSE) {
        return false;
      }

      if (mainApp.app == appDef.APP_CRIBBAGE_FOREVER && mainMenuSelection == MAIN_MENU_CHOOSE) {
        return false;
      }

      if (mainMenuSelection == MAIN_MENU_CHOOSE) {
        // Drag on the game-list thumb. It records the offset within the thumb, like the undo
        // thumb, but does not spring.
        if (mainSetupGameScrollOn && mouseX >= mainMenuRects[MAIN_MENU_GAME_THUMB].left && mouseX < mainMenuRects[MAIN_MENU_GAME_THUMB].right && mouseY >= mainMenuRects[MAIN_MENU_GAME_THUMB].top && mouseY < mainMenuRects[MAIN_MENU_GAME_THUMB].bottom) {
          mainMenuTrackIndex = MAIN_MENU_GAME_THUMB;
          mainMenuTrackOffX = mouseX - mainMenuRects[MAIN_MENU_GAME_THUMB].left;
          mainMenuTrackOffY = mouseY - mainMenuRects[MAIN_MENU_GAME_THUMB].top;
          return true;
        }
        // The arrow buttons only exist without touch UI on non-small setups. They start repeat
        // tracking with speed 100 for up and -100 for down.
        if (!mainApp.touchUI && !mainSetupSmall) {
          if (mouseX >= mainMenuRects[MAIN_MENU_GAME_UP].left && mouseX < mainMenuRects[MAIN_MENU_GAME_UP].right && mouseY >= mainMenuRects[MAIN_MENU_GAME_UP].top && mouseY < mainMenuRects[MAIN_MENU_GAME_UP].bottom) {
            mainMenuTrackIndex = MAIN_MENU_GAME_UP;
            mainMenuTrackSpeed = 100;
            mainDoSpring(MAIN_MENU_GAME_UP,null);
            return true;
          }
          if (mouseX >= mainMenuRects[MAIN_MENU_GAME_DOWN].left && mouseX < mainMenuRects[MAIN_MENU_GAME_DOWN].right && mouseY >= mainMenuRects[MAIN_MENU_GAME_DOWN].top && mouseY < mainMenuRects[MAIN_MENU_GAME_DOWN].bottom) {
            mainMenuTrackIndex = MAIN_MENU_GAME_DOWN;
            mainMenuTrackSpeed = -100;
            mainDoSpring(MAIN_MENU_GAME_DOWN,null);
            return true;
          }
        }
        // On small or super setups, the letter grid is laid out from the bottom-left corner.
        tinyScreen = mainSetupSmall || mainSetupSuper;
        if (tinyScreen) {
          mainAnchorX = mainSetupRect.left;
          mainAnchorY = mainSetupRect.bottom;
          mouseX = MENU_UNSCALE_X(rawX);
          mouseY = MENU_UNSCALE_Y(rawY);
        }
        if (mouseX >= mainMenuRects[MAIN_MENU_GAME_LETTERS].left && mouseX < mainMenuRects[MAIN_MENU_GAME_LETTERS].right && mouseY >= mainMenuRects[MAIN_MENU_GAME_LETTERS].top && mouseY < mainMenuRects[MAIN_MENU_GAME_LETTERS].bottom) {
          int x,y,width,height;
          string cp;
          // The grid has x columns and y rows: 5 by 5 on tiny screens, 13 by 2 otherwise.
          if (tinyScreen) {
            x = 5;
            y = 5;
          }
          else {
            x = 13;
            y = 2;
          }
          // width is the square cell size, the rect height divided by the row count. height is
          // reused as the cell width of the registration block. For a rect 60 high with 2 rows:
          // width 30, height 90/2-1 = 44.
          width = (mainMenuRects[MAIN_MENU_GAME_LETTERS].bottom - mainMenuRects[MAIN_MENU_GAME_LETTERS].top) / y;
          height = (width * 3) / 2 - 1;
          // While unregistered, the right (2*height)+1 units of the letters rect hold a 2 by 2
          // block. A press there names cell ch = row*2+col, from 0 to 3, and a press outside that
          // cell range is used without change.
          if (!mainSetupOmitRegister && !mainRegAcknowledged && mouseX >= (mainMenuRects[MAIN_MENU_GAME_LETTERS].right - ((height * 2) + 1))) {
            mouseX = ((mouseX - 418) - mainMenuRects[MAIN_MENU_GAME_LETTERS].left) / height;
            mouseY = (mouseY - mainMenuRects[MAIN_MENU_GAME_LETTERS].top) / width;
            if (mouseX < 0 || mouseX >= 2 || mouseY < 0 || mouseY >= 2) {
              return true;
            }
            ch = (mouseY * 2) + mouseX;
            // Scans the game names for the free-game prefixes, scoring 1 to 4, or 0 for others.
            // The score is lowered by one and compared with the cell, so cell 0 picks the first
            // game matching mainGameFree1 at both ends. The first match wins, and a press is used
            // even with no match.
            for (cw = 0;cw < mainGames.listGetNumberOfGames();cw++) {
              cp = mainGames.listGetName(cw,true,false);
              if (cp.StartsWith(mainGameFree1) && cp.EndsWith(mainGameFree1)) {
                mouseX = 1;
              }
              else if (cp.StartsWith(mainGameFree2)) {
                mouseX = 2;
              }
              else if (cp.StartsWith(mainGameFree3)) {
                mouseX = 3;
              }
              else if (cp.StartsWith(mainGameFree3b)) {
                mouseX = 3;
              }
              else if (cp.StartsWith(mainGameFree4)) {
                mouseX = 4;
              }
              else {
                mouseX = 0;
              }
              mouseX--;
              if (mouseX == ch) {
                mainMenuGameCur = cw;
                mainMenuGameName = mainGames.listGetName(mainMenuGameCur,true,false);
                mainMenuGameLetters[0] = mainMenuGameName[0];
                mainMenuGameLetterIndex = 0;
                mainDoSpring(MAIN_MENU_GAME_LETTERS + MAIN_MENU_REAL_NUM,null);
                return true;
              }
            }
            return true;
          }
          // For an ordinary letter pick, both axes are divided by the square cell size. A press
          // outside the grid is used without changing anything.
          mouseX = (mouseX - mainMenuRects[MAIN_MENU_GAME_LETTERS].left) / width;
          mouseY = (mouseY - mainMenuRects[MAIN_MENU_GAME_LETTERS].top) / width;
          if (mouseX < 0 || mouseX >= x || mouseY < 0 || mouseY >= y) {
            return true;
          }
          // ch is the cell index plus 'A'. On the 13 by 2 grid, row 1 column 2 gives 15 + 65 = 80,
          // which is 'P'. On the tiny grid, the codes from 88 up shift by one, so the 25 cells
          // cover A to W, then Y and Z.
          ch = ((mouseY * x) + mouseX) + 'A';
          if (tinyScreen && ch >= 88) {// LIMITED LETTERS -- SKIP OVER '_' THINGY
            ch++;
          }
          // The cursor moves to the first game whose name starts with a code at or above ch. If
          // none does, the last game is taken.
          cw = 0;
          while (cw < mainGames.listGetNumberOfGames() && mainGames.listGetName(cw,true,false)[0] < ch) {
            cw++;
          }
          if (cw >= mainGames.listGetNumberOfGames()) {
            cw = mainGames.listGetNumberOfGames() - 1;
          }
          mainMenuGameCur = cw;
          // The chosen letter becomes the list's letter filter, and the index within the filter
          // restarts at 0.
          mainMenuGameLetters[0] = (char)ch;
          mainMenuGameLetterIndex = 0;
          mainDoSpring(MAIN_MENU_GAME_LETTERS,null);
          return true;
        }
        // Only small landscape setups move the stats button to the top-left corner. Other tiny
        // setups keep the bottom-left point, and larger setups keep the centered one.
        if (tinyScreen && mainSetupSmall && !mainSetupPortrait) {
          mainAnchorX = mainSetupRect.left;
          mainAnchorY = mainSetupRect.top;
          mouseX = MENU_UNSCALE_X(rawX);
          mouseY = MENU_UNSCALE_Y(rawY);
        }
        if (mouseX >= mainMenuRects[MAIN_MENU_GAME_STATS].left && mouseX < mainMenuRects[MAIN_MENU_GAME_STATS].right && mouseY >= mainMenuRects[MAIN_MENU_GAME_STATS].top && mouseY < mainMenuRects[MAIN_MENU_GAME_STATS].bottom) {
          // Euchre clears the stats of the game under the cursor. Other apps pass -1.
          if (mainApp.app == appDef.APP_EUCHRE_FOREVER) {
            mainGameInstance.gameClearStats(mainMenuGameCur,true);
          }
          else {
            mainGameInstance.gameClearStats(-1,true);
          }
          return true;
        }
        // On tiny screens, the game list content is laid out from the top-center.
        if (tinyScreen) {
          mainAnchorX = (mainSetupRect.right + mainSetupRect.left) / 2;
          mainAnchorY = mainSetupRect.top;
          mouseX = MENU_UNSCALE_X(rawX);
          mouseY = MENU_UNSCALE_Y(rawY);
        }
        // Starts a drag-scroll of the game list. The raw Y itself is stored rather than an offset,
        // and any motion is zeroed.
        if (mouseX >= mainMenuRects[MAIN_MENU_GAME_CONTENT].left && mouseX < mainMenuRects[MAIN_MENU_GAME_CONTENT].right && mouseY >= mainMenuRects[MAIN_MENU_GAME_CONTENT].top && mouseY < mainMenuRects[MAIN_MENU_GAME_CONTENT].bottom) {
          mainMenuTrackIndex = MAIN_MENU_GAME_CONTENT;
          mainMenuTrackOffY = rawY;
          mainMenuTrackVelocity = 0;
          mainMouseWheel = 0;
          return true;
        }
      }
      else if (!mainSetupOmitCardBacks && mainMenuSelection == MAIN_MENU_CARD_BACKS) {
        // The back rects from BACK_AIR to BACK_WATER map to MAIN_BACK values, which are stored in
        // engineGameNewBack. A rect in that range with no mapping stores nothing but still uses
        // the press.
        for (cw = MAIN_MENU_BACK_AIR;cw <= MAIN_MENU_BACK_WATER;cw++) {
          if (mouseX >= mainMenuRects[cw].left && mouseX < mainMenuRects[cw].right && mouseY >= mainMenuRects[cw].top && mouseY < mainMenuRects[cw].bottom) {
            if (cw == MAIN_MENU_BACK_AIR) {
              ch = MAIN_BACK_AIR;
            }
            else if (cw == MAIN_MENU_BACK_FIRE) {
              ch = MAIN_BACK_FIRE;
            }
            else if (cw == MAIN_MENU_BACK_WATER) {
              ch = MAIN_BACK_WATER;
            }
            else {
              ch = -1;
            }
            if (ch >= 0) {
              engineGameNewBack = ch;
            }
            return true;
          }
        }
        // The animation checkboxes follow MAIN_MENU_ANIMATE_HEADING, one per animation index. A
        // hit inverts that animation's on state.
        for (cw = 0;cw < gameEngine.GAME_ANIM_NUM;cw++) {
          if (mouseX >= mainMenuRects[(MAIN_MENU_ANIMATE_HEADING + cw) + 1].left && mouseX < mainMenuRects[(MAIN_MENU_ANIMATE_HEADING + cw) + 1].right && mouseY >= mainMenuRects[(MAIN_MENU_ANIMATE_HEADING + cw) + 1].top && mouseY < mainMenuRects[(MAIN_MENU_ANIMATE_HEADING + cw) + 1].bottom) {
            // The foundation animation is off under limited options, and a click on it goes on to
            // the tests after it.
            if (!(mainSetupLimitedOptions && cw == gameEngine.GAME_ANIM_FOUNDATION)) {
              mainGameInstance.gameSetAnimationOn(cw,!mainGameInstance.gameGetAnimationOn(cw));
              return true;
            }
          }
        }
        // The front rects from FRONT_NORMAL to FRONT_BIGGER map to MAIN_FRONT sizes, which are
        // stored in engineGameNewFront. These hits are stored only, with no spring.
        for (cw = MAIN_MENU_FRONT_NORMAL;cw <= MAIN_MENU_FRONT_BIGGER;cw++) {
          if (mouseX >= mainMenuRects[cw].left && mouseX < mainMenuRects[cw].right && mouseY >= mainMenuRects[cw].top && mouseY < mainMenuRects[cw].bottom) {
            if (cw == MAIN_MENU_FRONT_NORMAL) {
              ch = MAIN_FRONT_NORMAL;
            }
            else if (cw == MAIN_MENU_FRONT_LARGE) {
              ch = MAIN_FRONT_LARGE;
            }
            else if (cw == MAIN_MENU_FRONT_BIGGER) {
              ch = MAIN_FRONT_BIGGER;
            }
            else {
              ch = -1;
            }
            if (ch >= 0) {
              engineGameNewFront = ch;
            }
            return true;
          }
        }
      }

      // When the card-backs heading is omitted, its back, animation and front controls are tested
      // under PREFS, or under a CARD_BACKS selection, before the preference toggles.
      if (mainMenuSelection == MAIN_MENU_PREFS || (mainSetupOmitCardBacks && mainMenuSelection == MAIN_MENU_CARD_BACKS)) {
        if (mainSetupOmitCardBacks) {
          for (cw = MAIN_MENU_BACK_AIR;cw <= MAIN_MENU_BACK_WATER;cw++) {
            if (mouseX >= mainMenuRects[cw].left && mouseX < mainMenuRects[cw].right && mouseY >= mainMenuRects[cw].top && mouseY < mainMenuRects[cw].bottom) {
              if (cw == MAIN_MENU_BACK_AIR) {
                ch = MAIN_BACK_AIR;
              }
              else if (cw == MAIN_MENU_BACK_FIRE) {
                ch = MAIN_BACK_FIRE;
              }
              else if (cw == MAIN_MENU_BACK_WATER) {
                ch = MAIN_BACK_WATER;
              }
              else {
                ch = -1;
              }
              if (ch >= 0) {
                engineGameNewBack = ch;
              }
              return true;
            }
          }
          for (cw = 0;cw < gameEngine.GAME_ANIM_NUM;cw++) {
            if (mouseX >= mainMenuRects[(MAIN_MENU_ANIMATE_HEADING + cw) + 1].left && mouseX < mainMenuRects[(MAIN_MENU_ANIMATE_HEADING + cw) + 1].right && mouseY >= mainMenuRects[(MAIN_MENU_ANIMATE_HEADING + cw) + 1].top && mouseY < mainMenuRects[(MAIN_MENU_ANIMATE_HEADING + cw) + 1].bottom) {
              if (!(mainSetupLimitedOptions && cw == gameEngine.GAME_ANIM_FOUNDATION)) {
                mainGameInstance.gameSetAnimationOn(cw,!mainGameInstance.gameGetAnimationOn(cw));
                return true;
              }
            }
          }
          for (cw = MAIN_MENU_FRONT_NORMAL;cw <= MAIN_MENU_FRONT_BIGGER;cw++) {
            if (mouseX >= mainMenuRects[cw].left && mouseX < mainMenuRects[cw].right && mouseY >= mainMenuRects[cw].top && mouseY < mainMenuRects[cw].bottom) {
              if (cw == MAIN_MENU_FRONT_NORMAL) {
                ch = MAIN_FRONT_NORMAL;
              }
              else if (cw == MAIN_MENU_FRONT_LARGE) {
                ch = MAIN_FRONT_LARGE;
              }
              else if (cw == MAIN_MENU_FRONT_BIGGER) {
                ch = MAIN_FRONT_BIGGER;
              }
              else {
                ch = -1;
              }
              if (ch >= 0) {
                engineGameNewFront = ch;
              }
              return true;
            }
          }
        }
        // Ten preferences sit at MAIN_MENU_PREF_EASY_MODE + index, and tinyScreen is reused here
        // as "this one can be clicked". Limited options keeps only easy, frame cards, flip
        // animation, touch and mute, and touch or small setups also drop touch. Turning touch
        // either way resets the screen bounds.
        for (cw = 0;cw < gameEngine.GAME_PREF_NUM;cw++) {
          tinyScreen = true;
          if (mainSetupLimitedOptions && cw != gameEngine.GAME_PREF_EASY && cw != gameEngine.GAME_PREF_FLIP_ANIMATION
              && cw != gameEngine.GAME_PREF_FRAME_CARDS && cw != gameEngine.GAME_PREF_MUTE_ON && cw != gameEngine.GAME_PREF_TOUCH_UI) {
            tinyScreen = false;
          }
          else if (mainApp.touchUI || mainSetupSmall) {
            if (cw == gameEngine.GAME_PREF_TOUCH_UI) {
              tinyScreen = false;
            }
          }
          if (tinyScreen && mouseX >= mainMenuRects[MAIN_MENU_PREF_EASY_MODE + cw].left && mouseX < mainMenuRects[MAIN_MENU_PREF_EASY_MODE + cw].right && mouseY >= mainMenuRects[MAIN_MENU_PREF_EASY_MODE + cw].top && mouseY < mainMenuRects[MAIN_MENU_PREF_EASY_MODE + cw].bottom) {
            tinyScreen = !mainGameInstance.gameGetPreference(cw);
            mainGameInstance.gameSetPreference(cw,tinyScreen);
            if (cw == gameEngine.GAME_PREF_TOUCH_UI) {
              // After touch UI is toggled either way, the screen bounds are reset with all zeros
              // and false.
              mainSetScreenBounds(0,0,0,0,false);
            }
            return true;
          }
        }
        // Under limited options, PREFS also holds a stats button, laid out from the bottom-left
        // corner, which clears stats with -1.
        if (mainSetupLimitedOptions) {
          mainAnchorX = mainSetupRect.left;
          mainAnchorY = mainSetupRect.bottom;
          mouseX = MENU_UNSCALE_X(rawX);
          mouseY = MENU_UNSCALE_Y(rawY);
          if (mouseX >= mainMenuRects[MAIN_MENU_GAME_STATS].left && mouseX < mainMenuRects[MAIN_MENU_GAME_STATS].right && mouseY >= mainMenuRects[MAIN_MENU_GAME_STATS].top && mouseY < mainMenuRects[MAIN_MENU_GAME_STATS].bottom) {
            mainGameInstance.gameClearStats(-1,true);
            return true;
          }
        }
      }

      // The fullscreen rects call procFullScreen with 1 for off and 2 for on.
      if (!mainSetupOmitFullScreen && mainMenuSelection == MAIN_MENU_MONITOR) {
        for (cw = MAIN_MENU_SCREEN_FULL_OFF;cw <= MAIN_MENU_SCREEN_FULL_ON;cw++) {
          if (mouseX >= mainMenuRects[cw].left && mouseX < mainMenuRects[cw].right && mouseY >= mainMenuRects[cw].top && mouseY < mainMenuRects[cw].bottom) {
            if (cw == MAIN_MENU_SCREEN_FULL_OFF) {
              mainSystemProcs.procFullScreen(1);
            }
            else if (cw == MAIN_MENU_SCREEN_FULL_ON) {
              mainSystemProcs.procFullScreen(2);
            }
            return true;
          }
        }
      }

      if (mainMenuSelection == MAIN_MENU_HELP) {
        // The help thumb and content are tested against raw coordinates, not anchored ones. A zero
        // mainRuleScrollRange turns off both the thumb drag and the content drag.
        if (!mainSetupOmitScrollbar && mainRuleScrollRange != 0 && rawX >= mainMenuRects[MAIN_MENU_HELP_THUMB].left && rawX < mainMenuRects[MAIN_MENU_HELP_THUMB].right && rawY >= mainMenuRects[MAIN_MENU_HELP_THUMB].top && rawY < mainMenuRects[MAIN_MENU_HELP_THUMB].bottom) {
          mainMenuTrackIndex = MAIN_MENU_HELP_THUMB;
          mainMenuTrackOffX = rawX - mainMenuRects[MAIN_MENU_HELP_THUMB].left;
          mainMenuTrackOffY = rawY - mainMenuRects[MAIN_MENU_HELP_THUMB].top;
          return true;
        }
        if (mainMenuHelpTopic == MAIN_MENU_HELP_TEXT && mainMenuHelpEasyBox) {
          tools.common.rectDef r = new tools.common.rectDef();
          // Each checkbox hit box is the 18 by 18 square at the bottom-right of its check rect,
          // passed through inset(-12,-12). Both boxes flip GAME_PREF_EASY.
          r.bottom = mainMenuRects[MAIN_MENU_HELP_CHECK_ON].bottom;
          r.top = r.bottom - 18;
          r.right = mainMenuRects[MAIN_MENU_HELP_CHECK_ON].right;
          r.left = r.right - 18;
          r.inset(-12,-12);
          if (rawX >= r.left && rawX < r.right && rawY >= r.top && rawY < r.bottom) {
            tinyScreen = !mainGameInstance.gameGetPreference(gameEngine.GAME_PREF_EASY);
            mainGameInstance.gameSetPreference(gameEngine.GAME_PREF_EASY,tinyScreen);
            return true;
          }
          r.bottom = mainMenuRects[MAIN_MENU_HELP_CHECK_OFF].bottom;
          r.top = r.bottom - 18;
          r.right = mainMenuRects[MAIN_MENU_HELP_CHECK_OFF].right;
          r.left = r.right - 18;
          r.inset(-12,-12);
          if (rawX >= r.left && rawX < r.right && rawY >= r.top && rawY < r.bottom) {
            tinyScreen = !mainGameInstance.gameGetPreference(gameEngine.GAME_PREF_EASY);
            mainGameInstance.gameSetPreference(gameEngine.GAME_PREF_EASY,tinyScreen);
            return true;
          }
        }
        // When followCallsOn is set, the topic buttons are laid out from the left. Afterwards X is
        // put back to center-relative, for the register button test at the end.
        if (!mainSetupOmitHelpModes) {
          if (followCallsOn) {
            mainAnchorX = mainSetupRect.left;
            mouseX = MENU_UNSCALE_X(rawX);
          }
          for (cw = MAIN_MENU_HELP_TEXT;cw <= MAIN_MENU_HELP_KEYS;cw++) {
            if (mouseX >= mainMenuRects[cw].left && mouseX < mainMenuRects[cw].right && mouseY >= mainMenuRects[cw].top && mouseY < mainMenuRects[cw].bottom) {
              mainMenuHelpTopic = cw;
              mainSetHelpOn();
              mainDoSpring(cw,null);
              return true;
            }
          }
          if (followCallsOn) {
            mainAnchorX = mainSetupRect.centerX();
            mouseX = MENU_UNSCALE_X(rawX);
          }
        }
        else if (mainApp.app != appDef.APP_CRIBBAGE_FOREVER && mainApp.app != appDef.APP_SOLITAIRE_FOREVER) {
          // With help modes omitted, apps other than Cribbage and Solitaire get one view button.
          // It is laid out from the right when mainSetupRect is under 384 wide, and from the left
          // otherwise. X is then recentered.
          if (mainSetupRect.width() < 384) {
            mainAnchorX = mainSetupRect.right;
          }
          else {
            mainAnchorX = mainSetupRect.left;
          }
          mouseX = MENU_UNSCALE_X(rawX);
          if (mouseX >= mainMenuRects[MAIN_MENU_HELP_VIEW].left && mouseX < mainMenuRects[MAIN_MENU_HELP_VIEW].right && mouseY >= mainMenuRects[MAIN_MENU_HELP_VIEW].top && mouseY < mainMenuRects[MAIN_MENU_HELP_VIEW].bottom) {
            mainMenuHelpTopic = MAIN_MENU_HELP_VIEW;
            mainSetHelpOn();
            mainDoSpring(MAIN_MENU_HELP_VIEW,null);
            return true;
          }
          mainAnchorX = mainSetupRect.centerX();
          mouseX = MENU_UNSCALE_X(rawX);
        }
        // The help text drag stores the raw Y, like the game list drag.
        if (mainRuleScrollRange != 0 && rawX >= mainMenuRects[MAIN_MENU_HELP_CONTENT].left && rawX < mainMenuRects[MAIN_MENU_HELP_CONTENT].right && rawY >= mainMenuRects[MAIN_MENU_HELP_CONTENT].top && rawY < mainMenuRects[MAIN_MENU_HELP_CONTENT].bottom) {
          mainMenuTrackIndex = MAIN_MENU_HELP_CONTENT;
          mainMenuTrackOffY = rawY;
          return true;
        }
      }

      // The register button launches mainUrlMGS for Euchre when mainMacGameStore is set, and
      // mainUrlKagi otherwise. Any press that falls past every test here is still used, by the
      // final return.
      if (!mainSetupOmitRegister && mainMenuSelection == MAIN_MENU_KEY && mouseX >= mainMenuRects[MAIN_MENU_TEXT_BUTTON].left && mouseX < mainMenuRects[MAIN_MENU_TEXT_BUTTON].right && mouseY >= mainMenuRects[MAIN_MENU_TEXT_BUTTON].top && mouseY < mainMenuRects[MAIN_MENU_TEXT_BUTTON].bottom) {
        if (mainMacGameStore && mainApp.app == appDef.APP_EUCHRE_FOREVER) {
          mainSystemProcs.procLaunchURL(mainUrlMGS);
        }
        else {
          mainSystemProcs.procLaunchURL(mainUrlKagi);
        }
        return true;
      }

      // NO MATTER WHAT, MENUS ARE RESOLVED NOW

      return true;
    }
  }
}
