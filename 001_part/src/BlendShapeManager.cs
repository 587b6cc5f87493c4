/*
 * Gathers expression weights during a frame and applies them to the avatar's blend shapes in one
 * batch in LateUpdate.
 */
using System.Collections.Generic;
using UnityEngine;
using VRM;

public class BlendShapeManager : MonoBehaviour {
    VRMBlendShapeProxy blendShapeProxy;
    Dictionary<BlendShapeKey, float> expressionInfluences;

    private void Awake() {
        blendShapeProxy = LoadAvatar.avatarIk.GetComponent<VRMBlendShapeProxy>();
        expressionInfluences = new Dictionary<BlendShapeKey, float>();
    }

    public void ApplyExpression(BlendShapeKey expression, float influence) {
        // Zero weight on a shape that is already at zero is skipped, so it never enters the batch.
        if (influence == 0 && blendShapeProxy.GetValue(expression) <= 0) return;
        // The highest weight requested in a frame wins: calls with 0.3 and 0.7 on one key apply
        // 0.7.
        if (!expressionInfluences.ContainsKey(expression) || expressionInfluences[expression] < influence)
            expressionInfluences[expression] = influence;
    }

    private void LateUpdate() {
        blendShapeProxy.SetValues(expressionInfluences);
        expressionInfluences.Clear();
    }
}
