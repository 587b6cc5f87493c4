// Stand-in for UniVRM's VRMSpringBone: keeps the rest rotations only, no physics.
using System.Collections.Generic;
using UnityEngine;

namespace VRM;

public class VRMSpringBone : MonoBehaviour
{
    public List<Transform> RootBones = new();

    Dictionary<Transform, Quaternion> rest;

    void Awake() => Setup(false);

    public void Setup(bool force)
    {
        if (rest != null && !force)
        {
            foreach (var kv in rest)
            {
                if (kv.Key != null) kv.Key.localRotation = kv.Value;
            }
            return;
        }
        rest = new();
        foreach (var root in RootBones)
        {
            if (root != null) Record(root);
        }
    }

    void Record(Transform t)
    {
        rest[t] = t.localRotation;
        for (int i = 0; i < t.childCount; i++) Record(t.GetChild(i));
    }
}
