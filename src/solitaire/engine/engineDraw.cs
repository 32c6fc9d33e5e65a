/*
 * Draws the menu layer: textured quads, a fading flash, an info panel, an alert dialog with
 * buttons, timed response text, game AKA and stats text, alphabet letter tiles and the menu
 * background with soft edges. Most routines fill the shared mainPoly polygon and send it either to
 * the vector renderer, while main3DOn is set, or to the GL renderer, which draws it at once or
 * adds it to a batch. mainCameraSet3D switches between these modes: it saves the camera when 3D
 * starts and puts it back when 3D ends. Text is kept in myString fields that are built on first
 * use and reused on later frames.
 */
using System;
using tools.common;
using tools.platform;

namespace solitaire.engine
{
	internal partial class engine
	{
		// Main
		// -----------------------------------------
		// functions

		private void mainCameraSet3D(bool turnOn)
		{
			// Turning 3D off puts back the saved camera only if 3D was on and a camera was saved,
			// so calling it repeatedly with false does not apply the camera again. It then resets
			// the origin (the call whose last argument is 1) and the angle to zero.
			if( turnOn==false )
			{
				if( main3DOn && mainCameraRestore!=null )
					mainVector.vectorCameraSetCamera(mainCameraRestore);
				main3DOn = false;
				mainVector.vectorRenderSetOrigin(0, 0, 0, 1);
				mainVector.vectorRenderSetAngle(0, 0, 0);
				return;
			}
			// The camera is saved only on the step from off to on. A second call with true would
			// otherwise overwrite the saved camera with the 3D one and lose the restore point.
			if( main3DOn==false ) {
				if( mainCameraRestore==null )
					mainCameraRestore = new vector.vectorCameraDef();
				mainVector.vectorCameraGetCamera(mainCameraRestore);
			}

			main3DOn = true;

			// The origin is set twice, with last argument 0 and then 1, both to the centre of the
			// play bounds.
			mainVector.vectorRenderSetOrigin(mainPlayBounds.centerX(), mainPlayBounds.centerY(), 0, 0);
			mainVector.vectorRenderSetOrigin(mainPlayBounds.centerX(), mainPlayBounds.centerY(), 0, 1);
			mainVector.vectorRenderSetAngle(0, 0, 0);
			if( mainCamera3D==null )
				mainCamera3D = new vector.vectorCameraDef();
			// The current camera is read into mainCamera3D first, so any fields not overwritten
			// below keep their current values. The camera is then centred on the play bounds with
			// zero angles and a Z strafe of 1500.
			mainVector.vectorCameraGetCamera(mainCamera3D);
			mainCamera3D.cameraX = mainPlayBounds.centerX();
			mainCamera3D.cameraY = mainPlayBounds.centerY();
			mainCamera3D.cameraZ = 0;
			mainCamera3D.cameraAngleX = 0;
			mainCamera3D.cameraAngleY = 0;
			mainCamera3D.cameraAngleZ = 0;
			mainCamera3D.cameraStrafeX = 0;
			mainCamera3D.cameraStrafeY = 0;
			mainCamera3D.cameraStrafeZ = 1500;
			mainCamera3D.cameraRStrafeX = 0;
			mainCamera3D.cameraRStrafeY = 0;
			mainCamera3D.cameraRStrafeZ = 0;
			mainVector.vectorCameraSetCamera(mainCamera3D);
		}

		/// <summary>
		/// Builds one quad in the shared mainPoly and draws it. When a poly-array batch is in
		/// progress, the texture is left null, no image is loaded, and the quad is added to the
		/// batch. Otherwise the image is loaded on demand and drawn at once. index must be a valid
		/// slot of mainMenuPics.
		/// </summary>
		private void mainDraw2DImage(int index, rectDef bounds, rectDef clip, float[] colorRGBA, bool noMask)
		{
			if( mainDoingPolyArray )
				mainPoly.texture = null;
			else {
				mainLoadOnDemand(index);
				mainPoly.texture = mainMenuPics[index];
			}
			mainPoly.numPoints = 4;
			mainPoly.texDecal = false;
			mainPoly.multiColors = false;
			// drawFlags start at 2. Bit 1 is added only outside 3D mode, and bit 128 only when
			// noMask is set.
			mainPoly.drawFlags = 2;
			if( main3DOn==false )
				mainPoly.drawFlags |= 1;
			if( noMask )
				mainPoly.drawFlags |= 128;

			// For splash images, each corner gets the passed colour plus that corner's offset from
			// mainSplashCycleLoc, clamped to 0..1. When alpha is exactly 1, all four alphas are
			// fixed at 1 and only RGB is cycled (ptCount 3); otherwise alpha is cycled as well.
			// Example: red 0.9 plus an offset of 0.2 gives 1.1, which is clamped to 1.0.
			if( index>=MAIN_MENU_SPLASH_1 && index<=MAIN_MENU_SPLASH_3 && colorRGBA!=null )
			{
				int ptCount;
				int pt;
				int color;
				float tempColor;

				mainPoly.multiColors = true;
				if( colorRGBA[3]==1 ) {
					mainPoly.ptColor[0][3] = mainPoly.ptColor[1][3] = mainPoly.ptColor[2][3] = mainPoly.ptColor[3][3] = colorRGBA[3];
					ptCount = 3;
				} else
					ptCount = 4;

				for(pt=0; pt<4; pt++) {
					for(color=0; color<ptCount; color++) {
						tempColor = colorRGBA[color] + mainSplashCycleLoc[index-MAIN_MENU_SPLASH_1][pt];
						if( tempColor<0.0 )
							tempColor = 0.0f;
						else if( tempColor>1.0 )
							tempColor = 1.0f;
						mainPoly.ptColor[pt][color] = tempColor;
					}
				}
			}
			else if( colorRGBA!=null )
			{
				// With multiColors off, one colour is written to vertex 0 only.
				mainPoly.ptColor[0][0] = colorRGBA[0];
				mainPoly.ptColor[0][1] = colorRGBA[1];
				mainPoly.ptColor[0][2] = colorRGBA[2];
				mainPoly.ptColor[0][3] = colorRGBA[3];
			}
			else
			{
				mainPoly.ptColor[0][0] = 1;
				mainPoly.ptColor[0][1] = 1;
				mainPoly.ptColor[0][2] = 1;
				mainPoly.ptColor[0][3] = 1;
			}

			// Card images take a pixel rectangle (x, y, width, height) from mainTexCoord and
			// normalise it to a 1024x512 atlas. Example: x 512 and width 128 map to 0.5 through
			// 0.625.
			if( index<MAIN_MENU_KLONDIKE_START ) { // cards
				mainPoly.ptTexX[0] = mainTexCoord[index][0]/1024.0f;
				mainPoly.ptTexY[0] = mainTexCoord[index][1]/512.0f;
				mainPoly.ptTexX[1] = mainPoly.ptTexX[0] + mainTexCoord[index][2]/1024.0f;
				mainPoly.ptTexY[1] = mainPoly.ptTexY[0];
				mainPoly.ptTexX[2] = mainPoly.ptTexX[1];
				mainPoly.ptTexY[2] = mainPoly.ptTexY[0] + mainTexCoord[index][3]/512.0f;
				mainPoly.ptTexX[3] = mainPoly.ptTexX[0];
				mainPoly.ptTexY[3] = mainPoly.ptTexY[2];
			}
			else if( index==MAIN_MENU_FIREFLY ) {
				mainPoly.ptTexX[0] = 0.25f;
				mainPoly.ptTexX[1] = 0.75f;
				mainPoly.ptTexX[2] = 0.75f;
				mainPoly.ptTexX[3] = 0.25f;
				mainPoly.ptTexY[0] = 0.25f;
				mainPoly.ptTexY[1] = 0.25f;
				mainPoly.ptTexY[2] = 0.75f;
				mainPoly.ptTexY[3] = 0.75f;
			}
			else if( clip!=null )
			{
				mainPoly.ptTexX[0] = (float)(clip.left - bounds.left) / (float)bounds.width();
				mainPoly.ptTexY[0] = (float)(clip.top - bounds.top) / (float)bounds.height();
				mainPoly.ptTexX[1] = (float)(clip.right - bounds.left) / (float)bounds.width();
				mainPoly.ptTexY[1] = mainPoly.ptTexY[0];
				mainPoly.ptTexX[2] = mainPoly.ptTexX[1];
				mainPoly.ptTexY[2] = (float)(clip.bottom - bounds.top) / (float)bounds.height();
				mainPoly.ptTexX[3] = mainPoly.ptTexX[0];
				mainPoly.ptTexY[3] = mainPoly.ptTexY[2];
			}
			else
			{
				mainPoly.ptTexX[0] = 0.0f;
				mainPoly.ptTexY[0] = 0.0f;
				mainPoly.ptTexX[1] = 1.0f;
				mainPoly.ptTexY[1] = 0.0f;
				mainPoly.ptTexX[2] = 1.0f;
				mainPoly.ptTexY[2] = 1.0f;
				mainPoly.ptTexX[3] = 0.0f;
				mainPoly.ptTexY[3] = 1.0f;
			}

			// The screen corners come from clip when it is given, else from bounds. They run
			// top-left, top-right, bottom-right, bottom-left, in the same order as the texture
			// corners.
			if( clip!=null ) {
				mainPoly.ptX[0] = clip.left;
				mainPoly.ptY[0] = clip.top;
				mainPoly.ptX[1] = clip.right;
				mainPoly.ptY[1] = clip.top;
				mainPoly.ptX[2] = clip.right;
				mainPoly.ptY[2] = clip.bottom;
				mainPoly.ptX[3] = clip.left;
				mainPoly.ptY[3] = clip.bottom;
			} else {
				mainPoly.ptX[0] = bounds.left;
				mainPoly.ptY[0] = bounds.top;
				mainPoly.ptX[1] = bounds.right;
				mainPoly.ptY[1] = bounds.top;
				mainPoly.ptX[2] = bounds.right;
				mainPoly.ptY[2] = bounds.bottom;
				mainPoly.ptX[3] = bounds.left;
				mainPoly.ptY[3] = bounds.bottom;
			}

			mainPoly.ptZ[0] = mainPoly.ptZ[1] = mainPoly.ptZ[2] = mainPoly.ptZ[3] = main3DPosZ;

			// In 3D the quad goes through the vector renderer, followed by
			// vectorRenderCullLastPoly(false). Otherwise it is batched or drawn at once, matching
			// the texture choice above.
			if( main3DOn )
			{
				mainVector.vectorRenderPolyDef(mainPoly);
				mainVector.vectorRenderCullLastPoly(false);
			}
			else
			{
				if( mainDoingPolyArray )
					mainGL.renderDrawPolysAdd(mainPoly);
				else
	 				mainGL.renderDrawPolyDef(mainPoly);
			}
		}

		/// <summary>
		/// Same as the full overload, with no clip, so the whole image fills bounds.
		/// </summary>
		private void mainDraw2DImage(int index, rectDef bounds, float[] colorRGBA, bool noMask)
		{
			mainDraw2DImage(index, bounds, null, colorRGBA, noMask);
		}
	
		/// <summary>
		/// Draws the firefly as a 96x96 quad (half-size 12&lt;&lt;2 = 48) centred on the flash
		/// point until mainFlashTime is reached. Alpha is the remaining ticks divided by 40
		/// (80&gt;&gt;1). Example: 20 ticks left gives 0.5, and 40 or more ticks left gives 1 or
		/// more.
		/// </summary>
		private void mainDrawFlash()
		{
			if( mainCurTick>=mainFlashTime )
				return;

			rectDef rect = new rectDef();
			rect.top = mainFlashLocY - (12<<2);
			rect.left = mainFlashLocX - (12<<2);
			rect.bottom = mainFlashLocY + (12<<2);
			rect.right = mainFlashLocX + (12<<2);

			mainColorWhite[3] = (float)(mainFlashTime - mainCurTick) / (float)(80>>1);

			mainDraw2DImage(MAIN_MENU_FIREFLY, rect, mainColorWhite, false);

			// mainColorWhite is shared with other draws, so its alpha is put back to 1 after use.
			mainColorWhite[3] = 1.0f;
		}

		/// <summary>
		/// Does nothing unless the platform value is 4.
		/// </summary>
		private void mainDrawInfo(rectDef rect)
		{
		switch(mainApp.platform) {
			case 4:
				break;
			default:
				return;
		}

			// Draws only on the splash with the menu open and no menu item selected. The dim
			// backdrop appears only while info is on, but the 64x64 help-keys icon is drawn
			// whenever this state holds. The rectDef constructor here takes top, left, bottom,
			// right.
			if( mainInSplash==false || mainMenuOpen==false || mainMenuSelection>=0 )
				return;

			if( mainInfoIsOn )
				mainGL.renderDrawRect(rect, mainMenuDimColorInfo, 0);

			rectDef temp = new rectDef(rect.top + mainSetupSizeBigMargin, rect.left + mainSetupSizeBigMargin, rect.top + mainSetupSizeBigMargin + 64, rect.left + mainSetupSizeBigMargin + 64);
			mainDraw2DImage(MAIN_MENU_HELP_KEYS, temp, null, false);

		if( mainInfoIsOn==false )
			return;

		String strKey;
		int tempX, tempY;

		if( mainGLStringInfo==null )
		{
			strKey = mainStrings.getString(appStrings.APP_STR_MISC_COPYRIGHT);
			switch(mainApp.platform) {
			case 4:
				strKey += "\rCreated by Dana Holt";
				break;
			}
			mainGLStringInfo = new myString(mainGL.renderGL, strKey, 18);
		}
		if( mainGLStringSharpDX==null )
		{
			switch(mainApp.platform) {
			case 4:
				strKey = "Powered by SharpDX - www.sharpdx.org";
				strKey += "\rCopyright (c) 2010-2012 SharpDX - Chris Dalton";
				mainGLStringSharpDX = new myString(mainGL.renderGL, strKey, 14);
				break;
			}
		}

		// The info block is centred in rect. When the second string exists, the first is raised by
		// half the second's height so the pair is centred together, and the second is drawn 8
		// pixels below the first at the same x.
		if( mainGLStringInfo!=null )
		{
			tempX = rect.centerX() - mainGLStringInfo.getWidth(false)/2;
			tempY = rect.centerY() - mainGLStringInfo.getHeight(false)/2;
			if( mainGLStringSharpDX!=null )
				tempY -= mainGLStringSharpDX.getHeight(false)/2;
			mainGLStringInfo.draw(tempX, tempY, 0, mainColorWhite);
			if( mainGLStringSharpDX!=null )
			{
				tempY += mainGLStringInfo.getHeight(false) + (8);
				mainGLStringSharpDX.draw(tempX, tempY, 0, mainColorWhite);
			}
		}
	}


		/// <summary>
		/// Draws nothing unless mainAlertText is set. The whole rect is dimmed, then the dialog
		/// size comes from rect minus 16 plus the margins (top 20, left 20, bottom 45, right 45).
		/// It is capped at 304x224 on small setups and 512x256 otherwise. Rows are 18 high when the
		/// width is at most 320, else 24.
		/// </summary>
		private void mainDrawAlert(rectDef rect)
		{
			if( mainAlertText==null )
				return;

			mainGL.renderDrawRect(rect, mainMenuDimColor2, 0);

			rectDef marginAlert = new rectDef(20, 20, 45, 45);
			String strKey;

			int width = rect.right - rect.left - (1<<4) + marginAlert.right + marginAlert.left;
			int height = rect.bottom - rect.top - (1<<4) + marginAlert.bottom + marginAlert.top;
			if( mainSetupSmall ) {
				if( width>=19<<4 )
					width = 19<<4;
				if( height>=14<<4 )
					height = 14<<4;
			} else {
				if( width>=32<<4 )
					width = 32<<4;
				if( height>=16<<4 )
					height = 16<<4;
			}

			int rowHeight;

			if( width<=(20<<4) )
				rowHeight = 18;
			else
				rowHeight = 24;

			// The dialog is centred, shifted by half the difference between opposite margins (12
			// on each axis), then shrunk by the margins into the inner content rect. Example:
			// width 512 centred at cx gives an inner left of cx-224 and an inner right of cx+223.
			mainAlertRect.left = rect.centerX() - width/2;
			mainAlertRect.right = mainAlertRect.left + width;
			mainAlertRect.top = rect.centerY() - height/2;
			mainAlertRect.bottom = mainAlertRect.top + height;
			mainAlertRect.offset((marginAlert.right - marginAlert.left)/2, (marginAlert.bottom - marginAlert.top)/2);
			mainAlertRect.top += marginAlert.top;
			mainAlertRect.left += marginAlert.left;
			mainAlertRect.bottom -= marginAlert.bottom;
			mainAlertRect.right -= marginAlert.right;

			width = mainAlertRect.right - mainAlertRect.left;
			height = mainAlertRect.bottom - mainAlertRect.top;

			// Buttons are 7 rows wide and 1.5 rows high, each shrunk if needed to leave one row of
			// padding on both sides of the inner rect.
			int buttonW = rowHeight*7;
			if( buttonW>width - rowHeight - rowHeight )
				buttonW = width - rowHeight - rowHeight;

			int buttonH = (rowHeight*3)>>1;
			if( buttonH>height - rowHeight - rowHeight )
				buttonH = height - rowHeight - rowHeight;

			// A query gets two buttons plus a one-row gap, with the total capped. No sits left of
			// centre and Yes right of it, each half a row from the centre. Example: row 24, centre
			// 400, buttonW 168 gives a total of 360, No at 220..388 and Yes at 412..580.
			if( mainAlertIsQuery )
			{
				buttonW = buttonW*2 + rowHeight;
				if( buttonW>width - rowHeight - rowHeight )
					buttonW = width - rowHeight - rowHeight;
				mainAlertNRect.bottom = mainAlertRect.bottom - (rowHeight*5/4);
				mainAlertNRect.top = mainAlertNRect.bottom - buttonH;
				mainAlertNRect.left = (mainAlertRect.right + mainAlertRect.left)/2 - buttonW/2;
				mainAlertNRect.right = (mainAlertRect.right + mainAlertRect.left)/2 - (rowHeight/2);
				mainAlertYRect.bottom = mainAlertNRect.bottom;
				mainAlertYRect.top = mainAlertNRect.top;
				mainAlertYRect.right = mainAlertNRect.left + buttonW;
				mainAlertYRect.left = (mainAlertRect.right + mainAlertRect.left)/2 + (rowHeight/2);
			}
			else
			{
				mainAlertYRect.bottom = mainAlertRect.bottom - (rowHeight*5/4);
				mainAlertYRect.top = mainAlertYRect.bottom - buttonH;
				mainAlertYRect.left = (mainAlertRect.right + mainAlertRect.left)/2 - buttonW/2;
				mainAlertYRect.right = mainAlertYRect.left + buttonW;
			}

			// The frame image is drawn on the outer rect with the margins added back. The margins
			// are then removed again, so mainAlertRect ends the call as the inner rect and keeps
			// that value.
			mainAlertRect.top -= marginAlert.top;
			mainAlertRect.left -= marginAlert.left;
			mainAlertRect.bottom += marginAlert.bottom;
			mainAlertRect.right += marginAlert.right;
			mainDraw2DImage(MAIN_MENU_ALERT, mainAlertRect, null, false);
			mainAlertRect.top += marginAlert.top;
			mainAlertRect.left += marginAlert.left;
			mainAlertRect.bottom -= marginAlert.bottom;
			mainAlertRect.right -= marginAlert.right;

			width = mainAlertRect.right - mainAlertRect.left - rowHeight - rowHeight;
			height = mainAlertRect.bottom - mainAlertRect.top - rowHeight - rowHeight;
			int tx = mainAlertRect.left + rowHeight;
			int ty = mainAlertRect.top + rowHeight + rowHeight*3/4;

			// The alert text is laid out once into a box of the padded width and height and reused
			// until the field is cleared.
			if( mainGLStringAlert==null )
				mainGLStringAlert = new myString(mainGL.renderGL, mainAlertText, width, height, rowHeight, false);

			mainGLStringAlert.draw(tx, ty, 0, mainAlertTextColor);

			if( mainAlertIsQuery )
				strKey = mainStrings.getString(appStrings.APP_STR_ALERT_YES);
			else
				strKey = mainStrings.getString(appStrings.APP_STR_ALERT_CLOSE);
			// Each label is centred on its button, with the text baseline 45% of a row above the
			// button bottom. The shared scratch string is re-set with text and size before each
			// label, first Yes or Close, then No.
			tx = (mainAlertYRect.right + mainAlertYRect.left)/2;
			ty = mainAlertYRect.bottom - rowHeight*45/100;
			mainGL.renderDrawRect(mainAlertYRect, mainAlertColor, 7);
			if( mainGLStringScratch==null )
				mainGLStringScratch = new myString(mainGL.renderGL, strKey, rowHeight);
			else {
				mainGLStringScratch.setString(strKey);
				mainGLStringScratch.setFontSize(rowHeight);
			}
			tx -= mainGLStringScratch.getWidth(false)/2;
			mainGLStringScratch.draw(tx, ty, 0, mainAlertTextColor);
		
			if( mainAlertIsQuery ) {
				strKey = mainStrings.getString(appStrings.APP_STR_ALERT_NO);
				tx = (mainAlertNRect.right + mainAlertNRect.left)/2;
				ty = mainAlertNRect.bottom - rowHeight*45/100;
				mainGL.renderDrawRect(mainAlertNRect, mainAlertColor, 7);
				if( mainGLStringScratch==null )
					mainGLStringScratch = new myString(mainGL.renderGL, strKey, rowHeight);
				else {
					mainGLStringScratch.setString(strKey);
					mainGLStringScratch.setFontSize(rowHeight);
				}
				tx -= mainGLStringScratch.getWidth(false)/2;
				mainGLStringScratch.draw(tx, ty, 0, mainAlertTextColor);
			}
		}

		private void mainDrawIconResponse()
		{
			// mainResponseEndTime is either MAIN_RESPONSE_WAIT_TIME, which is kept as is at full
			// opacity, or an end tick turned into remaining ticks. Nothing is drawn once that
			// reaches zero.
			int tick = mainResponseEndTime;

			if( tick!=MAIN_RESPONSE_WAIT_TIME )
				tick -= mainCurTick;
			if( tick<=0 )
				return;

			// The message id is the undo response string offset by mainResponseIndex.
			if( mainGLStringResponse==null )
				mainGLStringResponse = new myString(mainGL.renderGL, mainStrings.getString(appStrings.APP_STR_ICON_RESPONSE_UNDO + mainResponseIndex), 24);
			else {
				mainGLStringResponse.setString(mainStrings.getString(appStrings.APP_STR_ICON_RESPONSE_UNDO + mainResponseIndex));
				mainGLStringResponse.setFontSize(24);
			}
			// In the last MAIN_RESPONSE_FADE_TIME ticks, alpha falls linearly as remaining over
			// fade time; the <<2 on both sides cancels out. Example: fade time 30 with 15 ticks
			// left gives 0.5.
			if( tick!=MAIN_RESPONSE_WAIT_TIME && tick<MAIN_RESPONSE_FADE_TIME )
				mainColorResponseF[3] = mainColorResponseS[3] = 1.0f * (tick<<2) / (MAIN_RESPONSE_FADE_TIME<<2);
			else
				mainColorResponseF[3] = mainColorResponseS[3] = 1.0f;

			int tx;
			// ty holds the text width here, before it is reused as the y position.
			int ty = mainGLStringResponse.getWidth(false);
			int tw = mainSetupSizeSmallMargin + mainSetupSizeTouchIcon + mainSetupSizeSmallMargin;
			tw = MENU_SCALE_SIZE(tw);

			switch(mainApp.platform) {
			default:
				// The && binds tighter than ||. With the extra icons in landscape, or with undo
				// slider mode 2, the text is centred in the area right of the scaled icon column
				// at the bottom margin. Otherwise it is centred across the setup rect, 8 pixels
				// above the icon row.
				if( mainSetupAddAspenIcons && mainSetupPortrait==false || mainSetupAddUndoSlider==2 ) {
					tx = mainSetupRect.left + tw;
					tx += ((mainSetupRect.right - tx) - ty)/2;
					ty = mainSetupRect.bottom - mainSetupSizeSmallMargin;
				} else {
					tx = (mainSetupRect.left + mainSetupRect.right - ty)/2;
					ty = mainSetupRect.bottom - tw - 8;
				}
				break;
			}
			// The text is drawn twice: a shadow offset by one pixel in the S colour, then the face
			// in the F colour.
			mainGLStringResponse.draw(tx+(1), ty+(1), 0, mainColorResponseS);
			mainGLStringResponse.draw(tx, ty, 0, mainColorResponseF);
		}
	
		// gameGetAKA and gameGetStats return NULL string for no AKA (-1 == 1, 0 == null) and 0-length string for not implemented (-1 == null, 0 == 0)
		private void mainDrawGameAKA(int baseX, int baseY, int fontSize, float scaleSize, float[] rgbaColor, bool forGameSelect)
		{
			// Asks the game for the menu's current game when selecting games, and passes -1
			// otherwise. needReload is a one-element flag the game fills in. The string is built
			// once in a square box of fontSize*14. After that its text changes only when the flag
			// is set, while its font size is updated every call. A null AKA draws nothing and
			// keeps the cached string.
			String strAKA;
			bool[] needReload = new bool[1];
			if( forGameSelect )
				strAKA = mainGameInstance.gameGetAKA(mainMenuGameCur, needReload);
			else
				strAKA = mainGameInstance.gameGetAKA(-1, needReload);
			if( strAKA!=null )
			{
				if( mainGLStringAKA==null ) {
					mainGLStringAKA = new myString(mainGL.renderGL, "AKA:" + '\r' + strAKA, fontSize*14, fontSize*14, fontSize, true);
					mainGLStringAKA.textInsetBody = true;
				} else {
					if( needReload[0] )
						mainGLStringAKA.setString("AKA:" + '\r' + strAKA);
					mainGLStringAKA.setFontSize(fontSize);
				}
			}
			if( strAKA!=null && mainGLStringAKA!=null )
				mainGLStringAKA.draw(baseX, baseY, scaleSize, rgbaColor);
		}

		private void mainDrawGameStats(int baseX, int baseY, int fontSize, float scaleSize, float[] rgbaColor, bool forGameSelect, bool twoColumns)
		{
			String strStats;
			bool[] needReload = new bool[1];
			// The menu's current game is used only in game select for APP_SOLITAIRE_FOREVER.
			if( forGameSelect && mainApp.app==appDef.APP_SOLITAIRE_FOREVER )
				strStats = mainGameInstance.gameGetStats(mainStrings, mainMenuGameCur, twoColumns, needReload);
			else
				strStats = mainGameInstance.gameGetStats(mainStrings, -1, twoColumns, needReload);
			if( strStats!=null )
			{
				// On reload the cached text is disposed and rebuilt, so the box size is worked out
				// again.
				if( needReload[0] && mainGLStringStats!=null ) {
					mainGLStringStats.dispose();
					mainGLStringStats = null;
				}
				if( mainGLStringStats==null )
				{
					// The box starts at 256x128 and is scaled by the setup ratio when scaleSize is
					// above fontSize or the ratio is above 1. Two columns double the width and
					// halve the height, and the two listed apps double the height. Example: ratio
					// 3/2 with two columns gives 384x192, then 768x96.
					int tw = 256;
					int th = 128;
					if( scaleSize>fontSize || mainSetupScaleNum>mainSetupScaleDen )
					{
						tw = tw*mainSetupScaleNum/mainSetupScaleDen;
						th = th*mainSetupScaleNum/mainSetupScaleDen;
					}
					if( twoColumns )
					{
						tw <<= 1;
						th >>= 1;
					}
					if( mainApp.app==appDef.APP_EUCHRE_FOREVER || mainApp.app==appDef.APP_CRIBBAGE_FOREVER )
						th <<= 1;
					mainGLStringStats = new myString(mainGL.renderGL, strStats, tw, th, fontSize, false);
				}
			}
			if( strStats!=null && mainGLStringStats!=null )
				mainGLStringStats.draw(baseX, baseY, scaleSize, rgbaColor);
		}

		/// <summary>
		/// Adds one letter tile from the letter sheet to the poly batch, scaled so the whole sheet
		/// fills rect. It recurses to draw what lies beneath first. A positive freeIndex draws the
		/// letter (freeIndex 0) before its own tile. A letter draws '~' first, which has no cell
		/// and so becomes the full dimmed sheet. The resulting order is sheet, then letter, then
		/// free tile.
		/// </summary>
		private void mainDrawAlphabet(rectDef rect, char currentLetter, int freeIndex)
		{
			polyDef p = new polyDef();
			rectDef texRect = new rectDef(0, 0, 0, 0);
			rectDef temp = new rectDef(0, 0, 0, 0);

			char tempLetter = currentLetter;
			int tl;
			if( currentLetter>='a' && currentLetter<='z' )
				tl = currentLetter - 'a';
			else if( currentLetter>='A' && currentLetter<='Z' )
				tl = currentLetter - 'A';
			else
				tl = -1;
			if( freeIndex>0 )
				mainDrawAlphabet(rect, tempLetter, 0);
			else if( tl>=0 ) {
				if( freeIndex<0 )
					mainDrawAlphabet(rect, '~', -1);
				else
					mainDrawAlphabet(rect, '~', 0);
			}

			int texX, texY, texW, texH;
			int cellSize;
			int lettersPerRow;

			bool altFont;

			if( mainSetupSmall || mainSetupSuper )
				altFont = true;
			else
				altFont = false;

			// The alt font uses a 256x256 sheet of 51-pixel cells, 5 per row, and reduces letter
			// indices above 23 by one. The normal font uses a 512x64 sheet of 32-pixel cells, 13
			// per row. Here texX holds the sheet height and texY the width.
			if( altFont ) {
				texY = 256;
				texX = 256;
				cellSize = 51;
				lettersPerRow = 5;
				if( tl>23 )
					tl--;
			} else {
				texY = 512;
				texX = 64;
				cellSize = 32;
				lettersPerRow = 13;
			}

			temp.top = 0;
			temp.left = 0;
			temp.bottom = temp.top + texX;
			temp.right = temp.left + texY;
			// For the normal font with a negative freeIndex, the backdrop drops the right 95
			// pixels of the sheet.
			if( altFont==false && freeIndex<0 )
				temp.right = temp.right - 95;

			bool visible;
			// Free tiles are 47 wide from x 418: indices 1 and 2 on the first row, 3 and 4 on the
			// second. freeIndex is lowered by one only to pick the slot, then restored.
			if( freeIndex>0 ) {
				freeIndex--;
				if( freeIndex<2 )
				{
					temp.top = 0;
					temp.left = freeIndex*47 + 418;
				} else {
					temp.top = cellSize;
					temp.left = (freeIndex - 2)*47 + 418;
				}
				freeIndex++;
				temp.bottom = temp.top + cellSize;
				temp.right = temp.left + 47;
				visible = true;
			} else if( tl>=0 ) {
				// Example: normal font 'c' gives tl 2, row 0, cell x 64..96, y 0..32.
				temp.top = tl/lettersPerRow * cellSize;
				temp.left = tl%lettersPerRow * cellSize;
				temp.bottom = temp.top + cellSize;
				temp.right = temp.left + cellSize;
				visible = true;
			} else {
				visible = false;
			}

			// The sheet's pixel rectangle is mapped proportionally into rect. Example: alt font,
			// rect 100 wide, cell left 51 gives 51*100/256 = 19 plus rect.left.
			texW = texY;
			texH = texX;
			texX = rect.right - rect.left;
			texY = rect.bottom - rect.top;
			texRect.top = texY*temp.top/texH + rect.top;
			texRect.left = texX*temp.left/texW + rect.left;
			texRect.bottom = texY*temp.bottom/texH + rect.top;
			texRect.right = texX*temp.right/texW + rect.left;

			// texRect goes through mainDoSpring before its corners are copied, using the letters
			// id, offset by MAIN_MENU_REAL_NUM for free tiles. The dimmed backdrop skips this.
			if( freeIndex>0 )
				mainDoSpring(MAIN_MENU_GAME_LETTERS+MAIN_MENU_REAL_NUM, texRect);
			else if( tl>=0 )
				mainDoSpring(MAIN_MENU_GAME_LETTERS, texRect);

			// Sheet-local coordinates are shifted by the atlas position of the chosen font, then
			// normalised to 1024x512.
			if( altFont ) {
				temp.top += mainTexCoord[MAIN_MENU_GAME_ALT_LETTERS][1];
				temp.left += mainTexCoord[MAIN_MENU_GAME_ALT_LETTERS][0];
				temp.bottom += mainTexCoord[MAIN_MENU_GAME_ALT_LETTERS][1];
				temp.right += mainTexCoord[MAIN_MENU_GAME_ALT_LETTERS][0];
			} else {
				temp.top += mainTexCoord[MAIN_MENU_GAME_LETTERS][1];
				temp.left += mainTexCoord[MAIN_MENU_GAME_LETTERS][0];
				temp.bottom += mainTexCoord[MAIN_MENU_GAME_LETTERS][1];
				temp.right += mainTexCoord[MAIN_MENU_GAME_LETTERS][0];
			}
			p.ptTexY[0] = temp.top/512.0f;
			p.ptTexX[0] = temp.left/1024.0f;
			p.ptTexY[2] = temp.bottom/512.0f;
			p.ptTexX[1] = temp.right/1024.0f;
			p.ptTexY[1] = p.ptTexY[0];
			p.ptTexX[2] = p.ptTexX[1];
			p.ptTexX[3] = p.ptTexX[0];
			p.ptTexY[3] = p.ptTexY[2];
			if( altFont )
				mainLoadOnDemand(MAIN_MENU_GAME_ALT_LETTERS);
			else
				mainLoadOnDemand(MAIN_MENU_GAME_LETTERS);
			p.texture = null;
			p.numPoints = 4;
			p.texDecal = false;
			p.multiColors = false;
			p.drawFlags = 3;
			// Visible tiles are white. The backdrop uses 0xd0/256 (about 0.81) on every channel,
			// alpha included.
			if( visible ) {
				p.ptColor[0][0] = 1.0f;
				p.ptColor[0][1] = 1.0f;
				p.ptColor[0][2] = 1.0f;
				p.ptColor[0][3] = 1.0f;
			} else {
				p.ptColor[0][0] = 0xd0/256.0f;
				p.ptColor[0][1] = 0xd0/256.0f;
				p.ptColor[0][2] = 0xd0/256.0f;
				p.ptColor[0][3] = 0xd0/256.0f;
			}
			p.ptX[0] = texRect.left;
			p.ptY[0] = texRect.top;
			p.ptX[1] = texRect.right;
			p.ptY[1] = texRect.top;
			p.ptX[2] = texRect.right;
			p.ptY[2] = texRect.bottom;
			p.ptX[3] = texRect.left;
			p.ptY[3] = texRect.bottom;
			mainGL.renderDrawPolysAdd(p);
			p.dispose();
		}

		private void mainDrawMenuRect(rectDef rect)
		{
			rectDef temp = new rectDef();
			int delta;
			// With logos on the splash, one full-width gradient is drawn, dark grey (0.3) at the
			// top to light grey (0.9, alpha 0.8) at the bottom, and the method stops. Otherwise
			// the centre is filled in the menu colour, inset by delta (half the width, capped at
			// 90). A feathered quad 2*delta wide straddles each edge. Example: width 400 gives
			// delta 90.
			bool showLogos = mainPlugShowLogos && mainInSplash;

			if( showLogos )
				delta = 0;
			else
				delta = rect.width()/2;
			if( delta>(90) )
				delta = 90;

			temp.top = rect.top;
			temp.bottom = rect.bottom;
			mainPoly.texture = null;
			mainPoly.numPoints = 4;
			mainPoly.texDecal = false;
			mainPoly.multiColors = true;
			mainPoly.drawFlags = 3;

			//	top to bottom gray gradient
			for(int index=0; index<4; index++) {
				if( showLogos ) {
					if( index<2 ) {
						mainPoly.ptColor[index][0] = 0.3f;
						mainPoly.ptColor[index][1] = 0.3f;
						mainPoly.ptColor[index][2] = 0.3f;
						mainPoly.ptColor[index][3] = 1.0f;
					} else {
						mainPoly.ptColor[index][0] = 0.9f;
						mainPoly.ptColor[index][1] = 0.9f;
						mainPoly.ptColor[index][2] = 0.9f;
						mainPoly.ptColor[index][3] = 0.8f;
					}
				} else {
					mainPoly.ptColor[index][0] = mainMenuBackColor[0];
					mainPoly.ptColor[index][1] = mainMenuBackColor[1];
					mainPoly.ptColor[index][2] = mainMenuBackColor[2];
					mainPoly.ptColor[index][3] = mainMenuBackColor[3];
				}
			}

			temp.left = rect.left + delta;
			temp.right = rect.right - delta;
			mainPoly.ptX[0] = temp.left;
			mainPoly.ptY[0] = temp.top;
			mainPoly.ptX[1] = temp.right;
			mainPoly.ptY[1] = temp.top;
			mainPoly.ptX[2] = temp.right;
			mainPoly.ptY[2] = temp.bottom;
			mainPoly.ptX[3] = temp.left;
			mainPoly.ptY[3] = temp.bottom;
			mainGL.renderDrawPolyDef(mainPoly);

			if( showLogos )
				return;

			//	left blur
			mainPoly.ptColor[0][3] = 0.0f;
			mainPoly.ptColor[3][3] = 0.0f;
			temp.right = rect.left + delta;
			temp.left = rect.left - delta;
			mainPoly.ptX[0] = temp.left;
			mainPoly.ptY[0] = temp.top;
			mainPoly.ptX[1] = temp.right;
			mainPoly.ptY[1] = temp.top;
			mainPoly.ptX[2] = temp.right;
			mainPoly.ptY[2] = temp.bottom;
			mainPoly.ptX[3] = temp.left;
			mainPoly.ptY[3] = temp.bottom;
			mainGL.renderDrawPolyDef(mainPoly);

			//	right blur
			mainPoly.ptColor[0][3] = mainMenuBackColor[3];
			mainPoly.ptColor[3][3] = mainMenuBackColor[3];
			mainPoly.ptColor[1][3] = 0.0f;
			mainPoly.ptColor[2][3] = 0.0f;
			temp.right = rect.right + delta;
			temp.left = rect.right - delta;
			mainPoly.ptX[0] = temp.left;
			mainPoly.ptY[0] = temp.top;
			mainPoly.ptX[1] = temp.right;
			mainPoly.ptY[1] = temp.top;
			mainPoly.ptX[2] = temp.right;
			mainPoly.ptY[2] = temp.bottom;
			mainPoly.ptX[3] = temp.left;
			mainPoly.ptY[3] = temp.bottom;
			mainGL.renderDrawPolyDef(mainPoly);

			//	top and bottom lines
			temp.left = rect.left - delta;
			mainGL.renderDrawLine(temp.left, temp.top, temp.right, temp.top, mainMenuBackColor);
			mainGL.renderDrawLine(temp.left, temp.bottom, temp.right, temp.bottom, mainMenuBackColor);
		}
	}
}
