using System;

/// <summary>
/// A named hand pose. muscles holds the 20 finger muscles of one hand in Unity's humanoid order:
/// four per finger from the thumb, each 1 Stretched, Spread, 2 Stretched, 3 Stretched.
/// </summary>
[Serializable]
public class Gesture
{
    public string name;
    public float[] muscles = new float[20];
}
