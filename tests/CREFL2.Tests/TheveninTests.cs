/*
 * Runs the external prbths.exe and calthl.exe programs on calibration files in a temp folder and
 * checks that GetThevenins parses each text file they write. prbths must run first, because the
 * THS file it writes is an input to calthl. A separate test checks toLST on a small condition
 * list.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace CREFL2.Tests
{
    public class TheveninTests
    {
        // Runs a stand-in program as Form1 does: by name, in the given folder, reading its output.
        private static string Run(string dir, string program, string args)
        {
            var process = new Process();
            process.StartInfo.FileName = program;
            process.StartInfo.Arguments = args;
            process.StartInfo.WorkingDirectory = dir;
            // Output can only be redirected when UseShellExecute is false.
            process.StartInfo.UseShellExecute = false;
            process.StartInfo.RedirectStandardOutput = true;
            process.Start();
            // Reading all output before WaitForExit keeps the child from blocking on a full pipe.
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            Assert.Equal(0, process.ExitCode);
            return output;
        }

        private static void AssertThevenins(string file, int rows)
        {
            double[][] t = ReflectanceUtilities.GetThevenins(file);
            Assert.Equal(3, t.Length);
            Assert.All(t, column => Assert.Equal(rows, column.Length));
            Assert.All(t.SelectMany(c => c), v => Assert.False(double.IsNaN(v) || double.IsInfinity(v)));
            // The first column must end at exactly 24.0, to 6 decimal places.
            Assert.Equal(24.0, t[0][rows - 1], 6);
        }

        [Fact]
        public void Prbths_ThenCalthl_WriteTheSourceAndLoadFilesThatGetTheveninsReads()
        {
            string dir = TempFolder.Create();
            MatLoadSave.MatLoadSave.SaveCal(Path.Combine(dir, "26A01C00.PRBX"), MatFileTests.Calibration(3, 1024, "~lsw"));
            MatLoadSave.MatLoadSave.SaveCal(Path.Combine(dir, "26A01P00.CALX"), MatFileTests.Calibration(1, 1024, "~bbn"));

            // prbths gets the probe file, quoted, after -w, and must echo its name.
            string output = Run(dir, "prbths.exe", " -w \"26A01C00.PRBX\"");
            Assert.Contains("26A01C00.PRBX", output);
            foreach (string f in new[] { "ps01.txt", "ps02.txt", "zs01.txt", "zs02.txt" })
                AssertThevenins(Path.Combine(dir, f), 513);
            // Exactly one THS file is written, named after the probe file.
            Assert.Equal(new[] { "26A01C00.THS" }, Directory.GetFiles(dir, "*THS").Select(Path.GetFileName));
            // source 1 records at gains 2, 4 and 6 (x 100 counts, x scale Pa a count) of stim, whose
            // full scale of 32767 is 1 V: Ps is their mean in Pa/V, above the -100 dB that GetMin skips
            double[] level = ReflectanceUtilities.GetThevenins(Path.Combine(dir, "ps01.txt"))[1];
            // The mean gain is 4, so the expected value is 20·log10(4·100·1.5e-8·32767) =
            // 20·log10(0.1966), about -14.1 dB, checked to 1 decimal place. The first row is
            // skipped.
            Assert.All(level.Skip(1), v => Assert.Equal(20 * Math.Log10(4 * 100 * 1.5e-8 * 32767), v, 1));

            // calthl takes the THS written above together with the CALX file.
            output = Run(dir, "calthl.exe", " -w \"26A01C00.THS\" \"26A01P00.CALX\"");
            Assert.Contains("26A01P00.CALX", output);
            foreach (string f in new[] { "pl01.txt", "pl02.txt", "zl01.txt", "zl02.txt" })
                AssertThevenins(Path.Combine(dir, f), 513);

            // a file cut short before its first row gives empty columns, not an exception
            File.WriteAllText(Path.Combine(dir, "pl03.txt"), "f dB deg\n");
            // GetThevenins still returns its columns for this file, each one empty.
            Assert.All(ReflectanceUtilities.GetThevenins(Path.Combine(dir, "pl03.txt")), Assert.Empty);
        }

        [Fact]
        public void ToLST_ReadsConditionsThroughTheFolderJoinSkippingCommentsAndBlankLines()
        {
            string dir = TempFolder.Create();
            // Covers a leading comment line, a blank line, a tab separator with a trailing
            // comment, and a short line.
            File.WriteAllText(Path.Combine(dir, "TWO.LST"),
                "; stmfn attn reps sets\n~bbn  20 4 2\n\n~lsw\t30 8 1 ; chirp\nmln 10\n");

            var lst = ReflectanceUtilities.toLST(Path.Combine(dir, "TWO.LST"));

            Assert.Equal(new[] { "~bbn", "mln" }, lst.Select(l => l.stmfn));
            Assert.Equal(new[] { 20, 4, 2 }, new[] { lst[0].attn, lst[0].reps, lst[0].sets });
            // Fields missing from "mln 10" default to 0, giving attn 10 with reps and sets 0.
            Assert.Equal(new[] { 10, 0, 0 }, new[] { lst[1].attn, lst[1].reps, lst[1].sets });
        }
    }
}
