using System;
using System.IO;
using System.Linq;
using MatLoadSave;
using Xunit;

namespace CREFL2.Tests
{
    public class MatFileTests
    {
        // A calibration as UniSave fills it: two recordings a cavity, each with its difference.
        internal static csVAR Calibration(int ncav, int npts, string stmfn)
        {
            // A fixed seed makes every run save the same stimulus.
            var rnd = new Random(7);
            var dat = new csVAR
            {
                adsn = 8388607, da1sn = 32767, da2sn = 32767, scale = 1.5e-8, attn = 30,
                diam = .8, mpsn = .5, nadc = 1, ncav = ncav, npts = npts, nsrc = 2,
                rate = 48000, reps = 8, sets = 2, temp = 25, stmfn = stmfn,
                EMAV_CAL = 2 * ncav,
                stim = Enumerable.Range(0, npts).Select(i => (double)rnd.Next(-32767, 32768)).ToArray(),
                cal = new double[2 * ncav][],
                dif = new double[2 * ncav][],
            };
            // Gains run 2, 3, 4, … so every recording differs. For example, stim 100 at c = 0
            // gives cal 20000 and dif 0.1.
            for (int c = 0; c < 2 * ncav; c++)
            {
                int gain = c + 2;
                dat.cal[c] = dat.stim.Select(v => v * gain * 100.0).ToArray();
                dat.dif[c] = dat.stim.Select(v => v / 1000.0 + c).ToArray();
            }
            return dat;
        }

        [Fact]
        public void SaveCal_ThenLoadPRBVariable_GivesBackWhatWasSaved()
        {
            string file = Path.Combine(TempFolder.Create(), "26A01P00.CALX");
            csVAR dat = Calibration(1, 512, "mlnoise8");

            MatLoadSave.MatLoadSave.SaveCal(file, dat);
            csVAR back = MatLoadSave.MatLoadSave.LoadPRBVariable(file);

            // native code finds the end of a name by its NUL
            Assert.Equal(new byte[] { 126, 98, 98, 110, 0 }, MatSave.ConvertToByteArray("~bbn"));
            // Every csVAR property is written, in GetProperties order.
            Assert.Equal(dat.GetProperties(), back.OriginalVar.Select(v => v.name));
            Assert.Equal("mlnoise8", back.stmfn);
            Assert.Equal(512, back.npts);
            Assert.Equal(48000, back.rate);
            Assert.Equal(2, back.EMAV_CAL);
            Assert.Equal(1.5e-8, back.scale, 12);
            // stim is whole numbers within ±32767, and cal is whole multiples of it, so both come
            // back exact.
            Assert.Equal(dat.stim, back.stim);
            Assert.Equal(2, back.cal.Length);
            for (int c = 0; c < 2; c++)
            {
                Assert.Equal(dat.cal[c], back.cal[c]);
                // dif has fractions and comes back rounded half away from zero.
                Assert.Equal(dat.dif[c].Select(v => Math.Round(v, MidpointRounding.AwayFromZero)), back.dif[c]);
            }
        }

        [Fact]
        public void SaveCal_RoundsAndKeepsValuesWithinTheirTypes()
        {
            string file = Path.Combine(TempFolder.Create(), "26A01P01.CALX");
            csVAR dat = Calibration(1, 4, "~bbn");
            dat.stim = new[] { 40000.0, -40000, 1.6, -1.6 };
            dat.cal[0] = new[] { 3e9, -3e9, 2.5, -0.4 };

            MatLoadSave.MatLoadSave.SaveCal(file, dat);
            csVAR back = MatLoadSave.MatLoadSave.LoadPRBVariable(file);

            // stim is clamped to the 16-bit range and rounded: 40000 becomes 32767, -40000 becomes
            // -32768, and ±1.6 becomes ±2.
            Assert.Equal(new double[] { 32767, -32768, 2, -2 }, back.stim);
            // cal is clamped to the 32-bit range instead, so 3e9 becomes int.MaxValue. 2.5 rounds
            // away from zero to 3, and -0.4 rounds to 0.
            Assert.Equal(new double[] { int.MaxValue, int.MinValue, 3, 0 }, back.cal[0]);
        }

        [Fact]
        public void SavePRBVariable_WritesTheChangesOfALoadedFile()
        {
            string dir = TempFolder.Create();
            MatLoadSave.MatLoadSave.SaveCal(Path.Combine(dir, "26A01C00.PRBX"), Calibration(2, 256, "~lsw"));
            csVAR dat = MatLoadSave.MatLoadSave.LoadPRBVariable(Path.Combine(dir, "26A01C00.PRBX"));

            // Only the changed fields must show up in the new file. Untouched ones, such as ncav
            // and cal[0], keep what was loaded.
            dat.attn = 40;
            dat.sets = 3;
            dat.stmfn = "~bbn";
            dat.cal[3][0] = 123;
            MatLoadSave.MatLoadSave.SavePRBVariable(Path.Combine(dir, "26A01C01.PRBX"), dat);
            csVAR back = MatLoadSave.MatLoadSave.LoadPRBVariable(Path.Combine(dir, "26A01C01.PRBX"));

            Assert.Equal(40, back.attn);
            Assert.Equal(3, back.sets);
            Assert.Equal(123, back.cal[3][0]);
            Assert.Equal(dat.cal[0], back.cal[0]);
            Assert.Equal("~bbn", back.stmfn);
            Assert.Equal(2, back.ncav);

            // a calibration built here, not loaded, is saved whole
            csVAR built = Calibration(1, 64, "mln");
            MatLoadSave.MatLoadSave.SavePRBVariable(Path.Combine(dir, "26A01C02.PRBX"), built);
            back = MatLoadSave.MatLoadSave.LoadPRBVariable(Path.Combine(dir, "26A01C02.PRBX"));
            Assert.Equal(built.GetProperties(), back.OriginalVar.Select(v => v.name));
            // Scalars read back as doubles and stmfn as a string.
            Assert.Equal(new object[] { 64.0, 8.0, 2.0, 30.0, 48000.0, "mln" }, new object[] { back.npts, back.reps, back.sets, back.attn, back.rate, back.stmfn });
            Assert.Equal(built.stim, back.stim);
            // Saved this way, cal and dif come back truncated toward zero rather than rounded: a
            // dif of 0.9 reads back as 0.
            Assert.Equal(built.cal[1].Select(v => (double)(int)v), back.cal[1]);
            Assert.Equal(built.dif[1].Select(v => (double)(int)v), back.dif[1]);
        }
    }
}
