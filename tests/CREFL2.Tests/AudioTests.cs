using System;
using System.IO;
using System.Linq;
using Audio;
using Xunit;

namespace CREFL2.Tests
{
    public class AudioTests
    {
        /// <summary>
        /// The bytes are reinterpreted as ints in machine byte order, the reverse of Stream.
        /// </summary>
        private static int[] Ints(MemoryStream ms)
        {
            byte[] b = ms.ToArray();
            int[] x = new int[b.Length / 4];
            Buffer.BlockCopy(b, 0, x, 0, b.Length);
            return x;
        }

        private static MemoryStream Stream(int[] x)
        {
            byte[] b = new byte[x.Length * 4];
            Buffer.BlockCopy(x, 0, b, 0, b.Length);
            return new MemoryStream(b);
        }

        [Fact]
        public void WaveFile_ReadsTheFormatPastOtherChunksAndSplitsTheChannels()
        {
            string file = Path.Combine(TempFolder.Create(), "tone.wav");
            using (var w = new BinaryWriter(File.Create(file)))
            {
                w.Write("RIFF".ToCharArray()); w.Write(0); w.Write("WAVE".ToCharArray());
                // LIST has the odd size 3 plus one pad byte, so the reader must round chunk sizes
                // up to even to find "fmt " behind it; the RIFF size of 0 is never relied on.
                w.Write("LIST".ToCharArray()); w.Write(3); w.Write(new byte[] { 1, 2, 3, 0 });
                w.Write("fmt ".ToCharArray()); w.Write(16);
                w.Write((ushort)1); w.Write((ushort)2); w.Write(44100); w.Write(44100 * 4);
                w.Write((ushort)4); w.Write((ushort)16);
                w.Write("data".ToCharArray()); w.Write(8);
                w.Write((short)32767); w.Write((short)0); w.Write((short)0); w.Write((short)-16384);
            }

            MemoryStream ms;
            Assert.True(new Generator().WaveFile(file, out ms));

            // Output is every left sample, then every right one: left (32767, 0), right (0,
            // −16384); −16384 × 65538 = −1073774592.
            Assert.Equal(new[] { Generator.Max32, 0, 0, -1073774592 }, Ints(ms));

            // 320 samples at 32000 Hz last 441 samples at 44100 Hz, in each ear
            file = Path.Combine(Path.GetDirectoryName(file), "mono32k.wav");
            using (var w = new BinaryWriter(File.Create(file)))
            {
                w.Write("RIFF".ToCharArray()); w.Write(0); w.Write("WAVE".ToCharArray());
                w.Write("fmt ".ToCharArray()); w.Write(16);
                w.Write((ushort)1); w.Write((ushort)1); w.Write(32000); w.Write(32000 * 2);
                w.Write((ushort)2); w.Write((ushort)16);
                w.Write("data".ToCharArray()); w.Write(640); w.Write(new byte[640]);
            }
            Assert.True(new Generator().WaveFile(file, out ms));
            // 640 bytes are 320 mono samples at 32 kHz, resampled to 441 at 44.1 kHz and copied to
            // both ears, giving 882.
            Assert.Equal(2 * 441, Ints(ms).Length);
        }

        [Fact]
        public void WriteWaveFile_AndWriteMono24BitWave_ReadBackThroughWaveFile()
        {
            string dir = TempFolder.Create();
            var g = new Generator(44100);
            int[] left = { Generator.Max32, 1 << 30, -(1 << 30), 1 << 20, 0 };
            int[] right = { 1 << 29, 0, -(1 << 29), 0, 0 };
            MemoryStream ms;

            // The writers write every frame, WaveFile drops the last stereo frame and gives the left
            // channel, then the right.
            foreach (int bits in new[] { 24, 32 })
            {
                string file = Path.Combine(dir, "s" + bits + ".wav");
                Assert.True(g.WriteWaveFile(new FileInfo(file), Stream(left), Stream(right), bits));
                // A 44-byte header plus 5 frames × 2 channels × bits/8: 74 bytes at 24 bits, 84 at
                // 32.
                Assert.Equal(44 + 5 * 2 * bits / 8, new FileInfo(file).Length);
                Assert.True(g.WaveFile(file, out ms));
                int[] x = Ints(ms);
                Assert.Equal(8, x.Length);
                for (int i = 0; i < 4; i++)
                {
                    // The cast keeps Max32 minus a value read back from overflowing int; ±512
                    // covers the low 8 bits lost at 24 bits.
                    Assert.InRange((long)x[i] - left[i], -512, 512);
                    Assert.InRange(x[4 + i] - right[i], -512, 512);
                }
            }

            g.WriteMono24BitWave(new FileInfo(Path.Combine(dir, "m24.wav")), Stream(left));
            Assert.True(g.WaveFile(Path.Combine(dir, "m24.wav"), out ms));
            int[] m = Ints(ms);
            Assert.Equal(8, m.Length);
            for (int i = 0; i < 4; i++)
            {
                Assert.InRange((long)m[i] - left[i], -512, 512);
                Assert.Equal(m[i], m[4 + i]);
            }
        }

        [Fact]
        public void GetStimulus_GivesEachStimulusType()
        {
            var g = new Generator(48000);
            g.MLNSettings(1500, 3000, -20);
            for (int type = 0; type < 3; type++)
            {
                int[] x = g.GetStimulus(type, 8192);
                Assert.Equal(8192, x.Length);
                Assert.True(x.Count(v => v != 0) > 8000, "type " + type);
            }
            Assert.Equal(g.GetStimulus(0, 1024), g.GetStimulus(0, 1024));

            int[] chirp = g.GetStimulus(1, 8192);
            Assert.InRange(chirp.Max(), 2147000000, int.MaxValue);

            int[] burst = g.GetStimulus(3, 8192);
            Assert.InRange(burst.Max(v => Math.Abs(v)), 9000, 10000);
            // Nothing sounds after 1920 samples, which is 40 ms at 48 kHz.
            Assert.All(burst.Skip(1920), v => Assert.Equal(0, v));
            Assert.Equal(1024, g.GetStimulus(3, 1024).Length);
            // An unknown type gives no positive sample.
            Assert.Equal(0, g.GetStimulus(4, 16).Max());
        }

        [Fact]
        public void MLNoiseStimulus_IsLouderBelowF1ThanAboveF2()
        {
            var g = new Generator(48000);
            g.MLNSettings(1500, 3000, -20);
            float[] x = g.GetStimulus(2, 8192).Select(v => (float)v).ToArray();
            float[] mag = ReflectanceUtilities.GetFFT(x);

            // The bin width is 48000/8192 ≈ 5.86 Hz; the ratio should land near the −20 dB passed
            // to MLNSettings.
            double low = mag.Skip(20).Take(200).Average();     // about 117 to 1289 Hz
            double high = mag.Skip(600).Take(2000).Average();  // about 3.5 to 15 kHz
            Assert.InRange(20 * Math.Log10(high / low), -23, -17);
        }

        [Fact]
        public void GenerateNoise_AndPulsedNoise_GiveStereoSamples()
        {
            MemoryStream ms;
            Assert.True(SigPro.GenerateNoise(out ms, 100));
            int[] x = Ints(ms);
            // 100 ms at 44100 Hz is 4410 frames of 2 samples.
            Assert.Equal(4410 * 2, x.Length);
            Assert.Equal(SigPro.SCALE_24BIT, x.Max(v => Math.Abs(v)));
            Assert.Equal(x[0], x[1]);

            Assert.False(SigPro.GenerateNoise(out ms, 0));
            Assert.Null(ms);

            Assert.True(SigPro.GeneratePulsedNoise(out ms, 100, 50, 1000, 4000, 5, 5));
            // Three bursts of 100 ms (4410 frames) and two 50 ms gaps (2205 frames), times 2
            // channels, give 35280.
            Assert.Equal((4410 * 3 + 2205 * 2) * 2, Ints(ms).Length);

            // the debug file C:\sigpro.dat (a name in the working folder here) is optional
            string cwd = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(TempFolder.Create());
            try
            {
                // A folder holds the debug file's name, so the file cannot be opened; generation
                // must still succeed without it.
                Directory.CreateDirectory(@"C:\sigpro.dat");
                Assert.True(SigPro.GeneratePulsedNoise(out ms, 100, 50, 1000, 4000, 5, 5));
                Assert.True(SigPro.GenerateFilteredNoise(out ms, 100, "lowpass", 2000, 0, 10, 10));
            }
            finally
            {
                // The working folder is process-wide, so it is restored even when an assert fails.
                Directory.SetCurrentDirectory(cwd);
            }
        }

        [Fact]
        public void GenerateFilteredNoise_ShapesEachTypeAndRefusesAnUnknownOne()
        {
            MemoryStream ms;
            // "HIPASS" shows the type name is matched without regard to case.
            foreach (string type in new[] { "lowpass", "HIPASS", "bandpass", "bandstop" })
            {
                Assert.True(SigPro.GenerateFilteredNoise(out ms, 500, type, 2000, 6000, 10, 10), type);
                Assert.Equal(22050 * 2, Ints(ms).Length);
            }

            Assert.True(SigPro.GenerateFilteredNoise(out ms, 500, "lowpass", 2000, 0, 10, 10));
            // Samples are interleaved, so even indices are the left channel.
            float[] left = Ints(ms).Where((v, i) => i % 2 == 0).Take(16384).Select(v => (float)v).ToArray();
            float[] mag = ReflectanceUtilities.GetFFT(left);
            // The bin width is 44100/16384 ≈ 2.69 Hz; 100 times less is 40 dB down.
            double pass = mag.Skip(100).Take(500).Average();    // about 270 to 1600 Hz
            double stop = mag.Skip(2000).Take(3000).Average();  // about 5.4 to 13.5 kHz
            Assert.True(stop < pass / 100);

            Assert.False(SigPro.GenerateFilteredNoise(out ms, 500, "notch", 2000, 6000, 10, 10));
            Assert.Null(ms);
        }

        [Fact]
        public void ApplyFilter_CutsAToneOutsideTheBandAndCopiesWithNone()
        {
            float[] x = new float[4096];
            for (int i = 0; i < x.Length; i++)
                x[i] = (float)(Math.Sin(2 * Math.PI * 0.02 * i) + Math.Sin(2 * Math.PI * 0.3 * i));

            float[] y = SigPro.ApplyFilter(0, 4000, x, "Butterworth");
            float[] b = SigPro.ApplyFilter(0, 4000, x, "Bessel");
            float[] h = SigPro.ApplyFilter(4000, 0, x, "Butterworth");

            float[] mx = ReflectanceUtilities.GetFFT(x), my = ReflectanceUtilities.GetFFT(y);
            float[] mb = ReflectanceUtilities.GetFFT(b), mh = ReflectanceUtilities.GetFFT(h);
            // The bin is cycles per sample × 4096: 0.02 → 82 and 0.3 → 1229.
            int low = (int)Math.Round(0.02 * 4096), high = (int)Math.Round(0.3 * 4096);
            Assert.InRange(my[low] / mx[low], 0.9, 1.1);
            Assert.True(my[high] < mx[high] / 100);
            // Bessel rolls off more slowly, so only 20 dB is asked of it.
            Assert.True(mb[high] < mx[high] / 10);
            Assert.True(mh[low] < mx[low] / 100);
            Assert.InRange(mh[high] / mx[high], 0.9, 1.1);

            // both edges together cut both tones; the low edge takes the type too
            float[] band = ReflectanceUtilities.GetFFT(SigPro.ApplyFilter(2000, 6000, x, "Butterworth"));
            Assert.True(band[low] < mx[low] / 10 && band[high] < mx[high] / 10);
            Assert.NotEqual(h, SigPro.ApplyFilter(4000, 0, x, "Bessel"));
            Assert.Throws<ArgumentException>(() => SigPro.ApplyFilter(0, 4000, x, "Butterwort"));

            float[] copy = SigPro.ApplyFilter(0, 4000, x, "NONE");
            Assert.Equal(x, copy);
            // "NONE" returns a new array with equal samples, not the input.
            Assert.NotSame(x, copy);
        }

        [Fact]
        public void Attenuate_AndSetPeakLevel_ScaleTheSamples()
        {
            var g = new Generator();
            // The peak 20 is scaled up to 1000, so every sample is multiplied by 50.
            Assert.Equal(new[] { 1000, -500 }, g.SetPeakLevel(new[] { 20, -10 }, 1000));
            // 20 dB of attenuation divides by 10.
            Assert.Equal(new[] { 100, -50 }, g.Attenuate(new[] { 1000, -500 }, 20));
            // (25 + 25 + 0 + 0) / 4 = 12.5.
            Assert.Equal(Math.Sqrt(12.5), g.rms(new[] { 5, -5, 0, 0 }), 9);
        }
    }
}
