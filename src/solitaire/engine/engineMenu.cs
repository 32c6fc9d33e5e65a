/*
 * Draws the in-game menu overlay for one frame and applies whatever that frame's input implies. It
 * dims the play area, lays out each icon group in unscaled menu units, scales each rect with
 * MENU_SCALE_RECT for drawing, and stores the unscaled rect in mainMenuRects for hit testing.
 * Icons are batched between renderDrawPolysBegin and renderDrawPolysEnd on mainTextureMenu, so
 * every exit after the batch begins must end it and clear mainDoingPolyArray. Text is cached in
 * mainStrArray, with positions and sizes in mainStrPosX, mainStrPosY and mainStrFontSize, and is
 * drawn after the batch ends; the game name and statistics lines are drawn last. Along the way it
 * also runs the undo slider, which calls gameDoUndo and gameDoRedo, the game list's scrolling and
 * the rules text's momentum and rebound, all kept in engine fields between frames.
 */
using System;
using tools.platform;

namespace solitaire.engine
{

   internal partial class engine
   {
      /// <summary>
      /// Builds the whole menu for this frame inside rect, the screen area in scaled coordinates.
      /// Layout math works in unscaled menu units (MENU_UNSCALE_* on the way in, MENU_SCALE_* on
      /// the way out). Each submenu section below runs only for its own mainMenuSelection value,
      /// yet all share one set of locals. A section that sets up the statistics or the alternate
      /// game name leaves a nonzero size behind, and that size makes the tail of the method draw
      /// them.
      /// </summary>
      private void mainDrawMenu(tools.common.rectDef rect)
      {
         // curRect is the working rect in menu units and tmpRect is its scaled copy handed to
         // drawing calls. headRect keeps curRect from just before mainDoSpring, so the position
         // can be restored afterward. Any change the spring makes therefore stays with that one
         // icon's hit rect and image and does not drift into the next icon.
         tools.common.rectDef curRect, tmpRect, headRect;
         // polyArray holds four x,y pairs for the caret triangles. nameOffsets holds nine
         // horizontal offsets for the game name fan, indexed by slot + 4. columnX holds seven
         // column positions for the Klondike rule rows.
         int[] polyArray, nameOffsets, columnX;
         string strBuffer;
         // These locals change meaning from section to section. screenWidth, for example, is a
         // slider or scroll track length in most places, and rangeStart and rangeEnd are a track's
         // ends in one section and a substring range in another. Only use a value inside the
         // section that set it.
         int aa = 0, numStrings = 0, cursorX = 0, ticks = 0, numItems = 0, choice = 0;
         int numUndo = 0, numRedo = 0, rowsPerColumn = 0, firstColumnRows = 0, nextSlot = 0;
         int minSpeed = 0, maxSpeed = 0, freeLevel = 0, limitLevel = 0, labelWidth = 0;
         int itemSize = 0, itemSizeX = 0, itemSizeY = 0, textAlign = 0;
         int limitWidth = 0, secondWidth = 0, totalWidth = 0;
         int textSize = 0, itemMove = 0, screenWidth = 0, menuGap = 0, itemMargin = 0, itemBorder = 0, textOffset = 0;
         int space = 0, lineSpace = 0, menuBottom = 0, rangeStart = 0, rangeEnd = 0, itemTextX = 0, itemTextY = 0;
         int nextX = 0, nextY = 0, columnStep = 0, thumbOffset = 0;
         int akaStart = 0, akaTop = 0, statsX = 0, statsY = 0, textSizeSmall = 0, statsTextSize = 0;
         float fontScaleSmall = 0f, textFontSize = 0f;
         // flippedHeader first reports whether the key submenu is open this frame. It is then
         // reset and reused as the flag passed to mainDrawGameStats. flippingHeader stays false
         // only for Solitaire Forever on screens that are not small, or on super portrait screens.
         bool flippedHeader, flippingHeader = false, isSmall, portraitish, twoColumns, extraColumn;
         bool smallScreen, helpAtSide, showItem;

         // Returns before the polygon batch begins, so there is no batch to close here.
         if (mainPlugIsOn && mainPlugShowLogos)
            return;

         // Compares this frame's key submenu state against the previous frame's in
         // mainMenuKeyIsOpen. mainOnePulseStage is set to 1 only on the frame the key submenu
         // first opens, not on every frame it stays open.
         flippedHeader = mainMenuOpen && (mainMenuSelection == MAIN_MENU_KEY);
         if (flippedHeader && (flippedHeader != mainMenuKeyIsOpen))
            mainOnePulseStage = 1;
         mainMenuKeyIsOpen = flippedHeader;

         // Mouse wheel input is kept only while the rules text or the game chooser is showing,
         // because only those views consume it below. Anywhere else the count is dropped, so turns
         // made elsewhere do not build up and scroll a list the moment it opens.
         if ((!mainMenuOpen) || (mainMenuSelection != MAIN_MENU_HELP) || (mainMenuHelpTopic != MAIN_MENU_HELP_TEXT))
            if ((!mainMenuOpen) || (mainMenuSelection != MAIN_MENU_CHOOSE))
               mainMouseWheel = 0;

         // Any open submenu dims the whole area with mainMenuDimColor2. The one exception is the
         // help view while mainMenuHideOn is set, which shows the table undimmed.
         if (mainMenuOpen && (mainMenuSelection >= 0))
            if ((mainMenuSelection != MAIN_MENU_HELP) || (mainMenuHelpTopic != MAIN_MENU_HELP_VIEW) || !mainMenuHideOn)
               mainGL.renderDrawRect(rect, mainMenuDimColor2, 0);

         // Hidden mode stops after the dimming and before the batch begins, so no
         // renderDrawPolysEnd is owed.
         if (mainMenuHideOn)
            return;

         // The menu texture is created on first use and kept in the mainTextureMenu field for
         // later frames.
         if (mainTextureMenu == null)
            mainTextureMenu = new tools.common.image(mainGL.renderGL, "Textures", 10059, true, false);
         // From here on every return must call renderDrawPolysEnd(mainTextureMenu) and clear
         // mainDoingPolyArray, as each early exit below does.
         mainGL.renderDrawPolysBegin(false, mainTextureMenu.isPremultiplied());
         mainDoingPolyArray = true;

         // mainDrawInfo draws into the same batch. While the info view is on it replaces the menu
         // entirely, so the batch is closed and nothing else is drawn.
         mainDrawInfo(rect);
         if (mainInfoIsOn)
         {
            mainGL.renderDrawPolysEnd(mainTextureMenu);
            mainDoingPolyArray = false;
            return;
         }

         // Scratch objects are allocated fresh on every call; nothing from a previous frame
         // carries over in them.
         curRect = new tools.common.rectDef();
         headRect = new tools.common.rectDef();
         tmpRect = new tools.common.rectDef();
         polyArray = new int[8];
         nameOffsets = new int[10];
         columnX = new int[8];

         // Refreshes the mainSetup* layout values that every section below reads, so it must run
         // before any of them.
         mainSetScreenSetup();

         // clear the rate-me button's area; it is set again below when it gets drawn
         mainMenuRects[MAIN_MENU_RATE_ME].left = mainMenuRects[MAIN_MENU_RATE_ME].right = 0;

         // The rate-me button appears only on the splash screen while the menu is closed or
         // collapsed, and only on the four listed platforms. It is a 64-unit square inset 8 units
         // from the bottom-left of mainScreenBounds; with a bottom of 768, its top is 768 - 8 - 64
         // = 696 and its bottom is 760.
         if (mainInSplash)
            if ((!mainMenuOpen) || (mainMenuSelection < 0))
               if ((mainApp.platform == appDef.PLAT_MAS) || (mainApp.platform == appDef.PLAT_IOS)
                       || (mainApp.platform == appDef.PLAT_DROID) || (mainApp.platform == appDef.PLAT_BLACK))
               {
                  itemSize = 64;
                  itemMargin = 8;

                  curRect.top = mainScreenBounds.bottom - itemMargin - itemSize;
                  curRect.bottom = curRect.top + itemSize;
                  curRect.left = mainScreenBounds.left + itemMargin;
                  curRect.right = curRect.left + itemSize;
                  // menu item for rate this app
                  mainMenuRects[MAIN_MENU_RATE_ME].copyRect(curRect);
                  // Unlike the other icons, this hit rect is recorded before mainDoSpring runs on
                  // curRect.
                  mainDoSpring(MAIN_MENU_RATE_ME, curRect);
                  mainDraw2DImage(MAIN_MENU_RATE_ME, curRect, null, false);
               }

         // Every app other than Solitaire Forever takes the flipping-header layout, as do small
         // screens, except super screens in portrait. Later, a true value suppresses the alternate
         // game name and moves the statistics block.
         if (mainApp.app != appDef.APP_SOLITAIRE_FOREVER)
            flippingHeader = true;

         isSmall = mainSetupSmall || mainSetupSuper;
         if (isSmall)
         {
            if (!mainSetupSuper || !mainSetupPortrait)
               flippingHeader = true;
         }

         // menuGap is the vertical space between the heading row and a submenu panel. itemBorder
         // is the padding inside each panel. menuBottom tracks the bottom of the last panel drawn,
         // so a following panel can stack beneath it.
         menuGap = 21;
         itemBorder = 13;
         itemMargin = 0;
         menuBottom = 0;
         // Runs once, the first frame after the registration flash time has passed while the key
         // submenu is not showing. It marks registration acknowledged and closes the key
         // selection. It also releases the key, text-button and unlock images and clears their
         // load-on-demand flags, so they would be loaded again if needed.
         if (!mainSetupOmitRegister)
         {
            if (!mainRegAcknowledged)
               if (mainRegStep > MAIN_FLASH_TIME)
                  if ((!mainMenuOpen) || (mainMenuSelection != MAIN_MENU_KEY))
                  {
                     mainRegAcknowledged = true;
                     if (mainMenuSelection == MAIN_MENU_KEY)
                        mainMenuSelection = -1;
                     if (mainMenuPics[MAIN_MENU_KEY] != null)
                     {
                        mainMenuPics[MAIN_MENU_KEY].dispose();
                        mainMenuPics[MAIN_MENU_KEY] = null;
                     }
                     mainDidLoadOnDemand[MAIN_MENU_KEY] = false;
                     if (mainMenuPics[MAIN_MENU_TEXT_BUTTON] != null)
                     {
                        mainMenuPics[MAIN_MENU_TEXT_BUTTON].dispose();
                        mainMenuPics[MAIN_MENU_TEXT_BUTTON] = null;
                     }
                     mainDidLoadOnDemand[MAIN_MENU_TEXT_BUTTON] = false;
                     if (mainMenuPics[MAIN_MENU_REG_UNLOCK] != null)
                     {
                        mainMenuPics[MAIN_MENU_REG_UNLOCK].dispose();
                        mainMenuPics[MAIN_MENU_REG_UNLOCK] = null;
                     }
                     mainDidLoadOnDemand[MAIN_MENU_REG_UNLOCK] = false;
                  }
         }

         // Each icon group sets mainAnchorX and mainAnchorY to the rect corner it is laid out
         // against before drawing. Mode 2 is the vertical slider on the left edge and takes the
         // top-left corner; the horizontal slider takes the bottom-left.
         if (mainSetupAddUndoSlider == 2)
         {
            mainAnchorX = rect.left;
            mainAnchorY = rect.top;
         }
         else
         {
            mainAnchorX = rect.left;
            mainAnchorY = rect.bottom;
         }

         // Zeroed so that with no slider the range values are 0 rather than left over from a
         // previous computation.
         itemSize = screenWidth = rangeEnd = rangeStart = 0;
         // Slider geometry is computed whenever a slider is shown, and also while its thumb is
         // being dragged, because the drag math below needs rangeStart and screenWidth.
         if ((mainSetupAddUndoSlider != 0) || (mainMenuTrackIndex == MAIN_MENU_UNDO_THUMB))
         {
            itemSize = mainSetupSizeTouchIcon;
            itemMargin = mainSetupSizeBigMargin;
            if (mainSetupAddUndoSlider == 2)
            {
               // The track runs along the rect's height in mode 2 and along its width otherwise,
               // converted to menu units. Each end reserves margin + 32 + one icon for the undo
               // and redo buttons. With a width of 1024, a margin of 16 and an icon of 64,
               // rangeStart is left + 112 and rangeEnd is left + 912.
               screenWidth = rect.bottom - rect.top;
               screenWidth = MENU_UNSCALE_SIZE(screenWidth);
               rangeStart = rect.top + itemMargin + 32 + itemSize;
               rangeEnd = rect.top + screenWidth - itemMargin - itemSize - 32;
            }
            else
            {
               screenWidth = rect.right - rect.left;
               screenWidth = MENU_UNSCALE_SIZE(screenWidth);
               rangeStart = rect.left + itemMargin + 32 + itemSize;
               rangeEnd = rect.left + screenWidth - itemMargin - 32 - itemSize;
            }
            // A horizontal track also gives up one big icon plus the tiny margin on the right,
            // leaving room for the play button in the bottom-right corner. Small touch layouts
            // skip this because their play button is raised above the slider instead.
            if (!mainSetupTouchUI || !mainSetupSmall)
               if (mainSetupAddUndoSlider == 1)
                  rangeEnd -= mainSetupSizeTinyMargin + mainSetupSizeBigIcon;
            // Leaves room after the redo button for the peek icon, plus a margin on each side of
            // it.
            if (mainSetupAddPeekIcon)
               rangeEnd -= itemMargin + mainSetupSizeTouchIcon + itemMargin;
            // screenWidth becomes the distance the thumb's leading edge can travel: the track
            // length minus the thumb's own size. Continuing the example above, 912 - 112 - 64 =
            // 736.
            screenWidth = rangeEnd - rangeStart - itemSize;
         }

         // Is the thumb being dragged? See if we need to undo or redo moves to maintain a proper ratio.
         // First find out where the mouse is.
         if (mainMenuTrackIndex == MAIN_MENU_UNDO_THUMB)
         {
            // itemMove is the pointer position in menu units minus the offset at which the thumb
            // was grabbed, which gives the thumb's new leading edge.
            if (mainSetupAddUndoSlider == 2)
               itemMove = MENU_UNSCALE_Y(mainMouseY) - mainMenuTrackOffY;
            else
               itemMove = MENU_UNSCALE_X(mainMouseX) - mainMenuTrackOffX;

            // The undo and redo counts together are the full history length N. The thumb's
            // position along screenWidth maps linearly onto 0..N, rounded by adding half of
            // screenWidth. With N = 20, screenWidth = 736 and the thumb 400 past rangeStart:
            // (20*400 + 368) / 736 = 11 steps undone.
            numUndo = mainGameInstance.gameGetNumUndo();
            numRedo = mainGameInstance.gameGetNumRedo();

            // Convert the slider location to an implied number of undo/redo's.
            itemMove = ((numUndo + numRedo) * (itemMove - rangeStart) + screenWidth / 2) / screenWidth;
            // A thumb dragged past either end of its track asks for no more steps than the history
            // holds.
            if (itemMove < 0)
               itemMove = 0;
            else if (itemMove > numUndo + numRedo)
               itemMove = numUndo + numRedo;
            // Configure the game so that the number of steps matches the slider.
            if (itemMove != numUndo)
               if (itemMove < numUndo)
                  for (; itemMove < numUndo; itemMove++)
                     mainGameInstance.gameDoUndo(); // only undo the number of steps missing
               else
                  while (itemMove > numUndo)
                  {
                     // The history is stepped one call at a time until the undone count matches
                     // the thumb. The loops count locally and do not re-read gameGetNumUndo, so
                     // each gameDoUndo or gameDoRedo is taken as moving exactly one step.
                     mainGameInstance.gameDoRedo(); // only redo the missing number of steps
                     itemMove--;
                  }
         }

         // Draw a horizontal (or vertical) slider, then a thumb to mimic the slider's position.
         if (mainSetupAddUndoSlider != 0)
         {
            // The track is a thin bar, mainSetupSizeSmallMargin thick, centred on the icon line
            // and spanning from the middle of the first thumb position to the middle of the last.
            // The vertical form uses the game scroll image and the horizontal form the undo scroll
            // image. Both record their hit rect under MAIN_MENU_UNDO_SCROLL.
            if (mainSetupAddUndoSlider == 2)
            {
               curRect.left = rect.left + itemMargin + itemSize / 2 - mainSetupSizeTinyMargin;
               curRect.right = curRect.left + mainSetupSizeSmallMargin;
               curRect.top = rangeStart + itemSize / 2;
               curRect.bottom = rangeEnd - itemSize / 2;
            }
            else
            {
               curRect.bottom = rect.bottom - itemMargin - itemSize / 2 + mainSetupSizeTinyMargin;
               curRect.top = curRect.bottom - mainSetupSizeSmallMargin;
               curRect.left = rangeStart + itemSize / 2;
               curRect.right = rangeEnd - itemSize / 2;
            }
            MENU_SCALE_RECT(tmpRect, curRect);
            mainMenuRects[MAIN_MENU_UNDO_SCROLL].copyRect(curRect);
            if (mainSetupAddUndoSlider == 2)
               mainDraw2DImage(MAIN_MENU_GAME_SCROLL, tmpRect, null, false);
            else
               mainDraw2DImage(MAIN_MENU_UNDO_SCROLL, tmpRect, null, false);

            // The undo button sits 24 units before the start of the track, on the same line as the
            // thumb.
            if (mainSetupAddUndoSlider == 2)
            {
               curRect.right = rect.left + itemMargin + itemSize;
               curRect.bottom = rangeStart - 24;
            }
            else
            {
               curRect.bottom = rect.bottom - itemMargin;
               curRect.right = rangeStart - 24;
            }
            curRect.top = curRect.bottom - itemSize;
            curRect.left = curRect.right - itemSize;
            // The undo position is saved so the redo button can start from the same line after the
            // spring has acted on curRect.
            headRect.copyRect(curRect);
            mainDoSpring(MAIN_MENU_UNDO_UNDO, curRect);
            MENU_SCALE_RECT(tmpRect, curRect);
            mainMenuRects[MAIN_MENU_UNDO_UNDO].copyRect(curRect);
            if (mainSetupAddUndoSlider == 2)
               mainDraw2DImage(MAIN_MENU_UNDO_VERT_UNDO, tmpRect, null, false);
            else
               mainDraw2DImage(MAIN_MENU_UNDO_UNDO, tmpRect, null, false);

            // The redo button sits 24 units past rangeEnd, mirroring the undo button at the other
            // end.
            curRect.copyRect(headRect);
            if (mainSetupAddUndoSlider == 2)
            {
               curRect.top = rangeEnd + 24;
               curRect.bottom = curRect.top + itemSize;
            }
            else
            {
               curRect.left = rangeEnd + 24;
               curRect.right = curRect.left + itemSize;
            }
            headRect.copyRect(curRect);
            mainDoSpring(MAIN_MENU_UNDO_REDO, curRect);
            MENU_SCALE_RECT(tmpRect, curRect);
            mainMenuRects[MAIN_MENU_UNDO_REDO].copyRect(curRect);
            if (mainSetupAddUndoSlider == 2)
               mainDraw2DImage(MAIN_MENU_UNDO_VERT_REDO, tmpRect, null, false);
            else
               mainDraw2DImage(MAIN_MENU_UNDO_REDO, tmpRect, null, false);

            curRect.copyRect(headRect);
            // The counts are read again because the drag above may have changed them this frame.
            numUndo = mainGameInstance.gameGetNumUndo();
            numRedo = mainGameInstance.gameGetNumRedo();
            // The thumb sits at rangeStart + screenWidth * undo / (undo + redo). An empty history
            // places it at the start, which also keeps the division away from zero. With 5 undo
            // and 15 redo steps and screenWidth 736, the thumb lands 184 units along.
            if (mainSetupAddUndoSlider == 2)
            {
               if ((numUndo == 0) && (numRedo == 0))
                  curRect.top = rangeStart;
               else
                  curRect.top = (screenWidth * numUndo) / (numUndo + numRedo) + rangeStart;
               curRect.bottom = curRect.top + itemSize;
            }
            else
            {
               if ((numUndo == 0) && (numRedo == 0))
                  curRect.left = rangeStart;
               else
                  curRect.left = (screenWidth * numUndo) / (numUndo + numRedo) + rangeStart;
               curRect.right = curRect.left + itemSize;
            }
            headRect.copyRect(curRect);
            mainDoSpring(MAIN_MENU_UNDO_THUMB, curRect);
            MENU_SCALE_RECT(tmpRect, curRect);
            mainMenuRects[MAIN_MENU_UNDO_THUMB].copyRect(curRect);
            if (mainSetupAddUndoSlider == 2)
               mainDraw2DImage(MAIN_MENU_GAME_THUMB, tmpRect, null, false);
            else
               mainDraw2DImage(MAIN_MENU_UNDO_THUMB, tmpRect, null, false);

            curRect.copyRect(headRect);
            // The peek icon goes past the redo button, using the same spacing that was taken off
            // rangeEnd above. It uses the help view image, while its hit rect is stored as
            // MAIN_MENU_PLAY_PEEK.
            if (mainSetupAddPeekIcon)
            {
               if (mainSetupAddUndoSlider == 2)
               {
                  curRect.top = rangeEnd + 24 + itemMargin + mainSetupSizeTouchIcon + itemMargin;
                  curRect.bottom = curRect.top + itemSize;
               }
               else
               {
                  curRect.left = rangeEnd + 24 + itemMargin + mainSetupSizeTouchIcon + itemMargin;
                  curRect.right = curRect.left + itemSize;
               }
               headRect.copyRect(curRect);
               mainDoSpring(MAIN_MENU_PLAY_PEEK, curRect);
               MENU_SCALE_RECT(tmpRect, curRect);
               mainMenuRects[MAIN_MENU_PLAY_PEEK].copyRect(curRect);
               mainDraw2DImage(MAIN_MENU_HELP_VIEW, tmpRect, null, false);

               curRect.copyRect(headRect);
            }
         }

         // The alternate control set places undo, redo, peek, fan and magnify icons. In landscape
         // they run as a column down the left edge; in portrait they run as a row along the
         // bottom. itemSize becomes the length of that side in menu units, so the magnify icon can
         // be pinned to the far end and peek centred.
         if (mainSetupAddAspenIcons)
         {
            if (!mainSetupPortrait)
            {
               mainAnchorX = rect.left;
               mainAnchorY = rect.top;
            }
            else
            {
               mainAnchorX = rect.left;
               mainAnchorY = rect.bottom;
            }

            // Undo sits at the near end, offset by the small margin along the side, and redo
            // follows it one icon plus two margins further on.
            itemSizeX = itemSizeY = mainSetupSizeTouchIcon;
            itemMargin = mainSetupSizeBigMargin;
            if (mainSetupPortrait)
               itemSize = rect.width();
            else
               itemSize = rect.height();
            itemSize = MENU_UNSCALE_SIZE(itemSize);

            if (!mainSetupPortrait)
            {
               curRect.top = rect.top + itemMargin + mainSetupSizeSmallMargin;
               curRect.left = rect.left + itemMargin;
               curRect.bottom = curRect.top + itemSizeY;
               curRect.right = curRect.left + itemSizeX;
            }
            else
            {
               curRect.bottom = rect.bottom - itemMargin;
               curRect.left = rect.left + itemMargin + mainSetupSizeSmallMargin;
               curRect.top = curRect.bottom - itemSizeY;
               curRect.right = curRect.left + itemSizeX;
            }
            headRect.copyRect(curRect);
            mainDoSpring(MAIN_MENU_UNDO_UNDO, curRect);
            MENU_SCALE_RECT(tmpRect, curRect);
            mainMenuRects[MAIN_MENU_UNDO_UNDO].copyRect(curRect);
            if (!mainSetupPortrait)
               mainDraw2DImage(MAIN_MENU_UNDO_VERT_UNDO, tmpRect, null, false);
            else
               mainDraw2DImage(MAIN_MENU_UNDO_UNDO, tmpRect, null, false);

            curRect.copyRect(headRect);
            if (!mainSetupPortrait)
               curRect.offset(0, itemSizeY + itemMargin + itemMargin);
            else
               curRect.offset(itemSizeX + itemMargin + itemMargin, 0);
            headRect.copyRect(curRect);
            mainDoSpring(MAIN_MENU_UNDO_REDO, curRect);
            MENU_SCALE_RECT(tmpRect, curRect);
            mainMenuRects[MAIN_MENU_UNDO_REDO].copyRect(curRect);
            if (!mainSetupPortrait)
               mainDraw2DImage(MAIN_MENU_UNDO_VERT_REDO, tmpRect, null, false);
            else
               mainDraw2DImage(MAIN_MENU_UNDO_REDO, tmpRect, null, false);

            // Magnify is placed from the far end of the side, one margin plus the small margin in
            // from it. For a side 720 units long with a margin of 16 and a small margin of 8, its
            // far edge is at 720 - 24 = 696 from the rect's start.
            curRect.copyRect(headRect);
            if (!mainSetupPortrait)
            {
               curRect.bottom = rect.top + itemSize - itemMargin - mainSetupSizeSmallMargin;
               curRect.top = curRect.bottom - itemSizeY;
            }
            else
            {
               curRect.right = rect.left + itemSize - itemMargin - mainSetupSizeSmallMargin;
               curRect.left = curRect.right - itemSizeX;
            }
            headRect.copyRect(curRect);
            mainDoSpring(MAIN_MENU_PLAY_MAG, curRect);
            MENU_SCALE_RECT(tmpRect, curRect);
            mainMenuRects[MAIN_MENU_PLAY_MAG].copyRect(curRect);
            mainDraw2DImage(MAIN_MENU_PLAY_MAG, tmpRect, null, false);

            // Fan sits one icon plus two margins back from magnify. Its hit rect is recorded even
            // when limited options hide its image.
            curRect.copyRect(headRect);
            if (!mainSetupPortrait)
               curRect.offset(0, -(itemSizeY + itemMargin + itemMargin));
            else
               curRect.offset(-(itemSizeX + itemMargin + itemMargin), 0);
            headRect.copyRect(curRect);
            mainDoSpring(MAIN_MENU_PLAY_FAN, curRect);
            MENU_SCALE_RECT(tmpRect, curRect);
            mainMenuRects[MAIN_MENU_PLAY_FAN].copyRect(curRect);
            if (!mainSetupLimitedOptions)
               mainDraw2DImage(MAIN_MENU_PLAY_FAN, tmpRect, null, false);

            // Peek is centred on the side: the side's midpoint minus half an icon. Its hit rect is
            // also kept when limited options skip drawing it.
            curRect.copyRect(headRect);
            if (!mainSetupPortrait)
            {
               curRect.top = rect.top + (itemSize / 2) - (itemSizeY / 2);
               curRect.bottom = curRect.top + itemSizeY;
            }
            else
            {
               curRect.left = rect.left + (itemSize / 2) - (itemSizeY / 2);
               curRect.right = curRect.left + itemSizeX;
            }
            headRect.copyRect(curRect);
            mainDoSpring(MAIN_MENU_PLAY_PEEK, curRect);
            MENU_SCALE_RECT(tmpRect, curRect);
            mainMenuRects[MAIN_MENU_PLAY_PEEK].copyRect(curRect);
            if (!mainSetupLimitedOptions)
               mainDraw2DImage(MAIN_MENU_HELP_VIEW, tmpRect, null, false);

            curRect.copyRect(headRect);
         }

         // The play/stop button goes in the bottom-right corner. It shows while the chooser is
         // open, or on the splash screen with the menu closed or collapsed, or during play with
         // the menu open but collapsed. Only the last case draws the stop image at a fixed size;
         // the others draw play grown by mainPulseValue.
         mainAnchorX = rect.right;
         mainAnchorY = rect.bottom;
         if ((mainMenuOpen && (mainMenuSelection == MAIN_MENU_CHOOSE))
               || (mainInSplash && ((!mainMenuOpen) || (mainMenuSelection < 0))
                  || (!mainInSplash && mainMenuOpen && (mainMenuSelection < 0))))
         {
            // play buttons
            if (!mainInSplash && mainMenuOpen && (mainMenuSelection < 0))
               itemSize = mainSetupSizeBigIcon;
            else
               itemSize = mainPulseValue + mainSetupSizeBigIcon;

            // The button grows around a fixed centre: half the big icon is taken off the corner
            // and half the current size added back. With a big icon of 96 and a pulse of 8, the
            // size is 104 and the centre stays 48 units in from the corner's inner margins.
            curRect.bottom = rect.bottom - mainSetupSizeTinyMargin - mainSetupSizeBigIcon / 2 + itemSize / 2;
            // On small touch screens with the horizontal slider, the button is raised by one touch
            // icon plus margin so it clears the slider row.
            if (mainSetupTouchUI && mainSetupSmall && (mainSetupAddUndoSlider == 1))
               curRect.bottom -= mainSetupSizeTouchIcon + itemMargin;
            curRect.right = rect.right - mainSetupSizeTinyMargin - mainSetupSizeBigIcon / 2 + itemSize / 2;
            curRect.top = curRect.bottom - itemSize;
            curRect.left = curRect.right - itemSize;
            headRect.copyRect(curRect);
            if (!mainInSplash && mainMenuOpen && (mainMenuSelection < 0))
               mainDoSpring(MAIN_MENU_GAME_STOP, curRect);
            else
               mainDoSpring(MAIN_MENU_GAME_PLAY, curRect);
            MENU_SCALE_RECT(tmpRect, curRect);
            // Play and stop share one hit rect, so whichever image is showing, both ids test true
            // at that spot.
            mainMenuRects[MAIN_MENU_GAME_PLAY].copyRect(curRect);
            mainMenuRects[MAIN_MENU_GAME_STOP].copyRect(curRect);
            if (!mainInSplash && mainMenuOpen && (mainMenuSelection < 0))
               mainDraw2DImage(MAIN_MENU_GAME_STOP, tmpRect, null, false);
            else
               mainDraw2DImage(MAIN_MENU_GAME_PLAY, tmpRect, null, false);

            curRect.copyRect(headRect);
         }

         // open/close menu button
         mainAnchorY = rect.top;
         // The open/close toggle is a small icon in the top-right corner. MAIN_MENU_OPEN is the
         // image shown while the menu is open, and both ids share the hit rect.
         itemSize = mainSetupSizeSmallIcon;
         curRect.top = rect.top + mainSetupSizeBigMargin;
         curRect.right = rect.right - mainSetupSizeBigMargin;
         curRect.bottom = curRect.top + itemSize;
         curRect.left = curRect.right - itemSize;
         headRect.copyRect(curRect);
         if (mainMenuOpen)
            mainDoSpring(MAIN_MENU_OPEN, curRect);
         else
            mainDoSpring(MAIN_MENU_CLOSE, curRect);
         MENU_SCALE_RECT(tmpRect, curRect);
         mainMenuRects[MAIN_MENU_CLOSE].copyRect(curRect);
         mainMenuRects[MAIN_MENU_OPEN].copyRect(curRect);
         if (mainMenuOpen)
            mainDraw2DImage(MAIN_MENU_OPEN, tmpRect, null, false);
         else
            mainDraw2DImage(MAIN_MENU_CLOSE, tmpRect, null, false);

         curRect.copyRect(headRect);

         // menu is closed or the open submenu changed
         if (!mainMenuOpen || (mainStrMenuIndex != mainMenuSelection))
         {
            // release the strings created for the menu items that went away
            for (aa = 0; aa < MAIN_NUM_STRINGS; aa++)
            {
               if (mainStrArray[aa] != null)
               {
                  mainStrArray[aa].dispose();
                  mainStrArray[aa] = null;
               }
            }

            // The alternate-name and statistics strings are released too, so they are rebuilt for
            // the newly opened view.
            if (mainGLStringAKA != null)
            {
               mainGLStringAKA.dispose();
               mainGLStringAKA = null;
            }

            if (mainGLStringStats != null)
            {
               mainGLStringStats.dispose();
               mainGLStringStats = null;
            }
         }

         // memorize the current running state, so we'll know when we can dump strings to save memory
         mainStrMenuIndex = mainMenuSelection;

         // menu is closed
         if (!mainMenuOpen)
         {
            // With the menu closed, only the toggle, play button, sliders and side icons are
            // drawn, so the batch ends here.
            mainGL.renderDrawPolysEnd(mainTextureMenu);
            mainDoingPolyArray = false;
            return;
         }

         // move the menu selection buttons over
         curRect.left -= itemSize;
         curRect.right -= itemSize;

         // configure the size of the selection buttons
         itemSize = mainSetupSizeBigIcon;
         curRect.bottom = curRect.top + itemSize;
         curRect.left = curRect.right - itemSize;

         // draw all relevant selection buttons
         for (aa = MAIN_MENU_CHOOSE; aa <= mainMenuMaxHeading; aa++)
         {
            // skip menu selection icons that this build doesn't use
            if ((aa == MAIN_MENU_MONITOR) && mainSetupOmitFullScreen)
               showItem = false;
            else if ((aa == MAIN_MENU_CARD_BACKS) && mainSetupOmitCardBacks)
               showItem = false;
            else if ((aa == MAIN_MENU_KEY) && mainSetupOmitRegister)
               showItem = false;
            else if ((aa == MAIN_MENU_KEY) && mainRegAcknowledged)
               showItem = false;
            else if ((aa == MAIN_MENU_KEY) && (mainApp.app == 1))
               showItem = false;
            else if ((aa == MAIN_MENU_CHOOSE) && mainSetupLimitedOptions)
               showItem = false;
            else
               showItem = true;

            // For each shown heading, the position is saved, sprung, scaled and recorded. Prefs
            // also draws in full colour while card backs are omitted and the card-backs selection
            // is active, because in that case the prefs panel below serves that selection.
            if (showItem)
            {
               headRect.copyRect(curRect);
               mainDoSpring(aa, curRect);
               MENU_SCALE_RECT(tmpRect, curRect);

               // copy the current location of the menu item (in game port coords) to the appropriate variable
               mainMenuRects[aa].copyRect(curRect);

               // if the menu is closed, or this menu item is the open one, draw in normal color
               if ((mainMenuSelection < 0) || (aa == mainMenuSelection))
                  mainDraw2DImage(aa, tmpRect, null, false);
               else if ((aa == MAIN_MENU_PREFS) && mainSetupOmitCardBacks && (mainMenuSelection == MAIN_MENU_CARD_BACKS))
                  mainDraw2DImage(aa, tmpRect, null, false);
               // if the menu is open, but this isn't the open part of it, draw in dim color
               else
                  mainDraw2DImage(aa, tmpRect, mainColorDimIcon, false);

               curRect.copyRect(headRect);

               // move over in case we draw more icons
               curRect.left -= itemSize;
               curRect.right -= itemSize;
            }
            else
               mainMenuRects[aa].setRect(0, 0, 0, 0);
         }

         // if the menu is collapsed (no menu item is selected), don't need to draw anything else
         if (mainMenuSelection < 0)
         {
            mainGL.renderDrawPolysEnd(mainTextureMenu);
            mainDoingPolyArray = false;
            return;
         }

         // tmpRect still holds the scaled rect of the last heading drawn, the leftmost one. The
         // help icons go at the side when the space between it and rect.left exceeds three small
         // icons with 16-unit gaps; at a scale of 1 with 48-unit icons, that is more than 192.
         helpAtSide = !mainSetupOmitHelpModes &&
               ((tmpRect.left - rect.left) > MENU_SCALE_SIZE(mainSetupSizeSmallIcon + 16) * 3);

         // extraColumn is true on the touch platforms listed and on small screens. Later sections
         // read it to choose single-column or portrait-style layouts.
         if ((mainApp.platform == appDef.PLAT_DROID) || (mainApp.platform == appDef.PLAT_IOS)
                 || (mainApp.platform == appDef.PLAT_METRO))
            extraColumn = true;
         else if (mainSetupSmall)
            extraColumn = true;
         else
            extraColumn = false;

         // submenus
         numStrings = 0;
         flippedHeader = false;
         mainAnchorX = rect.centerX();
         // The Klondike chooser shows three rows of radio buttons. Redeal options reflect
         // gameGetKlondikeRules(1), stock options reflect rule 0 and build options reflect rule 2.
         // Each row starts with a heading label, followed by its options.
         if ((mainApp.app == appDef.APP_KLONDIKE_FOREVER) && (mainMenuSelection == MAIN_MENU_CHOOSE))
         {
            smallScreen = mainSetupSmall;
            if (mainSetupSmall)
               portraitish = mainSetupPortrait;
            else
               portraitish = extraColumn;

            // configure size & spacing of this submenu's strings
            if (portraitish)
            {
               // Text size, row size and the row count used for the panel height depend on the
               // layout. For example, landscape on a large screen uses 18-point text in 48-unit
               // rows with an 8-unit gap, sized for 3 rows.
               if (smallScreen)
               {
                  textSize = 36;
                  itemMargin = 0;
                  itemSizeX = 480;
                  itemSizeY = 64;
                  numItems = 8;
               }
               else if (mainSetupSuper && mainSetupPortrait)
               {
                  textSize = 30;
                  itemMargin = -6;
                  itemSizeX = 750;
                  itemSizeY = 80;
                  numItems = 6;
               }
               else
               {
                  textSize = 24;
                  itemMargin = -8;
                  itemSizeX = 600;
                  itemSizeY = 64;
                  numItems = 6;
               }
            }
            else if (mainSetupSmall)
            {
               textSize = 36;
               itemMargin = 0;
               itemSizeX = 880;
               itemSizeY = 64;
               numItems = 5;
            }
            else
            {
               textSize = 18;
               itemMargin = 8;
               itemSizeX = 700;
               itemSizeY = 48;
               numItems = 3;
            }
            // The panel height is numItems rows minus the trailing gap, so 3*(48+8) - 8 = 160 in
            // the large landscape case. Portrait-style layouts trim another 24 because their rows
            // step by 8 less after a wrap.
            itemSize = numItems * (itemSizeY + itemMargin) - itemMargin;
            if (portraitish)
               itemSize -= 24;

            // configure location of this submenu
            curRect.top = curRect.bottom + menuGap;
            curRect.bottom = curRect.top + itemSize + itemBorder + itemBorder;
            curRect.left = rect.centerX() - itemSizeX / 2 - itemBorder;
            curRect.right = curRect.left + itemSizeX + itemBorder + itemBorder;
            menuBottom = curRect.bottom;

            // transfer graphical menu dimensions to player's virtual port location
            MENU_SCALE_RECT(tmpRect, curRect);

            // draw the submenu itself
            mainDrawMenuRect(tmpRect);
            // Records the scaled bottom of this panel in mainPlugPos.
            mainPlugPos = tmpRect.bottom;

            curRect.inset(itemBorder, itemBorder);
            // columnX[aa] is the x where option aa's label starts; its radio button ends at that
            // x. Large landscape, for example, spreads them at eighths of itemSizeX starting two
            // eighths in: with a width of 700, columnX[1] = 700*3/8 + left + 16 = left + 278.
            // Index 6 is computed because each option's hit rect reaches to the next column.
            if (smallScreen)
               if (portraitish)
               {
                  for (aa = 0; aa <= 6; aa++)
                     columnX[aa] = ((itemSizeX * aa) / 4) + curRect.left - 36;
               }
               else
               {
                  for (aa = 0; aa <= 6; aa++)
                     columnX[aa] = ((itemSizeX * (aa + 3)) / 7) + curRect.left - 18;
               }
            else
               if (portraitish)
               {
                  for (aa = 0; aa <= 6; aa++)
                     columnX[aa] = ((itemSizeX * aa) / 6) + curRect.left - 16;
               }
               else
               {
                  for (aa = 0; aa <= 6; aa++)
                     columnX[aa] = ((itemSizeX * (aa + 2)) / 8) + curRect.left + 16;
               }

            // the text goes to the left edge
            columnX[0] = curRect.left;
            if (smallScreen && !portraitish)
               columnX[0] -= 18;

            // config size, spacing, and location of redeal rule strings
            choice = mainGameInstance.gameGetKlondikeRules(1) + 1;
            curRect.bottom = curRect.top + itemSizeY;
            // lineSpace is the text baseline: row centre plus a third of the text size, plus 1.
            // With a top of 100, 48-unit rows and 18-point text: 100 + 24 + 6 + 1 = 131.
            lineSpace = curRect.top + itemSizeY / 2 + textSize / 3 + 1;
            for (aa = 0; aa < 6; aa++)
            {
               // On small screens the fifth option wraps to a new line and starts again at column
               // 1.
               if (smallScreen && (aa == 5))
                  space = columnX[1];
               else
                  space = columnX[aa];
               // A label is created once per slot with its heading or option text; on later frames
               // only its size is refreshed. The stored font size is the menu size scaled by
               // mainSetupScaleNum / mainSetupScaleDen.
               if (mainStrArray[numStrings] == null)
               {
                  strBuffer = mainStrings.getString(appStrings.APP_STR_KF_REDEAL_HEADING + aa);
                  mainStrArray[numStrings] = new tools.platform.myString(mainGL.renderGL, strBuffer,
                      textSize, mainMenuTextColorHi);
               }
               else
                  mainStrArray[numStrings].setFontSize(textSize);
               mainStrPosX[numStrings] = MENU_SCALE_X(space);
               mainStrPosY[numStrings] = MENU_SCALE_Y(lineSpace);
               mainStrFontSize[numStrings] = (float)textSize * mainSetupScaleNum / mainSetupScaleDen;
               numStrings++;

               if (aa != 0)
               {
                  // The radio button is a square one row tall whose right edge meets the label's
                  // x. Its hit rect is then widened to just before the next column's radio button,
                  // so a click on the label text selects the option too.
                  curRect.right = space;
                  curRect.left = curRect.right - itemSizeY;
                  MENU_SCALE_RECT(tmpRect, curRect);

                  mainMenuRects[MAIN_MENU_GAME_REDEAL_0 + aa - 1].copyRect(curRect);
                  mainMenuRects[MAIN_MENU_GAME_REDEAL_0 + aa - 1].right = columnX[aa + 1] - itemSizeY;

                  if (aa == choice)
                     mainDraw2DImage(MAIN_MENU_PREF_RADIO_ON, tmpRect, null, false);
                  else
                     mainDraw2DImage(MAIN_MENU_PREF_RADIO_OFF, tmpRect, null, false);
               }
               // Rows break after the heading in portrait-style layouts and after the fourth
               // option on small screens. Wrapped lines step 8 units less than a full row.
               if (((aa == 0) && portraitish) || (smallScreen && (aa == 4)))
               {
                  curRect.offset(0, itemSizeY + itemMargin - 8);
                  lineSpace += itemSizeY + itemMargin - 8;
               }
            }

            // exactly one row down
            choice = mainGameInstance.gameGetKlondikeRules(0) + 1;
            curRect.offset(0, itemSizeY + itemMargin);
            lineSpace += itemSizeY + itemMargin;
            for (aa = 0; aa < 4; aa++)
            {
               space = columnX[aa];
               if (mainStrArray[numStrings] == null)
               {
                  strBuffer = mainStrings.getString(appStrings.APP_STR_KF_STOCK_HEADING + aa);
                  mainStrArray[numStrings] = new tools.platform.myString(mainGL.renderGL, strBuffer,
                      textSize, mainMenuTextColorHi);
               }
               else
                  mainStrArray[numStrings].setFontSize(textSize);
               mainStrPosX[numStrings] = MENU_SCALE_X(space);
               mainStrPosY[numStrings] = MENU_SCALE_Y(lineSpace);
               mainStrFontSize[numStrings] = (float)textSize * mainSetupScaleNum / mainSetupScaleDen;
               numStrings++;

               if (aa != 0)
               {
                  curRect.right = space;
                  curRect.left = curRect.right - itemSizeY;
                  MENU_SCALE_RECT(tmpRect, curRect);
                  mainMenuRects[MAIN_MENU_GAME_TURN_1 + aa - 1].copyRect(curRect);
                  mainMenuRects[MAIN_MENU_GAME_TURN_1 + aa - 1].right = columnX[aa + 1] - itemSizeY;

                  if (aa == choice)
                     mainDraw2DImage(MAIN_MENU_PREF_RADIO_ON, tmpRect, null, false);
                  else
                     mainDraw2DImage(MAIN_MENU_PREF_RADIO_OFF, tmpRect, null, false);
               }
               if ((aa == 0) && portraitish)
               {
                  curRect.offset(0, itemSizeY + itemMargin - 8);
                  lineSpace += itemSizeY + itemMargin - 8;
               }
            }

            // exactly one row down
            choice = mainGameInstance.gameGetKlondikeRules(2) + 1;
            curRect.offset(0, itemSizeY + itemMargin);
            lineSpace += itemSizeY + itemMargin;
            for (aa = 0; aa < 3; aa++)
            {
               // The third build label goes at column 4, leaving a gap after the second; on small
               // screens it wraps to column 1. The hit rect reaches to columnX[aa + 3], matching
               // that layout.
               if (smallScreen && (aa == 2))
                  space = columnX[1];
               else if (aa >= 2)
                  space = columnX[aa + 2];
               else
                  space = columnX[aa];
               if (mainStrArray[numStrings] == null)
               {
                  strBuffer = mainStrings.getString(appStrings.APP_STR_KF_BUILD_HEADING + aa);
                  mainStrArray[numStrings] = new tools.platform.myString(mainGL.renderGL, strBuffer,
                      textSize, mainMenuTextColorHi);
               }
               else
                  mainStrArray[numStrings].setFontSize(textSize);
               mainStrPosX[numStrings] = MENU_SCALE_X(space);
               mainStrPosY[numStrings] = MENU_SCALE_Y(lineSpace);
               mainStrFontSize[numStrings] = (float)textSize * mainSetupScaleNum / mainSetupScaleDen;
               numStrings++;

               if (aa != 0)
               {
                  curRect.right = space;
                  curRect.left = curRect.right - itemSizeY;
                  MENU_SCALE_RECT(tmpRect, curRect);
                  mainMenuRects[MAIN_MENU_GAME_BUILD_ALT + aa - 1].copyRect(curRect);
                  mainMenuRects[MAIN_MENU_GAME_BUILD_ALT + aa - 1].right = columnX[aa + 3] - itemSizeY;

                  if (aa == choice)
                     mainDraw2DImage(MAIN_MENU_PREF_RADIO_ON, tmpRect, null, false);
                  else
                     mainDraw2DImage(MAIN_MENU_PREF_RADIO_OFF, tmpRect, null, false);
               }
               // Small screens break the build row after its first option.
               if (((aa == 0) && portraitish) || (smallScreen && (aa == 1)))
               {
                  curRect.offset(0, itemSizeY + itemMargin - 8);
                  lineSpace += itemSizeY + itemMargin - 8;
               }
            }

            // show game statistics in the lower left corner of the game area
            mainAnchorX = rect.left;
            if (mainSetupSmall || mainSetupPortrait)
               mainAnchorY = rect.bottom;

            // compute the game statistics strings
            if (mainSetupSuper && mainSetupPortrait)
               textSize = 24;
            else if (mainSetupSmall)
               textSize = 28;
            else
               textSize = 18;
            curRect.left = rect.left + itemBorder;
            // On portrait screens the block's top leaves five lines at 1.25 times the text size.
            // With 24-point text, that is 24*5*5/4 = 150 units above the bottom padding.
            if (mainSetupSmall)
               curRect.top = rect.bottom - itemBorder - 168;
            else if (mainSetupPortrait)
               curRect.top = rect.bottom - itemBorder - textSize * 5 * 5 / 4;
            else
               curRect.top = rect.top + itemBorder;

            // spacing of item lines
            if (mainSetupSmall && !mainSetupPortrait)
            {
               curRect.top += textSize * 25 / 10;
               curRect.right = curRect.left + textSize * 255 / 10;
               curRect.bottom = curRect.top + textSize * 38 / 10;
               flippedHeader = true;
            }
            else
            {
               curRect.right = curRect.left + textSize * 110 / 10;
               curRect.bottom = curRect.top + textSize * 63 / 10;
            }

            MENU_SCALE_RECT(tmpRect, curRect);
            mainMenuRects[MAIN_MENU_GAME_STATS].copyRect(curRect);

            // preparing for drawing statistics
            statsX = tmpRect.left;
            // statsY is one line below the block's top. Small screens convert the size to screen
            // units here, so both size values are already scaled. Elsewhere the integer size stays
            // in menu units and the float is scaled by the setup ratio. A nonzero statsTextSize
            // triggers drawing at the end of the method.
            statsY = tmpRect.top + MENU_SCALE_SIZE(textSize);
            if (mainSetupSmall)
            {
               statsTextSize = MENU_SCALE_SIZE(textSize);
               textFontSize = statsTextSize;
            }
            else
            {
               statsTextSize = textSize;
               textFontSize = (float)textSize * mainSetupScaleNum / mainSetupScaleDen;
            }

            mainAnchorX = rect.centerX();
         }

         // The Solitaire chooser shows seven game names fanned around a centre row, slots -3
         // through 3. While the list is scrolling, an eighth name slides in on the incoming side.
         // The list wraps around the full game list, and its scroll state lives in engine fields
         // across frames.
         if ((mainApp.app == appDef.APP_SOLITAIRE_FOREVER) && (mainMenuSelection == MAIN_MENU_CHOOSE))
         {
            // configure size & spacing of this submenu's strings
            if (mainSetupSmall)
            {
               // Small portrait screens shift the list far left (textOffset -320), leaving room
               // below for the preview and alternate name.
               textSize = 36;
               if (mainSetupPortrait)
                  textOffset = -320;
               else
                  textOffset = -40;
               itemSizeX = 300;
               itemMargin = 14;
               columnStep = 40;
            }
            else if (mainSetupSuper)
            {
               if (mainSetupPortrait)
               {
                  textSize = 36;
                  textOffset = -320;
               }
               else
               {
                  textSize = 30;
                  textOffset = 0;
               }
               itemSizeX = textSize * 10;
               itemMargin = 24;
               columnStep = 40;
            }
            else
            {
               textSize = 24;
               textOffset = 120;
               itemSizeX = textSize * 10;
               itemMargin = 20;
               columnStep = 30;
            }
            numItems = 7;
            itemSizeY = textSize;
            itemSize = numItems * (itemSizeY + itemMargin) - itemMargin;
            limitLevel = -1;

            // horizontal offsets of the game names, fanning out from the middle one
            nameOffsets[4] = columnStep;
            columnStep *= 4;
            columnStep = columnStep * 5 / 8;
            nameOffsets[0] = columnStep;
            columnStep = columnStep * 5 / 8;
            nameOffsets[1] = columnStep;
            columnStep = columnStep * 5 / 8;
            nameOffsets[2] = columnStep;
            columnStep = columnStep * 5 / 8;
            nameOffsets[3] = columnStep;
            nameOffsets[5] = nameOffsets[3] = nameOffsets[4] + nameOffsets[3];
            nameOffsets[6] = nameOffsets[2] = nameOffsets[3] + nameOffsets[2];
            nameOffsets[7] = nameOffsets[1] = nameOffsets[2] + nameOffsets[1];
            nameOffsets[8] = nameOffsets[0] = nameOffsets[1] + nameOffsets[0];

            // configure location & size of this submenu
            curRect.top = curRect.bottom + menuGap;
            if (mainSetupSmall)
            {
               if (mainSetupPortrait || isSmall)
                  curRect.top += itemMargin * 3 / 2;
            }
            curRect.bottom = curRect.top + itemSize + itemBorder + itemBorder;
            curRect.left = rect.centerX() - itemSizeX / 2 - itemBorder;
            // The panel shifts right by 32 units, one margin and half of textOffset. itemTextX and
            // itemTextY become the list's left edge and vertical centre. The panel is then cut
            // down to a band around the centre row, so only the current name sits inside it.
            curRect.left += 32 + itemMargin + textOffset / 2;
            curRect.right = curRect.left + itemSizeX + itemBorder + itemBorder;
            itemTextX = curRect.left;
            itemTextY = (curRect.bottom + curRect.top) / 2;
            curRect.top = itemTextY - itemSizeY / 2 - itemBorder;
            curRect.bottom = curRect.top + itemSizeY + itemBorder + itemBorder;
            MENU_SCALE_RECT(tmpRect, curRect);

            // transfer graphical menu dimensions to player's virtual port location
            mainDrawMenuRect(tmpRect);

            // The scroll thumb is anchored at the list's centre and can move half of screenWidth
            // either way. Dragging it gives a scroll speed proportional to how far it sits from
            // the centre: clamped to half the track, scaled to 0..240, then pushed 10 away from
            // zero. With half-track 112 and a displacement of 56: 56*240/112 + 10 = 130.
            itemMove = itemTextY;
            screenWidth = itemSize - 64;
            minSpeed = 10;
            maxSpeed = 250;
            // move the vertical scroll bar to this location
            if (mainSetupGameScrollOn && (mainMenuTrackIndex == MAIN_MENU_GAME_THUMB))
            {
               mainMenuTrackSpeed = mainMouseY - mainMenuTrackOffY;
               mainMenuTrackSpeed = MENU_UNSCALE_Y(mainMenuTrackSpeed);
               mainMenuTrackSpeed = itemMove - 32 - mainMenuTrackSpeed;
               if (mainMenuTrackSpeed < -(screenWidth / 2))
                  mainMenuTrackSpeed = -(screenWidth / 2);
               else if (mainMenuTrackSpeed > (screenWidth / 2))
                  mainMenuTrackSpeed = (screenWidth / 2);
               // thumbOffset keeps the clamped displacement so the thumb can be drawn where it was
               // dragged.
               thumbOffset = mainMenuTrackSpeed;
               mainMenuTrackSpeed = (mainMenuTrackSpeed * (maxSpeed - minSpeed)) / (screenWidth / 2);
               if (mainMenuTrackSpeed > 0)
                  mainMenuTrackSpeed += minSpeed;
               else if (mainMenuTrackSpeed < 0)
                  mainMenuTrackSpeed -= minSpeed;
            }
            else
            {
               thumbOffset = 0;
            }
            // Dragging the list itself changes the velocity by one for every 25 units moved (37 on
            // super screens). mainMenuTrackOffY then moves to the current pointer, so the next
            // frame measures only new motion. Velocity is clamped to ±5.
            if (mainMenuTrackIndex == MAIN_MENU_GAME_CONTENT)
            {
               if (mainSetupSuper)
                  itemMove = (mainMouseY - mainMenuTrackOffY) / 37;
               else
                  itemMove = (mainMouseY - mainMenuTrackOffY) / 25;
               if (itemMove != 0)
               {
                  mainMenuTrackVelocity -= itemMove;
                  mainMenuTrackOffY = mainMouseY;
                  if (mainMenuTrackVelocity > 5)
                     mainMenuTrackVelocity = 5;
                  else if (mainMenuTrackVelocity < -5)
                     mainMenuTrackVelocity = -5;
               }
            }

            // At most two ticks of scrolling run per frame, so a long stall cannot fling the list
            // several rows at once.
            ticks = mainCurTick - mainPrevTick;
            if (ticks > 2)
               ticks = 2;
            while (ticks-- > 0)
            {
               if (mainMenuTrackVelocity != 0)
               {
                  // Velocity feeds the wheel count and loses one each tick until it reaches zero.
                  mainMouseWheel += mainMenuTrackVelocity;
                  if (mainMenuTrackVelocity > 0)
                     mainMenuTrackVelocity--;
                  else if (mainMenuTrackVelocity < 0)
                     mainMenuTrackVelocity++;
               }

               if ((mainMenuGameScroll != 0) || (mainMenuTrackIndex == MAIN_MENU_GAME_THUMB)
                   || (mainMenuTrackIndex == MAIN_MENU_GAME_UP) || (mainMenuTrackIndex == MAIN_MENU_GAME_DOWN)
                   || (mainMouseWheel != 0))
               {
                  // Wheel input sets the speed opposite to its sign. More than one pending notch
                  // gives 250 per tick, exactly one gives 100. mainMenuGameScroll is the list's
                  // offset in thousandths of a row, so 250 per tick crosses a row in four ticks.
                  if (mainMouseWheel < -1)
                     mainMenuTrackSpeed = 250;
                  else if (mainMouseWheel > 1)
                     mainMenuTrackSpeed = -250;
                  else if (mainMouseWheel < 0)
                     mainMenuTrackSpeed = 100;
                  else if (mainMouseWheel > 0)
                     mainMenuTrackSpeed = -100;

                  // With no wheel input and no thumb drag, an already moving list keeps drifting
                  // at the minimum speed in its current direction.
                  if ((mainMenuTrackSpeed == 0) && (mainMenuTrackIndex != MAIN_MENU_GAME_THUMB))
                  {
                     if (mainMenuGameScroll > 0)
                        mainMenuTrackSpeed = minSpeed;
                     else if (mainMenuGameScroll < 0)
                        mainMenuTrackSpeed = -minSpeed;
                  }

                  // When only coasting, a step that would carry the offset across zero snaps it to
                  // zero instead, so the list settles exactly on a row.
                  if ((mainMouseWheel == 0) && (mainMenuTrackIndex != MAIN_MENU_GAME_THUMB)
                      && (mainMenuTrackIndex != MAIN_MENU_GAME_UP) && (mainMenuTrackIndex != MAIN_MENU_GAME_DOWN)
                      && ((mainMenuGameScroll >= 0) != ((mainMenuGameScroll + mainMenuTrackSpeed) >= 0)))
                     mainMenuGameScroll = 0;
                  else
                     mainMenuGameScroll += mainMenuTrackSpeed;

                  // A full row of positive offset makes the previous game current. A thumb drag
                  // keeps the remainder for smooth continuous motion; other input restarts at
                  // zero. The index wraps: with 100 games, 0 becomes 99. One pending wheel notch
                  // is consumed, and the first letter of the new current name is stored with the
                  // letter index reset to 0.
                  if (mainMenuGameScroll >= 1000)
                  {
                     if (mainMenuTrackIndex == MAIN_MENU_GAME_THUMB)
                        mainMenuGameScroll -= 1000;
                     else
                        mainMenuGameScroll = 0;

                     if (mainMouseWheel < 0)
                        mainMouseWheel++;
                     mainMenuGameCur--;
                     if (mainMenuGameCur < 0)
                        mainMenuGameCur += mainGames.listGetNumberOfGames();
                     mainMenuGameName = mainGames.listGetName(mainMenuGameCur, true, false);
                     mainMenuGameLetters[0] = mainMenuGameName[0];
                     mainMenuGameLetterIndex = 0;
                  }
                  else if (mainMenuGameScroll <= -1000)
                  {
                     // A full row of negative offset mirrors the case above, moving to the next
                     // game and wrapping past the end to 0.
                     if (mainMenuTrackIndex == MAIN_MENU_GAME_THUMB)
                        mainMenuGameScroll += 1000;
                     else
                        mainMenuGameScroll = 0;
                     if (mainMouseWheel > 0)
                        mainMouseWheel--;
                     mainMenuGameCur++;
                     if (mainMenuGameCur >= mainGames.listGetNumberOfGames())
                        mainMenuGameCur -= mainGames.listGetNumberOfGames();
                     mainMenuGameName = mainGames.listGetName(mainMenuGameCur, true, false);
                     mainMenuGameLetters[0] = mainMenuGameName[0];
                     mainMenuGameLetterIndex = 0;
                  }
               }
            }

            // draw the game name strings
            mainMenuRects[MAIN_MENU_GAME_CONTENT].copyRect(rect);
            // Touching anywhere in rect counts as a drag on the list content; the hit rect is
            // stored in menu units.
            MENU_UNSCALE_RECT(mainMenuRects[MAIN_MENU_GAME_CONTENT]);
            // The slots run from -3 to 3, and one extra slot is added on the side the scrolling
            // brings into view.
            rangeEnd = numItems / 2;
            rangeStart = -rangeEnd;

            // add the name scrolling into view
            if (mainMenuGameScroll > 0)
               rangeStart--;
            else if (mainMenuGameScroll < 0)
               rangeEnd++;

            // for each string to draw, configure size, spacing and location, then create a system string
            for (aa = rangeStart; aa <= rangeEnd; aa++)
            {
               // Each slot's x comes from the fan offsets. Rows above and below the centre are
               // pushed one extra margin away from it, setting the centre row apart.
               space = itemTextX + nameOffsets[aa + 4];
               lineSpace = itemTextY + (aa * (itemSizeY + itemMargin)) + textSize / 4;
               // The opacity for a slot at distance d from the centre is (4 - d)/4, shifted by a
               // quarter of the scroll fraction. At slot -2 with an offset of 500: 0.5 + 0.125 =
               // 0.625. The centre row loses up to a quarter as it scrolls either way. The alpha
               // is written into the shared low and high colour arrays.
               if (aa < 0)
               {
                  lineSpace -= itemMargin;
                  mainMenuTextColorLo[3] = 1.0f * (4 + aa) / 4;
                  mainMenuTextColorLo[3] += 0.25f * mainMenuGameScroll / 1000;
               }
               else if (aa > 0)
               {
                  lineSpace += itemMargin;
                  mainMenuTextColorLo[3] = 1.0f * (4 - aa) / 4;
                  mainMenuTextColorLo[3] -= 0.25f * mainMenuGameScroll / 1000;
               }
               else
               {
                  mainMenuTextColorLo[3] = 1.0f;
                  if (mainMenuGameScroll >= 0)
                     mainMenuTextColorLo[3] -= 0.25f * mainMenuGameScroll / 1000;
                  else
                     mainMenuTextColorLo[3] += 0.25f * mainMenuGameScroll / 1000;
               }
               mainMenuTextColorHi[3] = mainMenuTextColorLo[3];
               // While scrolling, each name is moved part of the way toward the neighbouring slot,
               // by the scroll fraction. An offset of 500 puts it halfway there. The extra slot
               // pulls the next slot up to ±4, which stays inside the nine nameOffsets entries.
               if (mainMenuGameScroll != 0)
               {
                  if (mainMenuGameScroll > 0)
                     nextSlot = aa + 1;
                  else
                     nextSlot = aa - 1;
                  nextX = itemTextX + nameOffsets[nextSlot + 4];
                  nextY = itemTextY + (nextSlot * (itemSizeY + itemMargin)) + textSize / 4;
                  if (nextSlot < 0)
                     nextY -= itemMargin;
                  else if (nextSlot > 0)
                     nextY += itemMargin;
                  if (mainMenuGameScroll < 0)
                  {
                     space += ((nextX - space) * (-mainMenuGameScroll)) / 1000;
                     lineSpace += ((nextY - lineSpace) * (-mainMenuGameScroll)) / 1000;
                  }
                  else
                  {
                     space += ((nextX - space) * (mainMenuGameScroll)) / 1000;
                     lineSpace += ((nextY - lineSpace) * (mainMenuGameScroll)) / 1000;
                  }
               }
               // The game index wraps in both directions, so the list is circular.
               choice = mainMenuGameCur + aa;
               if (choice < 0)
                  choice += mainGames.listGetNumberOfGames();
               else if (choice >= mainGames.listGetNumberOfGames())
                  choice -= mainGames.listGetNumberOfGames();
               strBuffer = mainGames.listGetName(choice, true, false);
               // The slot's string is created once and then given new text and size every frame,
               // because the name shown in a slot changes as the list scrolls.
               if (mainStrArray[numStrings] == null)
                  mainStrArray[numStrings] = new tools.platform.myString(mainGL.renderGL,
                      strBuffer, textSize);
               else
               {
                  mainStrArray[numStrings].setFontSize(textSize);
                  mainStrArray[numStrings].setString(strBuffer);
               }
               // Name hit rects exist only for the seven fixed slots, indexed 0..6. Unlike
               // mainMenuRects, they are stored after scaling, in screen coordinates.
               if ((aa >= (-numItems / 2)) && (aa <= (numItems / 2)))
               {
                  mainMenuNameRects[aa + 3].top = lineSpace - textSize;
                  mainMenuNameRects[aa + 3].left = space;
                  mainMenuNameRects[aa + 3].bottom = lineSpace + textSize / 2;
                  mainMenuNameRects[aa + 3].right = space + itemSizeX;
                  MENU_SCALE_RECT(tmpRect, mainMenuNameRects[aa + 3]);
                  mainMenuNameRects[aa + 3].copyRect(tmpRect);
               }
               // The text starts one text size to the right of the slot's x.
               space += textSize;
               space = MENU_SCALE_X(space);
               lineSpace = MENU_SCALE_Y(lineSpace);

               // freeLevel is taken from which of the mainGameFree prefixes the name matches. It
               // is -1 when registration is omitted or already acknowledged. The current game's
               // level goes into limitLevel and is passed to mainDrawAlphabet.
               if (mainSetupOmitRegister)
                  freeLevel = -1;
               else if (!mainRegAcknowledged)
               {
                  if ((strBuffer.StartsWith(mainGameFree1)) && (strBuffer.EndsWith(mainGameFree1)))
                     freeLevel = 1;
                  else if (strBuffer.StartsWith(mainGameFree2))
                     freeLevel = 2;
                  else if (strBuffer.StartsWith(mainGameFree3))
                     freeLevel = 3;
                  else if (strBuffer.StartsWith(mainGameFree3b))
                     freeLevel = 3;
                  else if (strBuffer.StartsWith(mainGameFree4))
                     freeLevel = 4;
                  else
                     freeLevel = 0;
               }
               else
                  freeLevel = -1;

               if (choice == mainMenuGameCur)
                  limitLevel = freeLevel;

               // The high colour marks only the centred name while the list is at rest.
               if ((aa == 0) && (mainMenuGameScroll == 0))
                  mainStrArray[numStrings].setFontColor(mainMenuTextColorHi);
               else
                  mainStrArray[numStrings].setFontColor(mainMenuTextColorLo);
               mainStrPosX[numStrings] = space;
               mainStrPosY[numStrings] = lineSpace;
               mainStrFontSize[numStrings] = (float)textSize * mainSetupScaleNum / mainSetupScaleDen;
               numStrings++;
            }
            // The shared colours return to full opacity so later text drawn with them is not
            // faded.
            mainMenuTextColorLo[3] = 1.0f;
            mainMenuTextColorHi[3] = 1.0f;

            // draw scroll indicator carets above and below the game names
            textAlign = (mainCurTick & 31) / 4 - 4;
            if (textAlign < 0)
               textAlign = -textAlign;
            textAlign += 8;
            space = itemTextX + nameOffsets[(numItems / 2) + 4] + itemSizeX / 2;
            space = MENU_SCALE_X(space);
            polyArray[0] = space;
            polyArray[2] = polyArray[0] - textAlign;
            polyArray[4] = polyArray[0] + textAlign;
            polyArray[6] = polyArray[0];
            lineSpace = itemTextY - ((numItems / 2 + 1) * (itemSizeY + itemMargin));
            lineSpace = MENU_SCALE_Y(lineSpace);
            polyArray[1] = polyArray[7] = lineSpace - textAlign;
            polyArray[3] = polyArray[5] = polyArray[1] + textAlign;
            mainGL.renderDrawPolyArray(polyArray, 4, mainMenuIndicatorColor, 0);
            lineSpace = itemTextY + ((numItems / 2 + 1) * (itemSizeY + itemMargin));
            lineSpace = MENU_SCALE_Y(lineSpace);
            polyArray[1] = polyArray[7] = lineSpace + textAlign;
            polyArray[3] = polyArray[5] = polyArray[1] - textAlign;
            mainGL.renderDrawPolyArray(polyArray, 4, mainMenuIndicatorColor, 0);

            // configure variables for up and down buttons
            itemSizeY = 64;
            curRect.bottom = itemTextY - itemBorder - (itemBorder - 6);
            if (mainSetupSmall)
               curRect.left = itemTextX + itemSizeX * 12 / 8;
            else
               curRect.left = itemTextX + itemSizeX * 11 / 8;
            curRect.top = curRect.bottom - itemSizeY;
            curRect.right = curRect.left + itemSizeY;

            // save rect of up button
            headRect.copyRect(curRect);
            mainDoSpring(MAIN_MENU_GAME_UP, curRect);
            MENU_SCALE_RECT(tmpRect, curRect);
            mainMenuRects[MAIN_MENU_GAME_UP].copyRect(curRect);
            // draw the up button only when it's needed
            if (!mainApp.touchUI && !mainSetupSmall)
               mainDraw2DImage(MAIN_MENU_GAME_UP, tmpRect, null, false);

            // compute down button
            curRect.copyRect(headRect);
            curRect.top = itemTextY + itemBorder + (itemBorder - 6) + 2;
            curRect.bottom = curRect.top + itemSizeY;

            // save rect of down button
            headRect.copyRect(curRect);
            mainDoSpring(MAIN_MENU_GAME_DOWN, curRect);
            MENU_SCALE_RECT(tmpRect, curRect);
            mainMenuRects[MAIN_MENU_GAME_DOWN].copyRect(curRect);
            // draw the down button only when needed
            if (!mainApp.touchUI && !mainSetupSmall)
               mainDraw2DImage(MAIN_MENU_GAME_DOWN, tmpRect, null, false);

            curRect.copyRect(headRect);

            if (isSmall)
            {
               mainAnchorX = rect.left;
               mainAnchorY = rect.bottom;
            }
            if (isSmall)
            {
               mainAnchorX = rect.left;
               mainAnchorY = rect.bottom;
            }

            // determine the rectangle location and size of the previews of the currently selected game name
            if (mainSetupSmall && mainSetupPortrait)
               textOffset = -218;
            else if (mainSetupSmall && !mainSetupPortrait)
               textOffset = 200;

            // The preview area for the current game's first letter sits below the list by default.
            // isSmall layouts instead pin a square to the lower-left corner: 256 units when rect
            // is under 380 tall, otherwise 320.
            curRect.top = itemTextY + itemSize / 2 + itemBorder + itemBorder * 2;
            curRect.left = itemTextX - itemSizeX / 2 - 64 - itemMargin - textOffset - itemBorder * 2;
            if (isSmall)
            {
               curRect.bottom = rect.bottom - 12;
               curRect.left = rect.left + 12;
               if (rect.height() < 380)
               {
                  curRect.top = curRect.bottom - 256;
                  curRect.right = curRect.left + 256;
               }
               else
               {
                  curRect.top = curRect.bottom - 320;
                  curRect.right = curRect.left + 320;
               }
            }
            else if (mainSetupSmall && mainSetupPortrait)
            {
               curRect.top += itemMargin * 2;
               curRect.bottom = curRect.top + 96;
               curRect.right = curRect.left + 768;
            }
            else if (mainSetupSmall && !mainSetupPortrait)
            {
               curRect.bottom = curRect.top + 112;
               curRect.right = curRect.left + 896;
            }
            else
            {
               curRect.bottom = curRect.top + 64;
               curRect.right = curRect.left + 512;
            }
            MENU_SCALE_RECT(tmpRect, curRect);

            // draw the preview of the game just selected
            mainMenuRects[MAIN_MENU_GAME_LETTERS].copyRect(curRect);
            if (mainApp.app != appDef.APP_KLONDIKE_FOREVER)
               mainDrawAlphabet(tmpRect, mainMenuGameLetters[0], limitLevel);

            if (isSmall)
            {
               if ((mainSetupSmall || mainSetupSuper) && !mainSetupPortrait)
               {
                  mainAnchorX = rect.left;
                  mainAnchorY = rect.top;
                  curRect.top = rect.top + 24;
                  curRect.left = rect.left + 24;
               }
               else if (mainSetupSuper)
               {
                  curRect.top -= 96;
                  curRect.left = curRect.right + 64;
               }
               else
               {
                  curRect.top += 18;
                  curRect.left = curRect.right + 18;
               }
            }
            else
            {
               curRect.top = itemTextY - itemSize / 2 - 20;
               curRect.left = itemTextX - itemSizeX / 2 - 64 - itemMargin - textOffset - 28;

               if (mainSetupSmall && mainSetupPortrait)
               {
                  curRect.top += 550;
                  curRect.left += 268;
               }
               else if (mainSetupSmall && !mainSetupPortrait)
               {
                  curRect.top -= 120;
                  curRect.left += 14;
               }
            }
            curRect.bottom = curRect.top + 256;
            curRect.right = curRect.left + 256;
            MENU_SCALE_RECT(tmpRect, curRect);

            // Only the non-flipping layout shows the alternate game name, 0.8 text sizes below the
            // preview's top. A nonzero textSizeSmall triggers it at the end of the method. On
            // super screens its size scales with the setup width up to 18, so a width of 480 gives
            // 13.5.
            if (!flippingHeader)
            {
               akaStart = tmpRect.left;
               akaTop = tmpRect.top + textSize * 4 / 5;
               if (mainSetupSuper)
               {
                  textSizeSmall = 18;
                  fontScaleSmall = 18.0f * mainSetupWidth / 640;
                  if (fontScaleSmall > 18.0f)
                     fontScaleSmall = 18.0f;
               }
               else if (isSmall)
               {
                  textSizeSmall = 14;
                  fontScaleSmall = 14;
               }
               else
               {
                  textSizeSmall = 18;
                  fontScaleSmall = 18.0f * mainSetupScaleNum / mainSetupScaleDen;
               }
            }

            if (mainSetupSuper && mainSetupPortrait)
               textSize = 22;
            else if (mainSetupSuper)
               textSize = 20;
            else if (mainSetupSmall)
               textSize = 24;
            else
               textSize = 18;

            // The statistics block position depends on the layout. The flipping layout moves it by
            // a fixed amount per screen type, and the block is 12 text sizes wide and 6.3 tall.
            if (mainSetupSuper && mainSetupPortrait)
            {
               curRect.top -= 64;
               curRect.left -= 352;
            }
            else if (isSmall)
            {
               curRect.top = curRect.top;
               curRect.left = curRect.left;
            }
            else if (flippingHeader)
            {
               if (mainSetupSmall && mainSetupPortrait)
                  curRect.top -= 640;
               else if (mainSetupSmall && !mainSetupPortrait)
                  curRect.top -= 40;
               else
                  curRect.top += 220;
            }
            else if (mainSetupSmall && mainSetupPortrait)
               curRect.left -= 260;
            else if (mainSetupSmall && !mainSetupPortrait)
               curRect.top += 300;
            else
               curRect.top += 220;
            curRect.right = curRect.left + textSize * 120 / 10;
            curRect.bottom = curRect.top + textSize * 63 / 10;
            MENU_SCALE_RECT(tmpRect, curRect);
            mainMenuRects[MAIN_MENU_GAME_STATS].copyRect(curRect);

            // preparing for drawing statistics
            statsX = tmpRect.left;
            statsY = tmpRect.top + MENU_SCALE_SIZE(textSize);
            if (mainSetupSmall)
            {
               statsTextSize = MENU_SCALE_SIZE(textSize);
               textFontSize = statsTextSize;
            }
            else
            {
               statsTextSize = textSize;
               textFontSize = (float)textSize * mainSetupScaleNum / mainSetupScaleDen;
            }

            // compute the rectangle location and size of the vertical game scroll
            if (mainSetupGameScrollOn)
            {
               itemTextX += itemSizeX * 11 / 8;
               itemTextX += 128;
               itemSizeX = 64;
               itemSizeY = 64;
               screenWidth = itemSize - 64;
               itemMove = itemTextY;
               curRect.top = itemMove - screenWidth / 2;
               curRect.bottom = curRect.top + screenWidth;
               curRect.left = itemTextX - 4;
               curRect.right = itemTextX + 4;
               MENU_SCALE_RECT(tmpRect, curRect);

               // move the scroll to the right if it would be too close to the edge
               if (tmpRect.right >= (rect.right - 48))
               {
                  itemTextX += 500;
                  curRect.offset(500, 0);
                  MENU_SCALE_RECT(tmpRect, curRect);
                  mainMenuRects[MAIN_MENU_GAME_SCROLL].copyRect(curRect);
               }
               else
               {
                  mainMenuRects[MAIN_MENU_GAME_SCROLL].copyRect(curRect);
                  mainDraw2DImage(MAIN_MENU_GAME_SCROLL, tmpRect, null, false);
               }
               // The thumb is drawn at the list centre minus thumbOffset, which places it where
               // the pointer dragged it.
               itemMove -= thumbOffset;
               curRect.top = itemMove - itemSizeY / 2;
               curRect.bottom = curRect.top + itemSizeY;
               curRect.left = itemTextX - itemSizeX / 2;
               curRect.right = curRect.left + itemSizeX;
               MENU_SCALE_RECT(tmpRect, curRect);
               mainMenuRects[MAIN_MENU_GAME_THUMB].copyRect(curRect);
               mainDraw2DImage(MAIN_MENU_GAME_THUMB, tmpRect, null, false);
            }
         }

         // The card-backs panel holds three back buttons and three card size buttons, then an
         // animation checklist in a panel of its own. The back buttons keep a fixed
         // width-to-height ratio rounded to nearest, so with a height of 128 the width is (128*140
         // + 98)/196 = 91. Three backs with 20-unit gaps span 313 units; landscape adds 468 for
         // the sizes on the same row.
         if ((!mainSetupOmitCardBacks) && (mainMenuSelection == MAIN_MENU_CARD_BACKS))
         {
            // size of the card back buttons
            itemSizeY = 128;
            itemSizeX = (itemSizeY * 140 + (196 / 2)) / 196;
            itemMargin = 20;
            numItems = 3;

            // width of all back buttons
            itemSize = numItems * (itemSizeX + itemMargin) - itemMargin;
            // extra width if the card sizes go on the same row
            if (!mainSetupPortrait)
               itemSize += itemSizeY * 3 + 24 + 60;
            curRect.top = curRect.bottom + menuGap;
            curRect.bottom = curRect.top + itemSizeY + itemBorder + itemBorder;
            curRect.left = rect.centerX() - itemSize / 2 - itemBorder;
            curRect.right = curRect.left + itemSize + itemBorder + itemBorder;
            menuBottom = curRect.bottom;

            MENU_SCALE_RECT(tmpRect, curRect);
            mainDrawMenuRect(tmpRect);

            curRect.top = (curRect.bottom + curRect.top) / 2 - itemSizeY / 2;
            curRect.bottom = curRect.top + itemSizeY;

            curRect.left = (curRect.right + curRect.left) / 2 - itemSize / 2;
            curRect.right = curRect.left + itemSizeX;

            // get current game back
            choice = engineGameCurBack;

            // Stored back values 0..2 map to the three back buttons; any other value leaves all
            // three dimmed.
            if (choice == 0)
               choice = MAIN_MENU_BACK_AIR;
            else if (choice == 1)
               choice = MAIN_MENU_BACK_FIRE;
            else if (choice == 2)
               choice = MAIN_MENU_BACK_WATER;
            else
               choice = -1;

            // draw the 3 types of back buttons
            for (aa = MAIN_MENU_BACK_AIR; aa < MAIN_MENU_BACK_AIR + numItems; aa++)
            {
               MENU_SCALE_RECT(tmpRect, curRect);
               mainMenuRects[aa].copyRect(curRect);
               if (aa == choice)
                  mainDraw2DImage(aa, tmpRect, null, false);
               else
                  mainDraw2DImage(aa, tmpRect, mainColorDimIcon, false);

               curRect.left += itemSizeX + itemMargin;
               curRect.right += itemSizeX + itemMargin;
            }
            // Stepping back one place leaves curRect.right at the last back button's right edge,
            // where the landscape size buttons start 60 units further on.
            curRect.right -= itemSizeX + itemMargin;

            // card size buttons
            numItems = 3;
            itemSizeX = itemSizeY;
            itemMargin = 12;

            // Portrait gives the size buttons their own panel below; landscape continues them on
            // the same row as the backs.
            if (mainSetupPortrait)
            {
               // total width of all normal, large, and jumbo buttons
               itemSize = numItems * (itemSizeX + itemMargin) - itemMargin;
               curRect.top = menuBottom + menuGap + (128 - itemSizeY) / 2;
               curRect.bottom = curRect.top + itemSizeY + itemBorder + itemBorder;
               curRect.left = rect.centerX() - itemSize / 2 - itemBorder;
               curRect.right = curRect.left + itemSize + itemBorder + itemBorder;
               menuBottom = curRect.bottom;

               MENU_SCALE_RECT(tmpRect, curRect);
               mainDrawMenuRect(tmpRect);

               curRect.top = (curRect.bottom + curRect.top) / 2 - itemSizeY / 2;
               curRect.bottom = curRect.top + itemSizeY;

               curRect.left = (curRect.right + curRect.left) / 2 - itemSize / 2;
               curRect.right = curRect.left + itemSizeX;
            }
            else
            {
               curRect.top += (128 - itemSizeY) / 2;
               curRect.bottom = curRect.top + itemSizeY;
               curRect.left = curRect.right + 60;
               curRect.right = curRect.left + itemSizeX;
            }

            // get current game front size
            choice = engineGameCurFront;

            // pick which one to highlight based on current game setting
            if (choice == 0)
               choice = MAIN_MENU_FRONT_NORMAL;
            else if (choice == 1)
               choice = MAIN_MENU_FRONT_LARGE;
            else if (choice == 2)
               choice = MAIN_MENU_FRONT_BIGGER;
            else
               choice = -1;

            for (aa = MAIN_MENU_FRONT_NORMAL; aa < MAIN_MENU_FRONT_NORMAL + numItems; aa++)
            {
               MENU_SCALE_RECT(tmpRect, curRect);
               mainMenuRects[aa].copyRect(curRect);
               if (aa == choice)
                  mainDraw2DImage(aa, tmpRect, null, false);
               else
                  mainDraw2DImage(aa, tmpRect, mainColorDimIcon, false);

               curRect.left += itemSizeX + itemMargin;
               curRect.right += itemSizeX + itemMargin;
            }

            // two columns unless the screen is narrow
            if (extraColumn && mainSetupPortrait)
               twoColumns = false;
            else
               twoColumns = true;

            // determine size of strings & icons
            if (mainSetupSmall)
            {
               textSize = 36;
               textAlign = 24;
               itemSizeX = 96 - textAlign;
               itemSizeY = 96;
               itemMargin = -24;
               textOffset = 6;
            }
            else if (mainSetupSuper)
            {
               textSize = 36;
               textAlign = 16;
               itemSizeX = 64 - textAlign;
               itemSizeY = 64;
               itemMargin = 0;
               textOffset = 8;
            }
            else
            {
               textSize = 24;
               textAlign = 16;
               itemSizeX = 64 - textAlign;
               itemSizeY = 64;
               itemMargin = -16;
               textOffset = 4;
            }

            // animation options
            numItems = 5;
            // Five entries in two columns give (5+1)/2 = 3 rows. Limited options in a single
            // column drop one row, because entry 3 is hidden.
            if (twoColumns)
               rowsPerColumn = (numItems + 1) / 2;
            else
               rowsPerColumn = numItems;
            if (mainSetupLimitedOptions && !twoColumns)
               itemSize = (rowsPerColumn - 1) * (itemSizeY + itemMargin) - itemMargin;
            else
               itemSize = rowsPerColumn * (itemSizeY + itemMargin) - itemMargin;

            limitWidth = 0;
            // The widest shown label sets the column width, which also includes the checkbox and
            // the text offset. Two columns add a 64-unit gap between them.
            for (aa = 0; aa < numItems; aa++)
            {
               if (!mainSetupLimitedOptions || (aa != 3))
               {
                  if (mainStrArray[numStrings + aa] == null)
                  {
                     strBuffer = mainStrings.getString(appStrings.APP_STR_ANIM_HEADING + aa);
                     mainStrArray[numStrings + aa] = new tools.platform.myString(mainGL.renderGL,
                         strBuffer, textSize);
                  }
                  else
                     mainStrArray[numStrings + aa].setFontSize(textSize);
                  space = mainStrArray[numStrings + aa].getWidth(false);
                  if (space > limitWidth)
                     limitWidth = space;
               }
            }
            limitWidth += itemSizeX + textOffset;
            if (twoColumns)
               totalWidth = limitWidth * 2 + 64;
            else
               totalWidth = limitWidth;

            // The panel's padding is reduced by three quarters of textAlign (12 units when
            // textAlign is 16) while its rect is computed, then restored for the sections that
            // follow.
            itemBorder -= textAlign * 6 / 8;
            curRect.top = menuBottom + menuGap;
            curRect.bottom = curRect.top + itemSize + itemBorder + itemBorder;
            curRect.left = rect.centerX() - totalWidth / 2 - itemBorder;
            curRect.right = curRect.left + totalWidth + itemBorder + itemBorder;
            itemBorder += textAlign * 6 / 8;
            MENU_SCALE_RECT(tmpRect, curRect);
            mainDrawMenuRect(tmpRect);

            curRect.top = (curRect.bottom + curRect.top) / 2 - itemSize / 2;
            curRect.bottom = curRect.top + itemSizeY;
            curRect.left = (curRect.right + curRect.left) / 2 - totalWidth / 2;
            curRect.right = curRect.left + itemSizeX;
            // Entries go down the column. At the start of the second column, x moves over one
            // column plus the gap and y rewinds to the first row.
            for (aa = 0; aa < numItems; aa++)
            {
               if (twoColumns && (aa == rowsPerColumn))
               {
                  curRect.left += limitWidth + 64;
                  curRect.right += limitWidth + 64;
                  curRect.top -= (itemSizeY + itemMargin) * (rowsPerColumn - 1);
                  curRect.bottom -= (itemSizeY + itemMargin) * (rowsPerColumn - 1);
               }
               // The drawn checkbox is widened to the left by textAlign, for drawing only; the hit
               // rect keeps the unwidened edge.
               curRect.left -= textAlign;
               MENU_SCALE_RECT(tmpRect, curRect);
               curRect.left += textAlign;

               // create the mouse boundary
               mainMenuRects[MAIN_MENU_ANIMATE_HEADING + aa].copyRect(curRect);
               // The hit rect spans the column width. Half of the row margin is added above and
               // below; because the margin is negative here, the rect shrinks instead. With
               // 64-unit rows and a margin of -16, rows step 48 apart and each hit rect is 48
               // tall, so neighbours meet without overlap.
               mainMenuRects[MAIN_MENU_ANIMATE_HEADING + aa].right = mainMenuRects[MAIN_MENU_ANIMATE_HEADING + aa].left
                   + limitWidth;
               mainMenuRects[MAIN_MENU_ANIMATE_HEADING + aa].top -= itemMargin / 2;
               mainMenuRects[MAIN_MENU_ANIMATE_HEADING + aa].bottom += itemMargin / 2;
               if (!mainSetupLimitedOptions || (aa != 3))
               {
                  if (mainStrArray[numStrings] == null)
                  {
                     strBuffer = mainStrings.getString(appStrings.APP_STR_ANIM_HEADING + aa);
                     mainStrArray[numStrings] = new tools.platform.myString(mainGL.renderGL,
                         strBuffer, textSize, mainMenuTextColorHi);
                  }
                  // create on/off checkboxes
                  if (aa > 0)
                  {
                     if (mainGameInstance.gameGetAnimationOn(aa - 1))
                        mainDraw2DImage(MAIN_MENU_PREF_CHECK_ON, tmpRect, null, false);
                     else
                        mainDraw2DImage(MAIN_MENU_PREF_CHECK_OFF, tmpRect, null, false);
                  }

                  // the heading is centered over both columns
                  if (twoColumns && (aa == 0))
                  {
                     space = mainStrArray[numStrings].getWidth(false);
                     space = (rect.width() - space) / 2;
                  }
                  else
                     space = curRect.right + textOffset;
                  lineSpace = (curRect.bottom + curRect.top) / 2 + textSize / 3;
                  mainStrPosX[numStrings] = MENU_SCALE_X(space);
                  mainStrPosY[numStrings] = MENU_SCALE_Y(lineSpace);
                  mainStrFontSize[numStrings] = (float)textSize * mainSetupScaleNum / mainSetupScaleDen;
                  curRect.top += itemSizeY + itemMargin;
                  curRect.bottom += itemSizeY + itemMargin;
               }
               else if (mainStrArray[numStrings] != null)
               {
                  mainStrArray[numStrings].dispose();
                  mainStrArray[numStrings] = null;
               }
               numStrings++;
            }
         }

         // The preferences checklist. When card backs are omitted, the card-backs selection also
         // opens it, preceded by a combined row of backs, animation options and sizes.
         if ((mainMenuSelection == MAIN_MENU_PREFS) || (mainSetupOmitCardBacks && (mainMenuSelection == MAIN_MENU_CARD_BACKS)))
         {
            // With card backs present, the five animation slots belong to the card-backs view.
            // They are released and skipped, so the preference strings occupy the same slot
            // numbers they would follow that view with.
            if (!mainSetupOmitCardBacks)
            {
               menuBottom = curRect.bottom;
               // the animation strings belong to the card backs submenu
               for (aa = 0; aa < 5; aa++)
               {
                  if (mainStrArray[numStrings] != null)
                  {
                     mainStrArray[numStrings].dispose();
                     mainStrArray[numStrings] = null;
                  }
                  numStrings++;
               }
            }
            else
            {
               textSize = 18;
               numItems = 5;
               textAlign = 32;
               labelWidth = 0;
               for (aa = 0; aa < numItems; aa++)
               {
                  if (!mainSetupLimitedOptions || (aa != 3))
                  {
                     if (mainStrArray[numStrings + aa] == null)
                     {
                        strBuffer = mainStrings.getString(appStrings.APP_STR_ANIM_HEADING + aa);
                        mainStrArray[numStrings + aa] = new tools.platform.myString(mainGL.renderGL,
                            strBuffer, textSize, mainMenuTextColorHi);
                     }
                     else
                        mainStrArray[numStrings + aa].setFontSize(textSize);
                     space = mainStrArray[numStrings + aa].getWidth(false);
                     if (space > labelWidth)
                        labelWidth = space;
                  }
               }
               labelWidth += textAlign;

               // size the card buttons by the shape of the play area
               itemSize = mainPlayBounds.width();
               if (itemSize > 800)
                  itemSize += itemSize - 800;
               itemSize = itemSize * 1000 / mainPlayBounds.height();
               itemSizeY = 32 * (itemSize - 1333) / 167 + 96;
               if (itemSizeY < 96)
                  itemSizeY = 96;
               else if (itemSizeY > 128)
                  itemSizeY = 128;
               itemSizeX = (itemSizeY * 140 + (196 / 2)) / 196;
               itemMargin = 20;
               numItems = 3;
               itemSize = numItems * (itemSizeX + itemMargin) - itemMargin + 50 + labelWidth;
               itemSize += itemSizeY * 3 + 16 + 50;
               curRect.top = curRect.bottom + menuGap;
               // The panel is at least 112 units tall so the five-line animation list fits beside
               // shorter back buttons.
               if (itemSizeY < 112)
                  curRect.bottom = curRect.top + 112 + itemBorder + itemBorder;
               else
                  curRect.bottom = curRect.top + itemSizeY + itemBorder + itemBorder;
               curRect.left = rect.centerX() - itemSize / 2;
               curRect.right = curRect.left + itemSize + itemBorder + itemBorder;
               menuBottom = curRect.bottom;
               MENU_SCALE_RECT(tmpRect, curRect);
               mainDrawMenuRect(tmpRect);

               curRect.top = (curRect.bottom + curRect.top) / 2 - itemSizeY / 2;
               curRect.bottom = curRect.top + itemSizeY;
               curRect.left = (curRect.right + curRect.left) / 2 - itemSize / 2;
               curRect.right = curRect.left + itemSizeX;
               rangeStart = curRect.top;

               // get current game back
               choice = engineGameCurBack;
               if (choice == 0)
                  choice = MAIN_MENU_BACK_AIR;
               else if (choice == 1)
                  choice = MAIN_MENU_BACK_FIRE;
               else if (choice == 2)
                  choice = MAIN_MENU_BACK_WATER;
               else
                  choice = -1;

               for (aa = MAIN_MENU_BACK_AIR; aa < MAIN_MENU_BACK_AIR + numItems; aa++)
               {
                  MENU_SCALE_RECT(tmpRect, curRect);
                  mainMenuRects[aa].copyRect(curRect);
                  if (aa == choice)
                     mainDraw2DImage(aa, tmpRect, null, false);
                  else
                     mainDraw2DImage(aa, tmpRect, mainColorDimIcon, false);

                  curRect.left += itemSizeX + itemMargin;
                  curRect.right += itemSizeX + itemMargin;
               }

               // animation options next to the card backs
               numItems = 5;
               // labelWidth drops back to the widest label alone; the checkbox widths are handled
               // separately below.
               labelWidth -= textAlign;
               space = curRect.left + 50;
               lineSpace = curRect.top + textSize * 3 / 4;
               // The first line's baseline is raised by half the difference between 112 and the
               // button height, matching the panel's minimum height.
               lineSpace -= (112 - itemSizeY) / 2;
               for (aa = 0; aa < numItems; aa++)
               {
                  if (!mainSetupLimitedOptions || (aa != 3))
                  {
                     // Each checkbox is a textAlign-sized square whose bottom sits 10 below the
                     // baseline, ending one unit before the label. Its hit rect is widened across
                     // the label.
                     curRect.bottom = lineSpace + 10;
                     curRect.right = space - 1;
                     curRect.top = curRect.bottom - textAlign;
                     curRect.left = curRect.right - textAlign;
                     MENU_SCALE_RECT(tmpRect, curRect);
                     mainMenuRects[MAIN_MENU_ANIMATE_HEADING + aa].copyRect(curRect);
                     mainMenuRects[MAIN_MENU_ANIMATE_HEADING + aa].right += 8 + labelWidth;
                     mainMenuRects[MAIN_MENU_ANIMATE_HEADING + aa].top += 4;
                     mainMenuRects[MAIN_MENU_ANIMATE_HEADING + aa].offset(0, -4);
                     if (aa > 0)
                     {
                        if (mainGameInstance.gameGetAnimationOn(aa - 1))
                           mainDraw2DImage(MAIN_MENU_HELP_CHECK_ON, tmpRect, null, false);
                        else
                           mainDraw2DImage(MAIN_MENU_HELP_CHECK_OFF, tmpRect, null, false);
                     }
                     mainStrPosX[numStrings] = MENU_SCALE_X(space);
                     mainStrPosY[numStrings] = MENU_SCALE_Y(lineSpace);
                     mainStrFontSize[numStrings] = (float)textSize * mainSetupScaleNum / mainSetupScaleDen;
                     // Lines step 1.4 text sizes apart: 25 units at size 18.
                     lineSpace += textSize * 140 / 100;
                  }
                  numStrings++;
               }

               // card size buttons
               rangeStart -= (112 - itemSizeY) / 2;
               numItems = 3;
               itemSizeX = itemSizeY;
               itemMargin = 8;
               curRect.top = rangeStart - 8 + (128 - itemSizeY) / 2;
               curRect.bottom = curRect.top + itemSizeY;
               curRect.left = curRect.right + labelWidth + 50;
               curRect.right = curRect.left + itemSizeX;

               // get current game front size
               choice = engineGameCurFront;
               if (choice == 0)
                  choice = MAIN_MENU_FRONT_NORMAL;
               else if (choice == 1)
                  choice = MAIN_MENU_FRONT_LARGE;
               else if (choice == 2)
                  choice = MAIN_MENU_FRONT_BIGGER;
               else
                  choice = -1;

               for (aa = MAIN_MENU_FRONT_NORMAL; aa < MAIN_MENU_FRONT_NORMAL + numItems; aa++)
               {
                  MENU_SCALE_RECT(tmpRect, curRect);
                  mainMenuRects[aa].copyRect(curRect);
                  if (aa == choice)
                     mainDraw2DImage(aa, tmpRect, null, false);
                  else
                     mainDraw2DImage(aa, tmpRect, mainColorDimIcon, false);

                  curRect.left += itemSizeX + itemMargin;
                  curRect.right += itemSizeX + itemMargin;
               }
            }

            // dual column mode unless the screen is narrow
            if (extraColumn && (mainSetupPortrait || mainSetupLimitedOptions))
               twoColumns = false;
            else
               twoColumns = true;

            // determine size of strings & icons
            if (mainSetupSmall)
            {
               textSize = 36;
               textAlign = 24;
               itemSizeX = 96 - textAlign;
               itemSizeY = 96;
               itemMargin = -24;
               textOffset = 6;
            }
            else if (!mainSetupOmitCardBacks)
            {
               if (mainSetupSuper)
               {
                  if (mainSetupPortrait)
                  {
                     textSize = 36;
                     textAlign = 16;
                     itemSizeX = 64 - textAlign;
                     itemSizeY = 64;
                     itemMargin = 0;
                     textOffset = 8;
                  }
                  else
                  {
                     textSize = 28;
                     textAlign = 16;
                     itemSizeX = 64 - textAlign;
                     itemSizeY = 64;
                     itemMargin = -8;
                     textOffset = 6;
                  }
               }
               else
               {
                  textSize = 24;
                  textAlign = 16;
                  itemSizeX = 64 - textAlign;
                  itemSizeY = 64;
                  itemMargin = -16;
                  textOffset = 4;
               }
            }
            else
            {
               textSize = 18;
               textAlign = 12;
               itemSizeX = 48 - textAlign;
               itemSizeY = 48;
               itemMargin = -12;
               textOffset = 3;
            }

            // figure out how many buttons to display
            numItems = 10;
            if (twoColumns)
               firstColumnRows = (numItems + 1) / 2;
            else if (mainApp.touchUI || mainSetupSmall)
               firstColumnRows = numItems - 1;
            else
               firstColumnRows = numItems;
            if (mainSetupLimitedOptions)
            {
               rowsPerColumn = 5;
               if (mainApp.touchUI || mainSetupSmall)
                  rowsPerColumn--;
               if (twoColumns)
                  rowsPerColumn--;
            }
            else
               rowsPerColumn = firstColumnRows;

            itemSize = rowsPerColumn * (itemSizeY + itemMargin) - itemMargin;

            // clear out the width computations for the strings
            limitWidth = secondWidth = 0;
            for (aa = 0; aa < numItems; aa++)
            {
               showItem = true;
               // Limited options show only five preferences; touch or small screens also hide the
               // touch-interface preference.
               if (mainSetupLimitedOptions && (aa != gameEngine.GAME_PREF_EASY)
                       && (aa != gameEngine.GAME_PREF_FLIP_ANIMATION) && (aa != gameEngine.GAME_PREF_FRAME_CARDS)
                       && (aa != gameEngine.GAME_PREF_MUTE_ON) && (aa != gameEngine.GAME_PREF_TOUCH_UI))
                  showItem = false;
               else if (mainApp.touchUI || mainSetupSmall)
               {
                  if (aa == gameEngine.GAME_PREF_TOUCH_UI)
                     showItem = false;
               }

               if (showItem)
               {
                  // The label source depends on layout (a novice label, short labels for small
                  // two-column screens), so existing strings get setString every frame as well as
                  // a size update.
                  if (mainSetupLimitedOptions && (aa == 0))
                     strBuffer = mainStrings.getString(appStrings.APP_STR_OPTS_NOVICE_MODE);
                  else if (mainSetupSmall && twoColumns)
                     strBuffer = mainStrings.getString(appStrings.APP_STR_OPTS_SHORT_RELAX_RULES + aa);
                  else
                     strBuffer = mainStrings.getString(appStrings.APP_STR_OPTS_RELAX_RULES + aa);
                  if (mainStrArray[numStrings + aa] == null)
                     mainStrArray[numStrings + aa] = new tools.platform.myString(mainGL.renderGL,
                         strBuffer, textSize, mainMenuTextColorHi);
                  else
                  {
                     mainStrArray[numStrings + aa].setFontSize(textSize);
                     mainStrArray[numStrings + aa].setString(strBuffer);
                  }
                  space = mainStrArray[numStrings + aa].getWidth(false);
                  // Entries before firstColumnRows set the first column's width; the rest set the
                  // second's.
                  if (aa < firstColumnRows)
                  {
                     if (space > limitWidth)
                        limitWidth = space;
                  }
                  else
                  {
                     if (space > secondWidth)
                        secondWidth = space;
                  }
               }
               else
               {
                  if (mainStrArray[numStrings + aa] != null)
                  {
                     mainStrArray[numStrings + aa].dispose();
                     mainStrArray[numStrings + aa] = null;
                  }
               }
            }
            limitWidth += itemSizeX + textOffset;
            secondWidth += itemSizeX + textOffset;

            if (twoColumns)
               totalWidth = limitWidth + secondWidth + 64;
            else
               totalWidth = limitWidth;

            itemBorder -= textAlign * 6 / 8;
            curRect.top = menuBottom + menuGap;
            curRect.bottom = curRect.top + itemSize + itemBorder + itemBorder;
            curRect.left = rect.centerX() - totalWidth / 2 - itemBorder;
            curRect.right = curRect.left + totalWidth + itemBorder + itemBorder;
            itemBorder += textAlign * 6 / 8;
            MENU_SCALE_RECT(tmpRect, curRect);
            mainDrawMenuRect(tmpRect);
            menuBottom = curRect.bottom;

            curRect.top = (curRect.bottom + curRect.top) / 2 - itemSize / 2;
            curRect.bottom = curRect.top + itemSizeY;
            curRect.left = (curRect.right + curRect.left) / 2 - totalWidth / 2;
            curRect.right = curRect.left + itemSizeX;
            for (aa = 0; aa < numItems; aa++)
            {
               // At the first entry of the second column, the rect moves right one column plus a
               // 64-unit gap. It then moves back up by rowsPerColumn rows, or by one row under
               // limited options.
               if (twoColumns && (aa == firstColumnRows))
               {
                  curRect.left += limitWidth + 64;
                  curRect.right += limitWidth + 64;
                  if (mainSetupLimitedOptions)
                  {
                     curRect.top -= (itemSizeY + itemMargin);
                     curRect.bottom -= (itemSizeY + itemMargin);
                  }
                  else
                  {
                     curRect.top -= (itemSizeY + itemMargin) * rowsPerColumn;
                     curRect.bottom -= (itemSizeY + itemMargin) * rowsPerColumn;
                  }
               }

               showItem = true;
               if (mainSetupLimitedOptions && (aa != gameEngine.GAME_PREF_EASY)
                       && (aa != gameEngine.GAME_PREF_FLIP_ANIMATION) && (aa != gameEngine.GAME_PREF_FRAME_CARDS)
                       && (aa != gameEngine.GAME_PREF_MUTE_ON) && (aa != gameEngine.GAME_PREF_TOUCH_UI))
                  showItem = false;
               else if (mainApp.touchUI || mainSetupSmall)
               {
                  if (aa == gameEngine.GAME_PREF_TOUCH_UI)
                     showItem = false;
               }

               // Shown entries get a checkbox, a hit rect tiled like the animation rows, and a
               // label; only shown entries advance the row.
               if (showItem)
               {
                  curRect.left -= textAlign;
                  MENU_SCALE_RECT(tmpRect, curRect);
                  curRect.left += textAlign;

                  // create the mouse boundary
                  mainMenuRects[MAIN_MENU_PREF_EASY_MODE + aa].copyRect(curRect);
                  mainMenuRects[MAIN_MENU_PREF_EASY_MODE + aa].right = mainMenuRects[MAIN_MENU_PREF_EASY_MODE + aa].left
                      + limitWidth;
                  mainMenuRects[MAIN_MENU_PREF_EASY_MODE + aa].top -= itemMargin / 2;
                  mainMenuRects[MAIN_MENU_PREF_EASY_MODE + aa].bottom += itemMargin / 2;
                  // create on/off checkboxes
                  if (mainGameInstance.gameGetPreference(aa))
                     mainDraw2DImage(MAIN_MENU_PREF_CHECK_ON, tmpRect, null, false);
                  else
                     mainDraw2DImage(MAIN_MENU_PREF_CHECK_OFF, tmpRect, null, false);

                  // position the strings
                  space = curRect.right + textOffset;
                  lineSpace = (curRect.bottom + curRect.top) / 2 + textSize / 3;
                  mainStrPosX[numStrings] = MENU_SCALE_X(space);
                  mainStrPosY[numStrings] = MENU_SCALE_Y(lineSpace);
                  mainStrFontSize[numStrings] = (float)textSize * mainSetupScaleNum / mainSetupScaleDen;
                  curRect.top += itemSizeY + itemMargin;
                  curRect.bottom += itemSizeY + itemMargin;
               }
               numStrings++;
            }

            // Under limited options the statistics block goes to the lower-left corner. It sits
            // about seven lines of 1.25 text sizes above the bottom padding, then moves 3.8 lines
            // back down.
            if (mainSetupLimitedOptions)
            {
               mainAnchorX = rect.left;
               mainAnchorY = rect.bottom;
               if (mainSetupSuper)
                  textSize = MENU_UNSCALE_SIZE(18);
               else if (mainSetupSmall)
                  textSize = 24;
               else
                  textSize = 18;

               curRect.left = rect.left + itemBorder;
               curRect.top = rect.bottom - itemBorder - textSize * 5 / 4 * 7;

               // spacing of item lines
               curRect.top += textSize * 38 / 10;
               curRect.right = curRect.left + textSize * 255 / 10;
               curRect.bottom = curRect.top + textSize * 50 / 10;
               flippedHeader = true;

               MENU_SCALE_RECT(tmpRect, curRect);
               mainMenuRects[MAIN_MENU_GAME_STATS].copyRect(curRect);

               // preparing for drawing statistics
               statsX = tmpRect.left;
               statsY = tmpRect.top + MENU_SCALE_SIZE(textSize);
               if (mainSetupSmall)
               {
                  statsTextSize = MENU_SCALE_SIZE(textSize);
                  textFontSize = statsTextSize;
               }
               else
               {
                  statsTextSize = textSize;
                  textFontSize = (float)textSize * mainSetupScaleNum / mainSetupScaleDen;
               }

               mainAnchorX = rect.centerX();
            }
         }

         // The full-screen submenu stacks two panels, off then on, each holding a 128-unit icon
         // with its label to the right. The panel width is icon + 50 + widest label. choice moves
         // to the second id when procFullScreen(0) returns true.
         if (mainMenuSelection == MAIN_MENU_MONITOR)
         {
            textSize = 24;
            itemMargin = 50;
            itemSizeX = 0;
            itemSizeY = 128;
            numItems = 2;
            for (aa = 0; aa < numItems; aa++)
            {
               if (mainStrArray[numStrings + aa] == null)
               {
                  strBuffer = mainStrings.getString(appStrings.APP_STR_FULL_SCREEN_OFF + aa);
                  mainStrArray[numStrings + aa] = new tools.platform.myString(mainGL.renderGL,
                      strBuffer, textSize, mainMenuTextColorHi);
               }
               else
                  mainStrArray[numStrings + aa].setFontSize(textSize);
               space = mainStrArray[numStrings + aa].getWidth(false) + 4;
               if (space > itemSizeX)
                  itemSizeX = space;
            }
            itemSize = itemSizeY + itemMargin + itemSizeX;
            curRect.top = curRect.bottom + menuGap;
            curRect.bottom = curRect.top + itemSizeY + itemBorder + itemBorder;
            curRect.left = rect.centerX() - itemSize / 2 - itemBorder;
            curRect.right = curRect.left + itemSize + itemBorder + itemBorder;
            choice = MAIN_MENU_SCREEN_FULL_OFF;
            if (mainSystemProcs.procFullScreen(0))
               choice++;
            for (aa = MAIN_MENU_SCREEN_FULL_OFF; aa < MAIN_MENU_SCREEN_FULL_OFF + numItems; aa++)
            {
               headRect.copyRect(curRect);
               MENU_SCALE_RECT(tmpRect, curRect);

               mainDrawMenuRect(tmpRect);

               // The panel is centred twice. The first pass gives the full item rect used for hit
               // testing; the second narrows it to the square icon at its left.
               curRect.top = (curRect.bottom + curRect.top) / 2 - itemSizeY / 2;
               curRect.bottom = curRect.top + itemSizeY;
               curRect.left = (curRect.right + curRect.left) / 2 - itemSize / 2;
               curRect.right = curRect.left + itemSize;
               MENU_SCALE_RECT(tmpRect, curRect);
               mainMenuRects[aa].copyRect(curRect);
               curRect.top = (curRect.bottom + curRect.top) / 2 - itemSizeY / 2;
               curRect.bottom = curRect.top + itemSizeY;
               curRect.left = (curRect.right + curRect.left) / 2 - itemSize / 2;
               curRect.right = curRect.left + itemSizeY;
               MENU_SCALE_RECT(tmpRect, curRect);
               if (aa == choice)
                  mainDraw2DImage(aa, tmpRect, null, false);
               else
                  mainDraw2DImage(aa, tmpRect, mainColorDimIcon, false);

               // position the strings
               space = curRect.right + itemMargin;
               lineSpace = (curRect.bottom + curRect.top) / 2;
               mainStrPosX[numStrings] = MENU_SCALE_X(space);
               mainStrPosY[numStrings] = MENU_SCALE_Y(lineSpace);
               mainStrFontSize[numStrings] = (float)textSize * mainSetupScaleNum / mainSetupScaleDen;

               // The next panel starts below this one, one panel height plus menuGap further down.
               curRect.copyRect(headRect);
               curRect.top += itemSizeY + itemBorder + itemBorder + menuGap;
               curRect.bottom += itemSizeY + itemBorder + itemBorder + menuGap;
               numStrings++;
            }
         }

         // The help submenu shows three topic icons: in a panel under the heading row, or at the
         // top-left corner when helpAtSide found room. The selected topic is drawn in full colour
         // and the others dimmed.
         if (mainMenuSelection == MAIN_MENU_HELP)
         {
            itemMargin = 16;
            itemSizeX = mainSetupSizeSmallIcon;
            itemSizeY = mainSetupSizeSmallIcon;
            numItems = 3;
            itemSize = numItems * (itemSizeX + itemMargin) - itemMargin;
            if (!mainSetupOmitHelpModes)
            {
               if (helpAtSide)
               {
                  menuBottom = curRect.bottom;
                  mainAnchorX = rect.left;

                  curRect.top = rect.top + mainSetupSizeBigMargin;
                  curRect.left = rect.left + mainSetupSizeBigMargin;
                  curRect.bottom = curRect.top + itemSizeY;
                  curRect.right = curRect.left + itemSizeX;
               }
               else
               {
                  curRect.top = curRect.bottom + menuGap;
                  curRect.bottom = curRect.top + itemSizeY + itemBorder + itemBorder;
                  curRect.left = rect.centerX() - itemSize / 2 - itemBorder;
                  curRect.right = curRect.left + itemSize + itemBorder + itemBorder;
                  MENU_SCALE_RECT(tmpRect, curRect);
                  mainDrawMenuRect(tmpRect);

                  menuBottom = curRect.bottom;

                  curRect.top = (curRect.bottom + curRect.top) / 2 - itemSizeY / 2;
                  curRect.bottom = curRect.top + itemSizeY;

                  curRect.left = (curRect.right + curRect.left) / 2 - itemSize / 2;
                  curRect.right = curRect.left + itemSizeX;
               }
               choice = mainMenuHelpTopic;
               for (aa = MAIN_MENU_HELP_TEXT; aa < MAIN_MENU_HELP_TEXT + numItems; aa++)
               {
                  headRect.copyRect(curRect);
                  mainDoSpring(aa, curRect);
                  MENU_SCALE_RECT(tmpRect, curRect);
                  mainMenuRects[aa].copyRect(curRect);
                  if (aa == choice)
                     mainDraw2DImage(aa, tmpRect, null, false);
                  else
                     mainDraw2DImage(aa, tmpRect, mainColorDimIcon, false);

                  curRect.copyRect(headRect);
                  curRect.left += itemSizeX + itemMargin;
                  curRect.right += itemSizeX + itemMargin;
               }
               // When the icons sit at the side, curRect.bottom is set just below a big-icon row
               // from the top, so the help content starts there.
               if (helpAtSide)
               {
                  mainAnchorX = rect.centerX();
                  curRect.bottom = rect.top + mainSetupSizeBigMargin + mainSetupSizeBigIcon;
               }
            }
            else if ((mainApp.app != appDef.APP_EUCHRE_FOREVER) && (mainApp.app != appDef.APP_CRIBBAGE_FOREVER))
            {
               headRect.copyRect(curRect);
               itemSize = mainSetupSizeSmallIcon;
               if ((!mainSetupMicro && (rect.width() < 384)) || (rect.width() < 256))
               {
                  mainAnchorX = rect.right;
                  curRect.top = rect.top + mainSetupSizeBigMargin + itemSize + mainSetupSizeBigMargin;
                  curRect.right = rect.right - mainSetupSizeBigMargin;
                  curRect.bottom = curRect.top + itemSize;
                  curRect.left = curRect.right - itemSize;
               }
               else
               {
                  mainAnchorX = rect.left;
                  curRect.top = rect.top + mainSetupSizeBigMargin;
                  curRect.left = rect.left + mainSetupSizeBigMargin;
                  curRect.bottom = curRect.top + itemSize;
                  curRect.right = curRect.left + itemSize;
               }

               mainDoSpring(MAIN_MENU_HELP_VIEW, curRect);
               MENU_SCALE_RECT(tmpRect, curRect);
               mainMenuRects[MAIN_MENU_HELP_VIEW].copyRect(curRect);
               mainDraw2DImage(MAIN_MENU_HELP_VIEW, tmpRect, null, false);

               curRect.copyRect(headRect);
               mainAnchorX = rect.centerX();
            }

            // Scroll bar sizes. Omitting the scroll bar halves them into a thin overlay strip.
            itemSizeY = 40;
            itemSize = 8;
            itemMargin = 12;
            if (mainSetupOmitScrollbar)
            {
               itemSizeY /= 2;
               itemSize /= 2;
               itemMargin /= 2;
            }

            // From here rangeStart, rangeEnd and screenWidth are in screen coordinates, matching
            // the unscaled pointer values used below. The scroll range is the content height minus
            // the visible track, never negative. Content 2000 tall, rangeStart 150, rangeEnd 756
            // and a 40-unit thumb give screenWidth 566 and a range of 1394.
            rangeStart = MENU_SCALE_Y(curRect.bottom + menuGap) + 10;
            rangeEnd = rect.bottom - itemMargin;
            screenWidth = rangeEnd - rangeStart - itemSizeY;

            // Setup the page scroll range.
            mainRuleScrollRange = mainRuleHeight - screenWidth - itemSizeY;
            if (mainRuleScrollRange < 0)
               mainRuleScrollRange = 0;
         }

         // Each frame consumes one pending wheel notch and moves the rules text 21 pixels, clamped
         // to the scroll range.
         if ((mainMenuSelection == MAIN_MENU_HELP) && (mainMenuHelpTopic == MAIN_MENU_HELP_TEXT) && (mainMouseWheel != 0))
         {
            if (mainMouseWheel < 0)
            {
               mainMouseWheel++;
               mainRuleScrollPos -= 21;
               if (mainRuleScrollPos < 0)
                  mainRuleScrollPos = 0;
            }
            else if (mainMouseWheel > 0)
            {
               mainMouseWheel--;
               mainRuleScrollPos += 21;
               if (mainRuleScrollPos > mainRuleScrollRange)
                  mainRuleScrollPos = mainRuleScrollRange;
            }
         }

         // Dragging the thumb maps its position along screenWidth linearly onto 0..range, rounded
         // by adding half of screenWidth, then clamps the result.
         if (!mainSetupOmitScrollbar && (mainMenuTrackIndex == MAIN_MENU_HELP_THUMB))
         {
            // Get the mouse y-axis position.
            itemMove = mainMouseY - mainMenuTrackOffY;
            // Compute what the page position needs to be to match the mouse y-axis.
            mainRuleScrollPos = (mainRuleScrollRange * (itemMove - rangeStart) + screenWidth / 2) / screenWidth;
            // Clamp the page position between its min and max.
            if (mainRuleScrollPos < 0)
               mainRuleScrollPos = 0;
            if (mainRuleScrollPos > mainRuleScrollRange)
               mainRuleScrollPos = mainRuleScrollRange;
         }

         // Momentum and rebound run at most two ticks per frame.
         ticks = mainCurTick - mainPrevTick;
         if (ticks > 2)
            ticks = 2;
         // Dragging the text moves it by the pointer's motion scaled by mainMenuTrackResist /
         // 10000 and records that motion in a running average for momentum. Setting
         // mainMenuTrackFade to 81920 keeps the overlay scroll bar fully visible for about 4
         // ticks. It then fades over 16 more, since it drops 4096 per tick and counts as opaque at
         // or above 65535.
         if ((mainMenuTrackIndex == MAIN_MENU_HELP_CONTENT) && (ticks > 0))
         {
            itemMove = mainMenuTrackOffY - mainMouseY;
            itemMove = itemMove * mainMenuTrackResist / 10000;
            mainMenuTrackOffY = mainMouseY;
            mainRuleScrollPos += itemMove;
            if (itemMove != 0)
               mainMenuTrackFade = 81920;
            mainMenuTrackVelocity = (mainMenuTrackVelocity + itemMove) / 2;
         }

         while (ticks-- > 0)
         {
            // If we're beyond the limits, we're resisting the drag.
            if ((mainRuleScrollPos < 0) || (mainRuleScrollPos > mainRuleScrollRange))
               mainMenuTrackResist = mainMenuTrackResist * 97 / 100;
            // If we're not beyond the limits, we're not resisting the drag.
            else
               mainMenuTrackResist = 10000;
            // Bleed off the velocity a bit.
            mainMenuTrackVelocity = mainMenuTrackVelocity * mainMenuTrackResist / 10000;
            // If we're past the top of the page, spring back.
            if (mainRuleScrollPos < 0)
            {
               // Above the top the text springs back with a pull that grows 5% per tick, or by at
               // least 1 while 5% rounds to nothing. From 0 it runs 1, 2, 3 and so on, and from 20
               // it reaches 21. Reaching or passing 0 snaps to exactly 0 and stops the pull.
               aa = mainMenuTrackRebound * 105 / 100;
               if (aa > mainMenuTrackRebound)
                  mainMenuTrackRebound = aa;
               else
                  mainMenuTrackRebound++;
               mainRuleScrollPos += mainMenuTrackRebound;
               // Stop rebounding at the top of the page, take care of overshoot too.
               if (mainRuleScrollPos >= 0)
               {
                  mainRuleScrollPos = 0;
                  mainMenuTrackRebound = 0;
               }
               mainMenuTrackFade = 81920;
            }
            // If we're past the bottom of the page, spring back.
            else if (mainRuleScrollPos > mainRuleScrollRange)
            {
               // Past the bottom the pull is negative and grows the same way in the other
               // direction, snapping to the range's end.
               aa = mainMenuTrackRebound * 105 / 100;
               if (aa < mainMenuTrackRebound)
                  mainMenuTrackRebound = aa;
               else
                  mainMenuTrackRebound--;
               mainRuleScrollPos += mainMenuTrackRebound;
               // Stop rebounding at the bottom of the page, take care of overshoot too.
               if (mainRuleScrollPos <= mainRuleScrollRange)
               {
                  mainRuleScrollPos = mainRuleScrollRange;
                  mainMenuTrackRebound = 0;
               }
               mainMenuTrackFade = 81920;
            }
            else
               mainMenuTrackRebound = 0; // Otherwise, reset rebounding.

            // Use the velocity to update the page scroll position and slow it down.
            if ((mainMenuTrackVelocity != 0) && (mainMenuTrackIndex < 0))
            {
               mainRuleScrollPos += mainMenuTrackVelocity;
               mainMenuTrackVelocity = mainMenuTrackVelocity * 97 / 100;
               mainMenuTrackFade = 81920;
            }
            // no velocity
            else if (mainMenuTrackFade != 0)
            {
               if (mainMenuTrackFade > 4096)
                  mainMenuTrackFade -= 4096;
               else
                  mainMenuTrackFade = 0;
            }
         }

         if (mainMenuSelection == MAIN_MENU_HELP)
         {
            if (mainMenuHelpTopic == MAIN_MENU_HELP_TEXT)
            {
               // The scroll bar thumb is 40 units square, enlarged by the setup ratio when that
               // ratio is above 1.
               itemMargin = 12;
               itemSizeX = 40;
               if (mainSetupScaleNum > mainSetupScaleDen)
                  itemSizeX = (itemSizeX * mainSetupScaleNum) / mainSetupScaleDen;
               itemSizeY = itemSizeX;

               curRect.top = rangeStart;
               curRect.left = rect.left + itemMargin;
               curRect.bottom = rangeEnd;
               curRect.right = rect.right - itemMargin;
               if (!mainSetupOmitScrollbar)
                  curRect.right -= itemSizeX + itemMargin;

               // Crop the width to a more easily viewable width (for big screens).
               if (curRect.width() > 1024)
               {
                  curRect.left = rect.centerX() - 512;
                  if (!mainSetupOmitScrollbar)
                     curRect.left -= (itemSizeX + itemMargin) / 2;
                  curRect.right = curRect.left + 1024;
               }

               mainMenuRects[MAIN_MENU_HELP_CONTENT].copyRect(curRect);
               // Super screens use 20 or 24. Any narrow column under 640 uses 16. Otherwise the
               // size steps up with the setup ratio: 22 at 1.25 or more, 26 at 1.5 or more, 30 at
               // 1.75 or more.
               if (mainSetupSuper && (curRect.width() < 640))
                  textSize = 20;
               else if (mainSetupSuper)
                  textSize = 24;
               else if (curRect.width() < 640)
                  textSize = 16; // draw the text smaller on narrow screens
               else if (mainSetupScaleNum > mainSetupScaleDen)
               {
                  if (mainSetupScaleNum >= (mainSetupScaleDen * 175) / 100)
                     textSize = 30;
                  else if (mainSetupScaleNum >= (mainSetupScaleDen * 150) / 100)
                     textSize = 26;
                  else if (mainSetupScaleNum >= (mainSetupScaleDen * 125) / 100)
                     textSize = 22;
                  else
                     textSize = 18;
               }
               else
                  textSize = 18;

               // The wrapped rules string is kept across frames and rebuilt only when the column
               // width, the current game or the text size changes. Its rendered height sets the
               // scroll range.
               if (mainGLStringRules != null)
               {
                  if ((mainRuleWidth != curRect.width()) || (mainRuleIndex != mainGameInstance.gameGetGameIndex())
                          || (textSize != mainRuleFontSize))
                  {
                     mainGLStringRules.dispose();
                     mainGLStringRules = null;
                  }
               }
               if (mainGLStringRules == null)
               {
                  // Create a visual object of a text view port.
                  mainRuleFontSize = textSize;
                  mainRuleWidth = curRect.width();
                  strBuffer = mainGameInstance.newRulesForGame(-1, mainApp.platform == appDef.PLAT_METRO);
                  mainGLStringRules = new tools.platform.myString(mainGL.renderGL, strBuffer,
                      mainRuleWidth, 2048, textSize, true);
                  mainGLStringRules.setFontColor(mainMenuTextColorHi);
                  mainRuleHeight = mainGLStringRules.getHeight(false);
                  mainRuleIndex = mainGameInstance.gameGetGameIndex();
               }
               space = curRect.left;
               // The first baseline is one ascent below the column's top. The scroll position is
               // applied before drawing.
               lineSpace = curRect.top + mainGLStringRules.getAscent();
               mainGLStringRules.setScrollPos(mainRuleScrollPos);
               mainGLStringRules.draw(space, lineSpace, 0f);

               // When the rules text carries marks, a checkbox for the easy preference is drawn at
               // each mark with its bottom-right corner on the mark: 32 units at the first, 64 at
               // the second. Small fonts nudge it down one pixel per threshold, so size 14 adds 3.
               // A box whose bottom is within 6 pixels of the column's top is hidden, and its hit
               // rect is zeroed.
               if (mainGLStringRules.textNumMarks > 0)
               {
                  mainMenuHelpEasyBox = true;

                  space = curRect.left + 1;
                  lineSpace = curRect.top - mainRuleScrollPos + 10;
                  headRect.right = mainGLStringRules.textMarkX1 + space;
                  headRect.bottom = mainGLStringRules.textMarkY1 + lineSpace;
                  // compensate for small fonts
                  if (textSize <= 17)
                     headRect.bottom++;
                  if (textSize <= 16)
                     headRect.bottom++;
                  if (textSize <= 14)
                     headRect.bottom++;
                  headRect.left = headRect.right - 32;
                  headRect.top = headRect.bottom - 32;

                  if (headRect.bottom > curRect.top + 6)
                  {
                     mainMenuRects[MAIN_MENU_HELP_CHECK_ON].copyRect(headRect);
                     if (mainGameInstance.gameGetPreference(gameEngine.GAME_PREF_EASY))
                        mainDraw2DImage(MAIN_MENU_HELP_CHECK_ON, headRect, null, false);
                     else
                        mainDraw2DImage(MAIN_MENU_HELP_CHECK_OFF, headRect, null, false);
                  }
                  else
                  {
                     // kludge to undo rect+draw if it's above the top of the text
                     mainMenuRects[MAIN_MENU_HELP_CHECK_ON].left = mainMenuRects[MAIN_MENU_HELP_CHECK_ON].right = 0;
                  }
                  if (mainGLStringRules.textNumMarks > 1)
                  {
                     // Read the position of the second mark.
                     headRect.right = mainGLStringRules.textMarkX2 + space;
                     headRect.bottom = mainGLStringRules.textMarkY2 + lineSpace;

                     if (textSize <= 17)
                        headRect.bottom++;
                     if (textSize <= 16)
                        headRect.bottom++;
                     if (textSize <= 14)
                        headRect.bottom++;

                     headRect.left = headRect.right - 64;
                     headRect.top = headRect.bottom - 64;

                     if (headRect.bottom > curRect.top + 6)
                     {
                        mainMenuRects[MAIN_MENU_HELP_CHECK_OFF].copyRect(headRect);
                        if (mainGameInstance.gameGetPreference(gameEngine.GAME_PREF_EASY))
                           mainDraw2DImage(MAIN_MENU_HELP_CHECK_ON, headRect, null, false);
                        else
                           mainDraw2DImage(MAIN_MENU_HELP_CHECK_OFF, headRect, null, false);
                     }
                     else
                     {
                        // kludge to undo rect+draw if it's above the top of the text
                        mainMenuRects[MAIN_MENU_HELP_CHECK_OFF].left = mainMenuRects[MAIN_MENU_HELP_CHECK_OFF].right = 0;
                     }
                  }
                  else
                  {
                     // ensure check boxes don't end up on both easy and full rules, but only one or the other
                     mainMenuRects[MAIN_MENU_HELP_CHECK_OFF].copyRect(mainMenuRects[MAIN_MENU_HELP_CHECK_ON]);
                  }
               }

               // Reserves slot 0. Topic strings such as the key list then start at slot 1, and the
               // final drawing loop skips slot 0 for help topics other than the text view.
               numStrings++;
               // draw the scroll indicator carets at the top and bottom of the visible text area
               if (mainSetupOmitScrollbar && (mainRuleScrollRange > 0))
               {
                  // In thin overlay mode, pulsing carets appear at the top when the text is
                  // scrolled down and at the bottom when more remains below. They use the same
                  // 8..12 size cycle as the game list.
                  textAlign = (mainCurTick & 31) / 4 - 4;
                  if (textAlign < 0)
                     textAlign = -textAlign;
                  textAlign += 8;

                  polyArray[0] = rect.centerX();
                  polyArray[2] = polyArray[0] - textAlign;
                  polyArray[4] = polyArray[0] + textAlign;
                  polyArray[6] = polyArray[0];

                  if (mainRuleScrollPos > 0)
                  {
                     polyArray[1] = polyArray[7] = rangeStart - textAlign;
                     polyArray[3] = polyArray[5] = polyArray[1] + textAlign;
                     mainGL.renderDrawPolyArray(polyArray, 4, mainMenuIndicatorColor, 0);
                  }

                  if (mainRuleScrollPos < mainRuleScrollRange)
                  {
                     polyArray[1] = polyArray[7] = rangeEnd + textAlign - itemMargin;
                     polyArray[3] = polyArray[5] = polyArray[1] - textAlign;
                     mainGL.renderDrawPolyArray(polyArray, 4, mainMenuIndicatorColor, 0);
                  }
               }

               // draw the vertical scroll bar
               if (mainRuleScrollRange != 0)
               {
                  if (mainSetupOmitScrollbar)
                  {
                     curRect.right = rect.right - itemMargin;
                     curRect.left = curRect.right - itemSize;
                  }
                  else
                  {
                     curRect.top += itemSizeY / 2;
                     curRect.bottom -= itemSizeY / 2;
                     // Rectangle for the scroll bar track.
                     curRect.left = curRect.right + itemMargin + itemSizeX / 2 - itemSize / 2;
                     curRect.right = curRect.left + itemSize;
                  }

                  // Make a mouse track for the scroll bar track.
                  mainMenuRects[MAIN_MENU_HELP_SCROLL].copyRect(curRect);
                  // Draw the track.
                  if (mainSetupOmitScrollbar && (mainMenuTrackFade != 0))
                  {
                     if (mainMenuTrackFade < 65535)
                     {
                        mainColorWhite[3] = mainMenuTrackFade / 65535.0f;
                        mainDraw2DImage(MAIN_MENU_GAME_SCROLL, curRect, mainColorWhite, false);
                        mainColorWhite[3] = 1.0f;
                     }
                     else
                     {
                        mainDraw2DImage(MAIN_MENU_GAME_SCROLL, curRect, null, false);
                     }
                  }
                  else if (!mainSetupOmitScrollbar)
                  {
                     mainDraw2DImage(MAIN_MENU_GAME_SCROLL, curRect, null, false);
                  }

                  if (mainSetupOmitScrollbar)
                  {
                     // The overlay thumb is proportional. Its top sits at pos/height along the
                     // track and its length covers the visible share. With a height of 2000, a
                     // range of 1394, a 606 track and position 0, it spans rangeStart to
                     // rangeStart + 183.
                     screenWidth = rangeEnd - rangeStart;
                     curRect.top = (screenWidth * mainRuleScrollPos) / mainRuleHeight + rangeStart;
                     curRect.bottom = (screenWidth * (mainRuleScrollPos + (mainRuleHeight - mainRuleScrollRange)))
                         / mainRuleHeight + rangeStart;
                     if (curRect.top < rangeStart)
                        curRect.top = rangeStart;
                     if (curRect.bottom > rangeEnd)
                        curRect.bottom = rangeEnd;
                     mainMenuRects[MAIN_MENU_HELP_THUMB].copyRect(curRect);
                     if (mainMenuTrackFade != 0)
                     {
                        if (mainMenuTrackFade < 65535)
                        {
                           mainColorBlack[3] = mainMenuTrackFade / 65535.0f / 2.0f;
                        }
                        else
                        {
                           mainColorBlack[3] = 0.5f;
                        }
                        // The overlay thumb is a black outline at up to half opacity, scaled by
                        // the fade. The shared colour's alpha is then restored to 1.
                        mainGL.renderDrawRect(curRect, mainColorBlack, 3);
                        mainColorBlack[3] = 1.0f;
                     }
                  }
                  else
                  {
                     // Configure the thumb from the page position.
                     itemMove = (screenWidth * mainRuleScrollPos) / mainRuleScrollRange + curRect.top;
                     curRect.top = itemMove - itemSizeY / 2;
                     curRect.bottom = curRect.top + itemSizeY;
                     curRect.left = curRect.left + itemSize / 2 - itemSizeX / 2;
                     curRect.right = curRect.left + itemSizeX;
                     // Rectangle for the scroll bar thumb (mouse track).
                     mainMenuRects[MAIN_MENU_HELP_THUMB].copyRect(curRect);
                     // Draw the thumb.
                     mainDraw2DImage(MAIN_MENU_GAME_THUMB, curRect, null, false);
                  }
               }
            }

            // The keys topic lists six centred lines, each 1.25 text sizes tall, with an extra
            // full text-size gap after each of the first three. The panel is 6*30 + 3*24 = 252
            // units tall at size 24, and as wide as the longest line.
            if (mainMenuHelpTopic == MAIN_MENU_HELP_KEYS)
            {
               textSize = 24;
               itemSizeX = 0;
               itemSizeY = textSize * 5 / 4;
               itemMargin = textSize;
               numItems = 6;
               itemSize = itemSizeY * numItems + (3 * itemMargin);
               numStrings++;
               for (aa = 0; aa < numItems; aa++)
               {
                  if (mainStrArray[numStrings + aa] == null)
                  {
                     strBuffer = mainStrings.getString(appStrings.APP_STR_HELP_ENTER_KEY + aa);
                     mainStrArray[numStrings + aa] = new tools.platform.myString(mainGL.renderGL,
                         strBuffer, textSize, mainMenuTextColorHi);
                  }
                  else
                     mainStrArray[numStrings + aa].setFontSize(textSize);
                  space = mainStrArray[numStrings + aa].getWidth(false);
                  if (space > itemSizeX)
                     itemSizeX = space;
               }
               curRect.top = menuBottom + menuGap;
               curRect.bottom = curRect.top + itemSize + itemBorder + itemBorder;
               curRect.left = rect.centerX() - itemSizeX / 2 - itemBorder;
               curRect.right = curRect.left + itemSizeX + itemBorder + itemBorder;
               MENU_SCALE_RECT(tmpRect, curRect);

               mainDrawMenuRect(tmpRect);
               // The first baseline is one ascent below the panel's padding. numStrings advances
               // each pass, so each line is centred by its own width.
               lineSpace = curRect.top + itemBorder + mainStrArray[numStrings].getAscent();
               for (aa = 0; aa < numItems; aa++)
               {
                  space = rect.centerX() - mainStrArray[numStrings].getWidth(false) / 2;
                  mainStrPosX[numStrings] = MENU_SCALE_X(space);
                  mainStrPosY[numStrings] = MENU_SCALE_Y(lineSpace);
                  mainStrFontSize[numStrings] = (float)textSize * mainSetupScaleNum / mainSetupScaleDen;
                  lineSpace += itemSizeY;
                  if (aa < 3)
                     lineSpace += itemMargin;
                  numStrings++;
               }
            }
         }

         // After a code is accepted and the flash time has passed, two confirmation lines are
         // centred under the heading row, 1.5 text sizes apart.
         if ((mainMenuSelection == MAIN_MENU_KEY) && (mainRegStep > MAIN_FLASH_TIME))
         {
            textSize = 24;
            lineSpace = curRect.bottom + menuGap + textSize;
            for (aa = 0; aa < 2; aa++)
            {
               if (mainStrArray[numStrings] == null)
               {
                  strBuffer = mainStrings.getString(appStrings.APP_STR_REG_ACCEPTED_CODE_1 + aa);
                  mainStrArray[numStrings] = new tools.platform.myString(mainGL.renderGL,
                      strBuffer, textSize, mainMenuTextColorHi);
               }
               space = rect.centerX() - mainStrArray[numStrings].getWidth(false) / 2;
               mainStrPosX[numStrings] = MENU_SCALE_X(space);
               mainStrPosY[numStrings] = MENU_SCALE_Y(lineSpace);
               mainStrFontSize[numStrings] = (float)textSize * mainSetupScaleNum / mainSetupScaleDen;
               lineSpace += textSize * 3 / 2;
               numStrings++;
            }
         }
         else if (mainMenuSelection == MAIN_MENU_KEY)
         {
            // mainRegCountdown counts down once per frame while the typed code is full length and
            // restarts whenever it is not. When it reaches zero with a full code still present,
            // the code is treated as rejected, and the boxes and messages below flash.
            if (mainRegText.Length == MAIN_NUM_STRINGS)
            {
               if (mainRegCountdown > 0)
                  mainRegCountdown--;
            }
            else
            {
               mainRegCountdown = MAIN_NUM_STRINGS;
            }

            textSize = 24;

            // The box width is measured once from mainMenuStrWWWW plus 4 and cached in
            // mainRegBoxSize. The measuring string is disposed straight away so its slot stays
            // free.
            if (mainRegBoxSize == 0)
            {
               // Declare the box size to be 4 'W's wide.
               mainStrArray[numStrings] = new tools.platform.myString(mainGL.renderGL,
                   mainMenuStrWWWW, textSize);
               mainRegBoxSize = mainStrArray[numStrings].getWidth(false) + 4;
               mainStrArray[numStrings].dispose();
               mainStrArray[numStrings] = null;
            }

            textSize = 24;
            textOffset = 6; // space between a box and its dash
            itemSizeX = mainRegBoxSize; // width of a box
            itemSizeY = textSize * 2; // height of a box
            // Boxes are separated by room for a dash of one text size plus a textOffset gap on
            // each side: 24 + 6 + 6 = 36. Four boxes span 4*(box + 36) - 36.
            itemMargin = textSize + textOffset + textOffset; // space between boxes
            numItems = 4;
            itemSize = numItems * (itemSizeX + itemMargin) - itemMargin;
            curRect.top = curRect.bottom + menuGap;
            curRect.bottom = curRect.top + itemSizeY + itemBorder + itemBorder;
            curRect.left = rect.centerX() - itemSize / 2 - itemBorder;
            curRect.right = curRect.left + itemSize + itemBorder + itemBorder;
            MENU_SCALE_RECT(tmpRect, curRect);
            mainDrawMenuRect(tmpRect);

            curRect.top = curRect.centerY() - itemSizeY / 2;
            curRect.bottom = curRect.top + itemSizeY;
            curRect.left = curRect.centerX() - itemSize / 2;
            curRect.right = curRect.left + itemSizeX;
            cursorX = curRect.left;
            // Each box outline is drawn in white, or flashes red on alternating tick bits once a
            // full code has been rejected.
            for (aa = 0; aa < numItems; aa++)
            {
               MENU_SCALE_RECT(tmpRect, curRect);

               // flash the boxes red when a full code was rejected
               if ((mainRegCountdown == 0) && (mainRegText.Length == MAIN_NUM_STRINGS)
                       && (((mainCurTick + 8) & MAIN_NUM_STRINGS) != 0))
                  mainGL.renderDrawRect(tmpRect, mainColorRed, 5);
               else
                  mainGL.renderDrawRect(tmpRect, mainColorWhite, 5);

               // draw the dashes between the boxes
               if (aa > 0)
               {
                  headRect.copyRect(curRect);
                  curRect.top = curRect.centerY() - 1;
                  curRect.bottom = curRect.top + 2;
                  curRect.right = curRect.left - textOffset;
                  curRect.left = curRect.right - textSize;
                  MENU_SCALE_RECT(tmpRect, curRect);
                  mainGL.renderDrawRect(tmpRect, mainColorWhite, 3);

                  curRect.copyRect(headRect);
               }

               // Box aa shows characters 4*aa up to 4*aa + 4 of mainRegText, clipped to its
               // length. With 6 typed characters, box 0 shows 0..4, box 1 shows 4..6, and boxes 2
               // and 3 stay empty.
               space = aa * 4;
               // get the range of the 4 characters in this box
               if (space >= mainRegText.Length)
                  rangeStart = rangeEnd = 0;
               else
               {
                  rangeStart = space;
                  rangeEnd = space + 4;

                  // clip too long strings
                  if (rangeEnd > mainRegText.Length)
                     rangeEnd = mainRegText.Length;
               }

               // color in the letters on top of the white boxes
               if (rangeEnd > rangeStart)
               {
                  // A box's string is created only while its slot is empty, from the characters in
                  // that box's range, and is centred in the box.
                  if (mainStrArray[numStrings] == null)
                  {
                     strBuffer = mainRegText.Substring(rangeStart, rangeEnd - rangeStart);
                     mainStrArray[numStrings] = new tools.platform.myString(mainGL.renderGL,
                         strBuffer, textSize, mainMenuTextColorHi);
                  }

                  lineSpace = curRect.centerY() + textSize / 3;
                  space = curRect.centerX() - mainStrArray[numStrings].getWidth(false) / 2;
                  // place the cursor inside this box
                  if (((mainRegCursorIndex >= aa * 4) && (mainRegCursorIndex < (aa * 4) + 4))
                          || ((mainRegCursorIndex == MAIN_NUM_STRINGS) && (aa == numItems - 1)))
                     cursorX = mainStrArray[numStrings].getCharOffset(mainRegCursorIndex - (aa * 4)) + space;
                  mainStrPosX[numStrings] = MENU_SCALE_X(space);
                  mainStrPosY[numStrings] = MENU_SCALE_Y(lineSpace);
                  mainStrFontSize[numStrings] = (float)textSize * mainSetupScaleNum / mainSetupScaleDen;
                  numStrings++;
               }
               // if this is the cursor position, but no keys have been hit
               else if (mainRegCursorIndex == aa * 4)
               {
                  cursorX = (curRect.right + curRect.left) / 2;
               }
               curRect.left += itemSizeX + itemMargin;
               curRect.right += itemSizeX + itemMargin;
            }
            if ((mainCurTick & MAIN_NUM_STRINGS) != 0)
               mainGL.renderDrawLine(MENU_SCALE_X(cursorX), MENU_SCALE_Y(curRect.top) + 4,
                   MENU_SCALE_X(cursorX), MENU_SCALE_Y(curRect.bottom) - 4, mainColorRed);

            // draw the unlock icon below the boxes
            curRect.left = rect.centerX() - 48;
            curRect.right = curRect.left + 96;
            curRect.top = curRect.bottom + itemBorder + menuGap;
            curRect.bottom = curRect.top + 128;
            MENU_SCALE_RECT(tmpRect, curRect);
            mainMenuRects[MAIN_MENU_REG_UNLOCK].copyRect(curRect);
            mainDraw2DImage(MAIN_MENU_REG_UNLOCK, tmpRect, null, false);

            // draw the buy now one-pulse button
            curRect.left = rect.centerX() - 256;
            curRect.right = curRect.left + 512;
            curRect.top = curRect.bottom + menuGap;
            curRect.bottom = curRect.top + 64;
            curRect.inset(mainOnePulseValue, mainOnePulseValue / 4);
            MENU_SCALE_RECT(tmpRect, curRect);
            mainMenuRects[MAIN_MENU_TEXT_BUTTON].copyRect(curRect);
            mainDraw2DImage(MAIN_MENU_TEXT_BUTTON, tmpRect, null, false);

            // size, space and locate the buy now one-pulse button text
            textSize = 24;
            if (mainStrArray[numStrings] == null)
            {
               mainStrArray[numStrings] = new tools.platform.myString(mainGL.renderGL,
                   "Buy now", textSize, mainAlertTextColor);
            }
            else
               mainStrArray[numStrings].setFontSize(textSize);
            lineSpace = curRect.centerY() + textSize / 4;
            space = curRect.centerX() - mainStrArray[numStrings].getWidth(false) / 2;
            mainStrPosX[numStrings] = MENU_SCALE_X(space);
            mainStrPosY[numStrings] = MENU_SCALE_Y(lineSpace);
            mainStrFontSize[numStrings] = (float)textSize * mainSetupScaleNum / mainSetupScaleDen;
            numStrings++;

            // if the counter has expired and the user typed a full code that wasn't accepted, display errors
            if ((mainRegCountdown == 0) && (mainRegText.Length == MAIN_NUM_STRINGS))
            {
               textSize = 24;
               lineSpace = curRect.bottom + itemBorder + menuGap + textSize;
               for (aa = 0; aa < 2; aa++)
               {
                  if (mainStrArray[numStrings] == null)
                  {
                     // load two strings to explain an error has happened and how to report it
                     strBuffer = mainStrings.getString(appStrings.APP_STR_REG_INVALID_CODE_1 + aa);
                     mainStrArray[numStrings] = new tools.platform.myString(mainGL.renderGL,
                         strBuffer, textSize);
                  }
                  if (((mainCurTick + 4) & 8) != 0)
                     mainStrArray[numStrings].setFontColor(mainColorRed);
                  else
                     mainStrArray[numStrings].setFontColor(mainColorInvalid);
                  space = rect.centerX() - mainStrArray[numStrings].getWidth(false) / 2;
                  mainStrPosX[numStrings] = MENU_SCALE_X(space);
                  mainStrPosY[numStrings] = MENU_SCALE_Y(lineSpace);
                  mainStrFontSize[numStrings] = (float)textSize * mainSetupScaleNum / mainSetupScaleDen;
                  lineSpace += textSize * 3 / 2;
                  numStrings++;
               }
            }
         }

         // The icon batch ends before any text is drawn, so the strings appear on top of the icons
         // and panels.
         mainGL.renderDrawPolysEnd(mainTextureMenu);
         mainDoingPolyArray = false;
         // Every slot used this frame is drawn at its recorded position and size; empty slots are
         // skipped. Slot 0 is left out for help topics other than the text view.
         for (aa = 0; aa < numStrings; aa++)
         {
            if ((aa != 0) || (mainMenuSelection != MAIN_MENU_HELP)
                    || (mainMenuHelpTopic == MAIN_MENU_HELP_TEXT))
               if (mainStrArray[aa] != null)
                  mainStrArray[aa].draw(mainStrPosX[aa], mainStrPosY[aa], mainStrFontSize[aa]);
         }

         // Has to come after all the regular drawing so it appears on top.
         // Draw the game aka if room.
         if (textSizeSmall > 0)
         {
            // Scale the size to integer if scaling is off.
            if (mainSetupNoScaling)
            {
               textSizeSmall = (int)(fontScaleSmall + 0.5f);
               fontScaleSmall = textSizeSmall;
            }
            mainDrawGameAKA(akaStart, akaTop,
                    textSizeSmall, fontScaleSmall, mainMenuInfoColor, true);
         }
         // Draw the game statistics if room.
         if (statsTextSize > 0)
         {
            // Scale the size to integer if scaling is off.
            if (mainSetupNoScaling)
            {
               statsTextSize = (int)(textFontSize + 0.5f);
               textFontSize = statsTextSize;
            }
            mainDrawGameStats(statsX, statsY,
                    statsTextSize, textFontSize, mainMenuInfoColor, true, flippedHeader);
         }
      }
   }
}
