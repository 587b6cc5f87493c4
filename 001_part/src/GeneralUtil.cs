using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Small hierarchy helpers shared by several scripts.
/// </summary>
public static class GeneralUtil
{
    /// <summary>
    /// Object names from just below root down to target, joined by '/', for example "Body/Face"
    /// under the avatar root, the same form as VRM relative paths. target itself gives "". With no
    /// root, or a root that is not an ancestor, the path starts at the top of the hierarchy.
    /// </summary>
    public static string GetObjectPath(Transform target, Transform root = null)
    {
        List<string> names = new List<string>();
        for (Transform current = target; current != null && current != root; current = current.parent)
        {
            names.Add(current.name);
        }
        names.Reverse();
        return string.Join("/", names);
    }

    /// <summary>
    /// Puts the object and all its children, inactive ones included, on the layer.
    /// </summary>
    public static void SetLayerChildren(this GameObject gameObject, int layer)
    {
        gameObject.transform.SetLayerChildren(layer);
    }

    public static void SetLayerChildren(this Transform transform, int layer)
    {
        transform.gameObject.layer = layer;
        foreach (Transform child in transform)
        {
            child.SetLayerChildren(layer);
        }
    }
}
