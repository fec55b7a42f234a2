using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using System.IO;
using System.Runtime.InteropServices;

namespace Audio {
	public class SigPro {
		/// <summary>
		/// Writes gaussian white noise as stereo 32-bit samples peak-normalised to the 24-bit
		/// range. It returns false with ms null if anything throws, including a duration short
		/// enough to give zero samples, since &amp;noise[0] then fails.
		/// </summary>
		public unsafe static bool GenerateNoise(out MemoryStream ms, int nMilliSeconds) {
			int nSamples;
			float[] noise;
			ulong nSeed;
			float noiseMax;
			int n;
			int noiseRaw;
			BinaryWriter w;
			int p;

			try {
				// Milliseconds to samples at 44100 Hz, truncated. For example, 500 ms gives 22050
				// samples.
				nSamples = (int)(nMilliSeconds / 1000.0 * SAMPLING_RATE);
				noise = new float[nSamples];

				// white noise generation
				fixed (float* ptrNoise = &noise[0]) {
					// Seeded from the clock, so each call gives a different sequence.
					nSeed = (ulong)DateTime.Now.Ticks;
					sp_randseed(nSeed);
					sp_randn(ptrNoise, nSamples);       // white noise, gaussian distribution
				}

				noiseMax = 0;
				// The peak absolute value becomes the divisor, so the loudest sample lands at
				// exactly +/-SCALE_24BIT.
				for (n = 0; n < nSamples; n++) {
          if (Math.Abs(noise[n]) > noiseMax)
						noiseMax = Math.Abs(noise[n]);
				}

				// renormalize to 24-bit max and convert into bytes
				ms = new MemoryStream(nSamples * 4 * 2);
				w = new BinaryWriter(ms);

				noiseRaw = 0;
				for (p = 0; p < nSamples; p++) {
					noiseRaw = (int)(noise[p] / noiseMax * SCALE_24BIT);

					// write the 4-byte sample to both channels
					w.Write(noiseRaw);
					// The same value is written twice, giving interleaved left and right frames of
					// 8 bytes each.
					w.Write(noiseRaw);
				}
			} catch (Exception x) {
				ms = null;
				return false;
			}

			return true;
		}

		/// <summary>
		/// Type selects the shape: "lowpass", "hipass", "bandpass" or "bandstop", in any case. Rise
		/// and Fall are fade times in milliseconds. It returns false with ms null when shaping
		/// reports a nonzero code or anything but the debug file throws.
		/// </summary>
		public unsafe static bool GenerateFilteredNoise(out MemoryStream ms, int nMilliSeconds, string Type, int nPole1, int nPole2, int Rise, int Fall) {
			int nSamples;
			int nFFTSamples;
			float[] noise;
			float noiseMax, noiseMin;
			int noiseRaw;
			int i, k;
			float[] atten, freqs;
			int nBufLen;
			int nAttenLen;
			int nEdgeLow, nEdgeHigh;
			float[] FFTx, freqsBuffer;
			int rCode;
			FileStream fp = null;
			StreamWriter os;
			int n;
			BinaryWriter w;
			double dt;                          // seconds per sample
			double dtT;                         // elapsed noise time in seconds
			double rise;                        // rise time in seconds
			double fall;                        // fall time in seconds
			double runTime;                     // total time in seconds
			double dGrad = Math.PI / 180.0;     // degrees to radians
			double denv;                        // envelope scalar

			try {
				nSamples = (int)(nMilliSeconds / 1000.0 * SAMPLING_RATE);
				// The FFT length starts at 32768 and doubles until it covers the requested
				// samples. For example, 50000 samples give 65536.
				nFFTSamples = 1 << 15;       // 2^15   make nFFTSamples large enough to account for frequency shaping
       
				while (nFFTSamples < nSamples) {
					nFFTSamples <<= 1;
				}

				noise = new float[nFFTSamples];
				fixed (float* ptrNoise = &noise[0]) {
					sp_rand(ptrNoise, nFFTSamples);      // prepare a white-noise buffer as the same number of samples to be synthesized
				}

				// renormalize noise
				noiseMax = 0;
				noiseMin = 1;
				for (k = 0; k < nSamples; k++) {
					if (Math.Abs(noise[k]) > noiseMax)
						noiseMax = Math.Abs(noise[k]);
					if (noise[k] < noiseMin)
						noiseMin = noise[k];
				}
				for (i = 0; i < nSamples; i++) {
					// Maps a value in 0..1 to -1..1. Only the first nSamples are remapped; the
					// rest of the FFT buffer keeps the raw values.
					noise[i] = (noise[i] - 0.5f) * 2;
				}
				// renormalise
				for (i = 0; i < nSamples; i++) {
					if (noise[i] > noiseMax) {
						noiseMax = noise[i];
					}
					if (noise[i] < noiseMin) {
						noiseMin = noise[i];
					}
				}

				atten = null;
				freqs = null;

				// A real FFT of n points has n/2 + 1 frequency bins. 32768 points give 16385 bins,
				// spread from 0 to 22050 Hz.
				nBufLen = nFFTSamples / 2 + 1;
				freqsBuffer = new float[nBufLen];
				FFTx = new float[nFFTSamples];

				rCode = 0;
				// Four breakpoints by default. The band cases raise this to 6 to match their
				// longer arrays.
				nAttenLen = 4;
				// An unrecognised Type leaves atten null, so &atten[0] throws and the method
				// returns false.
				switch (Type.ToLower()) {
					case "lowpass":           // LPF attenuation
						// The transition band spans nPole1 to 10% above it. 1000 gives 1100.
						nEdgeHigh = (int)(nPole1 * 1.1);
						atten = new float[4] { 0, nPole1, nEdgeHigh, nFFTSamples / 2 };
						freqs = new float[4] { 0, 0, 100, 100 };
						break;
					case "hipass":           // HPF attenuation
						nEdgeLow = (int)(nPole1 * 0.9);
						atten = new float[4] { 0, nEdgeLow, nPole1, nFFTSamples / 2 };
						freqs = new float[4] { 100, 100, 0, 0 };
						break;
					case "bandpass":          // BPF attenuation
						nEdgeLow = (int)(nPole1 * 0.9);
						nEdgeHigh = (int)(nPole2 * 1.1);
						atten = new float[6] { 0, nEdgeLow, nPole1, nPole2, nEdgeHigh, nFFTSamples / 2 };
						freqs = new float[6] { 100, 100, 0, 0, 100, 100 };
						nAttenLen = 6;                        // band pass and band stop filters have 6 shaping points
						break;
					case "bandstop":          // BSF attenuation
						// For band-stop, nPole1 is the lower edge and nPole2 the upper. The inner
						// edges move 10% toward each other, so 1000 and 2000 give 1100 and 1800.
						nEdgeHigh = (int)(nPole1 * 1.1);
						nEdgeLow = (int)(nPole2 * 0.9);
						atten = new float[6] { 0, nPole1, nEdgeHigh, nEdgeLow, nPole2, nFFTSamples / 2 };
						freqs = new float[6] { 0, 0, 100, 100, 0, 0 };
						nAttenLen = 6;                        // band pass and band stop filters have 6 shaping points
						break;
				}

				fixed (float* ptrNoise = &noise[0])
				fixed (float* ptrNoiseFFTX = &FFTx[0])
				fixed (float* ptrNoiseFB = &freqsBuffer[0]) {
					sp_linspace(ptrNoiseFB, nBufLen, 0, SAMPLING_RATE / 2);
					fixed (float* ptrAtten = &atten[0])
					fixed (float* ptrFreqs = &freqs[0])
						rCode = sp_freqshape(ptrNoiseFB, ptrNoise, ptrNoiseFFTX, nFFTSamples, ptrAtten, ptrFreqs, nAttenLen);
				}

				if (rCode != 0) {
					ms = null;
					return false;
				}

				// The shaped result is in FFTx. From here on noise refers to it, and the original
				// buffer is no longer used.
				noise = FFTx;       // swap synthesised sample in FFTX to noise signal

				try {
					fp = new FileStream(@"C:\sigpro.dat", FileMode.Create);
					os = new StreamWriter(fp);
					for (n = 0; n < nSamples; n++) {
						os.WriteLine("{0}", noise[n]);
						os.Flush();
					}
					fp.Close();
				} catch (Exception x) {
					// The debug file is optional: without it the noise is still made.
					if (fp != null) fp.Close();
				}

				// Set to 1 so the scaling below applies the envelope and SCALE_32BIT only, with no
				// peak normalisation of the shaped output.
				noiseMax = 1.0f;

				// scale to 32-bit range and convert into bytes
				ms = new MemoryStream(nSamples * 4 * 2);
				w = new BinaryWriter(ms);

				noiseRaw = 0;
				dt = 1.0 / SAMPLING_RATE;
				dtT = 0.0;
				// Milliseconds to seconds, to compare against the running sample clock dtT.
				rise = Rise / 1000.0;
				fall = Fall / 1000.0;
				runTime = nMilliSeconds / 1000.0;

				for (n = 0; n < nSamples; n++) {
					// envelope
					if (rise > 0 && dtT < rise) {
						// Raised-cosine fade-in: at dtT = 0 the angle is 180 degrees and denv = 0,
						// and at dtT = rise it is 360 degrees and denv = 1. With rise = 0.01 s,
						// the midpoint 0.005 s gives 0.5.
						denv = 0.5 * (1.0 + Math.Cos(dGrad * (180.0 + 180.0 * (dtT / rise))));
					} else if (fall > 0 && dtT > runTime - fall) {
						// Mirror-image fade-out: denv falls from 1 at runTime - fall to 0 at
						// runTime. The fade-in branch is tested first, so it wins where rise and
						// fall overlap on a short tone.
						denv = 0.5 * (1.0 + Math.Cos(dGrad * (180.0 + 180.0 * ((runTime - dtT) / fall))));
					} else {
						denv = 1.0;
					}

					noiseRaw = (int)(Math.Max(-1.0, Math.Min(1.0, denv * noise[n] / noiseMax)) * SCALE_32BIT);

					// write the 4-byte sample to both channels
					w.Write(noiseRaw);
					w.Write(noiseRaw);

					// The time advances by 1/44100 s per sample, so after nSamples steps it is
					// close to runTime.
					dtT += dt;
				}
			} catch (Exception x) {
				ms = null;
				return false;
			}

			return true;
		}

		public unsafe static bool GeneratePulsedNoise(out MemoryStream ms, int nMilliSeconds, int nInterval, int nPole1, int nPole2, int Rise, int Fall) {
			int nSamples;
			int nIntervalSamples;
			int nTotalSamples;
			float[] pulse;
			float[] noise;
			int i, k;
			float noiseMax;
			int nFFTSamples;
			double dt;                          // seconds per sample
			double dtT;                         // elapsed noise time in seconds
			double rise;                        // rise time in seconds
			double fall;                        // fall time in seconds
			double runTime;                     // total time in seconds
			double dGrad = Math.PI / 180.0;     // degrees to radians
			double denv;                        // envelope scalar

			int nIndex;
			int nBufLen;
			int nAttenLen;
			int nEdgeLow, nEdgeHigh;
			float[] freqsBuffer, FFTx;
			int rCode;

			FileStream fp = null;
			StreamWriter os;
			float[] atten, freqs;
			int n;

			BinaryWriter w;
			int nWord;

			try {
				nSamples = (int)(nMilliSeconds / 1000.0 * SAMPLING_RATE);
				nIntervalSamples = (int)(nInterval / 1000.0 * SAMPLING_RATE);
				// Three pulses and two gaps. For example, 100 ms pulses with 50 ms gaps give 4410
				// * 3 + 2205 * 2 = 17640 samples.
				nTotalSamples = nSamples * 3 + nIntervalSamples * 2;

				//  make nFFTSamples large enough to account for frequency shaping
				pulse = new float[nSamples];
				nFFTSamples = 1 << 15;       // 2^15

				// Grows to the next power of two that holds the whole train. 17640 stays at 32768,
				// while 40000 becomes 65536.
				while (nFFTSamples < nTotalSamples) {
					nFFTSamples <<= 1;
				}

				noise = new float[nFFTSamples];

				dt = 1.0 / SAMPLING_RATE;
				dtT = 0.0;
				rise = Rise / 1000.0;
				fall = Fall / 1000.0;
				runTime = nMilliSeconds / 1000.0;
				nIndex = 0;

				for (i = 0; i < 3; i++) {
					fixed (float* ptrPulse = &pulse[0]) {
						sp_randn(ptrPulse, nSamples); // prepare a white-noise buffer as the same number of samples to be synthesized
					}

					// renormalize noise
					noiseMax = 0;
					// Each pulse is scaled by its own peak, so every pulse reaches exactly +/-1
					// before the envelope, whatever the random draw.
					for (k = 0; k < nSamples; k++) {
						if (Math.Abs(pulse[k]) > noiseMax)
							noiseMax = Math.Abs(pulse[k]);
					}

					// Restarting the clock makes every pulse get its own fade-in and fade-out,
					// rather than one envelope stretched over the whole train.
					dtT = 0.0;

					for (k = 0; k < nSamples; k++) {
						// envelope
						if (rise > 0 && dtT < rise) {
							// Same raised-cosine ramp as the filtered noise, restarted for each
							// pulse because dtT is reset to zero before each pulse.
							denv = 0.5 * (1.0 + Math.Cos(dGrad * (180.0 + 180.0 * (dtT / rise))));
						} else if (fall > 0 && dtT > runTime - fall) {
							denv = 0.5 * (1.0 + Math.Cos(dGrad * (180.0 + 180.0 * ((runTime - dtT) / fall))));
						} else {
							denv = 1.0;
						}

						noise[nIndex++] = (float)(pulse[k] / noiseMax * denv);

						dtT += dt;
					}

					// Skipping nIntervalSamples leaves the gap at zero, because the array is
					// freshly allocated. After the third pulse the index passes nTotalSamples, but
					// nothing more is written.
					nIndex += nIntervalSamples;
				}

				// ================    save to file for debug
				try {
					fp = new FileStream(@"C:\sigpro.dat", FileMode.Create);
					os = new StreamWriter(fp);
					for (n = 0; n < noise.Length; n++) {
						os.WriteLine("{0}", noise[n]);
						os.Flush();
					}
					fp.Close();
				} catch (Exception) {
					// The debug file is optional: without it the noise is still made.
					if (fp != null) fp.Close();
				}

				// ================     end of debug

				nBufLen = nFFTSamples / 2 + 1;
				freqsBuffer = new float[nBufLen];
				FFTx = new float[nFFTSamples];

				rCode = 0;
				nAttenLen = 6;                        // band pass filter has 6 shaping points
				nEdgeLow = (int)(nPole1 * 0.9);
				nEdgeHigh = (int)(nPole2 * 1.1);
				// Breakpoints for the band-pass shape. The outer edges sit 10% below nPole1 and
				// 10% above nPole2, so 1000 and 2000 give 900 and 2200. The last breakpoint is
				// half the FFT length.
				atten = new float[6] { 0, nEdgeLow, nPole1, nPole2, nEdgeHigh, nFFTSamples / 2 };
				freqs = new float[6] { 100, 100, 0, 0, 100, 100 };

				fixed (float* ptrNoise = &noise[0])
				fixed (float* ptrNoiseFFTX = &FFTx[0])
				fixed (float* ptrNoiseFB = &freqsBuffer[0]) {
					sp_linspace(ptrNoiseFB, nBufLen, 0, SAMPLING_RATE / 2);
					fixed (float* ptrAtten = &atten[0])
					fixed (float* ptrFreqs = &freqs[0])
						rCode = sp_freqshape(ptrNoiseFB, ptrNoise, ptrNoiseFFTX, nFFTSamples, ptrAtten, ptrFreqs, nAttenLen);
				}

				if (rCode != 0) {
					ms = null;
					return false;
				}

				noise = FFTx;       // swap synthesised sample in FFTX to noise signal

				// Sized for two channels of 4-byte samples: 8 bytes per frame.
				ms = new MemoryStream(nTotalSamples * 4 * 2);
				w = new BinaryWriter(ms);
				nWord = 0;
				// No per-sample normalisation happens here. The shaped output is scaled as is, and
				// values outside +/-1 are held at full scale.
				for (k = 0; k < nTotalSamples; k++) {
					nWord = (int)(Math.Max(-1.0, Math.Min(1.0, noise[k])) * SCALE_32BIT);

					// write the 4-byte sample to both channels
					w.Write(nWord);
					w.Write(nWord);
				}
			} catch (Exception x) {
				ms = null;
				return false;
			}

			return true;
		}

		/// <summary>
		/// Shapes x in place through sp_freqshape. x is replaced only when the call returns 0, and
		/// on failure the caller's buffer is left unchanged.
		/// </summary>
		private unsafe static bool DoFreqShape(float[] f, ref float[] x, float[] Atten, float[] Freqs, int Samples) {
			int nFFTSamples;
			int nBufLen;
			float[] FFTx;
			int rCode;

			rCode = 0;

			nFFTSamples = x.Length;

			nBufLen = Atten.Length;

			FFTx = new float[nFFTSamples];

			// make sure the last frequency reaches half the sample count
			if (Freqs[nBufLen - 1] < Samples / 2) {
				Freqs[nBufLen - 1] = Samples / 2;
			}

			fixed (float* ptrNoise = &x[0])
			fixed (float* ptrNoiseFFTX = &FFTx[0])
			fixed (float* ptrNoiseFB = &f[0]) {
				fixed (float* ptrAtten = &Atten[0])
				fixed (float* ptrFreqs = &Freqs[0])
					rCode = sp_freqshape(ptrNoiseFB, ptrNoise, ptrNoiseFFTX, Samples, ptrFreqs, ptrAtten, nBufLen);
			}

			if (rCode != 0) {
				return false;
			} else {
				x = FFTx;       // swap synthesised sample in FFTX to noise signal

				return true;
			}
		}

		/// <summary>
		/// Filters OrigArr into a new array and leaves OrigArr unmodified. With no filter type or
		/// "NONE" it returns a plain copy, a type other than Butterworth or Bessel throws
		/// ArgumentException, and an empty OrigArr makes &amp;OrigArr[0] throw.
		/// </summary>
		public unsafe static float[] ApplyFilter(int PassBandLow, int PassBandHigh, float[] OrigArr, string filtertype) {
			float[] rVal = new float[OrigArr.Length];

			if (string.IsNullOrEmpty(filtertype) || filtertype.Equals("NONE", StringComparison.InvariantCultureIgnoreCase)) {
				OrigArr.CopyTo(rVal, 0);
				return rVal;
			}

			if (!filtertype.Equals("Butterworth", StringComparison.InvariantCultureIgnoreCase) && !filtertype.Equals("Bessel", StringComparison.InvariantCultureIgnoreCase))
				throw new ArgumentException("Unknown filter type: " + filtertype);

			// Fourth-order filter, so a and b each hold N + 1 = 5 coefficients.
			int N = 4;
			float[] a = new float[N + 1];
			float[] b = new float[N + 1];
			float[] temp = new float[OrigArr.Length];

			if (PassBandLow > 0) {
				int lp = -1;
				// The cutoff is normalised by 16000, so 4000 gives 0.25.
				float[] cf = {
												 (float)PassBandLow / 16000
											 };
				fixed (float* pA = &a[0])
				fixed (float* pB = &b[0])
				fixed (float* pcf = &cf[0])
				fixed (float* pOrigArr = &OrigArr[0])
				fixed (float* ptemp = &temp[0]) {
					if (filtertype.Equals("Butterworth", StringComparison.InvariantCultureIgnoreCase)) {
						sp_butter(pB, pA, N, pcf, 0);
					} else if (filtertype.Equals("Bessel", StringComparison.InvariantCultureIgnoreCase)) {
						sp_bessel(pB, pA, N, pcf, 0);
					}
					lp = sp_filter(pB, N + 1, pA, N + 1, pOrigArr, ptemp, OrigArr.Length);
				}
				// A negative return from sp_filter leaves the earlier contents of rVal in place,
				// either zeros or the first stage's output.
				if (lp > -1) {
					temp.CopyTo(rVal, 0);
				}
			}

			// When both bands are positive, this stage filters the first stage's output, so both
			// edges apply.
			if (PassBandHigh > 0) {
				int lp = -1;
				float[] input = PassBandLow > 0 ? rVal : OrigArr;
				float[] cf = {
												 (float)PassBandHigh / 16000
											 };
				fixed (float* pA = &a[0])
				fixed (float* pB = &b[0])
				fixed (float* pcf = &cf[0])
				fixed (float* pOrigArr = &input[0])
				fixed (float* ptemp = &temp[0]) {
					if (filtertype.Equals("Butterworth", StringComparison.InvariantCultureIgnoreCase)) {
						sp_butter(pB, pA, N, pcf, 1);
					} else if (filtertype.Equals("Bessel", StringComparison.InvariantCultureIgnoreCase)) {
						sp_bessel(pB, pA, N, pcf, 1);
					}
					lp = sp_filter(pB, N + 1, pA, N + 1, pOrigArr, ptemp, OrigArr.Length);
				}
				if (lp > -1) {
					temp.CopyTo(rVal, 0);
				}
			}

			return rVal;
		}

		/// <summary>
		/// Int32.MaxValue, so a sample in -1.0..1.0 maps to the full signed 32-bit range, e.g. 0.5
		/// becomes 1073741823.
		/// </summary>
		public const int SCALE_32BIT = Int32.MaxValue;  // scale a [-1.0 to 1.0] floating-point range word into an integer range for output
		/// <summary>
		/// 2^23 - 1, the largest positive 24-bit value, carried in a 32-bit word.
		/// </summary>
		public const int SCALE_24BIT = 8388607;             // noise data is expressed as 24 bit values scaled to a 32 bit range
		private const int SAMPLING_RATE = 44100;

		// DLL imports

		[DllImport("sigpro.dll", EntryPoint = "sp_cdb")]
		public unsafe static extern void sp_cdb(float* x,       // x : calculate magnitude in dB of complex signal (n/2+1 complex values packed as real then imaginary)
			float* y,           // y : (n/2+1) float result array of magnitude in dB
			int n               // n : number of points in real/imag arrays
		);

		/// <summary>
		/// About 2^-52, the double-precision epsilon, although the name of the field says float.
		/// </summary>
		public const double EPS = 2.2e-16; // float epsilon

		[DllImport("sigpro.dll", EntryPoint = "sp_cvdiv")]
		public unsafe static extern int sp_cvdiv( // complex vector element-by-element division z = x / y
			float* x,           // x : real(0..<(n>>1)) imag(n>>1..<n) dividend
			float* y,           // y : real(0..<(n>>1)) imag(n>>1..<n) divisor
			float* z,           // z : real(0..<(n>>1)) imag(n>>1..<n) output of operation
			int n               // n : number of points in real/imag arrays
		);

		[DllImport("sigpro.dll", EntryPoint = "sp_cvmul")]
		unsafe public static extern void sp_cvmul(float* x, float* y, float* z, int n);

		[DllImport("sigpro.dll", EntryPoint = "sp_butter")]
		public unsafe static extern void sp_butter(  // IIR filter
			float* b,           // n+1 filter coefficients  numerator
			float* a,           // n+1 filter coefficients  denominator
			int n,               // filter order
			float* wn,           // normalised freuency band edges max 1.0 = fc of Nyquist rate
			int ft
		);

		[DllImport("sigpro.dll", EntryPoint = "sp_bessel")]
		public unsafe static extern void sp_bessel(float* b, float* a, int n, float* wn, int ft);

		/***************************************************************************
 * convert from sample rate to another sample rate
 *
 * Param:
 *   x1         source vector
 *   n1         source length
 *   x2         destination vector
 *   n2         destination length
 *   rr         ration n2 / n1
 *
 * Return:
 *  0       OK
 *  -1      error
 **************************************************************************/
		[DllImport("sigpro.dll", EntryPoint = "sp_convert")]
		public unsafe static extern int sp_convert(float* x1,      // x1 : input from source array
			int n1,          // n1 : dimension in source array
			float* x2,          // x2 : output written to destination vector
			int n2,          // n2 : dimension in destination vector
			double rr,       // rr : ratio n2/n1
			int wrap        // Wrap Flag. wrap(@1) or not.
		);

		[DllImport("sigpro.dll", EntryPoint = "sp_copy")]
		public unsafe static extern void sp_copy(float* x, float* y, int n);

		[DllImport("sigpro.dll", EntryPoint = "sp_cph")]
		unsafe public static extern void sp_cph(float* x, float* y, int n);

		[DllImport("sigpro.dll", EntryPoint = "sp_crfft")]
		unsafe public static extern int sp_crfft(float* x, int n);

		[DllImport("sigpro.dll", EntryPoint = "sp_chirp")]
		unsafe public static extern void sp_chirp(float* x, int n);

		[DllImport("sigpro.dll", EntryPoint = "sp_fft")]
		unsafe public static extern int sp_fft(float* x, int n);

		[DllImport("sigpro.dll", EntryPoint = "sp_fftfilt")]
		unsafe public static extern int sp_fftfilt(float* b, int nb, float* x, float* y, int n, int wrap);

		[DllImport("sigpro.dll", EntryPoint = "sp_fftfiltz")]
		unsafe public static extern int sp_fftfiltz(float* b, int nb, float* x, float* y, int n, int wrap, float* z);

		[DllImport("sigpro.dll", EntryPoint = "sp_filter")]
		unsafe public static extern int sp_filter(float* b, int nb, float* a, int na, float* x, float* y, int n);

		[DllImport("sigpro.dll", EntryPoint = "sp_filterz")]
		unsafe public static extern int sp_filterz(float* b, int nb, float* a, int na, float* x, float* y, int n, float* z);

		[DllImport("sigpro.dll", EntryPoint = "sp_firdb")]
		unsafe public static extern int sp_firdb(float* b, int nb, double fs, float* ft, float* at, int nt);

		[DllImport("sigpro.dll", EntryPoint = "sp_freqshape")]
		unsafe public static extern int sp_freqshape(float* f, float* x, float* y, int n, float* ft, float* at, int nt);

		[DllImport("sigpro.dll", EntryPoint = "sp_frqshp")]
		unsafe public static extern int sp_frqshp(float* x, float* y, int n, int nb, double fs, float* ft, float* at, int nt, int wrap);

		[DllImport("sigpro.dll", EntryPoint = "sp_ifft")]
		unsafe public static extern int sp_ifft(float* x, int n);

		[DllImport("sigpro.dll", EntryPoint = "sp_interp")]
		unsafe public static extern int sp_interp(float* x1, float* y1, int n1, float* x2, float* y2, int n2);

		[DllImport("sigpro.dll", EntryPoint = "sp_linspace")]
		unsafe public static extern int sp_linspace(float* x, int n, double a, double b);

		[DllImport("sigpro.dll", EntryPoint = "sp_nxtpow2")]
		public static extern int sp_nxtpow2(int n);

		[DllImport("sigpro.dll", EntryPoint = "sp_rand")]
		unsafe public static extern void sp_rand(float* x, int n);

		[DllImport("sigpro.dll", EntryPoint = "sp_randflat")]
		unsafe public static extern int sp_randflat(float* x, int n);

		[DllImport("sigpro.dll", EntryPoint = "sp_randn")]
		unsafe public static extern void sp_randn(float* x, int n);

		[DllImport("sigpro.dll", EntryPoint = "sp_randseed")]
		public static extern void sp_randseed(ulong s);

		[DllImport("sigpro.dll", EntryPoint = "sp_rcfft")]
		unsafe public static extern int sp_rcfft(float* x, int n);

		[DllImport("sigpro.dll", EntryPoint = "sp_sadd")]
		unsafe public static extern void sp_sadd(float* x, float* y, int n, double a);

		[DllImport("sigpro.dll", EntryPoint = "sp_sma")]
		unsafe public static extern void sp_sma(float* x, float* y, int n, double b, double a);

		[DllImport("sigpro.dll", EntryPoint = "sp_smul")]
		unsafe public static extern void sp_smul(float* x, float* y, int n, double b);

		[DllImport("sigpro.dll", EntryPoint = "sp_unwrap")]
		unsafe public static extern void sp_unwrap(float* x, float* y, int n);

		[DllImport("sigpro.dll", EntryPoint = "sp_vadd")]
		unsafe public static extern void sp_vadd(float* x, float* y, float* z, int n);

		[DllImport("sigpro.dll", EntryPoint = "sp_vdot")]
		unsafe public static extern double sp_vdot(float* x, float* y, int n);

		[DllImport("sigpro.dll", EntryPoint = "sp_vmul")]
		unsafe public static extern void sp_vmul(float* x, float* y, float* z, int n);

		[DllImport("sigpro.dll", EntryPoint = "sp_window")]
		unsafe public static extern int sp_window(float* x, int n, int wt);

		[DllImport("sigpro.dll", EntryPoint = "sp_zero")]
		unsafe public static extern int sp_zero(float* y, int n);



	}

	/// <summary>
	/// P/Invoke bindings for arsc.dll, with the device preference flags, sample scales and channel
	/// counts used alongside them.
	/// </summary>
	public class ARSC {
		/* dev preference codes: ar_find_dev(...) */
		public const int ARSC_PREF_NONE = 0;        // no preference
		public const int ARSC_PREF_SYNC = 1;        // prefer sync'ed unit
		public const int ARSC_PREF_ASIO = 2;        // use ASIO if available

		/* flags for ar_find_dev(...) and the channel count ar_io_open(...) gets from OpenSoundCard */
		public enum ARFindConsts { AR_FIND_DF_DRVR = ARSC_PREF_NONE };  // the default driver
		public enum ARApi { AR_API_DF_M_SYNC_IO = 2 };                   // two synchronous output channels

		/*=====================* general constants *====================*/
		public const int ARSC_NAMLEN = 40;      // maximum device name lenth

		/// <summary>
		/// Same scales as in SigPro, duplicated so callers of this class need not reference SigPro.
		/// </summary>
		public const int SCALE_32BIT = Int32.MaxValue;  // scale a [-1.0 to 1.0] floating-point range word into an integer range for output
		public const int SCALE_24BIT = 8388607;             // noise data is expressed as 24 bit values scaled to a 32 bit range
		/// <summary>
		/// 2^15 - 1, the largest positive 16-bit sample.
		/// </summary>
		public const int SCALE_16BIT = 32767;

		public const int INPUT_CHANNELS = 2;
		public const int OUTPUT_CHANNELS = 2;

		/// <summary>
		/// Matches the 44100 Hz rate SigPro generates at; playback at another rate would change
		/// pitch and duration.
		/// </summary>
		public const double SAMPLE_RATE = 44100;

		/*============================* API *============================*/

		/* get device name: handles name with more than 40 bytes */

		[DllImport("arsc.dll", EntryPoint = "ar_dev_name", CallingConvention = CallingConvention.StdCall)]
		public static extern int ar_dev_name(int dev, // dev : device index
			byte[] name,    // name : place to put the device name
			int len         // len : if the name length is equ greater than the length, returns with error code ARERR_BADSIZE
		);

		[DllImport("arsc.dll", EntryPoint = "ar_err_msg", CallingConvention = CallingConvention.StdCall)]
		public static extern int ar_err_msg(int code, byte[] message, int len);

		[DllImport("arsc.dll", EntryPoint = "ar_find_dev")]
		public static extern int ar_find_dev(int flags);

		[DllImport("arsc.dll", EntryPoint = "ar_find_dev_name", CallingConvention = CallingConvention.StdCall)]
		public static extern int ar_find_dev_name(string name);

		[DllImport("arsc.dll", EntryPoint = "ar_get_rate", CallingConvention = CallingConvention.StdCall)]
		public static extern double ar_get_rate(int dev);

		[DllImport("arsc.dll", EntryPoint = "ar_io_close", CallingConvention = CallingConvention.StdCall)]
		public static extern int ar_io_close(int dev);

		[DllImport("arsc.dll", EntryPoint = "ar_io_cur_seg", CallingConvention = CallingConvention.StdCall)]
		public static extern int ar_io_cur_seg(int dev);

		[DllImport("arsc.dll", EntryPoint = "ar_io_open", CallingConvention = CallingConvention.StdCall)]
		public static extern int ar_io_open(int dev, double rate, int in_chan, int out_chan);

		/// <summary>
		/// Users call prepare after open
		/// </summary>
		/// <param name="dev">'dev' : device index</param>
		/// <param name="in_data">**in_data : pointer array for the capture sample buffer</param>
		/// <param name="out_data">**out_data : pointer array for the playback sample buffer</param>
		/// <param name="size">'size' : input integer array specifies the segment size in sample points of each VOL</param>
		/// <param name="nseg">'nseg' : total segment number</param>
		/// <param name="nswp">'nswp' : number of segments to be swapped</param>
		[DllImport("arsc.dll", EntryPoint = "ar_io_prepare", CallingConvention = CallingConvention.StdCall)]
		public unsafe static extern int ar_io_prepare(int dev, int*[] in_data, int*[] out_data, int[] size, int nseg, int nswp);

     /* Users call prepare after open */
		[DllImport("arsc.dll", EntryPoint = "ar_io_prepare_vb", CallingConvention = CallingConvention.StdCall)]
    public static extern int ar_io_prepare_vb(
			int dev,		      /* dev : device index */
			int[] in_data,		  /* **in_data : pointer array for the capture sample buffer */
			int[] out_data,		  /* **out_data : pointer array for the playback sample buffer */
			int[] size,		      /* *size : input integer array specifies the segment size in sample points of each VOL */
			int nseg,		        /* nseg : total segment number */
			int nswp		        /* nswp : number of segments to be swapped */
		);

		[DllImport("arsc.dll", EntryPoint = "ar_out_open", CallingConvention = CallingConvention.StdCall)]
		public static extern int ar_out_open(int dev, double rate, int out_chan);

		[DllImport("arsc.dll", EntryPoint = "ar_out_prepare", CallingConvention = CallingConvention.StdCall)]
		public static extern int ar_out_prepare(int dev, IntPtr out_data, int[] size, int nseg, int nswp);

		[DllImport("arsc.dll", EntryPoint = "ar_out_prepare_vb", CallingConvention = CallingConvention.StdCall)]
		public static extern int ar_out_prepare_vb(int dev, int[] out_data, int[] size, int nseg, int nswp);

		[DllImport("arsc.dll", EntryPoint = "ar_get_vfs")]
		public static extern unsafe int ar_get_vfs(int dev, double* da_vfs, double* ad_vfs);

		/// <summary>
		/// Same native entry point as ar_out_prepare_vb. Only the managed parameter type differs,
		/// so a byte buffer can be passed directly.
		/// </summary>
		[DllImport("arsc.dll", EntryPoint = "ar_out_prepare_vb", CallingConvention = CallingConvention.StdCall)]
		public static extern int ar_out_prepare_vb_byte(
				int dev,        /* dev : device index */
				byte[] out_data,        /* **out_data : pointer array for the playback sample buffer */
				int[] size,     /* *size : input integer array specifies the segment size in sample points of each VOL */
				int nseg,       /* nseg : total segment number */
				int nswp        /* nswp : number of segments to be swapped */
			);

		/// <summary>
		/// Binds the same entry point as ar_io_prepare_vb, with raw byte pointers. The buffers must
		/// stay pinned while the device uses them.
		/// </summary>
		[DllImport("arsc.dll", EntryPoint = "ar_io_prepare_vb", CallingConvention = CallingConvention.StdCall)]
		public unsafe static extern int ar_io_prepare_vb_byte(
				int dev,        /* dev : device index */
				byte* in_data,        /* **in_data : pointer array for the capture sample buffer */
				byte* out_data,        /* **out_data : pointer array for the playback sample buffer */
				int[] size,     /* *size : input integer array specifies the segment size in sample points of each VOL */
				int nseg,       /* nseg : total segment number */
				int nswp        /* nswp : number of segments to be swapped */
			);

		/// <summary>
		/// Another overload of ar_io_prepare_vb, taking int pointers despite the name.
		/// </summary>
		[DllImport("arsc.dll", EntryPoint = "ar_io_prepare_vb", CallingConvention = CallingConvention.StdCall)]
		public unsafe static extern int ar_io_prepare_vb_float(
				int dev,
				int* in_data,
				int* out_data,
				int[] size,
				int nseg,
				int nswp
			);

		[DllImport("arsc.dll", EntryPoint = "ar_io_start", CallingConvention = CallingConvention.StdCall)]
		public static extern int ar_io_start(int dev);

		[DllImport("arsc.dll", EntryPoint = "ar_io_stop", CallingConvention = CallingConvention.StdCall)]
		public static extern int ar_io_stop(int dev);

		[DllImport("arsc.dll", EntryPoint = "ar_io_wait_seg", CallingConvention = CallingConvention.StdCall)]
		public static extern int ar_io_wait_seg(int dev);

		[DllImport("arsc.dll", EntryPoint = "ar_set_fmt", CallingConvention = CallingConvention.StdCall)]
		public static extern int ar_set_fmt(int dev, int[] fmt);

		[DllImport("arsc.dll", EntryPoint = "ar_get_fmt", CallingConvention = CallingConvention.StdCall)]
		public static extern int ar_get_fmt(int dev, int[] fmt);


		[DllImport("arsc.dll", EntryPoint = "junk_pass_pointer", CallingConvention = CallingConvention.StdCall)]
		public static extern int junk_pass_pointer(byte[] ptr);


		/// <summary>
		/// The delegates passed here are called later from native code. The caller must keep
		/// references to them for as long as the device runs, or the garbage collector may reclaim
		/// them.
		/// </summary>
		[DllImport("arsc.dll", EntryPoint = "ar_set_xfer_stdcall", CallingConvention = CallingConvention.StdCall)]
		public static extern int ar_set_xfer_stdcall(int dev, XferDelegate fnIn, XferDelegate fnOut);
		public delegate void XferDelegate(int di);

		/// <summary>
		/// Wraps a failure from the ARSC library, keeping the inner exception. HelpLink and Source
		/// both carry a fixed label so it can be told apart from other errors.
		/// </summary>
		public class ARSCException : Exception {
			public ARSCException(string auxMessage, Exception inner)
				: base(String.Format("{0}", auxMessage), inner) {
				HelpLink = "ARSC Library Error";
				Source = "ARSC Library Error";
			}
		}
	}
}
