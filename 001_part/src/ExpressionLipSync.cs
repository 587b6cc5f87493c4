using UnityEngine;
using VRM;

/// <summary>
/// Lip sync settings of the avatar: the blend shape key each of the 15 Oculus visemes drives
/// through the avatar's blend shape proxy, how much the visemes are smoothed, and how much the
/// input is amplified.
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
