// Stand-in for Unity's audio decoding: WAV (PCM 8/16/24/32-bit, IEEE float) and OGG Vorbis (NVorbis)
// into interleaved float samples.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    internal sealed class DecodedAudio
    {
        public float[] Samples;
        public int Channels;
        public int SampleRate;
    }

    internal static class AudioFileDecoder
    {
        // By content (RIFF or OggS), else OGG by the path's extension; null if it does not decode.
        public static DecodedAudio Decode(byte[] bytes, string path)
        {
            if (bytes == null || bytes.Length < 12) return null;
            try
            {
                string magic = Encoding.ASCII.GetString(bytes, 0, 4);
                if (magic == "RIFF") return DecodeWav(bytes);
                // Anything else, such as MP3 or AIFF, which Unity can load, gives null here.
                if (magic == "OggS" || Path.GetExtension(path ?? "").ToLowerInvariant() == ".ogg") return DecodeOgg(bytes);
            }
            catch (Exception)
            {
            }
            return null;
        }

        public static DecodedAudio DecodeFile(string path)
        {
            byte[] bytes;
            try
            {
                bytes = File.ReadAllBytes(path);
            }
            catch (Exception)
            {
                return null;
            }
            return Decode(bytes, path);
        }

        static DecodedAudio DecodeWav(byte[] bytes)
        {
            if (Encoding.ASCII.GetString(bytes, 8, 4) != "WAVE") return null;
            int format = -1, channels = 0, rate = 0, bits = 0, blockAlign = 0;
            int pos = 12;
            while (pos + 8 <= bytes.Length)
            {
                string id = Encoding.ASCII.GetString(bytes, pos, 4);
                long size = Math.Min(BitConverter.ToUInt32(bytes, pos + 4), bytes.Length - (pos + 8));
                int body = pos + 8;
                if (id == "fmt " && size >= 16)
                {
                    format = BitConverter.ToUInt16(bytes, body);
                    channels = BitConverter.ToUInt16(bytes, body + 2);
                    rate = BitConverter.ToInt32(bytes, body + 4);
                    blockAlign = BitConverter.ToUInt16(bytes, body + 12);
                    bits = BitConverter.ToUInt16(bytes, body + 14);
                    // WAVE_FORMAT_EXTENSIBLE: the real format is the first two bytes of the sub-format GUID.
                    if (format == 0xFFFE && size >= 26) format = BitConverter.ToUInt16(bytes, body + 24);
                }
                else if (id == "data")
                {
                    if (format < 0 || channels <= 0 || rate <= 0) return null;
                    return ConvertPcm(bytes, body, (int)size, format, channels, rate, bits, blockAlign);
                }
                pos = body + (int)size + (int)(size & 1);
            }
            return null;
        }

        static DecodedAudio ConvertPcm(byte[] b, int offset, int size, int format, int channels, int rate, int bits, int blockAlign)
        {
            int bytesPer = bits / 8;
            if (bytesPer <= 0 || bits % 8 != 0) return null;
            if (blockAlign < bytesPer * channels) blockAlign = bytesPer * channels;
            int frames = size / blockAlign;
            if (frames == 0) return null;
            var samples = new float[(long)frames * channels];
            for (int f = 0; f < frames; f++)
            {
                for (int c = 0; c < channels; c++) samples[f * channels + c] = ReadSample(b, offset + f * blockAlign + c * bytesPer, format, bits);
            }
            return new DecodedAudio { Samples = samples, Channels = channels, SampleRate = rate };
        }

        static float ReadSample(byte[] b, int p, int format, int bits)
        {
            if (format == 3 && bits == 32) return BitConverter.ToSingle(b, p);
            if (format == 3 && bits == 64) return (float)BitConverter.ToDouble(b, p);
            if (format == 1 && bits == 8) return (b[p] - 128) / 128f;
            if (format == 1 && bits == 16) return BitConverter.ToInt16(b, p) / 32768f;
            if (format == 1 && bits == 24) return ((b[p] | (b[p + 1] << 8) | (b[p + 2] << 16)) << 8 >> 8) / 8388608f;
            if (format == 1 && bits == 32) return (float)(BitConverter.ToInt32(b, p) / 2147483648.0);
            throw new InvalidDataException("unsupported WAV format " + format + " of " + bits + " bits");
        }

        static DecodedAudio DecodeOgg(byte[] bytes)
        {
            using (var reader = new NVorbis.VorbisReader(new MemoryStream(bytes), true))
            {
                int channels = reader.Channels;
                int rate = reader.SampleRate;
                if (channels <= 0 || rate <= 0) return null;
                var all = new List<float>();
                var buffer = new float[channels * 4096];
                int read;
                while ((read = reader.ReadSamples(buffer, 0, buffer.Length)) > 0)
                {
                    all.AddRange(new ArraySegment<float>(buffer, 0, read));
                }
                if (all.Count == 0) return null;
                int whole = all.Count - all.Count % channels;
                return new DecodedAudio { Samples = all.GetRange(0, whole).ToArray(), Channels = channels, SampleRate = rate };
            }
        }
    }
}
