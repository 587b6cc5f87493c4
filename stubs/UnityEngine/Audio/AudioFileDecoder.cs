// Stand-in for Unity's audio importer at run time: decodes WAV (PCM 8/16/24/32-bit, IEEE float)
// with a small RIFF reader and OGG Vorbis with NVorbis into interleaved float samples.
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
        /// <summary>Decodes by content (RIFF/WAVE or OggS), falling back to the type; null if it does not decode.</summary>
        public static DecodedAudio Decode(byte[] bytes, AudioType type)
        {
            if (bytes == null || bytes.Length < 12) return null;
            try
            {
                string magic = Encoding.ASCII.GetString(bytes, 0, 4);
                if (magic == "RIFF" || (magic != "OggS" && type == AudioType.WAV)) return DecodeWav(bytes);
                if (magic == "OggS" || type == AudioType.OGGVORBIS) return DecodeOgg(bytes);
            }
            catch (Exception)
            {
            }
            return null;
        }

        static DecodedAudio DecodeWav(byte[] bytes)
        {
            if (Encoding.ASCII.GetString(bytes, 0, 4) != "RIFF" || Encoding.ASCII.GetString(bytes, 8, 4) != "WAVE") return null;
            int format = -1, channels = 0, rate = 0, bits = 0, blockAlign = 0;
            int pos = 12;
            while (pos + 8 <= bytes.Length)
            {
                string id = Encoding.ASCII.GetString(bytes, pos, 4);
                long size = BitConverter.ToUInt32(bytes, pos + 4);
                int body = pos + 8;
                long available = bytes.Length - body;
                if (size > available) size = available;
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
                for (int c = 0; c < channels; c++)
                {
                    int p = offset + f * blockAlign + c * bytesPer;
                    samples[f * channels + c] = ReadSample(b, p, format, bits);
                }
            }
            return new DecodedAudio { Samples = samples, Channels = channels, SampleRate = rate };
        }

        static float ReadSample(byte[] b, int p, int format, int bits)
        {
            if (format == 3)
            {
                if (bits == 32) return BitConverter.ToSingle(b, p);
                if (bits == 64) return (float)BitConverter.ToDouble(b, p);
                throw new InvalidDataException("unsupported float width " + bits);
            }
            if (format != 1) throw new InvalidDataException("unsupported WAV format " + format);
            switch (bits)
            {
                case 8:
                    return (b[p] - 128) / 128f;
                case 16:
                    return BitConverter.ToInt16(b, p) / 32768f;
                case 24:
                    return ((b[p] | (b[p + 1] << 8) | (b[p + 2] << 16)) << 8 >> 8) / 8388608f;
                case 32:
                    return (float)(BitConverter.ToInt32(b, p) / 2147483648.0);
                default:
                    throw new InvalidDataException("unsupported PCM width " + bits);
            }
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
                    for (int i = 0; i < read; i++) all.Add(buffer[i]);
                }
                if (all.Count == 0) return null;
                int whole = all.Count - all.Count % channels;
                return new DecodedAudio { Samples = all.GetRange(0, whole).ToArray(), Channels = channels, SampleRate = rate };
            }
        }

        /// <summary>Decodes a WAV or OGG file from disk; null if it cannot be read or decoded.</summary>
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
            return Decode(bytes, TypeFromExtension(path));
        }

        public static AudioType TypeFromExtension(string path)
        {
            string ext = Path.GetExtension(path ?? "").ToLowerInvariant();
            if (ext == ".wav") return AudioType.WAV;
            if (ext == ".ogg") return AudioType.OGGVORBIS;
            if (ext == ".mp3") return AudioType.MPEG;
            return AudioType.UNKNOWN;
        }
    }
}
