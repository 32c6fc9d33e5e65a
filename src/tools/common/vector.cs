/*
 * Keeps one camera, two 2D rectangles and a fixed pool of 256 polygon slots, and turns world-space
 * polygons into screen-space ones using integer coordinates and angles in thousandths of a degree.
 * A frame starts with vector3DPolyListReset. Polygons can be bracketed by
 * vectorRenderPolysBegin/End so they share a group number, and each is passed to
 * vectorRenderPolyDef. That call fills the next slot, turns the copy about the render pivots,
 * projects every point through the camera onto the screen, and records the screen bounding box, a
 * back-facing flag and visibility. Results are read back with vector3DPolyListGetPoly. The camera
 * helpers also run the transform backwards, so screen positions and view-rectangle corners can be
 * mapped into world space.
 */
using System;


namespace tools.common
{
	class vector
	{
    	/// <summary>
    	/// Polygons passed in must have at most this many points, because vector3DPolyMake2D stores
    	/// each projected point in vectorX2D/vectorY2D, which have this length.
    	/// </summary>
    	public const int VECTOR_3D_POLY_MAX_POINTS = 4;

   		private const int VECTOR_MAX_POLYS = 256;
      	private vectorCameraDef vectorCurCam = new vectorCameraDef();
		/// <summary>
		/// Parallel to vector3DPolyList: the slot at position i of that list carries index i into
		/// this array (set in vector3DPolyListNextPoly).
		/// </summary>
		private polyDef[] vectorPolyDefList = new polyDef[VECTOR_MAX_POLYS];
		private vector3DPoly[] vector3DPolyList = new vector3DPoly[VECTOR_MAX_POLYS];
		private int vector3DPolyCount = 0;
		/// <summary>
		/// Maps a list position to a slot. vector3DPolyListNextPoly fills it with the identity, and
		/// vector3DPolyListGetPoly reads every slot through it.
		/// </summary>
		private int[] vector3DPolyOrder = new int[VECTOR_MAX_POLYS];

		/// <summary>
		/// Raised by one on each vectorRenderPolysBegin and stamped on polygons only while
		/// vectorGroupOn is true.
		/// </summary>
		private int vectorGroupNum = 0;
		private bool vectorGroupOn = false;

		/// <summary>
		/// Screen offset added to projected x/y, so camera-space (0,0) lands on this point.
		/// </summary>
		private int vectorView2DX = 0;
		private int vectorView2DY = 0;

		/// <summary>
		/// The view rectangle clips points and polygons. The destination rectangle sets the extents
		/// used by vectorCameraGetFocus and vectorCameraGet3DViewBounds.
		/// </summary>
		private rectDef vectorBoundsView = new rectDef(0, 0, 320, 320);
		private rectDef vectorBoundsDest = new rectDef(0, 0, 320, 320);
		/// <summary>
		/// Extra per-polygon rotation in thousandths of a degree, applied by vectorRenderRotate
		/// before projection. All three at zero skip it.
		/// </summary>
		private int vectorRenderAngleX = 0;
		private int vectorRenderAngleY = 0;
		private int vectorRenderAngleZ = 0;

		/// <summary>
		/// Slot and polygon filled by the most recent vectorRenderPolyDef, used by
		/// vectorRenderCullLastPoly. Reset clears them to null.
		/// </summary>
		private vector3DPoly vectorLast3DPoly;
		private polyDef vectorLastPoly;
		private vector3DRectDef vectorNearRect = new vector3DRectDef();
		private vector3DRectDef vectorFarRect = new vector3DRectDef();
		/// <summary>
		/// Camera-space coordinates of the last point passed to vectorWorld3DToScreen, taken before
		/// the perspective divide.
		/// </summary>
		private int vectorLastX = 0;
		private int vectorLastY = 0;
		private int vectorLastZ = 0;
		/// <summary>
		/// When true, vector3DPolyMake2D overwrites polygon points with screen coordinates and z 0.
		/// When false it writes camera-space coordinates.
		/// </summary>
		private bool vectorFlag2D = false;

		private int[] vectorX2D = new int[VECTOR_3D_POLY_MAX_POINTS];
		private int[] vectorY2D = new int[VECTOR_3D_POLY_MAX_POINTS];
		/// <summary>
		/// Index 0, 1 and 2 hold the pivot used for the X, Y and Z render rotations respectively.
		/// </summary>
		private int[] vectorRenderOriginX = new int[3];
		private int[] vectorRenderOriginY = new int[3];
		private int[] vectorRenderOriginZ = new int[3];

		/// <summary>
		/// Per-slot result of projection: screen bounding box, the slot's own index into
		/// vectorPolyDefList, and whether any of it can be seen.
		/// </summary>
		public class vector3DPoly
		{
    			public int   bounds2DT;
    			public int   bounds2DL;
    			public int   bounds2DB;
    			public int   bounds2DR;
    			public int   index;
    			public bool  visible;
  		}

  		/// <summary>
  		/// Camera position, angles in thousandths of a degree, two strafe offsets, cameraNear (also
  		/// the projection distance) and cameraFar.
  		/// </summary>
  		public class vectorCameraDef
		{
    			public int cameraX;
    			public int cameraY;
    			public int cameraZ;
    			public int cameraAngleX;
    			public int cameraAngleY;
    			public int cameraAngleZ;
    			public int cameraRStrafeX;
    			public int cameraRStrafeY;
    			public int cameraRStrafeZ;
    			public int cameraStrafeX;
    			public int cameraStrafeY;
    			public int cameraStrafeZ;
    			public int cameraNear;
    			public int cameraFar;
			
    			public void cameraCopy(vectorCameraDef source)
    			{
      				this.cameraX            = source.cameraX;
      				this.cameraY            = source.cameraY;
      				this.cameraZ            = source.cameraZ;
      				this.cameraAngleX       = source.cameraAngleX;
      				this.cameraAngleY       = source.cameraAngleY;
      				this.cameraAngleZ       = source.cameraAngleZ;
      				this.cameraRStrafeX     = source.cameraRStrafeX;
      				this.cameraRStrafeY     = source.cameraRStrafeY;
      				this.cameraRStrafeZ     = source.cameraRStrafeZ;
      				this.cameraStrafeX      = source.cameraStrafeX;
      				this.cameraStrafeY      = source.cameraStrafeY;
      				this.cameraStrafeZ      = source.cameraStrafeZ;
      				this.cameraNear         = source.cameraNear;
      				this.cameraFar          = source.cameraFar;
      			}
   		}

		/// <summary>
		/// World-space corners of one rectangle of the view volume, filled by
		/// vectorCameraGet3DViewBounds.
		/// </summary>
		public class vector3DRectDef
		{
			public int xTL;
			public int yTL;
			public int zTL;
			public int xTR;
			public int yTR;
			public int zTR;
			public int xBL;
			public int yBL;
			public int zBL;
			public int xBR;
			public int yBR;
			public int zBR;
		}
		
		/// <summary>
		/// Preallocates every slot so that claiming a slot never allocates.
		/// </summary>
		public vector()
		{
			for (int i = 0; i < VECTOR_MAX_POLYS; i++)
			{
				vectorPolyDefList[i] = new polyDef();
				vector3DPolyList[i] = new vector3DPoly();				
			}
		}
		
		private double toRadians(double angle)
		{
			return (angle / 180.0 * Math.PI);
		}
		
		/// <summary>
		/// Calls dispose on each polyDef and drops every array and helper object. No other method
		/// may be called afterwards, since they all dereference these fields.
		/// </summary>
		public void dispose()
		{
            int i;

			if (vectorPolyDefList != null)
			{
				for (i = 0; i < VECTOR_MAX_POLYS; i++)
				{
					if (vectorPolyDefList[i] != null)
					{
						vectorPolyDefList[i].dispose();
						vectorPolyDefList[i] = null;
					}
				}
				vectorPolyDefList = null;			
			}
			
			if (vector3DPolyList != null)
			{
				for (i = 0; i < VECTOR_MAX_POLYS; i++)
				{
					if (vector3DPolyList[i] != null)
					{
						vector3DPolyList[i] = null;
					}
				}
				vector3DPolyList = null;			
			}
			
			if (vectorCurCam != null)
			{
                vectorCurCam = null;
			}

			if (vectorNearRect != null)
			{
				vectorNearRect = null;
			}

			if (vectorFarRect != null)
			{
				vectorFarRect = null;
			}

			if (vectorBoundsView != null)
			{
				vectorBoundsView = null;
			}

			if (vectorBoundsDest != null)
			{
				vectorBoundsDest = null;
			}

			if (vector3DPolyOrder != null)
			{
				vector3DPolyOrder = null;
			}

			if (vectorX2D != null)
			{
				vectorX2D = null;
			}

			if (vectorY2D != null)
			{
				vectorY2D = null;
			}

			if (vectorRenderOriginX != null)
			{
				vectorRenderOriginX = null;
			}

			if (vectorRenderOriginY != null)
			{
				vectorRenderOriginY = null;
			}

			if (vectorRenderOriginZ != null)
			{
				vectorRenderOriginZ = null;
			}
		}
		
		/// <summary>
		/// Integer val*num/den rounded by adding den/2 before the division, e.g. (7*1+1)/2 = 4. den
		/// must be nonzero, or the integer division throws.
		/// </summary>
		public int vectorScale(int val, int num, int den)
		{
			return ((((val) * (num))+(den)/2) / (den));		
		}

    		/// <summary>
    		/// Euclidean length rounded to the nearest integer.
    		/// </summary>
    		public int vectorGetLength(int deltaX, int deltaY)
		{
    			double length = Math.Sqrt(deltaX*deltaX + deltaY*deltaY);
			return (int)(length + 0.5);		
		}

		/// <summary>
		/// Arctangent of the slope, plus π when the point lies left of center. A point level with
		/// or straight above/below center gets atan(0) = 0 before that adjustment.
		/// vectorGetAngleDegrees only calls this with points rotated into the lower-right quadrant.
		/// </summary>
		public double vectorGetAngleRadian(int centerX, int centerY, int pointX, int pointY)
		{
    			double angle;
			
    			if( (centerX == pointX) && (centerY == pointY))
      				return 0.0;

    			if( (centerX == pointX ) || (centerY == pointY))
      				angle = Math.Atan(0.0);
   			else   
      				angle = Math.Atan((double)(pointY - centerY)/(double)(pointX - centerX));
			
    			if(pointX < centerX)
      				angle += Math.PI;

    			return angle; 
		}

		/// <summary>
		/// Compass-style angle in [0, 360) where 0 points to -y and 90 to +x. The point is first
		/// rotated by a multiple of 90° into the quadrant x&gt;=center, y&gt;=center, and that
		/// quadrant's offset is added back afterwards. Example with center (0,0): (10,-10) maps to
		/// (10,10), giving 45; (10,10) gives 45+90 = 135; (-10,-10) gives 45+270 = 315. The center
		/// itself gives 0.
		/// </summary>
		public double vectorGetAngleDegrees(int centerX, int centerY, int pointX, int pointY)
		{
    			double degrees;
    			int    x2;
			int y2;
			
    			if( (pointX >= centerX) && (pointY < centerY))
    			{
      				x2 = centerX + (centerY - pointY);
      				y2 = centerY + (pointX  - centerX);
    			}
    			else if( (pointX < centerX) && (pointY < centerY))
    			{
      				x2 = centerX + (centerX - pointX);
      				y2 = centerY + (centerY - pointY);
    			}
    			else if( (pointX < centerX) && (pointY >= centerY))
    			{
      				x2 = centerX + (pointY - centerY);
      				y2 = centerY + (centerX - pointX);
    			}
    			else
    			{
      				x2 = pointX;
      				y2 = pointY;
    			}

    			degrees = vectorGetAngleRadian(centerX, centerY, x2, y2) * 180.0 / Math.PI;
			
    			if( (pointX > centerX) && (pointY >= centerY))
      				degrees += 90.0;
    			else if( (pointX <= centerX) && (pointY > centerY))
      				degrees += 180.0;
    			else if( (pointX < centerX) && (pointY <= centerY))
      				degrees += 270.0;
			
    			return degrees;
		}

		/// <summary>
		/// Same angle in thousandths of a degree, rounded, e.g. 45° → 45000.
		/// </summary>
		public int vectorGetAngle1000s(int centerX, int centerY, int pointX, int pointY)
		{
    			double angle = vectorGetAngleDegrees(centerX, centerY, pointX, pointY);
			
    			double angle1000s = angle * 1000.0;
    			return (int)(angle1000s + 0.5);
		}
		
		/// <summary>
		/// Signed turn from fromAngle to toAngle, wrapped into [-180000, 180000); 350000 to 10000
		/// gives 20000.
		/// </summary>
		public int vectorGetDifAngle(int fromAngle, int toAngle)
		{
			toAngle -= fromAngle;
				
    			while (toAngle < -180000)
      				toAngle += 360000;
				
    			while (toAngle >= 180000)
      				toAngle -= 360000;

    			return toAngle;
		}

		
		/// <summary>
		/// Standard rotation matrix applied in place, with each result rounded to the nearest
		/// integer. For example, (1000,0) turned by 90000 gives (0,1000).
		/// </summary>
		public void vector2DRotate(int[] pointXY, int angle)
    		{
    			double angleRadian	= toRadians((double)angle / 1000.0);
    			double sinR		    = Math.Sin(angleRadian);
    			double cosR		    = Math.Cos(angleRadian);

    			double dX		    = pointXY[0];
    			double dY		    = pointXY[1];
    			pointXY[0] 		    = (int)Math.Floor(cosR*dX - sinR*dY + 0.5);
    			pointXY[1] 		    = (int)Math.Floor(sinR*dX + cosR*dY + 0.5);
    		}		

		/// <summary>
		/// Translates to the pivot, rotates, and translates back.
		/// </summary>
		public void vector2DCenterRotate(int[] pointXY, int	centerX, int centerY, int angle)
		{
    			pointXY[0] -= centerX;
    			pointXY[1] -= centerY;
			
    			vector2DRotate(pointXY, angle);
			
    			pointXY[0] += centerX;
    			pointXY[1] += centerY;
		}
    		

    		/// <summary>
    		/// Rotates about Z (x,y), then about Y (x,z), then about X (z,y). Intermediate values
    		/// stay as doubles, and only the final coordinates are rounded.
    		/// </summary>
    		public void vector3DRotate(int[] pointXYZ, int xAngle, int yAngle, int zAngle)
    		{
    			double angleRadian;
			double sinR, cosR;
			double x2D, y2D;
    			double z1;

			angleRadian	= toRadians((double)zAngle / 1000.0);
			sinR 		= Math.Sin(angleRadian);
			cosR 		= Math.Cos(angleRadian);
			
			x2D		    = cosR*pointXYZ[0] - sinR*pointXYZ[1];
			y2D		    = sinR*pointXYZ[0] + cosR*pointXYZ[1];
			angleRadian	= toRadians((double)yAngle / 1000.0);
			sinR 		= Math.Sin(angleRadian);
			cosR 		= Math.Cos(angleRadian);
			
			pointXYZ[0] = (int)Math.Floor(cosR*x2D - sinR*pointXYZ[2] + 0.5);
			z1	    	= sinR*x2D + cosR*pointXYZ[2];
			angleRadian = toRadians((double)xAngle / 1000.0);
			sinR 		= Math.Sin(angleRadian);
			cosR 		= Math.Cos(angleRadian);
			
			pointXYZ[2] = (int)Math.Floor(cosR*z1 - sinR*y2D + 0.5);
			pointXYZ[1] = (int)Math.Floor(sinR*z1 + cosR*y2D + 0.5);
    		}		

		/// <summary>
		/// Applies the negated angles in the reverse order X, Y, Z, so it undoes vector3DRotate up
		/// to rounding.
		/// </summary>
		public void vectorReverse3DRotate(int[] pointXYZ, int
		xAngle, int yAngle, int zAngle)
    		{
    			double angleRadian;
			double sinR, cosR;
			double z1, y1;
			double x2D;

			angleRadian = toRadians(-(double)xAngle / 1000.0);
			sinR 		= Math.Sin(angleRadian);
			cosR 		= Math.Cos(angleRadian);

			z1	    	= cosR*pointXYZ[2] - sinR*pointXYZ[1];
			y1	    	= sinR*pointXYZ[2] + cosR*pointXYZ[1];
			angleRadian = toRadians(-(double)yAngle / 1000.0);
			sinR 		= Math.Sin(angleRadian);
			cosR 		= Math.Cos(angleRadian);
			
			x2D		    = cosR*pointXYZ[0] - sinR*z1;
			pointXYZ[2] = (int)Math.Floor(sinR*pointXYZ[0] + cosR*z1 + 0.5);
			angleRadian = toRadians(-(double)zAngle / 1000.0);
			sinR 		= Math.Sin(angleRadian);
			cosR 		= Math.Cos(angleRadian);
			
			pointXYZ[0] = (int)Math.Floor(cosR*x2D - sinR*y1 + 0.5);
			pointXYZ[1] = (int)Math.Floor(sinR*x2D + cosR*y1 + 0.5);
    		}		

    		/// <summary>
    		/// Straight-line length of (x,y,z), found via the x/z length and then y, rounded.
    		/// </summary>
    		public int vector3DDistance(int x, int y, int z)
    		{
    			double dist2D = Math.Sqrt(x*x + z*z);
			double dist3D = Math.Sqrt(y*y + dist2D*dist2D);
			return (int)(dist3D + 0.5);
		}

		
		/// <summary>
		/// Perspective divide: x and y are scaled by cameraNear/z with rounding, e.g. near 256, z
		/// 512, x 100 → 50. Points with z below 10 are left unscaled.
		/// </summary>
		public void vectorCamera3DToCamera2D(int[] locXYZ)
   		{
   			if(locXYZ[2] >= 10)
   			{
    				if(locXYZ[0] != 0)
      					locXYZ[0] = vectorScale(locXYZ[0], vectorCurCam.cameraNear, locXYZ[2]);
   				if(locXYZ[1] != 0)
      					locXYZ[1] = vectorScale(locXYZ[1], vectorCurCam.cameraNear, locXYZ[2]);
   			}
		}

    		/// <summary>
    		/// Exact reverse of vectorWorld3DToCamera3D, up to rounding: removes strafe, undoes the
    		/// camera rotation, undoes the rotated-strafe rotation, adds position and flips z back.
    		/// </summary>
    		public void vectorCamera3DToWorld3D(int[] locXYZ)
    		{
      			locXYZ[0] -= vectorCurCam.cameraStrafeX;
      			locXYZ[1] -= vectorCurCam.cameraStrafeY;
      			locXYZ[2] -= vectorCurCam.cameraStrafeZ;

      			vectorReverse3DRotate (locXYZ, vectorCurCam.cameraAngleX, vectorCurCam.cameraAngleY, vectorCurCam.cameraAngleZ);

      			vector3DRotate (locXYZ, -vectorCurCam.cameraRStrafeX, -vectorCurCam.cameraRStrafeY, -vectorCurCam.cameraRStrafeZ);

      			locXYZ[0] = locXYZ[0] + vectorCurCam.cameraX;
      			locXYZ[1] = locXYZ[1] + vectorCurCam.cameraY;

      			locXYZ[2] = vectorCurCam.cameraZ - locXYZ[2];
    		}

    		/// <summary>
    		/// Undoes vectorCamera3DToCamera2D by scaling x/y by z/cameraNear, with the same z
    		/// &gt;= 10 guard. cameraNear must be nonzero.
    		/// </summary>
    		public void vectorCamera2DToCamera3D(int[] locXYZ)
    		{
   			if(locXYZ[2] >= 10)
   			{
                            if(locXYZ[0] != 0)
                                locXYZ[0] = vectorScale(locXYZ[0], locXYZ[2], vectorCurCam.cameraNear);
                            if(locXYZ[1] != 0)
                                locXYZ[1] = vectorScale(locXYZ[1], locXYZ[2], vectorCurCam.cameraNear);
    			}
    		}

    		/// <summary>
    		/// Input is screen-relative to the view center, without vectorView2DX/Y, and carries a
    		/// camera depth in z.
    		/// </summary>
    		public void vectorCamera2DToWorld3D(int[] locXYZ)
    		{
      			vectorCamera2DToCamera3D(locXYZ);

      			vectorCamera3DToWorld3D(locXYZ);
    		}
    		
    		/// <summary>
    		/// Camera depth is cameraZ minus world z, so world z runs opposite to camera depth. The
    		/// rotated-strafe rotation is applied before the camera angles, and the plain strafe is
    		/// added last.
    		/// </summary>
    		public void vectorWorld3DToCamera3D(int[] locXYZ)
    		{
      			locXYZ[0] -= vectorCurCam.cameraX;
      			locXYZ[1] -= vectorCurCam.cameraY;
      			locXYZ[2] = vectorCurCam.cameraZ - locXYZ[2];

      			vectorReverse3DRotate (locXYZ, -vectorCurCam.cameraRStrafeX, -vectorCurCam.cameraRStrafeY, -vectorCurCam.cameraRStrafeZ);
      			vector3DRotate (locXYZ, vectorCurCam.cameraAngleX, vectorCurCam.cameraAngleY, vectorCurCam.cameraAngleZ);
			
      			locXYZ[0] += vectorCurCam.cameraStrafeX;
      			locXYZ[1] += vectorCurCam.cameraStrafeY;
      			locXYZ[2] += vectorCurCam.cameraStrafeZ;
    		}

    		public void vectorWorld3DToCamera2D(int[] locXYZ)
    		{
      			vectorWorld3DToCamera3D(locXYZ);
      			vectorCamera3DToCamera2D(locXYZ);
    		}

		
		/// <summary>
		/// The array is converted even when false is returned. The camera-space point is saved
		/// before the perspective divide. False means the depth is beyond cameraFar or behind
		/// -cameraNear, or the screen point falls outside the view rectangle.
		/// </summary>
		public bool vectorWorld3DToScreen(int[] locXYZ)
		{
      			vectorWorld3DToCamera3D(locXYZ);
      			vectorLastX = locXYZ[0];
      			vectorLastY = locXYZ[1];
      			vectorLastZ = locXYZ[2];
			
      			vectorCamera3DToCamera2D(locXYZ);

      			locXYZ[0] += vectorView2DX;
      			locXYZ[1] += vectorView2DY;
			
      			if(locXYZ[2] > vectorCurCam.cameraFar || locXYZ[2] < -vectorCurCam.cameraNear)
				return false;
      			
      			if(locXYZ[0] < vectorBoundsView.left || locXYZ[0] > vectorBoundsView.right)
				return false;  // x pos outside viewBounds
      			
      			if(locXYZ[1] < vectorBoundsView.top || locXYZ[1] > vectorBoundsView.bottom)
				return false;	// y pos outside viewBounds
			
			return true;
		}

		/// <summary>
		/// Projects every point of the slot's polyDef and overwrites its coordinates with screen or
		/// camera-space values, so it must run only once per fill. Each point's own clip result is
		/// not used, because visibility is decided for the polygon as a whole.
		/// </summary>
		public bool vector3DPolyMake2D(vector3DPoly poly3D)
		{
			int angle1, angle2;
			
			int[] locXYZ = new int[3];
			
    			int num, minZ, maxZ;

                        minZ = 0;
			maxZ = 0;
			
    			// Depth range over all points, used for whole-polygon near/far rejection.
    			polyDef poly = vectorPolyDefList[poly3D.index];
    			for(num = 0; num < poly.numPoints; num++)
    			{
      				locXYZ[0] = poly.ptX[num];
      				locXYZ[1] = poly.ptY[num];
     				locXYZ[2] = poly.ptZ[num];
      				
      				vectorWorld3DToScreen(locXYZ);
			
      				vectorX2D[num] = locXYZ[0];
      				vectorY2D[num] = locXYZ[1];
			
				if(vectorFlag2D == true)
				{
      					poly.ptX[num] = locXYZ[0];
      					poly.ptY[num] = locXYZ[1];
					poly.ptZ[num] = 0;
      				}
      				else
				{
      					poly.ptX[num] = vectorLastX;
      					poly.ptY[num] = vectorLastY;
      					poly.ptZ[num] = vectorLastZ;				
				}

      				// num == 0 seeds each bound with the first point, so earlier slot contents do
      				// not leak in.
      				if(num == 0 || locXYZ[1] < poly3D.bounds2DT)
					poly3D.bounds2DT = locXYZ[1];
					
      				if(num == 0 || locXYZ[0] < poly3D.bounds2DL)
					poly3D.bounds2DL = locXYZ[0];
					
      				if(num == 0 || locXYZ[1] > poly3D.bounds2DB)
					poly3D.bounds2DB = locXYZ[1];
					
      				if(num == 0 || locXYZ[0] > poly3D.bounds2DR)
					poly3D.bounds2DR = locXYZ[0];

      				if(num == 0 || vectorLastZ < minZ)
				minZ = vectorLastZ;

      				if(num == 0 || vectorLastZ > maxZ)
					maxZ = vectorLastZ;
    			}
			
			poly.lookingAtBack = false;
			
			// Back-facing test using only the first three screen points. With compass angles
			// growing clockwise on a y-down screen, a negative turn from edge 0→1 to edge 1→2
			// means counter-clockwise winding. Example: (0,0),(10,0),(10,-10) gives 90000 then 0,
			// a difference of -90000, so the polygon faces away.
			if(poly.numPoints > 2)
			{
				angle1 = vectorGetAngle1000s(vectorX2D[0], vectorY2D[0], vectorX2D[1], vectorY2D[1]);
				angle2 = vectorGetAngle1000s(vectorX2D[1], vectorY2D[1], vectorX2D[2], vectorY2D[2]);
				
				if(vectorGetDifAngle(angle1, angle2) < 0)
					poly.lookingAtBack = true;
			}
			
    			// The polygon is hidden only when its whole depth range is outside [-cameraNear,
    			// cameraFar] or its bounding box lies fully outside the view rectangle.
    			if(minZ > vectorCurCam.cameraFar || maxZ < -vectorCurCam.cameraNear)
      				poly3D.visible = false;
    			else if(poly3D.bounds2DT > vectorBoundsView.bottom || poly3D.bounds2DL >
			vectorBoundsView.right || poly3D.bounds2DB< vectorBoundsView.top ||
			poly3D.bounds2DR <
			vectorBoundsView.left)
      				poly3D.visible = false;
    			else
      				poly3D.visible = true;
    			return poly3D.visible;
		}

		/// <summary>
		/// Slots keep their old contents and are overwritten as they are claimed again.
		/// </summary>
		public void vector3DPolyListReset()
		{
    			vector3DPolyCount = 0;

      			vectorGroupNum = 0;
      			vectorGroupOn = false;

		  	vectorLast3DPoly = null;
		  	vectorLastPoly = null;
		}

		/// <summary>
		/// The count is held at 255, so once that is reached each further call returns the slot at
		/// index 254 again.
		/// </summary>
		public vector3DPoly vector3DPolyListNextPoly()
    		{
      			vector3DPolyOrder[vector3DPolyCount] = vector3DPolyCount;

      			vector3DPolyCount++;

      			if(vector3DPolyCount >= VECTOR_MAX_POLYS)
				vector3DPolyCount = 255;
			
      			vector3DPoly poly = vector3DPolyList[vector3DPolyCount-1];
      			poly.index = vector3DPolyCount-1;
      			return poly;
    		}

    		/// <summary>
    		/// Returns null when no slot has been claimed since the last reset.
    		/// </summary>
    		public vector3DPoly vector3DPolyListLastPoly()
    		{
      			if(vector3DPolyCount == 0)
				return null;
			
      			return vector3DPolyList[vector3DPolyCount-1];
		}

		public int vector3DPolyListGetNumPolies()
    		{
      			return vector3DPolyCount;
    		}

    		/// <summary>
    		/// Null for positions outside 0..count-1, and for hidden polygons when checkVisible is
    		/// true.
    		/// </summary>
    		public polyDef vector3DPolyListGetPoly(int index, bool checkVisible)
    		{
      			if (index < 0)
			return null;
			
      			if(index >= vector3DPolyCount)
				return null;
			
      			if(checkVisible == true && (vector3DPolyList[vector3DPolyOrder[index]].visible == false))
				return null;
			
      			return vectorPolyDefList[vector3DPolyList[vector3DPolyOrder[index]].index];
    		}

    		/// <summary>
    		/// Turns each point in place, about per-axis pivots: Z in the x/y plane about pivot 2,
    		/// then Y in the x/z plane about pivot 1, then X in the z/y plane about pivot 0. Each
    		/// step rounds to integers.
    		/// </summary>
    		public void vectorRenderRotate(vector3DPoly poly3D)
		{
			int[] xy = new int[2];
			
    			if(vectorRenderAngleX == 0 && vectorRenderAngleY == 0 && vectorRenderAngleZ == 0)
      				return;

			polyDef poly = vectorPolyDefList[poly3D.index];
    			for(int num = 0; num < poly.numPoints; num++)
    			{
				xy[0] = poly.ptX[num] - vectorRenderOriginX[2];
				xy[1] = poly.ptY[num] - vectorRenderOriginY[2];
				vector2DRotate(xy, vectorRenderAngleZ);
				poly.ptX[num] = xy[0] + vectorRenderOriginX[2];
				poly.ptY[num] = xy[1] + vectorRenderOriginY[2];
				
				xy[0] = poly.ptX[num] - vectorRenderOriginX[1];
				xy[1] = poly.ptZ[num] - vectorRenderOriginZ[1];
				vector2DRotate(xy, vectorRenderAngleY);
				poly.ptX[num] = xy[0] + vectorRenderOriginX[1];
				poly.ptZ[num] = xy[1] + vectorRenderOriginZ[1];
				
				xy[0] = poly.ptZ[num] - vectorRenderOriginZ[0];
				xy[1] = poly.ptY[num] - vectorRenderOriginY[0];
				vector2DRotate(xy, vectorRenderAngleX);
				poly.ptZ[num] = xy[0] + vectorRenderOriginZ[0];
				poly.ptY[num] = xy[1] + vectorRenderOriginY[0];
    			}
    		}

    		/// <summary>
    		/// forWhichAxis must be 0, 1 or 2, since it indexes three-element arrays.
    		/// </summary>
    		public void vectorRenderSetOrigin(int x, int y, int z, int forWhichAxis)
		{
    			vectorRenderOriginX[forWhichAxis] = x;
    			vectorRenderOriginY[forWhichAxis] = y;
    			vectorRenderOriginZ[forWhichAxis] = z;
		}

		public void vectorRenderSetAngle(int x, int y, int z)
    		{
    			vectorRenderAngleX = x;
    			vectorRenderAngleY = y;
    			vectorRenderAngleZ = z;
    		}

    		public vector3DPoly vectorRenderGetLast3DPoly()
    		{
    			return vectorLast3DPoly;
		}

		public polyDef vectorRenderGetLastPoly()
		{
    			return vectorLastPoly;
    		}

    		/// <summary>
    		/// With invert false this hides back-facing polygons, and with true it hides
    		/// front-facing ones. It needs a vectorRenderPolyDef call since the last reset, because
    		/// the last-poly fields are null until then.
    		/// </summary>
    		public void vectorRenderCullLastPoly(bool invert)
    		{
    			if(vectorLastPoly.lookingAtBack != invert)
				vectorLast3DPoly.visible = false;
    		}

		/// <summary>
		/// Order matters: the copy is rotated before projection, because vector3DPolyMake2D
		/// replaces its coordinates. All later steps modify the slot's own polyDef. Returns the
		/// slot's visibility.
		/// </summary>
		public bool vectorRenderPolyDef(polyDef poly)
		{
			vector3DPoly poly3D = vector3DPolyListNextPoly();
			polyDef poly2D = vectorPolyDefList[poly3D.index];				
			
			poly2D.polyDefCopy(poly);
			
			if (vectorGroupOn == true)
    				poly2D.groupNum = vectorGroupNum;
			else 
    				poly2D.groupNum = 0;
			
			vectorRenderRotate(poly3D);
			
			vectorLast3DPoly = poly3D;
			vectorLastPoly = poly2D;
			
			return vector3DPolyMake2D(poly3D);
		}

    		/// <summary>
    		/// Every polygon rendered before vectorRenderPolysEnd gets this new group number.
    		/// Polygons outside a group get 0.
    		/// </summary>
    		public void vectorRenderPolysBegin()
    		{
    			vectorGroupNum++;
    			vectorGroupOn = true;
		}

		public void vectorRenderPolysEnd()
		{
    			vectorGroupOn = false;
		}

		/// <summary>
		/// posX/posY arrive in units that become thousandths of the distance from the view center
		/// to the destination edge after /100 with rounding. Example: right 320, view center 160,
		/// posX 50000 → 500 → 160*500/1000 = 80. A positive percent, after /100, gives thousandths
		/// of cameraFar as depth. A negative percent is an absolute depth. cameraNear is then
		/// added, and the point is mapped to world space without the perspective correction.
		/// </summary>
		public void vectorCameraGetFocus(int posX, int posY, int percent, int[] point)
	{
    			bool zIsAbsolute;
			
    			if(percent < 0)
    			{
      				zIsAbsolute = true;
      				percent = -percent;
    			}
    			else
      				zIsAbsolute = false;

    			posX = (posX + 50) / 100;
    			posY = (posY + 50) / 100;

    			if(zIsAbsolute == false)
      				percent = (percent + 50) / 100;

			
    			if(posX >= 0)
      				point[0] = (vectorBoundsDest.right - vectorView2DX) * posX / 1000;
    			else
      				point[0] = (vectorView2DX - vectorBoundsDest.left) * posX / 1000;

			
    			if(posY >= 0)
      				point[1] = (vectorBoundsDest.bottom - vectorView2DY) * posY / 1000;
    			else
      				point[1] = (vectorView2DY - vectorBoundsDest.top) * posY / 1000;

			
    			if(zIsAbsolute == true)
      				point[2] = percent;
    			else
      				point[2] = vectorCurCam.cameraFar * percent / 1000;
				
    			point[2] += vectorCurCam.cameraNear;
			
    			vectorCamera3DToWorld3D(point);
		}

		/// <summary>
		/// World-space corners of the destination rectangle, half-size about the center, at depth
		/// cameraNear and at cameraNear+cameraFar. At the far depth the 2D→3D step scales x/y by
		/// (far+near)/near, e.g. half-width 160, near 256, far 768 → 640. Null arguments are filled
		/// into internal rectangles instead.
		/// </summary>
		public void vectorCameraGet3DViewBounds(vector3DRectDef nearRect, vector3DRectDef farRect)
    		{
      			int[] point = new int[3];
      			int w;
      			int h;
			
      			if(nearRect == null)
				nearRect = vectorNearRect;
			
      			if(farRect == null)
				farRect = vectorFarRect;		
			
      			w = (vectorBoundsDest.right - vectorBoundsDest.left) / 2;
      			h = (vectorBoundsDest.bottom - vectorBoundsDest.top) / 2;
			
      			point[0] = -w;
      			point[1] = -h;
      			point[2] = vectorCurCam.cameraNear;
      			vectorCamera2DToWorld3D(point);
      			nearRect.xTL = point[0];
      			nearRect.yTL = point[1];
      			nearRect.zTL = point[2];
			
      			point[0] = w;
      			point[1] = -h;
      			point[2] = vectorCurCam.cameraNear;
      			vectorCamera2DToWorld3D(point);
      			nearRect.xTR = point[0];
      			nearRect.yTR = point[1];
      			nearRect.zTR = point[2];
			
      			point[0] = w;
      			point[1] = h;
      			point[2] = vectorCurCam.cameraNear;
      			vectorCamera2DToWorld3D(point);
      			nearRect.xBR = point[0];
      			nearRect.yBR = point[1];
      			nearRect.zBR = point[2];
			
      			point[0] = -w;
      			point[1] = h;
      			point[2] = vectorCurCam.cameraNear;
      			vectorCamera2DToWorld3D(point);
      			nearRect.xBL = point[0];
      			nearRect.yBL = point[1];
      			nearRect.zBL = point[2];
			
      			point[0] = -w;
      			point[1] = -h;
      			point[2] = vectorCurCam.cameraFar + vectorCurCam.cameraNear;
      			vectorCamera2DToWorld3D(point);
      			farRect.xTL = point[0];
      			farRect.yTL = point[1];
      			farRect.zTL = point[2];
			
      			point[0] = w;
      			point[1] = -h;
      			point[2] = vectorCurCam.cameraFar + vectorCurCam.cameraNear;
      			vectorCamera2DToWorld3D(point);
      			farRect.xTR = point[0];
      			farRect.yTR = point[1];
      			farRect.zTR = point[2];
			
      			point[0] = w;
      			point[1] = h;
      			point[2] = vectorCurCam.cameraFar + vectorCurCam.cameraNear;
      			vectorCamera2DToWorld3D(point);
      			farRect.xBR = point[0];
      			farRect.yBR = point[1];
      			farRect.zBR = point[2];
			
      			point[0] = -w;
      			point[1] = h;
      			point[2] = vectorCurCam.cameraFar + vectorCurCam.cameraNear;
      			vectorCamera2DToWorld3D(point);
      			farRect.xBL = point[0];
      			farRect.yBL = point[1];
      			farRect.zBL = point[2];
    		}

		public int vectorCameraGetRangeCamera()
    		{
      			return vectorCurCam.cameraNear;
    		}

		public int vectorCameraGetRangeHorizon()
    		{
			return vectorCurCam.cameraFar;
		}

		/// <summary>
		/// cameraDistance also serves as the projection distance, so it must be nonzero before any
		/// 2D→3D conversion.
		/// </summary>
		public void vectorCameraSetRange(int cameraDistance, int horizonDistance)
    		{
      			vectorCurCam.cameraNear = cameraDistance;
      			vectorCurCam.cameraFar = horizonDistance;
		}

		public void vectorCameraGet3DPos(int[] point)
    		{
      			point[0] = vectorCurCam.cameraX;
      			point[1] = vectorCurCam.cameraY;
      			point[2] = vectorCurCam.cameraZ;
		}

		public void vectorCameraSet3DPos(int x3D, int y3D, int z3D)
    		{
      			vectorCurCam.cameraX = x3D;
      			vectorCurCam.cameraY = y3D;
      			vectorCurCam.cameraZ = z3D;
    		}

    		public void vectorCameraGetAngle(int[] point)
    		{
      			point[0] = vectorCurCam.cameraAngleX;
      			point[1] = vectorCurCam.cameraAngleY;
      			point[2] = vectorCurCam.cameraAngleZ;
    		}

	    	public void vectorCameraSetAngle(int x3D, int y3D, int z3D)
    		{
      			vectorCurCam.cameraAngleX = x3D;
      			vectorCurCam.cameraAngleY = y3D;
      			vectorCurCam.cameraAngleZ = z3D;
    		}

    		public void vectorCameraGetRotatedStrafe(int[] point)
    		{
      			point[0] = vectorCurCam.cameraRStrafeX;
      			point[1] = vectorCurCam.cameraRStrafeY;
      			point[2] = vectorCurCam.cameraRStrafeZ;
    		}

    		public void vectorCameraSetRotatedStrafe(int x3D, int y3D, int z3D)
    		{
      			vectorCurCam.cameraRStrafeX = x3D;
      			vectorCurCam.cameraRStrafeY = y3D;
      			vectorCurCam.cameraRStrafeZ = z3D;
    		}

    		public void vectorCameraGetStrafe(int[] point)
    		{
      			point[0] = vectorCurCam.cameraStrafeX;
      			point[1] = vectorCurCam.cameraStrafeY;
      			point[2] = vectorCurCam.cameraStrafeZ;
    		}

    		public void vectorCameraSetStrafe(int x3D, int y3D, int z3D)
    		{
      			vectorCurCam.cameraStrafeX = x3D;
      			vectorCurCam.cameraStrafeY = y3D;
      			vectorCurCam.cameraStrafeZ = z3D;
		}

		/// <summary>
		/// Copies field by field, so the caller's object and the internal camera stay independent.
		/// </summary>
		public void vectorCameraGetCamera(vectorCameraDef camera)
    		{
      			camera.cameraCopy(vectorCurCam);
    		}

		public void vectorCameraSetCamera(vectorCameraDef camera)
    		{
      			vectorCurCam.cameraCopy(camera);
    		}
    		
    		/// <summary>
    		/// Measures from the camera position plus the plain strafe offset, not from the rotated
    		/// strafe.
    		/// </summary>
    		public int vectorCameraDistance(int x, int y, int z)
    		{
			int	[] point = new int[3];

 			vectorCameraGet3DPos(point);
     			int cx = point[0];
     			int cy = point[1];
     			int cz = point[2];
			
  			vectorCameraGetStrafe(point);

     			cx += point[0];
     			cy += point[1];
     			cz += point[2];
			
 			cx -= x;
 			cy -= y;
 			cz -= z;
			
 			return vector3DDistance(cx,cy,cz);
		}

		
		/// <summary>
		/// Each rectangle is filled only when the caller passes one.
		/// </summary>
		public void vectorViewGet2DBounds(rectDef destRect, rectDef viewRect)
    		{
      			if(destRect != null)
				destRect.copyRect(vectorBoundsDest);
			
      			if(viewRect != null)
				viewRect.copyRect(vectorBoundsView);
		}

		/// <summary>
		/// With set2DPos, the projection center moves to the center of the new destination
		/// rectangle.
		/// </summary>
		public void vectorViewSet2DBounds(rectDef destRect, rectDef viewRect, bool set2DPos)
    		{
      			if(destRect != null)
				{
				vectorBoundsDest.copyRect(destRect);
				
				if(set2DPos == true)
					vectorViewSet2DPos(vectorBoundsDest.centerX(), vectorBoundsDest.centerY());
			}
			
      			if(viewRect != null)
				vectorBoundsView.copyRect(viewRect);
		}

		public int vectorViewGet2DPosX()
    		{
      			return vectorView2DX;
    		}

    		public int vectorViewGet2DPosY()
    		{
      			return vectorView2DY;
    		}

    		public void vectorViewSet2DPos(int x2D, int y2D)
    		{
      			vectorView2DX = x2D;
      			vectorView2DY = y2D;
    		}
	}
}
