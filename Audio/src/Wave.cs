using System;
using System.IO;
using System.Text;

namespace Audio
{
    public class Wave
    {
        /// <summary>
        /// The format fields of a WAV file's "fmt " chunk, and the size in bytes of its "data"
        /// chunk.
        /// </summary>
        public class WAVEFORMATEX
        {
            public ushort wFormatTag;
            public ushort nChannels;
            public uint nSamplesPerSec;
            public uint nAvgBytesPerSec;
            public ushort nBlockAlign;
            public ushort wBitsPerSample;
            public uint dataLength;

            /// <summary>
            /// Puts the stream at the "fmt " chunk; throws if it is not a RIFF/WAVE file.
            /// </summary>
            public void SeekTo(FileStream fs)
            {
                BinaryReader rdr = new BinaryReader(fs);
                fs.Seek(0, SeekOrigin.Begin);
                if (ReadId(rdr) != "RIFF")
                {
                    throw new InvalidDataException("Not a RIFF file");
                }
                rdr.ReadUInt32();
                if (ReadId(rdr) != "WAVE")
                {
                    throw new InvalidDataException("Not a WAVE file");
                }
                FindChunk(rdr, "fmt ");
                fs.Seek(-8, SeekOrigin.Current);
            }

            /// <summary>
            /// Reads the format fields, then leaves the reader at the first sample of the "data"
            /// chunk.
            /// </summary>
            public void Read(BinaryReader rdr)
            {
                uint size = FindChunk(rdr, "fmt ");
                long next = rdr.BaseStream.Position + size + (size & 1);
                wFormatTag = rdr.ReadUInt16();
                nChannels = rdr.ReadUInt16();
                nSamplesPerSec = rdr.ReadUInt32();
                nAvgBytesPerSec = rdr.ReadUInt32();
                nBlockAlign = rdr.ReadUInt16();
                wBitsPerSample = rdr.ReadUInt16();
                rdr.BaseStream.Seek(next, SeekOrigin.Begin);
                dataLength = FindChunk(rdr, "data");
            }

            private static string ReadId(BinaryReader rdr)
            {
                return Encoding.ASCII.GetString(rdr.ReadBytes(4));
            }

            // Skips chunks until the one named id, and returns its size with the reader at its
            // first byte.
            private static uint FindChunk(BinaryReader rdr, string id)
            {
                while (true)
                {
                    string ckID = ReadId(rdr);
                    uint size = rdr.ReadUInt32();
                    if (ckID == id)
                    {
                        return size;
                    }
                    rdr.BaseStream.Seek(size + (size & 1), SeekOrigin.Current);
                }
            }
        }
    }
}
