/*
 * Draws 2-D and 3-D polygons, lines, rectangles, textured images and stars with legacy OpenGL
 * client vertex arrays through OpenTK, while a myGL object supplies the array-pointer and
 * draw-element calls. Single shapes go through renderDrawPolyDef, which packs one polyDef into the
 * renderSingle arrays; renderDraw2DImage, renderDrawPolyArray, renderDrawRect and renderDrawStar
 * fill the shared renderPoly scratch object and pass it there. Quad batches go through
 * renderDrawPolysBegin, then up to RENDER_MAX_POLYS renderDrawPolysAdd calls, then
 * renderDrawPolysEnd, which draws them all from the renderArray buffers in one call. renderSetUp
 * sets the viewport and projection and refills the budget that limits how many new textures
 * renderDrawPolyDef loads. A texture left bound by the batch path is remembered in renderPolysTex
 * and unbound by renderDrawPolyDef or renderDraw2DImage.
 */
using System;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;

using OpenTK.Input;
using tools.platform;

namespace tools.common
{
    class render
    {
        /// <summary>
        /// Every depth-buffer branch below is guarded by this flag. While it stays true, as
        /// initialized, depth test, depth writes and depth clears are never touched.
        /// </summary>
        bool RENDER_NO_Z_BUFFER = true;

        /// <summary>
        /// This is the batch capacity in quads, and it sizes the four renderArray buffers.
        /// renderDrawPolysAdd does no bounds check, so a batch with more quads than this overruns
        /// those arrays.
        /// </summary>
        const int RENDER_MAX_POLYS = 256;

        /// <summary>
        /// renderPrep and renderSetUp skip their GL calls when this or its gl member is null. The
        /// draw methods call through it without a check.
        /// </summary>
        public myGL renderGL = null;

        public render(myGL gl)
        {
            renderGL = gl;
        }

        /// <summary>
        /// This drops every scratch buffer and the GL wrapper, and only renderPoly gets its own
        /// dispose call. Draw methods and renderSetUp dereference these fields without null checks,
        /// so the object must not be used after this.
        /// </summary>
        public void dispose()
        {
            if (this.renderBounds != null)
            {
                this.renderBounds = null;
            }

            if (this.renderPoly != null)
            {
                this.renderPoly.dispose();
                this.renderPoly = null;
            }

            if (this.renderSingleIndice != null)
            {
                this.renderSingleIndice = null;
            }

            if (this.renderSingleVertex != null)
            {
                this.renderSingleVertex = null;
            }

            if (this.renderSingleTexCoord != null)
            {
                this.renderSingleTexCoord = null;
            }

            if (this.renderSingleColor != null)
            {
                this.renderSingleColor = null;
            }

            if (this.renderArrayIndice != null)
            {
                this.renderArrayIndice = null;
            }

            if (this.renderArrayVertex != null)
            {
                this.renderArrayVertex = null;
            }

            if (this.renderArrayTexCoord != null)
            {
                this.renderArrayTexCoord = null;
            }

            if (this.renderArrayColor != null)
            {
                this.renderArrayColor = null;
            }

            this.renderGL = null;
        }

        /// <summary>
        /// Sets global GL state once: a dark green clear color, nicest perspective correction and
        /// 2-pixel lines.
        /// </summary>
        public void renderPrep()
        {
            if (renderGL == null || renderGL.gl == null)
            {
                return;
            }

            GL.ClearColor(0.0f, 0.25f, 0.0f, 1.0f);
            GL.Hint(HintTarget.PerspectiveCorrectionHint, HintMode.Nicest);
            GL.LineWidth(2.0f);
        }

        /// <summary>
        /// This must run before drawing each frame. It refills the texture load budget, sets the
        /// viewport to bounds and loads either a perspective frustum or an orthographic projection,
        /// then resets the modelview matrix to identity.
        /// </summary>
        public void renderSetUp(rectDef bounds, bool set3D)
        {
            // This allows up to 30 first-time texture loads in renderDrawPolyDef until the next
            // renderSetUp call. Textures beyond that draw untextured and are loaded in a later
            // frame.
            this.renderTextureLoadCount = 30;

            // The bounds are recorded even when no GL context exists, before the guard below.
            this.renderBounds.copyRect(bounds);

            if (renderGL == null || renderGL.gl == null)
            {
                return;
            }

            // Viewport takes an origin and a size, so bounds.left and bounds.top serve as the x
            // and y of the origin.
            GL.Viewport(bounds.left, bounds.top, bounds.width(), bounds.height());

            GL.MatrixMode(MatrixMode.Projection);
            GL.LoadIdentity();
            if (set3D)
            {
                // The frustum is centered on the viewport. At the near plane, one unit of x or y
                // spans one viewport pixel. Example: bounds 0..800 wide gives midX 400, so x runs
                // from -400 to 400 at depth renderCameraDepth, which is 600 by default.
                float midX = bounds.centerX();
                float midY = bounds.centerY();
                GL.Frustum(bounds.left - midX, bounds.right - midX, bounds.bottom - midY, bounds.top - midY, this.renderCameraDepth, this.renderHorizonDepth);
            }
            else
            {
                // With the modelview left as identity, 2-D vertex coordinates are in the same
                // units as bounds. Z must stay within -1..1 or it gets clipped.
                GL.Ortho(bounds.left, bounds.right, bounds.bottom, bounds.top, -1.0, 1.0);
            }

            GL.MatrixMode(MatrixMode.Modelview);
            GL.LoadIdentity();
        }

        /// <summary>
        /// Sets the near and far clip distances that the next renderSetUp with set3D uses. It has
        /// no effect on a projection that is already loaded.
        /// </summary>
        public void renderSetCameraRange(int cameraDistance, int horizonDistance)
        {
            this.renderCameraDepth = cameraDistance;
            this.renderHorizonDepth = horizonDistance;
        }

        public void renderClearScreen()
        {
            // With no depth buffer in use, only the color buffer is cleared.
            if (this.RENDER_NO_Z_BUFFER)
            {
                GL.Clear(ClearBufferMask.ColorBufferBit);
                return;
            }

            GL.Clear(ClearBufferMask.DepthBufferBit | ClearBufferMask.ColorBufferBit);
        }

        /// <summary>
        /// Draws a whole texture stretched over bounds. A null color gives opaque white, so the
        /// texture is not tinted, and noMask turns blending off for the draw.
        /// </summary>
        public void renderDraw2DImage(image texture, rectDef bounds, float[] colorRGBA, bool noMask)
        {
            // In case we broke out of prior polys...
            if (this.renderPolysTex != null)
            {
                this.renderPolysTex.unbind();
                this.renderPolysTex = null;
            }

            // renderPoly is shared scratch, so every field that renderDrawPolyDef reads is set
            // here to clear values left by earlier helpers.
            renderPoly.texture = texture;
            renderPoly.numPoints = 4;
            renderPoly.texDecal = false;
            renderPoly.multiColors = false;
            renderPoly.drawFlags = polyDef.POLY_DRAW_2D | polyDef.POLY_DRAW_FILL;
            if (noMask)
            {
                renderPoly.drawFlags |= polyDef.POLY_DRAW_NO_BLEND;
            }

            if (colorRGBA != null)
            {
                renderPoly.ptColor[0][0] = colorRGBA[0];
                renderPoly.ptColor[0][1] = colorRGBA[1];
                renderPoly.ptColor[0][2] = colorRGBA[2];
                renderPoly.ptColor[0][3] = colorRGBA[3];
            }
            else
            {
                renderPoly.ptColor[0][0] = 1;
                renderPoly.ptColor[0][1] = 1;
                renderPoly.ptColor[0][2] = 1;
                renderPoly.ptColor[0][3] = 1;
            }

            // Texture corner (0,0) goes to point 0 at the top-left, and the points then go
            // clockwise around the rect in the same order as the corners below.
            renderPoly.ptTexX[0] = 0;
            renderPoly.ptTexY[0] = 0;
            renderPoly.ptTexX[1] = 1;
            renderPoly.ptTexY[1] = 0;
            renderPoly.ptTexX[2] = 1;
            renderPoly.ptTexY[2] = 1;
            renderPoly.ptTexX[3] = 0;
            renderPoly.ptTexY[3] = 1;

            // The points go left-top, right-top, right-bottom, left-bottom. renderDrawPolyDef
            // reorders a four-point poly into strip order, so this perimeter order is what it
            // expects.
            renderPoly.ptX[0] = bounds.left;
            renderPoly.ptY[0] = bounds.top;
            renderPoly.ptX[1] = bounds.right;
            renderPoly.ptY[1] = bounds.top;
            renderPoly.ptX[2] = bounds.right;
            renderPoly.ptY[2] = bounds.bottom;
            renderPoly.ptX[3] = bounds.left;
            renderPoly.ptY[3] = bounds.bottom;

            renderDrawPolyDef(renderPoly);
        }

        /// <summary>
        /// Starts a new batch by resetting all fill counts. is3D fixes 2 or 3 floats per vertex for
        /// the whole batch, and preMultiply fixes both how colors are stored and which blend
        /// function renderDrawPolysEnd uses.
        /// </summary>
        public void renderDrawPolysBegin(bool is3D, bool preMultiply)
        {
            this.vertexCount = this.texCoordCount = this.colorCount = this.indiceCount = 0;
            this.renderPolysBlend = false;
            this.renderPolys3D = is3D;
            this.renderPolysPreMultiply = preMultiply;
        }

        /// <summary>
        /// Appends one quad to the batch: its vertices, texture coordinates and RGBA colors, plus
        /// six indices for two triangles. Index math assumes exactly four points were appended.
        /// </summary>
        public void renderDrawPolysAdd(polyDef poly)
        {
            // Polys with fewer than four points are silently skipped.
            if (poly.numPoints < 4)
            {
                // Indices won't work.
                return;
            }

            int ip;
            int baseIndex;
            for (ip = 0; ip < poly.numPoints; ip++)
            {
                renderArrayVertex[this.vertexCount++] = poly.ptX[ip];
                renderArrayVertex[this.vertexCount++] = poly.ptY[ip];
                if (this.renderPolys3D)
                {
                    // Z is negated so that positive ptZ depths lie in front of a camera looking
                    // down negative Z, matching the frustum from renderSetUp.
                    renderArrayVertex[this.vertexCount++] = -poly.ptZ[ip];
                }

                renderArrayTexCoord[this.texCoordCount++] = poly.ptTexX[ip];
                renderArrayTexCoord[this.texCoordCount++] = poly.ptTexY[ip];

                // Premultiplied storage scales RGB by alpha. Example: (1, 0.5, 0, 0.5) is stored
                // as (0.5, 0.25, 0, 0.5).
                if (this.renderPolysPreMultiply)
                {
                    if (poly.multiColors)
                    {
                        renderArrayColor[this.colorCount++] = poly.ptColor[ip][0] * poly.ptColor[ip][3];
                        renderArrayColor[this.colorCount++] = poly.ptColor[ip][1] * poly.ptColor[ip][3];
                        renderArrayColor[this.colorCount++] = poly.ptColor[ip][2] * poly.ptColor[ip][3];
                        renderArrayColor[this.colorCount++] = poly.ptColor[ip][3];
                    }
                    else
                    {
                        // A single-color poly repeats the color of point 0 for every vertex,
                        // because the color array needs one entry per vertex.
                        renderArrayColor[this.colorCount++] = poly.ptColor[0][0] * poly.ptColor[0][3];
                        renderArrayColor[this.colorCount++] = poly.ptColor[0][1] * poly.ptColor[0][3];
                        renderArrayColor[this.colorCount++] = poly.ptColor[0][2] * poly.ptColor[0][3];
                        renderArrayColor[this.colorCount++] = poly.ptColor[0][3];
                    }
                }
                else
                {
                    if (poly.multiColors)
                    {
                        renderArrayColor[this.colorCount++] = poly.ptColor[ip][0];
                        renderArrayColor[this.colorCount++] = poly.ptColor[ip][1];
                        renderArrayColor[this.colorCount++] = poly.ptColor[ip][2];
                        renderArrayColor[this.colorCount++] = poly.ptColor[ip][3];
                    }
                    else
                    {
                        renderArrayColor[this.colorCount++] = poly.ptColor[0][0];
                        renderArrayColor[this.colorCount++] = poly.ptColor[0][1];
                        renderArrayColor[this.colorCount++] = poly.ptColor[0][2];
                        renderArrayColor[this.colorCount++] = poly.ptColor[0][3];
                    }
                }

                // The last value written is this vertex's alpha. One translucent vertex anywhere
                // in the batch turns blending on for the whole batch.
                if (this.renderArrayColor[this.colorCount - 1] != 1.0f)
                {
                    this.renderPolysBlend = true;
                }
            }

            // baseIndex is the vertex number of the first of the four points just appended.
            // Example: after the second 2-D quad, vertexCount is 16, so baseIndex is (16 - 8) / 2
            // = 4.
            if (this.renderPolys3D)
            {
                baseIndex = (this.vertexCount - 12) / 3;
            }
            else
            {
                baseIndex = (this.vertexCount - 8) / 2;
            }
            // The quad 0-1-2-3 is split along the 1-3 diagonal into triangles (0,1,3) and (1,2,3),
            // both offset by baseIndex.
            renderArrayIndice[this.indiceCount++] = (short)(baseIndex + 0);
            renderArrayIndice[this.indiceCount++] = (short)(baseIndex + 1);
            renderArrayIndice[this.indiceCount++] = (short)(baseIndex + 3);

            renderArrayIndice[this.indiceCount++] = (short)(baseIndex + 1);
            renderArrayIndice[this.indiceCount++] = (short)(baseIndex + 2);
            renderArrayIndice[this.indiceCount++] = (short)(baseIndex + 3);
        }

        /// <summary>
        /// Draws everything added since renderDrawPolysBegin in one glDrawElements call. theTex may
        /// be null for untextured drawing. The counts are not reset here, so calling End again
        /// redraws the same batch.
        /// </summary>
        public void renderDrawPolysEnd(image theTex)
        {
            // An empty batch draws nothing and leaves texture binding and GL state untouched.
            if (this.vertexCount == 0)
            {
                return;
            }

            // In case we broke out of prior polys...
            if (theTex != this.renderPolysTex && this.renderPolysTex != null)
            {
                this.renderPolysTex.unbind();
                this.renderPolysTex = null;
            }

            if (theTex != null)
            {
                // Unlike renderDrawPolyDef, this path loads a texture on first use with no budget
                // limit. A texture that fails to load makes the batch draw untextured.
                if (!theTex.attemptedToLoad)
                {
                    theTex.load();
                }
                if (!theTex.succeededToLoad)
                {
                    theTex = null;
                }
            }

            if (theTex != null)
            {
                GL.Enable(EnableCap.Texture2D);
                GL.Enable(EnableCap.Blend);
                // Binding is skipped when the same texture is still bound from the previous batch.
                // renderPolysTex keeps that texture across calls for this purpose.
                if (theTex != this.renderPolysTex)
                {
                    theTex.bind();
                    this.renderPolysTex = theTex;
                }
            }

            bool isIndexed = false;
            // Blending is on for any textured batch, or for any batch with a translucent vertex.
            // The source factor must match how renderDrawPolysAdd stored colors: One for
            // premultiplied, SrcAlpha for straight alpha.
            if (theTex != null || this.renderPolysBlend)
            {
                GL.Enable(EnableCap.Blend);
                if (this.renderPolysPreMultiply)
                {
                    GL.BlendFunc(BlendingFactorSrc.One, BlendingFactorDest.OneMinusSrcAlpha);
                }
                else
                {
                    GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
                }
            }

            // The component count passed here must match the 3-D choice made in
            // renderDrawPolysBegin, because renderDrawPolysAdd packed vertices that way.
            if (this.renderPolys3D)
            {
                renderGL.glVertexPointer(3, myGL.GL_FLOAT, 0, this.renderArrayVertex, this.vertexCount);
            }
            else
            {
                renderGL.glVertexPointer(2, myGL.GL_FLOAT, 0, this.renderArrayVertex, this.vertexCount);
            }

            // Our colors MUST exist. MIGHT be gray 50% if not set.
            renderGL.glColorPointer(4, myGL.GL_FLOAT, 0, this.renderArrayColor, this.colorCount);

            // Our texture coords ONLY exist if we provided a texture.
            if (theTex != null)
            {
                renderGL.glTexCoordPointer(2, myGL.GL_FLOAT, 0, this.renderArrayTexCoord, this.texCoordCount);
            }

            // Enable the client states for data existing.
            GL.EnableClientState(ArrayCap.VertexArray);
            GL.EnableClientState(ArrayCap.ColorArray);
            if (theTex != null)
            {
                GL.EnableClientState(ArrayCap.TextureCoordArray);
            }

            if (isIndexed)
            {
                renderGL.glDrawElements(myGL.GL_LINE_LOOP, this.indiceCount, myGL.GL_UNSIGNED_SHORT, this.renderArrayIndice);
            }
            else
            {
                // Each quad contributes six indices, so indiceCount is six times the number of
                // quads added.
                renderGL.glDrawElements(myGL.GL_TRIANGLES, this.indiceCount, myGL.GL_UNSIGNED_SHORT, this.renderArrayIndice);
            }

            // Disable the client states again.
            GL.DisableClientState(ArrayCap.VertexArray);
            GL.DisableClientState(ArrayCap.ColorArray);
            if (theTex != null)
            {
                GL.DisableClientState(ArrayCap.TextureCoordArray);
            }

            // Texturing and blending are switched off, but the texture is not unbound.
            // renderPolysTex keeps it so the next batch or single draw can reuse it or unbind it.
            if (theTex != null)
            {
                GL.Disable(EnableCap.Texture2D);

                GL.Disable(EnableCap.AlphaTest);
                GL.Disable(EnableCap.Blend);
                GL.BlendFunc(BlendingFactorSrc.One, BlendingFactorDest.Zero);
            }
        }

        /// <summary>
        /// Draws one polyDef of 2 to 4 points as filled, textured, wire-only or framed. It sets up
        /// blending, depth and texture state for this poly alone and restores it before returning.
        /// </summary>
        public void renderDrawPolyDef(polyDef poly)
        {
            // A null poly or one with no points draws nothing.
            if (poly == null || poly.numPoints < 1)
            {
                return;
            }

            // In case we broke out of prior polys...
            if (this.renderPolysTex != null)
            {
                this.renderPolysTex.unbind();
                this.renderPolysTex = null;
            }

            bool wireOnly = false;
            // Wire-only means a frame without a fill, on a poly of three or more points. Two-point
            // polys keep the FRAME flag and are drawn by the frame block below.
            if (poly.numPoints > 2 && (poly.drawFlags & polyDef.POLY_DRAW_FRAME) != 0 &&
                    (poly.drawFlags & polyDef.POLY_DRAW_FILL) == 0)
            {
                wireOnly = true;
            }

            // A wire-only poly goes through the filled path. FILLED lets it pass the draw gate
            // below, and wireOnly then picks a line loop for three or four points. The flags are
            // put back at the end, so the caller's poly is unchanged on return.
            if (wireOnly)
            {
                poly.drawFlags |= polyDef.POLY_DRAW_FILL;
                poly.drawFlags &= ~polyDef.POLY_DRAW_FRAME;
            }

            // 2-D and alpha-blend draws require us to smash the Z-buffer, making
            // Z-ordering crucial for properly displayed alpha-blends.
            bool zedFlatten = false;
            // zedFlatten is true when blending is allowed and some alpha is below or above 1. It
            // turns off depth writes and turns on blending for this poly.
            if ((poly.drawFlags & polyDef.POLY_DRAW_NO_BLEND) != 0)
            {
                zedFlatten = false;
            }
            else if (!poly.multiColors)
            {
                // A single-color poly is judged by point 0 alone, because that color is used for
                // every vertex.
                if (poly.ptColor[0][3] != 1.0f)
                {
                    zedFlatten = true;
                }
            }
            else
            {
                for (int ip = 0; ip < poly.numPoints && !zedFlatten; ip++)
                {
                    if (poly.ptColor[ip][3] != 1.0f)
                    {
                        zedFlatten = true;
                    }
                }
            }

            // Z-buffer test has to be on at all times to ensure Z-ordering works,
            // but only when we deal with opaqued objects.
            if (!this.RENDER_NO_Z_BUFFER)
            {
                // Translucent polys still test depth but do not write it, so geometry drawn after
                // them stays visible through them.
                GL.DepthMask(zedFlatten ? false : true);
            }

            image theTex;
            if (poly.texture != null)
            {
                theTex = poly.texture;
                if (!theTex.attemptedToLoad)
                {
                    // Once the budget from renderSetUp is used up, a new texture is left unloaded
                    // and the poly draws untextured this time. Because the texture stays
                    // unattempted, a later call can load it.
                    if (this.renderTextureLoadCount == 0)
                    {
                        theTex = null;
                    }
                    else
                    {
                        theTex.load();
                        this.renderTextureLoadCount--;
                    }
                }
                // A texture whose load failed is dropped, so the poly is drawn with its plain
                // color instead.
                if (theTex != null && !theTex.succeededToLoad)
                {
                    theTex = null;
                }
            }
            else
            {
                theTex = null;
            }

            // With no texture, colors are treated as premultiplied. This matches the One,
            // OneMinusSrcAlpha blend that the untextured zedFlatten branch sets.
            bool preMulTex;
            if (theTex != null)
            {
                preMulTex = theTex.isPremultiplied();
            }
            else
            {
                preMulTex = true;
            }

            if (theTex != null)
            {
                GL.Enable(EnableCap.Texture2D);
                // POLY_DRAW_NO_BLEND keeps a textured poly opaque even when its texture has alpha.
                if ((poly.drawFlags & polyDef.POLY_DRAW_NO_BLEND) == 0)
                {
                    GL.Enable(EnableCap.Blend);
                }

                // Decal mode replaces the fragment color with the texture. The mode is set back to
                // Modulate after the draw.
                if (poly.texDecal)
                {
                    GL.TexEnv(TextureEnvTarget.TextureEnv, TextureEnvParameter.TextureEnvMode, (int)TextureEnvMode.Decal);   // WILL COVER UP LAYER BELOW
                }
                else if (preMulTex)
                {
                    GL.BlendFunc(BlendingFactorSrc.One, BlendingFactorDest.OneMinusSrcAlpha);   // PLAYING WELL WITH OTHERS
                }
                else
                {
                    GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);   // PLAYING WELL WITH OTHERS
                }
                theTex.bind();

                // The load flag is checked again after bind. If it is false here, texture state is
                // undone and the poly continues as untextured.
                if (!theTex.succeededToLoad)
                {
                    GL.Disable(EnableCap.Texture2D);
                    GL.Disable(EnableCap.AlphaTest);

                    if (!zedFlatten)
                    {
                        GL.Disable(EnableCap.Blend);
                        GL.BlendFunc(BlendingFactorSrc.One, BlendingFactorDest.Zero);
                    }

                    theTex.unbind();
                    theTex = null;
                }
            }
            else
            {
                // First try to produce blending, if applicable.
                if (zedFlatten)
                {
                    // An untextured translucent poly blends with premultiplied factors, and its
                    // single color is premultiplied just below.
                    GL.Enable(EnableCap.Blend);
                    GL.BlendFunc(BlendingFactorSrc.One, BlendingFactorDest.OneMinusSrcAlpha);
                }
            }

            // Multi-color polys take their colors from the color array instead. Example: color (1,
            // 1, 1, 0.5) with preMulTex true is sent as (0.5, 0.5, 0.5, 0.5).
            if (!poly.multiColors)
            {
                if (!preMulTex)
                {
                    GL.Color4(poly.ptColor[0][0], poly.ptColor[0][1], poly.ptColor[0][2], poly.ptColor[0][3]);
                }
                else
                {
                    GL.Color4(poly.ptColor[0][0] * poly.ptColor[0][3],
                        poly.ptColor[0][1] * poly.ptColor[0][3],
                        poly.ptColor[0][2] * poly.ptColor[0][3],
                        poly.ptColor[0][3]);
                }
            }

            // Depth testing is only switched on for 3-D polys when a depth buffer is in use, and
            // it is switched off again at the end.
            if (!this.RENDER_NO_Z_BUFFER && (poly.drawFlags & polyDef.POLY_DRAW_2D) == 0)
            {
                GL.Enable(EnableCap.DepthTest);
            }

            // ixV, ixT and ixC end as the float counts handed to the pointer calls. For example, a
            // 2-D quad gives ixV 8, ixT 8 and, when multi-colored, ixC 16.
            int ixV = 0;
            int ixT = 0;
            int ixC = 0;
            for (int ip = 0; ip < poly.numPoints; ip++)
            {
                // xy or xyz according to per-poly flag
                if ((poly.drawFlags & polyDef.POLY_DRAW_2D) != 0)
                {
                    this.renderSingleVertex[ixV++] = poly.ptX[ip];
                    this.renderSingleVertex[ixV++] = poly.ptY[ip];
                }
                else
                {
                    this.renderSingleVertex[ixV++] = poly.ptX[ip];
                    this.renderSingleVertex[ixV++] = poly.ptY[ip];
                    this.renderSingleVertex[ixV++] = -poly.ptZ[ip];
                }
                this.renderSingleTexCoord[ixT++] = poly.ptTexX[ip];
                this.renderSingleTexCoord[ixT++] = poly.ptTexY[ip];

                // Per-vertex colors are always stored premultiplied by their alpha here.
                if (poly.multiColors)
                {
                    this.renderSingleColor[ixC++] = poly.ptColor[ip][0] * poly.ptColor[ip][3];
                    this.renderSingleColor[ixC++] = poly.ptColor[ip][1] * poly.ptColor[ip][3];
                    this.renderSingleColor[ixC++] = poly.ptColor[ip][2] * poly.ptColor[ip][3];
                    this.renderSingleColor[ixC++] = poly.ptColor[ip][3];
                }
            }

            // The color array is supplied only for multi-color polys, and texture coordinates only
            // when a texture is in use. Otherwise GL.Color4 above gives the single color.
            if (poly.multiColors)
            {
                renderGL.glColorPointer(4, myGL.GL_FLOAT, 0, this.renderSingleColor, ixC);
            }
            if (theTex != null)
            {
                renderGL.glTexCoordPointer(2, myGL.GL_FLOAT, 0, this.renderSingleTexCoord, ixT);
            }
            if ((poly.drawFlags & polyDef.POLY_DRAW_2D) != 0)
            {
                renderGL.glVertexPointer(2, myGL.GL_FLOAT, 0, this.renderSingleVertex, ixV);
            }
            else
            {
                renderGL.glVertexPointer(3, myGL.GL_FLOAT, 0, this.renderSingleVertex, ixV);
            }

            // Set up indices for all points. Point numbers are multiplied
            // automatically by the coordinate counts to get actual offset into the
            // arrays.
            this.renderSingleIndice[0] = 0;
            this.renderSingleIndice[1] = 1;
            // A filled quad uses the order 0,1,3,2, so the triangle strip covers it as triangles
            // (0,1,3) and (1,3,2). Line loops and triangles keep the perimeter order 0,1,2,3.
            if (poly.numPoints == 4 && !wireOnly)
            {
                this.renderSingleIndice[2] = 3;
                this.renderSingleIndice[3] = 2;
            }
            else
            {
                this.renderSingleIndice[2] = 2;
                this.renderSingleIndice[3] = 3;
            }

            // A poly draws here if it is filled or textured. A frame-only poly with two points
            // skips this and is drawn only by the frame block.
            if ((poly.drawFlags & polyDef.POLY_DRAW_FILL) != 0 || theTex != null)
            {
                // Filled requires default or texture-blended color
                // Textured requires white or texture-blended color or this truncates the red/green/blue bits

                GL.EnableClientState(ArrayCap.VertexArray);
                if (theTex != null)
                {
                    GL.EnableClientState(ArrayCap.TextureCoordArray);
                }

                if (poly.multiColors)
                {
                    GL.EnableClientState(ArrayCap.ColorArray);
                }

                // Only two, three and four points are drawn here. Any other point count draws
                // nothing in this block.
                if (poly.numPoints == 4)
                {
                    if (!wireOnly)
                    {
                        renderGL.glDrawElements(myGL.GL_TRIANGLE_STRIP, poly.numPoints, myGL.GL_UNSIGNED_SHORT, this.renderSingleIndice);
                    }
                    else
                    {
                        renderGL.glDrawElements(myGL.GL_LINE_LOOP, poly.numPoints, myGL.GL_UNSIGNED_SHORT, this.renderSingleIndice);
                    }
                }
                else if (poly.numPoints == 3)
                {
                    renderGL.glDrawElements(wireOnly ? myGL.GL_LINE_LOOP : myGL.GL_TRIANGLES, poly.numPoints, myGL.GL_UNSIGNED_SHORT, this.renderSingleIndice);
                }
                else if (poly.numPoints == 2)
                {
                    renderGL.glDrawElements(myGL.GL_LINES, poly.numPoints, myGL.GL_UNSIGNED_SHORT, this.renderSingleIndice);
                }

                GL.DisableClientState(ArrayCap.VertexArray);
                if (theTex != null)
                {
                    GL.DisableClientState(ArrayCap.TextureCoordArray);
                }
                if (poly.multiColors)
                {
                    GL.DisableClientState(ArrayCap.ColorArray);
                }
            }

            // Texture, alpha test and blend state are undone here. When zedFlatten is set, blend
            // teardown is left to the block near the end so the frame below is drawn with the same
            // blending.
            if (theTex != null)
            {
                if (poly.texDecal)
                {
                    GL.TexEnv(TextureEnvTarget.TextureEnv, TextureEnvParameter.TextureEnvMode, (int)TextureEnvMode.Modulate);
                }

                GL.Disable(EnableCap.Texture2D);
                GL.Disable(EnableCap.AlphaTest);
                if (!zedFlatten)
                {
                    GL.Disable(EnableCap.Blend);
                    GL.BlendFunc(BlendingFactorSrc.One, BlendingFactorDest.Zero);
                }

                theTex.unbind();
            }

            // if user wants black outline on FILLED polys for clarity, draw a
            // single-colored line loop with the same indices as the polygon itself
            if ((poly.drawFlags & polyDef.POLY_DRAW_FRAME) != 0)
            {
                // A frame on a filled poly is drawn in opaque black. A frame on a two-point poly
                // uses whatever color was set last.
                if ((poly.drawFlags & polyDef.POLY_DRAW_FILL) != 0)
                {
                    GL.Color4(0.0f, 0.0f, 0.0f, 1.0f);
                }

                // Wire always using triangle strip points indexing, adjust line
                // loop points arrangement as well.
                this.renderSingleIndice[2] = 2;
                this.renderSingleIndice[3] = 3;

                GL.EnableClientState(ArrayCap.VertexArray);
                renderGL.glDrawElements(myGL.GL_LINE_LOOP, poly.numPoints, myGL.GL_UNSIGNED_SHORT, this.renderSingleIndice);
                GL.DisableClientState(ArrayCap.VertexArray);
            }

            // This restores the flags swapped at the start, so the caller's polyDef is unchanged
            // on return.
            if (wireOnly)
            {
                poly.drawFlags |= polyDef.POLY_DRAW_FRAME;
                poly.drawFlags &= (~polyDef.POLY_DRAW_FILL);
            }

            // This undoes the blending and depth-write changes that zedFlatten made, returning to
            // opaque drawing.
            if (zedFlatten)
            {
                GL.BlendFunc(BlendingFactorSrc.One, BlendingFactorDest.Zero);
                GL.Disable(EnableCap.Blend);
                if (!this.RENDER_NO_Z_BUFFER)
                {
                    GL.DepthMask(true);
                }
            }

            if (!this.RENDER_NO_Z_BUFFER && (poly.drawFlags & polyDef.POLY_DRAW_2D) == 0)
            {
                GL.Disable(EnableCap.DepthTest);
            }
        }

        /// <summary>
        /// pointsXY holds x,y pairs and is turned into renderPoly by polyDefPoly. A drawFlags of 0
        /// keeps the flags that polyDefPoly left in renderPoly.
        /// </summary>
        public void renderDrawPolyArray(int[] pointsXY,
                int numPoints, float[] colorRGBA, int drawFlags)
        {
            renderPoly.polyDefPoly(pointsXY, numPoints, colorRGBA);
            if (drawFlags != 0)
            {
                renderPoly.drawFlags = drawFlags;
            }

            this.renderDrawPolyDef(renderPoly);
        }

        public void renderDrawRect(rectDef rect, float[] colorRGBA, int drawFlags)
        {
            // polyDefRect takes its edges in the order top, left, bottom, right. A drawFlags of 0
            // keeps the flags it set.
            renderPoly.polyDefRect(rect.top, rect.left, rect.bottom, rect.right, colorRGBA);
            if (drawFlags != 0)
            {
                renderPoly.drawFlags = drawFlags;
            }

            this.renderDrawPolyDef(renderPoly);
        }

        /// <summary>
        /// Draws one 2-D line with its own state handling, apart from renderDrawPolyDef. A null
        /// color draws opaque black.
        /// </summary>
        public void renderDrawLine(int x1, int y1, int x2, int y2, float[] colorRGBA)
        {
            if (colorRGBA == null)
            {
                GL.Color4(0.0f, 0.0f, 0.0f, 1.0f);
            }
            else
            {
                GL.Color4(colorRGBA[0], colorRGBA[1], colorRGBA[2], colorRGBA[3]);
            }

            // Blending is turned on only for a translucent color, using straight
            // (non-premultiplied) alpha, and is reset after the draw.
            if (colorRGBA != null && colorRGBA[3] != 1.0f)
            {
                GL.Enable(EnableCap.Blend);
                GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);   // PLAYING WELL WITH OTHERS
            }

            int ix = 0;
            this.renderSingleVertex[ix++] = x1;
            this.renderSingleVertex[ix++] = y1;
            this.renderSingleVertex[ix++] = x2;
            this.renderSingleVertex[ix++] = y2;

            renderGL.glVertexPointer(2, myGL.GL_FLOAT, 0, this.renderSingleVertex, ix);

            this.renderSingleIndice[0] = 0;
            this.renderSingleIndice[1] = 1;

            GL.EnableClientState(ArrayCap.VertexArray);
            renderGL.glDrawElements(myGL.GL_LINES, 2, myGL.GL_UNSIGNED_SHORT, this.renderSingleIndice);
            GL.DisableClientState(ArrayCap.VertexArray);

            if (colorRGBA != null && colorRGBA[3] != 1.0f)
            {
                GL.BlendFunc(BlendingFactorSrc.One, BlendingFactorDest.Zero);
                GL.Disable(EnableCap.Blend);
            }
        }

        /// <summary>
        /// Draws a star as numPoints tip triangles plus numPoints core triangles, all through
        /// renderDrawPolyDef with one color. A numPoints of 0 draws nothing.
        /// </summary>
        public void renderDrawStar(int centerX, int centerY,
                int outerRadius, int innerRadius, int numPoints,
                double angle, float[] colorRGBA, int drawFlags)
        {
            //
            // Each "point" is going to be a triangle created from the center,
            // the 2nd point of the loop, and 2nd minus 1 point of the loop.
            // The base of each triangle is going to be on the outer circle.
            // The adjacent leg (vertex to center) is also outer radius.
            //
            // And now we find the trig point locations.  The Sine of the angle
            // will give us the X of the point, Cosine gives the Y.  BUT, if we
            // want to rotate our star we can shift the angle variable by that
            // much so normally the "start point" is 0 degree on Y up, we rotate
            // anti-clockwise.
            //
            renderPoly.texture = null;
            renderPoly.numPoints = polyDef.NUM_POINTS_TRIANGLE;
            renderPoly.texDecal = false;
            renderPoly.multiColors = false;

            // A drawFlags of 0 means a filled 2-D star.
            if (drawFlags != 0)
            {
                renderPoly.drawFlags = drawFlags;
            }
            else
            {
                renderPoly.drawFlags = polyDef.POLY_DRAW_2D | polyDef.POLY_DRAW_FILL;
            }

            // A null color gives opaque black, unlike renderDraw2DImage, which defaults to white.
            if (colorRGBA != null)
            {
                renderPoly.ptColor[0][0] = colorRGBA[0];
                renderPoly.ptColor[0][1] = colorRGBA[1];
                renderPoly.ptColor[0][2] = colorRGBA[2];
                renderPoly.ptColor[0][3] = colorRGBA[3];
            }
            else
            {
                renderPoly.ptColor[0][0] = 0;
                renderPoly.ptColor[0][1] = 0;
                renderPoly.ptColor[0][2] = 0;
                renderPoly.ptColor[0][3] = 1;
            }

            // Inner vertices sit halfway between tips, so the circle is split into numPoints * 2
            // equal steps.
            int numPointsTimes2 = numPoints * 2;
            double myAngle, sinAngle, cosAngle, myX, myY;
            for (int ip = 0; ip < numPoints; ip++)
            {
                // Inner first.
                int halfStep = (ip * 2);
                // Example: numPoints 5 and angle 0 give inner points at -36 and 36 degrees around
                // the tip at 0. An inner radius of 40 at -36 degrees lands at (centerX - 24,
                // centerY - 32).
                myAngle = Math.PI * (360.0 * (halfStep - 1) / numPointsTimes2 + angle) / 180.0;
                sinAngle = Math.Sin(myAngle);
                cosAngle = Math.Cos(myAngle);
                myX = 0.0;
                myY = -innerRadius;
                // Rotating (0, -radius) puts angle 0 at (centerX, centerY - radius) and 90 degrees
                // at (centerX + radius, centerY). Results round to the nearest, so 2.6 gives 3
                // and -2.6 gives -3.
                renderPoly.ptX[0] = (int)Math.Floor(cosAngle * myX - sinAngle * myY + 0.5) + centerX;
                renderPoly.ptY[0] = (int)Math.Floor(sinAngle * myX + cosAngle * myY + 0.5) + centerY;

                // Tip ip sits at ip full steps around the circle. Example: numPoints 5 puts the
                // tips at 0, 72, 144, 216 and 288 degrees plus angle.
                myAngle = Math.PI * (360.0 * ip / numPoints + angle) / 180.0;
                sinAngle = Math.Sin(myAngle);
                cosAngle = Math.Cos(myAngle);
                myX = 0.0;
                myY = -outerRadius;
                renderPoly.ptX[1] = (int)Math.Floor(cosAngle * myX - sinAngle * myY + 0.5) + centerX;
                renderPoly.ptY[1] = (int)Math.Floor(sinAngle * myX + cosAngle * myY + 0.5) + centerY;

                myAngle = Math.PI * (360.0 * (halfStep + 1) / numPointsTimes2 + angle) / 180.0;
                sinAngle = Math.Sin(myAngle);
                cosAngle = Math.Cos(myAngle);
                myX = 0.0;
                myY = -innerRadius;
                renderPoly.ptX[2] = (int)Math.Floor(cosAngle * myX - sinAngle * myY + 0.5) + centerX;
                renderPoly.ptY[2] = (int)Math.Floor(sinAngle * myX + cosAngle * myY + 0.5) + centerY;

                // The first draw is the tip triangle: inner, outer, inner.
                this.renderDrawPolyDef(renderPoly);

                // Now outer to center.
                renderPoly.ptX[1] = centerX;
                renderPoly.ptY[1] = centerY;

                // Points 0 and 2 are unchanged, so this draws the inner, center, inner wedge.
                // Across all ip these wedges fill the star's core.
                this.renderDrawPolyDef(renderPoly);
            }
        }

        /// <summary>
        /// These are the near and far clip distances used by the 3-D frustum. renderSetCameraRange
        /// replaces them.
        /// </summary>
        private float renderCameraDepth = 600.0f;
        private float renderHorizonDepth = 24000.0f;

        /// <summary>
        /// This holds the bounds passed to the last renderSetUp call.
        /// </summary>
        private rectDef renderBounds = new rectDef();
        /// <summary>
        /// Shared scratch poly used by the helper draw methods. Each helper overwrites the fields
        /// it needs before calling renderDrawPolyDef.
        /// </summary>
        private polyDef renderPoly = new polyDef();

        /// <summary>
        /// Single-poly index scratch. Up to four entries are used.
        /// </summary>
        private short[] renderSingleIndice = new short[6];
        /// <summary>
        /// Sized for the largest poly in 3-D: three floats per point. The texture and color arrays
        /// below hold two and four floats per point.
        /// </summary>
        private float[] renderSingleVertex = new float[polyDef.POLY_MAX_PTS * 3];
        private float[] renderSingleTexCoord = new float[polyDef.POLY_MAX_PTS * 2];
        private float[] renderSingleColor = new float[polyDef.POLY_MAX_PTS * 4];

        /// <summary>
        /// This is the number of first-time texture loads renderDrawPolyDef may still make before
        /// the next renderSetUp. It starts at 0, so no new texture loads there before renderSetUp
        /// has run.
        /// </summary>
        private int renderTextureLoadCount = 0;

        /// <summary>
        /// Batch buffers for RENDER_MAX_POLYS quads: 6 indices, 4 vertices of up to 3 floats, 4
        /// texture coordinate pairs and 4 RGBA colors per quad.
        /// </summary>
        private short[] renderArrayIndice = new short[RENDER_MAX_POLYS * 6];
        private float[] renderArrayVertex = new float[RENDER_MAX_POLYS * 3 * 4];
        private float[] renderArrayTexCoord = new float[RENDER_MAX_POLYS * 2 * 4];
        private float[] renderArrayColor = new float[RENDER_MAX_POLYS * 4 * 4];

        /// <summary>
        /// The texture the batch path left bound, or null. It is cleared whenever another draw
        /// unbinds it.
        /// </summary>
        private image renderPolysTex;
        /// <summary>
        /// These count floats, or shorts for indices, already written into the renderArray buffers
        /// for the current batch.
        /// </summary>
        private int vertexCount;
        private int texCoordCount;
        private int colorCount;
        private int indiceCount;
        /// <summary>
        /// Set by renderDrawPolysAdd when any vertex is translucent. renderDrawPolysBegin resets
        /// it.
        /// </summary>
        private bool renderPolysBlend;
        private bool renderPolys3D;
        private bool renderPolysPreMultiply;

    }
}
