/*
 * These tests run the built program through the dotnet host and check what it prints to standard
 * output and what files it leaves in a temporary folder. MakeFile writes seeded random input, Hex
 * builds the expected lowercase hex text, and Read returns an empty array when a file is missing.
 * The tests cover the help text, hex conversion in both directions, keyed encryption and
 * decryption, overwrite protection, and errors for bad arguments and bad input files.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace DALREZA.Tests
{
    // Runs the built dalreza program the way a user does, in a temporary folder of its own.
    public class CommandTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own empty folder,
        /// which Dispose removes.
        /// </summary>
        private readonly string folder = Directory.CreateTempSubdirectory("dalreza").FullName;

        public void Dispose()
        {
            // The recursive flag is needed because the tests leave files in the folder.
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Only standard output is captured, so assertions can match only text printed there.
        /// </summary>
        private string Run(params string[] args)
        {
            var start = new ProcessStartInfo("dotnet")
            {
                WorkingDirectory = folder,
                RedirectStandardOutput = true,
                UseShellExecute = false
            };
            // The path of the assembly holding Andromeda is passed to dotnet as the program to
            // run.
            start.ArgumentList.Add(typeof(Andromeda).Assembly.Location);
            foreach (string arg in args)
                start.ArgumentList.Add(arg);
            using var process = Process.Start(start);
            // Output is read to the end before WaitForExit, so a full pipe cannot stall the child
            // process.
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output;
        }

        private byte[] MakeFile(string name, int size)
        {
            byte[] data = new byte[size];
            // Seeding with the size makes the content repeat for a given size, for example in.bin
            // of 300 bytes is the same on every run.
            new Random(size).NextBytes(data);
            File.WriteAllBytes(Path.Combine(folder, name), data);
            return data;
        }

        private byte[] Read(string name)
        {
            string path = Path.Combine(folder, name);
            // An absent file reads as an empty array, so NotEqual still holds when a wrong-key run
            // writes nothing.
            return File.Exists(path) ? File.ReadAllBytes(path) : new byte[0];
        }

        private static string Hex(byte[] data)
        {
            // Each byte becomes two lowercase hex digits, for example 0x0f becomes "0f" and 0xab
            // becomes "ab".
            return string.Concat(data.Select(b => b.ToString("x2")));
        }

        [Fact]
        public void NoArgumentsPrintsHelp()
        {
            Assert.Contains("DALREZA requires some command line parameters:", Run());
        }

        [Fact]
        public void AsciiWithoutKeyWritesLowercaseHex()
        {
            byte[] data = MakeFile("in.bin", 300);

            Assert.Contains("Done!", Run("-in=in.bin", "-out=out.txt", "-direction=ascii"));
            Assert.Equal(Hex(data), File.ReadAllText(Path.Combine(folder, "out.txt")));
        }

        [Fact]
        public void OriginalWithoutKeyGivesBytesBack()
        {
            byte[] data = new byte[] { 0x00, 0x7f, 0xab, 0xff, 0x10 };
            File.WriteAllText(Path.Combine(folder, "in.txt"), Hex(data));

            Assert.Contains("Done!", Run("-in=in.txt", "-out=out.bin", "-direction=original"));
            Assert.Equal(data, Read("out.bin"));
        }

        [Fact]
        public void KeyEncryptsAndOnlyTheSameKeyDecrypts()
        {
            byte[] data = MakeFile("in.bin", 3000);

            Run("-in=in.bin", "-out=enc.txt", "-direction=ascii", "-key=My Secret Key");
            string encoded = File.ReadAllText(Path.Combine(folder, "enc.txt"));
            // Plain hex would be exactly 6000 characters for 3000 bytes, so the encrypted output
            // must be longer than that.
            Assert.True(encoded.Length > data.Length * 2);
            // The 32 hex characters of the first 16 plain bytes must not appear anywhere in the
            // output.
            Assert.DoesNotContain(Hex(data.Take(16).ToArray()), encoded);

            Run("-in=enc.txt", "-out=dec.bin", "-direction=original", "-key=My Secret Key");
            Assert.Equal(data, Read("dec.bin"));

            Run("-in=enc.txt", "-out=wrong.bin", "-direction=original", "-key=Another Key");
            // This assertion passes whether the wrong key produces different bytes or no file at
            // all.
            Assert.NotEqual(data, Read("wrong.bin"));
        }

        [Fact]
        public void ExistingOutputIsReplacedOnlyWithOverwriteTrue()
        {
            byte[] data = MakeFile("in.bin", 10);
            File.WriteAllText(Path.Combine(folder, "out.txt"), "old");

            // Without -overwrite the existing file is reported and its text "old" is left
            // unchanged.
            Assert.Contains("Output file out.txt exists.", Run("-in=in.bin", "-out=out.txt", "-direction=ascii"));
            Assert.Equal("old", File.ReadAllText(Path.Combine(folder, "out.txt")));

            Run("-in=in.bin", "-out=out.txt", "-direction=ascii", "-overwrite=true");
            Assert.Equal(Hex(data), File.ReadAllText(Path.Combine(folder, "out.txt")));
        }

        [Fact]
        public void BadArgumentsAreReported()
        {
            Assert.Contains("Too few parameters", Run("-in=a", "-out=b"));
            Assert.Contains("An in file is required.", Run("-out=b", "-direction=ascii", "-key=k"));
            Assert.Contains("An out file is required.", Run("-in=a", "-direction=ascii", "-key=k"));
            Assert.Contains("A direction is required.", Run("-in=a", "-out=b", "-direction=text"));
            // Only "true" or "false" are accepted, so "yes" is rejected.
            Assert.Contains("must be true or false", Run("-in=a", "-out=b", "-direction=ascii", "-overwrite=yes"));
            // 32769 characters is one more than the stated limit of 32768.
            Assert.Contains("exceeds 32768 characters", Run("-in=a", "-out=b", "-direction=ascii", "-key=" + new string('k', 32769)));
        }

        [Fact]
        public void BadInputFilesAreReported()
        {
            File.WriteAllText(Path.Combine(folder, "empty.txt"), "");
            // "abc" has an odd length of 3 and cannot be split into byte pairs, while "zzzz" has
            // an even length but is not hex.
            File.WriteAllText(Path.Combine(folder, "odd.txt"), "abc");
            File.WriteAllText(Path.Combine(folder, "nothex.txt"), "zzzz");

            Assert.Contains("Cannot find file missing.txt", Run("-in=missing.txt", "-out=out.bin", "-direction=ascii"));
            Assert.Contains("Cannot convert a file of 0 length", Run("-in=empty.txt", "-out=out.bin", "-direction=ascii"));
            Assert.Contains("The input file does not seem to be correct.", Run("-in=odd.txt", "-out=out.bin", "-direction=original"));
            Assert.Contains("Source file is not a proper DALREZA file.", Run("-in=nothex.txt", "-out=out.bin", "-direction=original"));
        }
    }
}
