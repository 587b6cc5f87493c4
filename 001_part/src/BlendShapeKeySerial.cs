/*
 * Serializable name and preset pair that converts implicitly to a VRM BlendShapeKey.
 */
using System;
using UnityEngine;
using VRM;

[Serializable]
public struct BlendShapeKeySerial
{
    public string name;
    public BlendShapePreset preset;

    public BlendShapeKeySerial(string _name, BlendShapePreset _preset)
    {
        name = _name;
        preset = _preset;
    }

    public static implicit operator BlendShapeKey(BlendShapeKeySerial ks)
    {
        // The name is used only for the Unknown preset; any other preset ignores it.
        if (ks.preset == BlendShapePreset.Unknown)
        {
            return BlendShapeKey.CreateUnknown(ks.name);
        }
        return BlendShapeKey.CreateFromPreset(ks.preset);
    }
}
