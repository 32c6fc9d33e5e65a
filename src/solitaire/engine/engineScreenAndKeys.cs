/*
 * Runs the per-frame drawing and input handling for the card engine, as part of the engine class.
 * mainDrawScreen is called each frame with a time value. It advances the staged loading in
 * mainProgress, keeps the game tick steady, and replays any click that was queued earlier. It then
 * draws the background, the 3D card polygons in batches, and the 2D overlays in that order.
 * mainKeyDown and mainKeyUp pass each key through a fixed chain of alert, menu, registration and
 * game handlers, where the first handler that takes the key ends the call. mainClickDown queues
 * clicks that arrive outside a draw pass, then routes them through the same kinds of layers.
 */
using tools.common;
using tools.platform;

namespace solitaire.engine
{
internal partial class engine
{
/// <summary>
/// Every stage is gated on mainProgress, which rises by one per call until PROGRESS_DONE, so
/// loading is spread over frames and each stage's drawing starts the frame its threshold is
/// reached.
/// </summary>
public void mainDrawScreen(int theTime)
/*
**  Do all the drawing for this app.
*/
{
 polyDef theQuad;
 int groupIndex, theIndex;
 int groupType = 0;

/* handle loading */

 if (mainProgress<PROGRESS_DONE)
  { /* incremental loading */
   // The scratch "Loading..." string is disposed on the frame loading completes, because it is
   // only drawn while mainProgress is below PROGRESS_DONE.
   mainProgress++;
   if (mainProgress==PROGRESS_DONE && mainGLStringScratch!=null) /* do last state */
    { /* no longer need loading text */
     mainGLStringScratch.dispose();
     mainGLStringScratch = null;
    }
  }
 if (mainProgress==PROGRESS_SOUNDS)
  { /* loading sounds */
   // Runs only on the single frame where mainProgress equals PROGRESS_SOUNDS, and loads each of
   // the five slots. A slot whose resource comes back null is skipped rather than loaded.
   for (theIndex=0; theIndex<5; theIndex++)
    {
     if (mainSounds[theIndex]==null)
      mainSounds[theIndex] = mainSystemProcs.newSoundFromResource("Sounds",mainStrSounds[theIndex]);
     if (mainSounds[theIndex]!=null)
      mainSounds[theIndex].load();
    }
  }

 // Sound loading and the progress counter above still advance even when the app is not initialised
 // or no GL context exists yet.
 if (!mainAppInitted)
  return;
 if (mainGL==null || mainGL.renderGL==null || mainGL.renderGL.gl==null)
  return;

/* update time */

 mainPrevTick = mainCurTick;
 if (!mainPaused && mainProgress>=PROGRESS_CARDS)
  mainCurTick = (theTime+50)/100;
 if (!mainPaused && mainProgress>=PROGRESS_DONE)
  {
   mainCurTick -= mainOffsetTick;
   // Caps the advance per frame at 120 ticks and banks any excess in mainOffsetTick, so later
   // frames stay shifted. For example, prev 1000 and adjusted current 1300 give an excess of 180,
   // and the tick becomes 1120.
   theIndex = mainCurTick-mainPrevTick-120;
   if (theIndex>0)
    { /* huge tick jump.. slow time down */
     mainOffsetTick += theIndex;
     mainCurTick -= theIndex;
    }
  }

 // Input that is queued while loading is discarded, so no click is replayed against a half-built
 // scene.
 if (mainProgress<PROGRESS_DONE)
  {
   mainPendUnload = false;
   mainPendClickDownOn = false;
   mainPendClickUpOn = false;
  }
 else
  {
   // mainPendForReal lets the replayed mainClickDown run for real instead of queuing itself again.
   // Only the latest queued down and up are kept, because each new one overwrites the stored
   // fields.
   mainPendForReal = true;
   if (mainPendUnload)
    {
     mainPendUnload = false;
     mainUnload();
    }
   if (mainPendClickDownOn)
    {
     mainPendClickDownOn = false;
     mainClickDown(mainPendClickDownX,mainPendClickDownY,mainPendClickDownNum,mainPendClickDownMod,mainPendClickDownRight);
    }
   if (mainPendClickUpOn)
    {
     mainPendClickUpOn = false;
     mainClickUp(mainPendClickUpX,mainPendClickUpY,mainPendClickUpNum,mainPendClickUpMod,mainPendClickUpRight);
    }
   mainPendForReal = false;
  }

/* update FPS */

 if (mainStringFPS!=null)
  {
   // mainFrameTime is a 2048-entry ring of frame times. Walking back from the newest entry, frames
   // are counted until one is found stamped at or before theTime-6000, or until the whole ring has
   // been visited.
   mainFrameTime[mainFrameIndex] = theTime;
   theIndex = theTime-6000;
   mainFPS = 0;
   for (groupIndex=mainFrameIndex; ; )
    {
     mainFPS++;
     groupIndex--;
     if (groupIndex<0)
      groupIndex += 2048;
     if (groupIndex==mainFrameIndex)
      break;
     if (mainFrameTime[groupIndex]<=theIndex)
      break;
    }
   mainFrameIndex++;
   if (mainFrameIndex>=2048)
    mainFrameIndex = 0;
  }

/* update game */

 if (mainProgress>=PROGRESS_CARDS)
  mainIdle(mainKeyModifier);
 if (mainRefreshNeeded)
  mainRefreshNeeded = false;

/* sort out camera */

 mainGL.renderSetUp(mainScreenBounds,false);

/* draw background */

 if (mainProgress>=PROGRESS_BACKGROUND)
  mainDraw2DBackground();

/* draw 3D scene */

 if (mainProgress>=PROGRESS_DONE)
   mainDrawFireflies();

 if (mainProgress>=PROGRESS_CARDS)
  {
   mainGL.renderSetUp(mainScreenBounds,true);

   mainVector.vector3DPolyListReset();

   // The game renders with argument 1 only when neither cursor is showing and the UI is not
   // touch-based. The second game instance, if present, always gets 1.
   if (!mainCursorOn && !mainCursorLinkOn && !mainApp.touchUI)
    mainGameInstance.game3DRender(1);
   else
    mainGameInstance.game3DRender(0);
   if (mainGame2Instance!=null)
    mainGame2Instance.game3DRender(1);

   // A -1 in engineGameNewFront or engineGameNewBack means no change is requested. A real change
   // is stored as current, written to preferences, and the card texture is switched to the front's
   // resource ID.
   if ((engineGameNewFront>=0 && engineGameNewFront!=engineGameCurFront) || (engineGameNewBack>=0 && engineGameNewBack!=engineGameCurBack))
    {
     if (engineGameNewFront>=0)
      {
       engineGameCurFront = engineGameNewFront;
       mainPrefs.writeInt32(mainStrPrefCardFront,engineGameCurFront);
      }
     if (engineGameNewBack>=0)
      {
       engineGameCurBack = engineGameNewBack;
       mainPrefs.writeInt32(mainStrPrefCardBack,engineGameCurBack);
       if (engineGameCurBack==MAIN_BACK_AIR)
        engineGameNumBacks = MAIN_NUM_PIC_WATER;
       else if (engineGameCurBack==MAIN_BACK_FIRE)
        engineGameNumBacks = 31;
       else
        engineGameNumBacks = MAIN_NUM_PIC_WATER;
      }
     if (mainTextureCards!=null)
      mainTextureCards.setNewResource(mainSetUpTextureID+engineGameCurFront);
     }
   // Both requests are cleared every frame, so each request is applied once.
   engineGameNewFront = engineGameNewBack = -1;

   // The card texture is created lazily the first time cards are drawn, from mainSetUpTextureID
   // offset by the current front.
   if (mainTextureCards==null)
    mainTextureCards = new image(mainGL.renderGL,"Textures",mainSetUpTextureID+engineGameCurFront,true,false);

   // Consecutive polygons with the same nonzero groupNum are batched between one Begin and End
   // pair on the card texture. Group 0 polygons are drawn one at a time. A change of group closes
   // the open batch before a new one begins.
   int theNum = mainVector.vector3DPolyListGetNumPolies();
   for (theIndex=0; theIndex<theNum; theIndex++)
    {
     theQuad = mainVector.vector3DPolyListGetPoly(theIndex,true);
     if (theQuad!=null)
      {
       if (theQuad.groupNum!=groupType)
        {
         if (groupType!=0)
          {
           mainGL.renderDrawPolysEnd(mainTextureCards);
           mainDoingPolyArray = false;
          }
         groupType = theQuad.groupNum;
         if (groupType!=0)
          {
           // Premultiplied blending follows the texture, except for group 1 when
           // GAME_PREF_FRAME_CARDS is set.
           mainGL.renderDrawPolysBegin(true,mainTextureCards.isPremultiplied() && (groupType!=1 || !mainGameInstance.gameGetPreference(gameEngine.GAME_PREF_FRAME_CARDS)));
           mainDoingPolyArray = true;
          }
        }
       if (groupType!=0)
        mainGL.renderDrawPolysAdd(theQuad);
       else
        mainGL.renderDrawPolyDef(theQuad);
      }
    }
   // Closes the last batch that is still open, because the loop only ends a batch when the group
   // changes.
   if (groupType!=0)
    {
     mainGL.renderDrawPolysEnd(mainTextureCards);
     mainDoingPolyArray = false;
    }
  }

 if (mainProgress>=PROGRESS_DONE)
  {
   // The plug panel is drawn only for APP_KLONDIKE_FOREVER. For every other app mainPlugIsOn is
   // forced off, which also stops mainClickDown from routing clicks to it.
   if (mainApp.app==appDef.APP_KLONDIKE_FOREVER)
    mainDrawPlug(false,false);
   else
    mainPlugIsOn = false;
  }

/* draw 2D scene */

 mainGL.renderSetUp(mainScreenBounds,false);

 if (mainProgress>=PROGRESS_CARDS)
  {
   mainGameInstance.game2DRender(mainInSplash);
   if (mainGame2Instance!=null)
    mainGame2Instance.game2DRender(mainInSplash);
  }

 if (mainProgress>=PROGRESS_DONE)
  mainDrawSplash(0);

 if (mainProgress>=PROGRESS_MENU)
  mainDrawMenu(mainScreenBounds);
 // mainDrawAbout, mainDrawIconResponse and mainDrawAlert are called at every loading stage, not
 // only once loading is done.
 mainDrawAbout(mainScreenBounds);
 mainDrawIconResponse();
 mainDrawAlert(mainScreenBounds);

 mainDrawFlash();

 if (mainCursorLinkOn)
  mainDrawCursor();

 mainDrawTimer();

 if (mainStringFPS!=null && mainProgress>=PROGRESS_DONE)
  {
   mainStringFPS.setString(mainFPS.ToString());
   // The FPS text is drawn twice: first a shadow offset one pixel right and down, then the white
   // text on top.
   mainStringFPS.draw(mainScreenBounds.left+3,mainScreenBounds.top+34,0f,mainColorShadow50);
   mainStringFPS.draw(mainScreenBounds.left+2,mainScreenBounds.top+33,0f,mainColorWhite);
  }

 if (mainProgress<PROGRESS_DONE)
  {
   // The string is built once and then reused. Its text and size are reset each frame before it is
   // drawn horizontally centred, at centre x minus half its width.
   if (mainGLStringScratch==null)
    mainGLStringScratch = new myString(mainGL.renderGL,"Loading...",36);
   else
    {
     mainGLStringScratch.setString("Loading...");
     mainGLStringScratch.setFontSize(36);
    }
   mainGLStringScratch.draw(mainScreenBounds.centerX()-mainGLStringScratch.getWidth(false)/2,mainScreenBounds.centerY(),0f,mainColorWhite);
  }

 myString.renderFrame();
}
/// <summary>
/// Handlers run in a fixed priority order, and each one returns once it takes the key. A key only
/// reaches the game's own gameKeyDown if no menu, alert or registration handler used it first.
/// </summary>
public void mainKeyDown(int keyCode, char theKey, bool modifier)
{
 int keyLoop;

 if (!mainAppInitted)
  return;
 mainKeyModifier = modifier;

/* process key */

 if ((mainAboutIsOn || mainMenuPics[MAIN_MENU_AUTHOR]!=null) && keyCode==SYSTEM_KEY_ESCAPE)
  { mainCloseAbout(); return; }
 mainCloseAbout();

 if (mainInfoIsOn && keyCode==SYSTEM_KEY_ESCAPE)
  { mainInfoIsOn = false;  if (mainGLStringInfo!=null) { mainGLStringInfo.dispose();  mainGLStringInfo = null; } if (mainGLStringSharpDX!=null) { mainGLStringSharpDX.dispose();  mainGLStringSharpDX = null; }  return; }

 if (mainPlugIsOn && mainPlugShowLogos && keyCode==SYSTEM_KEY_ESCAPE)
  { mainPlugShowLogos = false;  mainPlugFlipTime[0] = mainCurTick;  return; }

 // Any key except Tab outside the splash resets the screen-saver tick and cancels menu hiding. It
 // also returns the camera to live view unless a menu heading is selected.
 if (!mainInSplash && keyCode!=SYSTEM_KEY_TAB)
  {
   mainScreenSaverTick = mainCurTick;
   if (!mainMenuOpen || mainMenuSelection<0)
    mainGameInstance.gameSetCamera(gameEngine.GMEYE_LIVE);
   mainTurnOffHideMenu(); 
  }

 // Outside the splash, with the menu closed and camera editing off, Left and Right mean undo and
 // redo. These are checked before the menu and registration uses of the same keys.
 if (!mainInSplash && !mainMenuOpen && !mainEditCameraOn)
  {
   if (keyCode==SYSTEM_KEY_LEFT)
    { mainGameInstance.gameDoUndo();  return; }
   if (keyCode==SYSTEM_KEY_RIGHT)
    { mainGameInstance.gameDoRedo();  return; }
  }

 if (mainMenuOpen && mainMenuSelection==MAIN_MENU_HELP && mainMenuHelpTopic==MAIN_MENU_HELP_TEXT)
  {
   // Scrolls the help text 21 units per key press, clamped to the range 0 to mainRuleScrollRange.
   if (keyCode==SYSTEM_KEY_UP)
    {
     mainRuleScrollPos -= 21;
     if (mainRuleScrollPos<0)
      mainRuleScrollPos = 0;
     return;
    }
   if (keyCode==SYSTEM_KEY_DOWN)
    {
     mainRuleScrollPos += 21;
     if (mainRuleScrollPos>mainRuleScrollRange)
      mainRuleScrollPos = mainRuleScrollRange;
     return;
    }
  }
 if (mainMenuOpen && mainMenuSelection==MAIN_MENU_CHOOSE && mainApp.app==appDef.APP_SOLITAIRE_FOREVER)
  {
   // Sets up a held scroll of the game list at speed ±100. mainKeyUp halves that speed when the
   // key is released.
   if (keyCode==SYSTEM_KEY_UP)
    { mainMenuTrackIndex = MAIN_MENU_GAME_UP;  mainMenuTrackSpeed = 100;  return; }
   if (keyCode==SYSTEM_KEY_DOWN)
    { mainMenuTrackIndex = MAIN_MENU_GAME_DOWN;  mainMenuTrackSpeed = -100;  return; }
  }

 if (mainMenuOpen && mainMenuSelection==MAIN_MENU_KEY)
  {
   if (keyCode==SYSTEM_KEY_LEFT && mainRegText.Length>0)
    {
     if (mainRegCursorIndex>0)
      mainRegCursorIndex--;
     return;
    }
   if (keyCode==SYSTEM_KEY_RIGHT && mainRegText.Length>0)
    {
     if (mainRegCursorIndex<mainRegText.Length)
      mainRegCursorIndex++;
     return;
    }

   // Every cached string in mainStrArray is disposed on any key in the key menu other than Left or
   // Right with text present.
   for (keyLoop=0; keyLoop<MAIN_NUM_STRINGS; keyLoop++)
    {
     if (mainStrArray[keyLoop]!=null)
      {
       mainStrArray[keyLoop].dispose();
       mainStrArray[keyLoop] = null;
      }
    }

   if ((theKey>='a' && theKey<='z') || (theKey>='A' && theKey<='Z') || (theKey>='0' && theKey<='9'))
    {
     // Letters and digits are inserted at the cursor in upper case, up to MAIN_NUM_STRINGS
     // characters. For example, text "AB" with the cursor at 1 and key 'c' becomes "ACB" with the
     // cursor at 2. The text is saved to preferences only when mainCheckReg leaves mainRegStep
     // above MAIN_FLASH_TIME.
     if (mainRegCursorIndex<MAIN_NUM_STRINGS && mainRegText.Length<MAIN_NUM_STRINGS)
      {
       if (theKey>='a' && theKey<='z')
        theKey = (char)(theKey-'a'+'A');
       mainRegText = mainRegText.Substring(0,mainRegCursorIndex)+theKey+mainRegText.Substring(mainRegCursorIndex);
       mainRegCursorIndex++;
       mainRegStep = 0;
       mainCheckReg();
       if (mainRegStep>MAIN_FLASH_TIME)
        mainPrefs.writeString(mainStrPrefRegister,mainRegText);
      }
     return;
    }
   if (keyCode==SYSTEM_KEY_DELETE)
    {
     if (mainRegCursorIndex<mainRegText.Length)
      {
       // Removes the character just after the cursor and leaves the cursor where it was. Unlike
       // insertion, the shortened text is not written to preferences here.
       mainRegCursorIndex++;
       mainRegText = mainRegText.Substring(0,mainRegCursorIndex-1)+mainRegText.Substring(mainRegCursorIndex);
       mainRegCursorIndex--;
       mainRegStep = 0;
       mainCheckReg();
      }
     return;
    }
   if (keyCode==SYSTEM_KEY_BACK)
    {
     if (mainRegCursorIndex>0 && mainRegText.Length>0)
      {
       // Removes the character just before the cursor and moves the cursor back by one.
       mainRegText = mainRegText.Substring(0,mainRegCursorIndex-1)+mainRegText.Substring(mainRegCursorIndex);
       mainRegCursorIndex--;
       mainRegStep = 0;
       mainCheckReg();
      }
     return;
    }
  }

 // Enter, or Y on a query, accepts the alert, and Escape, or N on a query, declines it.
 // gameAlertProc is told the answer only for queries. Handling this before the Escape menu toggle
 // keeps Escape from opening the menu while an alert is showing.
 if (mainAlertText!=null && (keyCode==SYSTEM_KEY_ENTER || keyCode==SYSTEM_KEY_RETURN || (theKey=='y' && mainAlertIsQuery) || (theKey=='Y' && mainAlertIsQuery)))
  {
   if (mainGLStringAlert!=null)
    {
     mainGLStringAlert.dispose();
     mainGLStringAlert = null;
    }
   mainAlertText = null;
   if (mainAlertIsQuery)
    mainGameInstance.gameAlertProc(true);
   mainRefreshNeeded = true;
   return;
  }
 if (mainAlertText!=null && (keyCode==SYSTEM_KEY_ESCAPE || (theKey=='n' && mainAlertIsQuery) || (theKey=='N' && mainAlertIsQuery)))
  {
   if (mainGLStringAlert!=null)
    {
     mainGLStringAlert.dispose();
     mainGLStringAlert = null;
    }
   mainAlertText = null;
   if (mainAlertIsQuery)
    mainGameInstance.gameAlertProc(false);
   mainRefreshNeeded = true;
   return;
  }

 if (keyCode==SYSTEM_KEY_ESCAPE)
  {
   // Escape toggles the menu and always clears the selected heading.
   mainMenuOpen = !mainMenuOpen;
   mainMenuSelection = -1;
   if (!mainInSplash)
    {
     if (!mainMenuOpen || mainMenuSelection<0)
      mainGameInstance.gameSetCamera(gameEngine.GMEYE_LIVE);
     else
      mainGameInstance.gameSetCamera(gameEngine.GMEYE_ANIMATE);
    }
   mainSetHelpOn();
   return;
  }

 if (keyCode==SYSTEM_KEY_LEFT || keyCode==SYSTEM_KEY_RIGHT)
  {
   if (mainMenuOpen)
    {
     if (keyCode==SYSTEM_KEY_LEFT)
      {
       // From no selection, Left opens the first heading: MAIN_MENU_CHOOSE, or the card backs
       // heading for Euchre and Cribbage. After that it steps forward, skipping omitted headings.
       // It wraps to no selection past mainMenuMaxHeading.
       if (mainMenuSelection<0)
        {
         if (mainApp.app==appDef.APP_EUCHRE_FOREVER || mainApp.app==appDef.APP_CRIBBAGE_FOREVER)
          {
           mainMenuSelection = MAIN_MENU_CARD_BACKS;
           if (mainSetupOmitCardBacks)
            mainMenuSelection++;
          }
         else
          mainMenuSelection = MAIN_MENU_CHOOSE;
         if (!mainInSplash)
          mainGameInstance.gameSetCamera(gameEngine.GMEYE_ANIMATE);
        }
       else
        {
         mainMenuSelection++;
         if (mainApp.app==appDef.APP_EUCHRE_FOREVER || mainApp.app==appDef.APP_CRIBBAGE_FOREVER)
          {
           if (mainMenuSelection==MAIN_MENU_CHOOSE)
            mainMenuSelection++;
          }
         if (mainSetupOmitCardBacks && mainMenuSelection==MAIN_MENU_CARD_BACKS)
          mainMenuSelection++;
         if (mainSetupOmitFullScreen && mainMenuSelection==MAIN_MENU_MONITOR)
          mainMenuSelection++;
         if (mainSetupOmitRegister || mainRegAcknowledged)
          {
           if (mainMenuSelection==MAIN_MENU_KEY)
            mainMenuSelection++;
          }
         if (mainMenuSelection>mainMenuMaxHeading)
          mainMenuSelection = -1;
        }
      }
     else
      {
       // Right moves in the opposite direction. It starts from mainMenuMaxHeading, skips the same
       // headings in reverse order, and falls to no selection below MAIN_MENU_CHOOSE.
       if (mainMenuSelection<0)
        {
         mainMenuSelection = mainMenuMaxHeading;
         if (mainSetupOmitRegister || mainRegAcknowledged)
          {
           if (mainMenuSelection==MAIN_MENU_KEY)
            mainMenuSelection--;
          }
         if (!mainInSplash)
          mainGameInstance.gameSetCamera(gameEngine.GMEYE_ANIMATE);
        }
       else
        {
         mainMenuSelection--;
         if (mainSetupOmitRegister || mainRegAcknowledged)
          {
           if (mainMenuSelection==MAIN_MENU_KEY)
            mainMenuSelection--;
          }
         if (mainSetupOmitFullScreen && mainMenuSelection==MAIN_MENU_MONITOR)
          mainMenuSelection--;
         if (mainSetupOmitCardBacks && mainMenuSelection==MAIN_MENU_CARD_BACKS)
          mainMenuSelection--;
         if (mainApp.app==appDef.APP_EUCHRE_FOREVER || mainApp.app==appDef.APP_CRIBBAGE_FOREVER)
          {
           if (mainMenuSelection==MAIN_MENU_CHOOSE)
            mainMenuSelection--;
          }
         if (mainMenuSelection<MAIN_MENU_CHOOSE)
          mainMenuSelection = -1;
        }
      }
     // Landing on the choose heading points the game list at the current game. For Solitaire it
     // also seeds the type-ahead buffer with that game's first letter, and in every case it stops
     // any wheel or track motion.
     if (mainMenuSelection==MAIN_MENU_CHOOSE)
      {
       if (mainApp.app==appDef.APP_SOLITAIRE_FOREVER)
        {
         mainMenuGameCur = mainGameInstance.gameGetGameIndex();
         mainMenuGameName = mainGames.listGetName(mainMenuGameCur,true,false);
         mainMenuGameLetters[0] = mainMenuGameName[0];
         mainMenuGameLetterIndex = 0;
         mainMenuGameScroll = 0;
        }
       mainMouseWheel = 0;
       mainMenuTrackVelocity = 0;
      }
     mainSetHelpOn();
     return;
    }
  }
 if (keyCode==SYSTEM_KEY_HELP || theKey=='/' || theKey=='?')
  {
   // Help, '/' or '?' toggles the help text. If help text is already showing it closes the menu;
   // otherwise it opens the menu on help.
   if (mainMenuOpen && mainMenuSelection==MAIN_MENU_HELP && mainMenuHelpTopic==MAIN_MENU_HELP_TEXT)
    mainMenuOpen = false;
   else
    {
     mainMenuOpen = true;
     mainMenuSelection = MAIN_MENU_HELP;
     mainMenuHelpTopic = MAIN_MENU_HELP_TEXT;
     mainMouseWheel = 0;
     mainMenuTrackVelocity = 0;
    }
   if (!mainInSplash)
    {
     if (!mainMenuOpen || mainMenuSelection<0)
      mainGameInstance.gameSetCamera(gameEngine.GMEYE_LIVE);
     else
      mainGameInstance.gameSetCamera(gameEngine.GMEYE_ANIMATE);
    }
   mainSetHelpOn();
   return;
  }
 // Home, '`' or '~' toggles the choose menu in the same way. Euchre and Cribbage never reach this
 // handler.
 if (mainApp.app!=appDef.APP_EUCHRE_FOREVER && mainApp.app!=appDef.APP_CRIBBAGE_FOREVER && (keyCode==SYSTEM_KEY_HOME || theKey=='`' || theKey=='~'))
  {
   if (mainMenuOpen && mainMenuSelection==MAIN_MENU_CHOOSE)
    mainMenuOpen = false;
   else
    {
     mainMenuOpen = true;
     mainMenuSelection = MAIN_MENU_CHOOSE;
     if (mainApp.app==appDef.APP_SOLITAIRE_FOREVER)
      {
       mainMenuGameCur = mainGameInstance.gameGetGameIndex();
       mainMenuGameName = mainGames.listGetName(mainMenuGameCur,true,false);
       mainMenuGameLetters[0] = mainMenuGameName[0];
       mainMenuGameLetterIndex = 0;
       mainMenuGameScroll = 0;
      }
     mainMouseWheel = 0;
     mainMenuTrackVelocity = 0;
    }
   if (!mainInSplash)
    {
     if (!mainMenuOpen || mainMenuSelection<0)
      mainGameInstance.gameSetCamera(gameEngine.GMEYE_LIVE);
     else
      mainGameInstance.gameSetCamera(gameEngine.GMEYE_ANIMATE);
    }
   mainSetHelpOn();
   return;
  }

 if (mainMenuOpen && mainMenuSelection==MAIN_MENU_CHOOSE && !modifier && mainApp.app==appDef.APP_SOLITAIRE_FOREVER && (theKey>='a' && theKey<='z'))
  theKey = (char)(theKey-'a'+'A');
 if (mainMenuOpen && mainMenuSelection==MAIN_MENU_CHOOSE && !modifier && mainApp.app==appDef.APP_SOLITAIRE_FOREVER && (theKey>='A' && theKey<='Z'))
  {
   // Typed letters build a search prefix, which restarts after more than 45 ticks without a
   // letter. The index stops at 31, so any letters past the 32nd keep overwriting the last slot.
   if (mainCurTick>mainMenuGameLetterTick+45)
    mainMenuGameLetterIndex = 0;
   mainMenuGameLetters[mainMenuGameLetterIndex] = theKey;
   if (mainMenuGameLetterIndex<31)
    mainMenuGameLetterIndex++;
   mainMenuGameLetterTick = mainCurTick;
   int match;
   match = 0;
   int numGamesForKey = mainGames.listGetNumberOfGames();
   // Compares each game name with the prefix, ignoring case, and treats any position past the end
   // of a name as character 0. The first game with the longest match becomes current. A game whose
   // first differing letter sorts below the typed one also becomes current, as long as no earlier
   // game matched more letters.
   for (keyLoop=0; keyLoop<numGamesForKey; keyLoop++)
    {
     for (int letterLoop=0; letterLoop<mainMenuGameLetterIndex; )
      {
       string gameName = mainGames.listGetName(keyLoop,true,false);
       if (letterLoop<gameName.Length)
        theKey = gameName[letterLoop];
       else
        theKey = (char)0;
       if (theKey>='a' && theKey<='z')
        theKey = (char)(theKey-'a'+'A');
       if (theKey==mainMenuGameLetters[letterLoop])
        {
         letterLoop++;
         if (letterLoop>match)
          {
           mainMenuGameCur = keyLoop;
           mainMenuGameName = mainGames.listGetName(mainMenuGameCur,true,false);
           match = letterLoop;
          }
        }
       else
        {
         if (match<=letterLoop && theKey<mainMenuGameLetters[letterLoop])
          {
           mainMenuGameCur = keyLoop;
           mainMenuGameName = mainGames.listGetName(mainMenuGameCur,true,false);
          }
         letterLoop = mainMenuGameLetterIndex;
        }
      }
    }
   return;
  }

 // The game gets the key only after every engine-level handler above has passed on it. If the game
 // returns true, the Enter and space actions below are skipped.
 if (mainGameInstance.gameKeyDown(keyCode,theKey,modifier))
  return;

 if (((keyCode==SYSTEM_KEY_ENTER || keyCode==SYSTEM_KEY_RETURN || theKey==' ') && mainMenuOpen && mainMenuSelection==MAIN_MENU_CHOOSE))
  {
   mainStartGame(-1);
   return;
  }
 // In the splash with no heading selected, Enter or space starts a game. Outside the splash they
 // invoke the stock, but only when no alert is showing.
 if (((keyCode==SYSTEM_KEY_ENTER || keyCode==SYSTEM_KEY_RETURN || theKey==' ') && (!mainMenuOpen || mainMenuSelection<0) && mainInSplash))
  {
   mainStartGame(-1);
   return;
  }
 if (((keyCode==SYSTEM_KEY_ENTER || keyCode==SYSTEM_KEY_RETURN || theKey==' ') && (!mainMenuOpen || mainMenuSelection<0)) && mainAlertText==null)
  { mainGameInstance.gameCommandInvokeStock(); return; }

 if (keyCode==SYSTEM_KEY_TAB)
  mainGameInstance.gameSetCamera(3);
}
public void mainKeyUp(int keyCode, char theKey, bool modifier)
{
 if (!mainAppInitted)
  return;
 mainKeyModifier = modifier;

 // Releasing Up or Down ends the held scroll and halves its speed, for example from 100 to 50. It
 // does this only if the same key started it.
 if (mainMenuOpen && mainMenuSelection==MAIN_MENU_CHOOSE)
  {
   if (keyCode==SYSTEM_KEY_UP && mainMenuTrackIndex==MAIN_MENU_GAME_UP)
    { mainMenuTrackIndex = -1;  mainMenuTrackSpeed /= 2;  return; }
   if (keyCode==SYSTEM_KEY_DOWN && mainMenuTrackIndex==MAIN_MENU_GAME_DOWN)
    { mainMenuTrackIndex = -1;  mainMenuTrackSpeed /= 2;  return; }
  }

 mainGameInstance.gameKeyUp(keyCode,theKey,modifier);
}
public void mainClickDown(int clickX, int clickY, int numClicks, bool modifier, bool rightClick)
/*
**  User just pressed on the mouse/trackpad/finger.
*/
{
 // Outside a draw pass the click is only stored, and mainDrawScreen replays it with
 // mainPendForReal set. A second click before that frame replaces the first.
 if (!mainPendForReal)
  {
   mainPendClickDownX = clickX;
   mainPendClickDownY = clickY;
   mainPendClickDownNum = numClicks;
   mainPendClickDownMod = modifier;
   mainPendClickDownRight = rightClick;
   mainPendClickDownOn = true;
   return;
  }

 if (!mainAppInitted)
  return;

/* start drag */

 mainClickX = mainMouseX = clickX;
 mainClickY = mainMouseY = clickY;
 mainMouseDragged = false;

/* sort it out */

 if (mainMenuHideOn)
  {
   // While the menu is hidden, a click only cancels hiding and is otherwise ignored.
   mainMenuHideTime = mainCurTick-1;
   mainTurnOffHideMenu();
   return;
  }

 if (mainSetupTouchUI)
  {
   mainFlashTime = mainCurTick+MAIN_FLASH_TIME;
   mainFlashLocX = mainMouseX;
   mainFlashLocY = mainMouseY;
   mainFlashDragOn = true;
  }

 if (!rightClick && mainAlertText!=null)
  {
   // Alert buttons use half-open rectangles, which include the left and top edges and exclude the
   // right and bottom. The No rectangle counts only for queries. Any left click while an alert is
   // up is consumed, even if it misses both buttons.
   if (clickX>=mainAlertYRect.left && clickX<mainAlertYRect.right && clickY>=mainAlertYRect.top && clickY<mainAlertYRect.bottom)
    {
     if (mainGLStringAlert!=null)
      {
       mainGLStringAlert.dispose();
       mainGLStringAlert = null;
      }
     mainAlertText = null;
     if (mainAlertIsQuery)
      mainGameInstance.gameAlertProc(true);
     mainRefreshNeeded = true;
     return;
    }
   if (mainAlertIsQuery && clickX>=mainAlertNRect.left && clickX<mainAlertNRect.right && clickY>=mainAlertNRect.top && clickY<mainAlertNRect.bottom)
    {
     if (mainGLStringAlert!=null)
      {
       mainGLStringAlert.dispose();
       mainGLStringAlert = null;
      }
     mainAlertText = null;
     if (mainAlertIsQuery)
      mainGameInstance.gameAlertProc(false);
     mainRefreshNeeded = true;
    }
   return;
  }

 if (mainAboutIsOn)
  {
   // Any click closes the about view, and a click inside its rectangle also opens mainUrlHome.
   if (clickX>=mainMenuRects[MAIN_MENU_ABOUT].left && clickX<mainMenuRects[MAIN_MENU_ABOUT].right && clickY>=mainMenuRects[MAIN_MENU_ABOUT].top && clickY<mainMenuRects[MAIN_MENU_ABOUT].bottom)
    mainSystemProcs.procLaunchURL(mainUrlHome);
   mainCloseAbout();
   return;
  }
 if (mainMenuPics[MAIN_MENU_AUTHOR]!=null)
  { mainCloseAbout(); return; }

 if (mainInSplash && mainMenuOpen && mainMenuSelection<0 && mainApp.platform==appDef.PLAT_METRO)
  {
   if (mainInfoIsOn)
    { mainInfoIsOn = false; return; }
   // On the Metro platform in the splash, with the menu open but no heading selected, a 64 by 64
   // square at the top-left margin turns the info view on. Any click while that view is on turns
   // it off.
   if (clickX>=mainScreenBounds.left+mainSetupSizeBigMargin && clickX<mainScreenBounds.left+mainSetupSizeBigMargin+64)
    if (clickY>=mainScreenBounds.top+mainSetupSizeBigMargin && clickY<mainScreenBounds.top+mainSetupSizeBigMargin+64)
      { mainInfoIsOn = true; return; }
  }

 int clickIndex;
 if (!rightClick && mainPlugIsOn && !mainInfoIsOn)
  {
   int maxClicks;
   // The plug has two carousels while logos are shown and one otherwise. Index 0 is checked first.
   if (mainPlugShowLogos)
    maxClicks = 2;
   else
    maxClicks = 1;
   for (clickIndex=0; clickIndex<maxClicks; clickIndex++)
    {
     if (mainPlugShowLogos && mainMenuRects[MAIN_MENU_UNDO_UNDO].pointIsInside(clickX,clickY))
      {
       mainPlugShowLogos = false;
       mainPlugFlipTime[0] = mainCurTick;
       return;
      }
     if (mainPlugShowLogos && mainMenuRects[MAIN_MENU_TEXT_BUTTON].pointIsInside(clickX,clickY))
      {
       // The URL comes from mainStrUrls, indexed by the front item of both carousels. An empty
       // entry leaves the logos showing and just swallows the click.
       if (mainStrUrls[mainPlugInFront[0]][mainPlugInFront[1]].Length>0)
        {
         mainPlugShowLogos = false;
         mainPlugFlipTime[0] = mainCurTick;
         mainSystemProcs.procLaunchURL(mainStrUrls[mainPlugInFront[0]][mainPlugInFront[1]]);
        }
       return;
      }
     // If an arrow cursor is active and the pending flip's time has come, the front index is
     // advanced with wraparound. For example, with 3 items, index 2 moving forward becomes 0.
     if (mainPlugCursor[clickIndex]!=0 && mainCurTick>=mainPlugFlipTime[clickIndex])
      {
       if (mainPlugFlipForward[clickIndex])
        {
         mainPlugInFront[clickIndex]++;
         if (mainPlugInFront[clickIndex]>=mainPlugNum[clickIndex])
          mainPlugInFront[clickIndex] = 0;
        }
       else
        {
         mainPlugInFront[clickIndex]--;
         if (mainPlugInFront[clickIndex]<0)
          mainPlugInFront[clickIndex] = mainPlugNum[clickIndex]-1;
        }
       mainPlugFlipForward[clickIndex] = true;
      }
     // Cursor value 1 starts a forward flip and value 2 a backward one, both timed from now. Any
     // nonzero cursor ends the click here.
     if (mainPlugCursor[clickIndex]==1)
      { mainPlugFlipForward[clickIndex] = true;  mainPlugFlipTime[clickIndex] = mainCurTick; }
     else if (mainPlugCursor[clickIndex]==2)
      { mainPlugFlipForward[clickIndex] = false;  mainPlugFlipTime[clickIndex] = mainCurTick; }
     if (mainPlugCursor[clickIndex]!=0)
      return;
     // The carousel body lies within 64 units above or below its arrow Y, and strictly between the
     // left arrow X plus 16 and the right arrow X minus 16. A click there sets mainMenuTrackIndex
     // to that carousel's start.
     if (clickY>mainPlugArrowY[clickIndex]-64 && clickY<mainPlugArrowY[clickIndex]+64 && clickX>mainPlugArrowXL[clickIndex]+16 && clickX<mainPlugArrowXR[clickIndex]-16)
      {
       if (mainPlugShowLogos && mainCurTick>=mainPlugFlipTime[clickIndex])
        {
         if (mainPlugFlipForward[clickIndex])
          {
           mainPlugInFront[clickIndex]++;
           if (mainPlugInFront[clickIndex]>=mainPlugNum[clickIndex])
            mainPlugInFront[clickIndex] = 0;
          }
         else
          {
           mainPlugInFront[clickIndex]--;
           if (mainPlugInFront[clickIndex]<0)
            mainPlugInFront[clickIndex] = mainPlugNum[clickIndex]-1;
          }
         mainPlugFlipForward[clickIndex] = true;
        }
       mainMenuTrackIndex = mainPlugStart[clickIndex];
       return;
      }
    }
  }
 // Menu clicks come before the game. In the splash, clicks that the menu does not take go nowhere.
 if (mainClickMenu(clickX,clickY))
  return;

 if (mainInSplash)
  return;

 // In response states 3 and 4, a left click while the wait time is set starts the fade. It also
 // replaces numClicks with 99 or 97 before the game receives the click.
 if (mainResponseIndex==3 && mainResponseEndTime==MAIN_RESPONSE_WAIT_TIME && !rightClick)
  { mainResponseEndTime = mainCurTick+MAIN_RESPONSE_FADE_TIME;  numClicks = 99; }
 else if (mainResponseIndex==4 && mainResponseEndTime==MAIN_RESPONSE_WAIT_TIME && !rightClick)
  { mainResponseEndTime = mainCurTick+MAIN_RESPONSE_FADE_TIME;  numClicks = 97; }
 // Both game instances get the same click, stamped with the current tick.
 mainGameInstance.gameClickDown(mainCurTick,clickX,clickY,numClicks,modifier,rightClick);
 if (mainGame2Instance!=null)
  mainGame2Instance.gameClickDown(mainCurTick,clickX,clickY,numClicks,modifier,rightClick);
}
}
}
