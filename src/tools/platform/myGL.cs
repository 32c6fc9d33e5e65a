/*
 * Maps GL-style calls that take int enum values and managed float arrays onto OpenTK's GL class.
 * Each wrapper casts its ints to the matching OpenTK enum type. Each client array pointer (vertex,
 * normal, texture coordinate, color) gets its own pinned slot, so the array's address stays fixed
 * until the next call for that slot replaces it. Callers must set the pointer arrays before
 * calling glDrawElements, which reads them.
 */
using System.Resources;
using System.Runtime.InteropServices;
using OpenTK.Graphics.OpenGL;

namespace tools.platform
{
    class myGL
    {
        /// <summary>
        /// These hold the standard OpenGL enum values, so they can be passed to the wrappers and
        /// cast straight to OpenTK enums.
        /// </summary>
        public const int GL_FLOAT = 5126;
        public const int GL_UNSIGNED_SHORT = 5123;
        public const int GL_NICEST = 4354;
        public const int GL_FASTEST = 4353;
        public const int GL_COLOR_BUFFER_BIT = 16384;
        public const int GL_DEPTH_BUFFER_BIT = 256;
        public const int GL_MODELVIEW = 5888;
        public const int GL_PROJECTION = 5889;
        public const int GL_TEXTURE_2D = 3553;
        public const int GL_BLEND = 3042;
        public const int GL_ALPHA_TEST = 3008;
        public const int GL_DEPTH_TEST = 2929;
        public const int GL_GREATER = 516;
        public const int GL_NOTEQUAL = 517;
        public const int GL_ZERO = 0;
        public const int GL_ONE = 1;
        public const int GL_SRC_ALPHA = 770;
        public const int GL_DST_ALPHA = 772;
        public const int GL_ONE_MINUS_SRC_ALPHA = 771;
        public const int GL_ONE_MINUS_DST_ALPHA = 773;
        public const int GL_VERTEX_ARRAY = 32884;
        public const int GL_TEXTURE_COORD_ARRAY = 32888;
        public const int GL_COLOR_ARRAY = 32886;
        public const int GL_NORMAL_ARRAY = 32885;
        public const int GL_TRIANGLE_STRIP = 5;
        public const int GL_TRIANGLES = 4;
        public const int GL_LINE_LOOP = 2;
        public const int GL_LINES = 1;
        public ResourceManager res;
        public const int GL_TEXTURE_ENV = 0x2300;
        public const int GL_TEXTURE_ENV_MODE = 0x2200;
        public const int GL_TEXTURE_ENV_COLOR = 0x2201;
        public const int GL_DECAL = 0x2101;
        public const int GL_MODULATE = 0x2100;
        public const int GL_REPLACE = 0x1E01;
        public const int GL_TEXTURE_MIN_FILTER = 0x2801;
        public const int GL_TEXTURE_MAG_FILTER = 0x2800;
        public const int GL_TEXTURE_WRAP_S = 0x2802;
        public const int GL_TEXTURE_WRAP_T = 0x2803;
        public const int GL_NEAREST = 0x2600;
        public const int GL_LINEAR = 0x2601;
        public const int GL_CLAMP = 0x2900;
        public const int GL_CLAMP_TO_EDGE = 0x812F;
        public const int GL_REPEAT = 0x2901;
        public int[] gl = new int[1];
        /// <summary>
        /// GL keeps the address of a client array until the draw that reads it, so the array last
        /// set for each pointer (vertex, normal, texture coord, color) stays pinned until the next
        /// one replaces it.
        /// </summary>
        private GCHandle[] pinned = new GCHandle[4];

        public myGL(ResourceManager resources)
        {
            this.res = resources;
        }

        /// <summary>
        /// parameters must hold at least four floats, read as red, green, blue and alpha; a shorter
        /// array throws IndexOutOfRangeException.
        /// </summary>
        public void glTexEnvfv(int target, int pname, float[] parameters)
        {
            OpenTK.Graphics.Color4 col;
            col.R = parameters[0];
            col.G = parameters[1];
            col.B = parameters[2];
            col.A = parameters[3];
            GL.TexEnv((TextureEnvTarget)target, (TextureEnvParameter)pname, col);
        }

        public void glVertexPointer(int size, int type, int stride, float[] pointer, int numEntries)
        {
            // Slot 0 pins the vertex array; GL receives its address and reads it at the next draw.
            GL.VertexPointer(size, (VertexPointerType)type, stride, pin(0, pointer));
        }

        public void glNormalPointer(int type, int stride, float[] pointer, int numEntries)
        {
            GL.NormalPointer((NormalPointerType)type, stride, pin(1, pointer));
        }

        public void glTexCoordPointer(int size, int type, int stride, float[] pointer, int numEntries)
        {
            GL.TexCoordPointer(size, (TexCoordPointerType)type, stride, pin(2, pointer));
        }

        public void glColorPointer(int size, int type, int stride, float[] pointer, int numEntries)
        {
            GL.ColorPointer(size, (ColorPointerType)type, stride, pin(3, pointer));
        }

        /// <summary>
        /// Frees the slot's earlier handle before pinning the new array, so each slot holds at most
        /// one pinned array. The old array can then be moved by the collector, and the returned
        /// address stays valid until this slot is pinned again.
        /// </summary>
        private System.IntPtr pin(int which, float[] pointer)
        {
            if (pinned[which].IsAllocated)
                pinned[which].Free();
            pinned[which] = GCHandle.Alloc(pointer, GCHandleType.Pinned);
            return pinned[which].AddrOfPinnedObject();
        }

        public void glDrawElements(int mode, int count, int type, short[] indices)
        {
            // GL reads the index array during this call, so unlike the pointer arrays it needs no
            // lasting pin.
            GL.DrawElements((BeginMode)mode, count, (DrawElementsType)type, indices);
        }

        /// <summary>
        /// The body is empty, so no line is drawn.
        /// </summary>
        public void glDrawLine(int x1, int y1, int x2, int y2, float[] colorRGBA)
        {
            //dummy
        }
    }
}
