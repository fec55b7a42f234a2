/*
 * Plays a stimulus through a sound card and records the response. PrepareStim builds the stimulus
 * from Parameters through Audio.Generator, scales it to full integer range and attenuates it. It
 * keeps the integer samples in StimArray and returns a float copy. RunREFLECTANCE then plays
 * StimArray and records Sweeps repetitions on the set channel, so PrepareStim has to run first.
 * ToMemStream packs floats into bytes, and genfn picks a date-based output file name.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Audio;
using System.Windows.Forms;
using System.IO;

namespace CREFL2
{
    class REFL
    {
        Audio.SoundCard sc;
        Audio.Generator generator;
        /// <summary>
        /// Integer stimulus samples kept by PrepareStim; RunREFLECTANCE sizes its recording from
        /// their length, so this is null until PrepareStim runs.
        /// </summary>
        int[] StimArray;
        Parameters param;


        public REFL(Audio.SoundCard s)
        { 
            sc = s;
        }

        public int channel
        {
            get;
            set;
        }

        public float[] PrepareStim()
        {
            generator = new Audio.Generator(Parameters.Instance.SampleRate);
            int attn = Parameters.Instance.Attenuation;
            int[] Stim = GenerateStim(); //generate sample
            // Scaling the peak to int.MaxValue first makes the attenuation count in dB below full
            // scale.
            int Level = int.MaxValue; //peak level of the output sample
            Stim = generator.SetPeakLevel(Stim, Level); //rescaling
            Stim = generator.Attenuate(Stim, attn);

            StimArray = new int[Stim.Length]; //copy Stim to StimArray
            Stim.CopyTo(StimArray, 0);
            float[] StimFloat = new float[Stim.Length]; //convert int to float so you can play it
            for (int i = 0; i < StimFloat.Length; i++)
            {
                StimFloat[i] = Stim[i];
            }
            return StimFloat;
        }

        /// <summary>
        /// Normalises the peak to int.MaxValue, then multiplies each sample by 10^(-attn/20); attn
        /// 20 gives a factor of 0.1, so the peak ends near 214748365. The array is changed in place
        /// and also returned.
        /// </summary>
        public float[] Attenuate(float[] x, int attn)
        {
            int Level = int.MaxValue;
            x = SetPeakLevel(x, Level);
            for (int j = 0; j < x.Length; j++)
            {
                x[j] = (x[j] * (float)Math.Pow(10, -attn / 20.0));
            }
            return x;
        }

        /// <summary>
        /// Finds the largest absolute sample and multiplies every sample in place by Level divided
        /// by it, so the peak's magnitude becomes Level; a peak of -0.5 with Level 100 gives scale
        /// 200.
        /// </summary>
        public static float[] SetPeakLevel(float[] arr, int Level)
        {
            float pval = 0;
            float val;
            for (int i = 0; i < arr.Length; ++i)
            {
                val = arr[i];
                if (val != 0)
                {
                    if (val != 0) val = Math.Abs(val);
                    if (val > pval) pval = val;
                }
            }
            float scale = Level / pval;
            for (int i = 0; i < arr.Length; ++i)
            {
                arr[i] = arr[i] * scale;
            }
            return arr;
        }

        public void RunREFLECTANCE(out float[] inArr)
        {
            param = Parameters.Instance;
            // One stimulus length per sweep, passed to Record_Play by ref.
            inArr = new float[StimArray.Length * (param.Sweeps)]; //Stim.length

            if (!sc.Open)
            {
                sc.OpenSoundCard(param.SampleRate, param.intSoundCard);
            }
            sc.nDevice = param.intSoundCard;
            sc.Record_Play(StimArray, ref inArr, param.Sweeps, channel);
            sc.CloseSoundCard();
        }

        public void StopAll()
        {
            if (sc != null)
            {
                sc.Stop();
                sc.CloseSoundCard();
            }
        }

        /// <summary>
        /// Copies each float's four BitConverter bytes, in the machine's byte order, back to back;
        /// the stream wraps the result array.
        /// </summary>
        public MemoryStream ToMemStream(float[] floatarray)
        {
            int arrayLength = floatarray.Length;
            byte[] result = new byte[arrayLength * sizeof(float)];
            int offset = 0;
            foreach (float value in floatarray)
            {
                Byte[] b = BitConverter.GetBytes(value);

                for (int i = 0; i < 4; i++)
                {
                    result[i + offset] = b[i];
                }
                offset += 4;

            }
            MemoryStream M = new MemoryStream(result);
            return M;
        }

        private int[] GenerateStim()
        {
            int period;
            int N = Parameters.Instance.Samples;
            period = Parameters.Instance.StimInt;
            generator.MLNSettings(Parameters.Instance.MLNStimF1, Parameters.Instance.MLNStimF2, Parameters.Instance.MLNStimdL);
            return generator.GetStimulus(period, N);
        }
        /// <summary>
        /// The name is year mod 100 without padding, a month letter (1 is A, 12 is L), the day as
        /// two digits (5 becomes 05), the first character of segfn, a two-digit counter starting at
        /// 00, then ext.
        /// </summary>
        public string genfn(string segfn, string ext)
        {
            int i;
            string newFn;
            string[] let = { "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L" };

            int year = DateTime.Now.Year % 100;
            int month_ = DateTime.Now.Month;
            int day = DateTime.Now.Day;

            int t = day / 10;
            string str = t.ToString();
            int t1 = day % 10;
            string day_ = str + t1.ToString();

            newFn = String.Format("{0}{1}{2}{3}00.{4}", year.ToString(), let[month_ - 1], day_, segfn[0], ext);
            i = 1;

            // Counters 01 to 98 are tried in turn while the name exists in the current directory;
            // if 98 is also taken, the counter becomes ## with no further check.
            while (File.Exists(newFn))
            {
                int u = i / 10;
                string str1 = u.ToString();
                int u1 = i % 10;
                string i_ = str1 + u1.ToString();

                newFn = String.Format("{0}{1}{2}{3}{4}.{5}", year.ToString(), let[month_ - 1], day_, segfn[0], i_, ext);
                i++;

                if (i >= 100)
                {
                    newFn = String.Format("{0}{1}{2}{3}{4}.{5}", year.ToString(), let[month_ - 1], day_, segfn[0], "##", ext);
                    break;
                }
            }
            return newFn;
        }


    }
}
