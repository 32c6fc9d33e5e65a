/*
 * Draws the title-screen layers and starts play: the author image and about banner, a carousel of
 * images turning around the Y axis with two pulsing arrows, splash pieces that slide in and out,
 * the mouse cursor, firefly trails, and the timer or license messages. All animation is driven by
 * mainCurTick. The splash phase lives in mainSplashMode and mainSplashTick. The carousel position
 * lives in mainPlugInFront, mainPlugFlipTime and mainPlugFlipForward, one entry per image set.
 * mainDrawSplash stores mainPlugPos, which mainDrawPlug reads to place the carousel when logos are
 * off, and mainStartGame calls mainDrawSplash(4) to begin the slide-out. Shared colours such as
 * mainColorWhite have their alpha changed during drawing and set back to 1 afterwards.
 */
using tools.common;
using tools.platform;

namespace solitaire.engine
{
    internal partial class engine
    {
        /// <summary>
        /// Draws the author image centred in rect whenever it is loaded. Only while mainAboutIsOn,
        /// it also draws a pulsing about banner and the version string beside it.
        /// </summary>
        private void mainDrawAbout(rectDef rect)
        {
            // draw the author image
            if (mainMenuPics[MAIN_MENU_AUTHOR] != null)
            {
                var rectProgram = new rectDef();

                var sizeX = 320;
                var sizeY = 160;

                // The 320x160 box is centred with integer halves. For a rect centred at (400,300)
                // this gives left 240, top 220, right 560, bottom 380.
                rectProgram.top = rect.centerY() - sizeY / 2;
                rectProgram.left = rect.centerX() - sizeX / 2;
                rectProgram.bottom = rectProgram.top + sizeY;
                rectProgram.right = rectProgram.left + sizeX;

                // A copy of the drawn area is kept in mainMenuRects under the same index as the
                // image.
                mainMenuRects[MAIN_MENU_AUTHOR].copyRect(rectProgram);
                mainDraw2DImage(MAIN_MENU_AUTHOR, rectProgram, null, false);

                rectProgram = null;
            }

            // Everything below depends on the about screen, but the author image above is drawn
            // either way.
            if (!mainAboutIsOn) return;

            var sizeX1 = 512;
            var sizeY1 = 64;

            var rectDown = new rectDef();

            // The banner's vertical centre sits 66% of the way down rect. For top 0 and height 600
            // that is 396, so the 64-high banner spans 364 to 428.
            rectDown.top = rect.height() * 66 / 100 + rect.top - sizeY1 / 2;
            rectDown.left = rect.centerX() - sizeX1 / 2;
            rectDown.bottom = rectDown.top + sizeY1;
            rectDown.right = rectDown.left + sizeX1;

            // The rect is stored before the inset below, so the stored bounds stay fixed while the
            // drawn banner follows the pulse.
            mainMenuRects[MAIN_MENU_ABOUT].copyRect(rectDown);

            // The inset is mainOnePulseValue horizontally and a quarter of it vertically, so the
            // banner's drawn size changes each frame with the pulse value.
            rectDown.inset(mainOnePulseValue, mainOnePulseValue / 4);

            mainDraw2DImage(MAIN_MENU_ABOUT, rectDown, null, false);

            //draw version number
            int fontSize;

            // The font size is 24 on high-res apps or at 174 DPI or more, and 12 otherwise.
            // mainDrawSplash repeats the same rule for the same string.
            if (mainApp.highRes)
            {
                fontSize = 24;
            }
            else if (mainDPI >= 174)
            {
                fontSize = 24;
            }
            else
            {
                fontSize = 12;
            }
            mainGLStringVersion.setFontSize(fontSize);

            // The version text is placed one font size right of and below the banner's stored
            // (un-inset) corner. It is drawn first as a shadow one pixel down-right, then in white
            // on top.
            var x = mainMenuRects[MAIN_MENU_ABOUT].right + fontSize;
            var y = mainMenuRects[MAIN_MENU_ABOUT].bottom + fontSize;

            mainGLStringVersion.draw(x + 1, y + 1, 0, mainColorShadow50);
            mainGLStringVersion.draw(x, y, 0, mainColorWhite);

        }

        /// <summary>
        /// Advances and draws the carousel for one image set. drawLogos selects set 1, otherwise
        /// set 0. Angles use 360000 units per full turn. With doNotDraw, only the angle and flip
        /// state are updated, and the method returns whether the set is moving, i.e. false only
        /// while it rests between flips. It returns false at once when the carousel is off.
        /// </summary>
        private bool mainDrawPlug(bool drawLogos, bool doNotDraw)
        {
            int fontSize;
            int z;
            int by;
            int cw;
            int cx;
            int cz;
            int da;
            int db;
            int dc;
            int dd;
            int de;
            int df;
            int dg;
            int dh;

            // mainPlugIsOn is worked out again on every call. It is off while about or info is
            // shown, outside the splash, or while a menu selection is open. mainDrawSplash and
            // mainDrawTimer also read it.
            if ((mainAboutIsOn))
            {
                mainPlugIsOn = false;
            }
            else if ((mainInfoIsOn))
            {
                mainPlugIsOn = false;
            }
            else if ((!mainInSplash))
            {
                mainPlugIsOn = false;
            }
            else if (((mainMenuOpen) && (mainMenuSelection >= 0)))
            {
                mainPlugIsOn = false;
            }
            else
            {
                mainPlugIsOn = true;
            }

            if (!mainPlugIsOn)
            {
                return false;
            }



            int index;

            if (drawLogos)
            {
                index = 1;
            }
            else
            {
                index = 0;
            }

            // With logos on, the logo set is handled first in a nested call over a menu rectangle.
            // In doNotDraw mode, a moving logo set returns true straight away, so set 0 is not
            // advanced on that call.
            if (((mainPlugShowLogos) && (!(drawLogos))))
            {
                mainGL.renderSetUp(mainScreenBounds, false);
                mainDrawMenuRect(mainScreenBounds);

                var temp3 = mainDrawPlug(true, doNotDraw);
                if ((doNotDraw))
                {

                    if (temp3)
                    {
                        return true;
                    }
                }
            }

            bool changed;

            changed = true;

            // cz is the rest time in ticks between automatic flips, and da is the length of one
            // flip in ticks.
            cz = 360;
            da = 20;

            // While mainMenuTrackIndex equals this set's first image, the angle follows the mouse.
            // The distance mainClickX - mainMouseX is clamped to plus or minus z and mapped onto
            // at most one step cw. Example: 6 images, front 2, z 192, distance 96 gives a base of
            // 120000, a step of 60000 and an angle of 150000.
            if ((mainMenuTrackIndex == mainPlugStart[index]))
            {
                if (mainSetupSmall)
                {
                    z = 144;
                }
                else
                {
                    z = 192;
                }

                main3DAngleY = 360000 * mainPlugInFront[index] / mainPlugNum[index];

                cw = (360000 * (mainPlugInFront[index] + 1) / mainPlugNum[index]) - main3DAngleY;

                dd = mainClickX - mainMouseX;
                if ((dd > z))
                {
                    dd = z;
                }
                else if ((dd < (-z)))
                {
                    dd = -z;
                }

                main3DAngleY = main3DAngleY + (cw * dd / z);

                // The flip time is moved back by the share of da the drag has already covered.
                // Once the tracked index no longer matches, the flip interpolation below continues
                // from the dragged angle, in the drag's direction.
                if ((dd < 0))
                {
                    mainPlugFlipTime[index] = mainCurTick - (da * (-dd) / z);
                    mainPlugFlipForward[index] = false;
                }
                else
                {
                    mainPlugFlipTime[index] = mainCurTick - (da * dd / z);
                    mainPlugFlipForward[index] = true;
                }

            }
            else if ((mainCurTick >= mainPlugFlipTime[index]))
            {
                // After da ticks the flip completes. The front index steps once, wrapping at both
                // ends, and the direction resets to forward. The next flip time is cz ticks away,
                // or MAIN_RESPONSE_WAIT_TIME when logos are shown.
                if ((mainCurTick >= (mainPlugFlipTime[index] + da)))
                {
                    if ((mainPlugShowLogos))
                    {
                        mainPlugFlipTime[index] = MAIN_RESPONSE_WAIT_TIME;
                    }
                    else
                    {
                        mainPlugFlipTime[index] = mainCurTick + cz;
                    }

                    if ((mainPlugFlipForward[index]))
                    {
                        mainPlugInFront[index]++;
                        if ((mainPlugInFront[index] >= mainPlugNum[index]))
                        {
                            mainPlugInFront[index] = 0;
                        }
                    }
                    else
                    {
                        mainPlugInFront[index]--;
                        if ((mainPlugInFront[index] < 0))
                        {
                            mainPlugInFront[index] = mainPlugNum[index] - 1;
                        }
                    }

                    mainPlugFlipForward[index] = true;

                    main3DAngleY = 360000 * mainPlugInFront[index] / mainPlugNum[index];
                }
                else
                {
                    // Mid-flip, the angle moves linearly from the front image toward its neighbour
                    // in the flip direction. Example: 6 images, front 2, forward, 10 ticks into a
                    // 20-tick flip gives 120000 + 60000*10/20 = 150000.
                    main3DAngleY = 360000 * mainPlugInFront[index] / mainPlugNum[index];
                    if ((mainPlugFlipForward[index]))
                    {
                        dd = (360000 * (mainPlugInFront[index] + 1) / mainPlugNum[index]) - main3DAngleY;
                    }
                    else
                    {
                        dd = (360000 * (mainPlugInFront[index] - 1) / mainPlugNum[index]) - main3DAngleY;
                    }
                    main3DAngleY = main3DAngleY + dd * (mainCurTick - mainPlugFlipTime[index]) / da;
                }
            }
            else
            {
                // Before the flip time the angle rests on the front image, and changed is false,
                // so doNotDraw callers see the set as idle.
                main3DAngleY = 360000 * mainPlugInFront[index] / mainPlugNum[index];
                changed = false;
            }

            if ((doNotDraw))
            {
                return changed;
            }

            // cw and cx are reused here as the image width and height. main3DPosZ sets the ring's
            // depth for each size class and set.
            if ((mainSetupSuper))
            {
                if ((drawLogos))
                {
                    cw = 192;
                    cx = 192;
                    main3DPosZ = 160;
                }
                else
                {
                    cw = 384;
                    cx = 192;
                    main3DPosZ = 270;
                }
            }
            else if ((drawLogos))
            {
                cw = 96;
                cx = 96;
                main3DPosZ = 100;
            }
            else if ((mainSetupSmall))
            {
                cw = 192;
                cx = 96;
                main3DPosZ = 135;
            }
            else
            {
                cw = 256;
                cx = 128;
                main3DPosZ = 180;
            }

            // db is the horizontal centre of the play bounds. dc is the vertical centre of the
            // ring: 60% (logo set) or 20% (set 0) down the play area when logos are on, otherwise
            // halfway between mainPlugPos and the play bottom. For example, mainPlugPos 400 and
            // bottom 600 give 500.
            db = ((mainPlayBounds.right - mainPlayBounds.left) / 2) + mainPlayBounds.left;

            if ((mainPlugShowLogos))
            {
                if ((drawLogos))
                {
                    dc = ((mainPlayBounds.bottom - mainPlayBounds.top) * 60 / 100) + mainPlayBounds.top;
                }
                else
                {
                    dc = ((mainPlayBounds.bottom - mainPlayBounds.top) * 20 / 100) + mainPlayBounds.top;
                }
            }
            else
            {
                dc = ((mainPlayBounds.bottom - mainPlugPos) / 2) + mainPlugPos;
            }

            var rectPlug = new rectDef();

            rectPlug.top = dc - (cx / 2);
            rectPlug.left = db - (cw / 2);
            rectPlug.bottom = rectPlug.top + cx;
            rectPlug.right = rectPlug.left + cw;

            mainGL.renderSetUp(mainScreenBounds, true);
            mainCameraSet3D(true);
            mainVector.vector3DPolyListReset();

            df = mainPlugInFront[index];

            // Each pass takes image dg, starting two past the front and wrapping into 0..n-1. dh
            // is that image's place on the ring plus the current rotation, kept below 360000. The
            // front image at rest lands on dh 0.
            for (dd = (0); (dd < (mainPlugNum[index])); dd++)
            {
                dg = df + dd + 2;

                while ((dg < 0))
                {
                    dg = dg + mainPlugNum[index];
                }
                while ((dg >= mainPlugNum[index]))
                {
                    dg = dg - mainPlugNum[index];
                }

                dh = 360000 - (360000 * dg / mainPlugNum[index]) + main3DAngleY;
                if ((dh >= 360000))
                {
                    dh = dh - 360000;
                }

                // Alpha depends on the angle. |dh-180000|/180000 is 1 at the front and 0 opposite
                // it. Values up to 0.6 become fully transparent, and higher values are rescaled to
                // 0..1. Example: dh 36000 gives 0.8, then (0.8-0.6)/0.4 = 0.5. The shadow's alpha
                // is a fifth of that.
                mainColorWhite[3] = (dh - 180000f) / 180000f;
                if ((mainColorWhite[3] < 0))
                {
                    mainColorWhite[3] = -mainColorWhite[3];
                }
                if ((mainColorWhite[3] <= 0.6f))
                {
                    mainColorWhite[3] = 0;
                }
                else
                {
                    mainColorWhite[3] = (mainColorWhite[3] - 0.6f) / 0.4f;
                }

                mainColorBlack[3] = mainColorWhite[3] / 5f;

                mainVector.vectorRenderSetAngle(0, dh, 0);

                // A shadow copy is drawn at depth 10 less, shifted 4,4, before the image itself is
                // drawn at the ring depth. The rect and depth are restored so the next image
                // starts from the same values.
                main3DPosZ = main3DPosZ - 10;
                rectPlug.offset(4, 4);
                mainDraw2DImage(mainPlugStart[index] + dg, rectPlug, mainColorBlack, false);
                rectPlug.offset(-4, -4);
                main3DPosZ = main3DPosZ + 10;
                mainDraw2DImage(mainPlugStart[index] + dg, rectPlug, mainColorWhite, false);
            }

            // Both colours are shared with other drawing, so their alpha goes back to 1.
            mainColorWhite[3] = mainColorBlack[3] = 1;

            // For the logo set the arrows are spaced from a wider cw than the image width used
            // above.
            if ((drawLogos))
            {
                if ((mainSetupSuper))
                {
                    cw = 320;
                }
                else
                {
                    cw = 192;
                }
            }

            mainVector.vectorRenderSetAngle(0, 0, 0);

            mainPoly.texture = null;
            mainPoly.ptColor[0][0] = mainMenuIndicatorColor[0];
            mainPoly.ptColor[0][1] = mainMenuIndicatorColor[1];
            mainPoly.ptColor[0][2] = mainMenuIndicatorColor[2];
            mainPoly.ptColor[0][3] = mainMenuIndicatorColor[3];

            mainPoly.ptZ[0] = mainPoly.ptZ[1] = mainPoly.ptZ[2] = mainPoly.ptZ[3] = main3DPosZ;

            // The arrow half-size pulses with the tick. (tick&31)/4 runs 0..7, and after
            // subtracting 4 and taking the absolute value then adding 8, z cycles
            // 12,11,10,9,8,9,10,11.
            z = ((mainCurTick & 31) / 4) - 4;
            if ((z < 0))
            {
                z = -z;
            }
            z = z + 8;

            // The arrow under the cursor (1 left, 2 right) is enlarged by 16; this is undone before
            // the other arrow is sized.
            if ((mainPlugCursor[index] == 1))
            {
                z = z + 16;
            }

            by = dc;

            // The left arrow is a quad whose first and last points coincide, forming a triangle.
            // Its tip is at cx - z on row dc, and its back edge is at cx, spanning dc-z to dc+z.
            // cx lies 80% of cw left of the centre.
            mainPoly.ptY[0] = by;
            mainPoly.ptY[1] = mainPoly.ptY[0] - z;
            mainPoly.ptY[2] = mainPoly.ptY[0] + z;
            mainPoly.ptY[3] = mainPoly.ptY[0];

            cx = db - (cw * 8 / 10);

            mainPoly.ptX[0] = mainPoly.ptX[3] = cx - z;
            mainPoly.ptX[1] = mainPoly.ptX[2] = mainPoly.ptX[0] + z;

            mainVector.vectorRenderPolyDef(mainPoly);

            if ((mainPlugCursor[index] == 1))
            {
                z = z - 16;
            }

            by = (mainVector.vectorRenderGetLast3DPoly().bounds2DT + mainVector.vectorRenderGetLast3DPoly().bounds2DB) / 2;
            // The arrow's projected 2D bounds give its screen position. The left arrow's vertical
            // middle and right edge are stored per set in mainPlugArrowY and mainPlugArrowXL.
            cx = mainVector.vectorRenderGetLast3DPoly().bounds2DR;

            mainPlugArrowY[index] = by;
            mainPlugArrowXL[index] = cx;

            if ((mainPlugCursor[index] == 2))
            {
                z = z + 16;
            }

            by = dc;

            mainPoly.ptY[0] = by;
            mainPoly.ptY[1] = mainPoly.ptY[0] - z;
            mainPoly.ptY[2] = mainPoly.ptY[0] + z;
            mainPoly.ptY[3] = mainPoly.ptY[0];

            // The right arrow mirrors the left one: it sits 80% of cw right of centre with its tip
            // pointing right. Only its left edge is stored, in mainPlugArrowXR.
            cx = db + (cw * 8 / 10);

            mainPoly.ptX[0] = mainPoly.ptX[3] = cx + z;
            mainPoly.ptX[1] = mainPoly.ptX[2] = mainPoly.ptX[0] - z;

            mainVector.vectorRenderPolyDef(mainPoly);

            cx = mainVector.vectorRenderGetLast3DPoly().bounds2DL;

            mainPlugArrowXR[index] = cx;

            // Every poly in the vector's 3D list, which was reset before the ring was built, is
            // drawn through mainGL. Null entries are skipped.
            de = mainVector.vector3DPolyListGetNumPolies();

            for (dd = (0); (dd < de); dd++)
            {
                var polyGL3D = mainVector.vector3DPolyListGetPoly(dd, true);

                if ((polyGL3D != null))
                {
                    mainGL.renderDrawPolyDef(polyGL3D);
                }
            }

            mainCameraSet3D(false);

            mainGL.renderSetUp(mainScreenBounds, false);

            // The depth returns to 0 before any flat drawing.
            main3DPosZ = 0;

            // For the logo set this adds a square button in the bottom-left corner (80 or 64
            // pixels, 8 in from the edges) and a text button below the carousel. Both are drawn in
            // one batch with mainTextureMenu, which is loaded on first use.
            if (((mainPlugShowLogos) && (drawLogos)))
            {
                db++;
                dc = dc + (cx / 2);

                if ((mainTextureMenu == null))
                {
                    mainTextureMenu = new image(mainGL.renderGL, "Textures", 10059, true, false);
                }

                mainGL.renderDrawPolysBegin(false, mainTextureMenu.isPremultiplied());
                mainDoingPolyArray = true;

                rectPlug.bottom = mainScreenBounds.bottom - 8;
                rectPlug.left = mainScreenBounds.left + 8;

                if ((mainSetupSuper))
                {
                    rectPlug.top = rectPlug.bottom - 80;
                    rectPlug.right = rectPlug.left + 80;
                }
                else
                {
                    rectPlug.top = rectPlug.bottom - 64;
                    rectPlug.right = rectPlug.left + 64;
                }

                mainMenuRects[MAIN_MENU_UNDO_UNDO].copyRect(rectPlug);
                mainDraw2DImage(MAIN_MENU_UNDO_UNDO, rectPlug, null, false);

                // When the URL for the current pair of front images (set 0 by logo set) is empty,
                // the text button and its label are drawn faded.
                if ((mainStrUrls[mainPlugInFront[0]][mainPlugInFront[1]].Length == 0))
                {
                    mainColorWhite[3] = 0.45f;
                    mainAlertTextColor[3] = 0.35f;
                }

                if ((mainSetupSuper))
                {
                    cw = 512;
                    cx = 64;
                }
                else
                {
                    cw = 256;
                    cx = 32;
                }

                dc = dc + cx;

                // The text button is centred on db, with its centre one button height below dc.
                rectPlug.top = dc - (cx / 2);
                rectPlug.bottom = rectPlug.top + cx;

                rectPlug.left = db - (cw / 2);
                rectPlug.right = rectPlug.left + cw;

                mainMenuRects[MAIN_MENU_TEXT_BUTTON].copyRect(rectPlug);

                mainDraw2DImage(MAIN_MENU_TEXT_BUTTON, rectPlug, mainColorWhite, false);

                mainGL.renderDrawPolysEnd(mainTextureMenu);

                mainDoingPolyArray = false;

                if ((mainSetupSuper))
                {
                    fontSize = 36;
                }
                else
                {
                    fontSize = 18;
                }

                // mainGLStringScratch is created once and shared by several texts. Its string and
                // size are set again before every use, because another caller may have changed
                // them.
                if ((mainGLStringScratch == null))
                {
                    mainGLStringScratch = new myString(mainGL.renderGL, mainStrPlugs[mainPlugInFront[1]], fontSize);
                }
                else
                {
                    mainGLStringScratch.setString(mainStrPlugs[mainPlugInFront[1]]);
                    mainGLStringScratch.setFontSize(fontSize);
                }

                by = db - (mainGLStringScratch.getWidth(false) / 2);
                cw = dc + (fontSize * 28 / 100);
                mainGLStringScratch.draw(by, cw, 0, mainAlertTextColor);
            }


            // The faded alphas are restored whether or not the logo block ran.
            mainColorWhite[3] = mainAlertTextColor[3] = 1;

            // On the Metro platform an extra line is drawn half a cx further down, also through
            // the shared scratch string, with a shadow.
            if ((mainApp.platform == appDef.PLAT_METRO))
            {
                dc = dc + (cx / 2);

                if ((mainSetupSuper))
                {
                    fontSize = 28;
                }
                else
                {
                    fontSize = 14;
                }

                if ((mainGLStringScratch == null))
                {
                    mainGLStringScratch = new myString(mainGL.renderGL, mainStrPlugMetro, fontSize);
                }
                else
                {

                    mainGLStringScratch.setString(mainStrPlugMetro);
                    mainGLStringScratch.setFontSize(fontSize);
                }

                by = db - (mainGLStringScratch.getWidth(false) / 2);
                cw = dc + (fontSize * 28 / 100);
                mainGLStringScratch.draw(by + 1, cw + 1, 0, mainColorShadow50);
                mainGLStringScratch.draw(by, cw, 0, mainColorWhite);
            }

            return changed;
        }

        /// <summary>
        /// A nonzero mode only starts a phase: mainSplashMode becomes mode-1 and the phase is timed
        /// from now. For example, mainStartGame passes 4, which gives slide-out mode 3. With mode 0
        /// the current phase is advanced and drawn. Mode 2 slides the pieces in over 200 ticks, 1
        /// holds them at rest, 3 slides them out over 30 ticks, and 0 draws nothing. The first call
        /// in the splash with mainSplashTick still 0 starts mode 2.
        /// </summary>
        private void mainDrawSplash(int mode)
        {
            int cw;
            int cx;


            if ((mode != 0))
            {
                mainSplashTick = mainCurTick;
                mainSplashMode = mode - 1;
                return;
            }
            else if (((mainInSplash) && (mainSplashTick == 0)))
            {
                mainSplashTick = mainCurTick;
                mainSplashMode = 2;
            }

            rectDef rectSplash;
            rectDef rectScratch;

            rectDef rectPlay;

            int z;
            int by;
            int picWidth;
            int picHeight;
            int startX;
            int startY;
            int picX;
            int picY;
            int elapsedTicks;
            int timeDiff;

            if ((mainSplashMode == 2))
                timeDiff = 200; // SPLASH_TICKS_FADE_IN
            else if ((mainSplashMode == 3))
                timeDiff = 30; // SPLASH_TICKS_FADE_OUT
            else
                timeDiff = 0;

            elapsedTicks = mainCurTick - mainSplashTick;
            // When a phase's time is up, mode 2 becomes 1 and mode 3 becomes 0. In mode 1 the
            // elapsed ticks and length are zeroed, so the pieces stay at their rest positions.
            if ((elapsedTicks >= timeDiff))
            {
                if ((mainSplashMode == 2))
                {
                    mainSplashMode = 1;
                }
                else if ((mainSplashMode == 3))
                {
                    mainSplashMode = 0;
                }
                else
                {
                    elapsedTicks = timeDiff = 0;
                }
            }

            if ((mainSplashMode == 0))
            {
                return;
            }

            // The splash is not drawn under the logo carousel, the info screen, or an open menu
            // selection.
            if ((mainPlugIsOn) && (mainPlugShowLogos))
            {
                return;
            }
            else if ((mainInfoIsOn))
            {
                return;
            }
            else if (((mainMenuOpen) && (mainMenuSelection >= 0)))
            {
                return;
            }

            rectSplash = new rectDef();
            rectScratch = new rectDef();
            rectPlay = new rectDef();

            int fontSize;

            if (mainApp.highRes)
            {
                fontSize = 24;
            }
            else if (mainDPI >= 174)
            {
                fontSize = 24;
            }
            else
            {
                fontSize = 12;
            }
            mainGLStringVersion.setFontSize(fontSize);

            rectPlay.copyRect(mainPlayBounds);

            int availableWidth = rectPlay.right - rectPlay.left;

            // Six possible size bitmaps
            int size;
            // The size class comes from the play width. 988 or more gives class 0 (a 1024x256
            // frame), and below 300 gives class 5 (256x64). A width of 600 gives class 2, which is
            // 512x128.
            if (availableWidth < 300)
            {
                size = 5;
            }
            else if (availableWidth < 360)
            {
                size = 4;
            }
            else if (availableWidth < 480)
            {
                size = 3;
            }
            else if (availableWidth < 740)
            {
                size = 2;
            }
            else if (availableWidth < 988)
            {
                size = 1;
            }
            else
            {
                size = 0;
            }

            rectSplash.top = 0;
            rectSplash.left = 0;
            if (size == 0)
            {
                rectSplash.bottom = 256;
                rectSplash.right = 1024;
            }
            else if (size == 1)
            {
                rectSplash.bottom = 192;
                rectSplash.right = 768;
            }
            else if (size == 2)
            {
                rectSplash.bottom = 128;
                rectSplash.right = 512;
            }
            else if (size == 3)
            {
                rectSplash.bottom = 96;
                rectSplash.right = 384;
            }
            else if (size == 4)
            {
                rectSplash.bottom = 80;
                rectSplash.right = 320;
            }
            else
            {
                rectSplash.bottom = 64;
                rectSplash.right = 256;
            }

            // The frame is centred in the play area, then raised by a sixteenth of the play height.
            rectSplash.offset((rectPlay.right - rectPlay.left - (rectSplash.right - rectSplash.left)) / 2 + rectPlay.left, (rectPlay.bottom - rectPlay.top - (rectSplash.bottom - rectSplash.top)) / 2 + rectPlay.top - ((rectPlay.bottom - rectPlay.top) / 16));

            startX = startY = cw = cx = 0;


            // The seven pieces are loaded and drawn from index 6 down to 0. Each native size is
            // scaled by its class, and pieces 0 to 2 use a wider horizontal factor than pieces 3
            // to 6. In class 2, a 200x100 piece 3 becomes 100x50, while piece 0 keeps its width
            // and its height is halved. In class 0, pieces 0 to 2 double their width.
            for (var px = 6; px >= 0; px--)
            {
                mainLoadOnDemand(MAIN_MENU_SPLASH_1 + px);
                mainMenuPics[MAIN_MENU_SPLASH_1 + px].load();

                rectScratch.top = 0;
                rectScratch.left = 0;
                rectScratch.bottom = mainMenuPics[MAIN_MENU_SPLASH_1 + px].height;
                rectScratch.right = mainMenuPics[MAIN_MENU_SPLASH_1 + px].width;

                if (size == 0)
                {
                    if (px < 3)
                    {
                        rectScratch.right += (rectScratch.right - rectScratch.left) * 8 / 8;
                    }
                }
                else if (size == 1)
                {
                    if (px < 3)
                    {
                        rectScratch.right += (rectScratch.right - rectScratch.left) * 4 / 8;
                    }
                    else
                    {
                        rectScratch.right -= (rectScratch.right - rectScratch.left) * 2 / 8;
                    }
                    rectScratch.bottom -= (rectScratch.bottom - rectScratch.top) * 2 / 8;
                }
                else if (size == 2)
                {
                    if (px < 3)
                    {
                        rectScratch.right = rectScratch.right;
                    }
                    else
                    {
                        rectScratch.right -= (rectScratch.right - rectScratch.left) * 4 / 8;
                    }
                    rectScratch.bottom -= (rectScratch.bottom - rectScratch.top) * 4 / 8;
                }
                else if (size == 3)
                {
                    if (px < 3)
                    {
                        rectScratch.right -= (rectScratch.right - rectScratch.left) * 2 / 8;
                    }
                    else
                    {
                        rectScratch.right -= (rectScratch.right - rectScratch.left) * 5 / 8;
                    }
                    rectScratch.bottom -= (rectScratch.bottom - rectScratch.top) * 5 / 8;
                }
                else if (size == 4)
                {
                    if (px < 3)
                    {
                        rectScratch.right -= (rectScratch.right - rectScratch.left) * 3 / 8;
                    }
                    else
                    {
                        rectScratch.right -= (rectScratch.right - rectScratch.left) * 11 / 16;
                    }
                    rectScratch.bottom -= (rectScratch.bottom - rectScratch.top) * 11 / 16;
                }
                else
                {
                    if (px < 3)
                    {
                        rectScratch.right -= (rectScratch.right - rectScratch.left) * 4 / 8;
                    }
                    else
                    {
                        rectScratch.right -= (rectScratch.right - rectScratch.left) * 6 / 8;
                    }
                    rectScratch.bottom -= (rectScratch.bottom - rectScratch.top) * 6 / 8;
                }
                picWidth = rectScratch.right - rectScratch.left;
                picHeight = rectScratch.bottom - rectScratch.top;

                // The rest position is the piece's mainSplashOffsetX/Y offset scaled by the frame
                // width over 1024. For example, an offset of 160 in class 3 becomes 160*3/8 = 60.
                if (size == 0)
                {
                    startX = picX = rectSplash.left + mainSplashOffsetX[px];
                    startY = picY = rectSplash.top + mainSplashOffsetY[px];
                }
                else if (size == 1)
                {
                    // 1024 / 768 = 4/3
                    startX = picX = rectSplash.left + mainSplashOffsetX[px] * 6 / 8;
                    startY = picY = rectSplash.top + mainSplashOffsetY[px] * 6 / 8;
                }
                else if (size == 2)
                {
                    // 1024 / 512 = 2
                    startX = picX = rectSplash.left + mainSplashOffsetX[px] * 4 / 8;
                    startY = picY = rectSplash.top + mainSplashOffsetY[px] * 4 / 8;
                }
                else if (size == 3)
                {
                    // 1024 / 384 = 8/3
                    startX = picX = rectSplash.left + mainSplashOffsetX[px] * 3 / 8;
                    startY = picY = rectSplash.top + mainSplashOffsetY[px] * 3 / 8;
                }
                else if (size == 4)
                {
                    // 1024 / 320 = 3.2
                    startX = picX = rectSplash.left + mainSplashOffsetX[px] * 5 / 16;
                    startY = picY = rectSplash.top + mainSplashOffsetY[px] * 5 / 16;
                }
                else
                {
                    // 1024 / 256 = 4
                    startX = picX = rectSplash.left + mainSplashOffsetX[px] * 2 / 8;
                    startY = picY = rectSplash.top + mainSplashOffsetY[px] * 2 / 8;
                }

                // Piece 6 anchors the version text. Its x is the piece's horizontal centre,
                // clamped so the text ends 3 pixels inside the play area's right edge. Its y is an
                // eighth of the piece height below the piece, plus fontSize. The piece's bottom is
                // also stored as mainPlugPos for mainDrawPlug.
                if ((px == 6))
                {
                    cx = rectPlay.right - mainGLStringVersion.getWidth(false) - 3;
                    cw = picX + (picWidth / 2);
                    if ((cw > cx))
                    {
                        cw = cx;
                    }
                    cx = picY + (picHeight * 9 / 8) + fontSize;

                    mainPlugPos = picY + picHeight;
                }

                // splashAnimDir gives each piece's entry side: 1 above the top, 2 left, 3 below
                // the bottom, 4 right. Any other value keeps the start at rest, so that piece does
                // not move.
                if ((splashAnimDir[px] == 1))
                {
                    startY = rectPlay.top - picHeight;
                }
                else if ((splashAnimDir[px] == 2))
                {
                    startX = rectPlay.left - picWidth;
                }
                else if ((splashAnimDir[px] == 3))
                {
                    startY = rectPlay.bottom;
                }
                else if ((splashAnimDir[px] == 4))
                {
                    startX = rectPlay.right;
                }

                // Movement is linear: slide-in goes from start to rest, and slide-out goes from
                // rest back to start. Example: rest x 300, start -200, 100 of 200 ticks gives 50.
                if ((timeDiff != 0))
                {
                    if ((mainSplashMode == 2))
                    {
                        picX = startX + (picX - startX) * elapsedTicks / timeDiff;
                        picY = startY + (picY - startY) * elapsedTicks / timeDiff;
                    }
                    else if ((mainSplashMode == 3))
                    {
                        picX = picX + (startX - picX) * elapsedTicks / timeDiff;
                        picY = picY + (startY - picY) * elapsedTicks / timeDiff;
                    }
                }

                rectScratch.offset(picX - rectScratch.left, picY - rectScratch.top);

                // Pieces 0 to 2 each keep four values that advance once per tick since the
                // previous frame. Each value steps 1/128 toward a target of procRandom()/4, with
                // the sign flipped when the value is positive. Reaching the target clears it to 0,
                // so a new one is chosen.
                if ((px < 3))
                {
                    z = mainCurTick - mainPrevTick;
                    while ((z-- > 0))
                    {
                        for (by = (0); (by < 4); by++)
                        {
                            if (mainSplashCycleTarget[px][by] == 0)
                            {
                                mainSplashCycleTarget[px][by] = mainSystemProcs.procRandom() / 4f;
                                if (mainSplashCycleLoc[px][by] > 0)
                                {
                                    mainSplashCycleTarget[px][by] = -mainSplashCycleTarget[px][by];
                                }
                            }
                            if (mainSplashCycleLoc[px][by] < mainSplashCycleTarget[px][by])
                            {
                                mainSplashCycleLoc[px][by] = mainSplashCycleLoc[px][by] + 0.0078125f;
                                if (mainSplashCycleLoc[px][by] >= mainSplashCycleTarget[px][by])
                                {
                                    mainSplashCycleTarget[px][by] = 0;
                                }
                            }
                            else
                            {
                                mainSplashCycleLoc[px][by] = mainSplashCycleLoc[px][by] - 0.0078125f;
                                if (mainSplashCycleLoc[px][by] <= mainSplashCycleTarget[px][by])
                                {
                                    mainSplashCycleTarget[px][by] = 0;
                                }
                            }
                        }
                    }
                }

                // With logos on, the pieces are positioned and animated but not drawn, so
                // mainPlugPos and the version anchor stay current.
                if ((mainPlugShowLogos))
                {
                    continue;
                }

                mainDraw2DImage(MAIN_MENU_SPLASH_1 + px, rectScratch, mainSplashColor[px], false);
            }

            if ((mainSplashMode == 3))
            {
                return;
            }

            if (((mainGLStringVersion != null) && (!(mainPlugShowLogos))))
            {
                mainGLStringVersion.draw(cw + 1, cx + 1, 0, mainColorShadow50);
                mainGLStringVersion.draw(cw, cx, 0, mainColorWhite);
            }

            cw = rectPlay.left + 2;
            cx = rectPlay.bottom - 3;

            if ((mainGLStringCopyright != null))
            {
                mainGLStringCopyright.draw(cw + 1, cx + 1, 0, mainColorShadow50);
                mainGLStringCopyright.draw(cw, cx, 0, mainColorWhite);
            }


        }

        /// <summary>
        /// Draws a 48x48 cursor image at the mouse. Nothing is drawn while VALUE_IN_BACKGROUND is
        /// nonzero. The hotspot is computed with rounding (+64 before /128): (48*20+64)/128 = 8 and
        /// (48*5+64)/128 = 2. So the mouse point lies 8 pixels right of and 2 pixels below the
        /// image's top-left corner.
        /// </summary>
        private void mainDrawCursor()
        {
            if ((mainSystemProcs.procGetValue(VALUE_IN_BACKGROUND) != 0))
            {
                return;
            }

            rectDef destRect;

            int sizeX;
            int sizeY;
            int x;
            int y;

            sizeX = sizeY = 48;

            x = (sizeX * 20 + 64) / 128;
            y = (sizeY * 5 + 64) / 128;

            destRect = new rectDef();

            destRect.top = mainMouseY - y;
            destRect.left = mainMouseX - x;
            destRect.bottom = destRect.top + sizeY;
            destRect.right = destRect.left + sizeX;

            mainDraw2DImage(MAIN_MENU_CURSOR, destRect, null, false);
        }

        /// <summary>
        /// Draws one firefly sprite of a trail. The radius grows with opacity and with the play
        /// size: (6000*opacity+6000)*(w+h)/1792, then rounded from thousandths. When w+h is 1792,
        /// opacity 1 gives a radius of 12. locX and locY are 0..100000 fractions of the play bounds
        /// after an inset by minus a quarter of their width and height.
        /// </summary>
        private void mainDrawFirefly(int locX, int locY, float opacity)
        {
            int x;
            var rect = new rectDef(mainPlayBounds);

            x = (int)(6000 * opacity) + 6000;

            x = x * (rect.width() + rect.height()) / 1792;

            x = (x + 500) / 1000;

            rect.inset(-rect.width() / 4, -rect.height() / 4);

            locX = rect.left + rect.width() * locX / 100000;
            locY = rect.top + rect.height() * locY / 100000;

            // Any point other than the full-opacity head is drawn at a quarter of its opacity,
            // through mainColorFirefly.
            if (opacity != 1)
            {
                opacity /= 4;
            }

            rect.top = locY - x;
            rect.left = locX - x;
            rect.bottom = locY + x;
            rect.right = locX + x;

            // Nothing is drawn unless the game's fire-flies animation is on.
            if (mainGameInstance.gameGetAnimationOn(gameEngine.GAME_ANIM_FIRE_FLIES))
            {
                mainLoadOnDemand(MAIN_MENU_FIREFLY);

                if (opacity == 1)
                {
                    mainDraw2DImage(MAIN_MENU_FIREFLY, rect, mainColorWhite, false);
                }
                else
                {
                    mainColorFirefly[3] = opacity;

                    mainDraw2DImage(MAIN_MENU_FIREFLY, rect, mainColorFirefly, false);
                }
            }

        }

        /// <summary>
        /// Draws four firefly trails in one batch with the firefly texture, from fly 3 down to 0.
        /// Nothing is drawn if the image is not available.
        /// </summary>
        private void mainDrawFireflies()
        {
            mainLoadOnDemand(MAIN_MENU_FIREFLY);
            if (mainMenuPics[MAIN_MENU_FIREFLY] == null)
            {
                return;
            }

            mainGL.renderDrawPolysBegin(false, mainMenuPics[MAIN_MENU_FIREFLY].isPremultiplied());
            mainDoingPolyArray = true;

            var numPoints = 38;

            for (var flyIndex = 3; (flyIndex >= 0); flyIndex--)
            {
                // Each trail has 38 sprites. Even z uses stored point z/2, and odd z uses the
                // midpoint to the next point, so indexes up to 19 are read. Opacity falls from 1
                // at the head (z 0) to 1/38 at the tail.
                for (var z = (0); (z < numPoints); z++)
                {
                    var loc1 = mainFireFlies[flyIndex].locX[z / 2];
                    var loc2 = mainFireFlies[flyIndex].locY[z / 2];

                    if ((z & 1) != 0)
                    {
                        loc1 = loc1 + (mainFireFlies[flyIndex].locX[(z / 2) + 1] - loc1) / 2;
                        loc2 = loc2 + (mainFireFlies[flyIndex].locY[(z / 2) + 1] - loc2) / 2;
                    }

                    var opacity = (float)(numPoints - z) / numPoints;

                    mainDrawFirefly(loc1, loc2, opacity);
                }
            }

            mainGL.renderDrawPolysEnd(mainMenuPics[MAIN_MENU_FIREFLY]);

            mainDoingPolyArray = false;
        }

        /// <summary>
        /// Refreshes the time string and then draws one of three things at the top-left: the
        /// registration time-out notice, the license messages, or the timer.
        /// </summary>
        private void mainDrawTimer()
        {
            string msg;
            int secTime = 0;
            int fontSize;
            int x;
            int y;
            int by;
            bool cw = false;

            if (mainSetupWidth < 440)
            {
                fontSize = 16;
            }
            else
            {
                fontSize = 24;
            }

            if (mainInSplash == false)
            {
                // cw marks a trial countdown, active when mainRegTimerOn is set, app is 0 and the
                // game is not free. The time played, divided by 60, becomes secTime.
                if ((mainRegTimerOn) && (mainApp.app == 0) && (!(mainGameInstance.gameIsFree())))
                {
                    cw = true;
                }

                secTime = mainGameInstance.gameGetTimePlayed((mainMenuOpen) && (mainMenuSelection >= 0)) / 60;

                if ((cw))
                {
                    // At 120 the countdown ends: the game is aborted and mainRegMsgTick is set 600
                    // ticks ahead to show the time-out notice. Otherwise the time shown is what
                    // remains of 120.
                    if ((secTime >= (2 * 60)))
                    {
                        cw = false;

                        mainAbortGame(false);

                        mainRegMsgTick = mainCurTick + (10 * 60); // 10 SECS
                    }
                    else
                    {
                        secTime = ((2 * 60) - secTime);
                    }
                }

                if ((mainStringTime != null))
                {
                    // Seconds are padded to two digits, so 65 shows as 1:05 and 75 as 1:15.
                    if ((secTime % 60) < 10)
                    {
                        mainStringTime.setString((secTime / 60) + ":0" + (secTime % 60));
                    }
                    else
                    {
                        mainStringTime.setString((secTime / 60) + ":" + (secTime % 60));
                    }
                }
            }

            // In the splash, before mainRegMsgTick, only the time-out notice is drawn, and the
            // method returns.
            if (((mainInSplash) && (mainCurTick < mainRegMsgTick)))
            {
                if (mainGLStringScratch == null)
                {
                    mainGLStringScratch = new myString(mainGL.renderGL, mainStrings.getString(appStrings.APP_STR_REG_TIME_OUT), fontSize);
                }
                else
                {
                    mainGLStringScratch.setString(mainStrings.getString(appStrings.APP_STR_REG_TIME_OUT));
                    mainGLStringScratch.setFontSize(fontSize);
                }

                x = mainScreenBounds.left + 2;
                y = mainScreenBounds.top + fontSize;

                mainGLStringScratch.draw(x + 1, y + 1, 0, mainColorShadow50);
                mainGLStringScratch.draw(x, y, 0, mainColorWhite);
                return;
            }
            else if ((mainInSplash) && (!(mainLicensed)))
            {
                if (mainGLStringScratch == null)
                {
                    mainGLStringScratch = new myString(mainGL.renderGL, mainStrings.getString(appStrings.APP_STR_LICENSE_FAILED), fontSize);
                }
                else
                {
                    mainGLStringScratch.setString(mainStrings.getString(appStrings.APP_STR_LICENSE_FAILED));
                    mainGLStringScratch.setFontSize(fontSize);
                }

                x = mainScreenBounds.left + 2;
                y = mainScreenBounds.top + fontSize;

                // Before mainLicenseTick the text blinks in 20-tick spans; after it, the text is
                // steady. For example, 30 ticks before gives 30/20 = 1, odd, so it is shown; 10
                // ticks before gives 0, so it is hidden.
                if ((mainCurTick > mainLicenseTick) || (((mainLicenseTick - mainCurTick) / 20 & 1) != 0))
                {
                    mainGLStringScratch.draw(x + 1, y + 1, 0, mainColorShadow50);
                    mainGLStringScratch.draw(x, y, 0, mainColorWhite);
                }

                if ((mainLicenseTime >= 0) || (mainApp.app == 0))
                {
                    fontSize = 12;
                    // The wrapped message is built only once, when mainGLStringMessage is still
                    // null. Its width is the screen width minus 48 (480 or less) or minus 80,
                    // capped at 512, so a 1024 screen gives 512. Its text is the expired notice,
                    // the Klondike notice, or both.
                    if (mainGLStringMessage == null)
                    {
                        by = mainScreenBounds.width();
                        if (by <= 480)
                        {
                            by = by - 48;
                        }
                        else
                        {
                            by = by - 80;
                        }
                        if (by > 512)
                        {
                            by = 512;
                        }

                        if (mainLicenseTime >= 0)
                        {
                            msg = mainStrings.getString(appStrings.APP_STR_LICENSE_EXPIRED);
                            if (mainApp.app == 0)
                            {
                                msg = msg + " " + mainStrings.getString(appStrings.APP_STR_LICENSE_KLONDIKE);
                            }

                        }
                        else if (mainApp.app == 0)
                        {
                            msg = mainStrings.getString(appStrings.APP_STR_LICENSE_KLONDIKE);
                        }
                        else
                        {
                            msg = null;
                        }

                        if ((msg != null))
                        {
                            mainGLStringMessage = new myString(mainGL.renderGL, msg, by, 64, fontSize, false);
                        }
                    }

                    if ((mainGLStringMessage != null))
                    {
                        y = y + (fontSize * 3 / 2);
                        if ((mainCurTick > mainLicenseTick) || (((mainLicenseTick - mainCurTick) / 20 & 1) != 0))
                        {
                            mainGLStringMessage.draw(x + 1, y + 1, 0, mainColorShadow50);
                            mainGLStringMessage.draw(x, y, 0, mainColorWhite);
                        }
                    }
                }
            }
            else if (((mainMenuOpen) && (mainMenuSelection < 0)) || (cw))
            {
                // The timer shows with an open menu that has no selection, or during the
                // countdown. It is skipped under the logo carousel, the info screen, or at zero in
                // the splash. With 20 or fewer seconds left in the countdown it blinks every 45
                // ticks. With 10 or fewer it is drawn at double size.
                if ((mainStringTime != null))
                {
                    if ((mainPlugIsOn) && (mainPlugShowLogos))
                    {
                        return;
                    }
                    else if ((mainInfoIsOn))
                    {
                        return;
                    }
                    else if ((!(cw)) && (secTime == 0) && (mainInSplash))
                    {
                        return;
                    }
                    else if ((!(cw)) || (secTime > 20) || (((mainCurTick / 45) & 1) == 0))
                    {
                        if (((cw) && (secTime <= 10)))
                        {
                            if ((mainSetupSuper))
                            {
                                fontSize = 48;
                            }
                            else
                            {
                                fontSize = 24;
                            }
                        }
                        else if ((mainSetupSuper))
                        {
                            fontSize = 24;
                        }
                        else
                        {
                            fontSize = 12;
                        }

                        mainStringTime.setFontSize(fontSize);
                        mainStringTime.draw(mainScreenBounds.left + 3, mainScreenBounds.top + fontSize + 1, 0, mainColorShadow50);
                        mainStringTime.draw(mainScreenBounds.left + 2, mainScreenBounds.top + fontSize, 0, mainColorWhite);
                    }
                }
            }
        }

        private void mainDraw2DBackground()
        {
            // Fills the whole screen bounds with the background image.
            mainDraw2DImage(MAIN_MENU_BACKGROUND, mainScreenBounds, null, true);
        }

        /// <summary>
        /// Starts a game. The running game is ended first, except in the splash; from the splash,
        /// the slide-out starts instead. gameIndex 0 or above selects that game. A negative index
        /// uses mainMenuGameCur when the Choose menu is open in Solitaire Forever, and otherwise
        /// passes -1.
        /// </summary>
        private void mainStartGame(int gameIndex)
        {
            // start a new game

            if ((!(mainInSplash)))
            {
                mainGameInstance.gameEndGame(false, false);
            }

            mainGameInstance.gameSetCamera(gameEngine.GMEYE_LIVE);

            if ((mainInSplash))
            {
                // This call only sets mode 3 and its start tick, so later frames run the 30-tick
                // slide-out.
                mainDrawSplash(4);
            }

            // mainInSplash is cleared only after the splash checks above, which depend on its
            // earlier value.
            mainInSplash = false;

            mainScreenSaverTick = mainCurTick;


            mainTurnOffHideMenu();

            if ((gameIndex >= 0))
            {
                mainGameInstance.gameSetGame(null, gameIndex, -1);
            }
            else
            {
                if (((mainMenuOpen) && (mainMenuSelection == MAIN_MENU_CHOOSE) &&
                    (mainApp.app == appDef.APP_SOLITAIRE_FOREVER)))
                {
                    mainGameInstance.gameSetGame(null, mainMenuGameCur, -1);
                }
                else
                {
                    mainGameInstance.gameSetGame(null, -1, -1);
                }
            }

            // The menu state is cleared after gameSetGame, because choosing the game reads
            // mainMenuOpen and mainMenuSelection.
            mainMenuSelection = -1;
            mainMenuOpen = false;

            mainSetHelpOn();

            // VALUE_ACTIVE_GAME gets the index of the game actually set.
            mainSystemProcs.procSetValue(VALUE_ACTIVE_GAME, mainGameInstance.gameGetGameIndex());
        }
    }
}
