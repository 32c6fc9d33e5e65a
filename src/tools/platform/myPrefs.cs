/*
 * Keeps preferences as string pairs in memory, loaded from the values setting, which holds keys
 * and values alternately, and written back only by flush. A keyed write stores the value as
 * invariant-culture text. A keyed read parses it back, giving the default when the key is missing
 * or the text has the wrong format. A binary record is built by writeBinaryBegin, then writes with
 * a null key, then writeBinaryEnd, which stores the bytes as base64 under the key. It is read back
 * by readBinaryBegin, then null-key reads in the same order and types, then readBinaryEnd.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using app.platform.Properties;

namespace tools.platform
{
	//**********************************************************
	// preference store kept in Settings.values as key and value
	// lines; a binary record is a key whose value is base64
	//**********************************************************
	class myPrefs
	{
		private Dictionary<string, string> prefValues = new Dictionary<string, string>();
		//
		private string binaryKey;
		/// <summary>
		/// Buffer of the record open for writing; it and the writer are null when none is open.
		/// </summary>
		private MemoryStream binaryData;
		private BinaryWriter binaryWriter;
		private BinaryReader binaryReader;
		/// <summary>
		/// Set when a read runs past the end of the record; later null-key reads then give their
		/// defaults and readBinaryEnd returns false.
		/// </summary>
		private bool binaryFailed;
		//
		//**********************************************************
		// read what the last flush saved
		//**********************************************************
		public myPrefs()
		{
			StringCollection values = Settings.Default.values;
			if (values != null)
			{
				// Entries go in pairs; an odd last entry is skipped, and a repeated key keeps its
				// last value.
				for (int i = 0; i + 1 < values.Count; i += 2)
				{
					prefValues[values[i]] = values[i + 1];
				}
			}
		} // constructor
		//**********************************************************

		//**********************************************************
		// save every value so the next run reads it
		//**********************************************************
		public void flush()
		{
			StringCollection values = new StringCollection();
			foreach (KeyValuePair<string, string> pref in prefValues)
			{
				values.Add(pref.Key);
				values.Add(pref.Value);
			}
			// The whole collection is replaced, so deleted keys drop out of the saved settings
			// too.
			Settings.Default.values = values;
			Settings.Default.Save();
		} // flush
		//**********************************************************

		public void deletePref(string key, bool isBinary)
		{
			prefValues.Remove(key);
		}

		//**********************************************************
		// a key opens a record; null keys walk through it in order
		//**********************************************************
		public bool writeBinaryBegin(string key)
		{
			binaryKey = key;
			// Any record already open is dropped and a new empty one is started.
			binaryData = new MemoryStream();
			binaryWriter = new BinaryWriter(binaryData);
			return true;
		}

		public bool writeBinaryEnd()
		{
			if (binaryWriter == null)
			{
				return false;
			}
			binaryWriter.Flush();
			// Example: writing the Int32 1 gives the four bytes 01 00 00 00, stored as "AQAAAA==".
			prefValues[binaryKey] = Convert.ToBase64String(binaryData.ToArray());
			binaryWriter = null;
			binaryData = null;
			return true;
		}

		public bool readBinaryBegin(string key)
		{
			string value;
			if (!prefValues.TryGetValue(key, out value))
			{
				return false;
			}
			try
			{
				// A value that isn't valid base64 makes this return false instead of opening a
				// record.
				binaryReader = new BinaryReader(new MemoryStream(Convert.FromBase64String(value)));
			}
			catch (FormatException)
			{
				return false;
			}
			binaryFailed = false;
			return true;
		}

		public bool readBinaryEnd()
		{
			if (binaryReader == null)
			{
				return false;
			}
			binaryReader = null;
			return !binaryFailed;
		}
		//**********************************************************

		//**********************************************************
		// write a value under its key, or into the open record
		//**********************************************************
		private void writeValue(string key, object value, Action<BinaryWriter> writeData)
		{
			if (key == null)
			{
				if (binaryWriter != null)
				{
					writeData(binaryWriter);
				}
			}
			else
			{
				// The int 42 becomes "42" and true becomes "True"; a null string becomes an empty
				// one.
				prefValues[key] = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
			}
		}

		//**********************************************************
		// read a value under its key, or from the open record
		//**********************************************************
		private T readValue<T>(string key, T defaultValue, Func<BinaryReader, T> readData)
		{
			string value;
			if (key == null)
			{
				if (binaryReader == null || binaryFailed)
				{
					return defaultValue;
				}
				try
				{
					return readData(binaryReader);
				}
				catch (EndOfStreamException)
				{
					binaryFailed = true;
					return defaultValue;
				}
			}
			if (!prefValues.TryGetValue(key, out value))
			{
				return defaultValue;
			}
			try
			{
				// ChangeType parses with the invariant culture, so "True" reads back as true and
				// "42" as 42.
				return (T)Convert.ChangeType(value, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
			}
			catch (FormatException)
			{
				return defaultValue;
			}
		}
		//**********************************************************

		public void writeInt32(string key, int value)
		{
			writeValue(key, value, w => w.Write(value));
		}

		public int readInt32(string key, int defaultValue)
		{
			return readValue(key, defaultValue, r => r.ReadInt32());
		}

		public void writeByte(string key, byte value)
		{
			writeValue(key, value, w => w.Write(value));
		}

		public byte readByte(string key, byte defaultValue)
		{
			return readValue(key, defaultValue, r => r.ReadByte());
		}

		public void writeBoolean(string key, bool value)
		{
			writeValue(key, value, w => w.Write(value));
		}

		public bool readBoolean(string key, bool defaultValue)
		{
			return readValue(key, defaultValue, r => r.ReadBoolean());
		}

		public void writeString(string key, string value)
		{
			// A null string is written to a record as empty, since BinaryWriter rejects null.
			writeValue(key, value, w => w.Write(value ?? ""));
		}

		public string newReadString(string key, string defaultValue)
		{
			return readValue(key, defaultValue, r => r.ReadString());
		}
	} // class myPrefs
} // namespace tools.platform
