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
			// a marked file is told by its mark, and the bytes after it come back as they are
			myFile marked = fileOf(new byte[] { 0xEF, 0xBB, 0xBF, 0xE9 });
			Assert.Equal(myFile.encodeTypeUTF8, marked.readBOM(replay));
			Assert.Equal(-1, replay[0]);
			Assert.Equal(0xE9, marked.readByte());
			Assert.Equal(myFile.encodeTypeUTF16LE, fileOf(new byte[] { 0xFF, 0xFE, 0x41, 0x00 }).readBOM(replay));
		}
	}
}
