/// <summary>
/// Body points a tracker can be calibrated to. Calibration files store a value as one byte, so the
/// order must not change.
/// </summary>
public enum ReferenceType
{
    Head,
    Waist,
    LeftElbow,
    LeftHand,
    RightElbow,
    RightHand,
    LeftKnee,
    LeftFoot,
    RightKnee,
    RightFoot
}
