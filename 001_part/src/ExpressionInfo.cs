using System;
using UnityEngine;

/// <summary>
/// Expressions shipped with an asset bundle avatar. LoadAvatar turns each one into a VRM blend
/// shape clip, so these avatars use the same expression path as VRM ones.
/// </summary>
public class ExpressionInfo : MonoBehaviour
{
    public Expression[] expressions = new Expression[0];

    [Serializable]
    public class Expression
    {
        public string name;
        public MorphArray[] morphArrays = new MorphArray[0];
    }

    /// <summary>
    /// Weights (0 to 100) for one renderer, given by its path relative to the avatar root; the
    /// index of a value is the blend shape index in that renderer's mesh.
    /// </summary>
    [Serializable]
    public class MorphArray
    {
        public string renderer;
        public float[] morphValues = new float[0];
    }
}
