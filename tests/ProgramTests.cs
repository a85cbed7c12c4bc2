/*
 * Runs the program's entry point by reflection with console output captured in a string writer,
 * and also calls the parsing helpers directly, covering chunk extraction from a hex offset, a
 * repeat run over existing files, the usage message for too few arguments, decimal offsets, and a
 * final chunk cut short by the stream end.
 */
using System;
using System.IO;
using VGMToolbox.util;
using Xunit;

namespace matrix_ps2_adpcm_ext
{
    public class ProgramTests
    {
        private static string Run(params string[] args)
        {
            StringWriter console = new StringWriter();
            Console.SetOut(console);
            typeof(ParseFile).Assembly.EntryPoint.Invoke(null, new object[] { args });

            // Carriage returns are removed so that expected text with plain newlines matches on
            // any platform.
            return console.ToString().Replace("\r", "");
        }

        [Fact]
        public void ExtractsEachChunkFromAHexOffsetAndAgainOverTheSameFiles()
        {
            string dir = Directory.CreateTempSubdirectory().FullName;
            string file = Path.Combine(dir, "SONG.DAT");
            uint[] sizes = { 0x20, 0x1000, 0x7000 };
            // Each of the first three starts gets a four-byte size from BitConverter and one more
            // byte; the last start only marks where the data ends, so the expected chunk lengths
            // are 0x60, 0xC040 and 0xC040.
            int[] starts = { 0x10, 0x70, 0xC0B0, 0x180F0 };
            byte[] data = new byte[0x18130];
            for (int i = 0; i < 3; i++)
            {
                BitConverter.GetBytes(sizes[i]).CopyTo(data, starts[i]);
                data[starts[i] + 4] = (byte)(i == 0 ? 0 : 2);
            }
            File.WriteAllBytes(file, data);

            // The second run writes over the files from the first, and it must still print the
            // same lines and leave three files.
            for (int run = 0; run < 2; run++)
            {
                Assert.Equal("SONG_00000000.BIN extracted.\nSONG_00000001.BIN extracted.\nSONG_00000002.BIN extracted.\n",
                    Run(file, "0x10"));
            }

            Assert.Equal(3, Directory.GetFiles(Path.Combine(dir, "ext")).Length);
            for (int i = 0; i < 3; i++)
            {
                byte[] chunk = File.ReadAllBytes(Path.Combine(dir, "ext", String.Format("SONG_0000000{0}.BIN", i)));
                Assert.Equal(starts[i + 1] - starts[i], chunk.Length);
                Assert.Equal(sizes[i], BitConverter.ToUInt32(chunk, 0));
            }
        }

        [Fact]
        public void OneArgumentPrintsUsageAndWritesNothing()
        {
            string dir = Directory.CreateTempSubdirectory().FullName;

            Assert.Equal("matrixext.exe <filename> <starting offset>\n", Run(Path.Combine(dir, "SONG.DAT")));
            Assert.False(Directory.Exists(Path.Combine(dir, "ext")));
        }

        [Fact]
        public void TakesADecimalOffset()
        {
            Assert.Equal(16, ByteConversion.GetLongValueFromString("16"));
        }

        [Fact]
        public void LastChunkPastTheEndWritesWhatThereIs()
        {
            string path = Path.Combine(Directory.CreateTempSubdirectory().FullName, "LAST.BIN");

            ParseFile.ExtractChunkToFile(new MemoryStream(new byte[] { 1, 2, 3, 4, 5 }), 2, 0xC040, path, false, true);

            Assert.Equal(new byte[] { 3, 4, 5 }, File.ReadAllBytes(path));
        }
    }
}
