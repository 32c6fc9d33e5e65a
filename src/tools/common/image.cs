/*
 * Wraps a myTexture that holds one PNG resource, loaded lazily from pathName under a file name
 * built from resIndex. load runs once, and only after the texture reports it can load; it records
 * the attempt, fills width and height on success, and does not retry until unload clears the
 * flags. bind and unbind forward to the texture for drawing. setNewResource switches to another
 * index by unloading, so the next load reads the new file, and dispose unloads and then releases
 * every texture.
 */
using System;
using tools.platform;

namespace tools.common
{
    class image
    {
        public string pathName;
        /// <summary>
        /// A negative value makes load return at once. Otherwise the file name is "b" + resIndex +
        /// ".png", so index 7 loads b7.png.
        /// </summary>
        public int resIndex;
        public int resIndex2;   //optionalDiscLogo
        public int width;
        public int height;
        public bool smoothScaling;
        public bool repeating;

        /// <summary>
        /// Set by load once its checks pass and cleared by unload. While it is set, load returns at
        /// once, even when the earlier attempt failed.
        /// </summary>
        public bool attemptedToLoad;
        public bool succeededToLoad;

        private myTexture texture;
        private myTexture texture1; //optionalDiscLogo
        private myTexture texture2; //optionalDiscLogo
        private int numBitmaps;

        //constructor
        public image(myGL openGL, String pathName, int resIndex, bool smoothScaling, bool repeating)
        {
            this.resIndex = resIndex;
            this.resIndex2 = 0;
            this.smoothScaling = smoothScaling;
            this.repeating = repeating;

            texture = new myTexture(openGL);
            texture1 = null;
            texture2 = null;

            this.pathName = pathName;

            this.numBitmaps = 0;
        }

        //destructor
        public void dispose()
        {
            // Unload runs first so the load flags are cleared before the texture objects are
            // released and nulled.
            this.unload();

            if (texture != null)
            {
                texture.dispose();
                texture = null;
            }
            if (texture1 != null)
            {
                texture1.dispose();
                texture1 = null;
            }
            if (texture2 != null)
            {
                texture2.dispose();
                texture2 = null;
            }

            if (this.pathName != null) this.pathName = null;
            
        }

        public bool isPremultiplied()
        {
            if (texture == null)
            {
                return false;
            }

            return texture.textureIsPremultiplied();
        }

        public void load()
        {
            if (this.resIndex < 0) return;
            if (this.attemptedToLoad) return;

            if (this.numBitmaps > 0)
            {
                if (texture1 == null || texture2 == null) return;
                if (!texture1.textureCanLoad() || !texture2.textureCanLoad()) return;
            }
            else
            {
                if (texture == null) return;
                // Returns without setting attemptedToLoad, so a later call, for example once the
                // texture can load, tries again.
                if (!texture.textureCanLoad()) return;
            }

            // Marked before loading so that a failed load is not retried on every call; only
            // unload, directly or through setNewResource, resets it.
            this.attemptedToLoad = true;

            if (this.numBitmaps == 0)
            {
                succeededToLoad = texture.textureLoad(pathName, "b" + resIndex + ".png", smoothScaling, repeating);
                if (this.succeededToLoad)
                {
                    // Width and height come from the texture only on success; after a failure they
                    // keep their earlier values.
                    this.width = texture.textureGetWidth(false);
                    this.height = texture.textureGetHeight(false);
                }
            }
        }

        public void unload()
        {
            if (this.numBitmaps > 0)
            {
                if (texture != null) { texture.dispose(); texture = null; }
            }
            else
            {
                // Keeps the texture object and only releases its contents, so a later load can
                // fill the same object again.
                if (texture != null) texture.textureUnload();
            }


            this.attemptedToLoad = false;
            this.succeededToLoad = false;
        }

        public void bind()
        {
            if (this.texture != null)
            {
                texture.textureBind();
            }
        }

        public void unbind()
        {
            if (this.texture != null)
            {
                texture.textureUnbind();
            }
        }

        public void setNewResource(int resIndex)
        {
            // An equal index keeps the loaded texture. A new index unloads first, so the cleared
            // attemptedToLoad lets the next load read the new file.
            if (resIndex == this.resIndex) return;
            this.unload();
            this.resIndex = resIndex;
        }

        public void setNewResource(int resIndex1, int resIndex2)
        {
            // Returns early only when both indices are unchanged; each changed index also has its
            // own texture unloaded.
            if (resIndex1 == this.resIndex && resIndex2 == this.resIndex2) return;
            this.unload();

            if (resIndex1 != this.resIndex)
            {
                if (texture1 != null) texture1.textureUnload();
                this.resIndex = resIndex1;
            }

            if (resIndex2 != this.resIndex2)
            {
                if (texture2 != null) texture2.textureUnload();
                this.resIndex2 = resIndex2;
            }
        }

    }
}
