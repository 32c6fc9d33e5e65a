using System;
using tools.platform;

namespace tools.common
{
    /// <summary>
    /// The text of a file, handed out a line at a time.
    /// </summary>
    class text
    {
        private myFile file;
        private bool convertEncoding;
        private string[] lines;

        /// <summary>
        /// readNow reads the whole text here rather than at the first line asked for.
        /// convertEncoding passes it through myFile.newStringEncoding from the file's encoding to UTF-8.
        /// </summary>
        public text(myFile file, bool readNow, bool convertEncoding)
        {
            this.file = file;
            this.convertEncoding = convertEncoding;
            if (readNow)
            {
                readLines();
            }
        }

        public void dispose()
        {
            file = null;
            lines = null;
        }

        private void readLines()
        {
            string all = (file == null) ? null : file.newTextFromFile();
            if (all != null && convertEncoding)
            {
                all = myFile.newStringEncoding(all, file.getEncoding(), myFile.encodeTypeUTF8);
            }
            lines = (all == null) ? new string[0] : all.Replace("\r\n", "\n").Split('\n');
        }

        /// <summary>
        /// The index-th line, counting from 0, or null past the last line.
        /// </summary>
        public string newTextOfLine(int index)
        {
            if (lines == null)
            {
                readLines();
            }
            if (index < 0 || index >= lines.Length)
            {
                return null;
            }
            return lines[index];
        }
    }
}
