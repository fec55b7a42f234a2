/*
 * Checks the reflectance recording path against a real ASIO sound card, the sweep-cycle
 * accept/reject rule, the card latency query and the numbering of generated file names. Each card
 * test first calls OpenCard, which points the shared static Parameters at a settings file in a new
 * temp folder, then picks and opens the card. Sample count, sweep count, rate and margin are all
 * read back from Parameters.Instance.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace CREFL2.Tests
{
    public class RunTests
    {
        private static Audio.SoundCard OpenCard()
        {
            Parameters.LoadSettings(Path.Combine(TempFolder.Create(), "Default.settings"));
            var s = new Audio.SoundCard();
            // ASIOdevice picks the device index that OpenSoundCard is then given, and the first
            // test expects it to be 1.
            Parameters.Instance.intSoundCard = s.ASIOdevice(s);
            Assert.True(s.OpenSoundCard(Parameters.Instance.SampleRate, Parameters.Instance.intSoundCard));
            return s;
        }

        [Fact]
        public void RunREFLECTANCE_RecordsTheStimulusThroughTheCardAndTheSweepSetIsAccepted()
        {
            Audio.SoundCard s = OpenCard();
            Assert.Equal(1, Parameters.Instance.intSoundCard);
            Assert.Contains("ASIO", s.name);
            var refl = new REFL(s) { channel = 1 };
            float[] stim = refl.PrepareStim();

            // RunREFLECTANCE fills this with Sweeps back-to-back blocks of Samples values each.
            float[] inArr;
            refl.RunREFLECTANCE(out inArr);

            int n = Parameters.Instance.Samples;
            Assert.Equal(n * Parameters.Instance.Sweeps, inArr.Length);
            // each sweep is the stimulus, some samples late, over a low noise floor
            int lag = Enumerable.Range(0, 200).OrderBy(d => Math.Abs(inArr[d + 1000] - stim[1000]) + Math.Abs(inArr[d + 3000] - stim[3000])).First();
            // The lag is the delay in 0–199 whose samples 1000 and 3000 best match the stimulus.
            // Every 7th sample of each sweep, shifted by that lag, must then lie within 1e5 of the
            // stimulus. With lag 37, inArr[sweep * n + i + 37] is compared with stim[i] for i
            // below n - 37.
            for (int sweep = 0; sweep < Parameters.Instance.Sweeps; sweep++)
                for (int i = 0; i < n - lag; i += 7)
                    Assert.InRange(inArr[sweep * n + i + lag] - stim[i], -1e5, 1e5);
            // RunREFLECTANCE is expected to leave the card closed once it has recorded.
            Assert.False(s.Open);

            var run = new Run(1);
            run.CreateSweep(inArr, 0);
            Assert.True(run.CurrentCycle.IsAccepted);
            // Only after AcceptCycle is the current cycle counted in the set, so Length becomes 1.
            run.AcceptCycle();
            Assert.Equal(1, run.Length);
            // The averaged sweep is read at the same lag plus 100 and compared with stim[100]
            // scaled by 1/64.
            Assert.InRange(run.GetSweepSetAvg()[lag + 100], stim[100] / 64 - 1e3, stim[100] / 64 + 1e3);
        }

        [Fact]
        public void SweepCycle_RejectsIdenticalHalvesAndDifferencesOverTheMargin()
        {
            OpenCard();
            int n = Parameters.Instance.Samples;
            var rnd = new Random(3);
            // Four blocks of n samples, each a copy of the same random values.
            float[] same = new float[4 * n];
            for (int i = 0; i < n; i++)
                same[i] = same[n + i] = same[2 * n + i] = same[3 * n + i] = rnd.Next(-100000, 100000);
            Assert.False(new SweepCycle(same, 0).IsAccepted);

            float[] noisy = (float[])same.Clone();
            for (int i = 0; i < noisy.Length; i++)
                noisy[i] += rnd.Next(-1000, 1000);
            // Independent noise of up to ±1000 per sample makes the copies differ a little, and
            // that small difference is accepted.
            Assert.True(new SweepCycle(noisy, 0).IsAccepted);

            // A 2e9 spike at sample 10 of the second block pushes the difference past
            // ReflectanceMargin.
            noisy[n + 10] += 2e9f;
            var cycle = new SweepCycle(noisy, 0);
            Assert.False(cycle.IsAccepted);
            Assert.True(cycle.GetSweepDiff() > Parameters.Instance.ReflectanceMargin);
        }

        [Fact]
        public void GetLatency_MeasuresTheDelayOfTheCard()
        {
            Audio.SoundCard s = OpenCard();
            double[] latency = s.GetLatency(48000, 1);
            Assert.InRange(latency[0], 0.1, 10);
            Assert.Equal(0, latency[1]);
        }

        [Fact]
        public void Genfn_CountsUpPastNamesInUse()
        {
            string dir = TempFolder.Create();
            string cwd = Directory.GetCurrentDirectory();
            // genfn names files by what already exists in the current directory. The test works in
            // an empty temp folder and restores the directory in finally so later tests are
            // unaffected.
            Directory.SetCurrentDirectory(dir);
            try
            {
                var refl = new REFL(null);
                string first = refl.genfn("P", "CALX");
                // The name is two digits, a letter A–L, two digits, the given prefix, a two-digit
                // counter starting at 00, then the extension.
                Assert.Matches(@"^\d\d[A-L]\d\dP00\.CALX$", first);
                // Once the 00 file exists, the next call must skip to 01.
                File.WriteAllText(first, "");
                Assert.Equal(first.Replace("P00", "P01"), refl.genfn("P", "CALX"));
            }
            finally
            {
                Directory.SetCurrentDirectory(cwd);
            }
        }
    }
}
