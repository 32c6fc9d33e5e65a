/*
 * Renders a string with GDI+ into an ARGB bitmap, uploads it as an OpenGL texture and draws it as
 * a tinted, textured quad using the fixed-function pipeline. Work is lazy: setters and trash raise
 * textNeedsCreate, and create, called from draw and every getter, rebuilds fonts, measurements,
 * bitmap and texture only while that flag is set. Multi-line mode word-wraps text into a fixed
 * box, with an optional underlined heading, tab columns and up to two "* " marks whose positions
 * are kept for callers. Unless the instance is dynamic, the bitmap is freed after upload and only
 * the texture is kept. GL calls need a current context, and dispose releases the texture and GDI+
 * objects.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using OpenTK.Graphics.OpenGL;
using Boolean = System.Boolean;


namespace tools.platform
{


  class myString
  {
    /// <summary>
    /// May become null through setString or trash, and create then draws nothing.
    /// </summary>
    public String  textString;
    /// <summary>
    /// textNumMarks counts "* " marked lines found by drawMultiLine, from 0 to 2.
    /// </summary>
    public Int32   textFontSize, textNumMarks;
    /// <summary>
    /// Mark positions in bitmap pixels: x where the marked text starts after its "* " prefix, y the
    /// baseline in effect when it was drawn.
    /// </summary>
    public Int32   textMarkX1, textMarkY1, textMarkX2, textMarkY2;
    /// <summary>
    /// When a wrapped line in column 0 continues, its next part is indented by textFontSize pixels.
    /// </summary>
    public Boolean textInsetBody;
    /// <summary>
    /// Applied as a GL.Color4 tint in draw; the bitmap holds white text, so the tint becomes the
    /// visible colour.
    /// </summary>
    public Single[] textRGBAColor = new Single[4] { 1f, 1f, 1f, 1f };
    /// <summary>
    /// Region of the texture that holds content; Y is minus the ascent, so the quad's top sits one
    /// ascent above the draw baseline.
    /// </summary>
    Rectangle      textRealBounds = new Rectangle();
    /// <summary>
    /// Power-of-two size of the bitmap and texture; create replaces it only when a new size is
    /// larger in either dimension.
    /// </summary>
    Rectangle      textTextureBounds = new Rectangle();
    Single[]       textArrayVertex = new Single[8];
    /// <summary>
    /// (u,v) pairs for the corners in order top-left, top-right, bottom-right, bottom-left; create
    /// rescales them to cover only textRealBounds.
    /// </summary>
    Single[]       textArrayTexCoord = new Single[8] { 0f, 0f, 1f, 0f, 1f, 1f, 0f, 1f };
    /// <summary>
    /// Reorders the four corners into a triangle strip: top-left, top-right, bottom-left,
    /// bottom-right.
    /// </summary>
    Int16[]        textArrayIndice = new Int16[4] { 0, 1, 3, 2 };
    private Brush  textBrushTrans;
    private Brush  textBrushWhite;
    private Brush  textBrushBlack;
    private Pen    textPenWhite;
    private myGL   textGL;
    /// <summary>
    /// textFontSize2 is the heading size used in compact layout, 8/7 of textFontSize.
    /// </summary>
    private Int32  textTextureID, textFontSize2;
    /// <summary>
    /// textMultiHeight is the laid-out content height set by the last drawMultiLine.
    /// </summary>
    private Int32  textWidth, textHeight, textMultiHeight;
    private Int32  textAscent, textAscent2, textDescent, textScrollPos;
    /// <summary>
    /// Small bitmap kept only to obtain a Graphics for MeasureString.
    /// </summary>
    private Bitmap textDudImage;
    private Graphics textDudGraphics;
    private Bitmap textImage;
    private Graphics textGraphics;
    private Font   textFont, textFont2;
    private Boolean textMultiLine, textMultiHeading, textCompact;
    private Boolean textDynamic, textNeedsCreate;


    public myString(myGL gl, String text, Int32 fontSize, Single[] colorRGBA, Boolean dynamic)
    {
      textDudImage = new Bitmap(8, 8);
      textDudGraphics = Graphics.FromImage(textDudImage);
      textDudGraphics.TextRenderingHint = TextRenderingHint.AntiAlias;

      textBrushTrans = new SolidBrush(Color.Transparent);
      textBrushWhite = new SolidBrush(Color.White);
      textBrushBlack = new SolidBrush(Color.Black);
      textPenWhite = new Pen(Color.White);

      textGL = gl;
      textString = text;
      textFontSize = fontSize;
      // Integer maths, so 14 gives 16 and 10 gives 11.
      textFontSize2 = (fontSize * 8) / 7;
      // A non-null colour must hold at least four values.
      if (colorRGBA != null)
      {
        textRGBAColor[0] = colorRGBA[0];
        textRGBAColor[1] = colorRGBA[1];
        textRGBAColor[2] = colorRGBA[2];
        textRGBAColor[3] = colorRGBA[3];
      }
      textMultiLine = false;
      textMultiHeading = false;
      textCompact = false;
      textDynamic = dynamic;
      textNeedsCreate = true;
    }
    public myString(myGL gl, String text, Int32 fontSize, Single[] colorRGBA) : this(gl, text, fontSize, colorRGBA, false) { }
    public myString(myGL gl, String text, Int32 fontSize, Boolean dynamic) : this(gl, text, fontSize, null, dynamic) { }
    public myString(myGL gl, String text, Int32 fontSize)                         : this(gl, text, fontSize, null, false) { }
    /// <summary>
    /// Multi-line form: width and height give the fixed box the text is wrapped into.
    /// </summary>
    public myString(myGL gl, String text, Int32 width, Int32 height, Int32 fontSize, Boolean hasHeading) : this(gl, text, fontSize, null, false)
    {
      textWidth = width;
      textHeight = height;
      textMultiHeading = hasHeading;
      textMultiLine = true;
      // A tall (1024 or more) but narrow (under 640) box switches to compact heading layout, which
      // draws heading column text in textFont2.
      if ((height >= 1024) && (width < 640))
        textCompact = true;
    }
    /// <summary>
    /// Measures text from startIndex up to endIndex; Y is minus the font's cell ascent scaled to
    /// its size, e.g. size 16, ascent 1536 and em 2048 give 12, so Y = -12.
    /// </summary>
    Rectangle getStringBounds(Font useFont, String text, Int32 startIndex, Int32 endIndex)
    {
      Rectangle rc = new Rectangle();
      SizeF size;
      Int32 I, J;

      if ((startIndex != 0) || (endIndex != text.Length))
        text = text.Substring(startIndex, endIndex - startIndex);
      size = textDudGraphics.MeasureString(text, useFont);
      J = useFont.FontFamily.GetCellAscent(FontStyle.Regular);
      I = useFont.FontFamily.GetEmHeight(FontStyle.Regular);
      J = (Int32)((useFont.Size * J / I) + 0.5f);
      rc.X = 0;
      rc.Y = -J;
      rc.Width = (Int32)(size.Width + 0.5f);
      rc.Height = (Int32)(size.Height + 0.5f);
      return rc;
    }
    Rectangle getStringBounds(Font useFont, String text, Int32 startIndex)
    {
      return getStringBounds(useFont, text, startIndex, text.Length);
    }
    /// <summary>
    /// Word-wraps textString into the bitmap, starting with the first baseline at baseY. lineCnt is
    /// the current x offset, not a count. Each pass grows [I, J) one character at a time, measuring
    /// it, until it overflows textWidth, reaches \r, \n or \t, or ends the text, then draws that
    /// run and moves the baseline or x offset.
    /// </summary>
    void drawMultiLine(Int32 baseX, Int32 baseY)
    {
      Rectangle rc;
      Int32 I, J, K, sizeL, sizeR, tabColumn, lineCnt, textCnt, lastSpace;
      Boolean headingDone, splitLine;
      String s;

      // In a texture 1024 or more high the whole layout moves down one pixel.
      if (textTextureBounds.Height >= 1024)
        baseY += 1;

      textNumMarks = 0;
      textCnt = textString.Length;
      // Line advance is 1.25 times the font size, e.g. 16 gives 20; sizeR does the same for
      // textFont2.
      sizeL = textFontSize * 5 / 4;
      sizeR = (textFontSize2 * 5) / 4;
      // Compact layout starts in column 1, so the first line is drawn in textFont2.
      if (textCompact) tabColumn = 1;  else  tabColumn = 0;
      lineCnt = 0;
      headingDone = false;
      for (I = 0; I < textCnt; )
      {
        J = I;
        K = 0;
        lastSpace = -1;
        Boolean isMark;
        char ch = textString[J];
        // A "* " prefix is only taken when at least two more characters follow; it is skipped and
        // the line is flagged as a mark.
        if (ch == '*' && I < (textCnt - 2) && textString[J + 1] == ' ')
        {
          J = I += 2;
          ch = textString[J];
          isMark = true;
        }
        else
          isMark = false;
        // A run that starts on a break character is empty: the loop is skipped and J stays at I.
        if ((ch == '\r') || (ch == '\n') || (ch == '\t'))
          splitLine = true;
        else
          splitLine = false;
        while ((J < textCnt) && !splitLine)
        {
          J++;
          rc = getStringBounds(textFont, textString, I, J);
          K = lineCnt + rc.Width;
          if (K <= textWidth)
          {
            // Reaching the end counts as a \r, so the last run ends as a split line.
            if (J >= textCnt)
              ch = '\r';
            else
              ch = textString[J];
            if ((ch == '\r') || (ch == '\n') || (ch == '\t'))
            {
              lastSpace = J;
              splitLine = true;
            }
            else if (ch == ' ')
              lastSpace = J;
          }
          if ((J >= textCnt) || (K > textWidth) || splitLine)
            break;
        }
        // An overflowing run is cut back to its last space, or else by the one character that
        // overflowed.
        if (K > textWidth)
        {
          if (lastSpace >= 0)
            J = lastSpace;
          else
            J--;
        }
        if (J > I)
        {
          s = textString.Substring(I, J - I);
          // Non-compact heading layout ends column-1 text at the tab x offset by shifting it left
          // by its own width.
          if (textMultiHeading && !textCompact && tabColumn == 1)
          {
            rc = getStringBounds(textFont, s, 0);
            lineCnt -= rc.Width;
          }
          // Compact heading column text moves the baseline down by sizeR; on the heading line
          // sizeL is taken back as well.
          if (textMultiHeading && textCompact && tabColumn == 1)
          {
            textGraphics.DrawString(s, textFont2, textBrushWhite, baseX + lineCnt, baseY - textAscent - textFontSize2 * 20f / 100f);
            baseY += sizeR;
            if (!headingDone)
              baseY -= sizeL;
          }
          else
            textGraphics.DrawString(s, textFont, textBrushWhite, baseX + lineCnt, baseY - textAscent - textFontSize * 20f / 100f);
          // Only the first two marked lines are recorded; later marks are ignored.
          if (isMark && textNumMarks < 2)
          {
            if (textNumMarks == 0)
            {
              textMarkX1 = baseX + lineCnt;
              textMarkY1 = baseY;
            }
            else
            {
              textMarkX2 = baseX + lineCnt;
              textMarkY2 = baseY;
            }
            textNumMarks++;
          }
        }
        // After a wrap the x offset stays in its column unless the inset applies; a line break
        // that is not a tab returns it to 0.
        if (K > textWidth)
        {
          if (textInsetBody && tabColumn == 0)
            lineCnt = textFontSize;
        }
        else if (ch != '\t')
          lineCnt = 0;
        // The first run is the heading: a rule is drawn a third of the font size below its
        // baseline and a larger gap follows it.
        if (textMultiHeading && !headingDone)
        {
          textGraphics.DrawLine(textPenWhite, baseX, baseY + textFontSize / 3, baseX + textWidth, baseY + textFontSize / 3);
          headingDone = true;
          if (getHeight(true) >= 1024)
            baseY += (sizeL * 6) / 4;
          else
            baseY += (sizeL * 5) / 4;
          tabColumn = 0;
        }
        else if (ch == '\t')
        {
          // In heading layout a tab jumps to a fixed column: 9 or 10 times the font size, or 0 or
          // one font size when compact.
          if (textMultiHeading)
          {
            if (textCompact)
            {
              if (tabColumn == 0) lineCnt = 0; else lineCnt = textFontSize;
            }
            else if (tabColumn == 0) lineCnt = textFontSize * 9; else lineCnt = textFontSize * 10;
            tabColumn++;
          }
          else
            lineCnt += textFontSize * 7;
        }
        else
        {
          baseY += sizeL;
          if (splitLine)
            tabColumn = 0;
        }
        // A \r\n or \n\r pair is taken as one break.
        if (splitLine && J < (textCnt - 1))
        {
          if (ch == '\r' && textString[J + 1] == '\n')
            J++;
          else if (ch == '\n' && textString[J + 1] == '\r')
            J++;
        }
        // An empty run, or a single character wider than the box, skips one character so the loop
        // always moves forward; otherwise a cut space or break character is stepped over.
        if (J == I)
          I = J + 1;
        else
        {
          I = J;
          if ((K > textWidth && lastSpace >= 0) || splitLine)
            I++;
        }
      }
      // Heading layout closes with a second rule one font size up; otherwise the height is the
      // last baseline plus the descent, after removing the unused final advance.
      if (textMultiHeading)
      {
        baseY -= textFontSize;
        textGraphics.DrawLine(textPenWhite, baseX, baseY + textFontSize / 3, baseX + textWidth, baseY + textFontSize / 3);
        textMultiHeight = baseY + textFontSize / 2;
      }
      else
        textMultiHeight = baseY - sizeL + textDescent;
    }
    public static void renderFrame()
    {
    }
    /// <summary>
    /// Frees the texture, bitmap, text, fonts and GDI+ objects; afterwards the arrays that create
    /// and draw use are null.
    /// </summary>
    public void dispose()
    {
      trash(true, true, true);
      if (textRGBAColor != null)
        textRGBAColor = null;
      if (textArrayVertex != null)
        textArrayVertex = null;
      if (textArrayTexCoord != null)
        textArrayTexCoord = null;
      if (textArrayIndice != null)
        textArrayIndice = null;
      if (textFont != null)
        textFont.Dispose();
      if (textFont2 != null)
        textFont2.Dispose();
      textBrushTrans.Dispose();
      textBrushWhite.Dispose();
      textBrushBlack.Dispose();
      textPenWhite.Dispose();
      textDudGraphics.Dispose();
      textDudImage.Dispose();
      textGL = null;
    }
    public void create()
    {
      Int32[] idlist = new Int32[1];
      Rectangle rc;
      SizeF size;
      Int32 I, J;

      // The flag is cleared first, so a pass that stops early is not retried until something
      // raises the flag again.
      if (!textNeedsCreate)
        return;
      textNeedsCreate = false;

      // With no text the texture and bitmap are dropped, textTextureID ends 0 and draw returns
      // without drawing.
      if ((textString == null) || (textString.Length == 0))
      {
        trash(true, true, false);
        return;
      }

      if (textTextureID != 0)
      {
        idlist[0] = textTextureID;
        GL.DeleteTextures(1, idlist);
        textTextureID = 0;
      }

      if (textFont == null)
        textFont = new Font(FontFamily.GenericSansSerif, textFontSize * 80f / 100f, FontStyle.Regular);

      if (textFont2 == null)
      {
        // textFont2 is only made for compact heading layout.
        if (textMultiHeading && textCompact)
        {
          textFont2 = new Font(FontFamily.GenericSansSerif, textFontSize2 * 80f / 100f, FontStyle.Regular);
          textAscent2 = textFont2.FontFamily.GetCellAscent(FontStyle.Regular);
          J = textFont2.FontFamily.GetEmHeight(FontStyle.Regular);
          textAscent2 = (Int32)((textFont2.Size * textAscent2 / J) + 0.5f);
        }
      }

      size = textDudGraphics.MeasureString(textString, textFont);
      rc = new Rectangle();
      rc.Width = (Int32)(size.Width + 0.5f);
      rc.Height = (Int32)(size.Height + 0.5f);

      textAscent = textFont.FontFamily.GetCellAscent(FontStyle.Regular);
      textDescent = textFont.FontFamily.GetCellDescent(FontStyle.Regular);
      J = textFont.FontFamily.GetEmHeight(FontStyle.Regular);
      textAscent = (Int32)((textFont.Size * textAscent / J) + 0.5f);
      textDescent = (Int32)((textFont.Size * textDescent / J) + 0.5f);
      rc.X = 0;
      rc.Y = -textAscent;

      // Multi-line text uses the fixed box instead of the measured size.
      if (textMultiLine)
      {
        rc.Width = textWidth;
        rc.Height = textHeight;
      }

      textRealBounds.X = rc.X;
      textRealBounds.Y = rc.Y;
      textRealBounds.Width = rc.Width;
      textRealBounds.Height = rc.Height;

      // Sizes round up to powers of two, width capped at 1024 and height at 2048, e.g. 300 by 40
      // becomes 512 by 64.
      I = rc.Width;
      if (I <= 64)
        I = 64;
      else if (I <= 128)
        I = 128;
      else if (I <= 256)
        I = 256;
      else if (I <= 512)
        I = 512;
      else
        I = 1024;

      J = rc.Height;
      if (J <= 64)
        J = 64;
      else if (J <= 128)
        J = 128;
      else if (J <= 256)
        J = 256;
      else if (J <= 512)
        J = 512;
      else if (J <= 1024)
        J = 1024;
      else
        J = 2048;

      rc.Width = I;
      rc.Height = J;
      // Content larger than the cap is clipped, and textWidth and textHeight shrink so wrapping
      // uses the clipped box.
      if (textRealBounds.Width > I)
      {
        textWidth = I;
        textRealBounds.Width = I;
      }
      if (textRealBounds.Height > J)
      {
        textHeight = J;
        textRealBounds.Height = J;
      }

      // The bitmap is only rebuilt when it must grow; otherwise it is reused and cleared, so the
      // texture may be larger than the new content.
      if ((rc.Width > textTextureBounds.Width) || (rc.Height > textTextureBounds.Height))
      {
        textTextureBounds.X = rc.X;
        textTextureBounds.Y = rc.Y;
        textTextureBounds.Width = rc.Width;
        textTextureBounds.Height = rc.Height;
        if (textGraphics != null)
          textGraphics.Dispose();
        textGraphics = null;
        if (textImage != null)
          textImage.Dispose();
        textImage = null;
      }

      // Texture coordinates cover only the real region, e.g. 300 wide in 512 gives u = 0.586.
      textArrayTexCoord[0] = 0f;
      textArrayTexCoord[1] = 0f;
      textArrayTexCoord[2] = (Single)textRealBounds.Width / textTextureBounds.Width;
      textArrayTexCoord[3] = 0f;
      textArrayTexCoord[4] = textArrayTexCoord[2];
      textArrayTexCoord[5] = (Single)textRealBounds.Height / textTextureBounds.Height;
      textArrayTexCoord[6] = 0f;
      textArrayTexCoord[7] = textArrayTexCoord[5];

      if (textImage == null)
      {
        if (textGraphics != null)
          textGraphics.Dispose();
        textGraphics = null;
        textImage = new Bitmap(textTextureBounds.Width, textTextureBounds.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
      }
      if (textGraphics == null)
      {
        textGraphics = Graphics.FromImage(textImage);
        textGraphics.TextRenderingHint = TextRenderingHint.AntiAlias;
      }
      else
        textGraphics.Clear(Color.Transparent);

      // Y is minus the ascent, so the first multi-line baseline sits one ascent below the top.
      if (textMultiLine)
        drawMultiLine(-textRealBounds.X, -textRealBounds.Y);
      else
        textGraphics.DrawString(textString, textFont, textBrushWhite, 0f, 0 - textFontSize * 20f / 100f);

      // The old texture was deleted above, so a new name is made each time.
      GL.GenTextures(1, idlist);
      textTextureID = idlist[0];

      BitmapData data = textImage.LockBits(new Rectangle(0, 0, textImage.Width, textImage.Height),
          ImageLockMode.ReadOnly, textImage.PixelFormat);

      GL.BindTexture(TextureTarget.Texture2D, textTextureID);
      GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, (Int32)All.Linear);
      GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, (Int32)All.Linear);
      GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapS, (Int32)All.Clamp);
      GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapT, (Int32)All.Clamp);

      // Format32bppArgb is stored in BGRA byte order, which is why Bgra is the upload format.
      GL.TexImage2D(TextureTarget.Texture2D, 0, PixelInternalFormat.Rgba,
          textTextureBounds.Width, textTextureBounds.Height, 0, OpenTK.Graphics.OpenGL.PixelFormat.Bgra, PixelType.UnsignedByte, data.Scan0);

      textImage.UnlockBits(data);

      // The bitmap is freed; the next create makes a new one at textTextureBounds size.
      if (!textDynamic)
        trash(false, true, false);
    }
    /// <summary>
    /// Only deleting the texture raises textNeedsCreate; freeing the bitmap or text alone does not
    /// cause a rebuild.
    /// </summary>
    public void trash(Boolean theTexture, Boolean theBitmap, Boolean theString)
    {
      Int32[] idlist = new Int32[1];

      if (theString && textString != null)
      {
        textString = null;
      }
      if (theTexture && textTextureID != 0)
      {
        idlist[0] = textTextureID;
        GL.DeleteTextures(1, idlist);
        textTextureID = 0;
        textNeedsCreate = true;
      }
      if (theBitmap)
      {
        if (textGraphics != null)
        {
          textGraphics.Dispose();
          textGraphics = null;
        }
        if (textImage != null)
        {
          textImage.Dispose();
          textImage = null;
        }
      }
    }
    public void draw(Int32 baseX, Int32 baseY, Single fontSize, Single[] colorRGBA)
    {
      if (colorRGBA != null)
      {
        if (textRGBAColor[0] != colorRGBA[0] ||
            textRGBAColor[1] != colorRGBA[1] ||
            textRGBAColor[2] != colorRGBA[2] ||
            textRGBAColor[3] != colorRGBA[3])
        {
          textRGBAColor[0] = colorRGBA[0];
          textRGBAColor[1] = colorRGBA[1];
          textRGBAColor[2] = colorRGBA[2];
          textRGBAColor[3] = colorRGBA[3];
        }
      }
      create();
      if (textTextureID == 0)
        return;

      // A fontSize of 0 or equal to textFontSize draws at natural size; another size scales the
      // quad, e.g. 24 over 16 gives 1.5.
      if (fontSize == textFontSize)
        fontSize = 0f;

      GL.PushMatrix();
      // Translating up by the scroll while the top vertex adds it back keeps the top edge fixed,
      // while the bottom edge and the sampled region move by the scroll.
      GL.Translate((Single)baseX, (Single)(baseY - textScrollPos), 0f);
      if (fontSize != 0f)
        GL.Scale(fontSize / textFontSize, fontSize / textFontSize, 0f);
      baseX = baseY = 0;
      GL.BindTexture(TextureTarget.Texture2D, textTextureID);
      GL.Color4(textRGBAColor[0], textRGBAColor[1], textRGBAColor[2], textRGBAColor[3]);

      GL.Enable(EnableCap.Texture2D);
      GL.Enable(EnableCap.Blend);
      GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
      
      textArrayVertex[0] = baseX + textRealBounds.X;
      textArrayVertex[1] = baseY + textRealBounds.Y + textScrollPos;
      textArrayVertex[2] = baseX + textRealBounds.X + textRealBounds.Width;
      textArrayVertex[3] = textArrayVertex[1];
      textArrayVertex[4] = textArrayVertex[2];
      textArrayVertex[5] = baseY + textRealBounds.Y + textRealBounds.Height;
      textArrayVertex[6] = textArrayVertex[0];
      textArrayVertex[7] = textArrayVertex[5];

      GL.VertexPointer(2, VertexPointerType.Float, 0, textArrayVertex);
      GL.EnableClientState(ArrayCap.VertexArray);
      GL.TexCoordPointer(2, TexCoordPointerType.Float, 0, textArrayTexCoord);
      GL.EnableClientState(ArrayCap.TextureCoordArray);

      GL.DrawElements(BeginMode.TriangleStrip, 4, DrawElementsType.UnsignedShort, textArrayIndice);

      GL.DisableClientState(ArrayCap.VertexArray);
      GL.DisableClientState(ArrayCap.TextureCoordArray);

      // Texturing and blending are switched off and blending reset to One and Zero, so later
      // drawing does not inherit this state.
      GL.Disable(EnableCap.Texture2D);
      GL.Disable(EnableCap.Blend);
      GL.BlendFunc(BlendingFactorSrc.One, BlendingFactorDest.Zero);

      GL.PopMatrix();
    }
    public void draw(Int32 baseX, Int32 baseY, Single fontSize) { draw(baseX, baseY, fontSize, null); }
    public void draw(Int32 baseX, Int32 baseY)                  { draw(baseX, baseY, 0f, null); }
    public void setScrollPos(Int32 top)
    {
      textScrollPos = top;
      // The top texture coordinate moves by the scroll over the texture height, e.g. 128 over 1024
      // gives 0.125; getHeight may run create first.
      textArrayTexCoord[1] = textArrayTexCoord[3] = (Single)top / getHeight(true);
    }
    /// <summary>
    /// When ownership is released the id is forgotten but not deleted, so the caller must free it,
    /// and the next use builds a new texture.
    /// </summary>
    public Int32 getTexture(Boolean releaseOwnership)
    {
      create();
      Int32 res = textTextureID;
      if (releaseOwnership)
      {
        textTextureID = 0;
        textNeedsCreate = true;
      }
      return res;
    }
    /// <summary>
    /// texCoord must hold at least eight values.
    /// </summary>
    public void getTexCoord(Single[] texCoord)
    {
      create();
      for (int I = 0; I < 8; I++)
        texCoord[I] = textArrayTexCoord[I];
    }
    public Int32 getWidth(Boolean getTextureWidth)
    {
      create();
      if (getTextureWidth)
        return textTextureBounds.Width;
      return textRealBounds.Width;
    }
    /// <summary>
    /// For multi-line text the untextured height is the laid-out height, not the box height.
    /// </summary>
    public Int32 getHeight(Boolean getTextureHeight)
    {
      create();
      if (getTextureHeight)
        return textTextureBounds.Height;
      if (textMultiLine)
        return textMultiHeight;
      return textRealBounds.Height;
    }
    public Int32 getAscent()
    {
      Int32 I;

      create();
      // Compact heading layout reports textFont2's ascent.
      if (textMultiHeading && textCompact)
        I = textAscent2;
      else
        I = textAscent;

      return I;
    }
    public Int32 getDescent()
    {
      Int32 I;

      create();
      I = textDescent;

      return I;
    }
    public Int32 getCharOffset(Int32 index)
    {
      Rectangle rc;

      // An index at or past the end, or a null text, returns the full width. Otherwise it returns
      // the width of the text before the index.
      if (textString == null || index >= textString.Length)
        return getWidth(false);

      // create makes sure textFont exists before measuring.
      create();
      rc = getStringBounds(textFont, textString, 0, index);
      return rc.Width;
    }
    public void setString(String text)
    {
      if (text == null)
      {
        if (textString != null)
        {
          textString = null;
          textNeedsCreate = true;
        }
      }
      else
      {
        if (textString == null)
          textNeedsCreate = true;
        else
        {
          // With equal lengths, StartsWith holds only for identical text, so only a real change
          // raises the flag.
          if (textString.Length != text.Length)
            textNeedsCreate = true;
          else if (!textString.StartsWith(text))
            textNeedsCreate = true;
          else
            return; // the text is the same, so why bother
        }
        textString = text;
      }
    }
    /// <summary>
    /// The fonts are disposed and set to null so create rebuilds them at the new size.
    /// </summary>
    public void setFontSize(Int32 fontSize)
    {
      if (fontSize != textFontSize)
      {
        textFontSize = fontSize;
        textFontSize2 = (fontSize * 8) / 7;
        textNeedsCreate = true;
        if (textFont != null)
          textFont.Dispose();
        if (textFont2 != null)
          textFont2.Dispose();
        textFont = null;
        textFont2 = null;
      }
    }
    /// <summary>
    /// Only the tint changes; no rebuild is needed because draw applies the colour.
    /// </summary>
    public void setFontColor(Single[] colorRGBA)
    {
      if (colorRGBA != null)
      {
        if (textRGBAColor[0] != colorRGBA[0] ||
            textRGBAColor[1] != colorRGBA[1] ||
            textRGBAColor[2] != colorRGBA[2] ||
            textRGBAColor[3] != colorRGBA[3])
        {
          textRGBAColor[0] = colorRGBA[0];
          textRGBAColor[1] = colorRGBA[1];
          textRGBAColor[2] = colorRGBA[2];
          textRGBAColor[3] = colorRGBA[3];
        }
      }
    }
  }
}
