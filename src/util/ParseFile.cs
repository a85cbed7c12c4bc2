/*
 * Reads bytes from a seekable stream at absolute offsets, returning a fixed-size block or copying
 * a range to a file in 64 KiB reads; each method sets the stream position itself.
 */
using System;
using System.IO;

namespace VGMToolbox.util
{
    public static class ParseFile
    {
        public static byte[] ParseSimpleOffset(Stream stream, long offset, int length)
        {
            byte[] ret = new byte[length];
            stream.Position = offset;
            stream.ReadExactly(ret, 0, length);

            return ret;
        }

        // Where the stream ends first, writes what there is.
        public static void ExtractChunkToFile(Stream stream, long offset, long length, string path,
            bool createDirectory, bool overwriteExisting)
        {
            if (createDirectory)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
            }

            using (FileStream output = new FileStream(path, overwriteExisting ? FileMode.Create : FileMode.CreateNew))
            {
                byte[] buffer = new byte[0x10000];
                int read;

                stream.Position = offset;

                // Each read asks for at most the bytes still owed, so copying stops at zero
                // remaining or at stream end: 5 bytes, offset 2 and length 0xC040 reads 3, then 0.
                while ((read = stream.Read(buffer, 0, (int)Math.Min(buffer.Length, length))) > 0)
                {
                    output.Write(buffer, 0, read);
                    length -= read;
                }
            }
        }
    }
}
