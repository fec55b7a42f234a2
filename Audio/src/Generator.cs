/*
 * Reads WAV files of 16-, 24- or 32-bit samples into a memory stream of 32-bit integers, writes
 * left and right 32-bit integer streams out as 32-bit float or 24-bit PCM WAV files, and builds
 * test stimuli as int arrays. Reading puts all left samples in the output stream, followed by all
 * right samples. The 16-bit paths and the stereo 24- and 32-bit paths route channels by oEar and
 * write zeros for the unselected ear. Stimuli come from SigPro routines that fill float buffers
 * through fixed pointers; the results are scaled to int, and helpers measure RMS, attenuate in
 * decibels and set peak level. The sample rate is a static field shared by every instance. It
 * governs resampling of 16-bit input, the written headers and the band edges of the MLNoise
 * spectrum.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace Audio
{
    public class Generator
    {
        public enum Ears { Left=1, Right=2, Both=3 };     // Select which ears stimuli should go to.

        /// <summary>
        /// Full-scale positive values for 32-, 24- and 16-bit samples. Every ConvertXToY helper
        /// divides by the source maximum and multiplies by the target maximum, so full scale maps
        /// to full scale.
        /// </summary>
        public const int Max32 = 2147483647;
        private const int Max24 = 8388607;
        private const int Max16 = 32767;
        /// <summary>
        /// Static, so the constructors and SetSampleRate on any instance change the rate seen by
        /// all instances.
        /// </summary>
        static double SampleRate = 44100;
        /// <summary>
        /// Chooses which output channel gets audio during reading; the other channel gets zero
        /// samples. Mono 24- and 32-bit reading ignores it and fills both.
        /// </summary>
        public Ears oEar = Ears.Both;
        /// <summary>
        /// Freq1, Freq2 and deltaL are stored by MLNSettings and read only by MLNoiseStimulus. They
        /// hold the band edges in Hz and the level change across the band in dB, and stay 0 until
        /// MLNSettings is called.
        /// </summary>
        private double Freq1;
        private double Freq2;
        private double deltaL;

        /// <summary>
        /// Constructing any Generator resets the shared rate for all instances, here to 44100.
        /// </summary>
        public Generator()
        {
            SampleRate = 44100.0;
        }

        /// <summary>
        /// Overwrites the shared static rate with the given int.
        /// </summary>
        public Generator(int samprate)
        {
            SampleRate = samprate;
        }

        /// <summary>
        /// Converts the file to 32-bit integer samples in ms: left channel first, then right, each
        /// 4 bytes per sample. The right half begins at ms.Length / 2. Returns false for an
        /// unsupported bit depth, or after showing a message box for any exception. In the
        /// exception case ms may already hold partial data.
        /// </summary>
        public bool WaveFile(string Path, out MemoryStream ms)
        {
     
            ms = new MemoryStream();
            FileStream fs = null;
            try
            {
                // FileShare.None refuses other opens of the file while it is read.
                fs = new FileStream(Path, FileMode.Open, FileAccess.Read, FileShare.None);
                BinaryReader fp = new BinaryReader(fs);
                if (fp == null)
                {
                    fs.Close();
                    return false;
                }
                Wave.WAVEFORMATEX wfmt = new Wave.WAVEFORMATEX();
                // The header fields read here (format tag, channels, rate, block align, bits, data
                // length) steer the Read routines, which then read sample data from the reader's
                // current position.
                wfmt.SeekTo(fs);
                wfmt.Read(fp);

                long fLength = fp.BaseStream.Length;

                // An unsupported depth returns false silently; only exceptions produce a message
                // box.
                if (wfmt.wBitsPerSample == 16)
                {
                    Read16(wfmt, fp, ms);
                }
                else if (wfmt.wBitsPerSample == 24)
                {
                    Read24(wfmt, fp, ms);
                }
                else if (wfmt.wBitsPerSample == 32)
                {
                    Read32(wfmt, fp, ms);
                }
                else
                {
                    fs.Close();
                    return false;
                }
                fs.Close();
            }
            catch (Exception ex)
            {
                if (fs != null) fs.Close();
                MessageBox.Show("Unable to access wave file: " + Path + "  " + ex.Message);
                return false;
            } 
            return true;
        }

        /// <summary>
        /// Only 16-bit input is resampled to SampleRate, by repeating or dropping samples. Left
        /// output goes straight into ms, and right output is gathered in rms and appended
        /// afterwards.
        /// </summary>
        private void Read16(Wave.WAVEFORMATEX wfmt, BinaryReader rdr, MemoryStream ms)
        {
            BinaryWriter wtr = new BinaryWriter(ms);
            short nL, nR;
            int iL, iR;
            MemoryStream rms = new MemoryStream();
            BinaryWriter rwtr = new BinaryWriter(rms);

            if (wfmt.nChannels == 1)
            {
                // i counts bytes, so i / 2 is the source sample index. With 10 data bytes, five
                // samples are read.
                for (long i = 0; i < wfmt.dataLength; i += 2)
                {
                    nL = rdr.ReadInt16();
                    iL = Convert16To32(nL);
                    // Source sample k fills output samples k * ratio up to (k + 1) * ratio, ratio
                    // being SampleRate / nSamplesPerSec. At 44100 from 22050 each sample is written
                    // twice; at 44100 from 32000 (ratio 1.378) once or twice, keeping the
                    // duration. A source rate above SampleRate drops some samples.
                    for (long j = (long)(i / 2 * SampleRate / wfmt.nSamplesPerSec); j < (long)((i / 2 + 1) * SampleRate / wfmt.nSamplesPerSec); j++)
                    {
                        if (oEar == Ears.Left || oEar == Ears.Both)
                        {
                            wtr.Write(iL);
                        }
                        else
                        {
                            wtr.Write(0);
                        }
                        if (oEar == Ears.Right || oEar == Ears.Both)
                        {
                            rwtr.Write(iL);
                        }
                        else
                        {
                            rwtr.Write(0);
                        }
                    }
                }
            }
            else if (wfmt.nChannels == 2)
            {
                // A stereo frame is 4 bytes, left sample first, so i / 4 is the frame index.
                for (long i = 0; i < wfmt.dataLength; i += 4)
                {
                    nL = rdr.ReadInt16();
                    iL = Convert16To32(nL);
                    nR = rdr.ReadInt16();
                    iR = Convert16To32(nR);
                    {
                        for (long j = (long)(i / 4 * SampleRate / wfmt.nSamplesPerSec); j < (long)((i / 4 + 1) * SampleRate / wfmt.nSamplesPerSec); j++)
                        {
                            if (oEar == Ears.Left || oEar == Ears.Both)
                            {
                                wtr.Write(iL);
                            }
                            else
                            {
                                wtr.Write(0);
                            }
                            if (oEar == Ears.Right || oEar == Ears.Both)
                            {
                                rwtr.Write(iR);
                            }
                            else
                            {
                                rwtr.Write(0);
                            }
                        }
                    }
                }
            }
            // Appending the right buffer at the end keeps the left-then-right layout even if ms
            // was not empty.
            ms.Seek(0, SeekOrigin.End);
            ms.Write(rms.ToArray(), 0, (int)rms.Length);
        }

        /// <summary>
        /// Reads 24-bit samples without resampling, sign-extends 3-byte samples and scales them to
        /// 32-bit. Exceptions propagate to WaveFile.
        /// </summary>
        private void Read24(Wave.WAVEFORMATEX wfmt, BinaryReader rdr, MemoryStream ms)
        {
            try
            {
                BinaryWriter wtr = new BinaryWriter(ms);
                int iL = 0, iR;
                int Sign = 0;
                MemoryStream rms = new MemoryStream();
                BinaryWriter rwtr = new BinaryWriter(rms);
                if (wfmt.nChannels == 1)
                {
                    // i starts at 3, one frame in, so with 3-byte frames the loop runs one frame
                    // fewer than the data holds. With 9 data bytes, i takes 3 and 6, giving two of
                    // the three samples. As a result, no 4-byte read extends past the data's end.
                    for (int i = 3; i < wfmt.dataLength; i += wfmt.nBlockAlign)
                    {
                        if (wfmt.nBlockAlign == 4)
                        {
                            // Four-byte containers are taken whole, with no sign-extension step.
                            iL = rdr.ReadInt32();
                        }
                        else if (wfmt.nBlockAlign == 3)
                        {
                            // Reads 4 bytes and steps back one, so only the low three bytes count
                            // and the next read starts at the following sample.
                            iL = rdr.ReadInt32();
                            rdr.BaseStream.Position -= 1;
                            // Rebuilds the sign from bit 23. Bytes FF FF FF mask to 0x7FFFFF and
                            // give -(0x800000 - 0x7FFFFF) = -1. A value of 0x800000 masks to 0 and
                            // gives -8388608.
                            if ((iL & 0x800000) == 0x800000)
                            {
                                Sign = -1;
                            }
                            else
                            {
                                Sign = 1;
                            }
                            iL = iL & Max24;
                            if (Sign == -1)
                            {
                                iL = Sign * (0x800000 - iL);
                            }
                        }
                        // Scales 24-bit full scale 8388607 to Max32.
                        iL = Convert24To32(iL);
                        wtr.Write(iL);
                        // Mono input goes to both channels regardless of oEar.
                        rwtr.Write(iL);
                    }
                }
                else if (wfmt.nChannels == 2)
                {
                    int BlockAlign = wfmt.nBlockAlign;
                    // Starting at 6 also skips one frame. With 12 data bytes and 6-byte frames,
                    // only one of the two frames is read.
                    for (int i = 6; i < wfmt.dataLength; i += BlockAlign)
                    {
                        // When nBlockAlign is not 6, the 4 bytes read are used whole, without sign
                        // handling or stepping back.
                        iL = rdr.ReadInt32();
                        if (wfmt.nBlockAlign == 6)
                        {
                            rdr.BaseStream.Position -= 1;
                            if ((iL & 0x800000) == 0x800000)
                            {
                                Sign = -1;
                            }
                            else
                            {
                                Sign = 1;
                            }
                            iL = iL & Max24;
                            if (Sign == -1)
                            {
                                iL = Sign * (0x800000 - iL);
                            }
                        }
                        iL = Convert24To32(iL);
                        if (oEar == Ears.Both || oEar == Ears.Left)
                        {
                            wtr.Write(iL);
                        }
                        else
                        {
                            wtr.Write(0);
                        }
                        iR = rdr.ReadInt32();
                        if (wfmt.nBlockAlign == 6)
                        {
                            rdr.BaseStream.Position -= 1;
                            if ((iR & 0x800000) == 0x800000)
                            {
                                Sign = -1;
                            }
                            else
                            {
                                Sign = 1;
                            }
                            iR = iR & Max24;
                            if (Sign == -1)
                            {
                                iR = Sign * (0x800000 - iR);
                            }
                        }
                        iR = Convert24To32(iR);
                        if (oEar == Ears.Both || oEar == Ears.Right)
                        {
                            rwtr.Write(iR);
                        }
                        else
                        {
                            rwtr.Write(0);
                        }
                    }
                }
                ms.Seek(0, SeekOrigin.End);
                ms.Write(rms.ToArray(), 0, (int)rms.Length);
            }
            catch (Exception)
            {
                // WaveFile reports the error and returns false.
                throw;
            }
        }

        /// <summary>
        /// Reads 32-bit samples without resampling. Format tag 3 is read as IEEE float and scaled
        /// to int; any other tag is read as 32-bit integers.
        /// </summary>
        private void Read32(Wave.WAVEFORMATEX wfmt, BinaryReader rdr,MemoryStream ms)
        {
            try
            {
                BinaryWriter wtr = new BinaryWriter(ms);
                float fL, fR;
                int iL, iR;
                MemoryStream rms = new MemoryStream();
                BinaryWriter rwtr = new BinaryWriter(rms);
                if (wfmt.nChannels == 1)
                {
                    // Mono starts at 0 and reads every frame.
                    for (int i = 0; i < wfmt.dataLength; i += wfmt.nBlockAlign)
                    {
                        if (wfmt.wFormatTag == 3)
                        {
                            fL = rdr.ReadSingle();
                            // Format tag 3 is IEEE float; samples in -1..1 are scaled to full
                            // 32-bit range, in double so that exactly 1.0 gives Max32.
                            iL = (int)((double)Max32 * fL);
                        }
                        else
                        {
                            // Integer PCM is already at 32-bit scale and is copied unchanged.
                            iL = rdr.ReadInt32();
                        }
                        wtr.Write(iL);
                        // Mono input goes to both channels regardless of oEar.
                        rwtr.Write(iL);
                    }
                }
                else if (wfmt.nChannels == 2)
                {
                    // Stereo starts at 8, one 8-byte frame in, so 16 data bytes yield one frame.
                    for (int i = 8; i < wfmt.dataLength; i += wfmt.nBlockAlign)
                    {
                        if (wfmt.wFormatTag == 3)
                        {
                            fL = rdr.ReadSingle();
                            iL = (int)(((double)Max32) * fL);
                        }
                        else
                        {
                            iL = rdr.ReadInt32();
                        }
                        if (oEar == Ears.Both || oEar == Ears.Left)
                        {
                            wtr.Write(iL);
                        }
                        else
                        {
                            wtr.Write(0);
                        }
                        if (wfmt.wFormatTag == 3)
                        {
                            fR = rdr.ReadSingle();
                            iR = (int)(((double)Max32) * fR);
                        }
                        else
                        {
                            iR = rdr.ReadInt32();
                        }
                        if (oEar == Ears.Both || oEar == Ears.Right)
                        {
                            rwtr.Write(iR);
                        }
                        else
                        {
                            rwtr.Write(0);
                        }
                    }
                }
                ms.Seek(0, SeekOrigin.End);
                ms.Write(rms.ToArray(), 0, (int)rms.Length);
            }
            catch (Exception)
            {
                // WaveFile reports the error and returns false.
                throw;
            }
        }

        /// <summary>
        /// Bits of 24 write 24-bit PCM; any other value writes 32-bit float. Errors are shown in a
        /// message box and return false.
        /// </summary>
        public bool WriteWaveFile(System.IO.FileInfo f, MemoryStream msLeft, MemoryStream msRight, int Bits)
        {
            try
            {
                if (Bits == 24)
                {
                    Write24BitWave(f, msLeft, msRight);
                }
                else
                {
                    Write32BitWave(f, msLeft, msRight);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Interleaves left and right samples into a stereo IEEE-float WAV at SampleRate. Both
        /// input streams are rewound before and after, so callers can reuse them.
        /// </summary>
        private void Write32BitWave(System.IO.FileInfo f, MemoryStream msLeft, MemoryStream msRight)
        {
            msLeft.Seek(0, SeekOrigin.Begin);
            msRight.Seek(0, SeekOrigin.Begin);

            BinaryReader rleft = new BinaryReader(msLeft);
            BinaryReader rright = new BinaryReader(msRight);

            FileStream hFile;
            BinaryWriter wtr;

            hFile = new FileStream(f.FullName, FileMode.Create);
            wtr = new BinaryWriter(hFile);

            // Each 4-byte integer becomes a 4-byte float, so the data size is simply the sum of
            // the two stream lengths.
            double dataLength = msLeft.Length + msRight.Length;

            // RIFF CHUNK               12 bytes
            wtr.Write('R');         //ckID[0]     "RIFF"
            wtr.Write('I');         //ckID[1]
            wtr.Write('F');         //ckID[2]
            wtr.Write('F');         //ckID[3] 

            // 36 counts "WAVE" (4 bytes), the fmt chunk (8 + 16) and the data chunk header (8).
            // The RIFF size excludes the first 8 bytes.
            int filesize = 36 + (int)dataLength;
            wtr.Write(filesize);    //cksize      header size+ size of data chunk

            wtr.Write('W');         //WAVEID[0]   "WAVE"
            wtr.Write('A');         //WAVEID[1]
            wtr.Write('V');         //WAVEID[2]
            wtr.Write('E');         //WAVEID[3]

            // Format Chunk

            wtr.Write('f');         //ckID[0]  = "fmt "
            wtr.Write('m');         //ckID[1]
            wtr.Write('t');         //ckID[2]
            wtr.Write(' ');         //ckID[3]

            wtr.Write(16);          //cksize  = 16

            // Create wave format chunk
            Wave.WAVEFORMATEX wfmt = new Wave.WAVEFORMATEX();
            // At 44100 Hz, the block is 4 * 2 = 8 bytes and nAvgBytesPerSec is 352800.
            wfmt.nSamplesPerSec = (uint)SampleRate;
            wfmt.wBitsPerSample = 32;
            wfmt.nChannels = 2;
            wfmt.nBlockAlign = (ushort)(wfmt.wBitsPerSample / 8 * wfmt.nChannels);
            wfmt.nAvgBytesPerSec = wfmt.nBlockAlign * wfmt.nSamplesPerSec;

            wfmt.wFormatTag = 3; //IEEE float data

            wtr.Write(wfmt.wFormatTag);     //wFormatTag      = 3
            wtr.Write(wfmt.nChannels);      //nChannels       = 2
            wtr.Write(wfmt.nSamplesPerSec); //nSamplesPerSec  = SampleRate
            wtr.Write(wfmt.nAvgBytesPerSec);//nAvgBytesPerSec = nBlockAlign * nSamplesPerSec
            wtr.Write(wfmt.nBlockAlign);    //nBlockAlign     = 8
            wtr.Write(wfmt.wBitsPerSample); //wBitsPerSample  = 32

            wtr.Write('d');                  //ckID[0]  = "data"
            wtr.Write('a');                  //ckID[1]
            wtr.Write('t');                  //ckID[2]
            wtr.Write('a');                  //ckID[3]

            wtr.Write((int)dataLength);      //cksize = Data Length

            {
                int iLeft, iRight;
                float fLeft, fRight;
                // Every frame is written, as many bytes as the size in the header.
                int n = (int)(msLeft.Length / 4);
                // n comes from the left stream alone; the right stream is read n times too, so it
                // must hold at least as many samples.
                for (int i = 0; i < n; i++)
                {
                    iLeft = rleft.ReadInt32();
                    iRight = rright.ReadInt32();

                    // Divides by Max32, so Max32 becomes 1.0f and 0 stays 0.
                    fLeft = Convert32IntTo32IEEE(iLeft);
                    fRight = Convert32IntTo32IEEE(iRight);

                    wtr.Write(fLeft);
                    wtr.Write(fRight);
                }
            }
            hFile.Flush();
            hFile.Close();
            msLeft.Seek(0, SeekOrigin.Begin);
            msRight.Seek(0, SeekOrigin.Begin);
        }

        /// <summary>
        /// Interleaves left and right samples into a stereo 24-bit PCM WAV at SampleRate. Each
        /// 32-bit sample is rescaled and its low three bytes are kept. Both input streams are
        /// rewound before and after.
        /// </summary>
        private void Write24BitWave(System.IO.FileInfo f, MemoryStream msLeft, MemoryStream msRight)
        {
            msLeft.Seek(0, SeekOrigin.Begin);
            msRight.Seek(0, SeekOrigin.Begin);

            BinaryReader rleft = new BinaryReader(msLeft);
            BinaryReader rright = new BinaryReader(msRight);

            FileStream hFile = new FileStream(f.FullName, FileMode.Create);
            BinaryWriter wtr = new BinaryWriter(hFile);

            // Each 4-byte input sample becomes 3 bytes. Left and right streams of 400 bytes each
            // give 600 data bytes.
            double dataLength = (msLeft.Length * 0.75) + (msRight.Length * 0.75);

            // RIFF CHUNK               12 bytes
            wtr.Write('R');         //ckID[0]     "RIFF"
            wtr.Write('I');         //ckID[1]
            wtr.Write('F');         //ckID[2]
            wtr.Write('F');         //ckID[3] 

            int filesize = 36 + (int)dataLength;
            wtr.Write(filesize);    //cksize      header size+ size of data chunk

            wtr.Write('W');         //WAVEID[0]   "WAVE"
            wtr.Write('A');         //WAVEID[1]
            wtr.Write('V');         //WAVEID[2]
            wtr.Write('E');         //WAVEID[3]

            // Format Chunk

            wtr.Write('f');         //ckID[0]  = "fmt "
            wtr.Write('m');         //ckID[1]
            wtr.Write('t');         //ckID[2]
            wtr.Write(' ');         //ckID[3]

            wtr.Write(16);          //cksize  = 16 // PCM format only

            // Create wave format chunk
            Wave.WAVEFORMATEX wfmt = new Wave.WAVEFORMATEX();
            wfmt.nSamplesPerSec = (uint)SampleRate;
            wfmt.wBitsPerSample = 24;
            wfmt.nChannels = 2;
            // 24-bit stereo gives a 6-byte block and 264600 bytes per second at 44100 Hz.
            wfmt.nBlockAlign = (ushort)(wfmt.wBitsPerSample / 8 * wfmt.nChannels);
            wfmt.nAvgBytesPerSec = wfmt.nBlockAlign * wfmt.nSamplesPerSec;

            wfmt.wFormatTag = 1; //PCM data

            wtr.Write(wfmt.wFormatTag);     //wFormatTag      = 1
            wtr.Write(wfmt.nChannels);      //nChannels       = 2
            wtr.Write(wfmt.nSamplesPerSec); //nSamplesPerSec  = SampleRate
            wtr.Write(wfmt.nAvgBytesPerSec);//nAvgBytesPerSec = nBlockAlign * nSamplesPerSec
            wtr.Write(wfmt.nBlockAlign);    //nBlockAlign     = 6
            wtr.Write(wfmt.wBitsPerSample); //wBitsPerSample  = 24

            wtr.Write('d');                  //ckID[0]  = "data"
            wtr.Write('a');                  //ckID[1]
            wtr.Write('t');                  //ckID[2]
            wtr.Write('a');                  //ckID[3]

            wtr.Write((int)dataLength);      //cksize = Data Length

            {
                int iLeft, iRight;
                // Samples per channel; the last sample's stale top byte is cut off after the loop.
                int n = (int)(msLeft.Length / 4);
                for (int i = 0; i < n; i++)
                {
                    iLeft = rleft.ReadInt32();
                    iRight = rright.ReadInt32();

                    // After scaling, the value fits in signed 24 bits, so its low three
                    // little-endian bytes are its two's-complement 24-bit form.
                    iLeft = Convert32To24(iLeft);
                    iRight = Convert32To24(iRight);

                    wtr.Write(iLeft);  // 24 bits 
                    // Stepping back one byte lets the next write overwrite this int's top byte.
                    hFile.Position -= 1;

                    wtr.Write(iRight);
                    hFile.Position -= 1;
                }
            }
            // Two frames make four 4-byte writes that advance 3 bytes each. The file holds 12
            // sample bytes plus one stale byte, and SetLength cuts the stale byte off.
            hFile.SetLength(hFile.Position);
            hFile.Flush();
            hFile.Close();
            msLeft.Seek(0, SeekOrigin.Begin);
            msRight.Seek(0, SeekOrigin.Begin);
        }

        /// <summary>
        /// Writes a mono 24-bit PCM WAV at SampleRate from 32-bit samples. It builds the packed
        /// bytes in a separate buffer first and rewinds ms before and after.
        /// </summary>
        public void WriteMono24BitWave(System.IO.FileInfo f, MemoryStream ms)
        {
            ms.Seek(0, SeekOrigin.Begin);

            BinaryReader rdr = new BinaryReader(ms);

            FileStream hFile = new FileStream(f.FullName, FileMode.Create);
            BinaryWriter wtr = new BinaryWriter(hFile);

            double dataLength = (ms.Length * 0.75);

            // RIFF CHUNK               12 bytes
            wtr.Write('R');         //ckID[0]     "RIFF"
            wtr.Write('I');         //ckID[1]
            wtr.Write('F');         //ckID[2]
            wtr.Write('F');         //ckID[3] 

            int filesize = 36 + (int)dataLength;
            wtr.Write(filesize);    //cksize      header size+ size of data chunk

            wtr.Write('W');         //WAVEID[0]   "WAVE"
            wtr.Write('A');         //WAVEID[1]
            wtr.Write('V');         //WAVEID[2]
            wtr.Write('E');         //WAVEID[3]

            // Format Chunk

            wtr.Write('f');         //ckID[0]  = "fmt "
            wtr.Write('m');         //ckID[1]
            wtr.Write('t');         //ckID[2]
            wtr.Write(' ');         //ckID[3]

            wtr.Write(16);          //cksize  = 16 // PCM format only

            // Create wave format chunk
            Wave.WAVEFORMATEX wfmt = new Wave.WAVEFORMATEX();
            wfmt.nSamplesPerSec = (uint)SampleRate;
            wfmt.wBitsPerSample = 24;
            wfmt.nChannels = 1;
            wfmt.nBlockAlign = (ushort)(wfmt.wBitsPerSample / 8 * wfmt.nChannels);
            wfmt.nAvgBytesPerSec = wfmt.nBlockAlign * wfmt.nSamplesPerSec;

            wfmt.wFormatTag = 1; //PCM data

            wtr.Write(wfmt.wFormatTag);     //wFormatTag      = 1
            wtr.Write(wfmt.nChannels);      //nChannels       = 1
            wtr.Write(wfmt.nSamplesPerSec); //nSamplesPerSec  = SampleRate
            wtr.Write(wfmt.nAvgBytesPerSec);//nAvgBytesPerSec = nBlockAlign * nSamplesPerSec
            // Mono 24-bit gives a 3-byte block and 132300 bytes per second at 44100 Hz.
            wtr.Write(wfmt.nBlockAlign);    //nBlockAlign     = 3
            wtr.Write(wfmt.wBitsPerSample); //wBitsPerSample  = 24

            wtr.Write('d');                  //ckID[0]  = "data"
            wtr.Write('a');                  //ckID[1]
            wtr.Write('t');                  //ckID[2]
            wtr.Write('a');                  //ckID[3]

            wtr.Write((int)dataLength);      //cksize = Data Length
            int iData32, iData24;

            // One fewer sample than the stream holds is converted; padding after the loop makes up
            // the size.
            int n = (int)(ms.Length / 4 - 1);
            MemoryStream rms = new MemoryStream(n);
            BinaryWriter rwtr = new BinaryWriter(rms);

            for (int i = 0; i < n; i++)
            {
                iData32 = rdr.ReadInt32();

                iData24 = Convert32To24(iData32);

                rwtr.Write(iData24);  // 24 bits 
                // Steps back so the next sample overwrites the top byte. Position therefore marks
                // the end of the packed data.
                rms.Position -= 1;
            }
            // Copying only up to Position leaves out the last sample's stale top byte.
            wtr.Write(rms.GetBuffer(), 0, (int)rms.Position);

            rms.Flush();
            rms.Close();
            rwtr.Close();

            // The char is one zero byte under the writer's default UTF-8 encoding, and the short
            // adds two more. These 3 bytes stand where the unconverted last sample would go. From
            // a 400-byte stream, 99 samples give 297 bytes, plus 3 equals the 300 in the header.
            wtr.Write('\0');    // dummy for last 8 bits
            wtr.Write((short)0);

            hFile.Flush();
            hFile.Close();
            ms.Seek(0, SeekOrigin.Begin);
        }

        /// <summary>
        /// 32767 becomes 2147483647, and 16384 becomes 1073774592 after truncation toward zero.
        /// </summary>
        private static int Convert16To32(short n)
        {
            double val = (double)n / Max16;
            int rval = (int)(val * Max32);
            return rval;
        }

        /// <summary>
        /// The inverse of Convert16To32; the cast truncates toward zero.
        /// </summary>
        private static short Convert32To16(int n)
        {
            double val = (double)n / Max32;
            short rVal = (short)(val * Max16);
            return rVal;
        }

        /// <summary>
        /// 8388607 becomes Max32, and 0 stays 0.
        /// </summary>
        private static int Convert24To32(int n)
        {
            double val = (double)n / Max24;
            int rval = (int)(val * Max32);
            return rval;
        }

        /// <summary>
        /// 1073741824 (2^30) becomes 4194303 after truncation toward zero.
        /// </summary>
        private static int Convert32To24(int n)
        {
            double val = (double)n / Max32;
            int rVal = (int)(val * Max24);
            return rVal;
        }

        /// <summary>
        /// Maps the 32-bit range to roughly -1..1 as float; Max32 becomes 1.0f.
        /// </summary>
        private static float Convert32IntTo32IEEE(int n)
        {
            float rVal = (float)((double)n / Max32);
            return rVal;
        }

        /// <summary>
        /// The extra division by 2 reaches only half of 24-bit full scale: 32767 becomes 4194303.
        /// </summary>
        private static int Convert16To24(short n)
        {
            double val = (double)n / Max16;
            int rval = (int)(val * Max24 / 2);
            return rval;
        }

        /// <summary>
        /// Squares in double, so large int samples cannot overflow the sum. An empty array gives 0
        /// / 0, which is NaN.
        /// </summary>
        public double rms(int[] x)
        {
            double ar = 0;
            double d = 0;
            for (int i = 0; i < x.Length; i++)
            {
                d = x[i];
                ar = ar + d * d;
            }
            ar = Math.Sqrt(ar / x.Length);
            return ar;
        }

        /// <summary>
        /// Same computation for float samples; an empty array also gives NaN.
        /// </summary>
        public double rms(float[] x)
        {
            double ar = 0;
            double d = 0;
            for (int i = 0; i < x.Length; i++)
            {
                d = x[i];
                ar = ar + d * d;
            }
            ar = Math.Sqrt(ar / x.Length);
            return ar;
        }

        /// <summary>
        /// attn is in dB and the gain is 10^(-attn / 20). An attn of 6 gives about 0.501, so 1000
        /// becomes 501; a negative attn amplifies. Returns a new array and leaves x untouched.
        /// </summary>
        public int[] Attenuate(int[] x, int attn)
        {
            double[] buf = new double[x.Length];
            int[] outbuf = new int[x.Length];
          
            for (int i = 0; i < x.Length; i++)
            {
                buf[i] = x[i]*Math.Pow(10.0, (-1.0 * attn) / 20.0);
              
            }
            for (int i = 0; i < buf.Length; i++)
            {
                // The cast truncates toward zero.
                outbuf[i] = (int)buf[i];
            }
            return outbuf;
        }

        /// <summary>
        /// Scales in place so the largest absolute sample equals Level, and returns the same array.
        /// An all-zero array stays zero.
        /// </summary>
        public int[] SetPeakLevel(int[] arr, int Level )
        {
            double d;
            double dmax = 0;
            int n;
            for (n = 0; n < arr.Length; n++)
            {
                d = arr[n];
                if (d != 0)
                {
                    if (d != 0) d = Math.Abs(d);
                    
                    if (d > dmax) dmax = d;
                }  // if
            }  // for


            // A peak of 2000 with Level 1000 gives a factor of 0.5, so -2000 becomes -1000. A zero
            // factor leaves an all-zero array unchanged.
            double atn = dmax == 0 ? 0 : Level / dmax;
            for (int i = 0; i < arr.Length; i++) arr[i] = (int)(arr[i] * atn);
            return arr;
 
        }

        /// <summary>
        /// Returns the shared static rate, which any instance may have changed.
        /// </summary>
        public double GetSampleRate()
        {
            return SampleRate;
        }

        public void SetSampleRate(int samprate)
        {
            SampleRate = samprate;
        }

        /// <summary>
        /// Must precede MLNoiseStimulus to give it band edges in Hz and a level change in dB.
        /// </summary>
        public void MLNSettings(double f1, double f2, double dl)
        {
            Freq1 = f1;
            Freq2 = f2;
            deltaL = dl;
        }

        /// <summary>
        /// Builds one half-spectrum of nFFT bins with random phases and a magnitude that changes
        /// between Freq1 and Freq2 as a straight line on log-log axes. It is passed to
        /// SigPro.sp_crfft in place, and the first nPts values are scaled to int.
        /// </summary>
        public unsafe int[] MLNoiseStimulus(int nPts)
        {
            int nFFT;
            int[] x = new int[nPts];

            nFFT = nPts / 2;
            double dl;
            float[] xrf = new float[nFFT];
            float[] Sp = new float[nFFT];
            float[] SpCmplx = new float[nPts + 2];
            float twoPi = (float)(2.0f*Math.PI);
            float df;
            int idx1, idx2,i1,i2;
            float level1, levelN;
            double f1, f2,top,bottom,exp,slope,scale,f;
            double Fs = GetSampleRate();
            f1 = Freq1;
            f2 = Freq2;
            dl = deltaL;
            level1 = 1.0f;
            // deltaL is in dB, so a dl of 20 gives a top level of 10 against the base level of 1.
            levelN = (float) Math.Pow(10.0f,dl / 20.0f);
            unsafe
            {
                // Fills xrf with nFFT random values from the same seed, 10, on every call. Each
                // value is later multiplied by 2π to become a bin's phase.
                fixed (float* xrfx = &xrf[0])
                {
                    ulong seed = 10;
                    SigPro.sp_randseed(seed);
                    SigPro.sp_rand(xrfx, nFFT);
                }
                
            }
            
            // Bin i sits at i / nFFT * Fs / 2 Hz. With nPts 8192, Fs 44100 and f1 1000: 8192 *
            // 1000 / 44100 = 185.76, which gives idx1 186 at about 1001 Hz.
            idx1 = (int)(2.0 * nFFT * f1 / Fs) + 1;
            idx2 = (int)(2.0 * nFFT * f2 / Fs) + 1;

            top = Math.Log10(f1);
            bottom = Math.Log10(f2);
            exp = Math.Log10(level1);
            scale = Math.Log10(levelN);
            // The slope is dB change over log-frequency span, and scale equals level1 / f1^slope,
            // so the curve passes through level1 at f1 and levelN at f2. With f1 1000, f2 10000
            // and dl 20, the slope is 1 and scale is 0.001, so 5000 Hz gets 5.
            slope = (scale - exp) / (bottom - top);
            scale = Math.Pow(10.0, (-top) * slope + exp);

            for (int i = 0; i < idx1; i++)
            {
                Sp[i] = level1;
            }
            for (int i = idx2; i < nFFT; i++)
            {
                Sp[i] = levelN;
            }
            for (int i = idx1; i < idx2; i++)
            {
                f = (double)i / nFFT * Fs / 2;
                Sp[i] = (float)(scale * Math.Pow(f, slope));
            }
            // Real and imaginary parts are interleaved, one pair per bin. DC and the last pair
            // (index nPts) are zeroed, and their imaginary parts keep the array default of 0.
            SpCmplx[0] = 0.0f;
            for (int i = 1; i < nFFT; i++)
            {
                i1 = i * 2;
                i2 = i1 + 1;
                df = twoPi * xrf[i];
                SpCmplx[i1] = Sp[i] * (float)Math.Cos(df);
                SpCmplx[i2] = Sp[i] * (float)Math.Sin(df);
            }
            SpCmplx[nPts] = 0.0f;
            unsafe
            {
                fixed (float* ptr = &SpCmplx[0])
                {
                    // The transform works in place on the interleaved buffer; its first nPts
                    // floats are then taken as time samples.
                    SigPro.sp_crfft(ptr, nPts);
                }
            }
            for (int i = 0; i < nPts; i++)
            {
                // Multiplies by 2^31 to move float values toward the 32-bit integer range before
                // truncating to int.
                SpCmplx[i] = SpCmplx[i] * (float)(Math.Pow(2,31));  
            }
            for (int i = 0; i < nPts; i++)
            {
                x[i] = (int)SpCmplx[i];
            }
            
            return x;
        }

        /// <summary>
        /// Fills nPts values from SigPro.sp_randflat with the fixed seed 10, scales them by 2^31
        /// and truncates to int. An nPts of 0 makes &amp;xf[0] throw IndexOutOfRangeException.
        /// </summary>
        public unsafe int[] NoiseStimulus(int nPts)
        {
            int[] x = new int[nPts];
            float[] xf = new float[nPts];
            
            fixed (float* ptr = &xf[0])
            {
                ulong seed = 10;
                SigPro.sp_randseed(seed);
                SigPro.sp_randflat(ptr, nPts);
            }
            for (int i = 0; i < nPts; i++)
            {
                xf[i] = xf[i] * (float)(Math.Pow(2, 31));
            }
            for (int i = 0; i < nPts; i++)
            {
                x[i] = (int)xf[i];
            }
            return x;

        }

        /// <summary>
        /// Fills nPts values from SigPro.sp_chirp, scales them by 2^31 and truncates to int.
        /// </summary>
        public unsafe int[] ChirpStimulus(int nPts)
        {
            int[] x = new int[nPts];
            float[] xf = new float[nPts];
            
            fixed (float* ptr = &xf[0])
            {
                SigPro.sp_chirp(ptr, nPts);
            }
            for (int i = 0; i < nPts; i++)
            {
                xf[i] = xf[i] * (float)(Math.Pow(2, 31));
            }
            for (int i = 0; i < nPts; i++)
            {
                x[i] = (int)xf[i];
            }
            return x;

        }

        /// <summary>
        /// Multiplies a window from SigPro.sp_window by a cosine of amplitude 10000 that starts at
        /// full value (cos 0 = 1). Samples past winLen stay zero.
        /// </summary>
        public unsafe int[] ToneBurst(int nPts, double sampRate, double freq, double toneDuration, int polarity, int windowType)
        {
            int winLen;
            int[] x = new int[nPts];
            float[] xf = new float[nPts];
            double arg;
            float cs;

            // toneDuration is in milliseconds: 40 ms at 48000 Hz gives 1920 samples, or nPts when
            // fewer.
            winLen =  Math.Min(nPts, (int)Math.Round(toneDuration * sampRate / 1000.0));
            // create window
            fixed (float* ptr = &xf[0])
            {
                SigPro.sp_window(ptr, winLen, windowType);
            }
          
            // create sinusoid and multiply by window
            arg = 2 * Math.PI * freq / sampRate;
            for (int i = 0; i < winLen; i++)
            {
                cs = (float)Math.Cos(i*arg);
                xf[i] = xf[i] * (cs * 10000);
            }
            // apply polarity
            for (int i = 0; i < winLen; i++)
            {
                // Polarity multiplies after truncation, so -1 inverts the burst exactly.
                x[i] = polarity * (int)xf[i];
            }
            return x;
        }

        /// <summary>
        /// StimType 0 is flat noise, 1 a chirp, 2 shaped noise from MLNSettings and 3 a tone burst.
        /// Any other value returns nPts zeros.
        /// </summary>
        public int[] GetStimulus(int StimType, int nPts)
        {
            int[] x = new int[nPts];
            if (StimType == 0)
            {
                x = NoiseStimulus(nPts);
            }
            else if (StimType == 1)
            {
                x = ChirpStimulus(nPts);
            }
            else if (StimType == 2)
            {
                x = MLNoiseStimulus(nPts);
            }
            else if (StimType == 3)
            {
                // These values are fixed here and do not follow SampleRate. A 40 ms burst at 48000
                // Hz is 1920 samples, or nPts if that is smaller.
                double sampRate = 48000;
                double freq = 2000;
                double duration = 40;
                int polarity = -1;
                int windowType = 4;
                x = ToneBurst(nPts, sampRate, freq, duration, polarity, windowType);
            }
            return x;
        }

    } // end class
    
} // end namespace Audio
