// Stand-in for UniVRM's Blinker.
using UnityEngine;

namespace VRM;

public class Blinker : MonoBehaviour
{
    public VRMBlendShapeProxy BlendShapes;
    public float Interval = 5f;
    public float CloseSeconds = 0.1f;
    public float ClosingTime = 0.06f;
    public float OpeningSeconds = 0.03f;

    float time, lastValue;

    void OnEnable()
    {
        time = 0f;
        if (BlendShapes == null) BlendShapes = GetComponent<VRMBlendShapeProxy>();
    }

    // Open for Interval, closing over CloseSeconds, closed for ClosingTime, opening over OpeningSeconds.
    void Update()
    {
        time += Time.deltaTime;
        float cycle = Interval + CloseSeconds + ClosingTime + OpeningSeconds;
        if (cycle > 0f && time >= cycle) time %= cycle;
        float t = time - Interval, value;
        if (t < 0f) value = 0f;
        else if (t < CloseSeconds) value = t / CloseSeconds;
        else if ((t -= CloseSeconds) < ClosingTime) value = 1f;
        else if ((t -= ClosingTime) < OpeningSeconds) value = 1f - t / OpeningSeconds;
        else value = 0f;
        Write(value);
    }

    void OnDisable() => Write(0f);

    void Write(float value)
    {
        if (value == lastValue || BlendShapes == null) return;
        lastValue = value;
        BlendShapes.ImmediatelySetValue(BlendShapeKey.CreateFromPreset(BlendShapePreset.Blink), value);
    }
}
