using System;
using UnityEngine;

namespace Tracking
{
    /// <summary>
    /// A facial expression made in the expression editor: blend shape weights for each renderer,
    /// with the key that triggers it and the time in seconds it takes to fade in.
    /// </summary>
    [Serializable]
    public class Expression
    {
        public string name;
        public KeyCode key;
        public float time;
        public MorphArray[] morphArray = new MorphArray[0];

        /// <summary>
        /// Weights for one renderer, indexed like the blend shapes of its mesh.
        /// </summary>
        [Serializable]
        public struct MorphArray
        {
            public SkinnedMeshRenderer meshRenderer;
            public string rendererName;
            public float[] morphValues;
        }
    }
}
