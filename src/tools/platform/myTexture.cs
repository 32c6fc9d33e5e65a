/*
 * Uploads a bitmap resource as a 2D GL texture that can later be bound or deleted; each GL call
 * needs a current GL context. textureLoad first frees any texture it already holds, so a load
 * replaces the old one. It returns false without touching GL when the resource is not a bitmap.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using OpenTK.Graphics.OpenGL;

namespace tools.platform
{
  /// <summary>
  /// GL texture made from a bitmap resource of myGL.res, named by the file name without ".png".
  /// </summary>
  class myTexture
  {
    private myGL textureGL;
    private int textureID;
    private int textureWidth, textureHeight;

    public myTexture(myGL openGL)
    {
      textureGL = openGL;
    }

    public void dispose()
    {
      textureUnload();
      textureGL = null;
    }

    public bool textureCanLoad()
    {
      return textureGL != null && textureGL.res != null;
    }

    public bool textureLoad(String pathName, String fileName, bool smoothScaling, bool repeating)
    {
      textureUnload();
      // Every ".png" in the name is removed, so "back.png" looks up "back".
      Bitmap bitmap = textureGL.res.GetObject(fileName.Replace(".png", "")) as Bitmap;
      if (bitmap == null)
        return false;

      int[] idlist = new int[1];
      GL.GenTextures(1, idlist);
      textureID = idlist[0];
      textureWidth = bitmap.Width;
      textureHeight = bitmap.Height;

      // 32bpp ARGB pixels sit in memory as B, G, R, A bytes, which is why the upload below says
      // Bgra.
      BitmapData data = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height),
          ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

      GL.BindTexture(TextureTarget.Texture2D, textureID);
      int filter = smoothScaling ? myGL.GL_LINEAR : myGL.GL_NEAREST;
      int wrap = repeating ? myGL.GL_REPEAT : myGL.GL_CLAMP_TO_EDGE;
      GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, filter);
      GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, filter);
      GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapS, wrap);
      GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapT, wrap);

      GL.TexImage2D(TextureTarget.Texture2D, 0, PixelInternalFormat.Rgba,
          textureWidth, textureHeight, 0, OpenTK.Graphics.OpenGL.PixelFormat.Bgra, PixelType.UnsignedByte, data.Scan0);

      // The bitmap is freed once GL has its copy of the pixels.
      bitmap.UnlockBits(data);
      bitmap.Dispose();
      return true;
    }

    public int textureGetWidth(bool scaled)
    {
      // Size in pixels of the loaded bitmap; the scaled flag does not change it.
      return textureWidth;
    }

    public int textureGetHeight(bool scaled)
    {
      return textureHeight;
    }

    /// <summary>
    /// Bitmaps are uploaded with straight alpha.
    /// </summary>
    public bool textureIsPremultiplied()
    {
      return false;
    }

    public void textureBind()
    {
      GL.BindTexture(TextureTarget.Texture2D, textureID);
    }

    public void textureUnbind()
    {
      GL.BindTexture(TextureTarget.Texture2D, 0);
    }

    public void textureUnload()
    {
      // Zero marks no texture, since GenTextures never hands out 0, so unloading twice is
      // harmless.
      if (textureID != 0)
      {
        int[] idlist = new int[] { textureID };
        GL.DeleteTextures(1, idlist);
        textureID = 0;
      }
    }
  }
}
