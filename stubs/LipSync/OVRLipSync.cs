// Stand-in for Oculus LipSync's OVRLipSync: the 15-viseme Frame and a plain viseme estimate of its
// own from the audio handed to ProcessFrame: loudness (RMS) sets how far the mouth opens (silence
// gives sil = 1); the zero-crossing rate sorts the sound into fricatives (high) or vowels, and the
// vowels from rounded (oh, ou: low) over open (aa) to spread (E, ih: higher); a sudden onset adds PP.
using System;
using System.Collections.Generic;

public class OVRLipSync
{
    public enum Result
    {
        Success = 0,
        InvalidParam = -2202
    }

    public enum Viseme
    {
        sil, PP, FF, TH, DD, kk, CH, SS, nn, RR, aa, E, ih, oh, ou
    }

    public const int VisemeCount = 15;

    [Serializable]
    public class Frame
    {
        public float[] Visemes = new float[VisemeCount];

        public void Reset()
        {
            Array.Clear(Visemes, 0, VisemeCount);
        }
    }

    sealed class Context
    {
        public int sampleRate;
        public float lastOpen;
    }

    // Below this RMS (about -50 dBFS) the buffer counts as silence; at -10 dBFS the mouth is fully open.
    const float SilentDb = -50f;
    const float LoudDb = -10f;

    static readonly Dictionary<uint, Context> contexts = new Dictionary<uint, Context>();
    static uint nextContext = 1;

    /// <summary>Makes a context for audio at sampleRate frames a second (0: 48000).</summary>
    public static Result CreateContext(ref uint context, int sampleRate = 0)
    {
        if (sampleRate < 0) return Result.InvalidParam;
        context = nextContext++;
        contexts[context] = new Context { sampleRate = sampleRate > 0 ? sampleRate : 48000 };
        return Result.Success;
    }

    public static Result DestroyContext(uint context)
    {
        return contexts.Remove(context) ? Result.Success : Result.InvalidParam;
    }

    /// <summary>
    /// Estimates the visemes of one buffer of interleaved samples (stereo: two channels, else mono)
    /// into frame. Visemes sum to 1: sil = 1 - openness, the rest share openness.
    /// </summary>
    public static Result ProcessFrame(uint context, float[] audioBuffer, Frame frame, bool stereo = true)
    {
        Context ctx;
        if (!contexts.TryGetValue(context, out ctx) || audioBuffer == null || frame == null) return Result.InvalidParam;

        int step = stereo ? 2 : 1;
        int count = audioBuffer.Length / step;
        double energy = 0;
        int crossings = 0;
        float previous = 0f;
        for (int i = 0; i < count; i++)
        {
            float x = stereo ? (audioBuffer[2 * i] + audioBuffer[2 * i + 1]) * 0.5f : audioBuffer[i];
            energy += x * x;
            if (i > 0 && (x >= 0f) != (previous >= 0f)) crossings++;
            previous = x;
        }
        float rms = count > 0 ? (float)Math.Sqrt(energy / count) : 0f;
        float db = rms > 0f ? 20f * (float)Math.Log10(rms) : -200f;
        float open = Clamp01((db - SilentDb) / (LoudDb - SilentDb));
        // A zero crossing twice a period: crossings / 2 per buffer duration gives a dominant frequency.
        float hz = count > 1 ? crossings * 0.5f * ctx.sampleRate / (count - 1) : 0f;

        float[] v = frame.Visemes;
        Array.Clear(v, 0, VisemeCount);
        float onset = Clamp01((open - ctx.lastOpen) * 2f) * open;
        float hiss = SmoothStep(1800f, 4500f, hz);
        float fricative = (open - onset) * hiss;
        float voiced = (open - onset) * (1f - hiss);

        v[(int)Viseme.PP] = onset;
        // Fricatives: broader hiss (FF, TH) below sharp hiss (SS, CH).
        float sharp = SmoothStep(3000f, 6000f, hz);
        v[(int)Viseme.FF] = fricative * (1f - sharp) * 0.6f;
        v[(int)Viseme.TH] = fricative * (1f - sharp) * 0.4f;
        v[(int)Viseme.SS] = fricative * sharp * 0.6f;
        v[(int)Viseme.CH] = fricative * sharp * 0.4f;
        // Vowels by the dominant frequency, each a triangle around its centre.
        float[] centres = { 250f, 500f, 850f, 1300f, 1800f };
        Viseme[] vowels = { Viseme.ou, Viseme.oh, Viseme.aa, Viseme.E, Viseme.ih };
        float clamped = Math.Min(Math.Max(hz, centres[0]), centres[centres.Length - 1]);
        for (int k = 0; k < vowels.Length; k++)
        {
            float left = k > 0 ? centres[k - 1] : centres[k] - 1f;
            float right = k < centres.Length - 1 ? centres[k + 1] : centres[k] + 1f;
            float w = clamped <= centres[k]
                ? Clamp01((clamped - left) / (centres[k] - left))
                : Clamp01((right - clamped) / (right - centres[k]));
            v[(int)vowels[k]] = voiced * w;
        }
        v[(int)Viseme.sil] = 1f - open;
        ctx.lastOpen = open;
        return Result.Success;
    }

    static float Clamp01(float x)
    {
        return x < 0f ? 0f : x > 1f ? 1f : x;
    }

    static float SmoothStep(float from, float to, float x)
    {
        float t = Clamp01((x - from) / (to - from));
        return t * t * (3f - 2f * t);
    }
}
