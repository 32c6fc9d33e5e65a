using System.IO;
using System.Text;
using tools.platform;
using Xunit;

namespace euchre.tests
{
	public class myFileTests
	{
		static myFile fileOf(byte[] bytes)
		{
			return new myFile(new MemoryStream(bytes));
		}

		[Fact]
		public void readBOMWithoutAMarkHandsTheBytesBack()
		{
			int[] replay = new int[4];
			Assert.Equal(myFile.encodeTypeUTF8, fileOf(Encoding.ASCII.GetBytes("ab")).readBOM(replay));
			Assert.Equal(new[] { 'a', 'b', -1 }, new[] { replay[0], replay[1], replay[2] });
			Assert.Equal(myFile.encodeTypeIso, fileOf(Encoding.ASCII.GetBytes("ab")).readBOM(null));
			// the stream is read as decoded text, so a marked file hands back its first characters
			Assert.Equal(myFile.encodeTypeUTF8, fileOf(new byte[] { 0xEF, 0xBB, 0xBF, 0x41 }).readBOM(replay));
			Assert.Equal(new[] { 'A', -1 }, new[] { replay[0], replay[1] });
		}
	}
}
