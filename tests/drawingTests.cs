/*
 * Checks drawing pieces directly: rotations of integer points, a framed 2D triangle drawn with the
 * engine's renderer and read back from the GL control, and a text object's offsets after its
 * string is cleared. Only the triangle needs a window, so only it runs inside host.run.
 */
using OpenTK.Graphics.OpenGL;
using tools.common;
using tools.platform;
using Xunit;

namespace euchre.tests
{
	/// <summary>
	/// What the screens are drawn with: the point transforms, the renderer's polys and the text
	/// objects.
	/// </summary>
	[Collection("window")]
	public class drawingTests
	{
		[Fact]
		public void rotationsRoundNegativeResultsToTheNearestUnit()
		{
			vector transforms = new vector();
			int[] xy = { 0, 1000 };
			// The quarter turn must land exactly on -1000, and zero angles must leave negative
			// points as they were.
			transforms.vector2DRotate(xy, 90000);
			Assert.Equal(new[] { -1000, 0 }, xy);
			int[] xyz = { -5, -7, -9 };
			transforms.vector3DRotate(xyz, 0, 0, 0);
			Assert.Equal(new[] { -5, -7, -9 }, xyz);
			transforms.vectorReverse3DRotate(xyz, 0, 0, 0);
			Assert.Equal(new[] { -5, -7, -9 }, xyz);
		}

		[Fact]
		public void aWireTriangleIsDrawnAsItsEdges()
		{
			host.run(form =>
			{
				form.mainGLControl.MakeCurrent();
				render draw = (render)host.field(form.mainEngine, "mainGL");
				rectDef bounds = new rectDef();
				bounds.setRect(0, 0, 400, 400);
				draw.renderSetUp(bounds, false);
				draw.renderClearScreen();
				polyDef triangle = new polyDef();
				triangle.numPoints = 3;
				triangle.ptX[0] = 50; triangle.ptY[0] = 50;
				triangle.ptX[1] = 350; triangle.ptY[1] = 50;
				triangle.ptX[2] = 200; triangle.ptY[2] = 350;
				triangle.ptColor[0] = new float[] { 1, 0, 0, 1 };
				triangle.drawFlags = polyDef.POLY_DRAW_2D | polyDef.POLY_DRAW_FRAME;
				draw.renderDrawPolyDef(triangle);
				// GL counts rows from the bottom of the 400 high viewport
				byte[] inside = new byte[4], edge = new byte[4 * 5];
				GL.ReadPixels(200, 400 - 150, 1, 1, PixelFormat.Rgba, PixelType.UnsignedByte, inside);
				// Five rows, from 48 to 52 pixels below the top, straddle the top edge at 50, so
				// one of them should hold full red.
				GL.ReadPixels(200, 400 - 52, 1, 5, PixelFormat.Rgba, PixelType.UnsignedByte, edge);
				// No red at the centre shows the triangle was outlined, not filled.
				Assert.Equal(0, inside[0]);
				Assert.Contains((byte)255, edge);
			});
		}

		[Fact]
		public void aTextSetToNullStillHasOffsets()
		{
			myString code = new myString(null, "ABCD", 24);
			code.setString(null);
			Assert.Equal(code.getWidth(false), code.getCharOffset(2));
		}
	}
}
