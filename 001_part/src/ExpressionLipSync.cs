using System.Collections.Generic;
using UnityEngine;
using VRM;

/// <summary>
/// Lip sync settings of the avatar: the blend shape key each of the 15 Oculus visemes drives
/// through the avatar's blend shape proxy, how much the visemes are smoothed, and how much the
/// input is amplified. The audio is what the AudioSource beside it plays: a file or the microphone.
/// </summary>
public class ExpressionLipSync : MonoBehaviour
{
    /// <summary>
    /// Set by LoadAvatar to the loaded avatar's proxy.
    /// </summary>
    public VRMBlendShapeProxy blendShapeProxy;

    /// <summary>
    /// Indexed in OVRLipSync viseme order (sil, PP, FF, TH, DD, kk, CH, SS, nn, RR, aa, E, ih, oh,
    /// ou). By default the five vowels drive the VRM vowel presets and the other visemes drive
    /// nothing; LoadAvatar replaces the array for asset bundle avatars.
    /// </summary>
    public BlendShapeKey[] visemeKeys = DefaultVisemeKeys();

    public float amplification = 1.0f;

    [SerializeField] private int smoothAmount = 70;

    /// <summary>
    /// Smoothing of the viseme weights from 1 (none) to 100; values outside are clamped.
    /// </summary>
    public int SmoothAmount
    {
        get
        {
            return smoothAmount;
        }
        set
        {
            smoothAmount = Mathf.Clamp(value, 1, 100);
        }
    }

    private uint context;
    private readonly OVRLipSync.Frame frame = new OVRLipSync.Frame();
    private readonly float[] weights = new float[OVRLipSync.VisemeCount];
    private bool heard;

    private void Awake()
    {
        OVRLipSync.CreateContext(ref context);
    }

    private void OnDestroy()
    {
        OVRLipSync.DestroyContext(context);
    }

    /// <summary>
    /// Called by the AudioSource with the samples it plays.
    /// </summary>
    private void OnAudioFilterRead(float[] data, int channels)
    {
        OVRLipSync.ProcessFrame(context, data, frame, channels == 2);
        heard = true;
    }

    /// <summary>
    /// Eases each viseme weight toward the latest estimate (silence when nothing played this frame),
    /// the more slowly the higher SmoothAmount, and sets it, amplified, on its viseme key.
    /// </summary>
    private void Update()
    {
        if (!heard) frame.Reset();
        heard = false;
        float keep = (smoothAmount - 1) / 100f;
        var values = new List<KeyValuePair<BlendShapeKey, float>>();
        for (int i = 0; i < weights.Length; i++)
        {
            weights[i] = weights[i] * keep + frame.Visemes[i] * (1 - keep);
            values.Add(new KeyValuePair<BlendShapeKey, float>(visemeKeys[i], weights[i] * amplification));
        }
        if (blendShapeProxy != null) blendShapeProxy.SetValues(values);
    }

    private static BlendShapeKey[] DefaultVisemeKeys()
    {
        BlendShapeKey[] keys = new BlendShapeKey[15];
        keys[10] = BlendShapeKey.CreateFromPreset(BlendShapePreset.A);
        keys[11] = BlendShapeKey.CreateFromPreset(BlendShapePreset.E);
        keys[12] = BlendShapeKey.CreateFromPreset(BlendShapePreset.I);
        keys[13] = BlendShapeKey.CreateFromPreset(BlendShapePreset.O);
        keys[14] = BlendShapeKey.CreateFromPreset(BlendShapePreset.U);
        return keys;
    }
}
