/*
 * Splits a file into chunks starting at a given offset, each chunk beginning with a 32-bit size
 * and a 16-bit flags value. Each chunk's full length is derived, the chunk is written to an ext
 * folder beside the input under a hex-numbered name, and the walk then jumps past it. It stops at
 * end of file or at a zero size.
 */
using System;
using System.IO;

namespace matrix_ps2_adpcm_ext
{
    class Program
    {
        static void Main(string[] args)
        {
            if (args.Length != 2)
            {
                usage();
                return;
            }
            else
            {
                string file = Path.GetFullPath(args[0]);
                string offset = args[1];

                long start = VGMToolbox.util.ByteConversion.GetLongValueFromString(offset);
                long size;
                long flags;

                string output = String.Empty;
                int counter = 0;

                using (FileStream fs = File.OpenRead(file))
                {
                    while (start < fs.Length)
                    {
                        size = BitConverter.ToUInt32(VGMToolbox.util.ParseFile.ParseSimpleOffset(fs, start, 4), 0);
                        flags = BitConverter.ToUInt16(VGMToolbox.util.ParseFile.ParseSimpleOffset(fs, start + 4, 2), 0);

                        // The size is read unsigned, so only zero ends the loop here.
                        if (size <= 0)
                        {
                            break;
                        }

                        if (flags == 0x02)  // interleaved channels (max of 2 channels)
                        {
                            // Rounds up to whole 0x6000 blocks, then pads to an even block count;
                            // for example 0x5000 becomes 0x6000, one block, odd, so 0xC000.
                            size = (((size + 0x6000 - 1) / 0x6000) * 0x6000);

                            if (((size / 0x6000) % flags) == 0x01)
                            {
                                size += 0x6000;
                            }

                        }
                        size += 0x40;

                        output = Path.Combine( Path.Combine(Path.GetDirectoryName(file), "ext"),
                            String.Format("{0}_{1}.BIN", Path.GetFileNameWithoutExtension(file), counter.ToString("X8")));

                        VGMToolbox.util.ParseFile.ExtractChunkToFile(fs, start, size, output, true, true);

                        Console.WriteLine(String.Format("{0} extracted.", Path.GetFileName(output)));
                        counter++;

                        // Chunks lie end to end, so the next size field follows right after this
                        // chunk's extra 0x40 bytes.
                        start += size;
                    }                    
                }               
            }
        }

        private static void usage()
        {
            Console.WriteLine("matrixext.exe <filename> <starting offset>");
        }
    }
}
