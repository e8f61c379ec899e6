// Stand-in plumbing for UnityEngine.AudioClip (Unity engine): makes a clip from audio file bytes (downloads, bundles,
// Resources) without decoding sound; the clip's length is read from the file's headers (WAV format and data chunks,
// the MP3 frame header's bit rate, the last Ogg page's granule position). Data that is none of these gives a clip
// whose load state is Failed, as Unity reports for audio it cannot decode.
using System;
using System.Text;

namespace UnityEngine
{
    internal static class AudioClipData
    {
        public static AudioClip Create(string name, byte[] data)
        {
            var clip = new AudioClip { name = name };
            // Unity decodes by import settings or by the requested AudioType; here the format is
            // guessed from the bytes, tried as WAV, then Ogg, then MP3.
            var info = Wav(data) ?? Ogg(data) ?? Mp3(data);
            if (info == null)
            {
                clip.loadState = AudioDataLoadState.Failed;
                return clip;
            }
            clip.frequency = info.Value.frequency;
            clip.channels = info.Value.channels;
            clip.samples = (int)Math.Min(int.MaxValue, info.Value.samples);
            return clip;
        }

        static bool Tag(byte[] d, int at, string tag) =>
            d.Length >= at + tag.Length && Encoding.ASCII.GetString(d, at, tag.Length) == tag;

        static (int frequency, int channels, long samples)? Wav(byte[] d)
        {
            if (!Tag(d, 0, "RIFF") || !Tag(d, 8, "WAVE")) return null;
            int channels = 0, rate = 0, bits = 0;
            for (int at = 12; at + 8 <= d.Length;)
            {
                int size = BitConverter.ToInt32(d, at + 4);
                if (Tag(d, at, "fmt ") && at + 24 <= d.Length)
                {
                    channels = BitConverter.ToInt16(d, at + 10);
                    rate = BitConverter.ToInt32(d, at + 12);
                    bits = BitConverter.ToInt16(d, at + 22);
                }
                else if (Tag(d, at, "data") && channels > 0 && bits > 0)
                {
                    long bytes = Math.Min(size, d.Length - at - 8);
                    return (rate, channels, bytes / (channels * (bits / 8)));
                }
                if (size < 0) break;
                at += 8 + size + (size & 1);
            }
            return null;
        }

        static (int frequency, int channels, long samples)? Ogg(byte[] d)
        {
            if (!Tag(d, 0, "OggS")) return null;
            int id = IndexOf(d, "\u0001vorbis", 0);
            if (id < 0 || id + 16 > d.Length) return null;
            int channels = d[id + 11];
            int rate = BitConverter.ToInt32(d, id + 12);
            for (int at = d.Length - 14; at >= 0; at--)
                if (Tag(d, at, "OggS")) return (rate, channels, BitConverter.ToInt64(d, at + 6));
            return null;
        }

        static readonly int[] mpeg1Rates = { 0, 32, 40, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256, 320 };
        static readonly int[] mpeg2Rates = { 0, 8, 16, 24, 32, 40, 48, 56, 64, 80, 96, 112, 128, 144, 160 };
        static readonly int[] sampleRates = { 44100, 48000, 32000 };

        // Constant bit rate estimate from the first Layer III frame header (after any ID3v2 tag).
        static (int frequency, int channels, long samples)? Mp3(byte[] d)
        {
            int start = 0;
            if (Tag(d, 0, "ID3") && d.Length > 10)
                start = 10 + ((d[6] & 0x7f) << 21 | (d[7] & 0x7f) << 14 | (d[8] & 0x7f) << 7 | (d[9] & 0x7f));
            for (int at = start; at + 4 <= d.Length; at++)
            {
                if (d[at] != 0xFF || (d[at + 1] & 0xE0) != 0xE0) continue;
                int version = (d[at + 1] >> 3) & 3, layer = (d[at + 1] >> 1) & 3;
                int rateIndex = d[at + 2] >> 4, freqIndex = (d[at + 2] >> 2) & 3;
                if (version == 1 || layer != 1 || rateIndex == 0 || rateIndex == 15 || freqIndex == 3) continue;
                int kbps = (version == 3 ? mpeg1Rates : mpeg2Rates)[rateIndex];
                int frequency = sampleRates[freqIndex] >> (version == 3 ? 0 : version == 2 ? 1 : 2);
                int channels = (d[at + 3] >> 6) == 3 ? 1 : 2;
                double seconds = (d.Length - at) * 8.0 / (kbps * 1000.0);
                return (frequency, channels, (long)(seconds * frequency));
            }
            return null;
        }

        static int IndexOf(byte[] d, string text, int from)
        {
            var pattern = Encoding.ASCII.GetBytes(text);
            for (int i = from; i + pattern.Length <= d.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && d[i + j] == pattern[j]) j++;
                if (j == pattern.Length) return i;
            }
            return -1;
        }
    }
}
