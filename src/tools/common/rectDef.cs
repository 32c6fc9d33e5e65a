/*
 * Holds an integer rectangle as top, left, bottom and right edges, and the helpers here edit it in
 * place. Width and height are right minus left and bottom minus top. pointIsInside treats the
 * rectangle as half-open: the top and left edges are inside, the bottom and right edges are not.
 */
namespace tools.common
{
    class rectDef
    {
        public int top;
        public int left;
        public int bottom;
        public int right;

        public rectDef()
        {
            this.top = this.left = this.bottom = this.right = 0;
        }

        public rectDef(int top, int left, int bottom, int right)
        {
            this.top = top;
            this.left = left;
            this.bottom = bottom;
            this.right = right;
        }

        /// <summary>
        /// With widthHeight true, horz and vert are sizes: (10, 20, 30, 40, true) gives bottom 50
        /// and right 50. With false they are the far edges, with horz as right and vert as bottom.
        /// </summary>
        public rectDef(int top, int left, int horz, int vert, bool widthHeight)
        {
            if (widthHeight)
            {
                this.top = top;
                this.left = left;
                this.bottom = top + vert;
                this.right = left + horz;
            }
            else
            {
                this.top = top;
                this.left = left;
                this.bottom = vert;
                this.right = horz;
            }
        }

        public rectDef(rectDef source)
        {
            this.top = source.top;
            this.left = source.left;
            this.bottom = source.bottom;
            this.right = source.right;
        }

        public void copyRect(rectDef source)
        {
            this.top = source.top;
            this.left = source.left;
            this.bottom = source.bottom;
            this.right = source.right;
        }

        public void setRect(int top, int left, int bottom, int right)
        {
            this.top = top;
            this.left = left;
            this.bottom = bottom;
            this.right = right;
        }

        public int width()
        {
            return this.right - this.left;
        }

        public int height()
        {
            return this.bottom - this.top;
        }

        /// <summary>
        /// Integer division truncates toward zero: left 0 and right 3 give 1, and left -3 and right
        /// 0 give -1.
        /// </summary>
        public int centerX()
        {
            return (this.right + this.left) / 2;
        }

        public int centerY()
        {
            return (this.bottom + this.top) / 2;
        }

        public void offset(int offsetX, int offsetY)
        {
            this.top += offsetY; this.left += offsetX;
            this.bottom += offsetY; this.right += offsetX;
        }

        /// <summary>
        /// Positive values shrink both sides, so width drops by 2 * insetX; negative values grow
        /// the rectangle.
        /// </summary>
        public void inset(int insetX, int insetY)
        {
            this.top += insetY; this.left += insetX;
            this.bottom -= insetY; this.right -= insetX;
        }

        /// <summary>
        /// Only grows edges and treats no rectangle as empty: a fresh all-zero rectDef joined with
        /// (10, 10, 20, 20) becomes (0, 0, 20, 20).
        /// </summary>
        public void union(rectDef withThis)
        {
            if (withThis.top < this.top) this.top = withThis.top;
            if (withThis.left < this.left) this.left = withThis.left;
            if (withThis.bottom > this.bottom) this.bottom = withThis.bottom;
            if (withThis.right > this.right) this.right = withThis.right;
        }

        /// <summary>
        /// Clips this rectangle in place even when the overlap is empty. (0, 0, 10, 10) clipped by
        /// (5, 20, 15, 30) leaves top 5, left 20, bottom 10, right 10 and returns false, because
        /// left is not below right.
        /// </summary>
        public bool intersect(rectDef withThis)
        {
            if (withThis.top > this.top) this.top = withThis.top;
            if (withThis.left > this.left) this.left = withThis.left;
            if (withThis.bottom < this.bottom) this.bottom = withThis.bottom;
            if (withThis.right < this.right) this.right = withThis.right;

            return (this.top < this.bottom && this.left < this.right);
        }

        /// <summary>
        /// The point becomes an edge, so a point that extends bottom or right lies outside by
        /// pointIsInside: adding (5, 5) to an all-zero rectangle gives bottom 5 and right 5, and
        /// pointIsInside(5, 5) is false.
        /// </summary>
        public void addPoint(int x, int y)
        {
            if (y < this.top) this.top = y;
            if (x < this.left) this.left = x;
            if (y > this.bottom) this.bottom = y;
            if (x > this.right) this.right = x;
        }

        public bool pointIsInside(int x, int y)
        {
            if (y < this.top) return false;
            // The bottom and right edges are excluded, so a rectangle with zero width or height
            // contains no point.
            if (y >= this.bottom) return false;
            if (x < this.left) return false;
            if (x >= this.right) return false;

            return true;
        }
    }
}
