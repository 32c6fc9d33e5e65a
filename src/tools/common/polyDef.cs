

/*
 * Describes one flat polygon of at most four points for the drawing layer: per-point positions,
 * RGBA colors and texture coordinates, plus a texture, draw-flag bits and shading switches. The
 * constructor allocates every per-point array once. polyDefCopy, polyDefRect and polyDefPoly then
 * rewrite those same arrays in place, so one instance can be refilled and reused. After dispose
 * drops the arrays, none of these methods can run.
 */
namespace tools.common
{
	class polyDef
	{
		/// <summary>
		/// Sets the length of every per-point array, and polyDefPoly clamps its point count to it.
		/// </summary>
		public const int POLY_MAX_PTS       =4;
		//
		public const int POLY_DRAW_2D       =0x0001;
		/// <summary>
		/// The flags are separate bits meant to be OR-ed; POLY_DRAW_2D|POLY_DRAW_FILL, as set by
		/// both fill methods, is 0x0003.
		/// </summary>
		public const int POLY_DRAW_FILL     =0x0002;
		public const int POLY_DRAW_FRAME    =0x0004;
		public const int POLY_DRAW_NO_BLEND =0x0080;
		//
		public const int NUM_POINTS_TRIANGLE =3;

		/// <summary>
		/// Index i in ptX, ptY, ptZ, ptTexX, ptTexY and ptColor describes the same point, and
		/// numPoints says how many of the four are in use.
		/// </summary>
		public int[]   ptX;
		public int[]   ptY;
		public int[]   ptZ;
		//
		public float[][] ptColor;
		//
		public int     numPoints;
		public int     groupNum;
		/// <summary>
		/// Only the reference is held, so copying a polygon shares the same image object.
		/// </summary>
		public image   texture;		
		public float[] ptTexX;
		public float[] ptTexY;
		public int     drawFlags;
		public bool    texDecal;
		public bool    multiColors;
		public bool    lookingAtBack;

		//**************************************************
		// Class Constructors
		//**************************************************
		public polyDef()
		{
			ptX = new int[POLY_MAX_PTS];
			ptY = new int[POLY_MAX_PTS];
			ptZ = new int[POLY_MAX_PTS];
			//
			ptColor = new float[POLY_MAX_PTS][];
			for (int i=0; i<POLY_MAX_PTS; i++)
			{
				// Each point's color is four floats in RGBA order, all starting at 1.0, which is
				// opaque white.
				ptColor[i] = new float[4];
                for (int j = 0; j < 4; j++)
                {
                    ptColor[i][j] = 1.0f;
                } // for
			} // for
			//
			ptTexX = new float[POLY_MAX_PTS];
			ptTexY = new float[POLY_MAX_PTS];
		} // constructor
		//**************************************************
		// Class destructor
		//**************************************************
		public void dispose()
		{
			// memory release in sequence of declaration
			//
			if (ptX != null)
			{
				// Only the arrays are released; texture and the scalar fields keep their values.
				ptX = null;
			}
			if (ptY != null)
			{
				ptY = null;
			}
			if (ptZ != null)
			{
				ptZ = null;
			}
			//
			if (ptColor != null)
			{
				ptColor = null;
			}
			//
			if (ptTexX != null)
			{
				ptTexX = null;
			}
			if (ptTexY != null)
			{
				ptTexY = null;
			}
		} // dispose
		//**************************************************

		//**************************************
		// make a complete copy of all values in source polygon
		//**************************************
		public void polyDefCopy(polyDef source)
		{
			// Values go element by element into this polygon's own arrays, so later edits to
			// source do not show here; groupNum is not copied and keeps this polygon's value.
			for (int i=0; i<POLY_MAX_PTS; i++)
			{
				ptX[i] = source.ptX[i];
				ptY[i] = source.ptY[i];
				ptZ[i] = source.ptZ[i];
				//
				ptColor[i][0] = source.ptColor[i][0];
				ptColor[i][1] = source.ptColor[i][1];
				ptColor[i][2] = source.ptColor[i][2];
				ptColor[i][3] = source.ptColor[i][3];
				//
				ptTexX[i] = source.ptTexX[i];
				ptTexY[i] = source.ptTexY[i];
			} // for
			//
			this.texture  = source.texture;
			this.numPoints= source.numPoints;
			this.drawFlags= source.drawFlags;
			this.texDecal = source.texDecal;
			this.multiColors = source.multiColors;
			this.lookingAtBack = source.lookingAtBack;
		} // polyDefCopy
		//**************************************

		//**************************************
		// set up to draw a 2D rectangle in an (optionally) specified color
		//**************************************
		public void polyDefRect(int top, int left, int bottom, int right,
			float[] colorRGBA)
		{
			for (int i=0; i<POLY_MAX_PTS; i++)
			{
				ptZ[i] = 0;
				//
				ptColor[i][0] = 0.0f;
				ptColor[i][1] = 0.0f;
				ptColor[i][2] = 0.0f;
				ptColor[i][3] = 1.0f;
				//
				ptTexX[i] = 0.0f;
				ptTexY[i] = 0.0f;
			}
			//
			ptX[0] = left;
			ptY[0] = top;
				//
			ptX[1] = right;
			ptY[1] = top;
				//
			ptX[2] = right;
			ptY[2] = bottom;
				//
			ptX[3] = left;
			ptY[3] = bottom;
			//
			if (colorRGBA != null)
			{
				// Only point 0 gets the given color and the other three stay opaque black; a null
				// color leaves all four opaque black, and a non-null one must hold four values.
				ptColor[0][0] = colorRGBA[0];
				ptColor[0][1] = colorRGBA[1];
				ptColor[0][2] = colorRGBA[2];
				ptColor[0][3] = colorRGBA[3];
			}
			//
			this.texture   = null;
			this.numPoints = 4;
			drawFlags = POLY_DRAW_2D|POLY_DRAW_FILL;
			texDecal = false;
			multiColors = false;
			lookingAtBack = false;
		} // polyDefRect
		//**************************************
		// ***** END OF polyDefRect *****
		//**************************************

		//**************************************
		// set up to draw a 2D arbitrary polygon in a specified color
		//**************************************
		public void polyDefPoly(int[] pointsXY, 
							 int numPoints,
							 float[] colorRGBA)
		{
			// A count above four is cut to four; zero or a negative count leaves every point at
			// zero and is stored as given.
			if (numPoints > POLY_MAX_PTS)
			{
				numPoints = POLY_MAX_PTS;
			}
			for (int i=0; i<POLY_MAX_PTS; i++)
			{
				if (i < numPoints)
				{
					// pointsXY alternates x and y, so point i reads entries 2i and 2i+1. With
					// numPoints 3 the array needs six values, as in {0,0, 10,0, 5,8}, and point 3
					// is zeroed.
					ptX[i] = pointsXY[i*2 + 0];
					ptY[i] = pointsXY[i*2 + 1];
				}
				else
				{
					ptX[i] = 0;
					ptY[i] = 0;
				}
				//
				ptZ[i] = 0;
				//
				ptColor[i][0] = 0.0f;
				ptColor[i][1] = 0.0f;
				ptColor[i][2] = 0.0f;
				ptColor[i][3] = 1.0f;
				//
				ptTexX[i] = 0.0f;
				ptTexY[i] = 0.0f;
			}
			//
			if (colorRGBA != null)
			{
				ptColor[0][0] = colorRGBA[0];
				ptColor[0][1] = colorRGBA[1];
				ptColor[0][2] = colorRGBA[2];
				ptColor[0][3] = colorRGBA[3];
			}
			//
			this.texture   = null;
			this.numPoints = numPoints;
			drawFlags = POLY_DRAW_2D|POLY_DRAW_FILL;
			texDecal = false;
			multiColors = false;
			lookingAtBack = false;
		} // polyDefPoly
		//**************************************
		// ***** END OF polyDefPoly *****
		//**************************************


	} // class polyDef
} // namespace tools.common
