// Stand-in for Unity's Mesh, holding only blend shapes (no geometry): AddBlendShapeFrame adds a shape
// (or another frame of an existing shape); names and indices are looked up as Unity does.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Mesh : Object
    {
        readonly List<string> shapeNames = new List<string>();
        readonly List<List<float>> shapeFrameWeights = new List<List<float>>();

        public int blendShapeCount
        {
            get { return shapeNames.Count; }
        }

        public string GetBlendShapeName(int shapeIndex)
        {
            CheckShape(shapeIndex);
            return shapeNames[shapeIndex];
        }

        public int GetBlendShapeIndex(string blendShapeName)
        {
            return shapeNames.IndexOf(blendShapeName);
        }

        // The vertex deltas are accepted and ignored, since this mesh holds no geometry.
        public void AddBlendShapeFrame(string shapeName, float frameWeight, Vector3[] deltaVertices, Vector3[] deltaNormals, Vector3[] deltaTangents)
        {
            if (shapeName == null) throw new ArgumentNullException(nameof(shapeName));
            int index = shapeNames.IndexOf(shapeName);
            if (index < 0)
            {
                shapeNames.Add(shapeName);
                shapeFrameWeights.Add(new List<float> { frameWeight });
                return;
            }
            var frames = shapeFrameWeights[index];
            if (frameWeight <= frames[frames.Count - 1])
                throw new ArgumentException("Blend shape frame weights must increase: '" + shapeName + "'");
            frames.Add(frameWeight);
        }

        public void ClearBlendShapes()
        {
            shapeNames.Clear();
            shapeFrameWeights.Clear();
        }

        void CheckShape(int shapeIndex)
        {
            if (shapeIndex < 0 || shapeIndex >= shapeNames.Count)
                throw new ArgumentOutOfRangeException(nameof(shapeIndex), "Blend shape index out of range");
        }
    }
}
