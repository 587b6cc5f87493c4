using UnityEngine;

/// <summary>
/// Lip sync expressions of an asset bundle avatar: one ExpressionInfo expression name per Oculus
/// viseme, in OVRLipSync order (sil, PP, FF, TH, DD, kk, CH, SS, nn, RR, aa, E, ih, oh, ou). A null
/// entry leaves that viseme without an expression.
/// </summary>
public class LipSyncInfo : MonoBehaviour
{
    public string[] blendshapeExpression = new string[15];
}
