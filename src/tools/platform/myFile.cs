/*
 * Wraps one data source, chosen by constructor: a relative file path, an existing stream, or text
 * already in memory. A stream-backed object can be read in two ways. open creates a StreamReader
 * on first use for readByte and readBOM, while createDataReader puts a BinaryReader over the same
 * stream for the typed readData calls, which swap byte order when bigEndian is set. The encoding
 * constants and masks label text encodings as bits.
 */
using System;
using System.IO;

//
namespace tools.platform
{
	class myFile
	{
		/// <summary>
		/// Encoding types are bit values, so a mask test picks a family. UTF16LE (16) and UTF16BE
		/// (32) fall in encodeMask16Bit (0x0070), and UTF8 (8) falls in both encodeMask8Bit
		/// (0x000F) and encodeMaskUnicode (0x00F8).
		/// </summary>
		public const int encodeTypeUnknown  =0;
		public const int encodeTypeAscii    =1;
		public const int encodeTypeIso      =2;
		//
		public const int encodeTypeUTF8     =8;
		public const int encodeTypeUTF16LE  =16;
		public const int encodeTypeUTF16BE  =32;
		//
		public const int encodeMask8Bit     =0x000F;
		public const int encodeMask16Bit    =0x0070;
		public const int encodeMaskUnicode  =0x00F8;
		//
		private const string charsetAscii   ="US-ASCII";
		private const string charsetIso     ="ISO-8859-1";
		private const string charsetUTF8    ="UTF-8";
		private const string charsetUTF16LE ="UTF-16LE";
		private const string charsetUTF16BE ="UTF-16BE";
		//
		//**********************************************************
		// define fileName OR fileStream AND fileText
		//**********************************************************
		private string fileName;
		private string fileText;
        private System.IO.Stream srcStream;
		//
		private StreamReader fileStream;
		private BinaryReader dataStream;
		/// <summary>
		/// createDataReader sets this flag, and the 16- and 32-bit readers check it to decide
		/// whether to swap bytes.
		/// </summary>
		private bool bigEndian=false;
		//
		private int lastEncoding = encodeTypeUTF8;
		//
		//
		//**********************************************************
        //  on-demand file by file name
		//**********************************************************
		public myFile(string pathName, string fileName)
		{
			// The path is relative to the working directory: pathName "cards" and fileName "a.txt"
			// give "../../../../_Source Data/cards/a.txt", and a null pathName leaves out the
			// folder part.
			if (pathName == null)
			{
				this.fileName = "../../../../_Source Data/" + fileName;
			}
			else
			{
				this.fileName = "../../../../_Source Data/" + pathName + "/" + fileName;
			} // if
		} // constructor
		//**********************************************************


		//**********************************************************
		// create a file from a pre-defined stream
		//**********************************************************
		public myFile(System.IO.Stream fileStream)
		{
            srcStream = fileStream;
		} // constructor
		//**********************************************************

		//**********************************************************
		// create a file from a pre-defined text string
		//**********************************************************
		public myFile(String text)
		{
			fileText = text;
		} // constructor
		//**********************************************************


		//**********************************************************
		// open file (if necessary) and position pointer
		//**********************************************************
		private void open()
		{
			if (fileStream == null)
			{
				if (srcStream != null)
				{
					// The reader is created on first use. ISO-8859-1 maps each byte to the
					// character of the same value and no mark is detected, so Read returns the
					// raw bytes.
					fileStream = new StreamReader(srcStream, System.Text.Encoding.GetEncoding(charsetIso), false);
				}
				else if (fileName != null)
				{
					fileStream = null;
				} // if
			} // if			
		} // open
		//**********************************************************

		//**********************************************************
		// completely release resources
		//**********************************************************
		public void dispose()
		{
			close();
            srcStream = null;
		} // dispose
		//**********************************************************

		//**********************************************************
		// close the file
		//**********************************************************
		public void close()
		{
			if (fileStream != null)
			{
				// The reader was built without a leave-open option, so disposing it also closes
				// srcStream, and the stream cannot be read again afterwards.
				fileStream.Dispose();
				fileStream = null;
			} // if
		} // close
		//**********************************************************

		//**********************************************************
		// at prescribed position, read a byte
		//**********************************************************
		public int readByte()
		{
			// Returns the next byte as 0 to 255, or -1 at the end of the stream or when there is
			// no stream.
			open();
			if (fileStream == null)
			{
				return -1;
			}

			return fileStream.Read();
		} // readByte
		//**********************************************************

		public int readBOM(int[] bytes)
		{
			// Consumes the first two bytes, plus a third after EF BB, and returns the encoding the
			// mark shows, or encodeTypeIso when there is none.
			int enc;
			int b1=0;
			int b2=0;
			int b3=0;
			//
			enc = encodeTypeIso;
			//
			open();
			if (fileStream == null)
			{
				return enc;
			}
			//
			int numRead=0;
			b1 = fileStream.Read();
			numRead++;
			b2 = fileStream.Read();
			numRead++;
			//
			if (b1 == 0xFF && b2 == 0xFE)
			{
				// FF FE marks little-endian UTF-16 and FE FF big-endian; either way the two mark
				// bytes are consumed and bytes[0] is set to -1.
				enc = encodeTypeUTF16LE;
			}
			else if (b1 == 0xFE && b2 == 0xFF)
			{
				enc = encodeTypeUTF16BE;
			}
			else if (b1 == 0xEF && b2 == 0xBB)
			{
				b3 = fileStream.Read();
				numRead++;
				if (b3 == 0xBF)
				{
					// Only the full EF BB BF counts as UTF-8; EF BB followed by anything else is
					// treated as no mark, with three bytes consumed.
					enc = encodeTypeUTF8;
				}
			}
			//
			if (bytes != null)
			{
				// When a caller array is given and no mark was found, the result becomes UTF-8 and
				// the consumed bytes come back ended by -1. Input "AB" yields {0x41, 0x42, -1} and
				// EF BB 00 yields {0xEF, 0xBB, 0x00, -1}, so the array needs four slots.
				if (enc == encodeTypeIso)
				{
					enc   = encodeTypeUTF8;
					//
					if (numRead > 0)
						bytes[0] = b1;
					if (numRead > 1)
						bytes[1] = b2;
					if (numRead > 2)
						bytes[2] = b3;
					//
					bytes[numRead] = -1;
				}
				else
				{
					bytes[0] = -1;
				}
			}
			//
			return enc;
		} // readBOM
		//**********************************************************
		// read the entire file into a string
		//**********************************************************
		public string newTextFromFile()
		{
			// Only an object built from a text string returns text here.
			if (fileText != null)
			{
				return fileText;
			}

			if (fileName == null)
			{
				return null;
			}

			return null;
		} // newTextfromFile
		//**********************************************************

		//**********************************************************
		// return the encoding of the last read/write text file operation
		//**********************************************************
		public int getEncoding()
		{
			return lastEncoding;
		} // getEncoding
		//**********************************************************

		//**********************************************************
		// convert a string from one encoding type to another
		//**********************************************************
		public static string newStringEncoding(string theString,
			int srcEncoding, int dstEncoding)
		{
			if (theString == null)
			{
				return theString;
			}

			if (srcEncoding == dstEncoding)
			{
				return theString;
			}

			return theString;
		} // newStringEncoding
		//**********************************************************

		//**********************************************************
		// define binary stream reader if necessary, then read from it
		//**********************************************************
		public bool createDataReader(bool bigEndian)
		{
			//
			this.bigEndian = bigEndian;
			System.IO.Stream dataHandle;
			// Only a stream-backed object can get a data reader; for the others this returns
			// false.
			if (srcStream != null)
			{
				dataHandle = srcStream;
			}
			else
			{
				dataHandle = null;
			}
           
			//
			if (dataHandle == null)
			{
				return false;
			}
			dataStream = new BinaryReader(dataHandle);
			//
			if (dataStream == null)
			{
				return false;
			}
			return true;
		} // createDataReader
		//**********************************************************
		public bool readDataBoolean()
		{
			return (dataStream.ReadByte() != 0);
		}
		//**********************************************************
		public byte readDataByte()
		{
			return dataStream.ReadByte();
		}
		//**********************************************************
		public int readDataUByte()
		{
			int temp = dataStream.ReadByte();
			if (temp < 0)
			{
				temp += 256;
			}
			return temp;
		}
		//**********************************************************
		public short readDataInt16()
		{
			int temp = dataStream.ReadInt16();
			if (bigEndian)
			{
				// BinaryReader reads little-endian, so a big-endian value is restored by swapping
				// its two bytes: bytes 12 34 read as 0x3412 and become 0x1234. The masks drop the
				// upper bits that ReadInt16 sign-extends.
				temp = ((temp >> 8) & 0x00FF) |
					((temp      ) & 0x00FF) << 8;
			}
			return (short)(temp);
		}
		//**********************************************************
		public int readDataUInt16()
		{
			int temp = dataStream.ReadUInt16();
			if (bigEndian)
			{
				temp = ((temp >> 8) & 0x00FF) |
					((temp      ) & 0x00FF) << 8;
			}
			return (temp);
		}
		//**********************************************************
		public int readDataInt32()
		{
			int temp = dataStream.ReadInt32();
			if (bigEndian)
			{
				// The four bytes are reversed: bytes 12 34 56 78 read as 0x78563412, and the
				// shifts move each byte to the opposite end to give 0x12345678, with masks keeping
				// sign bits out after the right shifts.
				temp = ((temp >>24) & 0x000000FF) |
					((temp >> 8) & 0x0000FF00) |
					((temp      ) & 0x0000FF00) << 8 |
					((temp      ) & 0x000000FF) << 24;
			}
			return temp;
		}
		//**********************************************************
	} // class myFile
} // namespace tools.platform
