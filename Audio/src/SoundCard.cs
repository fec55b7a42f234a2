using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Collections.Generic;

namespace Audio
{
    public class SoundCard
    {
        #region public members

        public const int BYTES_PER_SAMPLE = 4;
        public bool Open;
        public double adsn, da1sn, da2sn, scale;
        public int nDevice { get; set; }
        private static int count = 0;
        private static int previousDevice;

        public static double GetWaveToPascalSCALE()
        {
            return WaveToPascalSCALE;
        }

		public int GetNumAVE()
		{
			return NumAVE;
		}

        /// <summary>
        /// GetLatency
        /// Returns the sound card latency and standard deviation.
        /// Derived from left output channel to left input channel through
        /// dedicated loopback cable.  Amplfier/Patient module needed for
        /// stimulus level control.
        /// </summary>
        /// <param name="samprate">
        /// Sampling Rate.
        /// </param>
        /// <param name="deviceID">
        /// Audio Sound Card Device ID.
        /// </param>
        public double[] GetLatency(int samprate, int deviceID)
        {            
            // Open the Device
            OpenSoundCard(samprate, deviceID);

            int nLoops = 3;			// Number of loops to repeat
            int nSegments = 5;
            int nSamples = 8192;	// # of samples to put out
			int[] loopArr = new int[nLoops];
			int[] bufferOut = new int[nSamples * 2];
            float[] msIn = new float[nSamples * 2 * nSegments];
			float[] buffer = new float[bufferOut.Length];
			// Two equal impulses go out, one at the start and one halfway through the buffer. The
			// delay is then found from the position of the largest response.
			bufferOut[0] = 0x2FFFFFFF;
			bufferOut[bufferOut.Length / 2] = 0x2FFFFFFF;
			// Warm-up (output to right channel which we don't record)

			Record_Play(bufferOut, ref buffer, 1, 0);
			Thread.Sleep(100);			// Let it finish
			for (int loop = 0; loop < nLoops; loop++)
			{
				Record_Play(bufferOut, ref msIn, nSegments, 0);
				Thread.Sleep(100);			// Let it finish
				//Sum audible segments together
				for (int i = 0; i < nSamples; i++)
				{
					for (int j = 1; j < nSegments; j++)
					{
						// The sum goes into the first nSamples values of msIn, so CheckResponse
						// only has to search that front part.
						msIn[i] += msIn[j * nSamples + i];
					}
				}
				// The result is a delay in samples; it is turned into milliseconds only after the
				// spread over all loops is taken.
				loopArr[loop] = CheckResponse(msIn, nSamples);
			}
            double[] ret = GetSD(loopArr);
			// Samples become milliseconds at the rate the device reports: a mean of 441 samples at
			// 44100 Hz gives 441 / 44.1 = 10 ms. The deviation is converted the same way.
			ret[0] = ret[0] / (SampleRate / 1000);
			ret[1] = ret[1] / (SampleRate / 1000);
            return ret;
        }

        /// <summary>
        /// GetSD()
        /// gets the standard deviation.
        /// </summary>
        private double[] GetSD(int[] m)
        {
            double Mean = 0, SD = 0;
            for (int i = 0; i < m.Length; i++)
            {
                Mean = Mean + m[i];
            }
            Mean = Mean/m.Length;
            for (int i = 0; i < m.Length; i++)
            {
                // This is the population deviation (divided by n, not n - 1). For {10, 12, 14} the
                // mean is 12 and SD = sqrt(8 / 3) ≈ 1.63. An empty array gives NaN.
                SD = SD+((Mean-m[i])*(Mean-m[i]));
            }
            SD = Math.Sqrt(SD/m.Length);
            double[] ret = {Mean, SD };
            return ret;
            
        }
        /// <summary>
        /// CheckResponse()
        /// </summary>
        private int CheckResponse(float[] arr, int nsamp)
        {
            // This returns the index of the largest absolute value among the first nsamp values.
            // On ties the earliest index wins, and an all-zero input gives 0.
            float val, max = 0;
            int samp = 0;
            for (int i = 0; i < nsamp; i++)
            {
                val = arr[i];
                if (max < val)
                {
                    max = val;
                    samp = i;
                }
                if (max < (-val))
                {
                    max = (-val);
                    samp = i;
                }
            }
            return samp;
        }

        #endregion

        #region private members

        public string name = "";
        public double mpsn = 0.5;
        private double SampleRate;
        private byte[] RecordedBuffer;
        private static double WaveToPascalSCALE;
        public int NumAVE;
        private int Num_Segments, Num_Sweeps;
        public Generator generator;
        private ARSC.XferDelegate fnIn;
        #endregion

        public SoundCard()
        {
            SampleRate = 44100;
            generator = new Generator();
        }

        #region sound card methods

        /// <summary>
        /// Opens the Sound Card
        /// </summary>
        public bool OpenSoundCard(double dSampleRate, int DeviceID)
        {
            this.SampleRate = dSampleRate;
            generator.SetSampleRate((int)SampleRate);
            return OpenSoundCard(DeviceID);
        }

        /// <summary>
        /// Get the Device name of the found driver.
        /// </summary>
        /// <returns>
        /// String with Device Name.
        /// </returns>
        public string GetName()
        {
            int iDriver;
            iDriver = ARSC.ar_find_dev((int)ARSC.ARFindConsts.AR_FIND_DF_DRVR);
            byte[] byAr = new byte[ARSC.ARSC_NAMLEN];
            ARSC.ar_dev_name(iDriver, byAr, ARSC.ARSC_NAMLEN);
            return pByteArrayToString(byAr);
        }

        /// <summary>
        /// Checks the system for a list of available sound cards.
        /// </summary>
        /// <returns>
        /// A list containing a string of the sound cards identified
        /// by the system.
        /// </returns>
        public List<string> SoundCardList()
        {
            List<string> soundCardList = new List<string>();
            byte[] byAr = new byte[80];
            // Device ids 0 to 24 are probed in order, so an entry's index in the list is its
            // device id; ASIOdevice depends on this. The buffer is reused, so an id that writes no
            // name can repeat the previous entry.
            for (int j = 0; j < 25; j++)
            {
                ARSC.ar_dev_name(j, byAr, 80);
                soundCardList.Add(pByteArrayToString(byAr));
            }
            return soundCardList;
        }
        /// <summary>
        /// Find the device ID of the ASIO card.
        /// </summary>
        /// <returns>
        /// The device ID if it can find an ASIO card, 0 if it can't.
        /// </returns>
        public int ASIOdevice(SoundCard s)
        {
            List<string> SoundCards = s.SoundCardList();
            int deviceID = 0;
            foreach (string card in SoundCards)
            {
                if (card.Contains("ASIO"))
                {
                    // IndexOf finds the first matching entry, which is the same card the loop
                    // stopped on.
                    deviceID = SoundCards.IndexOf(card);
                    break;
                }
            }
            // 0 is returned both when no ASIO card is found and when device 0 is the ASIO card.
            return deviceID;
        }

        /// <summary>
        /// Switches device on sound card being used.
        /// </summary>
        public void SwitchDevice()
        {
            try
            {
                ARSC.ar_io_close(previousDevice);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }
        /// <summary>
        /// Opens the Sound Card
        /// </summary>
        public unsafe bool OpenSoundCard(int deviceId)
        {
            double[] range = new double[8];
            double[] outRange = new double[8];
            try
            {
                int iDriver = ARSC.ar_find_dev((int)ARSC.ARFindConsts.AR_FIND_DF_DRVR);
                nDevice = deviceId;
                // previousDevice is static and starts at 0, so the device last opened by any
                // instance is closed before a different one is opened.
                if (nDevice != previousDevice)
                {
                    SwitchDevice();
                }
                byte[] byAr = new byte[ARSC.ARSC_NAMLEN];
                ARSC.ar_dev_name(nDevice, byAr, ARSC.ARSC_NAMLEN);
                name = pByteArrayToString(byAr);
                 
                int iRet;
                iRet = ARSC.ar_io_open(nDevice, SampleRate, 1, (int)ARSC.ARApi.AR_API_DF_M_SYNC_IO);
                if (iRet != 0)
                {
                    throw new ARSC.ARSCException("Error on Device Open. Arsc Error: " + iRet , null); 
                }
                int[] intAry = { 4, 0 };
                iRet = ARSC.ar_set_fmt(nDevice, intAry);
                if (iRet != 0)
                {
                    ARSC.ar_io_close(nDevice);
                    throw new ARSC.ARSCException("Error on Set Format", null);
                }
                
                // The rate is read back after opening, so later conversions use what the device
                // reports rather than what was asked for.
                SampleRate = GetSampleRate();
            }
            catch (ARSC.ARSCException aEx)
            {
                MessageBox.Show("ARSC Error: " + aEx.Message);
                return false;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                return false;
            }
            // Open and previousDevice change only after a successful open. A failed open returns
            // false and leaves them as they were.
            Open = true;
            previousDevice = deviceId;

            // returns the full scale value of RMS voltage for the sound card in
            // binary (peak to peak)
            fixed (double* pOutRange = &outRange[0])
            {
                fixed (double* pRange = &range[0])
                {
                    ARSC.ar_get_vfs(deviceId, pOutRange, pRange);
                }
            }
            // this is not perfect. There are negative values that have less amplitude...
            // but we'll just go with the more interesting values.
            adsn = ARSC.SCALE_24BIT / Math.Abs(range[0]);
            da1sn = ARSC.SCALE_16BIT / Math.Abs(outRange[0]);
            da2sn = ARSC.SCALE_16BIT / Math.Abs(outRange[1]);
            scale = Math.Abs(range[0]);
            // WaveToPascalSCALE is static, so the last card opened by any instance sets the scale
            // everyone reads.
            WaveToPascalSCALE = mpsn / adsn;

            return true;
        }

        /// <summary>
        /// Closes the Sound Card 
        /// </summary>
        public bool CloseSoundCard()
        {
            try
            {
                int iRet = ARSC.ar_io_close(nDevice);
                if (iRet != 0)
                {
                    throw new ARSC.ARSCException("Error on Device Close", null);
                }
            }
            catch (ARSC.ARSCException aEx)
            {
                MessageBox.Show("ARSC Error: " + aEx.Message);
                return false;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                return false;
            }
            // Open is cleared only when the close succeeds.
            Open = false;
            return true;
        }

        /// <summary>
        /// Gets the Sample Rate of the Sound Card
        /// </summary>
        public double GetSampleRate()
        {
            return ARSC.ar_get_rate(nDevice);
        }

        /// <summary>
        /// Stops the Sound Card 
        /// </summary>
        public void Stop()
        {
            int iRet = ARSC.ar_io_stop(nDevice);
            if (iRet != 0)
            {
                throw new ARSC.ARSCException("Error on Device Stop", null);
            }
        }

        /// <summary>
        /// Converts a byte array to a string
        /// </summary>
        /// <param name="abytArray">
        /// Byte array
        /// </param>
        private string pByteArrayToString(byte[] abytArray)
        {
            ASCIIEncoding enc = new ASCIIEncoding();
            // NUL bytes are removed anywhere in the buffer, not just at the end, before trimming.
            return enc.GetString(abytArray).Replace("\0", String.Empty).Trim();
        }

        /// <summary>
        /// Loads a wave file into a memory stream
        /// </summary>
        /// <param name="FileName">
        /// Path to wave file to be loaded.
        /// </param>
        public MemoryStream LoadWave(string FileName)
        {
            MemoryStream msStim;
            try
            {
                if (!generator.WaveFile(FileName, out msStim))
                {
                    throw new ARSC.ARSCException("Unable to Load Wave File!", null);
                }
            }
            catch (ARSC.ARSCException aEx)
            {
                MessageBox.Show("ARSC Error: " + aEx.Message);
                return null;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                return null;
            }
            return msStim;
        }

        /// <summary>
        /// Plays a wave file once through
        /// </summary>
        /// <param name="FileName">
        /// Path to the wave file to be played
        /// </param>
        public bool PlayWave(string FileName)
        {
            try
            {
                MemoryStream msStim;
                if (!generator.WaveFile(FileName, out msStim))
                {
                    throw new ARSC.ARSCException("Unable to Load Wave File!", null);
                }

                // This gives samples per channel: the byte count is halved for two channels and
                // divided by 4 bytes per sample. For example, 32768 bytes gives 4096.
                int[] intAry = {(int)((msStim.Length >> 1) / 4), 0};
                PlayMemoryStream(msStim, intAry, 1);                
            }
            catch(ARSC.ARSCException aEx)
            {
                MessageBox.Show("ARSC Error: " + aEx.Message);
                return false;
            }
            catch(Exception e)
            {
                MessageBox.Show(e.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Play a MemoryStream
        /// </summary>
        /// <param name="ms">
        /// MemoryStream to be played
        /// </param>
        /// <param name="Size">
        /// Array containing segment sizes
        /// </param>
        /// <param name="Segments">
        /// Number of segments
        /// </param>
        public unsafe bool PlayMemoryStream(MemoryStream ms, int[] Size, int Segments)
        {
            if (ms == null)
                return false;
            if (ms.Length <= 0)
                return false;

            try
            {
                // The buffer stays pinned for the whole prepare, play and stop sequence, because
                // the driver reads from it while playing.
                fixed (byte* pStim = ms.ToArray())
                {
                    int iRet = ARSC.ar_io_prepare_vb_byte(this.nDevice, null, pStim, Size, Segments, 1);
                    if (iRet != 0)
                    {
                        throw new ARSC.ARSCException("Error on Prepare", null);
                    }
                    Application.DoEvents();

                    iRet = ARSC.ar_io_start(this.nDevice);
                    if (iRet != 0)
                    {
                       throw new ARSC.ARSCException("Error on Device Start", null);
                    }
                    int i = 0;
                    // The wait polls the current segment and pumps UI messages between polls. It
                    // ends when the driver reports a negative value or a segment at or past
                    // Segments.
                    do
                    {
                        Application.DoEvents();
                        i = ARSC.ar_io_cur_seg(this.nDevice);
                    } while (i >= 0 && i < Segments);

                    iRet = ARSC.ar_io_stop(this.nDevice);
                    // Only a negative stop result counts as an error here, unlike open and close,
                    // which reject any nonzero result.
                    if (iRet < 0)
                    {
                        throw new ARSC.ARSCException("Error on Device Stop", null);
                    }
                }
            }
            catch (ARSC.ARSCException aEx)
            {
                MessageBox.Show("ARSC Error: " + aEx.Message);
                return false;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Plays a stimulus and records simultaneousely.
        /// </summary>
        /// <param name="msStim">
        /// Stimulus to output and record.
        /// </param>
        /// <param name="msIn">
        /// Stores the recorded signal.
        /// </param>
        /// <param name="sweeps">
        /// Number of sweeps to output and record.
        /// </param>
        /// <param name="ch">
        /// Channel to playout.
        /// Stereo input and output.
        /// 0 = left play, right record.
        /// 1 = left record, right play.
        /// </param>
        /// <returns>
        /// The current segment number of the transfered data.
        /// </returns>
        public unsafe int Record_Play(int[] msStim, ref float[] msIn, int sweeps, int ch)
        {
            // This overload writes every recorded segment into one stack block and copies it out
            // to msIn afterwards, so msIn must hold no more than msStim.Length * sweeps values or
            // the copy reads past the block.
            int iRet = 0;
            count = 0;
            Num_Segments = sweeps;
			int[] silence = new int[msStim.Length];
			for (int i = 0; i < silence.Length; i++)
			{
				silence[i] = 0;
			}
            try
            {
                int[] sizeInOut = new int[Num_Segments];
                for (int i = 0; i < Num_Segments; i++)
                {
                    sizeInOut[i] = 8192;
                }

                unsafe
                {
                    // The block is on the stack, sized stimulus length times sweeps; with
                    // GetLatency's 16384-value stimulus and 5 sweeps that is 81920 ints, or
                    // 327,680 bytes of stack.
                    int* dstAry = stackalloc int[msStim.Length * sweeps];
                    fixed (int* pMsStim = &msStim[0]) // stimulus
                    {
                        fixed (int* pSilence = &silence[0])
                        {
                            // The output pointer list holds two entries per segment, one per
                            // channel. Entries whose parity equals ch point at the all-zero
                            // buffer, so with ch = 0 the even entries are silent and the odd
                            // entries carry the stimulus.
                            int*[] outPtrAry = new int*[Num_Segments * 2];
                            int*[] inPtrAry = new int*[Num_Segments];
							// Fixed so that recording does occur simultaneously.  For some reason.
							// Looking at the documentation only PlayBack should've needed to be fixed.
							// Interleaved the pointers to the recorded signals and stimulus.
                            for (int i = 0; i < (Num_Segments * 2); i++)
                            {
                               if (i % 2 == ch)
                                {
                                    outPtrAry[i] = pSilence;
                                }
                                else
                                {
                                    outPtrAry[i] = pMsStim;
                                }
                            }

                            for (int i = 0; i < Num_Segments; i++)
                            {
                                // Each segment's recording starts 8192 ints after the previous
                                // one, matching the fixed 8192 in sizeInOut, so stimulus and
                                // segment size have to agree with that constant.
                                inPtrAry[i] = &dstAry[i * 8192];
                            }

                            // OutBuffer is the stimulus 
                            // inBuffer is the recording from the inbuffer
                            int iret = 0;
                            try
                            {
                                iret = ARSC.ar_io_prepare(nDevice, inPtrAry, outPtrAry, sizeInOut, Num_Segments, 1);
                            }
                            catch (Exception e)
                            {
                                MessageBox.Show(e.Message);
                                iret = -99;
                            }
                            if (iret != 0)
                            {
                                throw new ARSC.ARSCException("Error on Prepare: " + iret.ToString(), null);
                            }
                            iret = ARSC.ar_io_start(nDevice);
                            if (iret != 0)
                            {
                                throw new ARSC.ARSCException("Error on Device Start: " + iret.ToString(), null);
                            }
                            int ReadSeg = 0;
                            do
                            {
                                try
                                {
                                    //Get the current Segment being Played
                                    iRet = ARSC.ar_io_cur_seg(nDevice);
									// Only a position from 1 to Num_Segments is remembered; a
									// negative or out-of-range reply ends the wait at the check
									// below.
									if ((iRet > 0) && (iRet <= Num_Segments))
                                    {
                                        ReadSeg = iRet;
                                    }
                                    if (iRet < 0 || iRet >= Num_Segments)
                                    {
										if (ReadSeg > Num_Segments)
											ReadSeg = Num_Segments;
                                        break;
                                    }
                                 }
                                catch (AccessViolationException)
                                {
                                    NumAVE++;
                                    return 0;
                                }
                            } while (true);

                            int stopRet = ARSC.ar_io_stop(nDevice);
                            if (stopRet < 0)
                            {
                                throw new ARSC.ARSCException("Error on Device Stop: " + stopRet.ToString(), null);
                            }
                        }
                    }
					// The copy turns the raw integer counts into floats unscaled; any conversion
					// to pascals is left to the caller.
					for (int i = 0; i < msIn.Length; i++)
					{
						msIn[i] = dstAry[i];
					}
				}
            }
            catch (ARSC.ARSCException aEx)
            {
                MessageBox.Show("ARSC Error: " + aEx.Message);
                return 0;
            }
            return iRet;
        }

        /// <summary>
        /// Transfers recorded data into the byte array byteIn.
        /// </summary>
        /// <param name="msStim">
        /// Stimulus MemoryStream to output and record
        /// </param>
        /// <param name="byteIn">
        /// Array that stores all the recorded bytes for all sweeps.
        /// </param>
        /// <param name="sweeps">
        /// Number of sweeps to output and record.
        /// </param>
        public unsafe int Record_Play(MemoryStream msStim, ref byte[] byteIn, int sweeps)
        {
            int iRet = 0;
            // This gives samples per channel: the byte length is divided by 4 bytes per sample and
            // by 2 channels.
            int nSamples = (int)(msStim.Length / SoundCard.BYTES_PER_SAMPLE / 2);
            Num_Segments = 1;
            Num_Sweeps = sweeps;
            // The delegate is kept in a field so the garbage collector cannot reclaim it while the
            // driver still holds it as a callback.
            fnIn = new ARSC.XferDelegate(InputTransfer);
            ARSC.ar_set_xfer_stdcall(nDevice, fnIn, null);
            try
            {
                nSamples /= Num_Segments;
                RecordedBuffer = new byte[nSamples * Num_Segments * SoundCard.BYTES_PER_SAMPLE * 2];
                int[] sizeInOut = new int[Num_Segments];
                for (int i = 0; i < Num_Segments; i++)
                {
                    sizeInOut[i] = nSamples;
                }
                fixed (byte* pStim = msStim.ToArray())
                {
                    // byteIn must have at least one element to be pinned, and it receives every
                    // sweep's recording.
                    fixed (byte* pByteIn = &byteIn[0])
                    {
                        int iret = 0;
                        try 
                        {
                            iret = ARSC.ar_io_prepare_vb_byte(nDevice, pByteIn, pStim, sizeInOut, Num_Segments, Num_Sweeps);
                        }
                        catch(Exception e)
                        {
                            MessageBox.Show(e.Message);
                            iret = -99;
                        }
                        if (iret != 0)
                        {
                            throw new ARSC.ARSCException("Error on Prepare", null);
                        }
                        Application.DoEvents();

                        iret = ARSC.ar_io_start(nDevice);
                        if (iret != 0)
                        {
                            throw new ARSC.ARSCException("Error on Device Start", null);
                        }

                        int ReadSeg = 0;
                        do
                        {
                            Application.DoEvents();
                            iRet = ARSC.ar_io_cur_seg(nDevice);
                            if (iRet > 0)
                            {
                                ReadSeg = iRet;
                            }
                        } while (iRet >= 0 && iRet < Num_Segments * Num_Sweeps);

                        if (ReadSeg > Num_Segments)
                            ReadSeg = Num_Segments;

                        iret = ARSC.ar_io_stop(nDevice);
                        if (iret < 0)
                        {
                            throw new ARSC.ARSCException("Error on Device Stop", null);
                        }
                    }
                }
            }
            catch (ARSC.ARSCException aEx)
            {
                MessageBox.Show("ARSC Error: " + aEx.Message);
                return 0;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                return 0;
            }
            return iRet;
        }

        /// <summary>
        /// Input Transfer Callback
        /// </summary>
        /// <param name="iSegmentJustPlayed">
        /// Segment just played.
        /// </param>
        private void InputTransfer(int iSegmentJustPlayed)
        {
            count++;
            // In C# the remainder keeps the sign of the dividend, so a negative segment number
            // gives a negative position and the method returns without re-registering.
            int iSegmentPosition = iSegmentJustPlayed % Num_Sweeps;
            if (iSegmentPosition < 0) // Last Segment
                return;
            
            // The transfer callback is registered again after every segment it handles.
            int iret = ARSC.ar_set_xfer_stdcall(nDevice, fnIn, null);
            if (iret < 0)
            {
                throw new ARSC.ARSCException("Error on Setting Xfer Function(s)", null);
            }
        }
        #endregion
    }
}
